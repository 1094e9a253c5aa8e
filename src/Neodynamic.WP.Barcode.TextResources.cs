// Stand-in: the renderer reads the watermark text and its font name as hidden bytes through this
// class. Their content is not in this source and is not rebuilt here, so both arrays are empty.
namespace Neodynamic.WP.Barcode
{
    internal static class TextResources
    {
        public static readonly byte[] WatermarkText = new byte[0];

        public static readonly byte[] WatermarkFontName = new byte[0];
    }
}
