using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.Common.Controls.SortGrids
{
    /// <summary>
    /// Renames straight grids in order: the grids of one direction are named one after another across that
    /// direction, left to right and bottom to top (or the reverse). The caller owns the transaction.
    /// </summary>
    public static class SortGrids
    {
        /// <summary>
        /// symbolType gives the kind of names of every direction; null keeps for each direction the kind
        /// most of its names have (numbers where they have none). Directions of one kind continue one
        /// sequence, so every name stays unique.
        /// </summary>
        public static void Sort(Document document, bool ascending, SymbolType? symbolType, List<Element> elements)
        {
            List<Grid> grids = elements.OfType<Grid>().Where(x => x.Document == document && x.Curve is Line).ToList();
            if (grids.Count == 0)
                return;

            // Each direction is kept once, whichever way its grids were drawn.
            List<KeyValuePair<XYZ, List<Grid>>> directions = new List<KeyValuePair<XYZ, List<Grid>>>();
            foreach (Grid grid in grids)
            {
                XYZ direction = ((Line)grid.Curve).Direction;
                KeyValuePair<XYZ, List<Grid>> group = directions.FirstOrDefault(x => x.Key.CrossProduct(direction).GetLength() < 1e-6);
                if (group.Value == null)
                {
                    group = new KeyValuePair<XYZ, List<Grid>>(direction, new List<Grid>());
                    directions.Add(group);
                }
                group.Value.Add(grid);
            }

            Dictionary<SymbolType, int> lastNumbers = new Dictionary<SymbolType, int>();
            Dictionary<Grid, string> names = new Dictionary<Grid, string>();
            foreach (KeyValuePair<XYZ, List<Grid>> group in directions)
            {
                // Across the direction, pointing to +X (or +Y for grids along X).
                XYZ across = new XYZ(-group.Key.Y, group.Key.X, 0).Normalize();
                if (across.X < -1e-9 || (Math.Abs(across.X) <= 1e-9 && across.Y < 0))
                    across = across.Negate();

                List<Grid> ordered = group.Value.OrderBy(x => across.DotProduct(x.Curve.GetEndPoint(0))).ToList();
                if (!ascending)
                    ordered.Reverse();

                SymbolType kind = symbolType ?? GetSymbolType(group.Value);
                if (kind == SymbolType.Undefined)
                    kind = SymbolType.Numeric;
                int number;
                lastNumbers.TryGetValue(kind, out number);
                foreach (Grid grid in ordered)
                {
                    number++;
                    names[grid] = GetSymbol(kind, number);
                }
                lastNumbers[kind] = number;
            }

            // Revit refuses a name another grid has, so every grid is first given a free temporary name.
            HashSet<string> usedNames = new HashSet<string>(new FilteredElementCollector(document).OfClass(typeof(Grid)).Select(x => x.Name));
            foreach (Grid grid in names.Keys)
            {
                string temporaryName = "~" + grid.Id.IntegerValue;
                while (usedNames.Contains(temporaryName))
                    temporaryName = "~" + temporaryName;
                usedNames.Add(temporaryName);
                grid.Name = temporaryName;
            }
            foreach (KeyValuePair<Grid, string> name in names)
            {
                name.Key.Name = name.Value;
            }
        }

        /// <summary>
        /// The kind most of the grids' names have; Undefined where none has one.
        /// </summary>
        private static SymbolType GetSymbolType(List<Grid> grids)
        {
            return grids.Select(x => GetSymbolType(x.Name))
                .Where(x => x != SymbolType.Undefined)
                .GroupBy(x => x)
                .OrderByDescending(x => x.Count())
                .Select(x => x.Key)
                .FirstOrDefault();
        }

        /// <summary>
        /// "12" is Numeric, "ab" Lower, "AB" Upper; anything else is Undefined.
        /// </summary>
        private static SymbolType GetSymbolType(string name)
        {
            if (string.IsNullOrEmpty(name))
                return SymbolType.Undefined;
            if (name.All(char.IsDigit))
                return SymbolType.Numeric;
            if (name.All(x => x >= 'a' && x <= 'z'))
                return SymbolType.Lower;
            if (name.All(x => x >= 'A' && x <= 'Z'))
                return SymbolType.Upper;
            return SymbolType.Undefined;
        }

        /// <summary>
        /// 1, 2, 3 … or A … Z, AA, AB … (lower-case for Lower).
        /// </summary>
        private static string GetSymbol(SymbolType kind, int number)
        {
            if (kind == SymbolType.Numeric)
                return number.ToString();

            string letters = "";
            for (int n = number; n > 0; n = (n - 1) / 26)
                letters = (char)('A' + (n - 1) % 26) + letters;
            return kind == SymbolType.Lower ? letters.ToLowerInvariant() : letters;
        }
    }
}
