using System;
using System.Linq;
using System.Collections.Generic;

using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using GalleTor.Utilities;
using Autodesk.Revit.ApplicationServices;

namespace GalleTor.ElementUtils
{
    /// <summary>
    /// This represents an entry in a type catalog

    /// </summary>
    public class TypeCatalogParameter
    {
        /// <summary>
        /// The format of this description should be:
        /// 
        ///  parameter name##parameter type##parameter units
        /// 
        /// For example:
        /// 
        /// A catalog parameter
        /// Name##Text such as Type_Catalog##
        /// LengthFormulaDrivesSize##YesNo##
        /// XLengthFactor##Length##ParameterType.INCH
        /// 
        /// </summary>
        private string _txtEntry = null;
        /// <summary>
        /// This is an actual family parameter. Currently we are not retrieving this 
        /// data from the type catalog file alone. We would have to retrieve this from
        /// the loaded family or load the family into the project and then get this
        /// data.
        /// </summary>
        public FamilyParameter FP { get; set; }
        /// <summary>
        /// This holds the full entry parameters. It may be name only or name##<description>##<units-if-any>
        /// </summary>
        public string TxtEntry
        {
            get
            {
                // The entry is built only when none was set or read, so a value given by Create or
                // the setter always wins over Name, type and units.
                if (string.IsNullOrWhiteSpace(_txtEntry))
                {
                    // Gives "name##type##" with an empty units part when none is set, for example
                    // "Comments##Text##".
                    _txtEntry = Name + "##" + ParameterTypeDesription + "##";
                    if (!string.IsNullOrWhiteSpace(UnitsDescription))
                    {
                        _txtEntry += UnitsDescription;
                    }
                }
                return _txtEntry;
            }
            set { _txtEntry = value; }
        }
        /// <summary>
        /// The name of the parameter
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// This is the Revit Parameter Type Description for this parameter. 
        /// </summary>
        public string ParameterTypeDesription { get; set; }
        /// <summary>
        /// This is any unit description for the parameter type.
        /// For example, the unit for a length is here.
        /// </summary>
        public string UnitsDescription { get; set; }
        /// <summary>
        /// Parameter less constructor. 
        /// </summary>
        public TypeCatalogParameter()
        {


        }
        /// <summary>
        /// Override to give the text logged to the .csv file.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return TxtEntry; 
        }
        /// <summary>
        /// Create from a parameter type string.
        /// </summary>
        /// <param name="parameterText"></param>
        /// <returns></returns>
        public static TypeCatalogParameter Create(string parameterText)
        {
            TypeCatalogParameter obToReturn = null;
            try
            {
                ///
                /// Remember this must follow this form:
                /// parameter name##parameterDescription##UnitList
                /// For example:
                /// Comments##Text##
                /// XLengthFactor##Length##ParameterType.INCH            
                /// 
                if (parameterText.Contains("##"))
                {
                    // StringSplitOptions.None keeps empty parts, so "Comments##Text##" splits into
                    // three with an empty units part, not two.
                    string[] splitText = parameterText.Split(new string[] { "##" }, StringSplitOptions.None);
                    // Two parts, as in "Name##Text", are rejected; the trailing "##" is required.
                    if (splitText != null && splitText.Length > 2)
                    {
                        obToReturn = new TypeCatalogParameter();
                        obToReturn.TxtEntry = parameterText;
                        obToReturn.Name = splitText[0];
                        obToReturn.ParameterTypeDesription = splitText[1];
                        // With more than three parts, UnitsDescription stays null while TxtEntry
                        // still holds the whole text.
                        if (splitText.Length == 3)
                        {
                            obToReturn.UnitsDescription = splitText[2];
                        }

                    }

                }
            }
            catch
            {


            }
            return obToReturn;

        }
        /// <summary>
        /// Generate a list of parameters from a list of Family Parameters.
        /// </summary>
        /// <param name="map"></param>
        /// <param name="familyParameters"></param>
        /// <returns></returns>
        public static List<TypeCatalogParameter> GenerateParametersString(ParameterTypeDescriptionMap map, 
                List<FamilyParameter> familyParameters)
        {
            // Always returns a list, empty when familyParameters is null or empty.
            List<TypeCatalogParameter> catalogParametersToReturn = new List<TypeCatalogParameter>();
            if (familyParameters != null && familyParameters.Count > 0)
            {
                foreach (FamilyParameter fp in familyParameters)
                {
                    // The type description comes from the map for this parameter's type; map must
                    // not be null when any parameters are passed.
                    string description = map.GetDescription(fp.Definition.ParameterType);
                    TypeCatalogParameter tcp = new TypeCatalogParameter();
                    tcp.ParameterTypeDesription = description;
                    tcp.FP = fp;
                    tcp.Name = fp.Definition.Name;
                    // UnitsDescription is never set here, so TxtEntry for these entries ends in
                    // "##" with no units.
                    catalogParametersToReturn.Add(tcp);
                }

            }

            return catalogParametersToReturn; 
        }
    }
}
