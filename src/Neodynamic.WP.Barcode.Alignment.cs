/*
 * Places text above or below the bars, centred, left, right or justified.
 */
namespace Neodynamic.WP.Barcode
{
    internal enum Alignment
    {
        AboveCenter,
        AboveLeft,
        AboveRight,
        AboveJustify,
        BelowCenter,
        BelowLeft,
        BelowRight,
        BelowJustify
    }
}
