/*
 * Supplies Android device facts by reading Build, Settings.Secure and the app context on each
 * access. The constructor passes platform, manufacturer, model and a lookup table to the base
 * SetDeviceModel. IsVirtual guesses emulator use from build strings, and EnableLocationServices
 * opens the system location settings.
 */
using System;
using System.Collections.Generic;
using EvdaFen.Konnect.Core.Common;
using Android.OS;
using Android.Provider;
using Build = Android.OS.Build;
using Android.Content;

namespace EvdaFen.Konnect.Android.Common
{
    public class Device : DeviceBase, IDevice
    {
        private readonly Context context;
        /// <summary>
        /// Keys pair an upper-case manufacturer and a model with an underscore; a duplicate key
        /// would make this initializer throw when a Device is constructed.
        /// </summary>
        private readonly Dictionary<string, DeviceModel> deviceModels = new Dictionary<string, DeviceModel>{
                {"LGE_LG-H850", DeviceModel.LGG5}, {"ONEPLUS_ONEPLUS A6003", DeviceModel.ONEPLUS6T},
                {"SAMSUNG_SM-N910F", DeviceModel.NOTE4}, {"SAMSUNG_GT-I9195", DeviceModel.S4_MINI},
                {"VODAFONE_VFD 600", DeviceModel.VODAFONE_SMART}, {"ZEBRA TECHNOLOGIES_TC75X", DeviceModel.ZEBRA_TC70}
        };

        public Device(Context context)
        {
            this.context = context;
            SetDeviceModel(Platform, Manufacturer, Model, deviceModels);
        }

        /// <summary>
        /// Reads the Android ID from secure settings on each access; nothing is cached.
        /// </summary>
        public string Uuid => Settings.Secure.GetString(context.ContentResolver, Settings.Secure.AndroidId);

        public Platform Platform => Platform.Android;

        public string Manufacturer => Build.Manufacturer;

        public string Model => Build.Model;

        public string Version => Build.VERSION.Sdk;

        public string SerialNumber => Build.Serial;

        public bool IsVirtual
        {
            get
            {
                // True if brand and device both start with generic, or if any fingerprint,
                // hardware, model, manufacturer or product string matches an emulator marker. The
                // StartsWith checks ignore case, but Contains is case-sensitive, so Model must
                // contain "Emulator" exactly while Product is checked for lower-case "emulator".
                bool isVirtual = (Build.Brand.StartsWith("generic", StringComparison.OrdinalIgnoreCase) && Build.Device.StartsWith("generic", StringComparison.OrdinalIgnoreCase))
                   || Build.Fingerprint.StartsWith("generic", StringComparison.OrdinalIgnoreCase)
                   || Build.Fingerprint.StartsWith("unknown", StringComparison.OrdinalIgnoreCase)
                   || Build.Hardware.Contains("goldfish")
                   || Build.Hardware.Contains("ranchu")
                   || Build.Model.Contains("google_sdk")
                   || Build.Model.Contains("Emulator")
                   || Build.Model.Contains("Android SDK built for x86")
                   || Build.Manufacturer.Contains("Genymotion")
                   || Build.Manufacturer.Contains("VS Emulator")
                   || Build.Product.Contains("google_sdk")
                   || Build.Product.Contains("emulator")
                   || Build.Product.Contains("sdk")
                   || Build.Product.Contains("sdk_google")
                   || Build.Product.Contains("sdk_x86")
                   || Build.Product.Contains("simulator")
                   || Build.Product.Contains("vbox86p");
                return isVirtual;
            }
        }

        /// <summary>
        /// Only opens the location settings screen; it returns at once and reports nothing about
        /// what the user changes.
        /// </summary>
        public void EnableLocationServices()
        {
            var intent = new global::Android.Content.Intent(global::Android.Provider.Settings.ActionLocationSourceSettings);
            context.StartActivity(intent);
        }
    }
}
