/*
 * Base classes for stored rows. Every row records its UTC creation time when constructed, and
 * expirable rows also default to expiring 30 days later.
 */
using System;
using SQLite;

namespace EvdaFen.SelfServe.App.Common.Data.SQLitePersistence
{
    public class SQLiteExpirableObject : SQLiteObject
    {
        public DateTime ExpiryDateTimeUtc { get; set; }

        public SQLiteExpirableObject()
        {
            ExpiryDateTimeUtc = DateTime.UtcNow.AddDays(30);
        }

        public bool HasExpired
        {
            get
            {
                // A time strictly earlier than now counts as expired; the check is made on each
                // read.
                return ExpiryDateTimeUtc < DateTime.UtcNow;
            }
        }
    }

    public class SQLiteObject
    {
        [NotNull] public DateTime CreatedDateTimeUtc { get; set; }

        public SQLiteObject()
        {
            CreatedDateTimeUtc = DateTime.UtcNow;
        }
    }
}
