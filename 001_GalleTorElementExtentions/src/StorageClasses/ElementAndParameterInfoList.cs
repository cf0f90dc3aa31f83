using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace GalleTor.ElementExtentions.StorageClasses
{
    /// <summary>
    /// An element with the parameters read from it (its instance and type parameters), each with the model's
    /// parameter in P. A parameter is found by its name; StorageType.None takes any storage type.
    /// </summary>
    public class ElementAndParameterInfoList
    {
        public ElementAndParameterInfoList(Element element, List<ParameterInfo> parameterInfoList)
        {
            Element = element;
            ParameterInfoList = parameterInfoList;
        }

        public Element Element { get; set; }
        public List<ParameterInfo> ParameterInfoList { get; set; }

        public ParameterInfo GetParameterFromList(string parameterName, StorageType storageType = StorageType.None)
        {
            return ParameterInfoList?.FirstOrDefault(p => p.Name == parameterName && (storageType == StorageType.None || p.StorageType == storageType));
        }

        /// <summary>The parameter of the first element that has it.</summary>
        public static ParameterInfo GetParameterFromList(List<ElementAndParameterInfoList> list, string parameterName, StorageType storageType)
        {
            return list.Select(e => e.GetParameterFromList(parameterName, storageType)).FirstOrDefault(p => p != null);
        }

        /// <summary>True when an element has the parameter as an element id.</summary>
        public static bool CheckIfListContainsElementIdParameterStorageType(List<ElementAndParameterInfoList> list, string parameterName)
        {
            return GetParameterFromList(list, parameterName, StorageType.ElementId) != null;
        }

        /// <summary>True when an element has the parameter as a material.</summary>
        public static bool CheckIfListContainsMaterialTypeParameter(List<ElementAndParameterInfoList> list, string parameterName)
        {
            return list.Any(e => e.GetParameterFromList(parameterName, StorageType.ElementId)?.ParameterType == ParameterType.Material);
        }

        /// <summary>True when an element has the parameter as a family type.</summary>
        public static bool CheckIfListContainsFamilyTypeParameterType(List<ElementAndParameterInfoList> list, string parameterName)
        {
            return list.Any(e => e.GetParameterFromList(parameterName, StorageType.ElementId)?.ParameterType == ParameterType.FamilyType);
        }
    }
}
