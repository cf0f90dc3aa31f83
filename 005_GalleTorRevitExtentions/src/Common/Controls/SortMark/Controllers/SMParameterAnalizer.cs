/*
 * Builds the list of parameters that the sort/mark feature can offer for a set of Revit elements.
 * CollectParameters first thins the input to representative elements with
 * GetElementsWithUniqueObjectTypes. It then merges the configured built-in parameters with the
 * instance and type parameters read from each representative through
 * CollectElementPublicParameters. CollectCheckPredefinedParams resolves configured parameters
 * against the element, its type, family, host, host type or space, and sets their Exists flag and,
 * optionally, their display name. The room-related predefined parameters on the config are mutated
 * in place and flagged as existing, and RemoveNotExisting runs once at the end.
 */
using Ac.Mui;
using GalleTor.ElementExtentions;
using GalleTor.ElementUtils;
using GalleTor.Revit.Extentions.Common.Controls.SortMark.Config;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;

namespace GalleTor.Revit.Extentions.Common.Controls.SortMark.Controllers {
    class SMParameterAnalizer {

        /// <summary>
        /// Keeps the first element for each distinct specific id string, but a rebar is also kept
        /// when its shape has not been seen yet. Example: rebars A, B and C share one id, A and B
        /// have shape S1 and C has S2; A is kept as a new id, B is skipped, and C is kept because
        /// S2 is new.
        /// </summary>
        public static List<Element> GetElementsWithUniqueObjectTypes(List<Element> elements) {
            List<Element> uniqueElements = new List<Element>();

            HashSet<string> hashSetElements = new HashSet<string>();

            // Shapes already represented in uniqueElements; a shape is inserted whether it arrived
            // with a new id or a repeated one.
            ElementSet uniqueRebarShapes = new ElementSet();

            foreach (Element element in elements) {
                string hashString = ElementInfoUtils.GetElementUniqueSpecificId(element);

                if (element is Rebar) {
                    Rebar rebar = element as Rebar;
                    RebarShape rebarShape = RebarUtils.GetRebarShape(rebar);

                    // A rebar whose shape cannot be resolved is de-duplicated by id alone, like
                    // any other element.
                    if (rebarShape != null) {
                        if (!hashSetElements.Contains(hashString)) {
                            uniqueElements.Add(element);
                            hashSetElements.Add(hashString);
                            if (!uniqueRebarShapes.Contains(rebarShape)) {
                                uniqueRebarShapes.Insert(rebarShape);
                            }
                        } else {
                            // The id was already seen, so the element is kept only to represent a
                            // rebar shape not yet in the set; its id is already in
                            // hashSetElements.
                            if (!uniqueRebarShapes.Contains(rebarShape)) {
                                uniqueElements.Add(element);
                                uniqueRebarShapes.Insert(rebarShape);
                            }
                        }
                    } else {
                        if (!hashSetElements.Contains(hashString)) {
                            uniqueElements.Add(element);
                            hashSetElements.Add(hashString);
                        }
                    }
                } else {
                    if (!hashSetElements.Contains(hashString)) {
                        uniqueElements.Add(element);
                        hashSetElements.Add(hashString);
                    }
                }
            }

            return uniqueElements;
        }

        public static SMParameters CollectParameters(SMConfig config, List<Element> elements) {
            // Localized prefixes with English fallbacks; they build display names such as "Type:
            // Width" or "Instance: Host - Mark".
            string prefixInstance = Localization.GetString("SortMark_ParameterPrefix_Instance", "Instance");
            string prefixType = Localization.GetString("SortMark_ParameterPrefix_Type", "Type");
            string prefixFamily = Localization.GetString("SortMark_ParameterPrefix_Family", "Family");
            string prefixHost = Localization.GetString("SortMark_ParameterPrefix_Host", "Host");
            string prefixSpace = Localization.GetString("SortMark_ParameterPrefix_Space", "Space");

            // Parameter names are read only from the representatives, so repeated elements of the
            // same kind are not scanned again.
            List<Element> uniqueElements = GetElementsWithUniqueObjectTypes(elements); 

            SMParameters buildInParameters = config.GetBuildInParameters();

            // The sort mark parameter is run through the existence check below but is never added
            // to outputParameters.
            SMParameters buildInPredefinedParameters = new SMParameters();
            buildInPredefinedParameters.Add(config.PredefinedParameters.ParameterSortMark);

            SMParameters outputParameters = new SMParameters();
            // The configured built-in parameters enter the output before any parameter collected
            // from elements.
            outputParameters.AddRangeIfNotContains(buildInParameters);

            foreach (Element element in uniqueElements) {
                // Instance parameters are read from the element itself, type parameters from its
                // type element when one exists.
                outputParameters.AddRangeIfNotContains(CollectElementPublicParameters(config, element, SMParameter.ParameterSource.Instance, prefixInstance, prefixType, prefixFamily, prefixHost, prefixSpace));                
                
                Element elemType = ElementInfoUtils.GetObjectTypeAsElement(element);
                if (elemType != null) {
                    outputParameters.AddRangeIfNotContains(CollectElementPublicParameters(config, elemType, SMParameter.ParameterSource.Type, prefixInstance, prefixType, prefixFamily, prefixHost, prefixSpace));                    
                }

                // Both calls resolve each listed parameter on this element and set Exists and the
                // default display name when a parameter with matching storage type is found.
                CollectCheckPredefinedParams(element, buildInParameters, prefixInstance, prefixType, prefixFamily, prefixHost, prefixSpace);
                CollectCheckPredefinedParams(element, buildInPredefinedParameters, prefixInstance, prefixType, prefixFamily, prefixHost, prefixSpace);                                              
                                
                // Room number, name and id are flagged as existing for every element without
                // checking the element, so they are offered whenever the input is not empty.
                config.PredefinedParameters.ParameterRoomNumber.Exists = true;
                outputParameters.AddIfNotContains(config.PredefinedParameters.ParameterRoomNumber);

                config.PredefinedParameters.ParameterRoomName.Exists = true;
                outputParameters.AddIfNotContains(config.PredefinedParameters.ParameterRoomName);

                config.PredefinedParameters.ParameterRoomId.Exists = true;
                outputParameters.AddIfNotContains(config.PredefinedParameters.ParameterRoomId);

                // From/to room parameters are offered only when at least one representative is a
                // FamilyInstance.
                if (element is FamilyInstance) {
                    config.PredefinedParameters.ParameterFromRoomNumber.Exists = true;
                    outputParameters.AddIfNotContains(config.PredefinedParameters.ParameterFromRoomNumber);

                    config.PredefinedParameters.ParameterFromRoomName.Exists = true;
                    outputParameters.AddIfNotContains(config.PredefinedParameters.ParameterFromRoomName);

                    config.PredefinedParameters.ParameterToRoomNumber.Exists = true;
                    outputParameters.AddIfNotContains(config.PredefinedParameters.ParameterToRoomNumber);

                    config.PredefinedParameters.ParameterToRoomName.Exists = true;
                    outputParameters.AddIfNotContains(config.PredefinedParameters.ParameterToRoomName);
                }
            }

            // Runs once after all representatives are processed, so a parameter found on any one
            // of them is still present here.
            outputParameters.RemoveNotExisting();

            return outputParameters;
        }

        /// <summary>
        /// Converts each double, integer, string or element-id parameter of one element into an
        /// SMParameter of type Parameter, keyed by its definition name; parameters of any other
        /// storage type are skipped, and so is the element-id parameter named "Level". Example: an
        /// instance parameter "Comments" becomes "Instance: Comments", and from the type element it
        /// becomes "Type: Comments".
        /// </summary>
        private static SMParameters CollectElementPublicParameters(SMConfig config, Element element, SMParameter.ParameterSource source, string prefixInstance, string prefixType, string prefixFamily, string prefixHost, string prefixSpace) {
            SMParameters outputParameters = new SMParameters();
            // No de-duplication happens here; the caller merges the result into its output.
            foreach (Parameter publicParameter in ParameterUtils.ParametersSet(element)) {
                if (publicParameter.StorageType == StorageType.Double || publicParameter.StorageType == StorageType.Integer || publicParameter.StorageType == StorageType.String || (publicParameter.StorageType == StorageType.ElementId && publicParameter.Definition.Name != "Level")) {
                    SMParameter smParameter = new SMParameter();
                    smParameter.Type = SMParameter.ParameterType.Parameter;
                    smParameter.InternalName = publicParameter.Definition.Name;
                    smParameter.Source = source;
                    switch (smParameter.Source) {
                        case SMParameter.ParameterSource.Instance:
                            smParameter.DisplayName = string.Format("{0}: {1}", prefixInstance, publicParameter.Definition.Name);
                            break;
                        case SMParameter.ParameterSource.Type:
                            smParameter.DisplayName = string.Format("{0}: {1}", prefixType, publicParameter.Definition.Name);
                            break;
                        case SMParameter.ParameterSource.Family:
                            smParameter.DisplayName = string.Format("{0}: {1}", prefixFamily, publicParameter.Definition.Name);
                            break;
                        case SMParameter.ParameterSource.Host:
                            // Host and HostType produce the same display format, so the name alone
                            // does not tell them apart.
                            smParameter.DisplayName = string.Format("{0}: {1} - {2}", prefixInstance, prefixHost, publicParameter.Definition.Name);
                            break;
                        case SMParameter.ParameterSource.HostType:
                            smParameter.DisplayName = string.Format("{0}: {1} - {2}", prefixInstance, prefixHost, publicParameter.Definition.Name);
                            break;
                        case SMParameter.ParameterSource.Space:
                            smParameter.DisplayName = string.Format("{0}: {1} - {2}", prefixInstance, prefixSpace, publicParameter.Definition.Name);
                            break;
                    }
                    // The cast relies on SMParameter.ParameterStorageType sharing numeric values
                    // with Revit's StorageType.
                    smParameter.StorageType = (SMParameter.ParameterStorageType)publicParameter.StorageType;
                    // Element-id values are shown as strings, while StorageType still records
                    // ElementId for later lookups.
                    smParameter.DisplayType = publicParameter.StorageType == StorageType.ElementId ? SMParameter.ParameterStorageType.String : (SMParameter.ParameterStorageType)publicParameter.StorageType;
                    smParameter.Exists = true;
                    outputParameters.Add(smParameter);
                }              
            }

            return outputParameters;
        }


        /// <summary>
        /// For each configured parameter, picks the source element named by its Source, looks the
        /// parameter up by name or by BuiltInParameter, and when found with the same storage type
        /// marks it as existing. Entries that are not found are left untouched, since this method
        /// only ever sets Exists to true.
        /// </summary>
        static private void CollectCheckPredefinedParams(Element element, SMParameters parametersToCheck, string prefixInstance, string prefixType, string prefixFamily, string prefixHost, string prefixSpace) {
            foreach (var parameter in parametersToCheck) {
                // Stays null when the source cannot be resolved, for example Family on an element
                // that is not a FamilyInstance, an element without host, or no space; the
                // parameter is then skipped.
                Element elementSource = null;
                switch (parameter.Source) {
                    case SMParameter.ParameterSource.Instance :
                        elementSource = element;
                        break;
                    case SMParameter.ParameterSource.Type:                        
                        elementSource = ElementInfoUtils.GetObjectTypeAsElement(element);                        
                        break;
                    case SMParameter.ParameterSource.Family:
                        // Only family instances with a symbol have a family to read from.
                        if (element is FamilyInstance) {
                            FamilyInstance instance = element as FamilyInstance;
                            if (instance.Symbol != null) {
                                elementSource = instance.Symbol.Family;
                            }
                        }
                        break;
                    case SMParameter.ParameterSource.Host:                        
                        ElementInfoCS hostData = ElementInfoCS.GetHostData(element);
                        // HostElement may be null; the null check after the switch covers that
                        // case.
                        elementSource = hostData.HostElement;                                                                     
                        break;
                    case SMParameter.ParameterSource.HostType:                        
                        ElementInfoCS hostDataType = ElementInfoCS.GetHostData(element);
                        if (hostDataType.HostElement != null) {
                            // The host's type is looked up only when a host exists.
                            elementSource = ElementInfoUtils.GetObjectTypeAsElement(hostDataType.HostElement);
                        }                        
                        break;
                    case SMParameter.ParameterSource.Space:
                        // The space is taken from an ElementInfoCS built for this element and may
                        // be null.
                        ElementInfoCS elInfo = new ElementInfoCS(element, true);
                        elementSource = elInfo.Space;
                        break;
                }
                if (elementSource != null) {

                    Parameter foundParameter = null;
                    switch (parameter.Type) {
                        case SMParameter.ParameterType.Parameter:                            
                            foundParameter = ParameterUtils.GetParameter(elementSource, parameter.InternalName);                            
                            break;
                        case SMParameter.ParameterType.BuildInParameter:
                            // Enum.Parse throws ArgumentException when InternalName is not a
                            // BuiltInParameter member name, and that exception ends the whole
                            // collection run.
                            BuiltInParameter builtInParameter = (BuiltInParameter)Enum.Parse(typeof(BuiltInParameter), parameter.InternalName);
                            foundParameter = ParameterUtils.GetParameter(elementSource, builtInParameter);
                            break;
                    }

                    // A storage type mismatch counts as not found; for example, a parameter
                    // configured as Integer that is stored as Double on this element leaves Exists
                    // unchanged.
                    if (foundParameter != null && (SMParameter.ParameterStorageType)foundParameter.StorageType == parameter.StorageType) {
                        switch (parameter.Source) {
                            case SMParameter.ParameterSource.Instance:
                                // When UseDefaultName is false, the configured display name is
                                // kept and only Exists is updated.
                                if (parameter.UseDefaultName) {
                                    parameter.DisplayName = string.Format("{0}: {1}", prefixInstance, foundParameter.Definition.Name);
                                } else {
                                    //nothing to do
                                }
                                break;
                            case SMParameter.ParameterSource.Type:
                                if (parameter.UseDefaultName) {
                                    parameter.DisplayName = string.Format("{0}: {1}", prefixType, foundParameter.Definition.Name);
                                } else {
                                    //nothing to do
                                }
                                break;
                            case SMParameter.ParameterSource.Family:
                                if (parameter.UseDefaultName) {
                                    parameter.DisplayName = string.Format("{0}: {1}", prefixFamily, foundParameter.Definition.Name);
                                } else {
                                    //nothing to do
                                }
                                break;
                            case SMParameter.ParameterSource.Host:
                                if (parameter.UseDefaultName) {
                                    // The display name uses the found definition name, which for
                                    // built-in parameters can differ from InternalName.
                                    parameter.DisplayName = string.Format("{0}: {1} - {2}", prefixInstance, prefixHost, foundParameter.Definition.Name);
                                } else {
                                    //nothing to do
                                }
                                break;
                            case SMParameter.ParameterSource.HostType:
                                if (parameter.UseDefaultName) {
                                    parameter.DisplayName = string.Format("{0}: {1} - {2}", prefixInstance, prefixHost, foundParameter.Definition.Name);
                                } else {
                                    //nothing to do
                                }
                                break;
                            case SMParameter.ParameterSource.Space:
                                if (parameter.UseDefaultName) {
                                    parameter.DisplayName = string.Format("{0}: {1} - {2}", prefixInstance, prefixSpace, foundParameter.Definition.Name);
                                }
                                break;
                        }
                        // Exists is only ever set to true, so a parameter found on any earlier
                        // element stays flagged even if later elements lack it.
                        parameter.Exists = true;
                    }

                }
            }
        }
    }
}
