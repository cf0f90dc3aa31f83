/*
 * Resolves the Phase an element belongs to, or finds a phase by name. The two GetPhase overloads
 * first try the element's created-phase id. When that is not usable, they fall back through the
 * phase-created, room-phase and view-phase built-in parameters, then a parameter named "Phase".
 * The first source that stores a valid ElementId is fetched from the element's document and cast
 * to Phase. All three methods swallow exceptions and return null when nothing resolves.
 */
using Autodesk.Revit.DB;

namespace GalleTor.ElementUtils
{
    public class PhaseUtils
    {
        public static Phase GetPhase(Element element)
        {
            Phase phase = null;
            try
            {
                if (element != null && element.CreatedPhaseId != ElementId.InvalidElementId)
                    phase = CollectorUtils.GetElement(element.Document, element.CreatedPhaseId) as Phase;
                else
                {
                    ElementId id = ElementId.InvalidElementId;
                    Parameter parameter = ParameterUtils.GetParameter(element, BuiltInParameter.PHASE_CREATED);
                    // Setting parameter to null when it does not hold an ElementId makes the next
                    // check treat this source as absent, so the next source is tried.
                    if (parameter != null && parameter.StorageType == StorageType.ElementId)
                        id = parameter.AsElementId();
                    else
                        parameter = null;
                    // Each fallback runs only while no ElementId-typed parameter with a valid id
                    // has been found. Example: with no PHASE_CREATED parameter but a ROOM_PHASE
                    // holding id 123, this step sets id to 123, and the view-phase and name steps
                    // are skipped.
                    if (parameter == null || id == ElementId.InvalidElementId)
                    {
                        parameter = ParameterUtils.GetParameter(element, BuiltInParameter.ROOM_PHASE);
                        if (parameter != null && parameter.StorageType == StorageType.ElementId)
                            id = parameter.AsElementId();
                        else
                            parameter = null;
                    }
                    if (parameter == null || id == ElementId.InvalidElementId)
                    {
                        parameter = ParameterUtils.GetParameter(element, BuiltInParameter.VIEW_PHASE);
                        if (parameter != null && parameter.StorageType == StorageType.ElementId)
                            id = parameter.AsElementId();
                        else
                            parameter = null;
                    }
                    if (parameter == null || id == ElementId.InvalidElementId)
                    {
                        // The last fallback finds its parameter by the string "Phase" rather than
                        // by a built-in parameter.
                        parameter = ParameterUtils.GetParameter(element, "Phase");
                        if (parameter != null && parameter.StorageType == StorageType.ElementId)
                            id = parameter.AsElementId();
                    }
                    // The storage type is checked again because the name lookup does not clear a
                    // parameter that stores something other than an ElementId. The id must also be
                    // valid before the document lookup runs.
                    if (parameter != null && parameter.StorageType == StorageType.ElementId && id != ElementId.InvalidElementId)
                        phase = CollectorUtils.GetElement(element.Document, id) as Phase;
                }
            }
            catch
            {
            }
            return phase;
        }

        /// <summary>
        /// Because FamilyInstance derives from Element, this overload is picked whenever the
        /// argument's compile-time type is FamilyInstance. It runs the same fallback chain, except
        /// that any non-null CreatedPhaseId goes straight to the lookup.
        /// </summary>
        public static Phase GetPhase(FamilyInstance familyInstance)
        {
            Phase phase = null;
            try
            {
                if (familyInstance != null && familyInstance.CreatedPhaseId != null)
                    phase = CollectorUtils.GetElement(familyInstance.Document, familyInstance.CreatedPhaseId) as Phase;
                else
                {
                    ElementId id = ElementId.InvalidElementId;
                    Parameter parameter = ParameterUtils.GetParameter(familyInstance, BuiltInParameter.PHASE_CREATED);
                    if (parameter != null && parameter.StorageType == StorageType.ElementId)
                        id = parameter.AsElementId();
                    else
                        parameter = null;
                    if (parameter == null || id == ElementId.InvalidElementId)
                    {
                        parameter = ParameterUtils.GetParameter(familyInstance, BuiltInParameter.ROOM_PHASE);
                        if (parameter != null && parameter.StorageType == StorageType.ElementId)
                            id = parameter.AsElementId();
                        else
                            parameter = null;
                    }
                    if (parameter == null || id == ElementId.InvalidElementId)
                    {
                        parameter = ParameterUtils.GetParameter(familyInstance, BuiltInParameter.VIEW_PHASE);
                        if (parameter != null && parameter.StorageType == StorageType.ElementId)
                            id = parameter.AsElementId();
                        else
                            parameter = null;
                    }
                    if (parameter == null || id == ElementId.InvalidElementId)
                        parameter = ParameterUtils.GetParameter(familyInstance, "Phase");
                    if (parameter != null && parameter.StorageType == StorageType.ElementId && id != ElementId.InvalidElementId)
                        phase = CollectorUtils.GetElement(familyInstance.Document, id) as Phase;
                }
            }
            catch
            {
            }
            return phase;
        }

        /// <summary>
        /// Get the phase by its name, or null if no phase has that name
        /// </summary>
        /// <param name="phaseName"></param>
        /// <returns></returns>
        public static Phase GetPhaseByNameFromDoc(string phaseName, Document doc)
        {
            Phase phase = null;
            try
            {
                // Names are compared with ==, so the match is exact and case-sensitive, and the
                // first phase in collection order with that name wins. A null doc throws inside
                // the try, and the method returns null.
                if (doc.Phases != null && doc.Phases.Size > 0)
                {
                    foreach (Phase instance in doc.Phases)
                    {
                        if (instance.Name == phaseName)
                        {
                            phase = instance;
                            break;
                        }
                    }
                }
            }
            catch
            { }
            return phase;
        }

    }
}
