/*
 * Holds the fields every activity record shares and renders them as one tab-separated line, which
 * the derived classes append after their own fields.
 */
#region USINGS

using System;
using EvdaFen.Enums;

#endregion

namespace EvdaFen.SelfServe.UserActivity {
    public abstract class ActivityBase {
        public DateTime DateSubmitted { get; set; }
        public FieldPersonCommandProcessState ProcessState { get; set; }
        public FieldPersonCommandSource Source { get; set; }
        public string Info { get; set; }
        /// <summary>
        /// string.Format renders DateSubmitted with the current culture and prints a null Info as
        /// empty text.
        /// </summary>
        public override string ToString() {
            return string.Format(
                "DateSubmitted : {0},\tProcessState : {1},\tSource : {2},\tInfo : {3}",
                this.DateSubmitted, this.ProcessState, this.Source, this.Info);
        }
    }
}
