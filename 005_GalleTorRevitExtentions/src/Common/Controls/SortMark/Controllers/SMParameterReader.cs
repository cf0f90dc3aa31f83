/*
 * Reads one sorting or marking parameter value from a Revit element and returns it as a plain
 * object, or as DBNull through the public wrapper. The reader first picks the element that holds
 * the value: the element itself, its type, family, host, host type or space. It then does one of
 * three things: maps a stored integer through a configured enum of marks, reads a stored or
 * built-in parameter by its storage type with unit conversion and rounding, or computes a
 * predefined value such as position, level, room or sort-curve mark. The element list given to the
 * constructor is kept only for the sort-curve case, which picks curves from the whole set when the
 * config has none yet.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Architecture;

using GalleTor.Revit.Extentions.Common.Controls.SortMark.Config;
using GalleTor.ElementUtils;
using GalleTor.MepUtils;
using GalleTor.ElementExtentions;
using GalleTor.Geometry;
using GalleTor.Revit.UnitUtilities;


namespace GalleTor.Revit.Extentions.Common.Controls.SortMark.Controllers
{
    public class SMParameterReader
    {
        /// <summary>
        /// The full set of elements being processed. It is used only when sort curves have to be
        /// picked, so every element is measured against curves chosen from the same set.
        /// </summary>
        private List<Element> _elements;

        public SMParameterReader(List<Element> elements)
        {
            this._elements = elements;
        }

        /// <summary>
        /// Wraps GetParameterValue so a missing value comes back as DBNull.Value, the null marker
        /// used by ADO.NET data columns, instead of null. SMParameterWriter checks for the same
        /// marker when a value is written back.
        /// </summary>
        public object GetParameterValueAsDBValue(Element element, SMParameter param, SMConfig config, List<Document> linkedDocuments)
        {
            object value;
            value = GetParameterValue(element, param, config, linkedDocuments);
            if (value != null)
                return value;
            else
                return System.DBNull.Value;
        }

        /// <summary>
        /// Resolves the value in two stages: it chooses the source element from param.Source, then
        /// reads or computes the value from param.Type and param.StorageType. A path that cannot
        /// produce a value ends in null, including unmatched sources, missing parameters and
        /// exceptions swallowed in the calculated branch.
        /// </summary>
        private object GetParameterValue(Element element, SMParameter param, SMConfig config, List<Document> linkedDocuments)
        {
            Element valueSource = null;
            switch (param.Source)
            {
                case SMParameter.ParameterSource.Instance:
                    valueSource = element;
                    break;
                case SMParameter.ParameterSource.Type:
                    // The Type source reads from the element's type element, for example the wall
                    // type of a wall, rather than from the instance.
                    valueSource = element.GetObjectTypeAsElement();
                    break;
                case SMParameter.ParameterSource.Family:
                    // The Family source applies only to family instances that have a symbol. Any
                    // other element leaves the source null, so the method returns null.
                    if (element is FamilyInstance)
                    {
                        FamilyInstance familyInstance = element as FamilyInstance;
                        if (familyInstance.Symbol != null)
                            valueSource = familyInstance.Symbol.Family;
                    }
                    break;
                case SMParameter.ParameterSource.Host:
                    // HostElement may be null when the element has no host, which also ends the
                    // lookup with null.
                    ElementInfoCS hostData = ElementInfoCS.GetHostData(element);
                    valueSource = hostData.HostElement;
                    break;
                case SMParameter.ParameterSource.HostType:
                    ElementInfoCS hostTypeData = ElementInfoCS.GetHostData(element);
                    // The host is checked first because its type can only be taken from an
                    // existing host element.
                    if (hostTypeData.HostElement != null)
                        valueSource = hostTypeData.HostElement.GetObjectTypeAsElement();
                    break;
                case SMParameter.ParameterSource.Space:
                    // The Space source uses the space found by ElementInfoCS for this element; an
                    // element outside any space gives null.
                    ElementInfoCS spaceData = new ElementInfoCS(element, true);
                    valueSource = spaceData.Space;
                    break;
            }


            // No source element means no value. This happens when the chosen relation does not
            // exist or the source is not one of the handled cases.
            if (valueSource == null)
                return null;

            // Configurable parameters hold an integer code that is translated into a mark string
            // through the config's enum table. All other parameters are read or computed directly.
            if (config.IsConfigurableParameter(param))
            {
                switch (param.Type)
                {
                    case SMParameter.ParameterType.Parameter:
                    case SMParameter.ParameterType.BuildInParameter:
                        Parameter tempParam = null;
                        switch (param.Type)
                        {
                            case SMParameter.ParameterType.Parameter:
                                tempParam = valueSource.GetParameter(param.InternalName);
                                break;
                            case SMParameter.ParameterType.BuildInParameter:
                                // InternalName must be the name of a BuiltInParameter enum member.
                                // Enum.Parse throws for any other text, and that exception leaves
                                // this method.
                                BuiltInParameter builtInParameter = (BuiltInParameter)System.Enum.Parse(typeof(BuiltInParameter), (string)param.InternalName);
                                tempParam = ParameterUtils.GetParameter(valueSource, builtInParameter);
                                break;
                        }
                        if (tempParam == null)
                            return null;

                        int tempThreadId = 0;
                        // Only integer storage can index the enum, so any other storage type
                        // yields null.
                        switch (param.StorageType)
                        {
                            case SMParameter.ParameterStorageType.Integer:
                                tempThreadId = tempParam.AsInteger();
                                break;
                            default:
                                return null;
                        }

                        // The stored integer is used as the index into the marks of the enum
                        // registered under the parameter's ID. A value of 2 returns Marks[2].
                        SMEnum smEnum = config.Enums[param.ID()];
                        return smEnum.Marks[System.Convert.ToInt32(tempThreadId)];
                }
            }
            else
            {
                // Non-configurable parameters: stored parameters are converted according to their
                // storage type, and calculated ones are computed from the element.
                switch (param.Type)
                {
                    case SMParameter.ParameterType.Parameter:
                    case SMParameter.ParameterType.BuildInParameter:
                        Parameter getParam = null;
                        switch (param.Type)
                        {
                            case SMParameter.ParameterType.Parameter:
                                getParam = valueSource.GetParameter(param.InternalName);
                                break;
                            case SMParameter.ParameterType.BuildInParameter:
                                var builtInParameter = (BuiltInParameter)System.Enum.Parse(typeof(BuiltInParameter), (string)param.InternalName);
                                getParam = ParameterUtils.GetParameter(valueSource, builtInParameter);
                                break;
                        }
                        if (getParam == null)
                            return null;

                        switch (param.StorageType)
                        {
                            case SMParameter.ParameterStorageType.Integer:
                                return getParam.AsInteger();
                            case SMParameter.ParameterStorageType.Double:
                                // Volumes are rounded to 11 decimals and all other doubles to 3. A
                                // length of 2.34567 in display units comes back as 2.346, while
                                // small volumes keep their digits.
                                if (getParam.Definition.ParameterType == ParameterType.Volume)
                                {
                                    // With project rounding, the helper applies the project's unit
                                    // rounding to the parameter. Otherwise the raw API double is
                                    // converted to the parameter's display unit.
                                    if (config.UseProjectUnitRounding)
                                        return System.Math.Round(GalleTor.Revit.UnitUtilities.MyUnit.CovertFromApiWithRounding(getParam, true), 11);
                                    else
                                        return System.Math.Round(GalleTor.Revit.UnitUtilities.MyUnit.CovertFromAPI(getParam.DisplayUnitType, getParam.AsDouble()), 11);
                                }
                                else
                                {
                                    if (config.UseProjectUnitRounding)
                                        return System.Math.Round(GalleTor.Revit.UnitUtilities.MyUnit.CovertFromApiWithRounding(getParam, true), 3);
                                    else
                                        return System.Math.Round(GalleTor.Revit.UnitUtilities.MyUnit.CovertFromAPI(getParam.DisplayUnitType, getParam.AsDouble()), 3);
                                }

                            case SMParameter.ParameterStorageType.String:
                                return getParam.AsString();
                            case SMParameter.ParameterStorageType.ElementId:
                                // ElementId parameters are shown either as the raw integer id or
                                // as the name of the referenced element in the same document. An
                                // id that finds no element gives an empty string, and any other
                                // display type falls through to null.
                                switch (param.DisplayType)
                                {
                                    case SMParameter.ParameterStorageType.Integer:
                                        return getParam.AsElementId().IntegerValue;
                                    case SMParameter.ParameterStorageType.String:
                                        Element tempElement = CollectorUtils.GetElement(element.Document, getParam.AsElementId());
                                        if (tempElement != null)
                                            return tempElement.Name;
                                        else
                                            return "";
                                }
                                break;
                        }
                        break;
                    case SMParameter.ParameterType.Calculated:
                        #region Position X,Y,Z,-X,-Y,-Z
                        // Position parameters use the element's location point, rounded to 5
                        // decimals in API units. The minus variants negate the coordinate, so
                        // ascending order on them runs from the largest coordinate down.
                        if (param == config.PredefinedParameters.ParameterPositionMinusZ ||
                            param == config.PredefinedParameters.ParameterPositionX ||
                            param == config.PredefinedParameters.ParameterPositionMinusX ||
                            param == config.PredefinedParameters.ParameterPositionY ||
                            param == config.PredefinedParameters.ParameterPositionMinusY ||
                            param == config.PredefinedParameters.ParameterPositionZ)
                        {
                            // Elements with neither a point nor a curve location have no position
                            // and return null.
                            var point = GetElementLocationPoint(element);
                            if (point == null)
                                return null;

                            if (param == config.PredefinedParameters.ParameterPositionX)
                                return System.Math.Round(point.X, 5);
                            if (param == config.PredefinedParameters.ParameterPositionMinusX)
                                return System.Math.Round(-point.X, 5);
                            if (param == config.PredefinedParameters.ParameterPositionY)
                                return System.Math.Round(point.Y, 5);
                            if (param == config.PredefinedParameters.ParameterPositionMinusY)
                                return System.Math.Round(-point.Y, 5);
                            if (param == config.PredefinedParameters.ParameterPositionZ)
                                return System.Math.Round(point.Z, 5);
                            if (param == config.PredefinedParameters.ParameterPositionMinusZ)
                                return System.Math.Round(-point.Z, 5);
                        }
                        #endregion
                        #region Curves
                        // Sort-curve marks need curves chosen from the whole element set. Curves
                        // are picked only when the config holds none yet, so later elements are
                        // measured against the same curves.
                        if (param == config.PredefinedParameters.ParameterByModelLines)
                        {
                            var elementList = config.SortCurves;
                            if (elementList == null)
                                config.PickSortCurves(_elements);

                            return config.GetPickSortCurvesDataMark(element);
                        }
                        #endregion
                        #region HostLevel
                        if (param == config.PredefinedParameters.ParameterHostLevel)
                        {
                            // Host level is the level of the host element, read through an
                            // ElementInfoCS built for the host. Elements without a host fall
                            // through to the final null.
                            Element hostElement = ElementInfoCS.GetHostElement(element);
                            if (hostElement != null)
                            {
                                ElementInfoCS hostElementInfo = new ElementInfoCS(hostElement, true);
                                return hostElementInfo.Level;
                            }
                        }
                        #endregion
                        #region LevelData
                        // Exceptions from the level helper are swallowed here and in the branches
                        // below. Control then passes the remaining checks and ends in the final
                        // null.
                        if (param == config.PredefinedParameters.ParameterLevelName)
                        {
                            try
                            {
                                return LevelUtils.GetLevelName(element);
                            }
                            catch (Exception ex) { }
                        }
                        if (param == config.PredefinedParameters.ParameterLevelNumber)
                        {
                            try
                            {
                                string levelString = LevelUtils.GetLevelName(element);
                                if (levelString != null)
                                {
                                    string levelNumber = "";
                                    bool levelNumberStarted = false;
                                    // Scans the level name backwards and collects the last run of
                                    // digits and minus signs. For "Level -02 East" the trailing
                                    // letters are skipped and "-02" is collected; the space before
                                    // it stops the loop, and TryParse gives -2.
                                    for (int i = levelString.Length - 1; i >= 0; i += -1)
                                    {
                                        char c = levelString[i];
                                        if (Char.IsNumber(c) || c == '-')
                                        {
                                            levelNumber = c + levelNumber;
                                            levelNumberStarted = true;
                                        }
                                        else if (levelNumberStarted)
                                        {
                                            break;
                                        }
                                    }
                                    int number = 0;
                                    // A name with no digits, such as "Roof", leaves an empty
                                    // string. That string fails to parse, so the result is null.
                                    if (Int32.TryParse(levelNumber, out number))
                                        return number;
                                    else
                                        return null;
                                }
                            }
                            catch (Exception ex) { }
                        }
                        if (param == config.PredefinedParameters.ParameterElementUniqueId)
                        {
                            try
                            {
                                return element.UniqueId;
                            }
                            catch (Exception ex) { }
                        }
                        if (param == config.PredefinedParameters.ParameterLevelElevation)
                        {
                            try
                            {
                                // The elevation is converted from API length units to the
                                // document's length unit and rounded to 2 decimals.
                                Level level = LevelUtils.GetLevel(element);
                                if (level != null)
                                    return System.Math.Round(MyUnit.CovertFromAPI(level.Document, UnitType.UT_Length, level.Elevation), 2);
                            }
                            catch (Exception ex) { }
                        }
                        #endregion
                        #region RoomData
                        // Room name, number and id try several ways to find a room. The order is:
                        // a space tied to the element, then a room found directly, then the room
                        // of that space, and finally the space's own associated-room parameters.
                        if (param == config.PredefinedParameters.ParameterRoomName ||
                            param == config.PredefinedParameters.ParameterRoomNumber ||
                            param == config.PredefinedParameters.ParameterRoomId)
                        {
                            try
                            {
                                Space space = null;

                                if (element is Space)
                                    space = element as Space;

                                // A family instance's own space replaces any space found earlier.
                                // An exception from the Space property is ignored and leaves the
                                // earlier value.
                                if (element is FamilyInstance)
                                {
                                    FamilyInstance familyInstance = element as FamilyInstance;
                                    try
                                    {
                                        if (familyInstance.Space != null)
                                            space = familyInstance.Space;
                                    }
                                    catch (Exception ex) { }
                                }

                                // Areas with a point location look up the space at that point,
                                // using the element's phase when one is found.
                                if (element is Area && element.Location is LocationPoint)
                                {
                                    Phase phase = PhaseUtils.GetPhase(element);
                                    if (phase != null)
                                        space = element.Document.GetSpaceAtPoint(((LocationPoint)element.Location).Point, phase);
                                    else
                                        space = element.Document.GetSpaceAtPoint(((LocationPoint)element.Location).Point);
                                }

                                // A room found directly, possibly in one of the linked documents,
                                // takes priority over anything derived from the space.
                                Room room = ElementInfoCS.GetRoom(element, linkedDocuments, false);

                                if (room == null && space != null)
                                {
                                    if (space.Room != null)
                                        room = space.Room;
                                    else
                                    {
                                        // When the space has no room, number and name come from
                                        // the space's associated-room parameters. The room id has
                                        // no such fallback and ends as null.
                                        if (param == config.PredefinedParameters.ParameterRoomNumber)
                                        {
                                            Parameter tempParam = space.GetParameter(BuiltInParameter.SPACE_ASSOC_ROOM_NUMBER);
                                            if (tempParam != null)
                                                return tempParam.AsString();
                                        }

                                        if (param == config.PredefinedParameters.ParameterRoomName)
                                        {
                                            Parameter tempParam = space.GetParameter(BuiltInParameter.SPACE_ASSOC_ROOM_NAME);
                                            if (tempParam != null)
                                                return tempParam.AsString();
                                        }
                                    }
                                }

                                if (room != null)
                                {
                                    // The room id is returned as a string, unlike the integer ids
                                    // returned for ElementId parameters.
                                    if (param == config.PredefinedParameters.ParameterRoomId)
                                        return room.Id.IntegerValue.ToString();

                                    if (param == config.PredefinedParameters.ParameterRoomNumber)
                                    {
                                        Parameter tempParam = room.GetParameter(BuiltInParameter.ROOM_NUMBER);
                                        if (tempParam != null)
                                            return tempParam.AsString();
                                    }

                                    if (param == config.PredefinedParameters.ParameterRoomName)
                                    {
                                        Parameter tempParam = room.GetParameter(BuiltInParameter.ROOM_NAME);
                                        if (tempParam != null)
                                            return tempParam.AsString();
                                    }
                                }
                            }
                            catch (Exception ex) { }
                        }
                        #endregion
                        #region PlumbingData

                        // From-room and to-room data apply only to family instances. The room is
                        // taken for the instance's phase, and its number or name parameter is
                        // returned; a missing room gives null.
                        if (param == config.PredefinedParameters.ParameterToRoomName ||
                            param == config.PredefinedParameters.ParameterFromRoomNumber ||
                            param == config.PredefinedParameters.ParameterFromRoomName ||
                            param == config.PredefinedParameters.ParameterToRoomNumber)
                        {
                            try
                            {
                                if (element is FamilyInstance)
                                {
                                    FamilyInstance fittingElement = element as FamilyInstance;
                                    Room room = null;
                                    Phase phase = PhaseUtils.GetPhase(fittingElement);
                                    if (param == config.PredefinedParameters.ParameterFromRoomNumber ||
                                        param == config.PredefinedParameters.ParameterFromRoomName)
                                        room = fittingElement.get_FromRoom(phase);

                                    if (param == config.PredefinedParameters.ParameterToRoomNumber ||
                                        param == config.PredefinedParameters.ParameterToRoomName)
                                        room = fittingElement.get_ToRoom(phase);

                                    if (room != null)
                                    {
                                        if (param == config.PredefinedParameters.ParameterFromRoomNumber ||
                                            param == config.PredefinedParameters.ParameterToRoomNumber)
                                        {
                                            Parameter tempParam = room.GetParameter(BuiltInParameter.ROOM_NUMBER);
                                            if (tempParam != null)
                                                return tempParam.AsString();
                                        }

                                        if (param == config.PredefinedParameters.ParameterFromRoomName ||
                                            param == config.PredefinedParameters.ParameterToRoomName)
                                        {
                                            Parameter tempParam = room.GetParameter(BuiltInParameter.ROOM_NAME);
                                            if (tempParam != null)
                                                return tempParam.AsString();
                                        }
                                    }
                                }
                            }
                            catch (Exception ex) { }
                        }
                        #endregion
                        break;
                }
            }
            // Reached by every case that did not return a value earlier.
            return null;
        }

        /// <summary>
        /// Gives the point of a point-based element, or the end point at index 0 of a line-based
        /// element's curve. Any other location, or no location, gives null.
        /// </summary>
        private static XYZ GetElementLocationPoint(Element element)
        {
            XYZ point = null;
            if (element.Location != null)
            {
                if (element.Location is LocationPoint)
                {
                    LocationPoint locationPoint = (LocationPoint)element.Location;
                    point = locationPoint.Point;
                }
                else if ((element.Location is LocationCurve))
                {
                    LocationCurve locationCurve = (LocationCurve)element.Location;
                    Curve curve = locationCurve.Curve;
                    point = CurveUtils.GetEndPoint(curve, 0);
                }
            }
            return point;
        }
    }
}
