namespace GalleTor.Utilities
{
    public static class ObjectUtils
    {
        /// <summary>The object as T; null when it is not one.</summary>
        public static T CastAs<T>(this object value) where T : class
        {
            return value as T;
        }
    }
}
