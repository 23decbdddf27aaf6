/*
 * Checks one open instruction either as a valid collection, against the lock's field persons, or
 * as a valid return, against site door info and the field company.
 */
using System.Collections.Generic;
using EvdaFen.SelfServe.App.Common.Data;

namespace EvdaFen.SelfServe.App.Services
{
    public interface IOpenInstructionValidator
    {
        bool IsValidCollection(LockOpenInstruction openInstruction, int fieldPersonId, LockFieldPerson[] lockFieldPersons);
        bool IsValidReturn(LockOpenInstruction openInstruction, int fieldPersonId,int fieldCompanyId, IList<LockerInfo> siteDoorLockInfoList);
    }
}
