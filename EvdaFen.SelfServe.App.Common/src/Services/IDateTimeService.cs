/*
 * Supplies the current UTC time through an interface rather than from DateTime directly.
 */
using System;

namespace EvdaFen.SelfServe.App.Common.Services
{
    public interface IDateTimeService
    {
        DateTime UtcNow { get; }
    }
}
