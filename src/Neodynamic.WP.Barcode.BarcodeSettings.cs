/*
 * Carries every drawing option as a settable property, with defaults filled in by the constructor,
 * so callers change only what differs and then hand the object to the renderer. Bar sizes and
 * margins stay in BarcodeUnit until converted with UnitConverter, as the example does. Two font
 * groups exist, the plain Font* one and the HumanReadable* one, each with its own FontUnit.
 * BarsLayout starts empty for the caller to fill, and ShowWatermark and IsUsingNET return fixed
 * values.
 */
using System.Windows;
using System.Windows.Media;

namespace Neodynamic.WP.Barcode
{
    /// <summary>
    /// What the renderer draws. Bar sizes and margins are in BarcodeUnit; font sizes are in their
    /// FontUnit.
    /// </summary>
    internal sealed class BarcodeSettings
    {
        public BarcodeSettings()
        {
            // Code text is shown unless turned off, while GuardBar and ShowSideBar start false.
            this.ShowText = true;
            this.CodeAlignment = Alignment.BelowCenter;
            this.ForeColor = Colors.Black;
            this.FontColor = Brushes.Black;
            this.FontFamily = new FontFamily("Arial");
            this.FontSize = 10;
            this.FontUnit = FontUnit.Point;
            this.FontStyle = FontStyles.Normal;
            this.FontWeight = FontWeights.Normal;
            this.FontStretch = FontStretches.Normal;
            this.HumanReadableTextColor = Brushes.Black;
            this.HumanReadableFontFamily = new FontFamily("Arial");
            this.HumanReadableFontSize = 10;
            this.HumanReadableFontUnit = FontUnit.Point;
            this.HumanReadableFontStyle = FontStyles.Normal;
            this.HumanReadableFontWeight = FontWeights.Normal;
            this.HumanReadableFontStretch = FontStretches.Normal;
            // In inches by default: a module is 0.96 px, a bar 96 px, a guard bar 100.8 px and an
            // add-on bar 81.6 px.
            this.BarcodeUnit = BarcodeUnit.Inch;
            this.BarWidth = 0.01;
            this.BarHeight = 1;
            this.GuardBarHeight = 1.05;
            this.AddOnBarHeight = 0.85;
            this.BearerBarWidth = 0.05;
            // Margin is in BarcodeUnit, so 0.1 inch gives 9.6 px on each side, and the bearer bar
            // above is 4.8 px.
            this.Margin = new Thickness(0.1);
            // Bars starts as a new, empty list, so callers can add modules to it straight away.
            this.BarsLayout = new BarsLayout();
        }

        /// <summary>
        /// Not set by the constructor, so a fresh object uses Ean13, the enum's first member.
        /// </summary>
        public Symbology Symbology { get; set; }

        public string Data { get; set; }

        public string Text { get; set; }

        /// <summary>
        /// The code text shown when Text is blank.
        /// </summary>
        public string DefaultBarTextValue
        {
            // Returns Data as it is, so this is null until Data is set.
            get { return this.Data; }
        }

        public BarsLayout BarsLayout { get; set; }

        public BarcodeUnit BarcodeUnit { get; set; }

        public double BarWidth { get; set; }

        public double BarHeight { get; set; }

        public double GuardBarHeight { get; set; }

        public double AddOnBarHeight { get; set; }

        public Thickness Margin { get; set; }

        public Color ForeColor { get; set; }

        public bool GuardBar { get; set; }

        public bool ShowText { get; set; }

        public Alignment CodeAlignment { get; set; }

        public bool ExtendTextToMargin { get; set; }

        public Brush FontColor { get; set; }

        public FontUnit FontUnit { get; set; }

        public double FontSize { get; set; }

        public FontFamily FontFamily { get; set; }

        public FontStyle FontStyle { get; set; }

        public FontWeight FontWeight { get; set; }

        public FontStretch FontStretch { get; set; }

        public string HumanReadableText { get; set; }

        /// <summary>
        /// Not set by the constructor, so it starts as AboveCenter while CodeAlignment starts as
        /// BelowCenter.
        /// </summary>
        public Alignment HumanReadableAlignment { get; set; }

        public Brush HumanReadableTextColor { get; set; }

        public FontUnit HumanReadableFontUnit { get; set; }

        public double HumanReadableFontSize { get; set; }

        public FontFamily HumanReadableFontFamily { get; set; }

        public FontStyle HumanReadableFontStyle { get; set; }

        public FontWeight HumanReadableFontWeight { get; set; }

        public FontStretch HumanReadableFontStretch { get; set; }

        /// <summary>
        /// AddOnType and BearerBarStyle both start at None, and ShowBearerBar starts at false.
        /// </summary>
        public AddOnType AddOnType { get; set; }

        public string AddOnCode { get; set; }

        public bool ShowSideBar { get; set; }

        public bool ShowBearerBar { get; set; }

        public BearerBarStyle BearerBarStyle { get; set; }

        public double BearerBarWidth { get; set; }

        /// <summary>
        /// The trial watermark is always drawn: this source holds no licence.
        /// </summary>
        public bool ShowWatermark
        {
            get { return true; }
        }

        /// <summary>
        /// False: this is the phone build, so every code text band counts in the drawing's size.
        /// </summary>
        public bool IsUsingNET()
        {
            return false;
        }
    }
}
