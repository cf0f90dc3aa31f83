namespace GalleTor.Revit.Extentions.Common.FormSettings
{
    /// <summary>The dictionary that XmlSerializer can write and read (Sort &amp; Mark's), under the name the settings use.</summary>
    public class SerializableDictionary<TKey, TValue> : Controls.SortMark.HellperClasses.SerializableDictionary<TKey, TValue>
    {
    }
}
