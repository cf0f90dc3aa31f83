using System.Collections.Generic;

namespace GalleTor.Revit.Extentions.BIDGUI.Interfaces
{
    public interface IBimParameter
    {
        /// <summary>
        /// The lowercase names appear to match the keys of a serialized data format, so renaming
        /// them could break mapping.
        /// </summary>
        bool read_only { get; set; }
        bool instance { get; set; }
        string name { get; set; }
        string value_type { get; set; }
        string units { get; set; }
        /// <summary>
        /// What group the parameter belongs to 
        /// </summary>
        string group { get; set; }
        /// <summary>
        /// Category ids, presumably Revit category integer values.
        /// </summary>
        int[] categories { get; set; }
        /// <summary>
        /// Extra configuration for the parameter
        /// </summary>
        Dictionary<string, object> metadata { get; set; }
        /// <summary>
        /// The cache id for the parameter
        /// </summary>
        int? id { get; set; }
        /// <summary>
        /// The reference id for the parameter
        /// </summary>
        string reference_id { get; set; }

    }
    }
