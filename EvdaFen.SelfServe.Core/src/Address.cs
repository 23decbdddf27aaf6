/*
 * Postal address with optional coordinates; checks the minimum fields and renders the non-blank
 * parts as one comma-separated line.
 */
using System.Linq;

namespace EvdaFen.SelfServe.Core
{
	public class Address
	{
		public string Line1 { get; set; }
		public string Line2 { get; set; }
		public string Town { get; set; }
		public string Region { get; set; }
		public string PostalCode { get; set; }
		public string Country { get; set; }
		public int CountryId { get; set; }
		public double? Latitude { get; set; }
		public double? Longitude { get; set; }

		public double? DistanceFromCommonLocation { get; set; }

		public bool IsValid()
		{
			// A whitespace-only value counts as missing, while Line2, Region and Country are
			// optional.
			return !string.IsNullOrWhiteSpace(Line1) && !string.IsNullOrWhiteSpace(Town) && !string.IsNullOrWhiteSpace(PostalCode);
		}

		public override string ToString()
		{
			// Blank parts are dropped so no empty ", ," segments appear, and Country comes before
			// PostalCode.
			var result = new[] { Line1, Line2, Town, Region, Country, PostalCode }.Where(x => !string.IsNullOrWhiteSpace(x));
			return string.Join(", ", result);
		}
	}
}
