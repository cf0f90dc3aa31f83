/*
 * Collects Revit elements and their categories from the active document and the documents
 * DocumentUtils returns with it. Among ceilings, structural foundations and walls it keeps only
 * ceilings with a compound structure, foundation slabs and basic walls, and it lets every other
 * category through. An ElementGetter is built with the UI application and a flag that chooses
 * instances or types; GetAllCategoriesAndElements then fills the two properties. The static
 * GetAllModelCategoriesFamiliesAndTypes needs no instance, always reads instances, and reduces
 * them to distinct category, family and type entries. Both paths use CheckForValidType and swallow
 * per-document failures.
 */
using GalleTor.ElementUtils;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using System.Collections.Generic;
using Autodesk.Revit.UI;

namespace GalleTor.Revit.Extentions.UValue.Utils
{
    public class ElementGetter
    {
        /// <summary>
        /// Source of the active document, read each time GetAllCategoriesAndElements runs.
        /// </summary>
        UIApplication _uiApp;

        /// <summary>
        /// True collects element instances and false collects element types; only
        /// GetAllCategoriesAndElements reads this flag.
        /// </summary>
        bool _fromModelData;

        /// <summary>
        /// Keyed by category name; when several categories share a name, only the first one met is
        /// kept. Null until the first collection run.
        /// </summary>
        Dictionary<string, Category> _categories;
        /// <summary>
        /// Every element that passed the checks, grouped by document in the order the documents are
        /// returned, with no deduplication. Null until the first collection run.
        /// </summary>
        List<Element> _elements;

        /// <summary>
        /// Gets categories collected from the model.
        /// </summary>
        /// <value>The model categories.</value>
        public Dictionary<string, Category> ModelCategories
        {
            get { return _categories; }
        }

        /// <summary>
        /// Gets the model elements.
        /// </summary>
        /// <value>The model elements.</value>
        public List<Element> ModelElements
        {
            get { return _elements; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ElementGetter"/> class.
        /// </summary>
        /// <param name="uiApp">The current Revit API UI application instance.</param>
        /// <param name="fromModelData">if set to <c>true</c> [from model data].</param>
        public ElementGetter(UIApplication uiApp, bool fromModelData)
        {
            // Only stores the arguments. Nothing is collected until GetAllCategoriesAndElements is
            // called, so both properties return null before then.
            _uiApp = uiApp;
            _fromModelData = fromModelData;
        }

        /// <summary>
        /// Gets all elements categories and all model elements from all documents (including linked documents).
        /// </summary>
        /// <param name="categotyID">The categoty ID. if the value is -1 all categories are collected</param>
        public void GetAllCategoriesAndElements(int categotyID = -1)
        {
            // This call is outside the try, so any exception while getting the documents, such as
            // one caused by having no active UI document, reaches the caller.
            List<Document> documents = DocumentUtils.GetAllDocuments(_uiApp.ActiveUIDocument.Document);
            // Both collections are replaced with new objects on every call. A run that finds no
            // documents leaves them empty, and lists read earlier through the properties keep
            // their old contents.
            _categories = new Dictionary<string, Category>();
            _elements = new List<Element>();
            if (documents != null && documents.Count > 0)
            {
                foreach (Document doc in documents)
                {
                    // An exception inside one document is swallowed and the loop continues with
                    // the next document; elements already added from that document stay in the
                    // results.
                    try
                    {
                        if (doc == null)
                        {
                            continue;
                        }

                        FilteredElementCollector collector = new FilteredElementCollector(doc);

                        // The default -1 means no category filter. Any other value becomes an
                        // ElementId, so passing (int)BuiltInCategory.OST_Walls restricts the run
                        // to walls. OfCategoryId narrows this same collector.
                        if (categotyID != -1)
                        {
                            collector.OfCategoryId(new ElementId(categotyID));
                        }

                        IList<Element> elements = null;

                        // Both branches keep only view-independent elements, which drops elements
                        // owned by a single view. The flag decides whether instances or types are
                        // listed.
                        if (_fromModelData)
                        {
                            elements = collector.WhereElementIsNotElementType().WhereElementIsViewIndependent().ToElements();
                        }
                        else
                        {
                            elements = collector.WhereElementIsElementType().WhereElementIsViewIndependent().ToElements();
                        }

                        foreach (Element elem in elements)
                        {
                            // Elements without a category are skipped, because both the filtering
                            // and the category dictionary need one.
                            if (elem != null && elem.Category != null)
                            {
                                bool ok = true;

                                // check if element is a Ceiling, Structural Foundation or Wall
                                if (elem.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Ceilings ||
                                    elem.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFoundation ||
                                    elem.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Walls
                                    )
                                {
                                    // Only ceilings, structural foundations and walls are checked
                                    // further; other categorised elements pass with ok still true.
                                    // Starting ok as true matters because the ceiling and wall
                                    // branches of CheckForValidType can only clear it.
                                    ok = CheckForValidType(elem, ok);
                                }

                                if (ok)
                                {
                                    // check if category is collected
                                    if (!_categories.ContainsKey(elem.Category.Name))
                                        _categories.Add(elem.Category.Name, elem.Category);
                                    // The element is added even when its category was already
                                    // recorded, so the element list is usually much longer than
                                    // the category dictionary.
                                    _elements.Add(elem);
                                }
                            }
                        }
                    }
                    catch
                    {

                    }
                }

            }
        }

        /// <summary>
        /// Gets all categories, families and types for model elements.
        /// </summary>
        /// <param name="uiApp">The current Revit API UI application instance.</param>
        public static List<ElementCategoryFamilyType> GetAllModelCategoriesFamiliesAndTypes(UIApplication uiApp)
        {
            // As in GetAllCategoriesAndElements, the document lookup is outside every try, so its
            // exceptions reach the caller.
            List<Document> documents = DocumentUtils.GetAllDocuments(uiApp.ActiveUIDocument.Document);
            // This list is never reassigned, so the method returns an empty list rather than null
            // when nothing qualifies.
            List<ElementCategoryFamilyType> elementCategoryFamilyTypes = new List<ElementCategoryFamilyType>();
            if (documents != null && documents.Count > 0)
            {
                foreach (Document doc in documents)
                {
                    if (doc != null)
                    {
                        FilteredElementCollector collector = new FilteredElementCollector(doc);
                        IList<Element> elements = null;
                        try
                        {
                            // Always reads view-independent instances, whatever flag an
                            // ElementGetter instance was built with.
                            elements = collector.WhereElementIsNotElementType().WhereElementIsViewIndependent().ToElements();
                            if (elements != null && elements.Count > 0)
                            {
                                foreach (Element elem in elements)
                                {
                                    if (elem != null && elem.Category != null)
                                    {
                                        bool ok = true;

                                        // check if element is a Ceiling, Structural Foundation or Wall
                                        if (elem.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Ceilings ||
                                            elem.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFoundation ||
                                            elem.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Walls
                                            )
                                        {
                                            ok = CheckForValidType(elem, ok);
                                        }

                                        if (ok)
                                        {
                                            // A failure while reading one element's family data
                                            // skips only that element.
                                            try
                                            {
                                                string elementCategory = elem.Category.Name;
                                                string familyName = string.Empty;
                                                string familyType = string.Empty;
                                                string typeName = string.Empty;

                                                Space space = null;
                                                // The three names start as empty strings and are
                                                // filled through ref arguments. The Space argument
                                                // is needed by the signature, but its result is not
                                                // used here.
                                                ElementInfoUtils.GetFamilyAndTypeInfo(elem, ref familyName, ref familyType, ref typeName, ref space, false);

                                                bool add = true;

                                                if (elementCategoryFamilyTypes != null)
                                                {
                                                    try
                                                    {
                                                        // Duplicates are found by a case-insensitive match
                                                        // on category, family type and family name; typeName
                                                        // is not compared. Two elements that differ only in
                                                        // typeName therefore produce one entry, and the
                                                        // first stays.
                                                        foreach (ElementCategoryFamilyType ecft in elementCategoryFamilyTypes)
                                                        {
                                                            if (ecft.elementCategory.ToLower().Equals(elementCategory.ToLower())
                                                                && ecft.familyType.ToLower().Equals(familyType.ToLower())
                                                                && ecft.familyName.ToLower().Equals(familyName.ToLower()))
                                                            {
                                                                add = false;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                    catch
                                                    {
                                                        // If the comparison throws, for example because a
                                                        // stored name is null and ToLower fails, the element
                                                        // is left out.
                                                        add = false;
                                                    }
                                                }
                                                else
                                                {
                                                    add = false;
                                                }

                                                if (add)
                                                {
                                                    // The constructor takes category, family name and
                                                    // family type in that order; typeName is not passed.
                                                    elementCategoryFamilyTypes.Add(new ElementCategoryFamilyType(elementCategory, familyName, familyType));
                                                }

                                            }
                                            catch
                                            {

                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }

            }

            return elementCategoryFamilyTypes;
        }

        /// <summary>
        /// Checks if element type is valid for uValue calculation.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="ok">if set to <c>true</c> [ok].</param>
        /// <returns></returns>
        public static bool CheckForValidType(Element element, bool ok)
        {
            try
            {
                // GetTypeId returns the element's type id, or -1 when there is none. The
                // foundation and wall branches take -1 to mean that the element passed in is
                // itself a type, which is what GetAllCategoriesAndElements supplies when it
                // collects types.
                ElementId elemTypeId = element.GetTypeId();
                
                // Check for Ceilings
                Element elementType = CollectorUtils.GetElement(element.Document, elemTypeId);
                // A ceiling passes only if its type, or the element itself when the type lookup
                // returns null, is a HostObjAttributes with a compound structure. This branch only
                // ever clears ok, so on success the caller's value decides the result.
                if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Ceilings)
                {
                    if (elementType == null)
                    {
                        elementType = element;
                    }
                    HostObjAttributes hostObjAtt = elementType as HostObjAttributes;
                    if (hostObjAtt != null)
                    {
                        CompoundStructure compound = hostObjAtt.GetCompoundStructure();
                        if (compound == null)
                        {
                            ok = false;
                        }
                    }
                    else
                    {
                        ok = false;
                    }
                }
                else if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFoundation)
                {
                    // Check for foundation slabs
                    FloorType ceilingType = null;
                    // An instance is read through its Floor type and a type through a FloorType
                    // cast. Anything else, such as a footing placed as a family instance, leaves
                    // the type null and fails. Only foundation slab types pass, and this branch
                    // sets ok outright, overriding the value passed in.
                    if(elemTypeId.IntegerValue != -1)
                    {
                        Floor floor = element as Floor;
                        if (floor != null && floor.FloorType != null)
                        {
                            ceilingType = floor.FloorType;
                        }
                    }
                    else
                    {
                        ceilingType = element as FloorType;
                    }
                    if(ceilingType != null)
                    {
                        // get only foundation slabs
                        if (ceilingType.IsFoundationSlab)
                        {
                            ok = true;
                        }
                        else
                        {
                            ok = false;
                        }
                    }
                    else
                    {
                        ok = false;
                    }
                }
                else if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Walls)
                {
                    // Check for Walls
                    WallType ceilingType = null;
                    // A wall needs a WallType of kind Basic, so curtain and stacked walls are
                    // rejected. An instance that is not a Wall, or has no WallType, also fails.
                    if (elemTypeId.IntegerValue != -1)
                    {
                        Wall ceiling = element as Wall;
                        if (ceiling != null && ceiling.WallType != null)
                        {
                            ceilingType = ceiling.WallType;
                        }
                        else
                        {
                            ok = false;
                        }
                    }
                    else
                    {
                        ceilingType = element as WallType;
                    }
                    if (ceilingType == null)
                    {
                        ok = false;
                    }
                    else if (ceilingType.Kind != WallKind.Basic)
                    {
                        ok = false;
                    }
                }

                // Elements of any other category return ok unchanged.
                return ok;
            }
            catch
            {
                // Any exception during the checks rejects the element, whatever ok was.
                return false;
            }
        }
    }
}
