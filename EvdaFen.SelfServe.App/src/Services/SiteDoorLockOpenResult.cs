/*
 * Describes the result of trying to open a door at a site, with an optional door number, site
 * external id, key type used and underlying source result.
 */
using Autofac;
using EvdaFen.Enums;
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.Enums;

namespace EvdaFen.SelfServe.App.Services
{
	public class SiteDoorLockOpenResult
	{
		public DoorOpenResult DoorOpenResult { get; set; }
		/// <summary>
		/// Get-only, so only the constructor taking a key type sets it; the other constructors
		/// leave the enum's default value.
		/// </summary>
		public AppLockerKeyTypes KeyTypeUsed { get; }
		public int? DoorNumber { get; set; }
		public string SiteExternalId { get; set; }
		/// <summary>
		/// Null unless the object is built with the four-argument constructor that takes a source
		/// result.
		/// </summary>
		public DoorOpenResult? SourceDoorOpenResult { get; }

		public SiteDoorLockOpenResult(DoorOpenResult doorOpenResult)
		{
			DoorOpenResult = doorOpenResult;
		}

		public SiteDoorLockOpenResult(int? doorNumber, string siteExternalId, DoorOpenResult doorOpenResult)
		{
			DoorNumber = doorNumber;
			SiteExternalId = siteExternalId;
			DoorOpenResult = doorOpenResult;
		}

		public SiteDoorLockOpenResult(int? doorNumber, string siteExternalId, DoorOpenResult doorOpenResult, DoorOpenResult sourceDoorOpenResult)
		{
			DoorNumber = doorNumber;
			SiteExternalId = siteExternalId;
			DoorOpenResult = doorOpenResult;
			SourceDoorOpenResult = sourceDoorOpenResult;
		}

		public SiteDoorLockOpenResult(int? doorNumber, string siteExternalId, DoorOpenResult doorOpenResult, AppLockerKeyTypes keyTypeUsed)
		{
			DoorNumber = doorNumber;
			SiteExternalId = siteExternalId;
			DoorOpenResult = doorOpenResult;
			KeyTypeUsed = keyTypeUsed;
		}
	}
}
