/*
 * Records returns locker activities, lists the rejected ones for a returns flow id, and clears
 * expired entries.
 */
using EvdaFen.SelfServe.App.Common.Data;
using System;
using System.Collections.Generic;

namespace EvdaFen.SelfServe.App.Common.Services
{
	public interface IReturnsLockerActivityService
	{
		void AddActivity(ReturnsLockerActivity activity);
		IList<ReturnsLockerActivity> ReturnRejectedActivities(Guid returnsFlowId);
		void ClearExpiredActivities();
	}
}
