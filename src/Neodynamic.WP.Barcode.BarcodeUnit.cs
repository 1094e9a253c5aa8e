/*
 * Unit of bar sizes and margins, which UnitConverter turns into pixels.
 */
namespace Neodynamic.WP.Barcode
{
    internal enum BarcodeUnit
    {
        Inch,
        Millimeter,
        Centimeter
    }
}
