namespace GalleTor.Global
{
    /// <summary>
    /// The groups of element fields that a browser table can hold, by the group names kept in a grouping
    /// file ("Architectural", "Common", "Host", "Mechanical", "Costs", "Assembly").
    /// </summary>
    [System.Flags]
    public enum ElementFieldGroups
    {
        None = 0,
        Architectural = 1,
        Common = 2,
        Host = 4,
        Mechanical = 8,
        Costs = 16,
        Assembly = 32
    }
}
