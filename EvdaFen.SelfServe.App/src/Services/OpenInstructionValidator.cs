/*
 * Decides whether a lock-open instruction may be used for an engineer collection or an engineer
 * return. A null instruction throws. Each check then returns false outright for the wrong
 * operation type, a null lock, or a key type outside the pair allowed for that operation. Next it
 * looks the lock up in locker data supplied by the caller and returns true when that data can't
 * settle the question: a null list, no entry for the lock, a lookup exception, or, for returns, an
 * unknown door configuration. Only a definite mismatch between the key type and the locker's
 * recorded state gives false, and each outcome is logged.
 */
using EvdaFen.Enums;
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.AppLockAccess;
using EvdaFen.SelfServe.App.Common.AppLockAccess.OpenOperations;
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvdaFen.SelfServe.App.Services
{
    public class OpenInstructionValidator : IOpenInstructionValidator
    {
        /// <summary>
        /// Prefix for log messages; each method combines it with its own name as
        /// "[OpenInstructionValidator].[Method]".
        /// </summary>
        private static string ClassName => "[OpenInstructionValidator]";
        private readonly ILogger _logger;

        public OpenInstructionValidator(ILogger logger)
        {
            _logger = logger;
        }

        public bool IsValidCollection(LockOpenInstruction openInstruction, int fieldPersonId,
            LockFieldPerson[] lockFieldPersons)
        {
            var method = $"{ClassName}.[{nameof(IsValidCollection)}]";

            if (openInstruction == null) {
                throw new ArgumentNullException(nameof(openInstruction));
            }

            #region Validate instruction type
            if (openInstruction.Operation is EngineerCollectionOperation == false)
            {
                _logger.LogDebug($"{method} - instruction operation is not " +
                    $"{nameof(EngineerCollectionOperation)}, returning false");
                return false;
            }

            if (openInstruction.Lock == null)
            {
                _logger.LogDebug($"{method} - instruction lock is null, returning false");
                return false;
            }

            // Collections accept only EngineerKey and EngineerTemporaryAccessKey. Any other key
            // type fails before the locker list is consulted.
            if (openInstruction.KeyType != AppLockerKeyTypes.EngineerTemporaryAccessKey &&
                openInstruction.KeyType != AppLockerKeyTypes.EngineerKey)
            {
                _logger.LogDebug($"{method} - instruction key type {openInstruction.KeyType} is not valid " +
                    $"for a collection, returning false");
                return false;
            }
            #endregion

            #region Validate lock field person information
            if (lockFieldPersons == null)
            {
                _logger.LogDebug($"{method} - null locker and field person list, returning true");
                return true;
            }

            // Try to find info about this locker
            LockFieldPerson lockFieldPerson;
            try
            {
                // SingleOrDefault throws when two entries share this lock id, and a null entry
                // makes the lambda throw. Either case lands in the catch, which treats the
                // instruction as valid.
                lockFieldPerson = lockFieldPersons.SingleOrDefault(li => li.LockId == openInstruction.Lock.Id);
            }
            catch (Exception e)
            {
                _logger.LogError($"{method} - returning true, caught exception reading locker id " +
                    $"{openInstruction.Lock.Id} from locker and field persons list: {e}");
                return true;
            }

            if (lockFieldPerson == null)
            {
                _logger.LogDebug($"{method} - locker id {openInstruction.Lock.Id} not found in " +
                    $"locker and field persons list, returning true");
                return true;
            }

            // Is there a delivery in this locker?
            var lockerContainsDelivery = lockFieldPerson.IntendedFieldPersonId == fieldPersonId;
            // lockerContainsDelivery is true only when the locker's intended field person id
            // equals fieldPersonId. The log prints both ids rather than the flag itself.
            _logger.LogDebug($"{method} - locker id {lockFieldPerson.LockId} contains delivery for " +
                $"intended field person id = {lockFieldPerson.IntendedFieldPersonId} " +
                $"(field person id: {fieldPersonId})");
            #endregion
            
            #region Validate instruction key type vs locker contents
            // There are two accepted cases. One is a delivery for this field person opened with
            // EngineerKey; the other is a delivery for someone else opened with
            // EngineerTemporaryAccessKey. Example: IntendedFieldPersonId 7, fieldPersonId 7 and
            // EngineerTemporaryAccessKey match neither case, so the method falls through to false.
            var myDelivery = lockerContainsDelivery;
            var myCollection = myDelivery && openInstruction.KeyType == AppLockerKeyTypes.EngineerKey;
            _logger.LogDebug($"{method} - validating instruction against key type {openInstruction.KeyType}");
            if (myCollection)
            {
                _logger.LogDebug($"{method} - my delivery with instruction key type EngineerKey, returning true");
                return true;
            }

            // The key type was already limited to two values, so this case and myCollection cover
            // the two valid pairings. The other two pairings reach the final false.
            var taaCollection = !myDelivery &&
                openInstruction.KeyType == AppLockerKeyTypes.EngineerTemporaryAccessKey;
            if (taaCollection)
            {
                _logger.LogDebug($"{method} - other delivery with instruction key type EngineerTemporaryAccessKey, " +
                    $"returning true");
                return true;
            }

            _logger.LogDebug($"{method} - Collection with key type of {openInstruction.KeyType} not valid " +
                $"for lock id: {lockFieldPerson.LockId}, fieldPersonId: {fieldPersonId}, returning false");
            return false;
            #endregion
        }

        /// <summary>
        /// fieldPersonId appears only in the last log message. The decision rests on
        /// fieldCompanyId, the key type and the locker's door configuration.
        /// </summary>
        public bool IsValidReturn(LockOpenInstruction openInstruction, int fieldPersonId,
            int fieldCompanyId, IList<LockerInfo> lockerInfoList)
        {
            var method = $"{ClassName}.[{nameof(IsValidReturn)}]";

            if (openInstruction == null) {
                throw new ArgumentNullException(nameof(openInstruction));
            }

            #region Validate instruction type
            if (openInstruction.Operation is EngineerReturnOperation == false)
            {
                _logger.LogDebug($"{method} - instruction operation is not " +
                    $"{nameof(EngineerReturnOperation)}, returning false");
                return false;
            }

            if (openInstruction.Lock == null)
            {
                _logger.LogDebug($"{method} - instruction lock is null, returning false");
                return false;
            }

            // Returns accept only FieldCompanyFreeDoorKey and CarrierFreeDoorKey. Any other key
            // type fails before the locker list is consulted.
            if (openInstruction.KeyType != AppLockerKeyTypes.FieldCompanyFreeDoorKey &&
                openInstruction.KeyType != AppLockerKeyTypes.CarrierFreeDoorKey)
            {
                _logger.LogDebug($"{method} - instruction key type {openInstruction.KeyType} is not valid " +
                    $"for a return, returning false");
                return false;
            }
            #endregion

            #region Validate available locker information
            if (lockerInfoList == null)
            {
                _logger.LogDebug($"{method} - null locker info list, returning true");
                return true;
            }

            // Try to find info about this locker
            LockerInfo lockerInfo;
            try
            {
                // The lookup follows the same rule as for collections: a duplicate lock id or a
                // null entry throws, and the catch treats the instruction as valid.
                lockerInfo = lockerInfoList.SingleOrDefault(li => li.LockId == openInstruction.Lock.Id);
            }
            catch (Exception e)
            {
                _logger.LogError($"{method} - returning true, caught exception reading locker id " +
                    $"{openInstruction.Lock.Id} from locker info list: {e}");
                return true;
            }
            if (lockerInfo == null)
            {
                _logger.LogDebug($"{method} - locker id {openInstruction.Lock.Id} not found in " +
                    $"locker info list, returning true");
                return true;
            }

            // An unknown door configuration is treated as valid without checking the key type
            // against it.
            if (lockerInfo.FieldSupportDoorConfiguration == FieldSupportDoorConfiguration.Unknown)
            {
                _logger.LogDebug($"{method} - locker id {lockerInfo.LockId} field support door " +
                    $"configuration unknown, returning true");
                return true;
            }

            // Rented to my field company?
            var rentedToMyFieldCompany = lockerInfo.AssignedFieldCompanyId == fieldCompanyId;
            _logger.LogDebug($"{method} - locker id {lockerInfo.LockId} rented to my field company = " +
                $"{rentedToMyFieldCompany} (field company id: {fieldCompanyId})");

            // Ring fenced?
            var ringFenced = lockerInfo.FieldSupportDoorConfiguration == FieldSupportDoorConfiguration.RingFencedDynamic
                || lockerInfo.FieldSupportDoorConfiguration == FieldSupportDoorConfiguration.RingFencedAllocated;
            // Only RingFencedDynamic and RingFencedAllocated count as ring-fenced. PublicDynamic
            // is checked separately below.
            _logger.LogDebug($"{method} - locker id {lockerInfo.LockId} is ring fenced: {ringFenced} " +
                $"(field support door configuration: {lockerInfo.FieldSupportDoorConfiguration})");

            // Rented and Ring fenced?
            var rentedRingFenced = rentedToMyFieldCompany && ringFenced;
            _logger.LogDebug($"{method} - locker id {lockerInfo.LockId} is ring fenced to my field company = " +
                $"{rentedRingFenced}");
            #endregion

            #region Validate instruction key type vs locker configuration
            _logger.LogDebug($"{method} - validating instruction against key type {openInstruction.KeyType}");
            // The first accepted case is a ring-fenced locker assigned to this field company,
            // opened with FieldCompanyFreeDoorKey. Example: RingFencedAllocated with
            // AssignedFieldCompanyId 12, fieldCompanyId 12 and FieldCompanyFreeDoorKey returns
            // true here. The same locker with CarrierFreeDoorKey goes on to the public check and
            // fails it.
            var myReturn = rentedRingFenced && openInstruction.KeyType == AppLockerKeyTypes.FieldCompanyFreeDoorKey;
            if (myReturn)
            {
                _logger.LogDebug($"{method} - locker is ring fenced to my field company with instruction key type " +
                    $"FieldCompanyFreeDoorKey, returning true");
                return true;
            }

            // Public Dynamic?
            var publicDynamic = lockerInfo.FieldSupportDoorConfiguration == FieldSupportDoorConfiguration.PublicDynamic;
            _logger.LogDebug($"{method} - locker id {lockerInfo.LockId} is public dynamic = {publicDynamic}");
            // The second accepted case is a PublicDynamic locker opened with CarrierFreeDoorKey. A
            // public locker opened with FieldCompanyFreeDoorKey returns false, and so does a
            // ring-fenced locker of another company with either key.
            if (publicDynamic && openInstruction.KeyType == AppLockerKeyTypes.CarrierFreeDoorKey)
            {
                _logger.LogDebug($"{method} - locker is public dynamic with instruction key type " +
                    $"CarrierFreeDoorKey, returning true");
                return true;
            }

            _logger.LogDebug($"{method} - Return with key type of {openInstruction.KeyType} not valid " +
                $"for lock id: {lockerInfo.LockId}, fieldPersonId: {fieldPersonId}, " +
                $"fieldCompanyId: {fieldCompanyId}, returning false");
            return false;
            #endregion
        }
    }
}
