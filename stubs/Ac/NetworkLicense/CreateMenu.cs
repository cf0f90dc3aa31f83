// Stand-in for the maker's network licensing (GalleTor.Revit.NetworkLicense), which is not rebuilt: the flag that
// says whether the new network licensing system is in use answers false, as when no licence server grants it.
namespace GalleTor.Revit.NetworkLicense.Menu
{
    public static class CreateMenu
    {
        public static bool UseNewNetworkLicencingSystem => false;
    }
}
