/*
 * Holds a screen's pixel size and density and maps the density onto a ScreenDepth bucket, which
 * ToString includes alongside the raw values.
 */
using Humanizer;

namespace EvdaFen.SelfServe.App.Core
{
    public class ScreenDetails
    {
        public int WidthPixels { get; set; }

        public int HeightPixels { get; set; }

        public float Density { get; set; }

        /// <summary>
        /// Checked from the highest threshold down, and the first match wins. Densities of 4 or
        /// more give XXXHDPI, 3 up to 4 XXHDPI, 2 up to 3 XHDPI, 1.5 up to 2 HDPI, 1 up to 1.5
        /// MDPI, and anything lower LDPI. For example, 2.75 gives XHDPI, while 0, a negative value
        /// or NaN falls through to LDPI.
        /// </summary>
        public ScreenDepth GetDepth()
        {
            if (Density >= 4)
            {
                return ScreenDepth.XXXHDPI;
            }

            if (Density >= 3 && Density < 4 )
            {
                return ScreenDepth.XXHDPI;
            }

            if (Density >= 2)
            {
                return ScreenDepth.XHDPI;
            }

            if (Density >= 1.5 && Density < 2)
            {
                return ScreenDepth.HDPI;
            }

            if (Density >= 1 && Density < 1.5)
            {
                return ScreenDepth.MDPI;
            }

            return ScreenDepth.LDPI;
        }

        public override string ToString()
        {
            return $"WidthPixels : {WidthPixels}, HeightPixels : {HeightPixels}, Density : {Density}, Depth : {GetDepth()}";
        }
    }
}
