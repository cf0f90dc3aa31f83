/*
 * Turns family instances of a chosen category into pipes or ducts along their geometry, and can
 * delete the source instances. InsertMepCurves drives a run. It asks about deletion, then either
 * prompts for single picks, each in its own transaction, or processes the preselection inside one
 * transaction with a progress bar. For each element the private InsertMepCurve gets
 * InsertElementData from IfcGeometry, and the public one dispatches on category to InsertPipe or
 * InsertDuct. These pick a type by matching type names against the IfcShapeNames lists, create the
 * curve and pass it to ChangeParameters for size and reference level. Transactions come from
 * InitTransaction and are checked with CheckTransaction after commit.
 */
using System;
using System.Windows.Forms;
using Ac;
using Ac.Gui.Forms;
using Ac.Mui;
using GalleTor.DebugUtilities;
using GalleTor.ElementExtentions;
using GalleTor.ElementUtils;
using GalleTor.Geometry;
using GalleTor.MepUtils;
using GalleTor.Revit.Extentions.Common.StorageClasses;
using GalleTor.Revit.Extentions.Utilities;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using GalleTor.Utilities;
using MessageBoxUtilities = GalleTor.Revit.Extentions.Utilities.MessageBoxUtilities;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;
using GalleTor.Revit.Extentions.Resources.ML;

namespace GalleTor.Revit.Extentions.IFC
{
    public class IfcInsertElements
    {
        #region Fields

        /// <summary>
        /// Raw values cast to UnitType, used only as format-option keys in CheckTransaction; if
        /// either lookup throws, the wrong-size message is shown instead of the unit checks.
        /// </summary>
        private const UnitType LengthUnitType = (UnitType) 43;
        private const UnitType SizeUnitType = (UnitType) 16;

        /// <summary>
        /// Both are set once in the constructor and never reassigned, so a later switch of the
        /// active document is not seen by this instance.
        /// </summary>
        private UIApplication _uiApp;
        private Document _document;

        #endregion

        #region Constructors

        public IfcInsertElements(UIApplication uiApp)
        {
            _uiApp = uiApp;
            // Requires an open active document: with no ActiveUIDocument the property access
            // throws out of the constructor.
            _document = uiApp.ActiveUIDocument.Document;
        } // IfcInsertElements(UIApplication uiApp)

        #endregion

        #region Methods

        /// <summary>
        /// Only the pipe and duct curve categories create anything; any other category value
        /// returns false without a message, as do exceptions, which are logged.
        /// </summary>
        public bool InsertMepCurve(InsertElementData insertElementData)
        {
            try
            {
                var succes = false;

                switch ((BuiltInCategory) insertElementData.Category)
                {
                    case BuiltInCategory.OST_PipeCurves:
                        succes = InsertPipe(insertElementData);
                        break;
                    case BuiltInCategory.OST_DuctCurves:
                        succes = InsertDuct(insertElementData);
                        break;
                }

                return succes;
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" InsertMepCurve(InsertElementData insertElementData)  ", ex);
            }

            return false;
        }

        // InsertMepCurve(InsertElementData insertElementData)

        private bool InsertPipe(InsertElementData insertElementData)
        {
            try
            {
                // Null means no pipe type's name maps to the requested shape, so nothing is
                // created and the user gets an error.
                var pipeType = GetPipeType(insertElementData.Shape);

                if (pipeType == null)
                {
                    MessageBoxUtilities.ShowMessage1(ML.GetString(Ifc.message001), MessageBoxIcon.Error, true, false);
                    return false;
                }

                // The level stays invalid when there is no source element or its level lookup
                // returns null; ChangeParameters later sets the reference level from the start
                // elevation either way.
                var levelId = ElementId.InvalidElementId;

                if (insertElementData.CreatedFrom != null)
                {
                    var level = insertElementData.CreatedFrom.GetLevelByElementInfoCS();
                    if (level != null)
                    {
                        levelId = level.Id;
                    }
                }

                var newPipe = MepCurveUtils.NewPipe(pipeType, insertElementData.LocationPoints.Point0,
                    insertElementData.LocationPoints.Point1, levelId, ElementId.InvalidElementId);

                if (newPipe == null)
                {
                    MessageBoxUtilities.ShowMessage1(ML.GetString(Ifc.message002), MessageBoxIcon.Error, true, false);
                    return false;
                }

                var mepCurve = newPipe as MEPCurve;
                // ChangeParameters logs its own exceptions and returns nothing, so the pipe counts
                // as inserted even if its size or level could not be set.
                ChangeParameters(ref mepCurve, insertElementData);

                return true;
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" InsertPipe(InsertElementData insertElementData)  ", ex);
            }

            return false;
        } // InsertPipe(InsertElementData insertElementData)

        private PipeType GetPipeType(Shape shape)
        {
            try
            {
                // Types are scanned in collector order and the first whose name maps to the
                // requested shape wins. A Round request takes the first type named in the
                // PipeTypes or RoundDuct list; a Rectangular request matches only a pipe type
                // named in the RectangularDuct list.
                var elements = CollectorUtils.GetElementTypesOfClass(_document, typeof(PipeType));
                PipeType pipeType = null;

                foreach (Element element in elements)
                {
                    var pipe = element as PipeType;
                    if (pipe != null)
                    {
                        if (GetMEPCurveTypeShape(pipe) == shape)
                        {
                            pipeType = pipe;
                            break;
                        }
                    }
                }

                return pipeType;
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" GetPipeType(Shape shape)  ", ex);
            }

            return null;
        }

        // GetPipeType(Shape shape)

        private bool InsertDuct(InsertElementData insertElementData)
        {
            try
            {
                var ductType = GetDuctType(insertElementData.Shape);

                if (ductType == null)
                {
                    MessageBoxUtilities.ShowMessage1(ML.GetString(Ifc.message003), MessageBoxIcon.Error, true, false);
                    return false;
                }

                // No level is passed here; the duct's reference level is corrected afterward by
                // ChangeParameters from its start elevation.
                var newDuct = _document.Create.NewDuct(insertElementData.LocationPoints.Point0,
                    insertElementData.LocationPoints.Point1, ductType);

                if (newDuct == null)
                {
                    MessageBoxUtilities.ShowMessage1(ML.GetString(Ifc.message004), MessageBoxIcon.Error, true, false);
                    return false;
                }

                var mepCurve = newDuct as MEPCurve;
                ChangeParameters(ref mepCurve, insertElementData);

                return true;
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" InsertDuct(InsertElementData insertElementData)  ", ex);
            }

            return false;
        } // InsertDuct(InsertElementData insertElementData)

        /// <summary>
        /// Writes the section size by shape, then moves the curve to the level found at its start
        /// point's elevation. With refresh true the document is regenerated before, between and
        /// after these steps; both callers use the default false. Oval and Undefined shapes get no
        /// size.
        /// </summary>
        private void ChangeParameters(ref MEPCurve mepCurve, InsertElementData insertElementData, bool refresh = false)
        {
            try
            {
                if (refresh)
                {
                    DocumentRefreshUtils.RegenerateWithRefreshActiveView(_document);
                }

                switch (insertElementData.Shape)
                {
                    case Shape.Rectangular:

                        ParameterUtils.SetParameterValue(mepCurve, BuiltInParameter.RBS_CURVE_HEIGHT_PARAM, insertElementData.Dimention1);
                        ParameterUtils.SetParameterValue(mepCurve, BuiltInParameter.RBS_CURVE_WIDTH_PARAM, insertElementData.Dimention0);

                        break;
                    case Shape.Round:

                        // Both diameter parameters receive Dimention0 so the same branch serves
                        // ducts and pipes.
                        ParameterUtils.SetParameterValue(mepCurve, BuiltInParameter.RBS_CURVE_DIAMETER_PARAM, insertElementData.Dimention0);
                        ParameterUtils.SetParameterValue(mepCurve, BuiltInParameter.RBS_PIPE_DIAMETER_PARAM, insertElementData.Dimention0);

                        break;
                }

                if (refresh)
                {
                    DocumentRefreshUtils.RegenerateWithRefreshActiveView(_document);
                }

                // End point 0 is the first location point, so a sloped curve takes the level of
                // its start, not its end.
                Curve curveDuct = LocationUtils.GetLocationCurveCurve(mepCurve);
                XYZ point1 = CurveUtils.GetEndPoint(curveDuct,0);
                Level levelDuct = LevelUtils.GetLevelByElevation(point1.Z, true, _document, true);

                // Levels are compared by name, not id. If no level is found, reading Name throws
                // and the catch logs it after the sizes were already written.
                if (levelDuct.Name != mepCurve.ReferenceLevel.Name)
                {
                    mepCurve.ReferenceLevel = levelDuct;
                }

                if (refresh)
                {
                    DocumentRefreshUtils.RegenerateWithRefreshActiveView(_document);
                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(
                    " ChangeParameters(ref MEPCurve duct, InsertElementData insertElementData)  ", ex);
            }
        } // ChangeParameters(InsertElementData insertElementData)

        private DuctType GetDuctType(Shape shape)
        {
            try
            {
                var elements = CollectorUtils.GetElementTypesOfClass(_document, typeof(DuctType));
                DuctType ductType = null;

                foreach (Element element in elements)
                {
                    var duct = element as DuctType;
                    if (duct != null)
                    {
                        if (GetMEPCurveTypeShape(duct) == shape)
                        {
                            ductType = duct;
                            break;
                        }
                    }
                }

                return ductType;
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" GetDuctType(Shape shape)  ", ex);
            }

            return null;
        } // GetDuctType(Shape shape)

        /// <summary>
        /// Classifies a curve type by exact, case-sensitive comparison of its type name with the
        /// parsed resource lists, in the order rectangular, round, oval, then pipe names, which
        /// also map to Round. The first list containing the name decides: a name in both RoundDuct
        /// and OvalDuct yields Round. No match gives Undefined. All lists are re-read and re-parsed
        /// on every call, once per type scanned.
        /// </summary>
        private Shape GetMEPCurveTypeShape(MEPCurveType type)
        {
            try
            {
                Shape shape = Shape.Undefined;
                string strParameter = ParameterUtils.GetParameterValueString(type,
                    BuiltInParameter.ALL_MODEL_TYPE_NAME);
                string[] arrayDuct = StringUtils.GetParsedStringData(IfcShapeNames.RectangularDuct);

                foreach (string strDuct in arrayDuct)
                {
                    if (strDuct == strParameter)
                    {
                        return Shape.Rectangular;
                    }
                }

                arrayDuct = StringUtils.GetParsedStringData(IfcShapeNames.RoundDuct);

                foreach (string strDuct in arrayDuct)
                {
                    if (strDuct == strParameter)
                    {
                        return Shape.Round;
                    }
                }

                arrayDuct = StringUtils.GetParsedStringData(IfcShapeNames.OvalDuct);

                foreach (string strDuct in arrayDuct)
                {
                    if (strDuct == strParameter)
                    {
                        return Shape.Oval;
                    }
                }

                var arrayPipe = StringUtils.GetParsedStringData(IfcShapeNames.PipeTypes);

                foreach (string strPipe in arrayPipe)
                {
                    if (strPipe == strParameter)
                    {
                        shape = Shape.Round;
                        break;
                    }
                }

                return shape;
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" GetMEPCurveTypeShape(MEPCurveType type)  ", ex);
            }

            return Shape.Undefined;
        } // GetMEPCurveTypeShape(MEPCurveType type)

        /// <summary>
        /// Returns Cancelled on the Cancel button, a failed insertion, a user abort, a rejected
        /// rolled-back commit or an unexpected exception. The Yes/No answer only decides whether
        /// source instances are deleted after their curve is created.
        /// </summary>
        public Result InsertMepCurves(BuiltInCategory category, string transactionName)
        {
            try
            {
                var deleteSelectedElements = false;

                var buttonPressed = MessageBoxUtilities.ShowTextYesNoCancel(ML.GetString(Ifc.messageDeleteElements));
                if (buttonPressed == DialogResult.Cancel)
                {
                    return Result.Cancelled;
                }

                if (buttonPressed == DialogResult.Yes)
                {
                    deleteSelectedElements = true;
                }

                // Only preselected FamilyInstance elements of the category count; an empty result
                // switches to interactive picking.
                var selectedElements = SelectionUtils.GetElementsSelected(_uiApp, category, typeof(FamilyInstance));

                if (selectedElements.Count == 0)
                {
                    // The loop has no break and leaves only through a return, so the batch code
                    // below runs only for a non-empty preselection. Curves committed on earlier
                    // picks remain even if a later pick cancels.
                    while (true)
                    {
                        var elementTransaction = InitTransaction(transactionName);

                        try
                        {
                            var filter = new IfcFilter(new[] {category}, false);
                            var text = Localization.GetString("globalCaptionSelectElement");
                            var element = SelectionUtils.PromptUserToSelectInModel(_uiApp.ActiveUIDocument, ObjectType.Element, filter, text, true);

                            // A null pick ends the session as success; the transaction opened for
                            // it is rolled back empty.
                            if (element == null)
                            {
                                elementTransaction.RollBack();
                                return Result.Succeeded;
                            }

                            var el = element as FamilyInstance;
                            if (el == null)
                            {
                                elementTransaction.RollBack();
                                continue;
                            }

                            if (!InsertMepCurve(deleteSelectedElements, el, category))
                            {
                                elementTransaction.RollBack();

                                return Result.Cancelled;
                            }

                            elementTransaction.Commit();

                            // Commit may end rolled back during failure processing;
                            // CheckTransaction then decides whether to stop.
                            if (!CheckTransaction(ref elementTransaction))
                            {
                                return Result.Cancelled;
                            }
                        }
                        catch
                        {
                            // An exception rolls back only this pick and the prompt repeats.
                            elementTransaction.RollBack();
                        }
                    }
                }

                // One transaction covers the whole batch, so a failed insertion or a user abort
                // undoes every curve created so far in this run.
                ProgressUtilities.Show(Localization.GetString("globalCaptionProceedingData"));

                var total = selectedElements.Count;
                var processed = 0;

                Progress.ProgressInit(total);
                Progress.ShowCancelButton();

                var transaction = InitTransaction(transactionName);

                try
                {
                    var inserted = 0;
                    foreach (var selectedElement in selectedElements)
                    {
                        // An exception for one element skips only that element; it still counts as
                        // processed.
                        try
                        {
                            processed++;
                            Progress.ProgressNext();
                            Progress.SetComment((processed.ToString() + "  /  " + total.ToString()));

                            // Elements that already contain a curve of the category count as
                            // processed but not inserted, and the abort button is not checked for
                            // them. Example: 5 selected, 2 skipped and 3 created reports 3.
                            if (IfcGeometry.ContainsMepCurve(selectedElement as FamilyInstance, category))
                            {
                                continue;
                            }

                            var result = InsertMepCurve(deleteSelectedElements, selectedElement, category);

                            if (!result)
                            {
                                transaction.RollBack();
                                return Result.Cancelled;
                            }

                            inserted++;

                            // Abort is checked after each successful insertion, so the current
                            // curve is created and then rolled back with the rest.
                            if (Progress.WasTerminatedByUser)
                            {
                                transaction.RollBack();
                                return Result.Cancelled;
                            }
                        }
                        catch
                        {
                            //ignored
                        }
                    }

                    Progress.ProgressMargue();

                    transaction.Commit();

                    // If the commit ended rolled back and CheckTransaction returns false, the run
                    // ends Cancelled without the summary.
                    if (!CheckTransaction(ref transaction))
                    {
                        return Result.Cancelled;
                    }

                    var categoryLabel = Utilities.Utilities.GetLabelFor(_document, category);
                    MessageBoxUtilities.ShowMessage1(Localization.GetString("messageElementsOfCategoryProceeded", inserted.ToString(),categoryLabel), MessageBoxIcon.Information, true, false);
                    return Result.Succeeded;
                }
                catch
                {
                    // The rollback's own failure is ignored, since the transaction may already be
                    // committed; control falls through to Cancelled.
                    try
                    {
                        transaction.RollBack();
                    }
                    catch
                    {
                        //ignored
                    }
                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" InsertMepCurves(BuiltInCategory category)  ", ex, this);
            }

            return Result.Cancelled;
        } // InsertMepCurves(BuiltInCategory category)

        /// <summary>
        /// Failures are routed to IfcInsertElementsFailuresPreprocessor and failure messages are
        /// cleared after a rollback. The caller owns the started transaction and must commit or
        /// roll it back; on exception null is returned.
        /// </summary>
        private Transaction InitTransaction(string transactionName)
        {
            try
            {
                var transaction = new Transaction(_document, transactionName);
                var options = transaction.GetFailureHandlingOptions();
                options.SetFailuresPreprocessor(new IfcInsertElementsFailuresPreprocessor());
                options.SetClearAfterRollback(true);
                transaction.SetFailureHandlingOptions(options);
                transaction.Start();
                return transaction;
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" aaaa  ", ex);
            }
            return null;
        } // InitTransaction()

        private bool CheckTransaction(ref Transaction tr)
        {
            try
            {
                // Any status other than RolledBack returns true at once.
                if (tr.GetStatus() == TransactionStatus.RolledBack)
                {
                    var units = _document.GetUnits();
                    FormatOptions forLength = null;
                    FormatOptions forSize = null;

                    try
                    {
                        forLength = units.GetFormatOptions(LengthUnitType);
                        forSize = units.GetFormatOptions(SizeUnitType);
                    }
                    catch
                    {
                        //ignored
                    }

                    if (forLength == null || forSize == null)
                    {
                        MessageBoxUtilities.ShowMessage1(ML.GetString(Ifc.messageWrongSize), MessageBoxIcon.Error, true, false);
                        return false;
                    }

                    var units1 = _document.DisplayUnitSystem;
                    var result = String.Empty;

                    // Under IMPERIAL each format must display millimeters; under METRIC length
                    // must be fractional or decimal inches and size millimeters or decimal inches.
                    // Each failed check appends its message. Example: METRIC with both in
                    // millimeters appends only message007.
                    switch (units1)
                    {
                        case DisplayUnit.IMPERIAL:
                            if (forLength.DisplayUnits != DisplayUnitType.DUT_MILLIMETERS)
                            {
                                result = result + ML.GetString(Ifc.message005);
                            }
                            if (forSize.DisplayUnits != DisplayUnitType.DUT_MILLIMETERS)
                            {
                                result = result + ML.GetString(Ifc.message006);
                            }
                            break;
                        case DisplayUnit.METRIC:
                            if ((forLength.DisplayUnits != DisplayUnitType.DUT_FRACTIONAL_INCHES)
                                &&
                                (forLength.DisplayUnits != DisplayUnitType.DUT_DECIMAL_INCHES))
                            {
                                result = result + ML.GetString(Ifc.message007);
                            }
                            if ((forSize.DisplayUnits != DisplayUnitType.DUT_MILLIMETERS)
                                &&
                                (forSize.DisplayUnits != DisplayUnitType.DUT_DECIMAL_INCHES))
                            {
                                result = result + ML.GetString(Ifc.message008);
                            }
                            break;
                    }
                    // With no failed check a rolled-back transaction still returns true and the
                    // caller carries on; otherwise the messages get a header and false stops the
                    // caller.
                    if (!String.IsNullOrEmpty(result))
                    {
                        result = ML.GetString(Ifc.message009) + result;
                        MessageBoxUtilities.ShowMessage1(result, MessageBoxIcon.Error, true, false);
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" aaaa  ", ex);
            }
            return false;
        } // CheckTransaction()

        /// <summary>
        /// Missing data or location points give false, which both callers treat as failure and
        /// cancel the run. Deletion happens only after a successful insert, inside the caller's
        /// open transaction, so a rollback restores the instance.
        /// </summary>
        private bool InsertMepCurve(bool deleteSelectedElements, Element el, BuiltInCategory category)
        {
            try
            {
                var result = false;

                var insertElementData = IfcGeometry.GetInsertElementData(el, category, true);
                if (insertElementData != null && insertElementData.LocationPoints != null)
                {
                    result = InsertMepCurve(insertElementData);

                    if (result && deleteSelectedElements)
                    {
                        DocumentUtils.DeleteElement(el);
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" InsertMepCurve(bool deleteSelectedElements, Element el, BuiltInCategory category)  ", ex);
            }
            return false;
        } // InsertMepCurve(bool deleteSelectedElements, Element el, BuiltInCategory category)

        /// <summary>
        /// Edits the rule parameter set in a modal form, starting from ConstantsIfc.ParameterSet or
        /// a document default when none is set. Only OK stores the edited set; the method returns
        /// Cancelled in every case.
        /// </summary>
        public Result Configure(String transactionName)
        {
            var parameterSet = ConstantsIfc.ParameterSet;

            if (parameterSet == null)
            {
                parameterSet = ConstantsIfc.InitDefault(_document);
            }

            var form = new Common.Forms.FormRuleParameters(parameterSet, transactionName, false, _document);
            form.ShowDialog();

            if (form.DialogResult == DialogResult.OK)
            {
                ConstantsIfc.ParameterSet = form.ParameterSet;
            }

            return Result.Cancelled;
        } // Configure()

        #endregion
    } // class IfcInsertElements
}// namespace GalleTor.Revit.Extentions.IFC
