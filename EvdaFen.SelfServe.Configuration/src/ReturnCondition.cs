/*
 * Describes one selectable return condition and gives it value equality. Two instances are equal
 * when their Id and Description match, so they can be compared or used as dictionary keys
 * regardless of reference identity.
 */
namespace EvdaFen.SelfServe.Configuration
{
    public class ReturnCondition
    {
        #region Properties

        public int Id { get; set; }
        public string Description { get; set; }

        #endregion

        #region Equals and GetHashCode

        /// <summary>
        /// Any argument that is null or not a ReturnCondition returns false before the typed
        /// overload is reached.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            var rc = obj as ReturnCondition;
            if (rc == null)
            {
                return false;
            }

            return (Equals(rc));
        }

        /// <summary>
        /// Description uses string ==, so it compares by value, and two null descriptions count as
        /// equal.
        /// </summary>
        public bool Equals(ReturnCondition rc)
        {
            return (rc != null
                    && this.Id == rc.Id
                    && this.Description == rc.Description);
        }

        /// <summary>
        /// A null Description is left out of the hash, so Id 3 with a null description hashes to 3.
        /// This is consistent with Equals, which treats two nulls as equal.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = Id.GetHashCode();
            if (Description != null)
            {
                hashCode ^= Description.GetHashCode();
            }

            return (hashCode);
        }

        #endregion
    }
}
