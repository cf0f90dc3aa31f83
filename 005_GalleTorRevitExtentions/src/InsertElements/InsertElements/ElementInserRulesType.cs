namespace GalleTor.Revit.Extentions.InsertElements.InsertElements
{
    /// <summary>
    /// The placement rules that elements can be inserted by (RulesList.xml names them).
    /// </summary>
    public enum ElementInserRulesType
    {
        UnderWindowsPower
    }
}
