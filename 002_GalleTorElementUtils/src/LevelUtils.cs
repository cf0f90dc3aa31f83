/*
 * Resolves Revit Level elements and level names in three ways: from an element, by name, or from
 * an elevation or a point's Z. The element path starts with Level(element), which reads
 * Element.LevelId. It then falls back through built-in level parameters and a containing room, and
 * ends with text parameters that carry only a level name. GetLevel turns such a name into a Level
 * by filtering levels on their name parameter. The elevation methods gather the document's Level
 * elements, sort them by ascending Elevation and compare within a fixed tolerance, so ties depend
 * on that order. The class has no fields, so calls share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;
using GalleTor.DebugUtilities;

namespace GalleTor.ElementUtils
{
    /// <summary>
    /// All helpers are static except GetLevelNameByRefLevel, which is an instance member and so
    /// needs a LevelUtils object to call.
    /// </summary>
    public class LevelUtils
    {
        /// <summary>
        /// Return reference Level for the given element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>The level element</returns>
        public static Level Level(Element element)
        {
            Level level = null;

            // A null element, an InvalidElementId, or any exception while reading LevelId or
            // fetching the element all give null.
            try
            {
                if (element != null)
                {
                    ElementId levelId = element.LevelId;
                    if (levelId != ElementId.InvalidElementId)
                    {
                        // The 'as' cast gives null when the id resolves to something other than a
                        // Level.
                        level = CollectorUtils.GetElement(element.Document, levelId) as Level;
                    }
                }
            }
            catch
            {
                level = null;
            }

            return level;
        }
        /// <summary>
        /// The GetLevelByName for the document and name of level.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="name">The name of the level.</param>
        /// <returns></returns>
        public static Level GetLevelByName(Document document, string name)
        {
            // Exceptions while collecting, for example from a null document, are logged through
            // DebugUtils and turn into a null result.
            try
            {
                List<Level> levels = GetLevelsFromDocument(document);
                // Exact, case-sensitive string comparison: 'Level 1' does not match 'level 1'.
                List<Level> filteredLevels = levels.Where(item => item.Name == name).ToList();
                // Only a single match is returned. Zero matches, or two or more levels with the
                // same name, both give null.
                if (filteredLevels.Count == 1)
                {
                    return filteredLevels[0];
                }
            }
            catch (System.Exception ex)
            {
                DebugUtils.WriteLine(" aaaa  ", ex);
            }

            return null;
        }

        /// <summary>
        /// Получить имя доступного уровня для элемента
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public string GetLevelNameByRefLevel(Element element)
        {
            Level level = null;
            // The ref variable is thrown away, so only the name comes back, and skipIfPhaseNull
            // stays false.
            return LevelUtils.GetLevelName(element, ref level, false);
        }
        /// <summary>
        /// Получить имя уровня в котором находится элемент
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static string GetLevelName(Element element, ref Level level, bool skipIfPhaseNull = false)
        {
            string levelName = null;
            // Runs the full fallback chain, which also fills the caller's level variable when a
            // Level element is found.
            LevelUtils.GetLevelAndLevelName(element, ref level, ref levelName, skipIfPhaseNull);
            // A resolved Level's own Name wins. The parsed text name is used only when no element
            // was found, and null is returned when neither was.
            if (level != null)
            {
                return level.Name;
            }
            else if (levelName != null)
            {
                return levelName;
            }

            return null;
        }

        /// <summary>
        /// Получить имя уровня в котором находится элемент
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static string GetLevelName(Element element)
        {
            Level level = null;
            string levelName = null;

            // Uses the shorter chain in GetLevelOrLevelName, which has no room lookup and no
            // truss-only step.
            GetLevelOrLevelName(element, ref level, ref levelName);
            if (level != null)
            {
                return level.Name;
            }
            else if (levelName != null)
            {
                return levelName;
            }

            return null;
        }
        
        /// <summary>
        /// Из BuiltInParameter.ELEM_REFERENCE_LEVEL_HOST   FAMILY_LEVEL_PARAM    INSTANCE_REFERENCE_LEVEL_PARAM
        /// </summary>
        /// <param name="element"></param>
        /// <param name="level"></param>
        /// <param name="levelName"></param>
        private static void GetLevelOrLevelName(Element element, ref Level level, ref string levelName)
        {
            // Both outputs are overwritten first, so values passed in by the caller never survive
            // the call.
            level = LevelUtils.Level(element);
            levelName = null;
            if (level != null)
            {
                return;
            }

            // Each id-valued parameter below is tried in turn. A missing parameter, an unset id,
            // or an id that does not resolve to a Level moves on to the next step. The first Level
            // found ends the search.
            Parameter levelParam = ParameterUtils.GetParameter(element,BuiltInParameter.ELEM_REFERENCE_LEVEL_HOST);
            if (levelParam != null)
            {
                // IntegerValue -1 is the value of ElementId.InvalidElementId, so an unset
                // parameter is skipped without a document lookup.
                if (levelParam.AsElementId().IntegerValue != -1)
                {
                    Element e = CollectorUtils.GetElement(element.Document, levelParam.AsElementId());
                    if (e != null)
                    {
                        if (e is Autodesk.Revit.DB.Level) { level = (Level)e; return; }
                    }
                }
            }

            Parameter familyLevelParameter = ParameterUtils.GetParameter(element, BuiltInParameter.FAMILY_LEVEL_PARAM);
            if (familyLevelParameter != null)
            {
                if (familyLevelParameter.AsElementId().IntegerValue != -1)
                {
                    Element e = CollectorUtils.GetElement(element.Document, familyLevelParameter.AsElementId());
                    if (e != null)
                    {
                        if (e is Autodesk.Revit.DB.Level) { level = (Level)e; return; }

                    }
                }
            }


            // Here INSTANCE_REFERENCE_LEVEL_PARAM is tried before the frame scheduling and wall
            // base steps. GetLevelAndLevelName tries it after the room lookup.
            Parameter instanceLevelParameter = ParameterUtils.GetParameter(element, BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM);
            if (instanceLevelParameter != null)
            {
                if (instanceLevelParameter.AsElementId().IntegerValue != -1)
                {
                    Element e = CollectorUtils.GetElement(element.Document, instanceLevelParameter.AsElementId());
                    if (e != null)
                    {
                        if (e is Autodesk.Revit.DB.Level) { level = (Level)e; return; }

                    }
                }
            }


            // Unlike GetLevelAndLevelName, this frame scheduling level is tried for every element,
            // not only for trusses.
            Parameter frameLevelParameter = ParameterUtils.GetParameter(element, BuiltInParameter.STRUCTURAL_FRAME_SCHEDULING_LEVEL_PARAM);
            if (frameLevelParameter != null)
            {
                if (frameLevelParameter.AsElementId().IntegerValue != -1)
                {
                    Element e = CollectorUtils.GetElement(element.Document, frameLevelParameter.AsElementId());
                    if (e != null)
                    {
                        if (e is Autodesk.Revit.DB.Level) { level = (Level)e; return; }
                    }
                }
            }

            // Last resort, which yields only a name: the text after the final colon, trimmed. For
            // example, 'Walls: Level 2' gives 'Level 2', and text without a colon is used whole.
            // If AsString returns null, Split throws, the empty catch swallows it, and levelName
            // stays null.
            Parameter baseLevelParameter = ParameterUtils.GetParameter(element,BuiltInParameter.WALL_BASE_CONSTRAINT);
            if (baseLevelParameter != null)
            {
                try
                {
                    string[] names = baseLevelParameter.AsString().Split(':');
                    string name = names[names.Length - 1].Trim();
                    levelName = name;
                }
                catch { }
            }
        }

        /// <summary>
        /// Получить уровень в котором находится элемент
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static Level GetLevel(Element element)
        {
            Level level = null;
            string levelName = null;
            // Uses the longer chain, with skipIfPhaseNull at its default of false.
            LevelUtils.GetLevelAndLevelName(element, ref level, ref levelName);
            // A name found only in a text parameter is turned into a Level by querying the
            // document's levels.
            if (level == null && levelName != null)//Если не нашли по имени
            {
                //Фильтр по имени
                ParameterValueProvider pvp = new ParameterValueProvider(new ElementId(BuiltInParameter.DATUM_TEXT));
                FilterStringRuleEvaluator fsr = new FilterStringEquals();
                // The final false makes the DATUM_TEXT comparison case-insensitive, so 'LEVEL 2'
                // would match a level named 'Level 2'.
                FilterRule fRule = new FilterStringRule(pvp, fsr, levelName, false);
                ElementParameterFilter filter = new ElementParameterFilter(fRule);
                FilteredElementCollector collector2 = new FilteredElementCollector(element.Document);
                Level[] levels = (from e in collector2.OfClass(typeof(Level)).WherePasses(filter).ToElements()
                                  let l = e as Level
                                  select l).ToArray();
                // The first match in collector order is taken. If nothing matches, null is
                // returned even though a name was found.
                foreach (Level l in levels)
                {
                    level = l; break;
                }
            }

            return level;

        }

        /// <summary>
        /// Из BuiltInParameter.ELEM_REFERENCE_LEVEL_HOST   FAMILY_LEVEL_PARAM    INSTANCE_REFERENCE_LEVEL_PARAM
        /// </summary>
        /// <param name="element"></param>
        /// <param name="level"></param>
        /// <param name="levelName"></param>
        public static void GetLevelAndLevelName(Element element, ref Level level, ref string levelName, bool skipIfPhaseNull = false)
        {
            // Both outputs are reset first. The order of the steps below sets their priority, and
            // the first step that succeeds returns at once.
            level = LevelUtils.Level(element);
            levelName = null;
            if (level != null)
            {
                return;
            }

            Parameter levelParam =ParameterUtils.GetParameter(element,BuiltInParameter.ELEM_REFERENCE_LEVEL_HOST);
            if (levelParam != null)
            {
                if (levelParam.AsElementId().IntegerValue != -1)
                {
                    Element e = CollectorUtils.GetElement(element.Document, levelParam.AsElementId());
                    if (e != null)
                    {
                        if (e is Autodesk.Revit.DB.Level) { level = e as Level; return; }

                    }
                }
            }

            // Only trusses consult the frame scheduling level parameter, and they do so before the
            // family level parameter.
            if (element is Truss)
            {
                Parameter roofBaseLevelParam = ParameterUtils.GetParameter(element,BuiltInParameter.STRUCTURAL_FRAME_SCHEDULING_LEVEL_PARAM);
                if (roofBaseLevelParam != null)
                {
                    if (roofBaseLevelParam.AsElementId().IntegerValue != -1)
                    {
                        Element e = CollectorUtils.GetElement(element.Document, roofBaseLevelParam.AsElementId());
                        if (e != null)
                        {
                            if (e is Autodesk.Revit.DB.Level) { level = e as Level; return; }

                        }
                    }
                }
            }

            Parameter familyLevelParameter = ParameterUtils.GetParameter(element,BuiltInParameter.FAMILY_LEVEL_PARAM);
            if (familyLevelParameter != null)
            {
                if (familyLevelParameter.AsElementId().IntegerValue != -1)
                {
                    Element e = CollectorUtils.GetElement(element.Document, familyLevelParameter.AsElementId());
                    if (e != null)
                    {
                        if (e is Autodesk.Revit.DB.Level) { level = e as Level; return; }

                    }
                }
            }

            // A room found for the element supplies its level through Level(room), which uses the
            // room's LevelId.
            Room room = SpatialElementUtils.GetRoom(element,true, skipIfPhaseNull);

            if (room != null)
            {
                Level roomLevel =LevelUtils.Level(room);
                // A room without a level does not stop the search, and the remaining parameter
                // steps still run.
                if (roomLevel != null)
                {
                    level = roomLevel;
                    return;
                }
            }


            Parameter instanceLevelParameter = ParameterUtils.GetParameter(element,BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM);
            if (instanceLevelParameter != null)
            {
                if (instanceLevelParameter.AsElementId().IntegerValue != -1)
                {
                    Element e = CollectorUtils.GetElement(element.Document, instanceLevelParameter.AsElementId());
                    if (e != null)
                    {
                        if (e is Autodesk.Revit.DB.Level) { level = e as Level; return; }

                    }
                }
            }

            // From here on only a name can be produced: the text after the last colon, trimmed, so
            // 'Base: Level 3' gives 'Level 3'. An empty string gives an empty, non-null name and
            // still ends the search. A null string makes Split throw, and the empty catch lets the
            // next step run.
            Parameter baseLevelParameter = ParameterUtils.GetParameter(element,BuiltInParameter.WALL_BASE_CONSTRAINT);
            if (baseLevelParameter != null)
            {
                try
                {
                    string[] names = baseLevelParameter.AsString().Split(':');
                    string name = names[names.Length - 1].Trim();
                    levelName = name;
                    return;
                }
                catch
                {
                }
            }



            // Returns right after the assignment even when AsString gives null. The steps below
            // therefore run only when this parameter is missing or reading it throws.
            Parameter refLevelParameter = ParameterUtils.GetParameter(element,BuiltInParameter.FRAME_SCHEDULING_BASE_LEVEL_NAME);
            if (refLevelParameter != null)
            {
                try
                {
                    levelName = refLevelParameter.AsString();
                    return;
                }
                catch
                {
                }
            }

            // Every earlier assignment to level is followed by a return, so level is still null
            // whenever this point is reached.
            if (level == null)
            {
                // This id is accepted only if it resolves to a Level element; otherwise the search
                // goes on to check the element's own category.
                Parameter essParamId = ParameterUtils.GetParameter(element, BuiltInParameter.STRUCTURAL_ELEMENT_AUTODESK_SUBTYPE);
                if (essParamId != null)
                {
                    if (essParamId.AsElementId().IntegerValue != -1)
                    {
                        Element e = CollectorUtils.GetElement(element.Document, essParamId.AsElementId());
                        if (e != null)
                        {
                            if (e is Autodesk.Revit.DB.Level) { level = e as Level; return; }
                        }
                    }
                }
            }

            try
            {
                if (level == null)
                {
                    // An element that is itself a Level comes back as its own level, with its Name
                    // as levelName. A null Category throws, and the catch leaves both outputs
                    // null.
                    if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Levels)
                    {
                        level = element as Level;
                        levelName = element.Name;
                        return;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Вернуть все уровни проекта
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        public static List<Level> GetDocumentLevels(Document document)
        {
            // Unlike GetAllLevels, the result is sorted by ascending Elevation, and any exception
            // turns into null instead of reaching the caller.
            try
            {
                FilteredElementCollector levelsCollector = new FilteredElementCollector(document);
                IList<Element> levels = levelsCollector.OfCategory(BuiltInCategory.OST_Levels).ToElements();
                List<Level> levelsList = new List<Level>();
                foreach (Element e in levels)
                {
                    if (e != null)
                    {
                        Level level = e as Level;
                        if (level != null)
                        {
                            try
                            {
                                levelsList.Add(level);
                            }
                            catch (System.Exception ex)
                            {
                                DebugUtils.WriteLine(" aaaa  ", ex);
                            }
                        }
                    }
                }

                // OrderBy is a stable sort, so levels at the same elevation keep the collector's
                // order.
                levelsList = levelsList.OrderBy(level => level.Elevation).ToList();
                return levelsList;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Вернуть все уровни проекта
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        public static List<Level> GetAllLevels(Document document)
        {
            // Returns levels in collector order, unsorted, and exceptions from the collector reach
            // the caller.
            FilteredElementCollector levelsCollector = new FilteredElementCollector(document);
            IList<Element> levels = levelsCollector.OfCategory(BuiltInCategory.OST_Levels).ToElements();
            List<Level> levelsList = new List<Level>();
            foreach (Element e in levels)
            {
                if (e != null)
                {
                    Level level = e as Level;
                    if (level != null)
                    {
                        try
                        {
                            levelsList.Add(level);
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                }
            }

            return levelsList;
        }

        /// <summary>
        /// Вернуть все уровни проекта
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        public static List<Level> GetLevelsFromDocument(Document document)
        {
            // Sorted by Elevation like GetDocumentLevels, but with no outer catch, so failures
            // propagate instead of giving null. GetLevelByName relies on this list.
            FilteredElementCollector levelsCollector = new FilteredElementCollector(document);
            IList<Element> levels = levelsCollector.OfCategory(BuiltInCategory.OST_Levels).ToElements();
            List<Level> levelsList = new List<Level>();
            foreach (Element e in levels)
            {
                if (e != null)
                {
                    Level level = e as Level;
                    if (level != null)
                    {
                        double d = level.Elevation;
                        try
                        {
                            levelsList.Add(level);
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                }
            }

            levelsList = levelsList.OrderBy(level => level.Elevation).ToList();
            return levelsList;
        }

        /// <summary>
        /// Получить уровень по отметке с учетом округления
        /// </summary>
        /// <param name="elevation"></param>
        /// <param name="lookForNearest"></param>
        /// <param name="document"></param>
        /// <param name="takeBotom"></param>
        /// <returns></returns>
        public static Level GetLevelByElevation(double elevation, bool lookForNearest, Document document, bool takeBotom = false)
        {
            // An unsorted list is fine here because the private overload sorts it. A
            // three-argument call binds to the overload without takeBotom, because C# prefers the
            // candidate that needs no omitted optional parameter.
            List<Level> levelsList = GetAllLevels(document);
            Level level = GetLevelByElevation(elevation, lookForNearest, takeBotom, ref levelsList);
            return level;
        }

        /// <summary>
        /// Получить уровень по отметке с учетом округления
        /// </summary>
        /// <param name="elevation"></param>
        /// <param name="lookForNearest"></param>
        /// <param name="takeBotom"></param>
        /// <param name="levelsList"></param>
        /// <returns></returns>
        private static Level GetLevelByElevation(double elevation, bool lookForNearest, bool takeBotom, ref List<Level> levelsList)
        {
            // Tries three steps in order: a level within 0.001 of the elevation, then the level
            // below if takeBotom is set, then the nearest level if lookForNearest is set. Null
            // comes back when the list is empty, every step misses, or an exception such as a null
            // list occurs.
            Level level = null;

            try
            {
                // Replaces the caller's list with a sorted copy, which the ref parameter hands
                // back.
                levelsList = levelsList.OrderBy(l => l.Elevation).ToList();

                foreach (Level l in levelsList)
                {
                    if (l != null)
                    {
                        double d = Math.Abs(elevation - l.Elevation);
                        // There is no break, so when several levels fall within tolerance the last
                        // one in sorted order, the highest, wins.
                        if (d < 0.001)
                        {
                            level = l;
                        }
                    }
                }

                if (level == null)
                {
                    // Example with levels at 0, 10 and 20 and elevation 15. The nearest pass keeps
                    // 10, because the strict < keeps the first of the tie with 20. The below pass
                    // ends on 10, the last level strictly lower, so 10 is returned. With elevation
                    // -5 no level is lower, so the nearest, 0, is kept. Once this step has seen
                    // any non-null level, level is set, so lookForNearest is never consulted.
                    if (takeBotom)
                    {
                        double min = double.MaxValue;
                        Level prevLevel = null;

                        foreach (Level l in levelsList)
                        {
                            if (l != null)
                            {
                                double d = Math.Abs(elevation - l.Elevation);

                                if (d < min)
                                {
                                    min = d;
                                    level = l;
                                }

                                double e = elevation - l.Elevation;
                                if (e > 0)
                                {
                                    prevLevel = l;
                                }
                            }
                        }
                        if (prevLevel != null)
                        {
                            level = prevLevel;
                        }
                    }
                }
                if (level == null)
                {
                    if (lookForNearest)
                    {
                        double min = double.MaxValue;

                        foreach (Level l in levelsList)
                        {
                            if (l != null)
                            {
                                double d = Math.Abs(elevation - l.Elevation);

                                if (d < min)
                                {
                                    min = d;
                                    level = l;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return level;
        }

        /// <summary>
        /// Получить уровень по названию и отметке
        /// </summary>
        /// <param name="levels"></param>
        /// <param name="elevation"></param>
        /// <param name="desiredLevelName"></param>
        /// <returns></returns>
        public static Level GetLevelByElevation(List<Level> levels, double elevation, string desiredLevelName = "")
        {
            // Works on the caller's list as given, without sorting it. A null list throws, and the
            // catch returns null.
            Level level = null;
            try
            {
                level = null;

                List<Level> filteredByElevationLevels = null;
                foreach (Level l in levels)
                {
                    if (l != null)
                    {
                        double d = Math.Abs(elevation - l.Elevation);
                        // Collects every level within 0.001 of the elevation, keeping the list's
                        // order.
                        if (d < 0.001)
                        {
                            if (filteredByElevationLevels == null)
                            {
                                filteredByElevationLevels = new List<Level>();
                            }
                            filteredByElevationLevels.Add(l);
                        }
                    }
                }

                if (filteredByElevationLevels != null)
                {
                    // One match is returned as is. With several, the first is the default, and a
                    // level whose name equals desiredLevelName exactly (ordinal, case-sensitive)
                    // replaces it. No match gives null whatever the name.
                    if (filteredByElevationLevels.Count == 1)
                    {
                        level = filteredByElevationLevels[0];
                    }
                    else
                    {
                        level = filteredByElevationLevels[0];

                        if (!string.IsNullOrEmpty(desiredLevelName))
                        {
                            foreach (Level l in filteredByElevationLevels)
                            {
                                if (l != null)
                                {
                                    if (l.Name.Equals(desiredLevelName))
                                    {
                                        level = l;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                return level;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Вычислить уровень относительно рассматриваемого 
        /// </summary>
        /// <param name="startLevelElevation">Отметка рассматриваемого уровня</param>
        /// <param name="offset">Отступ от рассматриваемого уровня, если имеем дело с семейством</param>
        /// <param name="document"></param>
        /// <returns></returns>
        public static Level GetNearestLevel(double startLevelElevation, double offset, Document document)
        {
            // Looks for the level above startLevelElevation whose height above it comes closest to
            // offset.
            Level level = null;
            try
            {
                level = null;

                FilteredElementCollector levelsCollector = new FilteredElementCollector(document);
                IList<Element> levels = levelsCollector.OfCategory(BuiltInCategory.OST_Levels).ToElements();
                List<Level> levelsList = new List<Level>();
                foreach (Element e in levels)
                {
                    if (e != null)
                    {
                        Level l = e as Level;
                        if (l != null)
                        {
                            try
                            {
                                levelsList.Add(l);
                            }
                            catch (System.Exception)
                            {
                            }
                        }
                    }
                }

                levelsList = levelsList.OrderBy(l => l.Elevation).ToList();

                // Only levels strictly above the start count. A level at the start elevation is
                // never chosen, and null comes back when no level is higher.
                levelsList = levelsList.Where(l => l.Elevation > startLevelElevation).ToList();

                double min = double.MaxValue;

                if (levelsList != null && levelsList.Count > 0)
                {
                    foreach (Level l in levelsList)
                    {
                        // Example: start 0, levels at 3, 6 and 9, offset 5. The differences are 2,
                        // 1 and 4, so the level at 6 is chosen. On a tie the strict < keeps the
                        // lower level.
                        double d = l.Elevation - startLevelElevation;
                        double d2 = Math.Abs(offset - d);
                        if (d2 < min)
                        {
                            level = l;
                            min = d2;
                        }
                    }
                }
                return level;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Вычислить уровень по отметке
        /// </summary>
        /// <param name="elevation"></param>
        /// <param name="lookForNearest">Если точного совпадения не произошло 
        /// выбираем наиболее близкий уровень</param>
        /// <param name="document"></param>
        /// <returns></returns>
        public static Level GetLevelByElevation(double elevation, bool lookForNearest, Document document)
        {
            // Same logic as the private overload minus the takeBotom step, but this overload
            // collects and sorts the levels itself.
            Level level = null;
            try
            {
                FilteredElementCollector levelsCollector = new FilteredElementCollector(document);
                IList<Element> levels = levelsCollector.OfCategory(BuiltInCategory.OST_Levels).ToElements();
                List<Level> levelsList = new List<Level>();
                foreach (Element e in levels)
                {
                    if (e != null)
                    {
                        Level l = e as Level;
                        if (l != null)
                        {
                            try
                            {
                                levelsList.Add(l);
                            }
                            catch (System.Exception)
                            {
                            }
                        }
                    }
                }

                levelsList = levelsList.OrderBy(l => l.Elevation).ToList();

                level = null;

                foreach (Level l in levelsList)
                {
                    if (l != null)
                    {
                        double d = Math.Abs(elevation - l.Elevation);
                        // There is no break, so the highest level within tolerance wins.
                        if (d < 0.001)
                        {
                            level = l;
                        }
                    }
                }

                if (level == null)
                {
                    if (lookForNearest)
                    {
                        double min = double.MaxValue;

                        foreach (Level l in levelsList)
                        {
                            if (l != null)
                            {
                                double d = Math.Abs(elevation - l.Elevation);

                                // Because the list is ascending, the strict < keeps the lower of
                                // two equally near levels.
                                if (d < min)
                                {
                                    min = d;
                                    level = l;
                                }

                            }
                        }
                    }
                }
                return level;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Вычислить уровень для элемента по его начальной точке
        /// </summary>
        /// <param name="point">Начальная точка элемента</param>
        /// <param name="document"></param>
        /// <returns></returns>
        public static Level GetLevelFromStartPoint(XYZ point, Document document)
        {
            // Returns the level whose band from itself up to the next level contains point.Z, that
            // is the level at or below the point. A null point or any other exception gives null.
            try
            {
                double ptElevation = point.Z;
                Level level = null;

                FilteredElementCollector levelsCollector = new FilteredElementCollector(document);
                IList<Element> levels = levelsCollector.OfCategory(BuiltInCategory.OST_Levels).ToElements();
                List<Level> levelsList = new List<Level>();
                foreach (Element e in levels)
                {
                    if (e != null)
                    {
                        Level l = e as Level;
                        if (l != null)
                        {
                            try
                            {
                                levelsList.Add(l);
                            }
                            catch (System.Exception)
                            {
                            }
                        }
                    }
                }

                // The ascending order makes each lastLevel sit at or below the next l, which the
                // pair walk below depends on.
                levelsList = levelsList.OrderBy(l => l.Elevation).ToList();

                Level lastLevel = null;
                foreach (Level l in levelsList)
                {
                    if (l != null)
                    {
                        if (lastLevel == null)
                        {
                            lastLevel = l;
                        }
                        else
                        {
                            // Example with levels at 0, 3 and 6 and Z = 4. The pair (0, 3) fails
                            // every check and lastLevel moves to 3. The pair (3, 6) contains 4, so
                            // the level at 3 is returned. The band test runs before the tolerance
                            // tests, so a Z just under 3, within 0.0001, still returns the level
                            // at 0.
                            if ((ptElevation >= lastLevel.Elevation) && (ptElevation < l.Elevation))
                            {
                                return lastLevel;
                            }
                            else
                            {
                                // Near-equality with either end returns that level. For example, Z
                                // = 6 fails the band from 3 to 6 but matches the level at 6 here.
                                if (Math.Abs(ptElevation - l.Elevation) < 0.0001)
                                {
                                    return l;
                                }
                                else if (Math.Abs(ptElevation - lastLevel.Elevation) < 0.0001)
                                {
                                    return lastLevel;
                                }

                                lastLevel = l;
                            }
                        }
                    }
                }

                // After the loop lastLevel is the highest level, and a point strictly above it
                // returns it. Otherwise the result is null, for example for a point clearly below
                // the lowest level. With only one level, a point exactly at it also gives null,
                // because no pair test ran.
                if (lastLevel != null)
                {
                    if (ptElevation > lastLevel.Elevation)
                    {
                        return lastLevel;
                    }
                    else
                    {
                        return null;
                    }
                }

                // Reached only when the document has no levels, so the value here is null.
                return lastLevel;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Вернуть тип уровня
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public static LevelType GetLevelType(Level level)
        {
            try
            {
                // The level's type is fetched through GetTypeId. A null level, an element that is
                // not a LevelType, or any exception all give null.
                if (level != null)
                {
                    return CollectorUtils.GetElement(level.Document, level.GetTypeId()) as LevelType;
                }
            }
            catch
            {

            }
            return null;
        }
    }
}
