/*
 * Sets up crash handling and tracks exceptions with an optional string payload.
 */
using System;
using System.Collections.Generic;

namespace EvdaFen.SelfServe.App.Common.Services
{
    public interface IErrorReportingService
    {
        void ConfigureCrashHandling();
        void TrackError(Exception ex, Dictionary<string, string> errorPayload = null);
    }
}
