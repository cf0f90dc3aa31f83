// Stand-in for the Ventmaster program, which the importer starts through the registry key
// HKCR\VentmasterV5\shell\open\command. It takes the importer's arguments (-rvcmd="new|update",
// -rvvmclientname, -rvvmfilename, -rvahutype), prints them and exits, leaving the .rv5 file as it
// was last saved. "Ventmaster.exe --register" sets that key to this program, "--unregister" removes it.
// Mono keeps a registry of its own: HKCR is machine-wide (/etc/mono/registry) unless MONO_REGISTRY_PATH
// names another folder, so the key then holds for every run on the machine, the tests too.
using System;
using System.Linq;
using System.Reflection;
using Microsoft.Win32;

namespace Ventmaster
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Contains("--register"))
            {
                using (var key = Registry.ClassesRoot.CreateSubKey(@"VentmasterV5\shell\open\command"))
                    key.SetValue("", "\"" + Assembly.GetExecutingAssembly().Location + "\" \"%1\"");
                Console.WriteLine("Registered " + Assembly.GetExecutingAssembly().Location);
                return 0;
            }
            if (args.Contains("--unregister"))
            {
                Registry.ClassesRoot.DeleteSubKeyTree("VentmasterV5", false);
                return 0;
            }
            var options = args.Where(a => a.StartsWith("-rv") && a.Contains('='))
                .ToDictionary(a => a.Substring(1, a.IndexOf('=') - 1), a => a.Substring(a.IndexOf('=') + 1).Trim('"'));
            if (!options.TryGetValue("rvcmd", out var command) || (command != "new" && command != "update"))
            {
                Console.Error.WriteLine("Ventmaster: -rvcmd=\"new\" or -rvcmd=\"update\" is expected.");
                return 1;
            }
            Console.WriteLine("Ventmaster " + string.Join(" ", options.Select(o => o.Key + "=" + o.Value)));
            return 0;
        }
    }
}
