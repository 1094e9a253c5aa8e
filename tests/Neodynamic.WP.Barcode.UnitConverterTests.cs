/*
 * Checks UnitConverter's overloads against known equivalences, comparing doubles to 9 decimal
 * places because results such as 25.4 / 25.4 * 96 need not come out exact.
 */
using Xunit;

namespace Neodynamic.WP.Barcode.Tests
{
    public class UnitConverterTests
    {
        [Fact]
        public void BarcodeUnitsBecomePixelsAtNinetySixPerInch()
        {
            Assert.Equal(96, UnitConverter.ToPixels(BarcodeUnit.Inch, 1), 9);
            Assert.Equal(96, UnitConverter.ToPixels(BarcodeUnit.Millimeter, 25.4), 9);
            Assert.Equal(96, UnitConverter.ToPixels(BarcodeUnit.Centimeter, 2.54), 9);
            Assert.Equal(UnitConverter.ToPixels(BarcodeUnit.Inch, 0.0346456693), UnitConverter.ToPixels(0.0346456693), 9);
        }

        [Fact]
        public void FontPointsAreOneSeventySecondInchAndPixelsStay()
        {
            // 12 pt is 12/72, or 1/6 inch, which is 16 px.
            Assert.Equal(16, UnitConverter.ToPixels(FontUnit.Point, 12), 9);
            Assert.Equal(12, UnitConverter.ToPixels(FontUnit.Pixel, 12), 9);
        }
    }
}
