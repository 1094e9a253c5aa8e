/*
 * The symbol types a settings object can ask for; Ean13 comes first, so it is the default of a
 * fresh BarcodeSettings.
 */
namespace Neodynamic.WP.Barcode
{
    internal enum Symbology
    {
        Ean13,
        Ean8,
        Ean99,
        EanVelocity,
        Isbn,
        Ismn,
        Issn,
        Jan13,
        Jan8,
        UpcA,
        UpcE,
        Ean13CCA,
        Ean13CCB,
        Ean8CCA,
        Ean8CCB,
        UpcACCA,
        UpcACCB,
        UpcECCA,
        UpcECCB,
        MaxiCode,
        GS1DataMatrix
    }
}
