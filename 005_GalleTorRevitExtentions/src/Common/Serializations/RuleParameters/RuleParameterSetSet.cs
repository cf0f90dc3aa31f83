using GalleTor.Revit.Extentions.Utilities;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Data;
using System.Resources;

namespace GalleTor.Revit.Extentions.Common.Serializations.RuleParameters
{
    /// <summary>A named configuration of a tool: its rule parameter sets, kept as XML in the settings folder.</summary>
    public class RuleParameterSetSet
    {
        public string Name;
        public List<RuleParameterSet> RuleParameterSets = new List<RuleParameterSet>();

        public void Serialize(string serializationName)
        {
            ApplicationData.SerializeXml(this, serializationName + "Set");
        }

        /// <summary>The stored configuration, each set with its tables as RuleParameterSet.Deserialize gives them; rpss when none is stored.</summary>
        public static RuleParameterSetSet Deserialize(string serializationName, List<ResourceManager> lrm, DataSet dataTables, Document document, RuleParameterSetSet rpss)
        {
            try
            {
                string fileName = serializationName + "Set";
                if (!System.IO.File.Exists(ApplicationData.GetFileName(fileName, false)))
                    return rpss;
                RuleParameterSetSet set = ApplicationData.DeserializeXml(typeof(RuleParameterSetSet), fileName) as RuleParameterSetSet;
                if (set == null)
                    return rpss;
                foreach (RuleParameterSet rpSet in set.RuleParameterSets)
                    rpSet.SetTables(lrm, dataTables, document);
                return set;
            }
            catch (Exception ex)
            {
                DebugUtilities.DebugUtils.WriteLine(" Deserialize(string serializationName, ...)  ", ex);
            }
            return rpss;
        }
    }
}
