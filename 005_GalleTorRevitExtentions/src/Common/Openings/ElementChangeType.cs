/*
 * Change kinds for elements in opening workflows, followed by ElementChangeTypeResult with the
 * outcomes None, Inserted, Updated and Unjoined. In both enums the members are numbered implicitly
 * from 0 in declaration order, so INVALID and None are the default values. Inserting a member
 * shifts the numeric value of every later one.
 */
namespace GalleTor.Revit.Extentions.Common.Openings
{
    public enum ElementChangeType
    {
        INVALID,
        None,
        Delete,
        Add,
        ChangePosition,
        ChangeDimension,
        NotFound,
        ChangeForm,
        ChangeHost,
        ChangeCutOffset,
        ChangeInsulationThickness,
        Unjoin,
        ChangedType,
        ChangePositionType,
        ChangePositionSize,
        Deleted,
        NotConnected,
        InvalidChangeType,
        NotFoundStructuralHost,
        NotFoundInReadFile,
        DeletedLinkedWindow,
        DeletedLinkedFileInstance,
        ChangedConnectedElements,
        New,
        CreateElement,
        UpdateElement,
        DeleteElement,
        NoChangeElement,
        OrdinaryWall,
        OrdinaryRoof,
        OrdinaryFloor,
        ChangeHostPosition
    }

    public enum ElementChangeTypeResult
    {
        None,
        Inserted,
        Updated,
        Unjoined
    }
}
