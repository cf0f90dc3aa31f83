/*
 * Decimal-place choices whose values equal the digit count, each carrying a localization key and a
 * fallback caption.
 */
namespace GalleTor.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm
{
    public enum RoundingDigits
    {
        [Localized("globalCaption0DecPlaces", "0 decimal placess")] Zero = 0,
        [Localized("globalCaption1DecPlaces", "1 decimal placee")] One = 1,
        [Localized("globalCaption2DecPlaces", "2 decimal placess")] Two = 2
    }
}
