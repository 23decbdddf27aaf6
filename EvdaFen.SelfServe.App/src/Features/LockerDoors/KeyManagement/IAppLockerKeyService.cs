/*
 * Declares how locker keys are loaded, refreshed, read and deleted for a field person, along with
 * carrier and field-company free-door keys. Five members take a fieldPersonId, while the enabled
 * and provisioned checks take no id at all. Only DeleteKeys is synchronous, and both refresh
 * methods return a bool result.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Common.DTOs;
using EvdaFen.SelfServe.Core.AppLocker;

namespace EvdaFen.SelfServe.App.Features.LockerDoors.KeyManagement
{
    public interface IAppLockerKeyService
    {
        Task<AppLockerUserKeys> LoadKeysForFieldPerson(int fieldPersonId);
        Task<FieldUserAppLockerKey> GetEngineerKeyForFieldPerson(int fieldPersonId);
        Task<List<FieldUserAppLockerKey>> GetEngineerTempAccssKeyForFieldPerson(int fieldPersonId);
        Task<List<CarrierFreeDoorKey>> GetCarrierFreeDoorKeys();
        void DeleteKeys(int fieldPersonId);
        Task<bool> FieldPersonIsEnabledToOpenLockers();
        Task<bool> FieldPersonIsProvisionedToOpenLockers();
        Task<bool> RefreshKeysForFieldPerson(int fieldPersonId);
        Task<bool> RefreshCarrierFreeDoorKeys();
        Task<List<string>> GetFieldCompanyFreeDoorKey();
    }
}
