using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using GalleTor.DebugUtilities;

namespace GalleTor.Revit.Extentions.Common.Controls.Modify2.Controllers
{
    /// <summary>
    /// Creates the browser's assemblies: a host with its hosted elements, named after the host's category, each
    /// new one kept with the name its type is to get.
    /// </summary>
    public class AssemblyCreationController
    {
        /// <summary>
        /// Creates an assembly of the elements (inside the caller's transaction) and keeps it in newAssemblyTypes
        /// with the type name; false when there is nothing to assemble or Revit refuses it.
        /// </summary>
        public bool CreateAssembly(List<ElementId> ids, ElementId categoryId, Document document, string typeName,
            ref int assemblyCount, ref Dictionary<AssemblyInstance, string> newAssemblyTypes)
        {
            List<ElementId> members = ids.Where(id => id != null && id != ElementId.InvalidElementId).Distinct().ToList();
            if (members.Count == 0 || categoryId == null || !AssemblyInstance.IsValidNamingCategory(document, categoryId, members))
                return false;
            try
            {
                AssemblyInstance assembly = AssemblyInstance.Create(document, members, categoryId);
                newAssemblyTypes[assembly] = typeName;
                assemblyCount++;
                return true;
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" CreateAssembly(...) ", ex);
            }
            return false;
        }

        /// <summary>True when the assembly type's name already starts with the text, so it needs no renaming.</summary>
        public static bool IsAssemblyTypeNameStartingWithString(string assemblyTypeName, string text)
        {
            return !string.IsNullOrEmpty(assemblyTypeName) && !string.IsNullOrEmpty(text) && assemblyTypeName.StartsWith(text, StringComparison.Ordinal);
        }
    }
}
