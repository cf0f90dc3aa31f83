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
        public static string GetString(string key) => key != null && Strings.TryGetValue(key, out var text) ? text : key;

        /// <summary>The text of the key with its {0}, {1}, … replaced by the arguments.</summary>
        public static string GetString(string key, string[] args) => string.Format(GetString(key), args);

        /// <summary>
        /// The callers pass a default text (given when no table has the key) or the value of the text's {0}: an
        /// argument that is not itself a text with {0} fills the table text's {0}.
        /// </summary>
        public static string GetString(string key, string defaultValue) =>
            key != null && Strings.TryGetValue(key, out var text)
                ? (defaultValue == null || defaultValue.Contains("{0}") ? text : text.Replace("{0}", defaultValue))
                : defaultValue;

        /// <summary>Sets the text of the control and of each control and menu item in it whose name is a key of the tables.</summary>
        public static void SetControlsText(System.Windows.Forms.Control control)
        {
            if (!string.IsNullOrEmpty(control.Name) && Strings.TryGetValue(control.Name, out var text)) control.Text = text;
            foreach (System.Windows.Forms.Control child in control.Controls) SetControlsText(child);
            if (control is System.Windows.Forms.ToolStrip strip) SetItemsText(strip.Items);
        }

        /// <summary>Sets the text of the control alone, when its name is a key of the tables.</summary>
        public static void SetControlText(System.Windows.Forms.Control control)
        {
            if (!string.IsNullOrEmpty(control.Name) && Strings.TryGetValue(control.Name, out var text)) control.Text = text;
        }

        static void SetItemsText(System.Windows.Forms.ToolStripItemCollection items)
        {
            foreach (System.Windows.Forms.ToolStripItem item in items)
            {
                if (!string.IsNullOrEmpty(item.Name) && Strings.TryGetValue(item.Name, out var text)) item.Text = text;
                if (item is System.Windows.Forms.ToolStripDropDownItem drop) SetItemsText(drop.DropDownItems);
            }
        }

        public static string GetString(string key, string arg0, string arg1) => GetString(key, new[] { arg0, arg1 });
    }
}
