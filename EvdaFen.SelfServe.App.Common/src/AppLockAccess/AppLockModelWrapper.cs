/*
 * Forwards lock operations to a wrapped lock model and reports a locker id, taking it from the
 * optional locker info when that is present and from the model otherwise.
 */
using EvdaFen.AppLockAccess;
using EvdaFen.AppLockAccess.Operations;
using EvdaFen.SelfServe.App.Common.Data;
using System.Threading.Tasks;

namespace EvdaFen.SelfServe.App.Common.AppLockAccess
{
    public class AppLockModelWrapper : IAppLockModelWrapper
    {
        public AppLockModelWrapper(IAppLockModel appLockModel)
        {
            this.AppLockModel = appLockModel;
        }

        public AppLockModelWrapper(IAppLockModel appLockModel, LockerInfo lockerInfo)
        {
            this.AppLockModel = appLockModel;
            this.LockerInfo = lockerInfo;
        }

        public async Task Execute(ILockOperation lockOperation)
        {
            await this.AppLockModel.Execute(lockOperation);
        }

        public bool IsNull => this.AppLockModel == null;

        /// <summary>
        /// With the one-argument constructor LockerInfo is null, so the id falls back to
        /// AppLockModel.Id, which needs a non-null model (see IsNull).
        /// </summary>
        public int LockerId => this.LockerInfo?.LockId ?? this.AppLockModel.Id;

        public LockerInfo LockerInfo { get; }

        public IAppLockModel AppLockModel { get; }
    }
}
