using System.Collections.Generic;

namespace GalleTor.ElementExtentions
{
    /// <summary>
    /// Named values attached to an element's info by the tool that lists it; a name not set gives null.
    /// </summary>
    public class AdditionalProperties
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public object GetValue(string name)
        {
            object value;
            return _values.TryGetValue(name, out value) ? value : null;
        }

        public void SetValue(string name, object value)
        {
            _values[name] = value;
        }
    }
}
