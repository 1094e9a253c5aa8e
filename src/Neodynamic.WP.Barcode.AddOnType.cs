/*
 * Names the add-on digit count: none, two or five.
 */
namespace Neodynamic.WP.Barcode
{
    internal enum AddOnType
    {
        None,
        TwoDigits,
        FiveDigits
    }
}
