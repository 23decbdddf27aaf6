/*
 * Holds timing values and the closure detection method for a lock connection, chosen from the
 * device platform and lock type. Defaults are set on the properties, and the constructor overrides
 * some of them. Android gets a longer connection timeout and custom-operation delay, iOS a shorter
 * message delay, and the six MLock lock types a 9000 ms sign-in timeout.
 */
using System;
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Lock.Operations;

namespace EvdaFen.Konnect.Core.Lock.Locks
{
    public class Strategy
    {
        private IDevice device;
    
        /// <summary>
        /// Open attempts for EleLock-2
        /// </summary>
        /// <value>The reconnect attempts.</value>
        public int ReconnectAttempts { get; } = 5;

        /// <summary>
        /// Reconnection delay for EleLock-2
        /// </summary>
        /// <value>The reconnect delay.</value>
        public int ReconnectDelay { get; } = 500;

        public int DefaultMessageDelay { get; } = 100;

        public int CustomLockOperationMessageDelay { get; } = 100;

        public int DefaultNotificationResponseTimeout { get; } = 3000;

        public int SignInNotificationResponseTimeout { get; } = 3000;

        public int LogNotificationResponseTimeout { get; } = 10000;

        public int GetDoorStatusInterval { get; } = 2000;

        public int PeripheralConnectionTimeout { get; } = 5000;

        public LockClosureDetectionMethod LockClosureDetectionMethod
        {
            get
            {
                // Android devices whose version compares below 21 poll for closure; every other
                // device uses Auto.
                if (this.IsAndroidLegacy())
                {
                    return LockClosureDetectionMethod.Poll;
                }

                return LockClosureDetectionMethod.Auto;
            }
        }

        private readonly Semver androidLegacy = new Semver(21);

        public Strategy(IDevice device, LockType lockType)
        {
            this.device = device;

            switch(this.device.Platform)
            {
                case Platform.Android:
                    // Get-only auto-properties can still be assigned in the constructor, which
                    // replaces their initializer values.
                    PeripheralConnectionTimeout = 10000;
                    CustomLockOperationMessageDelay = 200;
                    break;
                case Platform.Ios:
                    DefaultMessageDelay = 20;
                    break;
            }

            switch(lockType)
            {
                case LockType.MLockController:
                case LockType.MLockExtender:
                case LockType.MLockExtenderDoor:
                case LockType.MLockDoor:
                case LockType.MLockPostDoor:
                case LockType.MLockServiceDoor:
                    SignInNotificationResponseTimeout = 9000;
                    break;
                default:
                    // Other lock types use the default notification timeout of 3000 ms.
                    SignInNotificationResponseTimeout = DefaultNotificationResponseTimeout;
                    break;
            }
        }

        private bool IsAndroidLegacy()
        {
            // Platform is checked first, so because of short-circuiting the device version is
            // parsed by Semver and compared with 21 only on Android.
            return this.device.Platform == Platform.Android && new Semver(this.device.Version).Lt(androidLegacy);
        }   
    }
}
