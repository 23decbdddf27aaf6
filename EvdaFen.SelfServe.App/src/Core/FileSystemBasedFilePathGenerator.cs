/*
 * Maps an id to a JSON file path in the user's documents folder. For example, id "abc" gives
 * <MyDocuments>/abc.json, with the id used as given.
 */
using System;
using System.IO;
using System;
using EvdaFen.SelfServe.App.Core;
using EvdaFen.SelfServe.App.Common.Services;

namespace EvdaFen.SelfServe.App.Core
{
    public class FileSystemBasedFilePathGenerator : IFilePathGenerator
    {
        public string Generate(string id)
        {
            // Null, empty or whitespace-only ids throw instead of yielding a path ending in
            // ".json".
            if (string.IsNullOrWhiteSpace(id))
            {
                throw new ArgumentException($"Parameter {nameof(id)} must have a value", nameof(id));
            }

            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), $"{id}.json");
        }
    }
}
