/*
 * Builds the element filter and its selected-fields state for a data reader form by overriding
 * BidBrowserControler.GetFilter. The constructor used decides the mode. With a non-empty list of
 * names, each name becomes a Field whose Name and mlCode are the same string. With no list, the
 * filter gets a single type column. In both modes SerializationName is set to the XML file name
 * from GlobalParametersDataReader and DeserializeSelected is tried; if it fails or gives null, a
 * default selection is built and passed to SerializeSelected. InsertToConfigureOnlyYellowFields
 * and the count of fields not in a group cut names off the end of the list.
 */
using System.Collections.Generic;
using Ac.Gui;
using Ac.Mui;
using Ac.Products;
using GalleTor.DebugUtilities;
using GalleTor.ElementExtentions;
using GalleTor.Revit.Extentions.Common;
using GalleTor.Revit.Extentions.Common.Controls;
using GalleTor.Revit.Extentions.Common.Controls.DataReader;
using GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance;
using GalleTor.Utilities;



namespace GalleTor.Revit.Extentions.Common.Controls
{
    internal class DataReaderFormControler : BidBrowserControler
    {
        /// <summary>
        /// Field names in display order; trimming always removes entries from the end of this list.
        /// </summary>
        List<string> _controlerFields;
        /// <summary>
        /// How many trailing names of _controlerFields to leave out; zero or negative means nothing
        /// is trimmed.
        /// </summary>
        int _fieldsNumberNotInGroup;

        /// <summary>
        /// When true, the filter's Fields list is trimmed by _fieldsNumberNotInGroup; when false
        /// every name is added, although the default selection below may still be trimmed.
        /// </summary>
        public bool InsertToConfigureOnlyYellowFields { get; set; }

        /// <summary>
        /// Leaves _controlerFields null, so GetFilter takes the single type-column branch.
        /// </summary>
        public DataReaderFormControler()
        {

        }


        /// <summary>
        /// Sets only the names; _fieldsNumberNotInGroup stays 0, so no trimming happens.
        /// </summary>
        public DataReaderFormControler(List<string> controlerFields)
        {
            _controlerFields = controlerFields;
        }

        public DataReaderFormControler(List<string> controlerFields, int fieldsNumberNotInGroup)
        {
            _controlerFields = controlerFields;
            _fieldsNumberNotInGroup = fieldsNumberNotInGroup;

        }


        /// <summary>
        /// Both out values start as null and are assigned step by step; exceptions in either branch
        /// are caught, so a caller can get a null filter, or a filter with a null selection.
        /// </summary>
        public override void GetFilter(out ElementFilter filter, out ElementFilterSelected filterSelected)
        {
            filter = null;
            filterSelected = null;

            // A non-null, non-empty list selects the named-fields branch; this also guarantees
            // that index 0 exists further down.
            if (_controlerFields != null && _controlerFields.Count > 0)
            {
                try
                {

                    ElementFilter filterWithProps = new ElementFilter();
                    filterWithProps.Fields = new List<GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance.Field>();
                    filterWithProps.Groups = new List<GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance.Group>();
                    filterWithProps.SerializationName = GlobalParametersDataReader.XML_ReadDataConfigureFilter_DataFile;

                    if (!InsertToConfigureOnlyYellowFields)
                    {
                        foreach (string propItem in _controlerFields)
                        {
                            GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance.Field field = new GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance.Field();
                            field.Name = propItem;
                            field.mlCode = propItem;

                            filterWithProps.Fields.Add(field);
                        }
                    }
                    else
                    {
                        // Zero or negative gives the same full list as the untrimmed branch above.
                        if (_fieldsNumberNotInGroup == 0 || _fieldsNumberNotInGroup < 0)
                        {
                            foreach (string propItem in _controlerFields)
                            {
                                GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance.Field field = new GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance.Field();
                                field.Name = propItem;
                                field.mlCode = propItem;

                                filterWithProps.Fields.Add(field);
                            }
                        }
                        else
                        {
                            // Only the first Count minus N names are added. Example: with names A
                            // to E and N = 2 the loop runs 3 times and adds A, B and C; if N is
                            // equal to or greater than Count the loop does not run and Fields
                            // stays empty.
                            for (int i = 0; i < (_controlerFields.Count - _fieldsNumberNotInGroup); i++)
                            {
                                GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance.Field field = new GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance.Field();
                                field.Name = _controlerFields[i];
                                field.mlCode = _controlerFields[i];

                                filterWithProps.Fields.Add(field);
                            }
                        }
                    }

                    filter = filterWithProps;

                    // A failed read is handled the same way as a missing selection, so the default
                    // below is built instead.
                    try
                    {
                        filterSelected = filter.DeserializeSelected();
                    }
                    catch
                    {
                        filterSelected = null;
                    }

                    if (filterSelected == null)
                    {
                        filterSelected = new ElementFilterSelected();
                        filterSelected.Fields = new List<string>();
                        filterSelected.Groups = new List<string>();

                        // Default selection: only the first name when there is no trimming,
                        // otherwise the same first Count minus N names as above, whatever
                        // InsertToConfigureOnlyYellowFields is set to.
                        if (_fieldsNumberNotInGroup == 0 || _fieldsNumberNotInGroup < 0)
                            filterSelected.Fields.Add(_controlerFields[0]);
                        else
                        {
                            for (int i = 0; i < (_controlerFields.Count - _fieldsNumberNotInGroup); i++)
                            {
                                filterSelected.Fields.Add(_controlerFields[i]);
                            }
                        }



                        // If this throws, the outer catch keeps filter and filterSelected as
                        // already assigned.
                        filter.SerializeSelected(filterSelected);
                    }
                }
                catch
                {
                    ;
                }
            }
            else
            {
                // No names given: the filter holds one Field whose Name is
                // DataReaderGlobalParameters.columnName_Type and whose mlCode is the literal
                // globalCaptionType.
                try
                {
                    ElementFilter filterWithProps = new ElementFilter();
                    filterWithProps.Fields = new List<GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance.Field>();
                    filterWithProps.Groups = new List<GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance.Group>();
                    filterWithProps.SerializationName = GlobalParametersDataReader.XML_ReadDataConfigureFilter_DataFile;

                    GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance.Field fieldType = new GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance.Field();
                    fieldType.Name = DataReaderGlobalParameters.columnName_Type;
                    fieldType.mlCode = "globalCaptionType";
                    filterWithProps.Fields.Add(fieldType);

                    filter = filterWithProps;

                    try
                    {
                        filterSelected = filter.DeserializeSelected();
                    }
                    catch
                    {
                        filterSelected = null;
                    }

                    if (filterSelected == null)
                    {
                        filterSelected = new ElementFilterSelected();
                        filterSelected.Fields = new List<string>();
                        filterSelected.Groups = new List<string>();

                        // The default selection refers to the type column by its Name, not by its
                        // mlCode.
                        filterSelected.Fields.Add(DataReaderGlobalParameters.columnName_Type);

                        filter.SerializeSelected(filterSelected);
                    }


                }
                catch
                {
                    ;
                }
            }


        }

    }
}
