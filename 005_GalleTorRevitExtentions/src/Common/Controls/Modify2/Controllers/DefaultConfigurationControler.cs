/*
 * Loads per-category default settings from XML files in a folder under the library location of the
 * given ElementInfoControlerModify2, and lists the defaults available for a category. A category
 * id is set first through one of the SetCategoryData overloads, and every other method builds its
 * file names from that id's BuiltInCategory name; before any id is set, CategoryId holds zero. The
 * two SetDefault methods copy a default file over the user's own file in application data and then
 * read the result back. AddDefaultConfigurations scans the folder for "grouping_" files whose
 * category suffix matches and adds one table row for each usable pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Threading;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using Ac.Products;
using GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance;
using GalleTor.Revit.Extentions.Utilities;
using Ac.Mui;
using Ac.Gui;

using GalleTor.DebugUtilities;
using GalleTor.ElementUtils;
using GalleTor.Utilities;
using GalleTor.Geometry;
using GalleTor.ElementExtentions;

using Group = GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance.Group;
using ElementFilter = GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance.ElementFilter;

namespace GalleTor.Revit.Extentions.Common.Controls.Modify2.Controllers
{
    public class DefaultConfigurationControler
    {
        // variables
        string _folder;
        /// <summary>
        /// Supplies LibraryLocation and the file names of the user's selected-parameters and
        /// grouping files.
        /// </summary>
        ElementInfoControlerModify2 _elementInfoControler;
        /// <summary>
        /// Integer value of a BuiltInCategory; it stays 0 until a SetCategoryData overload assigns
        /// it.
        /// </summary>
        int CategoryId;

        #region public functions
        // constructors
        public DefaultConfigurationControler(ElementInfoControlerModify2 elementInfoControler, string folder)
        {
            _elementInfoControler = elementInfoControler;
            _folder = folder;
        }

        public void SetCategoryData(int categoryId)
        {
            CategoryId = categoryId;
        }

        /// <summary>
        /// Changes the category only when the set holds exactly one id; with several ids or none,
        /// the previous CategoryId is kept. A null set throws inside the try and is only logged.
        /// </summary>
        public void SetCategoryData(HashSet<ElementId> categories)
        {

            try
            {
                if (categories.Count == 1)
                {
                    CategoryId = categories.FirstOrDefault().IntegerValue;
                }
            }
            catch(Exception ex)
            {
                DebugUtils.WriteLine(" SetCategoryData(HashSet<ElementId> categories)  " , ex);
            }
        }

        // public function
        public void SetDefaultSelectedParameters(Group groupingSelectedParameters, ref ElementFilter elementFilter)
        {
            string folder = Path.Combine(_elementInfoControler.LibraryLocation, _folder);
            string defaultSelectionFile = GetCategoryIdString();
            if (string.IsNullOrEmpty(defaultSelectionFile))
                return;
            // The default parameter list for a category lives in "<BuiltInCategory name>.xml",
            // e.g. "OST_Walls.xml".
            string sourcePath = Path.Combine(folder, defaultSelectionFile + ".xml");

            string selectedParametersPath = ApplicationData.GetFilePath(_elementInfoControler.selectedParametersFileName);
            // Overwrites the user's selected-parameters file with the default, then pauses 400 ms
            // before the same file is deserialized by name below.
            InputOutputUtilities.CopyFile(sourcePath, selectedParametersPath);
            Thread.Sleep(400); 

            List<ParameterInfo> selected = (List<ParameterInfo>)ApplicationData.DeserializeXml(typeof(List<ParameterInfo>), _elementInfoControler.selectedParametersFileName);
            if (selected != null)
            {
                // Each stored parameter becomes a new Field belonging only to the given group.
                // Fields are appended, so any already in elementFilter.Fields remain.
                foreach(ParameterInfo pi in selected)
                {
                    Field f = new Field();
                    f.Name = pi.Name;
                    f.mlCode = pi.mlCode;
                    f.GroupCollection = new List<string>();
                    f.GroupCollection.Add(groupingSelectedParameters.Name);

                    elementFilter.Fields.Add(f);

                }
            }
        }

        string GetCategoryIdString()
        {
            try
            {
                // An integer that matches no BuiltInCategory member formats as its decimal digits
                // instead of a name, and the file names built from this string then contain that
                // number.
                return ((BuiltInCategory)CategoryId).ToString();
            }
            catch(Exception ex)
            {
                DebugUtils.WriteLine(" GetCategoryIdString()  ", ex);
            }

            return null;

        }

        public void SetDefaultFilterSelected(ElementFilter filter, ref ElementFilterSelected filterSelected)
        {
            string folder = Path.Combine(_elementInfoControler.LibraryLocation, _folder);
            string defaultSelectionFile = GetCategoryIdString();
            if (string.IsNullOrEmpty(defaultSelectionFile))
                return;


            // The grouping default uses the same name with a "grouping_" prefix, e.g.
            // "grouping_OST_Walls.xml".
            string filterSelectedFileName = "grouping_" + defaultSelectionFile + ".xml";

            string sourcePath = Path.Combine(folder, filterSelectedFileName);
            string filterSelectedPath = ApplicationData.GetFilePath(_elementInfoControler.groupingFileName);
            InputOutputUtilities.CopyFile(sourcePath, filterSelectedPath);
            Thread.Sleep(400);
             // After the copy and pause, the caller's reference is replaced by whatever the
             // filter's DeserializeSelected returns.
             filterSelected = filter.DeserializeSelected();
        }

        public void AddDefaultConfigurations( ref DataTable dt )
        {
            try
            {
                // Takes the text after the first underscore of the enum name, e.g. "OST_Walls"
                // gives "Walls". A null name throws here and is caught below, which leaves dt
                // unchanged.
                var categoryName = GetCategoryIdString().Split('_')[1];
                var folder = Path.Combine(_elementInfoControler.LibraryLocation, _folder);
                string[] files = Directory.GetFiles(folder);

                  // Each file name without its extension is split on '_'. It qualifies when the
                  // first segment is "grouping" and the category segment matches. The category
                  // segment is the second one for two parts and the third one for more; e.g.
                  // "grouping_OST_Walls" has three parts and yields "Walls", and any segments
                  // after the third are ignored.
                  var fileInfo = files.Select(item => new { item, fn = Path.GetFileNameWithoutExtension(item) })
                      .Select(a => new { a, sa = a.fn.Split(new[] { '_' }) })
                      .Select(
                         a => new { a, grouping = a.sa.Length > 0 ? a.sa[0] : "", })
                      .Select(
                         a =>
                         new
                         {
                             a,
                             cat = a.a.sa.Length == 2 ? a.a.sa[1] : (a.a.sa.Length > 2 ? a.a.sa[2] : ""),
                         })
                      .Where(a => a.a.grouping == "grouping"
                          && a.cat == categoryName)
                      .Select(a => new { a.a.a.a.fn, a.cat, FullName = a.a.a.a.item, });
                foreach (var item in fileInfo)
                {
                    // Grouping files that fail to read or have no ConfigurationName add no row.
                    ElementFilterSelected filterSelected = ElementFilterSelected.DeserializeXml(item.FullName);
                    if (filterSelected != null && !string.IsNullOrEmpty(filterSelected.ConfigurationName))
                    {
                        // Substring(9) removes the nine-character "grouping_" prefix, so
                        // "grouping_OST_Walls" looks for a file named "OST_Walls" with any
                        // extension.
                        var selectionFiles = from item1 in files
                                             select new { item1, fn = Path.GetFileNameWithoutExtension(item1) } into
                                              a
                                              where a.fn == item.fn.Substring(9)
                                              select new { a.fn,a.item1 };
                        // A row is added only when exactly one file has that name; none, or
                        // several with different extensions, add nothing.
                        if (selectionFiles.Count() == 1) // should contain only one it it
                        {
                            string selectionFile = ""; // if not found then will not be considered later
                            foreach (var s in selectionFiles)
                                selectionFile = s.fn.ToString();


                            // Row values in order: selection file name without extension,
                            // configuration name, null, true.
                            dt.Rows.Add(selectionFile, filterSelected.ConfigurationName, null, true);
                        }

                    }
                }

            }
            catch(Exception ex)
            {
                DebugUtils.WriteLine(" AddDefaultConfigurations(ref DataTable dt)  ", ex);
            }


        }

        #endregion
    }
}
