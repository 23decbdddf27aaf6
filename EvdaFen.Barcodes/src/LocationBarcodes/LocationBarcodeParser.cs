/*
 * Breaks a location barcode, either a bare path or a versioned URL, into a location type and id.
 * It also reads an optional sub-location (zone, door or manifest with an id) or a row, column and
 * shelf triple, and a trailing query. The constructor runs the regex and copies each matched named
 * group into a property. The typed accessors then check that the stored type is the one asked for
 * and return the id. They give 0 or null when the type differs or is absent, or, for the int
 * accessors, when the id is not a number.
 */
using System;
using System.Text.RegularExpressions;

namespace EvdaFen.Barcodes.LocationBarcodes
{
    public class LocationBarcodeParser
    {
        private enum LocationTypeEnum
        {
            DistCentre = 0,
            Warehouse = 1,
            Site = 2,
            Vehicle = 3,
            Cage = 4,
            Trip = 5,
            Container = 6,
        }

        private enum SubLocationTypeEnum
        {
            Zone = 0,
            Door = 1,
            Manifest = 2
        }

        private static readonly string[] LocationTypes = { "distcentre", "warehouse", "site", "vehicle", "cage", "trip", "container" };

        private static readonly string[] SubLocationTypes = { "zone", "door", "manifest" };

        /// <summary>
        /// Whitespace and line breaks in the pattern are ignored, and matching ignores case. The
        /// URL part and the location type are optional, so a bare "12" sets only LocationId, and an
        /// id runs up to the next '/' or '?'. Example: "site/12/door/3?x=1" gives LocationType
        /// "site", LocationId "12", SubLocation "/door/3", SubLocationType "door", SubLocationId
        /// "3" and Query "?x=1".
        /// </summary>
        private static readonly Regex LocationBarcodeRegex = new Regex(
            @"^(?<url>https?://qrcodes.example/qr/location/v(?<version>\d+))?
/?(?<locationType>distcentre|warehouse|site|vehicle|cage|trip|container)?/?(?<locationId>[^/?]+)
(?<subLocation>/(?<subLocationType>zone|door|manifest)/(?<subLocationId>[^/?]+)|/row/(?<row>\d+)/column/(?<column>\d+)/shelf/(?<shelf>\d+))?
(?<query>\?.+)?$", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

        public string InputData { get; private set; }
        public string URL { get; private set; }
        public int Version { get; private set; }
        public string LocationType { get; private set; }
        public string LocationId { get; private set; }
        public string SubLocation { get; private set; }
        public string SubLocationType { get; private set; }
        public string SubLocationId { get; private set; }
        public int Row { get; private set; }
        public int Column { get; private set; }
        public int Shelf { get; private set; }
        public string Query { get; private set; }

        public LocationBarcodeParser(string input)
        {
            InputData = input;

            // A null input makes Regex.Match throw ArgumentNullException. The pattern is anchored
            // at both ends without Multiline, so after one match NextMatch finds nothing and the
            // loop body runs at most once.
            Match match = LocationBarcodeRegex.Match(input);
            while (match.Success)
            {
                // Group 0 is the whole match and is skipped; groups that did not take part leave
                // their property at null or 0.
                for (int groupIndex = 1; groupIndex < match.Groups.Count; groupIndex++)
                {
                    Group group = match.Groups[groupIndex];
                    if (group.Success)
                    {
                        string name = LocationBarcodeRegex.GroupNameFromNumber(groupIndex);
                        switch (name)
                        {
                            case "url":
                                URL = group.Value;
                                break;

                            case "version":
                                // \d+ allows more digits than an int holds, and int.Parse then
                                // throws OverflowException out of the constructor; the same holds
                                // for row, column and shelf.
                                Version = int.Parse(group.Value);
                                break;

                            case "locationType":
                                LocationType = group.Value;
                                break;

                            case "locationId":
                                LocationId = group.Value;
                                break;

                            case "subLocation":
                                // SubLocation keeps the whole suffix with its slashes, such as
                                // "/door/3" or "/row/1/column/2/shelf/3"; in the row form
                                // SubLocationType and SubLocationId stay null.
                                SubLocation = group.Value;
                                break;

                            case "subLocationType":
                                SubLocationType = group.Value;
                                break;

                            case "subLocationId":
                                SubLocationId = group.Value;
                                break;

                            case "row":
                                Row = int.Parse(group.Value);
                                break;

                            case "column":
                                Column = int.Parse(group.Value);
                                break;

                            case "shelf":
                                Shelf = int.Parse(group.Value);
                                break;

                            case "query":
                                // Query keeps its leading '?'.
                                Query = group.Value;
                                break;
                        }
                    }
                }
                match = match.NextMatch();
            }
        }

        public int DistCentre()
        {
            return GetLocationIdIntOfType(LocationTypeEnum.DistCentre);
        }

        public int Warehouse()
        {
            return GetLocationIdIntOfType(LocationTypeEnum.Warehouse);
        }

        public int Site()
        {
            return GetLocationIdIntOfType(LocationTypeEnum.Site);
        }

        public string Vehicle()
        {
            return GetLocationIdStringOfType(LocationTypeEnum.Vehicle);
        }

        public string Trip()
        {
            // Some trip IDs are surrounded by braces so remove these here if they exist
            string result = GetLocationIdStringOfType(LocationTypeEnum.Trip);

            if (result == null)
            {
                return null;
            }

            // Every brace is removed, not only the outer ones, so "{a}{b}" becomes "ab".
            return result.Replace("{", "").Replace("}", "");
        }

        public int Cage()
        {
            return GetLocationIdIntOfType(LocationTypeEnum.Cage);
        }

        public string Container()
        {
            return GetLocationIdStringOfType(LocationTypeEnum.Container);
        }

        public string Zone()
        {
            return GetSubLocationIdStringOfType(SubLocationTypeEnum.Zone);
        }

        public int Door()
        {
            return GetSubLocationIdIntOfType(SubLocationTypeEnum.Door);
        }

        public int Manifest()
        {
            return GetSubLocationIdIntOfType(SubLocationTypeEnum.Manifest);
        }

        /// <summary>
        /// 0 is returned for no type, another type, a missing id or a non-numeric id, so it cannot
        /// be told apart from a real id of 0. For example, "site/-5" gives -5 and "site/12a" gives
        /// 0.
        /// </summary>
        private int GetLocationIdIntOfType(LocationTypeEnum locationTypeEnum)
        {
            if (string.IsNullOrEmpty(LocationType))
            {
                return 0;
            }
            // Comparison ignores case, as the regex does, so "SITE/5" gives 5
            // here. The LocationTypes array must stay in the same order as LocationTypeEnum,
            // because the enum value is used as the index.
            if (!string.Equals(LocationType, LocationTypes[(int)locationTypeEnum], StringComparison.OrdinalIgnoreCase))
            {
                return 0;
            }
            if (string.IsNullOrEmpty(LocationId))
            {
                return 0;
            }
            int result;
            if (!int.TryParse(LocationId, out result))
            {
                return 0;
            }

            return result;
        }

        /// <summary>
        /// The id comes back as raw text with no numeric check, or null when the type is missing or
        /// different.
        /// </summary>
        private string GetLocationIdStringOfType(LocationTypeEnum locationTypeEnum)
        {
            if (string.IsNullOrEmpty(LocationType))
            {
                return null;
            }
            if (string.Equals(LocationType, LocationTypes[(int)locationTypeEnum], StringComparison.OrdinalIgnoreCase))
            {
                return LocationId;
            }
            return null;
        }

        /// <summary>
        /// Same rules as GetLocationIdIntOfType, applied to door and manifest ids.
        /// </summary>
        private int GetSubLocationIdIntOfType(SubLocationTypeEnum subLocationTypeEnum)
        {
            if (string.IsNullOrEmpty(SubLocationType))
            {
                return 0;
            }
            // Same case-insensitive lookup; SubLocationTypes must keep the order of
            // SubLocationTypeEnum.
            if (!string.Equals(SubLocationType, SubLocationTypes[(int)subLocationTypeEnum], StringComparison.OrdinalIgnoreCase))
            {
                return 0;
            }
            if (string.IsNullOrEmpty(SubLocationId))
            {
                return 0;
            }
            int result;
            if (!int.TryParse(SubLocationId, out result))
            {
                return 0;
            }

            return result;
        }

        /// <summary>
        /// Returns the raw sub-location id for a matching type, else null.
        /// </summary>
        private string GetSubLocationIdStringOfType(SubLocationTypeEnum subLocationTypeEnum)
        {
            if (string.IsNullOrEmpty(SubLocationType))
            {
                return null;
            }
            if (string.Equals(SubLocationType, SubLocationTypes[(int)subLocationTypeEnum], StringComparison.OrdinalIgnoreCase))
            {
                return SubLocationId;
            }

            return null;
        }
    }
}
