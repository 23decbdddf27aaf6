/*
 * Returns DateTime.UtcNow on each read through IDateTimeService.
 */
namespace EvdaFen.SelfServe.App.Common.Services
{
    using System;

    public class DateTimeService : IDateTimeService
    {
        public DateTime UtcNow => DateTime.UtcNow;
    }
}
