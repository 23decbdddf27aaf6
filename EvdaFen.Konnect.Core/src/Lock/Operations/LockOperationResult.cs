/*
 * Base outcome type whose stopwatch starts when the result is constructed. Success and Failed
 * stamp TotalTime in whole milliseconds and set OperationCompleted, so timing runs from
 * construction until the latest such call. Lock id and request id are read from the request on
 * every access, so a later change to the request's LockId shows here.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace EvdaFen.Konnect.Core.Lock.Operations
{
    public abstract class LockOperationResult
    {
        protected Stopwatch stopwatch;
        private readonly LockOperationRequest request;

        public int? Id => request.LockId;

        public Guid RequestId => request.RequestId;

        public int SignInAttempts { get; set; }

        public int ConnectionAttempts { get; set; }

        public string ErrorMessage { get; set; }

        public bool OperationCompleted { get; protected set; }

        public int TotalTime { get; private set; }

        public bool SecondaryKeyModified { get; internal set; }

        public bool CustomDataChanged { get; internal set; }

        public string[] BleErrors { get; set; } = new string[0];

        protected LockOperationResult(LockOperationRequest request)
        {
            stopwatch = Stopwatch.StartNew();
            this.request = request;
        }

        public void Success()
        {
            // The stopwatch keeps running, so a later Failed or Success overwrites this time.
            TotalTime = Convert.ToInt32(stopwatch.ElapsedMilliseconds);

            OperationCompleted = true;
        }

        public void Failed(string errorMessage)
        {
            TotalTime = Convert.ToInt32(stopwatch.ElapsedMilliseconds);

            ErrorMessage = errorMessage;
            OperationCompleted = false;
        }

        internal void LogBleError(string error)
        {
            if (string.IsNullOrWhiteSpace(error))
            {
                return;
            }

            // Blank errors are skipped; others are appended by building a new array, so arrays
            // handed out earlier are not changed.
            var bleErrorsList = new List<string>(BleErrors) {error};
            BleErrors = bleErrorsList.ToArray();
        }
    }

    /// <summary>
    /// The result types below add nothing to the base; they only give each request its own result
    /// type.
    /// </summary>
    public class ModifySecondaryKeyResult : LockOperationResult
    {
        public ModifySecondaryKeyResult(LockOperationRequest request) : base(request)
        {
        }
    }

    public class RebootLockResponse : LockOperationResult
    {
        public RebootLockResponse(LockOperationRequest request) : base(request)
        {
        }
    }

    public class SetBatteryAdvertisingUnitResult : LockOperationResult
    {
        public SetBatteryAdvertisingUnitResult(LockOperationRequest request) : base(request)
        {
        }
    }

    public class SetLockSessionDefaultTimeoutResult : LockOperationResult {
        /// <summary>
        /// Accepts only a SetLockSessionDefaultTimeoutRequest, unlike the other results here.
        /// </summary>
        public SetLockSessionDefaultTimeoutResult(SetLockSessionDefaultTimeoutRequest request) : base(request) {
        }
    }

    public class UpdateBleAdvertisingRateResult : LockOperationResult
    {
        public UpdateBleAdvertisingRateResult(LockOperationRequest request) : base(request)
        {
        }
    }

    public class UpdateCustomDataResult : LockOperationResult
    {
        public UpdateCustomDataResult(LockOperationRequest request) : base(request)
        {
        }
    }

    public class UpdateFirmwareResult : LockOperationResult
    {
        /// <summary>
        /// Stays 0 unless the two-argument Failed is called.
        /// </summary>
        public int FailedRow { get; private set; }

        public UpdateFirmwareResult(LockOperationRequest request) : base(request) {}

        public void Failed(string errorMessage, int failedRow)
        {
            FailedRow = failedRow;
            // Records the row first, then calls the one-argument base Failed to stamp time and
            // message.
            Failed(errorMessage);
        }
    }
}
