using EvdaFen.Konnect.Core.Common;
using System;

namespace EvdaFen.Konnect.Core.Lock
{
    public class LockLog
    {
        public int logId;
        /// <summary>
        /// Event id
        /// </summary>
        public int eventId = -1; //NB! 0 is also enum value, so this is -1 for a reason ..

        public int userId;
        public int unixTime;
        public string rawData;

        public LogType LogType
        {
            get
            {
                // Event ids with no matching LogType, including the default -1, map to Unknown
                // instead of an undefined enum value.
                if (!Enum.IsDefined(typeof(LogType), eventId)) return LogType.Unknown;
                return (LogType)eventId;
            }
        }

        /// <summary>
        /// unixTime is seconds held in an int, converted by LockUtils.
        /// </summary>
        public DateTimeOffset LogTimeStamp => LockUtils.GetDateTime(unixTime);

        public string CorrelationId { get; set; }
    }
}
