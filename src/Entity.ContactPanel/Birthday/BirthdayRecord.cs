/*
 * Holds, as a serializable record, a last-notification time, an error time and a retry count.
 */
using System;

namespace PELDEBEX.Client.Entity
{
    [Serializable]
    public class BirthdayRecord
    {
        public DateTime LastNotificationDateTime { get; set; }

        public DateTime ErrorDateTime { get; set; }

        public Int32 RetryTimes { get; set; }
    }
}
