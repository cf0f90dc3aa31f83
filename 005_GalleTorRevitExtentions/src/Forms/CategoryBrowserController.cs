using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Ac.Mui;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using GalleTor.ElementUtils;
using GalleTor.Revit.Extentions.Common;
using GalleTor.Revit.Extentions.Common.Controls.RoomData.HellperClasses;
using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.Forms
{
    /// <summary>
    /// Replaces the elements given to Initialize by the type picked in CategoryBrowserForm. With the old dimensions
    /// kept, each element takes a type of the picked family with its own width and height, found or made (named by
    /// TypeNaming, or after the picked type's name). Works in the caller's transaction, or in one of its own when
    /// none is open.
    /// </summary>
    public class CategoryBrowserController
    {
        private UIApplication _uiApp;
        private ElementId _targetCategoryId;
        private List<int> _elementIds;
        private Form _owner;
        private bool _keepOldDimensions;

        /// <summary>The name parts of the types made for kept dimensions; an empty Name names them after the picked type.</summary>
        public NewTypeNaming TypeNaming = new NewTypeNaming("", " ", "");

        /// <summary>
        /// The text before and after the "WIDTHxHEIGHT" sizes of a type name: "HEA 200x300 mm" gives "HEA " and
        /// " mm". A name without sizes gives two empty texts.
        /// </summary>
        public static void GetPreAndPost(string typeName, out string preCode, out string postCode)
        {
            Match sizes = Regex.Match(typeName ?? "", @"\d+(?:[.,]\d+)?\s*[xX×]\s*\d+(?:[.,]\d+)?");
            preCode = sizes.Success ? typeName.Substring(0, sizes.Index) : "";
            postCode = sizes.Success ? typeName.Substring(sizes.Index + sizes.Length) : "";
        }

        /// <summary>The elements to replace, of the target category's kind; owner is the window of the messages.</summary>
        public void Initialize(UIApplication uiApp, ElementId targetCategoryId, List<int> elementIds, Form owner)
        {
            _uiApp = uiApp;
            _targetCategoryId = targetCategoryId;
            _elementIds = elementIds ?? new List<int>();
            _owner = owner;
        }

        public void cbKeepOldDimensionsCheckedChanged(object sender, EventArgs e)
        {
            _keepOldDimensions = ((CheckBox)sender).Checked;
        }

        public bool replaceWithDoorCall(ElementId typeId)
        {
            return Replace(typeId, ReplaceType);
        }

        public bool replaceWithWindowCall(ElementId typeId)
        {
            return Replace(typeId, ReplaceType);
        }

        public bool replaceWithSkylightCall(ElementId typeId)
        {
            return Replace(typeId, ReplaceType);
        }

        /// <summary>
        /// Each curtain wall that lies in a basic wall gives way to an instance of the type in that wall, at the
        /// middle of its base line, as wide as it is long and as high as it is (with the old dimensions kept).
        /// </summary>
        public bool replaceCurtainWallWithWindowCall(ElementId typeId)
        {
            return Replace(typeId, ReplaceCurtainWall);
        }

        private Document Document
        {
            get { return _uiApp.ActiveUIDocument.Document; }
        }

        // True when an element was replaced; otherwise says so and changes nothing.
        private bool Replace(ElementId typeId, Func<FamilySymbol, Element, bool> replace)
        {
            FamilySymbol symbol = Document.GetElement(typeId) as FamilySymbol;
            if (symbol == null || symbol.Category == null || symbol.Category.Id != _targetCategoryId)
            {
                return false;
            }
            Transaction transaction = null;
            if (!Document.IsModifiable)
            {
                transaction = new Transaction(Document, Localization.GetString("menuItemReplaceElement"));
                transaction.Start();
            }
            bool replaced = false;
            try
            {
                if (!symbol.IsActive)
                {
                    symbol.Activate();
                }
                foreach (int id in _elementIds)
                {
                    Element element = Document.GetElement(new ElementId(id));
                    if (element != null)
                    {
                        replaced |= replace(symbol, element);
                    }
                }
            }
            catch (Exception e)
            {
                GalleTor.DebugUtilities.DebugUtils.WriteLine(" CategoryBrowserController.Replace ", e);
                replaced = false;
            }
            if (transaction != null)
            {
                if (replaced)
                {
                    transaction.Commit();
                }
                else
                {
                    transaction.RollBack();
                }
            }
            if (!replaced)
            {
                MessageBox.Show(_owner, Localization.GetString("messageNoElementReplaced", "No element could be replaced by this type."),
                    ConfigAppDomain.GetComponentDisplayName(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            return replaced;
        }

        private bool ReplaceType(FamilySymbol symbol, Element element)
        {
            FamilyInstance instance = element as FamilyInstance;
            if (instance == null)
            {
                return false;
            }
            if (_keepOldDimensions)
            {
                double width = 0;
                double height = 0;
                RoomWalls.GetWidthAndHeight(instance, ref width, ref height);
                symbol = GetOrCreateSymbol(symbol, width, height);
            }
            if (instance.Symbol.Id == symbol.Id || !instance.IsValidType(symbol.Id))
            {
                return false;
            }
            instance.ChangeTypeId(symbol.Id);
            return true;
        }

        private bool ReplaceCurtainWall(FamilySymbol symbol, Element element)
        {
            Wall curtainWall = element as Wall;
            Curve curve = (curtainWall?.Location as LocationCurve)?.Curve;
            if (curve == null || curtainWall.WallType == null || curtainWall.WallType.Kind != WallKind.Curtain)
            {
                return false;
            }
            XYZ middle = curve.Evaluate(0.5, true);
            Wall host = new FilteredElementCollector(Document).OfClass(typeof(Wall)).Cast<Wall>().FirstOrDefault(w => w.Id != curtainWall.Id
                && w.WallType != null && w.WallType.Kind == WallKind.Basic && w.Location is LocationCurve hostLine
                && hostLine.Curve.Project(new XYZ(middle.X, middle.Y, hostLine.Curve.GetEndPoint(0).Z))?.Distance <= w.Width / 2 + 1e-6);
            if (host == null)
            {
                return false;
            }
            if (_keepOldDimensions)
            {
                symbol = GetOrCreateSymbol(symbol, curve.Length, curtainWall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM)?.AsDouble() ?? 0);
            }
            Level level = Document.GetElement(curtainWall.LevelId) as Level;
            if (level != null)
            {
                Document.Create.NewFamilyInstance(middle, symbol, host, level, StructuralType.NonStructural);
            }
            else
            {
                Document.Create.NewFamilyInstance(middle, symbol, host, StructuralType.NonStructural);
            }
            Document.Delete(curtainWall.Id);
            return true;
        }

        // A type of the symbol's family of this width and height, made from the symbol when there is none.
        private FamilySymbol GetOrCreateSymbol(FamilySymbol symbol, double width, double height)
        {
            if (!(width > 0) || !(height > 0))
            {
                return symbol;
            }
            foreach (FamilySymbol candidate in ElementInfoUtils.Symbols(symbol.Family))
            {
                double w = candidate.LookupParameter("Width")?.AsDouble() ?? 0;
                double h = candidate.LookupParameter("Height")?.AsDouble() ?? 0;
                if (Math.Abs(w - width) < 1e-6 && Math.Abs(h - height) < 1e-6)
                {
                    return candidate;
                }
            }
            FamilySymbol created = symbol.Duplicate(GetFreeTypeName(symbol, width, height)) as FamilySymbol;
            created.LookupParameter("Width")?.Set(width);
            created.LookupParameter("Height")?.Set(height);
            return created;
        }

        // "WIDTHxHEIGHT" in the document's length units between the naming's name and suffix, or between the text
        // around the sizes of the symbol's name; numbered when the family has it.
        private string GetFreeTypeName(FamilySymbol symbol, double width, double height)
        {
            DisplayUnitType units = Document.GetUnits().GetFormatOptions(UnitType.UT_Length).DisplayUnits;
            string sizes = Math.Round(UnitUtils.ConvertFromInternalUnits(width, units), 2).ToString(System.Globalization.CultureInfo.InvariantCulture)
                + "x" + Math.Round(UnitUtils.ConvertFromInternalUnits(height, units), 2).ToString(System.Globalization.CultureInfo.InvariantCulture);
            string name;
            if (TypeNaming != null && !string.IsNullOrWhiteSpace(TypeNaming.Name))
            {
                name = TypeNaming.Name + TypeNaming.Separator + sizes + TypeNaming.Suffix;
            }
            else
            {
                string preCode;
                string postCode;
                GetPreAndPost(symbol.Name, out preCode, out postCode);
                name = preCode + sizes + postCode;
            }
            string free = name;
            for (int i = 1; !FamilySymbolUtilities.IsFamilyTypeNameValid(free, symbol.Family); i++)
            {
                free = name + " " + i;
            }
            return free;
        }
    }
}
