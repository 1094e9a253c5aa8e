// Stand-in: the renderer reads hidden strings by id through this class. Their text is not in this
// source and is not rebuilt here, so every id gives an empty string.
using System;

namespace Neodynamic.WP.Barcode
{
    internal static class StringResources
    {
        public static string GetString(int id)
        {
            return String.Empty;
        }
    }
}
