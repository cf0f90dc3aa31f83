namespace GalleTor.Revit.ExcelReader.Utils
{
    /// <summary>
    /// Read-only access to an argument's value
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal interface IArgument<T>
    {
        T Value { get; }
    }
}
