/*
 * Collects the step results of a custom operation whose request must be a CustomOperationRequest,
 * since the constructor casts to it. Each Add records a result, makes its CustomDataChanged and
 * SecondaryKeyModified flags stick, and refreshes ErrorMessage.
 */
using System.Collections.Generic;
using System.Linq;

namespace EvdaFen.Konnect.Core.Lock.Operations {
    public class CustomOperationResult : LockOperationResult {
        private readonly List<LockOperationResult> results = new List<LockOperationResult>();
        private readonly CustomOperationRequest customOperationRequest;
        private readonly int customOperationCount;

        public IEnumerable<LockOperationResult> Results {
            get { return results.ToArray(); }
        }

        public bool? DidLockOpen {
            get {
                var lockOpenResult = LockOpenResult;
                return lockOpenResult?.OperationCompleted;
            }
        }

        // ReSharper disable once IntroduceOptionalParameters.Global
        public CustomOperationResult(LockOperationRequest request) : base(request) {
            customOperationRequest = (CustomOperationRequest) request;
            customOperationCount = customOperationRequest.LockOperations.Count;
        }

        public virtual void Add(LockOperationResult result) {
            results.Add(result);

            if (result.CustomDataChanged)
                CustomDataChanged = true;

            if (result.SecondaryKeyModified)
                SecondaryKeyModified = true;

            // Taken from the first incomplete result on each Add, so it is null again while all
            // recorded results succeeded.
            ErrorMessage = results.FirstOrDefault(x => !x.OperationCompleted)?.ErrorMessage;

            // Set only when the count matches exactly; e.g. with three operations, the third Add
            // fixes OperationCompleted to whether all three succeeded.
            if (results.Count == customOperationCount)
                OperationCompleted = results.All(x => x.OperationCompleted);
        }

        public LockOpenResult LockOpenResult {
            get {
                var lockOpenResult = results.FirstOrDefault(x => x is LockOpenResult) as LockOpenResult;
                // If an open was requested but no LockOpenResult arrived, a new failed one
                // carrying the current ErrorMessage is built on each read.
                if (lockOpenResult == null && customOperationRequest.LockOpenRequestsPresent) {
                    lockOpenResult = new LockOpenResult(customOperationRequest.LockOperations.FirstOrDefault(x => x is LockOpenRequest) as LockOpenRequest);
                    lockOpenResult.Failed(ErrorMessage);
                }

                return lockOpenResult;
            }
        }
    }
}
