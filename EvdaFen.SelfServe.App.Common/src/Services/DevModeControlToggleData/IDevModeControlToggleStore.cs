/*
 * Extends the base SQLite store contract for DevModeControlToggle with a query that returns the
 * toggles in one category.
 */
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.Enums;
using System.Collections.Generic;

namespace EvdaFen.SelfServe.App.Common.Services.DevModeControlToggleData
{
    public interface IDevModeControlToggleStore : IBaseSQLiteStore<DevModeControlToggle>
    {
        IList<DevModeControlToggle> GetToggles(DevModeControlToggleCategory devModeControlToggleCategory);
    }
}
