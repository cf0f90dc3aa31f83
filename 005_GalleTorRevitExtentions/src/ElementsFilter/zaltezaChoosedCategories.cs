/*
 * Holds a chosen set of Revit categories together with the field lists used to group and filter
 * them, and saves or reads that set as XML. Instances come from init, which deserializes a file,
 * or from DefaultValue. The Add methods extend an instance and recreate a list that has become
 * null. The grouping fields drive both the sort string for a data view and the row filter built
 * for a clicked grid cell, whose column name supplies the final Name condition. Clone copies the
 * four lists but not their items.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Autodesk.Revit.DB;
using GalleTor.Revit.Extentions.Utilities;
using System.Windows.Forms;

namespace GalleTor.Revit.Extentions.ElementsFilter
{
   public class zaltezaChoosedCategories : System.ICloneable
     {
        /// <summary>
        /// Reads from the fixed GlobalConstants.File_ChosedCats path.
        /// </summary>
        public static zaltezaChoosedCategories init()
        {
            string fil = GlobalConstants.File_ChosedCats;
            return init(fil);
        }
        /// <summary>
        /// Any exception while deserializing yields null instead of propagating. The as cast also
        /// yields null when the file holds another type, so callers must check for null.
        /// </summary>
        public static zaltezaChoosedCategories init(string fileName)
        {
            zaltezaChoosedCategories zaltezaFilter = new zaltezaChoosedCategories();
            try
            {
                zaltezaFilter = GalleTor.Revit.Extentions.Utilities.ApplicationData.DeserializeXml(zaltezaFilter.GetType(), 
                    fileName) as zaltezaChoosedCategories;
                return zaltezaFilter;
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Each read returns a fresh object whose grouping and filtering lists both hold Category
        /// then Level as separate field objects, so changing the entries of one list does not touch
        /// the other.
        /// </summary>
        public static zaltezaChoosedCategories DefaultValue
        {
            get
            {
                zaltezaChoosedCategories ac = new zaltezaChoosedCategories();
                ac.FilteringFields.AddRange(new zaltezaChoosedCategoryGroupingField[]
                {
                    new zaltezaChoosedCategoryGroupingField("Category"),
                    new zaltezaChoosedCategoryGroupingField("Level")
                });
                ac.GroupingFields.AddRange(new zaltezaChoosedCategoryGroupingField[]
                {
                    new zaltezaChoosedCategoryGroupingField("Category"),
                    new zaltezaChoosedCategoryGroupingField("Level")
                });

                return ac;
            }
        }

        /// <summary>
        /// Builds a DataView row filter that matches the row of the given cell on every grouping
        /// field, plus a Name condition taken from the cell's column name. Each condition is
        /// prefixed with " AND ".
        /// </summary>
        public string GetDataGridCellFilter(DataGridViewCell oCell)
        {
            int rowIndex = (int)oCell.Value;
            DataGridView oDataGrid = oCell.DataGridView;
            string filter = "";
            foreach (zaltezaChoosedCategoryGroupingField f in GroupingFields)
            {
                // Id values are written into the filter unquoted; DBNull gives an "is null"
                // condition and any other value is compared by its invariant text.
                if (f.FieldName == GlobalConstants.Global_Id)
                {
                    string filter1 = " AND ";
                    object val;
                    val = oDataGrid.Rows[oCell.RowIndex].Cells[f.FieldName].Value;
                    if (val is System.DBNull)
                    {
                        filter1 = filter1 + "[" + f.FieldName + "] is null";
                    }
                    else if(val is string)
                    {
                        string gVal = val as string;
                        filter1 = filter1 + "[" + f.FieldName + "]=" + gVal;
                    }
                    else
                    {
                        filter1 = filter1 + "[" + f.FieldName + "]=" + System.Convert.ToString(val, System.Globalization.CultureInfo.InvariantCulture);
                    }

                    filter = filter + filter1;
                }
                else
                {
                    filter = filter + " AND " + DataSetUtilities.GetString4RowFilter(f.FieldName, oDataGrid.Rows[oCell.RowIndex].Cells[f.FieldName].Value);
                }
            }

            filter = filter + " AND " + DataSetUtilities.GetString4RowFilter(GlobalConstants.Global_Name, oDataGrid.Columns[oCell.ColumnIndex].Name);
            // Cuts the first five characters, the leading " AND ". With grouping fields Category
            // and Level the result reads Category condition AND Level condition AND Name
            // condition. With no grouping fields only the Name condition remains.
            filter = filter.Substring(5);
            return filter;
        }

        public void AddCategory(int Id, string Name)
        {
            if (this.Categories == null)
            {
                this.Categories = new List<zaltezaChoosedCategory>();
            }
            this.Categories.Add(new zaltezaChoosedCategory(Id, Name));
        }

        /// <summary>
        /// Looks up each name in the model category table and adds every row whose Name equals it
        /// exactly. A name with no match adds nothing, and unlike AddCategoryUnic no duplicate
        /// check is made.
        /// </summary>
        public void AddCategories(Document doc, IEnumerable<string> categoryNames)
        {
            DataTable dt = MyCategories.GetModelCategoryTable(doc, false, false);

            foreach (string catName in categoryNames)
            {
                // FindRows searches on the sort key, so the view must be sorted by Name before it
                // is called.
                dt.DefaultView.Sort = GlobalConstants.Global_Name;
                DataRowView[] foundRows = dt.DefaultView.FindRows(catName);
                foreach (DataRowView rw in foundRows)
                {
                    // The Id column must hold boxed int values for this cast.
                    AddCategory((int)rw[GlobalConstants.Global_Id], rw[GlobalConstants.Global_Name].ToString());
                }
            }
        }

        /// <summary>
        /// Skips the item when a category with the same Id already exists, whatever its name.
        /// ContainsCategory creates the list when it is null, so the Add below always has a list.
        /// </summary>
        public void AddCategoryUnic(int Id, string Name)
        {
            zaltezaChoosedCategory item = new zaltezaChoosedCategory(Id, Name);
            if (!this.ContainsCategory(item))
            {
                this.Categories.Add(item);
            }
        }

        private bool ContainsCategory(zaltezaChoosedCategory item)
        {
            if (this.Categories == null)
            {
                this.Categories = new List<zaltezaChoosedCategory>();
                return false;
            }
            else
            {
                foreach (zaltezaChoosedCategory ac in this.Categories)
                {
                    if (ac.Id == item.Id)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Appends without checking for an existing field of the same name.
        /// </summary>
        public void AddGroupingField(string Name)
        {
            if (this.GroupingFields == null)
            {
                this.GroupingFields = new List<zaltezaChoosedCategoryGroupingField>();
            }

            this.GroupingFields.Add(new zaltezaChoosedCategoryGroupingField(Name));
        }

        public void Serialize()
        {
            string fil = GlobalConstants.File_ChosedCats;
            this.Serialize(fil);
        }

        public void Serialize(string fileName)
        {
            GalleTor.Revit.Extentions.Utilities.ApplicationData.SerializeXml(this, fileName);
        }

        /// <summary>
        /// Joins the field names in list order, so Category and Level give "Category,Level". The
        /// loop leaves a leading comma, which is dropped, and an empty list gives an empty string.
        /// </summary>
        public string GetGroupingFieldsSortString()
        {
            string sortStr = "";
            foreach (zaltezaChoosedCategoryGroupingField ac in this.GroupingFields)
            {
                sortStr = sortStr + "," + ac.FieldName;
            }
            if (!string.IsNullOrEmpty(sortStr))
            {
                sortStr = sortStr.Substring(1);
            }
            return sortStr;
        }

        /// <summary>
        /// Names are returned in the same order as GroupingFields.
        /// </summary>
        public string[] GetGroupingFieldsFieldNames()
        {
            List<string> fields = new List<string>();
            foreach (zaltezaChoosedCategoryGroupingField ac in this.GroupingFields)
            {
                fields.Add(ac.FieldName);
            }
            string[] strArr = fields.ToArray();
            return strArr;
        }

        /// <summary>
        /// Fields whose name is not a column of the grid keep their previous Caption.
        /// </summary>
        public void SetCaptions4GroupingFieldsField(DataGridView oDataGridView)
        {
            foreach (zaltezaChoosedCategoryGroupingField gField in GroupingFields)
            {
                if (oDataGridView.Columns.Contains(gField.FieldName))
                {
                    gField.Caption = oDataGridView.Columns[gField.FieldName].HeaderText;
                }
            }
        }
        
        public List<zaltezaChoosedCategory> Categories = new List<zaltezaChoosedCategory>();
        public List<zaltezaChoosedCategoryGroupingField> GroupingFields = new List<zaltezaChoosedCategoryGroupingField>();
        public List<zaltezaChoosedCategoryGroupingField> FilteringFields = new List<zaltezaChoosedCategoryGroupingField>();

        public List<ElementFilterInfo> dataFilters = new List<ElementFilterInfo>();

        /// <summary>
        /// Shallow copy: the lists are new, so adding to or removing from the clone leaves this
        /// object alone. The category, field and filter objects are shared, though, and edits to
        /// them show in both.
        /// </summary>
        public zaltezaChoosedCategories Clone()
        {
            zaltezaChoosedCategories ret = new zaltezaChoosedCategories();
            
            ret.Categories = new List<zaltezaChoosedCategory>(this.Categories);
            ret.GroupingFields = new List<zaltezaChoosedCategoryGroupingField>(this.GroupingFields);
            ret.FilteringFields = new List<zaltezaChoosedCategoryGroupingField>(this.FilteringFields);
            ret.dataFilters = new List<ElementFilterInfo>(this.dataFilters);

            return ret;
        }

        public object CloneObject()
        {
            return Clone();
        }

        /// <summary>
        /// Explicit ICloneable implementation, routed through CloneObject to the typed Clone.
        /// </summary>
        object System.ICloneable.Clone()
        {
            return CloneObject();
        }
    }

 
    public class zaltezaChoosedCategory
    {
        public int Id;
        public string Name;
        public zaltezaChoosedCategory()
        {
        }

        /// <summary>
        /// Leaves Name as an empty string instead of null.
        /// </summary>
        public zaltezaChoosedCategory(int Id)
            : this(Id, string.Empty)
        {
        }

        public zaltezaChoosedCategory(int Id, string Name)
        {
            this.Id = Id;
            this.Name = Name;
        }
    }

    public class zaltezaChoosedCategoryGroupingField
    {
        public string FieldName;
        /// <summary>
        /// Filled from grid header text by SetCaptions4GroupingFieldsField.
        /// </summary>
        public string Caption;
        public zaltezaChoosedCategoryGroupingField()
        {
        }

        public zaltezaChoosedCategoryGroupingField(string FieldName)
        {
            this.FieldName = FieldName;
        }
    }
}
