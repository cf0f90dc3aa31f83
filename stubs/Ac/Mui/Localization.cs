// Stand-in for the maker's Ac.Mui.Localization: looks a key up in the English string tables that ship
// with the add-in (Localization/*.xml beside the assemblies).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Ac.Mui
{
    public static class Localization
    {
        static Dictionary<string, string> strings;

        static Dictionary<string, string> Strings
        {
            get
            {
                if (strings == null)
                {
                    strings = new Dictionary<string, string>();
                    var folder = Path.Combine(Path.GetDirectoryName(typeof(Localization).Assembly.Location), "Localization");
                    if (Directory.Exists(folder))
                        foreach (var file in Directory.GetFiles(folder, "*.xml").OrderBy(f => f))
                            foreach (var s in XElement.Load(file).Elements("string"))
                                strings[(string)s.Attribute("key")] = s.Value;
                }
                return strings;
            }
        }

        /// <summary>The text of the key; the key itself when no table has it.</summary>
        public static string GetString(string key) => GetString(key, key);

        public static string GetString(string key, string defaultValue) =>
            key != null && Strings.TryGetValue(key, out var text) ? text : defaultValue;
    }
}
