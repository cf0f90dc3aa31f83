/*
 * Pairs a parameter description with a prefix and a postfix. It can turn itself into a list box
 * item labelled with the parameter name. It can also test whether another pair describes the same
 * parameter, judged by storage type, parameter type, instance flag, shared flag and name.
 */
using Autodesk.Revit.DB;

using GalleTor.Revit.Extentions.Common.Controls.SortMark.HellperClasses;
using GalleTor.Revit.Extentions.Utilities;
using GalleTor.ElementExtentions;

namespace GalleTor.Revit.Extentions.BIDGUI.Forms.NamingConfiguration
{
    public class ParameterInfoRename
    {
        #region Properties

        public string Prefix { get; set; }
        public string Postfix { get; set; }
        public GalleTor.ElementExtentions.ParameterInfo ParameterInfo { get; set; }
        
        #endregion

        #region Constructor

        public ParameterInfoRename() { }
        public ParameterInfoRename(string prefix, string postfix, GalleTor.ElementExtentions.ParameterInfo parameterInfo) {
            Prefix = prefix;
            Postfix = postfix;
            ParameterInfo = parameterInfo;
        }

        #endregion

        #region Methods

        public MyListBoxItem ToListBoxItem()
        {
            // The item holds this object itself and shows only the parameter name, so a null
            // ParameterInfo throws here.
            return new MyListBoxItem(this, ParameterInfo.Name);
        }


        /// <summary>
        /// Prefix and Postfix are ignored. Only the five ParameterInfo values are compared, in a
        /// fixed order, and the first mismatch stops the remaining checks.
        /// </summary>
        public bool isEqual(ParameterInfoRename other) {
            bool isEqual = true;

            if (other != null) {
                try {
                    if (this.ParameterInfo.StorageType != other.ParameterInfo.StorageType) isEqual = false;
                    if (isEqual == true) {
                        if (this.ParameterInfo.ParameterType != other.ParameterInfo.ParameterType) isEqual = false;
                        if (isEqual == true) {
                            if (this.ParameterInfo.Instance != other.ParameterInfo.Instance) isEqual = false;
                            if (isEqual == true) {
                                if (this.ParameterInfo.IsShared != other.ParameterInfo.IsShared) isEqual = false;
                                if (isEqual == true) {
                                    if (this.ParameterInfo.Name != other.ParameterInfo.Name) isEqual = false;
                                }
                            }
                        }
                    }
                }
                catch {
                    // A null ParameterInfo on either side throws inside the try and lands here, so
                    // the result is false rather than an exception.
                    isEqual = false;
                }
            } else
                isEqual = false;
            
            return isEqual;
        }

        #endregion
    }
}
