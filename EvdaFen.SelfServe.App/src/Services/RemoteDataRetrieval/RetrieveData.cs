/*
 * Fetches one JSON payload of type T over HTTP GET and wraps the outcome in a RetrievalResult. Url
 * is filled in by the container before use. Retrieve turns the id into a URL, checks connectivity,
 * and sends the stored bearer token and the previous ETag. It maps 304 responses, non-success
 * statuses and exceptions to distinct result types, and a 401 also signs the user out through the
 * application controller.
 */
using EvdaFen.SelfServe.App.Common.Logging;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using IdentityModel.Client;
using EvdaFen.SelfServe.App.Common.Enums;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Common.Services.TokenData;

namespace EvdaFen.SelfServe.App.Services.RemoteDataRetrieval
{
	public class RetrieveData<T> : IRetrieveData<T> where T : class
	{
		private readonly IApplicationController _applicationController;
		private readonly ITokenStore _tokenStore;
		private readonly ILogger _logger;
		private readonly IAnalyticsAdapter _analyticsAdapter;
		private readonly IConnectivityService _connectivityService;
		/// <summary>
		/// Builds the request URL from the id passed to Retrieve, and must be assigned before
		/// Retrieve is called.
		/// </summary>
		public Func<int, string> Url { get; set; }

		public RetrieveData(IApplicationController applicationController, ITokenStore tokenStore, ILogger logger, IAnalyticsAdapter analyticsAdapter, IConnectivityService connectivityService)
		{
			_applicationController = applicationController;
			_tokenStore = tokenStore;
			_logger = logger;
			_analyticsAdapter = analyticsAdapter;
			_connectivityService = connectivityService;
		}

		/// <param name="tokenName">Which token to use</param>
		public async Task<RetrievalResult<T>> Retrieve(int id, string lastEtag = null, string tokenName = @"UserToken")
		{
			// These two steps sit outside the try block. A null Url, or a string that is not an
			// absolute URI, throws to the caller instead of producing an error result.
			var url = Url(id);
			var urlHost = new Uri(url).Host;

			_logger.LogDebug($"Using instance of {GetType().Name} to get items of type {typeof(T).FullName} from API via {urlHost}, using the last etag {lastEtag}");

			// Don't even bother if we know there is no connectivity at all
			if (!_connectivityService.IsConnected)
			{
				_logger.LogWarning("Currently disconnected so returning error result;");
				_analyticsAdapter.TrackNoConnectivityRetrievingDataFromApi(url, typeof(T).Name);
				return RetrievalResult<T>.DisconnectedResult();
			}

			try
			{
				// A fresh client is created per call and disposed when the request finishes, so
				// headers set below never carry over between requests.
				using (var client = new HttpClient())
				{
					var userToken = _tokenStore.Get(tokenName);
					if (userToken != null)
					{
						client.SetBearerToken(userToken.AccessToken);
					}

					// Null or blank ETags become empty, so an If-None-Match header is sent on
					// every request. TryAddWithoutValidation skips header format checks.
					lastEtag = string.IsNullOrWhiteSpace(lastEtag) ? string.Empty : lastEtag;
					client.DefaultRequestHeaders.TryAddWithoutValidation("If-None-Match", lastEtag ?? @"");

					_logger.LogDebug(@"RetrieveData: making call to [" + urlHost + "]");
					_logger.LogVerbose(@"RetrieveData: making call to [" + url + "]");
					var response = await client.GetAsync(url);
					_logger.LogDebug($"Response {response.StatusCode} from [{urlHost}]");
					_logger.LogVerbose($"Response {response.StatusCode} from [{url}]");
					if (response.StatusCode == HttpStatusCode.NotModified)
					{
						return RetrievalResult<T>.Unchanged(lastEtag);
					}

					// This falls through: after signing out, the 401 still fails
					// IsSuccessStatusCode below and yields NotSuccessStatusCodeResult.
					if (response.StatusCode == HttpStatusCode.Unauthorized)
					{
						_logger.LogDebug("User needs to sign out");

						//This works both where we sign out because the user was unauthenticated and upon sync on connection
						_applicationController.SignOut(SignOutType.Auto);
					}

					if (!response.IsSuccessStatusCode)
					{
						_logger.LogDebug(@"Reading non-success content back from response");
						_analyticsAdapter.TrackErrorRetrievingDataFromApi(url, response.ReasonPhrase, typeof(T).Name);
						return RetrievalResult<T>.NotSuccessStatusCodeResult();
					}

					_logger.LogDebug("Reading content back from response");
					var result = JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
					// When the server sends no ETag, the result carries an empty string, which the
					// next call turns back into an empty If-None-Match.
					var etag = @"";
					if (response.Headers.ETag != null)
					{
						etag = response.Headers.ETag.Tag;
					}
					return RetrievalResult<T>.UpdatedResult(result, etag);
				}
			}
			catch (Exception e)
			{
				_logger.LogError($"Caught Exception trying to retrieve [{typeof(T).FullName}] from [{urlHost}] - {e}");
				_analyticsAdapter.TrackErrorRetrievingDataFromApi(url, e.Message, typeof(T).Name);
			}

			_logger.LogWarning("Unable to retrieve [" + typeof(T).FullName + "] from [" + urlHost + "]");
			return RetrievalResult<T>.ErrorResult();
		}
	}
}
