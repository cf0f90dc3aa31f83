// Stand-in for the maker's Ac.Gui.Controls.HttpLinkLauncher: opens an address with the system's handler.
using System.Diagnostics;

namespace Ac.Gui.Controls
{
    public static class HttpLinkLauncher
    {
        public static void OpenLink(string url) => Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
    }
}
