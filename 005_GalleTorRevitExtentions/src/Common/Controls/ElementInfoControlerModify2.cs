using System.Collections.Generic;
using System.Linq;
using GalleTor.ElementExtentions;
using GalleTor.Global;
using GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance;
using GalleTor.Revit.Extentions.Utilities;

namespace GalleTor.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// The element browser's working files in the application-data folder: the selected parameters (a list of
    /// ParameterInfo) and the grouping (ElementFilterSelected, whose Groups name the field groups of the table).
    /// A missing file is taken from the library's defaults of the category (DefaultConfiguration), else from
    /// the form's default parameters and the grouping by level.
    /// </summary>
    public class ElementInfoControlerModify2 : BidBrowserControler
    {
        public string groupingFileName;
        public string selectedParametersFileName;
        public string LibraryLocation;
        public List<ParameterInfo> FormDefaultParameters;
        public Modify2.Controllers.DefaultConfigurationControler DefaultConfiguration;

        public ElementInfoControlerModify2(string groupingFile, string selectedParametersFile)
        {
            Init(groupingFile, selectedParametersFile);
        }

        public void Init(string groupingFile, string selectedParametersFile)
        {
            groupingFileName = groupingFile;
            selectedParametersFileName = selectedParametersFile;
        }

        /// <summary>The parameters chosen as columns, from the working file; null when there is none.</summary>
        public List<ParameterInfo> GetSelectedParameters()
        {
            return ApplicationData.DeserializeXml(typeof(List<ParameterInfo>), selectedParametersFileName) as List<ParameterInfo>;
        }

        /// <summary>
        /// The fields to group by (those of the grouping's field groups, Common always among them, and the
        /// selected parameters) and the grouping chosen from them.
        /// </summary>
        public override void GetFilter(out ElementFilter filter, out ElementFilterSelected filterSelected)
        {
            filter = new ElementFilter { SerializationName = groupingFileName };
            Group selectedParametersGroup = new Group { Name = GlobalConstantsBid.GroupingCategory_Selected_Parameters };

            filterSelected = filter.DeserializeSelected();
            if (filterSelected == null && DefaultConfiguration != null)
                DefaultConfiguration.SetDefaultFilterSelected(filter, ref filterSelected);
            if (filterSelected == null)
            {
                filterSelected = new ElementFilterSelected();
                filterSelected.Fields.Add(GlobalConstantsBid.GroupingParameter_Level);
                filterSelected.Groups.Add(GlobalConstantsBid.GroupingCategory_Common);
                filter.SerializeSelected(filterSelected);
            }

            foreach (string groupName in new[] { GlobalConstantsBid.GroupingCategory_Common }.Concat(filterSelected.Groups).Distinct())
            {
                ElementFieldGroups group;
                if (!System.Enum.TryParse(groupName, out group)) continue;
                filter.Groups.Add(new Group { Name = groupName });
                foreach (ParameterInfo field in ElementsToDataTable.GetGroupFields(group))
                    filter.Fields.Add(new Field { Name = field.Name, mlCode = field.mlCode, GroupCollection = new List<string> { groupName } });
            }

            filter.Groups.Add(selectedParametersGroup);
            List<ParameterInfo> selected = GetSelectedParameters();
            if (selected == null && DefaultConfiguration != null)
            {
                DefaultConfiguration.SetDefaultSelectedParameters(selectedParametersGroup, ref filter);
                return;
            }
            if (selected == null)
            {
                selected = FormDefaultParameters ?? new List<ParameterInfo>();
                ApplicationData.SerializeXml(selected, selectedParametersFileName);
            }
            foreach (ParameterInfo pi in selected)
                filter.Fields.Add(new Field { Name = pi.Name, mlCode = pi.mlCode, GroupCollection = new List<string> { selectedParametersGroup.Name } });
        }
    }
}
