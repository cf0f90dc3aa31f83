using System;
using System.Linq;
using System.Collections.Generic;

using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using GalleTor.Utilities;
using System.IO;

namespace GalleTor.ElementUtils
{
    /// <summary>
    /// Used for results of parsing entries in a family catalog file.
    /// </summary>
    public class TypeCatalogInfo
    {
        /// <summary>
        /// A list of parameters from the first row of the .csv file
        /// </summary>
        public List<TypeCatalogParameter> CatalogParameters { get; set; }
        /// <summary>
        /// A list of names of all the types in the file.
        /// </summary>
        public List<String> Types { get; set; }

        public TypeCatalogInfo()
        {


        }
        /// <summary>
        /// Read the file and return the parameter names in the first row of
        /// the file, which is what Revit expects as a header row. Also return
        /// are the types listed in the first column.
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public static TypeCatalogInfo ExtractParameterNamesAndTypeNamesFromTypeCatalogFile(string file)
        {
            // Stays null unless the header row gives at least one parameter and at least one later
            // row gives a type name, so callers must treat null as "no usable catalog".
            TypeCatalogInfo obToReturn = null;
            try
            {
                /// Complicated process here. We get the data from a Type Catalog 
                /// File. It is actually a .csv file. This will have a header row
                /// any parameter used in the individual type entries must appear
                /// in this header row whether it is a type or instance parameter.
                /// IT can have two parameter formats. We can have just the parameter
                /// name and it will not be associated with a parameter group or
                /// we can have <parameter name>##<parameter_type_string>.
                /// 
                /// This process is complicated so we will have a separate class so 
                /// that all data can be provided in order to create a family type
                List<TypeCatalogParameter> catalogParameters = new List<TypeCatalogParameter>();
                // A missing file is not an error here; it simply yields null.
                if (InputOutputUtilities.FileExists(file))
                {
                    /// We assume one parameter can be only one line. Like the model 
                    /// paths in project templates, we have entries that are lines.
                    /// If the line is just whitespace or blank, just ignore it.
                    List<string> csvFileLines = File.ReadAllLines(file).ToList();
                    if (!CollectionUtils.IsNullOrEmptyIList(csvFileLines))
                    {
                        // Empty header cells are dropped, so a header such as ",Width##Length##"
                        // gives one entry, not two.
                        string[] entriesInFirstRow = csvFileLines[0].Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        if (entriesInFirstRow != null && entriesInFirstRow.Length > 0)
                        {
                            foreach (string entry in entriesInFirstRow)
                            {
                                // Create returns null for any cell without "##" and at least three
                                // parts, so the plain name-only form the earlier note mentions is
                                // skipped here.
                                TypeCatalogParameter catalogParameter = TypeCatalogParameter.Create(entry);
                                if (catalogParameter != null)
                                {
                                    catalogParameters.Add(catalogParameter);
                                }
                            }

                            // Type rows are only read once at least one header parameter was
                            // recognised; otherwise the whole file yields null.
                            if (!CollectionUtils.IsNullOrEmptyIList(catalogParameters))
                            {
                                /// At this point, we fill out another list with the types 
                                /// but these types only need the name of the type
                                List<string> TypeNames = new List<string>();
                                // Row 0 is the header, so type rows start at index 1.
                                for (int i = 1; i < csvFileLines.Count; i++)
                                {
                                    if (!string.IsNullOrWhiteSpace(csvFileLines[i]))
                                    {
                                        // Split here keeps empty entries, unlike the header split,
                                        // so a row starting with a comma still has its first
                                        // column at index 0 and is then skipped as blank.
                                        string[] typeEntries = csvFileLines[i].Split(',');
                                        if (typeEntries != null && typeEntries.Length > 0)
                                        {
                                            if (!string.IsNullOrWhiteSpace(typeEntries[0]))
                                            {
                                                // Only the first column is kept; the type's other
                                                // values are not matched to the header parameters. A
                                                // quoted first cell holding a comma would be cut at
                                                // that comma.
                                                TypeNames.Add(typeEntries[0]);
                                            }

                                        }
                                    }
                                }

                                if (!CollectionUtils.IsNullOrEmptyIList(TypeNames))
                                {
                                    obToReturn = new TypeCatalogInfo();
                                    obToReturn.CatalogParameters = catalogParameters;
                                    obToReturn.Types = TypeNames;
                                }

                            }
                        }

                    }

                }

            }
            catch
            {


            }
            // Any exception from reading or parsing lands in the empty catch above and also yields
            // null.
            return obToReturn;
        }

    }
}
