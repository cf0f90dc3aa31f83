/*
 * Chooses an elevation position and system for a combined pair from the pairs it is made of. A
 * rectangular sub-pair decides outright; otherwise the most common position and system combination
 * among the sub-pairs is taken. Errors are swallowed without rethrowing.
 */
using System.Collections.Generic;
using System;
using Autodesk.Revit.DB;
using System.Xml.Serialization;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using System.Linq;
using GalleTor.Revit.Extentions.Common.StorageClasses;
using GalleTor.Revit.Extentions.CutOpening.HelperClasses;
using GalleTor.Utilities;

namespace GalleTor.Revit.Extentions.CutOpening.PersistenceData
{
    using Common.Openings;
    using ElementUtils;
    using Interfaces;

    public partial class ElementPair : IPair
    {
        internal static void DefineElevetionCalculationSystemAndTypeBySubPairs(ElementPair elPair, List<ElementPair> openingPairs)
        {
            try
            {
                if (elPair != null && !CollectionUtils.IsNullOrEmptyIList(openingPairs))
                {
                    // The first rectangle in list order wins, even when most other sub-pairs share
                    // a different combination.
                    if (openingPairs.Any(x => x.CurrentElementForm == OpeningShape.Rectangle))
                    {
                        var firstRect = openingPairs.Find(x => x.CurrentElementForm == OpeningShape.Rectangle);
                        elPair.ElevationPosition = firstRect.ElevationPosition;
                        elPair.ElevationSystem = firstRect.ElevationSystem;
                        return;
                    }

                    var groupsBytype = openingPairs.GroupBy(op => new { op.ElevationPosition, op.ElevationSystem });
                    // Groups are ordered by size ascending, so Last is the largest group; OrderBy
                    // is stable, so on a tie the group first seen latest in the list wins.
                    // Example: (A,S1), (B,S2), (A,S1) gives A and S1.
                    var groupBytypeOrdered = groupsBytype.OrderBy(openingsByElevetionCalc => openingsByElevetionCalc.Count());

                    elPair.ElevationPosition = groupBytypeOrdered.Last().Key.ElevationPosition;
                    elPair.ElevationSystem = groupBytypeOrdered.Last().Key.ElevationSystem;
                }
            }
            catch
            {

            }
        }
    }
}
