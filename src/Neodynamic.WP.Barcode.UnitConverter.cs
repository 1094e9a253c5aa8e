/*
 * Turns the library's units into WPF pixels at a fixed 96 per inch: each overload first brings its
 * value to inches, then calls the one-argument ToPixels, so the density lives in one constant. It
 * also supplies the watermark colour.
 */
using System.Windows.Media;

namespace Neodynamic.WP.Barcode
{
    internal static class UnitConverter
    {
        private const double PixelsPerInch = 96;

        /// <summary>
        /// This converts inches to pixels.
        /// </summary>
        public static double ToPixels(double inches)
        {
            return inches * PixelsPerInch;
        }

        public static double ToPixels(BarcodeUnit unit, double value)
        {
            switch (unit)
            {
                case BarcodeUnit.Millimeter:
                    return ToPixels(value / 25.4);
                case BarcodeUnit.Centimeter:
                    return ToPixels(value / 2.54);
                // Inch, and any other value not matched above, counts as inches.
                default:
                    return ToPixels(value);
            }
        }

        /// <summary>
        /// Pixels stay as they are. A point is 1/72 inch.
        /// </summary>
        public static double ToPixels(FontUnit unit, double value)
        {
            if (unit == FontUnit.Point)
                return ToPixels(value / 72);

            return value;
        }

        public static Color GetWatermarkColor()
        {
            // Mid grey at alpha 128 of 255, about half opaque.
            return Color.FromArgb(128, 128, 128, 128);
        }
    }
}
