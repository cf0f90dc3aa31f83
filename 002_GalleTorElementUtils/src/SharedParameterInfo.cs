using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;

namespace GalleTor.ElementUtils
{
    /// <summary>
    /// A parameter definition bound in the document, with the categories it is bound to.
    /// </summary>
    public class SharedParameterInfo
    {
        public bool isInstance;
        public Definition ParameterDefinition;
        public List<Category> Categories;

        /// <summary>
        /// The document's bound parameters; with sharedOnly, only those from a shared parameter file.
        /// </summary>
        public static List<SharedParameterInfo> GetSharedParameterInfoDefinitions(Document document, bool sharedOnly)
        {
            List<SharedParameterInfo> result = new List<SharedParameterInfo>();
            DefinitionBindingMapIterator iterator = document.ParameterBindings.ForwardIterator();
            while (iterator.MoveNext())
            {
                ElementBinding binding = iterator.Current as ElementBinding;
                if (binding == null || (sharedOnly && !(iterator.Key is ExternalDefinition)))
                    continue;
                result.Add(new SharedParameterInfo
                {
                    isInstance = binding is InstanceBinding,
                    ParameterDefinition = iterator.Key,
                    Categories = binding.Categories.Cast<Category>().ToList()
                });
            }
            return result;
        }
    }
}
