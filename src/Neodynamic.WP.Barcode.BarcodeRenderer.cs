/*
 * Lays a barcode out on a XAML Canvas and returns the pixel size the drawing needs. DrawBarcode
 * clears the canvas and turns the black modules of the settings' bar layout into one filled Path
 * through CreateBarGeometry. It then builds separate text canvases for the human-readable text,
 * the code text, the add-on text and the side marks through GetTextCanvas, CreateTextLayout and
 * GetTextBlock. It measures those canvases, adds margins, bar bounds and the text bands above and
 * below the bars in GetFinalSize, and places each element with Canvas.Left and Canvas.Top. All
 * methods read the one settings object and canvas held in the fields; margins, bar width and bar
 * heights go through ToPixels, while bar-layout coordinates are used as they are.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Neodynamic.WP.Barcode;

/// <summary>
/// Holds one settings object and one target canvas for its whole life. Each DrawBarcode call
/// rebuilds the canvas contents from the current settings, so it can be called again after the
/// settings change.
/// </summary>
internal sealed class BarcodeRenderer
{
    /// <summary>
    /// Supplies the symbology, texts, fonts, margins, units and the precomputed bar layout.
    /// DrawBarcode can also overwrite its code and human-readable alignments.
    /// </summary>
    private BarcodeSettings _barcodeGraphics;
    /// <summary>
    /// Target of every drawn element; DrawBarcode clears its children before adding new ones.
    /// </summary>
    private Canvas _barcodeCanvas;

    /// <summary>
    /// The ref arguments are read only here. Reassigning the caller's variables afterwards does not
    /// change which objects this renderer uses.
    /// </summary>
    public BarcodeRenderer(ref BarcodeSettings barcodeGraphics, ref Canvas barcodeCanvas)
    {
        this._barcodeGraphics = barcodeGraphics;
        this._barcodeCanvas = barcodeCanvas;
    }

    /// <summary>
    /// Returns bars plus margins plus the text bands above and below, in pixels. Without a canvas
    /// it draws nothing and returns a Size of zero width and height.
    /// </summary>
    internal Size DrawBarcode()
    {
        if (_barcodeCanvas != null)
        {
            // Clearing first keeps repeated calls from stacking old bars and text under the new
            // drawing.
            _barcodeCanvas.Children.Clear();

            // Set only when guard bars are on, Text is empty and the symbology is in the UPC/EAN
            // family. It switches the code text to split digit groups placed between and beside
            // the guard bars.
            bool _specialUpcEanAdjustment = false;

            if (_barcodeGraphics.GuardBar && String.IsNullOrEmpty(_barcodeGraphics.Text))
            {
                if (_barcodeGraphics.Symbology == Symbology.Ean13 ||
                    _barcodeGraphics.Symbology == Symbology.Ean8 ||
                    _barcodeGraphics.Symbology == Symbology.Ean99 ||
                    _barcodeGraphics.Symbology == Symbology.EanVelocity ||
                    _barcodeGraphics.Symbology == Symbology.Isbn ||
                    _barcodeGraphics.Symbology == Symbology.Ismn ||
                    _barcodeGraphics.Symbology == Symbology.Issn ||
                    _barcodeGraphics.Symbology == Symbology.Jan13 ||
                    _barcodeGraphics.Symbology == Symbology.Jan8 ||
                    _barcodeGraphics.Symbology == Symbology.UpcA ||
                    _barcodeGraphics.Symbology == Symbology.UpcE ||
                    _barcodeGraphics.Symbology == Symbology.Ean13CCA ||
                    _barcodeGraphics.Symbology == Symbology.Ean13CCB ||
                    _barcodeGraphics.Symbology == Symbology.Ean8CCA ||
                    _barcodeGraphics.Symbology == Symbology.Ean8CCB ||
                    _barcodeGraphics.Symbology == Symbology.UpcACCA || _barcodeGraphics.Symbology == Symbology.UpcACCB ||
                    _barcodeGraphics.Symbology == Symbology.UpcECCA || _barcodeGraphics.Symbology == Symbology.UpcECCB)
                {
                    // Forces code text below and human-readable text above for these symbologies.
                    // The values are written into the settings, so the caller's own alignment
                    // choices are replaced and later calls see the forced values.
                    _barcodeGraphics.CodeAlignment = Alignment.BelowCenter;
                    _barcodeGraphics.HumanReadableAlignment = Alignment.AboveCenter;
                    _specialUpcEanAdjustment = true;
                }
            }

            // Every black module goes into this one Path with no stroke, so the filled widths
            // match the geometry exactly and use ForeColor.
            Path barcodePath = new Path();
            barcodePath.StrokeThickness = 0;
            barcodePath.Fill = new SolidColorBrush(_barcodeGraphics.ForeColor);
            PathGeometry pg = CreateBarGeometry();
            barcodePath.Data = pg;

            Canvas _humanReadableCanvas = null, _belowCanvas = null, _firstDigitCanvas = null, _belowCanvasLeft = null,
                _belowCanvasRight = null, _lastDigitCanvas = null, _addOnCanvas = null;
            TextBlock _leftSideBarTextBlock = null, _rightSideBarTextBlock = null;

            // Bounds of the bar geometry alone. Its Width and Height drive the text widths, the
            // final size, the watermark and the bearer bars.
            Rect barRect = pg.Bounds;

            double barcodeWidthPixels = barRect.Width;
            // Two bar widths in pixels, taken off each digit group's width so justified digits
            // stay inside the group instead of touching the guard bars; the add-on takes four
            // times this. Example: a bar width of 2 px gives insetSize 4, so a 40 px group leaves
            // 36 px for its digits.
            double insetSize = ToPixels(_barcodeGraphics.BarWidth) * 2;

            // With ExtendTextToMargin the text band also covers both side margins and the text
            // canvas keeps Left 0, so text centres over the whole drawing; otherwise it spans only
            // the bars and is moved right by the left margin.
            barcodeWidthPixels += ToPixels(_barcodeGraphics.ExtendTextToMargin ? _barcodeGraphics.Margin.Left + _barcodeGraphics.Margin.Right : 0);

            // Built only for non-empty text; when it is skipped the canvas stays null and adds no
            // height.
            if (!String.IsNullOrEmpty(_barcodeGraphics.HumanReadableText))
            {
                _humanReadableCanvas = GetTextCanvas(_barcodeGraphics.HumanReadableText, _barcodeGraphics.HumanReadableAlignment,
                    barcodeWidthPixels, _barcodeGraphics.HumanReadableTextColor, _barcodeGraphics.HumanReadableFontUnit, _barcodeGraphics.HumanReadableFontSize,
                    _barcodeGraphics.HumanReadableFontFamily, _barcodeGraphics.HumanReadableFontStyle, _barcodeGraphics.HumanReadableFontWeight, _barcodeGraphics.HumanReadableFontStretch);
            }

            if (_barcodeGraphics.ShowText)
            {
                string codeText;

                // Whitespace-only Text falls back to DefaultBarTextValue in the same way as empty
                // Text.
                if (!String.IsNullOrEmpty(_barcodeGraphics.Text) && _barcodeGraphics.Text.Trim() != string.Empty)
                    codeText = _barcodeGraphics.Text;
                else
                    codeText = _barcodeGraphics.DefaultBarTextValue;

                // The split layouts cut codeText at fixed positions, so it needs at least 4
                // characters for the eight-digit group, 11 for UPC-A and 7 for UPC-E and the rest.
                // Shorter text makes Substring throw ArgumentOutOfRangeException.
                if (_specialUpcEanAdjustment)
                {
                    if (_barcodeGraphics.Symbology == Symbology.Ean8 || _barcodeGraphics.Symbology == Symbology.Jan8 ||
                        _barcodeGraphics.Symbology == Symbology.Ean8CCA || _barcodeGraphics.Symbology == Symbology.Ean8CCB)
                    {
                        // Eight-digit style: the first four characters are justified across the
                        // left group and the rest across the right group, with no digit outside
                        // the bars. Example: "12345670" gives "1234" and "5670".
                        _belowCanvasLeft = GetTextCanvas(codeText.Substring(0, 4), Alignment.BelowJustify,
                            _barcodeGraphics.BarsLayout.LeftGroupEnd - _barcodeGraphics.BarsLayout.LeftGroupStart - insetSize,
                            _barcodeGraphics.FontColor, _barcodeGraphics.FontUnit, _barcodeGraphics.FontSize,
                            _barcodeGraphics.FontFamily, _barcodeGraphics.FontStyle, _barcodeGraphics.FontWeight, _barcodeGraphics.FontStretch);

                        _belowCanvasRight = GetTextCanvas(codeText.Substring(4), Alignment.BelowJustify,
                            _barcodeGraphics.BarsLayout.RightGroupEnd - _barcodeGraphics.BarsLayout.RightGroupStart - insetSize,
                            _barcodeGraphics.FontColor, _barcodeGraphics.FontUnit, _barcodeGraphics.FontSize,
                            _barcodeGraphics.FontFamily, _barcodeGraphics.FontStyle, _barcodeGraphics.FontWeight, _barcodeGraphics.FontStretch);
                    }
                    else if (_barcodeGraphics.Symbology == Symbology.UpcA ||
                        _barcodeGraphics.Symbology == Symbology.UpcACCA || _barcodeGraphics.Symbology == Symbology.UpcACCB)
                    {
                        // UPC-A style: one character outside the left guard, five justified in
                        // each group, and whatever follows position 11 outside the right guard.
                        // Width 0 sizes those outside canvases to their own glyphs. Example:
                        // "012345678905" gives "0", "12345", "67890" and "5".
                        _firstDigitCanvas = GetTextCanvas(codeText.Substring(0, 1), Alignment.BelowCenter, 0,
                            _barcodeGraphics.FontColor, _barcodeGraphics.FontUnit, _barcodeGraphics.FontSize,
                            _barcodeGraphics.FontFamily, _barcodeGraphics.FontStyle, _barcodeGraphics.FontWeight, _barcodeGraphics.FontStretch);

                        _belowCanvasLeft = GetTextCanvas(codeText.Substring(1, 5), Alignment.BelowJustify,
                            _barcodeGraphics.BarsLayout.LeftGroupEnd - _barcodeGraphics.BarsLayout.LeftGroupStart - insetSize,
                            _barcodeGraphics.FontColor, _barcodeGraphics.FontUnit, _barcodeGraphics.FontSize,
                            _barcodeGraphics.FontFamily, _barcodeGraphics.FontStyle, _barcodeGraphics.FontWeight, _barcodeGraphics.FontStretch);

                        _belowCanvasRight = GetTextCanvas(codeText.Substring(6, 5), Alignment.BelowJustify,
                            _barcodeGraphics.BarsLayout.RightGroupEnd - _barcodeGraphics.BarsLayout.RightGroupStart - insetSize,
                            _barcodeGraphics.FontColor, _barcodeGraphics.FontUnit, _barcodeGraphics.FontSize,
                            _barcodeGraphics.FontFamily, _barcodeGraphics.FontStyle, _barcodeGraphics.FontWeight, _barcodeGraphics.FontStretch);

                        _lastDigitCanvas = GetTextCanvas(codeText.Substring(11), Alignment.BelowCenter, 0,
                            _barcodeGraphics.FontColor, _barcodeGraphics.FontUnit, _barcodeGraphics.FontSize,
                            _barcodeGraphics.FontFamily, _barcodeGraphics.FontStyle, _barcodeGraphics.FontWeight, _barcodeGraphics.FontStretch);
                    }
                    else if (_barcodeGraphics.Symbology == Symbology.UpcE ||
                        _barcodeGraphics.Symbology == Symbology.UpcECCA || _barcodeGraphics.Symbology == Symbology.UpcECCB)
                    {
                        // UPC-E style: one leading character, the next six justified across the
                        // span from the left group start to the right group end, and the remainder
                        // outside on the right, sized to its text. Example: "01234565" gives "0",
                        // "123456" and "5".
                        _firstDigitCanvas = GetTextCanvas(codeText.Substring(0, 1), Alignment.BelowCenter, 0,
                            _barcodeGraphics.FontColor, _barcodeGraphics.FontUnit, _barcodeGraphics.FontSize,
                            _barcodeGraphics.FontFamily, _barcodeGraphics.FontStyle, _barcodeGraphics.FontWeight, _barcodeGraphics.FontStretch);

                        _belowCanvasLeft = GetTextCanvas(codeText.Substring(1, 6), Alignment.BelowJustify,
                            _barcodeGraphics.BarsLayout.RightGroupEnd - _barcodeGraphics.BarsLayout.LeftGroupStart - insetSize,
                            _barcodeGraphics.FontColor, _barcodeGraphics.FontUnit, _barcodeGraphics.FontSize,
                            _barcodeGraphics.FontFamily, _barcodeGraphics.FontStyle, _barcodeGraphics.FontWeight, _barcodeGraphics.FontStretch);

                        _belowCanvasRight = GetTextCanvas(codeText.Substring(7), Alignment.BelowCenter, 0,
                            _barcodeGraphics.FontColor, _barcodeGraphics.FontUnit, _barcodeGraphics.FontSize,
                            _barcodeGraphics.FontFamily, _barcodeGraphics.FontStyle, _barcodeGraphics.FontWeight, _barcodeGraphics.FontStretch);
                    }
                    else
                    {
                        // Thirteen-digit style: one leading character outside the bars, then
                        // characters 1 to 6 and 7 onward justified across the left and right
                        // groups. Example: "1234567890128" gives "1", "234567" and "890128".
                        _firstDigitCanvas = GetTextCanvas(codeText.Substring(0, 1), Alignment.BelowCenter, 0,
                            _barcodeGraphics.FontColor, _barcodeGraphics.FontUnit, _barcodeGraphics.FontSize,
                            _barcodeGraphics.FontFamily, _barcodeGraphics.FontStyle, _barcodeGraphics.FontWeight, _barcodeGraphics.FontStretch);

                        _belowCanvasLeft = GetTextCanvas(codeText.Substring(1, 6), Alignment.BelowJustify,
                            _barcodeGraphics.BarsLayout.LeftGroupEnd - _barcodeGraphics.BarsLayout.LeftGroupStart - insetSize,
                            _barcodeGraphics.FontColor, _barcodeGraphics.FontUnit, _barcodeGraphics.FontSize,
                            _barcodeGraphics.FontFamily, _barcodeGraphics.FontStyle, _barcodeGraphics.FontWeight, _barcodeGraphics.FontStretch);

                        _belowCanvasRight = GetTextCanvas(codeText.Substring(7), Alignment.BelowJustify,
                            _barcodeGraphics.BarsLayout.RightGroupEnd - _barcodeGraphics.BarsLayout.RightGroupStart - insetSize,
                            _barcodeGraphics.FontColor, _barcodeGraphics.FontUnit, _barcodeGraphics.FontSize,
                            _barcodeGraphics.FontFamily, _barcodeGraphics.FontStyle, _barcodeGraphics.FontWeight, _barcodeGraphics.FontStretch);
                    }
                }
                else
                {
                    // Ordinary case: the whole code text sits in one canvas as wide as the text
                    // band and is aligned by CodeAlignment.
                    _belowCanvas = GetTextCanvas(codeText, _barcodeGraphics.CodeAlignment, barcodeWidthPixels,
                                _barcodeGraphics.FontColor, _barcodeGraphics.FontUnit, _barcodeGraphics.FontSize,
                                _barcodeGraphics.FontFamily, _barcodeGraphics.FontStyle, _barcodeGraphics.FontWeight, _barcodeGraphics.FontStretch);
                }
            }

            // Add-on text is built only for the UPC/EAN family, and only when text is shown, the
            // add-on type differs from the enum default and the add-on code is non-empty.
            if (_barcodeGraphics.Symbology == Symbology.Ean13 ||
                    _barcodeGraphics.Symbology == Symbology.Ean8 ||
                    _barcodeGraphics.Symbology == Symbology.Ean99 ||
                    _barcodeGraphics.Symbology == Symbology.EanVelocity ||
                    _barcodeGraphics.Symbology == Symbology.Isbn ||
                    _barcodeGraphics.Symbology == Symbology.Ismn ||
                    _barcodeGraphics.Symbology == Symbology.Issn ||
                    _barcodeGraphics.Symbology == Symbology.Jan13 ||
                    _barcodeGraphics.Symbology == Symbology.Jan8 ||
                    _barcodeGraphics.Symbology == Symbology.UpcA ||
                    _barcodeGraphics.Symbology == Symbology.UpcE ||
                    _barcodeGraphics.Symbology == Symbology.Ean13CCA ||
                    _barcodeGraphics.Symbology == Symbology.Ean13CCB ||
                    _barcodeGraphics.Symbology == Symbology.Ean8CCA ||
                    _barcodeGraphics.Symbology == Symbology.Ean8CCB ||
                    _barcodeGraphics.Symbology == Symbology.UpcACCA || _barcodeGraphics.Symbology == Symbology.UpcACCB ||
                    _barcodeGraphics.Symbology == Symbology.UpcECCA || _barcodeGraphics.Symbology == Symbology.UpcECCB)
            {
                if (_barcodeGraphics.ShowText && _barcodeGraphics.AddOnType != default(AddOnType) &&
                    (!string.IsNullOrEmpty(_barcodeGraphics.AddOnCode)))
                {
                    // Justified above the add-on bars across their span less eight bar widths.
                    _addOnCanvas = GetTextCanvas(_barcodeGraphics.AddOnCode, Alignment.AboveJustify,
                        _barcodeGraphics.BarsLayout.AddOnEnd - _barcodeGraphics.BarsLayout.AddOnStart - insetSize * 4,
                        _barcodeGraphics.FontColor, _barcodeGraphics.FontUnit, _barcodeGraphics.FontSize,
                        _barcodeGraphics.FontFamily, _barcodeGraphics.FontStyle, _barcodeGraphics.FontWeight, _barcodeGraphics.FontStretch);
                }
            }

            //SideBar are done for specific Symbologies
            if (_barcodeGraphics.ShowSideBar)
            {
                // The eight-digit style symbologies and the velocity variant get a mark on both
                // sides.
                if (_barcodeGraphics.Symbology == Symbology.Ean8 || _barcodeGraphics.Symbology == Symbology.Jan8 ||
                    _barcodeGraphics.Symbology == Symbology.Ean8CCA || _barcodeGraphics.Symbology == Symbology.Ean8CCB ||
                    _barcodeGraphics.Symbology == Symbology.EanVelocity)
                {
                    _leftSideBarTextBlock = GetTextBlock(false, _barcodeGraphics.FontColor, _barcodeGraphics.FontUnit,
                        _barcodeGraphics.FontSize, _barcodeGraphics.FontFamily, _barcodeGraphics.FontStyle, _barcodeGraphics.FontWeight, _barcodeGraphics.FontStretch);

                    _rightSideBarTextBlock = GetTextBlock(true, _barcodeGraphics.FontColor, _barcodeGraphics.FontUnit,
                        _barcodeGraphics.FontSize, _barcodeGraphics.FontFamily, _barcodeGraphics.FontStyle, _barcodeGraphics.FontWeight, _barcodeGraphics.FontStretch);
                }

                // The thirteen-digit family always gets a right mark; UPC-A and UPC-E get one only
                // when an add-on type is set.
                if (_barcodeGraphics.Symbology == Symbology.Ean13 || _barcodeGraphics.Symbology == Symbology.Isbn ||
                    _barcodeGraphics.Symbology == Symbology.Ismn || _barcodeGraphics.Symbology == Symbology.Issn ||
                    _barcodeGraphics.Symbology == Symbology.Jan13 || _barcodeGraphics.Symbology == Symbology.Ean99 ||
                    _barcodeGraphics.Symbology == Symbology.Ean13CCA || _barcodeGraphics.Symbology == Symbology.Ean13CCB ||
                    ((_barcodeGraphics.Symbology == Symbology.UpcE || _barcodeGraphics.Symbology == Symbology.UpcA || _barcodeGraphics.Symbology == Symbology.UpcECCA || _barcodeGraphics.Symbology == Symbology.UpcECCB ||
                     _barcodeGraphics.Symbology == Symbology.UpcACCA || _barcodeGraphics.Symbology == Symbology.UpcACCB) && _barcodeGraphics.AddOnType != default(AddOnType)))
                {
                    _rightSideBarTextBlock = GetTextBlock(true, _barcodeGraphics.FontColor, _barcodeGraphics.FontUnit,
                        _barcodeGraphics.FontSize, _barcodeGraphics.FontFamily, _barcodeGraphics.FontStyle, _barcodeGraphics.FontWeight, _barcodeGraphics.FontStretch);
                }
            }

            // Size.Empty is kept when there is no text. GetHeightAboveBars and GetHeightBelowBars
            // check IsEmpty, so a missing text canvas adds no height.
            Size humanReadableSize = Size.Empty;

            // Measured sizes of the built canvases. They feed the final size and every vertical
            // offset computed below.
            if (_humanReadableCanvas != null)
                humanReadableSize = new Size(_humanReadableCanvas.ActualWidth, _humanReadableCanvas.ActualHeight);

            Size codeTextSize = Size.Empty;

            // In split layouts the left group's canvas gives the code-text height; every group
            // uses the same font settings.
            if (_belowCanvas != null)
                codeTextSize = new Size(_belowCanvas.ActualWidth, _belowCanvas.ActualHeight);
            else if (_belowCanvasLeft != null)
                codeTextSize = new Size(_belowCanvasLeft.ActualWidth, _belowCanvasLeft.ActualHeight);

            Size finalSize = GetFinalSize(new Size(barRect.Width, barRect.Height), humanReadableSize, codeTextSize, _barcodeGraphics.Margin);

            // The bars start below the top margin and below the taller text placed above the bars.
            // Example: a 10 px top margin and a 14 px human-readable line above give barTop 24.
            double barTop = ToPixels(_barcodeGraphics.Margin.Top);
            barTop += GetHeightAboveBars(humanReadableSize, codeTextSize);
            Point barOffset = new Point(ToPixels(_barcodeGraphics.Margin.Left), barTop);

            // The geometry keeps its own coordinates, and this offset shifts the whole Path past
            // the left margin and the band above.
            barcodePath.SetValue(Canvas.LeftProperty, barOffset.X);
            barcodePath.SetValue(Canvas.TopProperty, barOffset.Y);

            _barcodeCanvas.Children.Add(barcodePath);

            // MaxiCode's rings are separate ellipses positioned from the same bar offset and added
            // after the hexagon modules, so they draw on top.
            if (_barcodeGraphics.Symbology == Symbology.MaxiCode)
            {
                DrawMaxiCodeBullsEye(ref _barcodeCanvas, barOffset);
            }

            // The watermark font size is a third of the smaller bar dimension, and the text is
            // centred over the bar area. Example: bars 300 by 90 px give a 30 px font.
            if (_barcodeGraphics.ShowWatermark)
            {
                Canvas textCanvas = GetTextCanvas(System.Text.Encoding.UTF8.GetString(TextResources.WatermarkText, 0, TextResources.WatermarkText.Length), Alignment.AboveCenter,
                    barRect.Width, new SolidColorBrush(UnitConverter.GetWatermarkColor()), FontUnit.Pixel, Math.Min(barRect.Width, barRect.Height) / 3,
                    new FontFamily(System.Text.Encoding.UTF8.GetString(TextResources.WatermarkFontName, 0, TextResources.WatermarkFontName.Length)), FontStyles.Normal,
                    FontWeights.Bold, FontStretches.Normal);

                textCanvas.SetValue(Canvas.LeftProperty, barOffset.X + (barRect.Width - textCanvas.ActualWidth) / 2);
                textCanvas.SetValue(Canvas.TopProperty, barOffset.Y + (barRect.Height - textCanvas.ActualHeight) / 2);

                _barcodeCanvas.Children.Add(textCanvas);
            }

            //Draw BearerBar if enabled +++++++++++++++++++++++++++++++++++++++++++++++++
            if (_barcodeGraphics.ShowBearerBar && _barcodeGraphics.BearerBarStyle != default(BearerBarStyle))
            {
                // Bearer bars span the full width including both side margins but only the bar
                // height. They are placed at Left 0 and the bar top.
                Size barBearerCanvasSize = new Size(ToPixels(_barcodeGraphics.Margin.Left + _barcodeGraphics.Margin.Right) + barRect.Width, barRect.Height);

                // A null path means building the bars failed, and the bearer bars are then left
                // out.
                Path bearerBarsPath = GetBearerBarPath(barBearerCanvasSize);

                if (bearerBarsPath != null)
                {
                    bearerBarsPath.SetValue(Canvas.LeftProperty, (double)0);
                    bearerBarsPath.SetValue(Canvas.TopProperty, barOffset.Y);

                    _barcodeCanvas.Children.Add(bearerBarsPath);
                }
            }
            //End Draw BearerBar if enabled +++++++++++++++++++++++++++++++++++++++++++++++++

            double innerOffsetSize = 0;
            double leftTextBlockTop = 0;
            double rightTextBlockTop = 0;
            double leftTextBlockLeft = 0;
            // The right side mark is anchored one pixel inside the drawing's right edge; its own
            // width is subtracted when it is placed.
            double rightTextBlockLeft = finalSize.Width - 1;
            double barWidthPixels = ToPixels(_barcodeGraphics.BarWidth);
            double textLeft = 0;
            double textTop = 0;

            if (_barcodeGraphics.ShowText)
            {
                if (_specialUpcEanAdjustment)
                {
                    if (IsHumanReadableTextAbove())
                    {
                        // With human-readable text above, every split group moves down by the
                        // height of the band above the bars.
                        innerOffsetSize = GetHeightAboveBars(humanReadableSize, codeTextSize);
                    }

                    // Measures how far guard bars reach below normal bars, clamped at zero.
                    // Subtracting it lifts the digits to the bottom of the normal bars, between
                    // the longer guard bars.
                    double guardBarOffset = ToPixels(_barcodeGraphics.GuardBarHeight - _barcodeGraphics.BarHeight);
                    if (guardBarOffset < 0)
                        guardBarOffset = 0;

                    // Example: top and bottom margins of 10 px, bar bounds 100 px high and a 5 px
                    // guard offset give textTop 115.
                    textTop = ToPixels(_barcodeGraphics.Margin.Top + _barcodeGraphics.Margin.Bottom);
                    textTop += barRect.Height - guardBarOffset;

                    if (_firstDigitCanvas != null)
                    {
                        // With side marks the leading digit is drawn starting at the drawing's
                        // left edge, because GetTextCanvas already shifted it half its width left.
                        // Without them it sits in the left margin, centred one bar width left of
                        // the margin edge.
                        if (_barcodeGraphics.ShowSideBar)
                            textLeft = _firstDigitCanvas.ActualWidth / 2;
                        else
                            textLeft = ToPixels(_barcodeGraphics.Margin.Left) - _firstDigitCanvas.ActualWidth / 2 - barWidthPixels;

                        _firstDigitCanvas.SetValue(Canvas.LeftProperty, textLeft);
                        _firstDigitCanvas.SetValue(Canvas.TopProperty, textTop + innerOffsetSize);
                        _barcodeCanvas.Children.Add(_firstDigitCanvas);
                    }

                    if (_barcodeGraphics.Symbology == Symbology.UpcE ||
                        _barcodeGraphics.Symbology == Symbology.UpcECCA || _barcodeGraphics.Symbology == Symbology.UpcECCB)
                    {
                        // When the measured canvas width equals the span less two bar widths, as
                        // GetTextCanvas requests, the bracket is zero and the digits start one bar
                        // width inside the group start. Example: left margin 10, group start 30
                        // and bar width 2 give 42.
                        textLeft = ToPixels(_barcodeGraphics.Margin.Left) + _barcodeGraphics.BarsLayout.LeftGroupStart + barWidthPixels -
                            (_barcodeGraphics.BarsLayout.RightGroupEnd - _barcodeGraphics.BarsLayout.LeftGroupStart - barWidthPixels * 2 - _belowCanvasLeft.ActualWidth) / 2;
                    }
                    else
                    {
                        textLeft = ToPixels(_barcodeGraphics.Margin.Left) + _barcodeGraphics.BarsLayout.LeftGroupStart + barWidthPixels -
                            (_barcodeGraphics.BarsLayout.LeftGroupEnd - _barcodeGraphics.BarsLayout.LeftGroupStart - barWidthPixels * 2 - _belowCanvasLeft.ActualWidth) / 2;
                    }

                    _belowCanvasLeft.SetValue(Canvas.LeftProperty, textLeft);
                    _belowCanvasLeft.SetValue(Canvas.TopProperty, textTop + innerOffsetSize);
                    _barcodeCanvas.Children.Add(_belowCanvasLeft);

                    if (_barcodeGraphics.Symbology == Symbology.UpcE ||
                        _barcodeGraphics.Symbology == Symbology.UpcECCA || _barcodeGraphics.Symbology == Symbology.UpcECCB)
                    {
                        // The UPC-E trailing digit starts half its width plus one bar width past
                        // the end of the bars. With side marks and no add-on it moves further
                        // right by the right margin less its width and one pixel.
                        textLeft = ToPixels(_barcodeGraphics.Margin.Left) + _barcodeGraphics.BarsLayout.BarsEnd + _belowCanvasRight.ActualWidth / 2 + barWidthPixels;
                        if (_barcodeGraphics.ShowSideBar && _barcodeGraphics.AddOnType == default(AddOnType))
                            textLeft += ToPixels(_barcodeGraphics.Margin.Right) - _belowCanvasRight.ActualWidth - 1;
                    }
                    else
                    {
                        textLeft = ToPixels(_barcodeGraphics.Margin.Left) + _barcodeGraphics.BarsLayout.RightGroupStart + barWidthPixels -
                            (_barcodeGraphics.BarsLayout.RightGroupEnd - _barcodeGraphics.BarsLayout.RightGroupStart - barWidthPixels * 2 - _belowCanvasRight.ActualWidth) / 2;
                    }

                    _belowCanvasRight.SetValue(Canvas.LeftProperty, textLeft);
                    _belowCanvasRight.SetValue(Canvas.TopProperty, textTop + innerOffsetSize);
                    _barcodeCanvas.Children.Add(_belowCanvasRight);

                    if (_lastDigitCanvas != null)
                    {
                        // Same placement as the UPC-E trailing digit, except that with side marks
                        // the right margin is reduced by one bar width instead of one pixel.
                        textLeft = ToPixels(_barcodeGraphics.Margin.Left) + _barcodeGraphics.BarsLayout.BarsEnd + _lastDigitCanvas.ActualWidth / 2 + barWidthPixels;
                        if (_barcodeGraphics.ShowSideBar && _barcodeGraphics.AddOnType == default(AddOnType))
                            textLeft += ToPixels(_barcodeGraphics.Margin.Right) - _lastDigitCanvas.ActualWidth - barWidthPixels;

                        _lastDigitCanvas.SetValue(Canvas.LeftProperty, textLeft);
                        _lastDigitCanvas.SetValue(Canvas.TopProperty, textTop + innerOffsetSize);
                        _barcodeCanvas.Children.Add(_lastDigitCanvas);
                    }

                    // The side marks share the digits' top line unless the add-on text later moves
                    // the right one.
                    leftTextBlockTop = textTop + innerOffsetSize;
                    rightTextBlockTop = textTop + innerOffsetSize;
                }
                else
                {
                    if (IsCodeBelow())
                    {
                        if (IsHumanReadableTextAbove())
                        {
                            // With human-readable text above, the code text below is pushed down
                            // by that band too.
                            innerOffsetSize += GetHeightAboveBars(humanReadableSize, codeTextSize);
                        }

                        // Uses the same pattern as the split digits: both margins and the bar
                        // height, plus any band above.
                        _belowCanvas.SetValue(Canvas.TopProperty, ToPixels(_barcodeGraphics.Margin.Top + _barcodeGraphics.Margin.Bottom) + barRect.Height + innerOffsetSize);
                    }
                    else
                    {
                        // Code text above the bars starts at the canvas top, where
                        // GetHeightAboveBars already reserved its height.
                        _belowCanvas.SetValue(Canvas.TopProperty, (double)0);
                    }

                    // When the text extends to the margins its canvas already spans the full width
                    // and keeps Left 0.
                    if (!_barcodeGraphics.ExtendTextToMargin)
                        _belowCanvas.SetValue(Canvas.LeftProperty, ToPixels(_barcodeGraphics.Margin.Left));

                    _barcodeCanvas.Children.Add(_belowCanvas);
                }
            }

            if (_addOnCanvas != null)
            {
                double addOnOffset = 0;

                // Difference between the tallest bar height and the add-on bar height; guard bars
                // set the tallest height in the split layout. Example: top margin 10, bar bounds
                // 100 high, an offset of 20 and 12 px text give textTop 78.
                if (_specialUpcEanAdjustment)
                    addOnOffset = ToPixels(_barcodeGraphics.GuardBarHeight - _barcodeGraphics.AddOnBarHeight);
                else
                    addOnOffset = ToPixels(_barcodeGraphics.BarHeight - _barcodeGraphics.AddOnBarHeight);

                textLeft = ToPixels(_barcodeGraphics.Margin.Left) + _barcodeGraphics.BarsLayout.AddOnStart +
                    (_barcodeGraphics.BarsLayout.AddOnEnd - _barcodeGraphics.BarsLayout.AddOnStart - _addOnCanvas.ActualWidth) / 2;
                textTop = ToPixels(_barcodeGraphics.Margin.Top) + (barRect.Height - addOnOffset) - _addOnCanvas.ActualHeight;

                // Text above the bars shifts the bars down, so the add-on text moves with them.
                if (IsHumanReadableTextAbove())
                {
                    textTop += GetHeightAboveBars(humanReadableSize, codeTextSize);
                }

                _addOnCanvas.SetValue(Canvas.LeftProperty, textLeft);
                _addOnCanvas.SetValue(Canvas.TopProperty, textTop);
                _barcodeCanvas.Children.Add(_addOnCanvas);

                // The right side mark is lifted to the add-on text's line so the two stay level.
                rightTextBlockTop = textTop;
            }

            // Side marks are placed only for the UPC/EAN family, the only symbologies for which
            // they were built.
            if (_barcodeGraphics.ShowSideBar)
            {
                if (_barcodeGraphics.Symbology == Symbology.Ean13 || _barcodeGraphics.Symbology == Symbology.Ean8 || _barcodeGraphics.Symbology == Symbology.Ean99 ||
                    _barcodeGraphics.Symbology == Symbology.EanVelocity || _barcodeGraphics.Symbology == Symbology.Isbn ||
                    _barcodeGraphics.Symbology == Symbology.Ismn || _barcodeGraphics.Symbology == Symbology.Issn || _barcodeGraphics.Symbology == Symbology.Jan13 ||
                    _barcodeGraphics.Symbology == Symbology.Jan8 || _barcodeGraphics.Symbology == Symbology.UpcA || _barcodeGraphics.Symbology == Symbology.UpcE ||
                    _barcodeGraphics.Symbology == Symbology.Ean13CCA || _barcodeGraphics.Symbology == Symbology.Ean13CCB || _barcodeGraphics.Symbology == Symbology.Ean8CCA ||
                    _barcodeGraphics.Symbology == Symbology.Ean8CCB || _barcodeGraphics.Symbology == Symbology.UpcACCA || _barcodeGraphics.Symbology == Symbology.UpcACCB ||
                    _barcodeGraphics.Symbology == Symbology.UpcECCA || _barcodeGraphics.Symbology == Symbology.UpcECCB)
                {
                    if (_leftSideBarTextBlock != null)
                    {
                        _leftSideBarTextBlock.SetValue(Canvas.LeftProperty, leftTextBlockLeft);
                        _leftSideBarTextBlock.SetValue(Canvas.TopProperty, leftTextBlockTop);
                        _barcodeCanvas.Children.Add(_leftSideBarTextBlock);
                    }

                    if (_rightSideBarTextBlock != null)
                    {
                        // Subtracting its width puts the mark's right edge on the anchor one pixel
                        // inside the drawing.
                        rightTextBlockLeft -= _rightSideBarTextBlock.ActualWidth;
                        _rightSideBarTextBlock.SetValue(Canvas.LeftProperty, rightTextBlockLeft);
                        _rightSideBarTextBlock.SetValue(Canvas.TopProperty, rightTextBlockTop);
                        _barcodeCanvas.Children.Add(_rightSideBarTextBlock);
                    }
                }
            }

            if (_humanReadableCanvas != null)
            {
                // Human-readable text below uses the same top formula as code text below, shifted
                // by any code text band above.
                if (IsHumanReadableTextBelow())
                {
                    if (IsCodeAbove())
                    {
                        innerOffsetSize += GetHeightAboveBars(humanReadableSize, codeTextSize);
                    }

                    _humanReadableCanvas.SetValue(Canvas.TopProperty, ToPixels(_barcodeGraphics.Margin.Top + _barcodeGraphics.Margin.Bottom) + barRect.Height + innerOffsetSize);
                }
                else
                {
                    _humanReadableCanvas.SetValue(Canvas.TopProperty, (double)0);
                }

                // With ExtendTextToMargin its canvas keeps Left 0 and spans the margins.
                if (!_barcodeGraphics.ExtendTextToMargin)
                    _humanReadableCanvas.SetValue(Canvas.LeftProperty, ToPixels(_barcodeGraphics.Margin.Left));

                _barcodeCanvas.Children.Add(_humanReadableCanvas);
            }

            return finalSize;
        }

        return new Size();
    }

    /// <summary>
    /// Builds filled rectangles for the top and bottom bearer bars, plus left and right bars for
    /// the Frame style, all inside the given pixel size. Any exception while building makes it
    /// return null.
    /// </summary>
    internal Path GetBearerBarPath(Size barcodeCanvasSize)
    {
        try
        {
            double bearerBarSize = ToPixels(_barcodeGraphics.BearerBarWidth);

            Rect rectTopBar = new Rect(0, 0, barcodeCanvasSize.Width, bearerBarSize);
            Rect rectBottomBar = new Rect(0, barcodeCanvasSize.Height - bearerBarSize, barcodeCanvasSize.Width, bearerBarSize);
            Rect rectLeftBar = new Rect(0, 0, bearerBarSize, barcodeCanvasSize.Height);
            Rect rectRightBar = new Rect(barcodeCanvasSize.Width - bearerBarSize, 0, bearerBarSize, barcodeCanvasSize.Height);

            PathGeometry pathGeometry = new PathGeometry();
            // Every rectangle is traced in the same direction, so the Nonzero rule keeps the
            // overlapping corners of the frame filled instead of hollowing them as EvenOdd would.
            pathGeometry.FillRule = FillRule.Nonzero;
            pathGeometry.Figures.Add(CreatePath(rectTopBar, true));
            pathGeometry.Figures.Add(CreatePath(rectBottomBar, true));

            if (_barcodeGraphics.BearerBarStyle == BearerBarStyle.Frame)
            {
                pathGeometry.Figures.Add(CreatePath(rectLeftBar, true));
                pathGeometry.Figures.Add(CreatePath(rectRightBar, true));
            }

            Path path = new Path();
            path.StrokeThickness = 0;
            path.Fill = new SolidColorBrush(_barcodeGraphics.ForeColor);
            path.Data = pathGeometry;

            return path;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Only black modules become figures; white modules are left out, so the background shows
    /// through. A null or empty bar list yields a geometry with no figures.
    /// </summary>
    internal PathGeometry CreateBarGeometry()
    {
        PathGeometry pg = new PathGeometry();

        if (_barcodeGraphics.BarsLayout.Bars != null && _barcodeGraphics.BarsLayout.Bars.Count > 0)
        {
            // The count is read once, before the loop starts.
            for (int barsCount = _barcodeGraphics.BarsLayout.Bars.Count, i = 0; i < barsCount; i++)
            {
                if (_barcodeGraphics.BarsLayout.Bars[i].IsBlack())
                {
                    if (_barcodeGraphics.Symbology == Symbology.MaxiCode)
                    {
                        pg.Figures.Add(CreateHexagonPath(_barcodeGraphics.BarsLayout.Bars[i]));
                    }
                    else
                    {
                        pg.Figures.Add(CreatePath(_barcodeGraphics.BarsLayout.Bars[i]));
                    }
                }
            }
        }

        return pg;
    }

    /// <summary>
    /// Converts a module's position and size to a Rect; its colour decides whether the figure is
    /// filled.
    /// </summary>
    private PathFigure CreatePath(BarModule barRect)
    {
        return CreatePath(new Rect(barRect.X, barRect.Y, barRect.Width, barRect.Height), barRect.IsBlack());
    }

    /// <summary>
    /// Traces the rectangle clockwise from top-left to top-right, bottom-right and bottom-left.
    /// IsClosed adds the last edge back to the start.
    /// </summary>
    private PathFigure CreatePath(Rect rect, bool isBlack)
    {
        PathFigure pathFigure = new PathFigure();
        pathFigure.IsFilled = isBlack;
        pathFigure.IsClosed = true;
        pathFigure.StartPoint = new Point(rect.X, rect.Y);

        LineSegment ls1 = new LineSegment();
        ls1.Point = new Point(rect.X + rect.Width, rect.Y);
        pathFigure.Segments.Add(ls1);

        LineSegment ls2 = new LineSegment();
        ls2.Point = new Point(rect.X + rect.Width, rect.Y + rect.Height);
        pathFigure.Segments.Add(ls2);

        LineSegment ls3 = new LineSegment();
        ls3.Point = new Point(rect.X, rect.Y + rect.Height);
        pathFigure.Segments.Add(ls3);

        return pathFigure;
    }

    /// <summary>
    /// Traces a pointy-topped hexagon in a cell hexagonWidth wide: from the top apex down the right
    /// side, to the bottom apex, up the left side and closed back to the apex. Each slanted edge
    /// rises half the width times sin 30°, a quarter of the width, so the total height equals
    /// hexagonSideLine.
    /// </summary>
    private PathFigure CreateHexagonPath(BarModule barRect)
    {
        double hexagonWidth = UnitConverter.ToPixels(0.0346456693);
        double hexagonSideLine = UnitConverter.ToPixels(0.0401574803);

        double sxoffset = hexagonWidth / 2 * Math.Sin(Math.PI / 6);
        double sy = hexagonSideLine - (2 * sxoffset);

        PathFigure pathFigure = new PathFigure();
        pathFigure.IsFilled = barRect.IsBlack();
        pathFigure.IsClosed = true;
        pathFigure.StartPoint = new Point(barRect.X + hexagonWidth / 2, barRect.Y);

        LineSegment ls = new LineSegment();
        ls.Point = new Point(barRect.X + hexagonWidth, barRect.Y + sxoffset);
        pathFigure.Segments.Add(ls);

        LineSegment ls1 = new LineSegment();
        ls1.Point = new Point(barRect.X + hexagonWidth, barRect.Y + sy + sxoffset);
        pathFigure.Segments.Add(ls1);

        LineSegment ls2 = new LineSegment();
        ls2.Point = new Point(barRect.X + hexagonWidth / 2, barRect.Y + sy + 2 * sxoffset);
        pathFigure.Segments.Add(ls2);

        LineSegment ls3 = new LineSegment();
        ls3.Point = new Point(barRect.X, barRect.Y + sy + sxoffset);
        pathFigure.Segments.Add(ls3);

        LineSegment ls4 = new LineSegment();
        ls4.Point = new Point(barRect.X, barRect.Y + sxoffset);
        pathFigure.Segments.Add(ls4);

        return pathFigure;
    }

    /// <summary>
    /// Finds the ring centre from the bar offset: 14.5 hexagon widths across and 8.5 side lengths
    /// plus 8 straight sides down. It draws three unfilled rings of decreasing diameter with the
    /// same stroke, each centred there by subtracting half its diameter.
    /// </summary>
    private void DrawMaxiCodeBullsEye(ref Canvas barcodeCanvas, Point offSet)
    {
        double hexagonWidth = UnitConverter.ToPixels(0.0346456693);
        double hexagonSideLine = UnitConverter.ToPixels(0.0401574803);

        double sxoffset = hexagonWidth / 2 * Math.Sin(Math.PI / 6);
        double sy = hexagonSideLine - (2 * sxoffset);

        double bullsEyetopOffset = offSet.Y + 8.5 * hexagonSideLine + 8 * sy;
        double bullsEyeleftOffset = offSet.X + 14.5 * hexagonWidth;

        Ellipse element1 = new Ellipse();
        // Fill is null, so only the stroke of each ring is painted over the modules.
        element1.Fill = null;
        element1.StrokeThickness = UnitConverter.ToPixels(0.026377953588962555);
        element1.Stroke = new SolidColorBrush(_barcodeGraphics.ForeColor);
        double dimension = UnitConverter.ToPixels(0.30472439527511597);
        element1.Width = dimension;
        element1.Height = dimension;

        element1.SetValue(Canvas.LeftProperty, bullsEyeleftOffset - element1.Width / 2);
        element1.SetValue(Canvas.TopProperty, bullsEyetopOffset - element1.Height / 2);

        barcodeCanvas.Children.Add(element1);

        Ellipse element2 = new Ellipse();
        element2.Fill = null;
        element2.StrokeThickness = UnitConverter.ToPixels(0.026377953588962555);
        element2.Stroke = new SolidColorBrush(_barcodeGraphics.ForeColor);
        dimension = UnitConverter.ToPixels(0.19921259582042694);
        element2.Width = dimension;
        element2.Height = dimension;

        element2.SetValue(Canvas.LeftProperty, bullsEyeleftOffset - element2.Width / 2);
        element2.SetValue(Canvas.TopProperty, bullsEyetopOffset - element2.Height / 2);

        barcodeCanvas.Children.Add(element2);

        Ellipse element3 = new Ellipse();
        element3.Fill = null;
        element3.StrokeThickness = UnitConverter.ToPixels(0.026377953588962555);
        element3.Stroke = new SolidColorBrush(_barcodeGraphics.ForeColor);
        dimension = UnitConverter.ToPixels(0.09291338920593262);
        element3.Width = dimension;
        element3.Height = dimension;

        element3.SetValue(Canvas.LeftProperty, bullsEyeleftOffset - element3.Width / 2);
        element3.SetValue(Canvas.TopProperty, bullsEyetopOffset - element3.Height / 2);

        barcodeCanvas.Children.Add(element3);
    }

    /// <summary>
    /// Justified text longer than one character goes to CreateTextLayout. Anything else becomes one
    /// TextBlock in a canvas, offset by the alignment: centred and single-character justified cases
    /// get half the spare width, right cases all of it, and left and other values none.
    /// </summary>
    private Canvas GetTextCanvas(string text, Alignment alignment, double textCanvasWidth, Brush fontColor, FontUnit fontUnit, double fontSize,
        FontFamily fontFamily, FontStyle fontStyle, FontWeight fontWeight, FontStretch fontStretch)
    {
        if (alignment == Alignment.AboveJustify || alignment == Alignment.BelowJustify)
        {
            if (text != null && text.Length > 1)
                return CreateTextLayout(text, textCanvasWidth, fontColor, fontUnit, fontSize, fontFamily, fontStyle, fontWeight, fontStretch);
        }

        TextBlock textBlock = GetTextBlock(text, fontColor, fontUnit, fontSize, fontFamily,
            fontStyle, fontWeight, fontStretch);

        Canvas textCanvas = new Canvas();

        // Width 0 sizes the canvas to the text. The centred offset then becomes minus half the
        // text width, centring the glyph on the canvas's left edge; a 10 px glyph gets left -5.
        if (textCanvasWidth == 0)
            textCanvas.Width = textBlock.ActualWidth;
        else
            textCanvas.Width = textCanvasWidth;

        textCanvas.Height = textBlock.ActualHeight;

        double left = 0;
        switch (alignment)
        {
            case Alignment.AboveCenter:
            case Alignment.BelowCenter:
            case Alignment.AboveJustify:
            case Alignment.BelowJustify:
                left = (textCanvasWidth - textBlock.ActualWidth) / 2;
                break;
            case Alignment.AboveRight:
            case Alignment.BelowRight:
                left = textCanvasWidth - textBlock.ActualWidth;
                break;
        }

        textBlock.SetValue(Canvas.LeftProperty, left);
        textCanvas.Children.Add(textBlock);

        return textCanvas;
    }

    private TextBlock GetTextBlock(bool isRightSide, Brush fontColor, FontUnit fontUnit, double fontSize, FontFamily fontFamily,
        FontStyle fontStyle, FontWeight fontWeight, FontStretch fontStretch)
    {
        // Picks one of two resource strings for the right or left mark and gives it the same font
        // as the code text.
        string sideHumanReadableMark = (isRightSide ? StringResources.GetString(1957949403) : StringResources.GetString(1957949411));

        return GetTextBlock(sideHumanReadableMark, fontColor,
        fontUnit, fontSize, fontFamily, fontStyle, fontWeight, fontStretch);
    }

    private TextBlock GetTextBlock(string text, Brush fontColor, FontUnit fontUnit, double fontSize, FontFamily fontFamily,
        FontStyle fontStyle, FontWeight fontWeight, FontStretch fontStretch)
    {
        // A font size of zero or below falls back to 8 points whatever unit was given, and the
        // result is converted to pixels.
        double actualFontSize = fontSize > 0 ? fontSize : 8;
        FontUnit actualFontUnit = fontSize > 0 ? fontUnit : FontUnit.Point;

        TextBlock textBlock = new TextBlock();
        textBlock.FontFamily = fontFamily;
        textBlock.FontSize = UnitConverter.ToPixels(actualFontUnit, actualFontSize);
        textBlock.FontStretch = fontStretch;
        textBlock.FontStyle = fontStyle;
        textBlock.FontWeight = fontWeight;
        textBlock.Foreground = fontColor;
        textBlock.Text = text;

        return textBlock;
    }

    /// <summary>
    /// Makes one TextBlock per character, in string order, so each glyph can be measured and placed
    /// on its own.
    /// </summary>
    private List<TextBlock> GetDistributedTextBlock(string text, Brush fontColor, FontUnit fontUnit, double fontSize, FontFamily fontFamily,
        FontStyle fontStyle, FontWeight fontWeight, FontStretch fontStretch)
    {
        List<TextBlock> textBlocks = new List<TextBlock>();

        for (int i = 0; i < text.Length; i++)
        {
            textBlocks.Add(GetTextBlock(text[i].ToString(), fontColor, fontUnit, fontSize, fontFamily,
                fontStyle, fontWeight, fontStretch));
        }

        return textBlocks;
    }

    /// <summary>
    /// Splits the text into rows at a resource separator and at Environment.NewLine. It spreads
    /// each row's glyphs so the first starts at 0 and the last ends at canvasWidth, and it centres
    /// a one-character row. Example: width 60 and three 10 px glyphs give gaps of 15 and lefts 0,
    /// 25 and 50. If the glyphs are wider than the canvas the gaps are negative and the glyphs
    /// overlap.
    /// </summary>
    internal Canvas CreateTextLayout(string text, double canvasWidth, Brush fontColor, FontUnit fontUnit, double fontSize, FontFamily fontFamily,
        FontStyle fontStyle, FontWeight fontWeight, FontStretch fontStretch)
    {
        // Null or empty text gives an empty canvas of no set size.
        if (String.IsNullOrEmpty(text))
            return new Canvas();

        string[] lines = text.Split(new string[] { StringResources.GetString(1957949395), Environment.NewLine }, StringSplitOptions.None);
        double totalWidth = 0;

        int longestLineLength = 0;
        for (int i = 0; i < lines.Length; ++i)
        {
            longestLineLength = Math.Max(longestLineLength, lines[i].Length);
        }

        // Rows are shorter than the longest line leave null cells, and the placing loop skips
        // them.
        Size[,] sizes = new Size[lines.Length, longestLineLength];
        TextBlock[,] textBlocks = new TextBlock[lines.Length, longestLineLength];
        double[] spaceSize = new double[lines.Length];

        for (int i = 0; i < lines.Length; i++)
        {
            List<TextBlock> distributedTextBlock = GetDistributedTextBlock(lines[i], fontColor, fontUnit, fontSize, fontFamily,
                fontStyle, fontWeight, fontStretch);

            for (int j = 0; j < distributedTextBlock.Count; j++)
            {
                Size thisSize = new Size(distributedTextBlock[j].ActualWidth, distributedTextBlock[j].ActualHeight);
                totalWidth += thisSize.Width;
                sizes[i, j] = thisSize;
                textBlocks[i, j] = distributedTextBlock[j];
            }

            double spareWidth = canvasWidth - totalWidth;

            // A one-character line gets half the spare width. It is put before the glyph when the
            // lines are placed below, which centres it.
            if (lines[i].Length > 1)
                spaceSize[i] = spareWidth / (lines[i].Length - 1);
            else
                spaceSize[i] = spareWidth / 2;

            // Reset so each line's spare width counts only its own glyphs.
            totalWidth = 0;
        }

        double actualLeft = 0;
        double actualTop = 0;

        // Every row gets the height of one sample resource string in the same font, so the canvas
        // is that height times the line count.
        double lineHeight = GetTextBlock(StringResources.GetString(1957949387), fontColor, fontUnit, fontSize, fontFamily,
            fontStyle, fontWeight, fontStretch).ActualHeight;

        Canvas textCanvas = new Canvas();
        textCanvas.Width = canvasWidth;
        textCanvas.Height = lines.Length * lineHeight;

        for (int i = 0; i < lines.Length; i++)
        {
            if (lines[i].Length == 1)
            {
                actualLeft += spaceSize[i];
            }
            for (int j = 0; j < longestLineLength; j++) // columns
            {
                TextBlock textBlock = textBlocks[i, j];

                if (textBlock != null)
                {
                    textBlock.SetValue(Canvas.LeftProperty, actualLeft);
                    textBlock.SetValue(Canvas.TopProperty, actualTop);
                    textCanvas.Children.Add(textBlock);

                    actualLeft += sizes[i, j].Width + spaceSize[i];
                }
            }
            // Each row starts again at the left edge, one line height lower.
            actualLeft = 0;
            actualTop += lineHeight;
        }

        return textCanvas;
    }

    /// <summary>
    /// Width is the bars plus both side margins, so text never widens the drawing. Height adds both
    /// vertical margins and the bands above and below. Example: bars 200 by 80, margins of 10 all
    /// round, a 14 px band above and a 12 px band below give 220 by 126.
    /// </summary>
    private Size GetFinalSize(Size barCodeSize, Size humanReadableSize, Size codeTextSize, Thickness margin)
    {
        double width = barCodeSize.Width;
        double height = barCodeSize.Height;

        //margin
        width += ToPixels(margin.Left + margin.Right);
        height += ToPixels(margin.Top + margin.Bottom);

        height += GetHeightAboveBars(humanReadableSize, codeTextSize);
        height += GetHeightBelowBars(humanReadableSize, codeTextSize);

        return new Size(width, height);
    }

    private double GetHeightAboveBars(Size humanReadableSize, Size codeTextSize)
    {
        double humanReadableHeight = 0d;
        double codeTextHeight = 0d;

        // A Size.Empty argument never counts, even when the alignment says the text is above.
        if (IsHumanReadableTextAbove() && !humanReadableSize.IsEmpty)
            humanReadableHeight = humanReadableSize.Height;

        if (IsCodeAbove() && !codeTextSize.IsEmpty)
        {
            // The code text only gets height here if one of these holds: IsUsingNET returns false,
            // the symbology's name ends with one of three resource suffixes, the symbology is
            // GS1DataMatrix, or Text is non-empty.
            if (_barcodeGraphics.IsUsingNET())
            {
                string symStr = _barcodeGraphics.Symbology.ToString();
                if (symStr.EndsWith(StringResources.GetString(1957949237)) ||
                    symStr.EndsWith(StringResources.GetString(1957949231)) ||
                    symStr.EndsWith(StringResources.GetString(1957949209)) ||
                        _barcodeGraphics.Symbology == Symbology.GS1DataMatrix)
                {
                    codeTextHeight = codeTextSize.Height;
                }
                else if (_barcodeGraphics.Text != null && _barcodeGraphics.Text.Length > 0)
                {
                    codeTextHeight = codeTextSize.Height;
                }
            }
            else
            {
                codeTextHeight = codeTextSize.Height;
            }
        }

        // The band is as tall as the taller text, not the sum of both.
        return Math.Max(humanReadableHeight, codeTextHeight);
    }

    /// <summary>
    /// This mirrors GetHeightAboveBars for the bands below the bars.
    /// </summary>
    private double GetHeightBelowBars(Size humanReadableSize, Size codeTextSize)
    {
        double humanReadableHeight = 0d;
        double codeTextHeight = 0d;

        // Uses the same rules as the band above, applied to below alignments.
        if (IsHumanReadableTextBelow() && !humanReadableSize.IsEmpty)
            humanReadableHeight = humanReadableSize.Height;

        if (IsCodeBelow() && !codeTextSize.IsEmpty)
        {
            if (_barcodeGraphics.IsUsingNET())
            {
                string symStr = _barcodeGraphics.Symbology.ToString();
                if (symStr.EndsWith(StringResources.GetString(1957949237)) ||
                    symStr.EndsWith(StringResources.GetString(1957949231)) ||
                    symStr.EndsWith(StringResources.GetString(1957949209)) ||
                        _barcodeGraphics.Symbology == Symbology.GS1DataMatrix)
                {
                    codeTextHeight = codeTextSize.Height;
                }
                else if (_barcodeGraphics.Text != null && _barcodeGraphics.Text.Length > 0)
                {
                    codeTextHeight = codeTextSize.Height;
                }
            }
            else
            {
                codeTextHeight = codeTextSize.Height;
            }
        }

        return Math.Max(humanReadableHeight, codeTextHeight);
    }

    /// <summary>
    /// True only for non-empty text. The enum default, AboveLeft, AboveRight and AboveJustify count
    /// as above; AboveCenter counts only if it is the enum's default value.
    /// </summary>
    private bool IsHumanReadableTextAbove()
    {
        if (_barcodeGraphics.HumanReadableText != null && _barcodeGraphics.HumanReadableText.Length > 0)
        {
            if (_barcodeGraphics.HumanReadableAlignment == default(Alignment) ||
                _barcodeGraphics.HumanReadableAlignment == Alignment.AboveLeft || _barcodeGraphics.HumanReadableAlignment == Alignment.AboveRight || _barcodeGraphics.HumanReadableAlignment == Alignment.AboveJustify)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Keyed on Data rather than Text, so code text with empty Data is treated as neither above nor
    /// below.
    /// </summary>
    private bool IsCodeAbove()
    {
        if (_barcodeGraphics.Data != null && _barcodeGraphics.Data.Length > 0)
        {
            if (_barcodeGraphics.CodeAlignment == default(Alignment) ||
                _barcodeGraphics.CodeAlignment == Alignment.AboveLeft || _barcodeGraphics.CodeAlignment == Alignment.AboveRight || _barcodeGraphics.CodeAlignment == Alignment.AboveJustify)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Unlike the above test, the enum default value does not count here.
    /// </summary>
    private bool IsHumanReadableTextBelow()
    {
        if (_barcodeGraphics.HumanReadableText != null && _barcodeGraphics.HumanReadableText.Length > 0)
        {
            if (_barcodeGraphics.HumanReadableAlignment == Alignment.BelowCenter || _barcodeGraphics.HumanReadableAlignment == Alignment.BelowLeft
                || _barcodeGraphics.HumanReadableAlignment == Alignment.BelowRight || _barcodeGraphics.HumanReadableAlignment == Alignment.BelowJustify)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Mirrors IsCodeAbove for the four below alignments, again keyed on Data.
    /// </summary>
    private bool IsCodeBelow()
    {
        if (_barcodeGraphics.Data != null && _barcodeGraphics.Data.Length > 0)
        {
            if (_barcodeGraphics.CodeAlignment == Alignment.BelowCenter || _barcodeGraphics.CodeAlignment == Alignment.BelowLeft
                || _barcodeGraphics.CodeAlignment == Alignment.BelowRight || _barcodeGraphics.CodeAlignment == Alignment.BelowJustify)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Converts a length in the settings' BarcodeUnit to pixels; every margin, bar width and bar
    /// height in this class passes through it.
    /// </summary>
    private double ToPixels(double value)
    {
        return UnitConverter.ToPixels(_barcodeGraphics.BarcodeUnit, value);
    }
}
