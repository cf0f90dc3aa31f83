/*
 * Prepares shared parameter files and reads the document's parameter bindings, and converts
 * element collections into category sets, id lists and integer ids. A file is created only when
 * absent, and a group is reused when its name exists, so definitions already in the file stay as
 * they are.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using GalleTor.ElementUtils.StorageClasses;

namespace GalleTor.ElementUtils
{
    public static class SharedParameterUtils
    {
        /// <summary>
        /// Makes an empty shared parameter file; an existing file is kept, so its parameters keep
        /// their GUIDs.
        /// </summary>
        public static void CreateNewSharedParametersFile(string fileName)
        {
            if (!File.Exists(fileName))
                File.WriteAllText(fileName, string.Empty);
        }

        public static DefinitionGroup GetOrCreateGroupDefinition(DefinitionFile definitionFile, string groupName)
        {
            // The indexer gives null when no group has that name, so a group is created only then;
            // a second call with the same name returns the existing group.
            return definitionFile.Groups[groupName] ?? definitionFile.Groups.Create(groupName);
        }

        /// <summary>
        /// The document's parameter bindings, each with its definition.
        /// </summary>
        public static List<ParameterBindingInformation> CollectExistingSharedParameterBindigs(Document document)
        {
            var result = new List<ParameterBindingInformation>();
            DefinitionBindingMapIterator iterator = document.ParameterBindings.ForwardIterator();
            while (iterator.MoveNext())
                result.Add(new ParameterBindingInformation(iterator.Current as Binding, iterator.Key));
            return result;
        }
    }

    public static class GeneralUtils
    {
        public static CategorySet ConvertToSet(IEnumerable<Category> categories)
        {
            var set = new CategorySet();
            foreach (Category category in categories)
                set.Insert(category);
            return set;
        }

        public static List<ElementId> ConvertToListOfIds(IEnumerable<Element> elements)
        {
            return elements.Select(e => e.Id).ToList();
        }

        /// <summary>
        /// The elements' ids as numbers.
        /// </summary>
        public static List<int> GetElementIds(IEnumerable<Element> elements)
        {
            return elements.Select(e => e.Id.IntegerValue).ToList();
        }
    }
}
