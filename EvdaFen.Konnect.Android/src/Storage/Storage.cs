/*
 * Persists strings as files in the app's private internal storage through the Android context.
 * Save writes a whole string and Load reads it back, returning null when the file is absent; both
 * methods log and swallow exceptions.
 */
using EvdaFen.Konnect.Android.Common;
using EvdaFen.Konnect.Core;
using EvdaFen.Konnect.Core.Ble;
using EvdaFen.Konnect.Android.Ble;
using EvdaFen.Konnect.Core.Storage;

using System;
using System.IO;

using Environment = System.Environment;
using Context = Android.Content.Context;
using FileCreationMode = Android.Content.FileCreationMode;
using EvdaFen.Konnect.Core.Logging;

namespace EvdaFen.Konnect.Android.Storage
{
    public class Storage : StorageBase, IStorage
    {
        private Context context;
        private ILog logger;

        public Storage(ILog logger, Context context)
        {
            this.logger = logger;
            this.context = context;
        }

        public override void Save(string filename, string contents)
        {
            try
            {
                // Private mode limits the file to this app and replaces any existing contents
                // instead of appending.
                Stream stream = context.OpenFileOutput(filename, FileCreationMode.Private);
                StreamWriter writer = new StreamWriter(stream);
                writer.Write(contents);
                writer.Flush();
                writer.Close();
                stream.Close();
            }
            catch (Exception exception)
            {
                // Failures are logged and not rethrown, so callers cannot tell whether the save
                // happened.
                logger.Error(TAG, $"Error saving data {exception}");
            }
        }

        public override string Load(string filename)
        {
            // A missing file yields null without attempting to open it.
            if (!context.GetFileStreamPath(filename).Exists())
            {
                return null;
            }

            string contents = null;
            try
            {
                Stream stream = context.OpenFileInput(filename);
                StreamReader reader = new StreamReader(stream);
                contents = reader.ReadToEnd();
                stream.Close();
            }
            catch (Exception exception)
            {
                logger.Error(TAG, $"Error loading data {exception}");
            }
            // Still null if reading threw, so null means either absent or unreadable.
            return contents;
        }

        private static readonly string TAG = typeof(Storage).Name;
    }
}
