/*
 * Pairs a lock id with an intended field person id as a value compared by both numbers, so equal
 * pairs match and hash alike.
 */
namespace EvdaFen.SelfServe.App.Services
{
    public class LockFieldPerson : System.IEquatable<LockFieldPerson>
    {
        /// <summary>
        /// Both properties feed the hash, so changing one while the instance sits in a hash set or
        /// dictionary key loses it.
        /// </summary>
        public int LockId { get; set; }

        public int IntendedFieldPersonId { get; set; }

        public LockFieldPerson(int lockId, int intendedFieldPersonId)
        {
            LockId = lockId;
            IntendedFieldPersonId = intendedFieldPersonId;
        }

        /// <summary>
        /// A non-matching type becomes null through the cast and compares unequal.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as LockFieldPerson);

        public override int GetHashCode()
        {
            // Unchecked lets the cast and multiplications wrap on overflow instead of throwing.
            unchecked
            {
                var hash = (int)2166136261;
                var prime = 16777619;

                return (hash * prime ^ LockId.GetHashCode()) * prime
                    ^ IntendedFieldPersonId.GetHashCode();
            }
        }

        public bool Equals(LockFieldPerson other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            return LockId == other.LockId
                && IntendedFieldPersonId == other.IntendedFieldPersonId;
        }

        /// <summary>
        /// Two nulls count as equal, exactly one null as unequal.
        /// </summary>
        public static bool Equals(LockFieldPerson a, LockFieldPerson b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return false;
            }

            return a.Equals(b);
        }
    }
}
