/*
 * Builds one EAN-13 symbol by hand: bar sizes become pixels, each module of the fixed pattern goes
 * into BarsLayout with its digit group edges, and settings and a fresh Canvas go to
 * BarcodeRenderer, whose returned size the canvas takes before it is shown in a window that fits
 * it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Neodynamic.WP.Barcode;

internal static class Program
{
    // The 95 modules of EAN-13 5901234123457, one character per module: 1 is a bar, 0 a space.
    private const string Ean13Modules = "10100010110100111011001100100110111101001110101010110011011011001000010101110010011101000100101";

    [STAThread]
    private static void Main()
    {
        BarcodeSettings settings = new BarcodeSettings();
        settings.Symbology = Symbology.Ean13;
        settings.Data = "5901234123457";
        settings.GuardBar = true;
        settings.ShowSideBar = true;

        double moduleWidth = UnitConverter.ToPixels(settings.BarcodeUnit, settings.BarWidth);
        double barHeight = UnitConverter.ToPixels(settings.BarcodeUnit, settings.BarHeight);
        double guardBarHeight = UnitConverter.ToPixels(settings.BarcodeUnit, settings.GuardBarHeight);

        for (int i = 0; i < Ean13Modules.Length; i++)
        {
            // Modules 0–2, 45–49 and 92–94 are the start, centre and end guards, so they get the
            // taller guard height.
            bool isGuard = i <= 2 || (i >= 45 && i <= 49) || i >= 92;
            settings.BarsLayout.Bars.Add(new BarModule(i * moduleWidth, 0, moduleWidth,
                isGuard ? guardBarHeight : barHeight, Ean13Modules[i] == '1'));
        }

        // With the default 0.01 inch module of 0.96 px, the left group spans 2.88 to 43.2 px and
        // the bars end at 91.2 px.
        settings.BarsLayout.LeftGroupStart = 3 * moduleWidth;
        settings.BarsLayout.LeftGroupEnd = 45 * moduleWidth;
        settings.BarsLayout.RightGroupStart = 50 * moduleWidth;
        settings.BarsLayout.RightGroupEnd = 92 * moduleWidth;
        settings.BarsLayout.BarsEnd = 95 * moduleWidth;

        Canvas canvas = new Canvas();
        Size size = new BarcodeRenderer(ref settings, ref canvas).DrawBarcode();
        // A Canvas has no size of its own from its children, so it takes the drawn size for
        // SizeToContent to fit the window to.
        canvas.Width = size.Width;
        canvas.Height = size.Height;

        Window window = new Window();
        window.Title = "EAN-13 " + settings.Data;
        window.Content = canvas;
        window.SizeToContent = SizeToContent.WidthAndHeight;
        new Application().Run(window);
    }
}
