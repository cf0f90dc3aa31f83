// Stand-in for the maker's SelvaRa.Localization: the same string tables as Ac.Mui.Localization.
namespace SelvaRa
{
    public static class Localization
    {
        public static string GetString(string key) => Ac.Mui.Localization.GetString(key);

        public static void SetControlsText(System.Windows.Forms.Control control) => Ac.Mui.Localization.SetControlsText(control);
    }
}
