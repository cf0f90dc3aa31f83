/*
 * Copies elements from one Revit document into another and can pair each original with its copy by
 * name. The copy runs in a transaction on the destination document. A duplicate-type handler keeps
 * the destination's existing types, and a failures preprocessor deletes cannot-copy-duplicates
 * warnings at commit. TransfferBetweenProjects also holds a current document and can open a .rvt
 * file from disk as a source.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;

namespace GalleTor.ElementUtils.CopyUtils
{
    class CopyElementUtils
    {
    }


    public class TransfferBetweenProjects
    {
        /// <summary>
        /// _sourceDoc is assigned only by SetSourceDocument and stays null until a file is opened
        /// there.
        /// </summary>
        Document _currentDoc;
        Document _sourceDoc;
        public TransfferBetweenProjects(Document currentDoc)
        {
            _currentDoc = currentDoc;
        }

        /// <summary>
        /// True when the source document was opened.
        /// </summary>
        public bool SetSourceDocument(string fullPathToRvtFile)
        {
            // The extension check ignores case, so "MODEL.RVT" passes. A missing file or any other
            // extension returns false and leaves _sourceDoc unchanged.
            if (System.IO.File.Exists(fullPathToRvtFile) == true
                 && string.Equals(System.IO.Path.GetExtension(fullPathToRvtFile), ".rvt", StringComparison.OrdinalIgnoreCase))
            {
                // The file is opened through the same Revit application that owns the current
                // document.
                _sourceDoc = _currentDoc.Application.OpenDocumentFile(fullPathToRvtFile);
                return _sourceDoc != null;
            }

            return false;
        }

        public static Dictionary<ElementId, ElementId> DuplicateElementsAcrossDocuments(
            Document fromDocument,
            ICollection<ElementId> elementIds,
            Document toDocument,
            bool findMatchingElements)
        {
            ICollection<ElementId> copiedIds;

            // Copy elements from source to destination document.

            using (Transaction tx = new Transaction(
              toDocument, "Duplicate elements"))
            {
                tx.Start();

                CopyPasteOptions copyPasteOptions = new CopyPasteOptions();
                // The handler is registered before the copy, so type-name clashes during
                // CopyElements resolve to the destination's existing types.
                copyPasteOptions.SetDuplicateTypeNamesHandler(
                  new HideAndAcceptDuplicateTypeNamesHandler());

                copiedIds = ElementTransformUtils.CopyElements(
                  fromDocument, elementIds, toDocument,
                  Transform.Identity, copyPasteOptions);

                FailureHandlingOptions failOpt
                  = tx.GetFailureHandlingOptions();

                // The preprocessor is attached to the commit because failures raised by the copy
                // are processed when the transaction commits.
                failOpt.SetFailuresPreprocessor(
                  new HidePasteDuplicateTypesPreprocessor());

                tx.Commit(failOpt);
            }

            // Map original to copied elements.

            Dictionary<ElementId, ElementId> copiedToOriginalElementMap
              = MapOriginalToCopied(
                fromDocument, elementIds,
                toDocument, findMatchingElements,
                copiedIds);

            return copiedToOriginalElementMap;
        }

        /// <summary>
        /// Copies each id on its own, starting and committing the same Transaction object once per
        /// id. Ids committed earlier stay copied if a later copy throws. The copied ids are
        /// discarded and the method returns null.
        /// </summary>
        public static Dictionary<ElementId, ElementId> DuplicateElementsAcrossDocumentsDBG(
            Document fromDocument,
            ICollection<ElementId> elementIds,
            Document toDocument,
            bool findMatchingElements)
        {
            // Copy elements from source to destination document.

            using (Transaction tx = new Transaction(
              toDocument, "Duplicate elements"))
            {
                foreach(ElementId id in elementIds)
                {
                    tx.Start();

                    CopyPasteOptions copyPasteOptions = new CopyPasteOptions();
                    copyPasteOptions.SetDuplicateTypeNamesHandler(
                      new HideAndAcceptDuplicateTypeNamesHandler());

                    ICollection<ElementId> copiedIds = ElementTransformUtils.CopyElements(
                      fromDocument, new List<ElementId>() { id}, toDocument,
                      Transform.Identity, copyPasteOptions);

                    FailureHandlingOptions failOpt
                      = tx.GetFailureHandlingOptions();

                    failOpt.SetFailuresPreprocessor(
                      new HidePasteDuplicateTypesPreprocessor());

                    tx.Commit(failOpt);
                }

                

               
            }

            return null;
        }

        /// <summary>
        /// Example: originals named A (id 10) and B (id 11), with a single copy named A (id 200),
        /// give {10: 200}. B is dropped because no copy carries its name.
        /// </summary>
        static Dictionary<ElementId, ElementId>
          MapOriginalToCopied(
            Document fromDocument,
            ICollection<ElementId> elementIds,
            Document toDocument,
            bool findMatchingElements,
            ICollection<ElementId> copiedIds)
        {
            Dictionary<ElementId, ElementId>
              copiedToOriginalElementMap
                = new Dictionary<ElementId, ElementId>();

            // Pairing is done by element name. Of elements sharing a name, the last one is paired,
            // and unnamed elements are skipped.
            if (findMatchingElements)
            {
                // Find matching elementsids 
                // and store the original element id as the key

                Dictionary<string, ElementId>
                  nameToOriginalIdMap
                    = new Dictionary<string, ElementId>();

                foreach (ElementId id in elementIds)
                {
                    Element elem = fromDocument.GetElement(id);
                    string name = elem.Name;
                    if (!string.IsNullOrEmpty(name))
                    {
                        nameToOriginalIdMap[name] = id;
                    }
                }

                Dictionary<string, ElementId> nameToCopiedIdMap
                  = new Dictionary<string, ElementId>();

                foreach (ElementId id in copiedIds)
                {
                    Element elem = toDocument.GetElement(id);
                    string name = elem.Name;
                    if (!string.IsNullOrEmpty(name))
                    {
                        nameToCopiedIdMap[name] = id;
                    }
                }

                foreach (string name in nameToOriginalIdMap.Keys)
                {
                    ElementId copiedId;
                    if (nameToCopiedIdMap.TryGetValue(
                      name, out copiedId))
                    {
                        copiedToOriginalElementMap.Add(
                          nameToOriginalIdMap[name], copiedId);
                    }
                }
            }
            return copiedToOriginalElementMap;
        }
    }


    /// <summary>
    /// Runs when the destination transaction commits. Each CannotCopyDuplicates failure is deleted
    /// as a warning, other failures are left alone, and Continue lets the commit proceed.
    /// </summary>
    public class HidePasteDuplicateTypesPreprocessor
    : IFailuresPreprocessor
    {
        public FailureProcessingResult
            PreprocessFailures(FailuresAccessor
                failuresAccessor)
        {
            IList<FailureMessageAccessor>
                failureMessageAccessors
                    = failuresAccessor.GetFailureMessages();

            foreach (FailureMessageAccessor
                failureMessageAccessor
                    in failureMessageAccessors)
            {
                if (failureMessageAccessor.GetFailureDefinitionId()
                    == BuiltInFailures
                        .CopyPasteFailures
                            .CannotCopyDuplicates)
                {
                    failuresAccessor.DeleteWarning(
                        failureMessageAccessor);
                }
            }

            return FailureProcessingResult.Continue;
        }
    }


    /// <summary>
    /// Revit calls this when copied types share names with types already in the destination. The
    /// answer makes the copies reference the existing destination types rather than bring in
    /// duplicates.
    /// </summary>
    public class HideAndAcceptDuplicateTypeNamesHandler
        : IDuplicateTypeNamesHandler
    {
        public DuplicateTypeAction
            OnDuplicateTypeNamesFound(
                DuplicateTypeNamesHandlerArgs args)
        {
            // Always use destination element types.
            return DuplicateTypeAction.UseDestinationTypes;
        }
    }
}
