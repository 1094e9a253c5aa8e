/*
 * Font size unit: UnitConverter keeps pixels and scales points to pixels.
 */
namespace Neodynamic.WP.Barcode
{
    internal enum FontUnit
    {
        Pixel,
        Point
    }
}
