/*
 * Reads the per-user Revit keyboard shortcut file for the running Revit version into ShortcutItem
 * objects and looks up the shortcuts assigned to a command. RevitShortcuts.Init locates and
 * deserializes the file, and GetShortcuts is then called on the returned instance. Init returns
 * null when the file is absent or cannot be read, so callers must check the result before using
 * it.
 */
using GalleTor.DebugUtilities;
using GalleTor.Utilities.SerializationUtils;
using Autodesk.Revit.ApplicationServices;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace GalleTor.Revit.Extentions.Common.Serializations.KeyboardShortcuts
{
    /// <summary>
    /// One entry per command: the CommandId and Shortcuts attributes of an XML element map to these
    /// two fields.
    /// </summary>
    public class ShortcutItem
    {
        [XmlAttribute("CommandId")]
        public string CommandId;
        [XmlAttribute("Shortcuts")]
        public string Shortcuts;
    }

    public class RevitShortcuts
    {
        public List<ShortcutItem> Shortcuts;

        public RevitShortcuts()
        {

        }

        public static RevitShortcuts Init(Autodesk.Revit.ApplicationServices.Application app)
        {
            RevitShortcuts rs = null;
            try
            {
                // The path is
                // ApplicationData\Autodesk\Revit\<app.VersionName>\KeyboardShortcuts.xml, so each
                // Revit version reads its own file.
                string myDoc = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                string revitFolder = System.IO.Path.Combine(myDoc, @"Autodesk\Revit");
                string revitVersion = System.IO.Path.Combine(revitFolder, app.VersionName);
                string shortcutsFile = System.IO.Path.Combine(revitVersion, @"KeyboardShortcuts.xml");
                if (File.Exists(shortcutsFile))
                {
                    string objectString = "";
                    using (StreamReader sr = File.OpenText(shortcutsFile))
                    {
                        objectString = sr.ReadToEnd();
                    }
                    // The file's text is wrapped in a RevitShortcuts element so that the XML root
                    // matches this class for Serializer.DeserializeXml.
                    objectString = "<RevitShortcuts>" + objectString + "</RevitShortcuts>";
                    rs = Serializer.DeserializeXml(objectString, typeof(RevitShortcuts)) as RevitShortcuts;
                    objectString = null;
                    GC.Collect();
                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" Init() ", ex);
            }
            return rs;
        }

        public List<string> GetShortcuts(string commandId)
        {
            List<string> Shortcuts = new List<string>();
            try
            {


                // Uses the first item whose CommandId matches exactly and splits its Shortcuts
                // string on '#', so "A#B" gives ["A", "B"]. No match or a null Shortcuts value
                // yields an empty list. A null item list throws inside the try and also yields an
                // empty list.
                foreach (ShortcutItem si in this.Shortcuts)
                {
                    if (si.CommandId == commandId)
                    {
                        if (si.Shortcuts == null) return Shortcuts;
                        string[] items = si.Shortcuts.Split('#');
                        Shortcuts = items.ToList<string>();
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" GetShortcuts(string commandId)  ", ex);
            }
            return Shortcuts;
        }
    }
}
