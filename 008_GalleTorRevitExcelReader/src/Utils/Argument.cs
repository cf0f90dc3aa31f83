namespace GalleTor.Revit.ExcelReader.Utils
{
    /// <summary>
    /// Generic class for argument
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal class Argument<T> : IArgument<T>
    {
        // Value
        private T _value;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="value">Agrument value</param>
        public Argument(T value)
        {
            // Stored as given, null included; nothing else assigns it.
            _value = value;
        }

        /// <summary>
        /// Explicit implementation, so Value is readable only through an IArgument&lt;T&gt;
        /// reference, never directly on Argument&lt;T&gt;.
        /// </summary>
        T IArgument<T>.Value
        {
            get
            {
                return _value;
            }
        }
    }
}
