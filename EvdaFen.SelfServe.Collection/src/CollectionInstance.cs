using EvdaFen.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EvdaFen.SelfServe.Collection
{
    public class CollectionInstance
    {

        //A list of all the tracking numbers used during this collection instance.
        private List<string> _trackingNumbers;

        public string[] TrackingNumbers
        {

            // Returns a copy each time, so editing the array leaves the stored list unchanged; use
            // Add/Remove instead.
            get { return _trackingNumbers.ToArray(); }

            // A null assignment becomes an empty list, and a non-null array is copied, so later
            // changes to the caller's array don't reach this instance.
            set { _trackingNumbers = value == null ? new List<string>() : value.ToList(); }

        }

        //A unique identifier per collection per app use.
        public string Identifier { get; set; }

        //The Self Serve user ID that initiated the collection
        public int FieldPersonId { get; set; }

        //The Field company ID that the field person that initiated the collection belongs to
        public int FieldCompanyId { get; set; }

        //The source of the collection
        public FieldPersonCommandSource Source { get; }

        public CollectionInstance(FieldPersonCommandSource source)
        {
            Source = source;
            _trackingNumbers = new List<string>();
            Identifier = Guid.NewGuid().ToString();
        }

        public void AddTrackingNumber(string trackingNumber)
        {
            // Duplicates and null are stored as given.
            _trackingNumbers.Add(trackingNumber);
        }

        public void RemoveTrackingNumber(string trackingNumber)
        {
            // Removes only the first matching entry when duplicates exist; a number not in the
            // list is ignored.
            _trackingNumbers.Remove(trackingNumber);
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            builder.Append(String.Format("FieldPersonId : {0}\nFieldCompanyId : {1}\n", FieldPersonId, FieldCompanyId));
            builder.Append("Identifier : " + Identifier + "\n");
            builder.Append(String.Format("Source : {0}\n", Source));

            // The getter is never null, so only the length decides which branch runs.
            if (TrackingNumbers != null && TrackingNumbers.Length > 0)
            {
                builder.Append("Tracking Numbers\n");

                foreach (string trackingNumber in TrackingNumbers)
                {
                    builder.Append("\t" + trackingNumber + "\n");
                }
            }
            else
            {
                // No trailing newline here, unlike the list branch.
                builder.Append("Tracking Numbers : None");
            }

            return builder.ToString();
        }
    }
}
