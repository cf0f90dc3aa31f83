/*
 * Holds three strings (a name, a separator and a suffix) as a plain settings object with
 * read-write properties and no logic of its own.
 */
namespace GalleTor.Revit.Extentions.Forms
{
    public class NewTypeNaming
    {
        private string _name;

        private string _separator;

        private string _suffix;

        /// <summary>
        /// Leaves all three fields null until the properties are set; the three-argument
        /// constructor fills them in one step.
        /// </summary>
        public NewTypeNaming()
        {
        }

        public NewTypeNaming(string name, string separator, string suffix)
        {
            _name = name;
            _separator = separator;
            _suffix = suffix;
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public string Separator
        {
            get
            {
                return _separator;
            }
            set
            {
                _separator = value;
            }
        }

        public string Suffix
        {
            get
            {
                return _suffix;
            }
            set
            {
                _suffix = value;
            }
        }
    }
}
