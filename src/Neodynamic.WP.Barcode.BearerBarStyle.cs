/*
 * Where bearer bars go: none, top and bottom, or a full frame.
 */
namespace Neodynamic.WP.Barcode
{
    internal enum BearerBarStyle
    {
        None,
        TopAndBottom,
        Frame
    }
}
