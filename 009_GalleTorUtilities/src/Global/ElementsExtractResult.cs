namespace GalleTor.Global
{
    /// <summary>
    /// How reading the elements of the chosen categories from the model ended.
    /// </summary>
    public enum ElementsExtractResult
    {
        Extracted,
        NoElements,
        Cancelled
    }
}
