/*
 * Carries the outcome of one remote fetch: a status from RetrievalResultType plus, depending on
 * the factory used, the deserialized data and the ETag to send next time.
 */
namespace EvdaFen.SelfServe.App.Services.RemoteDataRetrieval
{
	public class RetrievalResult<T>
	{
		public T Data { get; set; }

		public string ETag { get; set; }

		public RetrievalResultType RetrievalResultType { get; set; }

		public static RetrievalResult<T> ErrorResult()
		{
			return new RetrievalResult<T>()
			{
				RetrievalResultType = RetrievalResultType.Error
			};
		}

		/// <summary>
		/// Data stays at its default here, so callers seeing UnChanged must keep their own cached
		/// copy. The ETag is handed back for use in the next request.
		/// </summary>
		public static RetrievalResult<T> Unchanged(string eTag)
		{
			return new RetrievalResult<T>()
			{
				RetrievalResultType = RetrievalResultType.UnChanged,
				ETag = eTag
			};
		}

		public static RetrievalResult<T> UpdatedResult(T data, string eTag)
		{
			return new RetrievalResult<T>()
			{
				Data = data,
				RetrievalResultType = RetrievalResultType.NewData,
				ETag = eTag
			};
		}

		public static RetrievalResult<T> DisconnectedResult()
		{
			return new RetrievalResult<T>()
			{
				RetrievalResultType = RetrievalResultType.Disconnected
			};
		}

		public static RetrievalResult<T> NotSuccessStatusCodeResult()
		{
			return new RetrievalResult<T>()
			{
				RetrievalResultType = RetrievalResultType.NotSuccessStatusCode
			};
		}
	}
}
