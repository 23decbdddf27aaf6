/*
 * Implements the lock model interface without contacting any lock: Execute ignores the operation
 * it is given and either completes at once or throws, according to the ExecuteResult property that
 * callers set beforehand. The other members are plain settable values, and the four events are
 * declared but never raised here.
 */
using System;
using System.Threading.Tasks;
using EvdaFen.AppLockAccess;
using EvdaFen.AppLockAccess.Operations;
using EvdaFen.Enums;
using EvdaFen.Konnect.Core.Lock;
using Semver = EvdaFen.Konnect.Core.Common.Semver;

namespace EvdaFen.SelfServe.App.Workflows.DynamicReturns;

public class DummyAppLockModel : IAppLockModel
{
    public DummyAppLockModel() { }

    /// <summary>
    /// A fixed result to use when executing operations
    /// of type <seealso cref="ILockOperation"/> to indicate success
    /// or failure depending on the selected enum value.
    /// </summary>
    public DummyAppLockExecuteResult ExecuteResult { get; set; }

    /// <summary>
    /// Success returns an already completed task. Since the method is not async, each failure value
    /// throws directly from this call rather than returning a faulted task.
    /// </summary>
    public Task Execute(ILockOperation operation)
    {
        switch (ExecuteResult)
        {
            case DummyAppLockExecuteResult.SignInFailed:
                throw new AppLockOperationFailedException($"Sign in failed");
            case DummyAppLockExecuteResult.UnableToConnect:
                throw new AppLockOperationFailedException($"Unable to connect to lock");
            case DummyAppLockExecuteResult.OtherAppLockException:
                throw new AppLockOperationFailedException($"Other App Lock Exception");
            // This throws a plain Exception, so handlers that catch only
            // AppLockOperationFailedException miss this case.
            case DummyAppLockExecuteResult.GeneralException:
                throw new Exception("General exception");
            case DummyAppLockExecuteResult.Success:
                return Task.CompletedTask;
            // This covers any value outside the five handled members, such as a cast integer.
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public int Id { get; set; }
    public string Name { get; set; }
    public string LockType { get; set; }
    public string FirmwareVersion { get; set; }
    public Semver FirmwareVersionSemver { get; set; }
    public string Address { get; set; }
    public int Rssi { get; set; }
    public OTAFirmwareType FirmwareType { get; set; }
    public string CurrentBatteryLevel { get; set; }
    public DynamicLockerState DynamicState { get; set; }
    public DoorSize DoorSize { get; set; }
    public AppLockState State { get; set; }
    public event EventHandler<AppLockStateChangedEventArgs> StateChanged;
    public event EventHandler<AppLockClosedEventArgs> Closed;
    public event EventHandler<AppLockOpenedEventArgs> Opened;
    public event EventHandler<AppLockOperationSuccessEventArgs> Success;
}
