/*
 * Supplies three Revit selection filters for sprinkler picking. The first accepts sprinkler family
 * instances whose group id or group value differs from its invalid marker. The second accepts
 * generic-model family instances or symbols whose type parameter names them as the sprinkler
 * subcomponent of a virtual grid. The third wraps the second together with
 * HiddenGroupElementSelectionFilter in a LogicalAndSelectionFilter. Exceptions thrown during
 * parameter or group lookups are caught and count as rejection.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

using GalleTor.ElementUtils;
using GalleTor.ElementUtils.SelectionFilter;
using GalleTor.ElementExtentions;
using GalleTor.DebugUtilities;

using System.Windows;
using Autodesk.Revit.DB.Architecture;
using GalleTor.Revit.Extentions.InsertElements.Grouping;
using GalleTor.Revit.Extentions.InsertElements.Sprinklers;
using GalleTor.Revit.Extentions.InsertElements.VirtualGrid;

namespace GalleTor.Revit.Extentions.InsertElements.Sprinklers
{
    public class SprinklerHiddenGroupElementSelectionFilter : ISelectionFilter
    {
        /// <summary>
        /// Accepts a sprinkler-category FamilyInstance if GetGroupID is not "--INVALID--" or,
        /// failing that, GetGroup is not "-INVALID_GROUP-". If GetGroupID throws, GetGroup is never
        /// tried and the element is rejected.
        /// </summary>
        public bool AllowElement(Element element)
        {
            if (element != null)
            {
                if (element.Category == null) { return false; }
                if (element.Category.Id.IntegerValue != (int)BuiltInCategory.OST_Sprinklers) { return false; }
                if (element is FamilyInstance)
                {
                    FamilyInstance fi = element as FamilyInstance;
                    if (fi != null)
                    {
                        try
                        {
                            if (RvtGroup.GetGroupID(fi) != "--INVALID--") { return true; }
                            if (RvtGroup.GetGroup(fi) != "-INVALID_GROUP-") { return true; }
                        }
                        catch
                        {
                        }
                        return false;
                    }
                }
                return false;
            }
            return false;

        }

        /// <summary>
        /// Returning false refuses every reference, so faces, edges or points on an element cannot
        /// be picked through this filter.
        /// </summary>
        public bool AllowReference(Reference refer, XYZ point)
        {
            return false;
        }

    }
    public class SprinklerVirtualGridElementSelectionFilter : ISelectionFilter
    {
        /// <summary>
        /// A generic-model FamilyInstance passes only when GetSubComponents returns null, it has no
        /// super component, and its symbol's subcomponent parameter equals the sprinkler value. A
        /// generic-model FamilySymbol needs only the parameter match. Every other element is
        /// rejected.
        /// </summary>
        public bool AllowElement(Element element)
        {
            if (element != null)
            {
                if (element.Category == null) { return false; }

                if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_GenericModel)
                {
                    if (element is FamilyInstance)
                    {
                        FamilyInstance fi = element as FamilyInstance;

                        List<Element> vgSubComponents = SubComponentsUtils.GetSubComponents(fi);
                        if (fi != null && vgSubComponents == null && fi.SuperComponent == null)
                        {
                            try
                            {
                                // The parameter is read from the instance's type, not the instance
                                // itself, so all instances of one symbol pass or fail together.
                                if (ParameterUtils.GetParameter(fi.Symbol, GlobalParametersVG.VirtualGridSubComponentParameter).AsString() == GlobalParametersVG.VirtualGridSubComponentParameterValueSprinkler) { return true; }
                            }
                            catch
                            {
                            }
                        }
                        return false;
                    }
                    else if (element is FamilySymbol)
                    {
                        FamilySymbol fs = element as FamilySymbol;

                        try
                        {
                            if (ParameterUtils.GetParameter(fs, GlobalParametersVG.VirtualGridSubComponentParameter).AsString() == GlobalParametersVG.VirtualGridSubComponentParameterValueSprinkler) { return true; }
                        }
                        catch
                        {
                        }
                    }
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Refuses every reference, just as the hidden-group filter above does.
        /// </summary>
        public bool AllowReference(Reference refer, XYZ point)
        {
            return false;
        }

    }
    public class SprinklerMarkAndHiddenGroupSelectionFilter : ISelectionFilter
    {
        LogicalAndSelectionFilter filter;
        /// <summary>
        /// Builds the wrapped filter once per instance; both AllowElement and AllowReference
        /// delegate to it, so the result depends on the two listed filters.
        /// </summary>
        public SprinklerMarkAndHiddenGroupSelectionFilter()
        {
            List<ISelectionFilter> filters1 = new List<ISelectionFilter>();
            filters1.Add(new SprinklerVirtualGridElementSelectionFilter());
            filters1.Add(new GalleTor.Revit.Extentions.InsertElements.VirtualGrid.HiddenGroupElementSelectionFilter());
            filter = new LogicalAndSelectionFilter(filters1);

        }
        public bool AllowElement(Element elem)
        {
            return (filter.AllowElement(elem));
        }


        public bool AllowReference(Reference reference, XYZ position)
        {
            return (filter.AllowReference(reference, position));
        }

    }


}
