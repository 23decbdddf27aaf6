/*
 * Chooses a locker door for a return from a set of candidate lock ids, skipping doors already
 * rejected in the same returns flow. FindBestLocker loads the rejections first, which also records
 * the size category of the latest door rejected as too small. The predicates built afterwards read
 * that recorded value to demand a strictly larger door. Lockers ring-fenced to the signed-in
 * user's field company are preferred, with public dynamic lockers as the fallback. Within each
 * group, the smallest size category wins, then the lowest door number.
 */
using EvdaFen.Enums;
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.Core;
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Models;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvdaFen.SelfServe.App.Services
{
	public class ReturnsLockerSelectorService : IReturnsLockerSelectorService
	{
		private readonly IApplicationFastCache _applicationFastCache;
		/// <summary>
		/// Shared between GetRejectedLockerIds, which writes it, and AddActivityPredicate, which
		/// reads it. Null means no size limit is applied.
		/// </summary>
		private int? _lastRejectedTooSmallDoorSizeCategory;
		private readonly ILogger _logger;
		private readonly IApplicationController _applicationController;
		private readonly IReturnsLockerActivityService _returnsLockerActivityService;

		private static string ClassName => $"[{nameof(ReturnsLockerSelectorService)}]";

		public ReturnsLockerSelectorService(IApplicationFastCache applicationFastCache, ILogger logger, IApplicationController applicationController, IReturnsLockerActivityService returnsLockerActivityService)
		{
			_applicationFastCache = applicationFastCache;
			_logger = logger;
			_applicationController = applicationController;
			_returnsLockerActivityService = returnsLockerActivityService;
		}

		public int? FindBestLocker(IEnumerable<int> potentialLockIds, Guid returnsFlowId)
		{
			var methodName = $"{ClassName}.[{nameof(FindBestLocker)}]";
			_logger.LogDebug($"{methodName} Entered method");

			// Null candidates or an empty locker cache give null, the same answer as when no
			// locker fits.
			if (potentialLockIds == null || _applicationFastCache.LockerInfoAtCurrentSites == null)
			{
				_logger.LogDebug($"{methodName} no potential lockers supplied or no locker info in cache");
				return null;
			}

			var potentialLockerIdArray = potentialLockIds.ToArray();
			// This must run before the predicates are built, because it sets the size category
			// they filter on.
			var rejectedLockerIds = GetRejectedLockerIds(returnsFlowId);
			var lockersWithoutRejections = GetLockersWithoutRejections(potentialLockerIdArray, rejectedLockerIds);

			// Example: ring-fenced candidates of size 2 door 5, size 1 door 9 and size 1 door 3
			// order as door 3, door 9, door 5, so door 3's lock id is returned.
			var ringFencedLockers = lockersWithoutRejections.Where(GetRingFencedPredicate().Compile()).OrderBy(r => r.DoorSizeCategory).ThenBy(r => r.DoorNumber).ToList();

			if (ringFencedLockers.Any())
			{
				var ringFenceLockerId = ringFencedLockers.First().LockId;
				_logger.LogDebug($"{methodName} returning smallest ring fenced locker lockId [{ringFenceLockerId}]");
				return ringFenceLockerId;
			}

			var publicLockers = lockersWithoutRejections.Where(GetPublicDynamicPredicate().Compile()).OrderBy(r => r.DoorSizeCategory).ThenBy(r => r.DoorNumber).ToList();

			// Only reached when no ring-fenced locker matches; lockers of any other configuration
			// are never returned.
			if (!publicLockers.Any()) return null;

			var publicLockerId = publicLockers.First().LockId;
			_logger.LogDebug($"{methodName} returning smallest public dynamic locker lockId [{publicLockerId}]");
			return publicLockerId;
		}

		private int[] GetRejectedLockerIds(Guid returnsFlowId)
		{
			var methodName = $"{ClassName}.[{nameof(GetRejectedLockerIds)}]";
			var rejections = _returnsLockerActivityService.ReturnRejectedActivities(returnsFlowId);

			if (rejections != null && rejections.Any())
			{
				_logger.LogDebug($"{methodName} {rejections.Count} rejected lockers found");
				// Takes the newest TooSmall rejection by DateTime. If rejections exist but none is
				// TooSmall, the field becomes null.
				_lastRejectedTooSmallDoorSizeCategory = rejections
					.Where(r => r.ReturnsLockerActivityCode == ReturnsLockerActivityCode.TooSmall)
					.OrderByDescending(r => r.DateTime)
					.FirstOrDefault()?.DoorSizeCategory;
				_logger.LogDebug($"{methodName} _lastRejectedTooSmallDoorSizeCategory is {(_lastRejectedTooSmallDoorSizeCategory == null ? "NULL" : _lastRejectedTooSmallDoorSizeCategory.ToString())}");
				// Every rejected lock id is excluded, whatever its rejection code.
				return rejections.Select(r => r.LockId).ToArray();
			}

			_logger.LogDebug($"{methodName} no rejected lockers found");
			return null;
		}

		private List<LockerInfo> GetLockersWithoutRejections(int[] potentialLockIds, int[] rejectedLockerIds)
		{
			var methodName = $"{ClassName}.[{nameof(GetLockersWithoutRejections)}]";
			// Candidate ids with no entry in the cache are dropped here, so the result can be
			// smaller than the input.
			var potentialLockers = _applicationFastCache.LockerInfoAtCurrentSites.Where(lwd => potentialLockIds.Contains(lwd.LockId)).ToList();
			_logger.LogDebug($"{methodName} {potentialLockers.Count} lockers found");

			if (rejectedLockerIds != null && rejectedLockerIds.Length > 0)
			{
				return potentialLockers.Where(lwd => !rejectedLockerIds.Contains(lwd.LockId)).ToList();
			}
			_logger.LogDebug($"{methodName} no rejected lockers found");
			return potentialLockers;
		}

		/// <summary>
		/// Determine lockers belonging to my own FCmp
		/// </summary>
		private System.Linq.Expressions.Expression<Func<LockerInfo, bool>> GetRingFencedPredicate()
		{
			var predicate = PredicateBuilder.False<LockerInfo>();
			var currentUserFieldCompanyId = _applicationController.UserInfo?.FieldCompanyId();

			// Both the field company match and one of the two ring-fenced configurations are
			// required.
			predicate = predicate.Or(r =>
				r.AssignedFieldCompanyId == currentUserFieldCompanyId &&
				(r.FieldSupportDoorConfiguration == FieldSupportDoorConfiguration.RingFencedDynamic ||
				 r.FieldSupportDoorConfiguration == FieldSupportDoorConfiguration.RingFencedAllocated));

			predicate = AddActivityPredicate(predicate);

			return predicate;
		}

		/// <summary>
		/// Determine lockers that are public and dynamically assigned
		/// </summary>
		private System.Linq.Expressions.Expression<Func<LockerInfo, bool>> GetPublicDynamicPredicate()
		{
			var predicate = PredicateBuilder.False<LockerInfo>();
			predicate = predicate.Or(r => r.FieldSupportDoorConfiguration == FieldSupportDoorConfiguration.PublicDynamic);

			predicate = AddActivityPredicate(predicate);

			return predicate;
		}

		private System.Linq.Expressions.Expression<Func<LockerInfo, bool>> AddActivityPredicate(System.Linq.Expressions.Expression<Func<LockerInfo, bool>> predicate)
		{
			var methodName = $"{ClassName}.[{nameof(AddActivityPredicate)}]";
			if (_lastRejectedTooSmallDoorSizeCategory != null)
			{
				_logger.LogDebug($"{methodName} returning next locker larger than size category {_lastRejectedTooSmallDoorSizeCategory}");
				// The comparison is strictly greater: after a too-small rejection at category 2,
				// only category 3 or above remains, so the same size is not offered again.
				predicate = predicate.And(r => r.DoorSizeCategory > _lastRejectedTooSmallDoorSizeCategory);
			}

			return predicate;
		}
	}
}
