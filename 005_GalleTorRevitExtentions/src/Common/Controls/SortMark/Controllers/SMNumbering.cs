/*
 * Assigns sort marks to a list of Revit elements: it gathers each element's configured parameter
 * values into a DataTable, sorts the rows, numbers them inside groups and writes a mark string
 * built from those numbers back to each element. Group and number keys are DataTable expression
 * columns that join parameter values, so rows with equal keys share a number. Each run's keys and
 * numbers are stored in the element's own data under a name made from the category and the
 * sort-mark parameter. The next run reads them back, so non-compact sorting can keep earlier
 * numbers. Two static delegate hooks are asked once per element in the reading and writing passes
 * and can stop the method early.
 */
using System;
using System.Linq;
using System.Data;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.ElementUtils;

using GalleTor.Revit.Extentions.Common.Controls.SortMark.Config;
using GalleTor.Revit.Extentions.Common.Controls.SortMark.ElementData;

namespace GalleTor.Revit.Extentions.Common.Controls.SortMark.Controllers
{
    public class SMNumbering
    {
        /// <summary>
        /// Fills sortedElements with the elements whose mark was written, in sorted order; a row
        /// that throws while writing is left out and the loop goes on with the next one. If either
        /// hook returns true, the method returns at once with the list holding only what was done
        /// so far.
        /// </summary>
        public static void SortMarkElements(List<Element> elements, SMConfig config, out List<Element> sortedElements)
        {
            sortedElements = new List<Element>();

            // Collects each parameter the run needs once (grouping, numbering, sorting and mark
            // parameters plus the number, sub-number and mark result parameters), so every one
            // gets exactly one table column.
            SMParameters parameters = new SMParameters();            
            parameters.AddRangeIfNotContains(config.ParamsGroupBy);
            parameters.AddRangeIfNotContains(config.ParamsNumberBy);
            if(config.EnableSubNumbering)
            {
                parameters.AddRangeIfNotContains(config.ParamsSubNumberBy);
            }
            parameters.AddRangeIfNotContains(config.ParamsSortBy);

            foreach(SMMarkPart markPart in config.Mark)
            {
                parameters.AddIfNotContains(markPart.Parameter);
            }
            parameters.AddIfNotContains(config.PredefinedParameters.ParameterSortMarkNumber);
            if (config.EnableSubNumbering)
            {
                parameters.AddIfNotContains(config.PredefinedParameters.ParameterSortMarkSubNumber);
            }
            parameters.AddIfNotContains(config.PredefinedParameters.ParameterSortMark);

            // The Element column keeps the element with its row so the writing pass can find it
            // again after the table is sorted into a new copy.
            DataTable table = new DataTable();
            table.Columns.Add("Element", typeof(Element));
            foreach(SMParameter parameter in parameters)
            {
                table.Columns.Add(parameter.ID().Value, parameter.DisplaySystemType());
            }                
            
            // Builds an expression such as ISNULL([a],'NULL') + '---' + ISNULL([b],'NULL'); for
            // values 'Wall' and null it gives 'Wall---NULL', so empty values still form a key and
            // rows with the same values share a group.
            string stringWithSortMarkGroupID = "";
            foreach (SMParameter parameter in config.ParamsGroupBy)
            {
                if (!string.IsNullOrEmpty(stringWithSortMarkGroupID))
                {
                    stringWithSortMarkGroupID += " + '---' + ";
                }
                stringWithSortMarkGroupID += "ISNULL([" + parameter.ID().Value + "],'NULL')";
            }
            table.Columns.Add("SortMarkGroupID", typeof(string), stringWithSortMarkGroupID); 
           
            // Same joining as the group key, over the number-by parameters: rows with an equal
            // number key in one group get the same number.
            string stringWithSortMarkNumberID = "";
            foreach (SMParameter parameter in config.ParamsNumberBy)
            {
                if (!string.IsNullOrEmpty(stringWithSortMarkNumberID))
                {
                    stringWithSortMarkNumberID += " + '---' + ";
                }
                stringWithSortMarkNumberID += "ISNULL([" + parameter.ID().Value + "],'NULL')";
            }
            table.Columns.Add("SortMarkNumberID", typeof(string), stringWithSortMarkNumberID);

            if(config.EnableSubNumbering)
            {          
                // Sub-numbers restart inside each distinct pair of group and number keys, so the
                // sub-group key is the two keys joined.
                string stringWithSortMarkSubGroupID = "ISNULL([SortMarkGroupID],'NULL') + '---' + ISNULL([SortMarkNumberID],'NULL')";
                table.Columns.Add("SortMarkSubGroupID", typeof(string), stringWithSortMarkSubGroupID);

                string stringWithSortMarkSubNumberID = "";
                foreach (SMParameter parameter in config.ParamsSubNumberBy)
                {
                    if (!string.IsNullOrEmpty(stringWithSortMarkSubNumberID))
                    {
                        stringWithSortMarkSubNumberID += " + '---' + ";
                    }
                    stringWithSortMarkSubNumberID += "ISNULL([" + parameter.ID().Value + "],'NULL')";
                }
                table.Columns.Add("SortMarkSubNumberID", typeof(string), stringWithSortMarkSubNumberID);
            }                

            // Maps each key or result column to the column holding its value from the previous
            // run; the keys are read in the writing pass and the values name the stored data
            // items.
            Dictionary<string, string> lastSortDataColumns = new Dictionary<string, string>();
            lastSortDataColumns["SortMarkGroupID"] = "Last-SortMarkGroupID";
            lastSortDataColumns["SortMarkNumberID"] = "Last-SortMarkNumberID";
            lastSortDataColumns[config.PredefinedParameters.ParameterSortMarkNumber.ID().Value] = "Last-" + config.PredefinedParameters.ParameterSortMarkNumber.ID().Value;
            if (config.EnableSubNumbering)
            {
                lastSortDataColumns["SortMarkSubGroupID"] = "Last-SortMarkSubGroupID";
                lastSortDataColumns["SortMarkSubNumberID"] = "Last-SortMarkSubNumberID";
                lastSortDataColumns[config.PredefinedParameters.ParameterSortMarkSubNumber.ID().Value] = "Last-" + config.PredefinedParameters.ParameterSortMarkSubNumber.ID().Value;
            }
            foreach(string column in lastSortDataColumns.Values)
            {
                table.Columns.Add(column, typeof(string));
            }                     
            
            // Linked documents come from the first element's document and are handed to the reader
            // for every parameter; with no elements the list stays empty.
            List<Document> linkedDocuments = new List<Document>();
            if (elements.Count > 0)
            {
                linkedDocuments = DocumentUtils.GetLinkedDocuments(elements[0].Document);
            }            

            SMParameterReader parameterReader = new SMParameterReader(elements);
            // n counts elements from 1, so the hook gets (total, current), e.g. (40, 1) for the
            // first of 40.
            int n = 0;
            foreach(Element element in elements)
            {
                n = n + 1;
                // Returning true here stops before any row is numbered or written, so
                // sortedElements comes back empty.
                if (CalculatingValue(elements.Count, n)) return;
                
                DataRow row = table.NewRow();
                row["Element"] = element;
                foreach(SMParameter parameter in parameters)
                {                    
                    object value = parameterReader.GetParameterValueAsDBValue(element, parameter, config, linkedDocuments);
                    row[parameter.ID().Value] = value;
                }

                //Predefined data item
                SMElementData elementData = SMElementData.Load(element, SMConfig.ElementDataParameterName);
                if (elementData != null)
                {
                    // Stored sort data is looked up by a name built from the category and the
                    // sort-mark parameter, so runs for another category or mark parameter keep
                    // their own data.
                    string lastSortDataName = SMLastSortData.GetName(config.CategoryName, config.PredefinedParameters.ParameterSortMark.InternalName);
                    if (elementData.ContainsKey(lastSortDataName))
                    {
                        SMLastSortData lastSortData = SMLastSortData.DeSerialize(elementData[lastSortDataName]);
                        if (lastSortData != null)
                        {
                            // Only items whose names match this run's Last- columns are copied;
                            // others are ignored, and a missing one leaves its column DBNull.
                            foreach (string columnName in lastSortDataColumns.Values)
                            {
                                if (lastSortData.DataItems.ContainsKey(columnName))
                                {
                                    row[columnName] = lastSortData.DataItems.GetValue(columnName);
                                }
                            }
                        }
                    }
                }

                table.Rows.Add(row);                
            }

            // Sort order is the sort-by parameters first, then every other collected parameter as
            // a tie-breaker, all in one direction; with DescendingSort false, sort-by [a] and one
            // other parameter [b], the text is "a ASC, b ASC".
            string sort = "";
            foreach (SMParameter parameter in config.ParamsSortBy)
            {
                if (!string.IsNullOrEmpty(sort))
                {
                    sort += ", ";
                }
                sort += parameter.ID().Value + (!config.DescendingSort ? " ASC" : " DESC");
            }
            foreach (SMParameter parameter in parameters)
            {
                if(!config.ParamsSortBy.Contains(parameter))
                {
                    if (!string.IsNullOrEmpty(sort))
                    {
                        sort += ", ";
                    }
                    sort += parameter.ID().Value + (!config.DescendingSort ? " ASC" : " DESC");
                }
            }

            config.CorrectTableData(ref table, config.ParamsSortBy);
            DataView view = table.DefaultView;
            view.Sort = sort;
            // ToTable returns a new table in view order, which the numbering passes walk top to
            // bottom.
            table = view.ToTable();            

            // Numbers are stored in each row's number result column, where BuildMark later reads
            // them.
            NumberTableRows(table, "SortMarkGroupID", "SortMarkNumberID", config.PredefinedParameters.ParameterSortMarkNumber.ID().Value, config.DoNotNumberTheOnlyItemInGroup, config.NonCompactSorting, lastSortDataColumns["SortMarkGroupID"], lastSortDataColumns["SortMarkNumberID"], lastSortDataColumns[config.PredefinedParameters.ParameterSortMarkNumber.ID().Value]);
            if(config.EnableSubNumbering)
            {
                NumberTableRows(table, "SortMarkSubGroupID", "SortMarkSubNumberID", config.PredefinedParameters.ParameterSortMarkSubNumber.ID().Value, config.DoNotSubNumberTheOnlyItemInGroup, config.NonCompactSorting, lastSortDataColumns["SortMarkSubGroupID"], lastSortDataColumns["SortMarkSubNumberID"], lastSortDataColumns[config.PredefinedParameters.ParameterSortMarkSubNumber.ID().Value]);
            }            
            
            n = 0;
            foreach(DataRow row in table.Rows)
            {
                try
                {                    
                    n = n + 1;
                    // Returning true here leaves earlier rows already written to their elements.
                    if (WritingValue(elements.Count, n)) return;

                    // The mark is built after both numbering passes so it can include the number
                    // and sub-number columns.
                    string mark = BuildMark(config.Mark, row);
                    row[config.PredefinedParameters.ParameterSortMark.ID().Value] = mark;

                    Element element = (Element)row["Element"];
                    SMParameterWriter.SetParameterValueFromDBValue(element, config.PredefinedParameters.ParameterSortMark, row[config.PredefinedParameters.ParameterSortMark.ID().Value]);

                    //Predefined data item
                    SMLastSortData lastSortData = new SMLastSortData(config.CategoryName, config.PredefinedParameters.ParameterSortMark.InternalName);
                    // The data saved for the next run holds each key and result as a string, taken
                    // from this run's row and named by its Last- column, which is what the reading
                    // pass looks for.
                    foreach (KeyValuePair<string, string> entry in lastSortDataColumns)
                    {
                        lastSortData.DataItems.Add(new SMLastSortDataItem(entry.Value, DBValueToString(row[entry.Key])));
                    }
                    
                    //write predefined data item
                    SMElementData elementData = SMElementData.Load(element, SMConfig.ElementDataParameterName);
                    // An element without stored data gets a new container; entries under other
                    // names are kept and only this run's entry is replaced.
                    if (elementData == null)
                    {
                        elementData = new SMElementData();
                    }
                    elementData[lastSortData.GetName()] = lastSortData.Serialize();
                    elementData.Save(element, SMConfig.ElementDataParameterName);

                    sortedElements.Add(element);
                }
                catch
                {

                }
            }
        }        
        /// <summary>
        /// Progress hook for the reading pass, called with the element count and the 1-based index;
        /// the default never stops the run.
        /// </summary>
        public static Func<int, int, bool> CalculatingValue = (x, y) =>
        {
            return false;
        };
        /// <summary>
        /// Same hook for the writing pass; the default also never stops it.
        /// </summary>
        public static Func<int, int, bool> WritingValue = (x, y) =>
        {
            return false;
        };

        #region Mark        
        /// <summary>
        /// Joins prefix, value and suffix for each mark part in order; a part whose column is
        /// DBNull adds nothing, not even its prefix or suffix.
        /// </summary>
        private static string BuildMark(SMMark mark, DataRow row)
        {
            string result = "";
            foreach (SMMarkPart markPart in mark)
            {
                string value = DBValueToString(row[markPart.Parameter.ID().Value]);
                if (value != null)
                {
                    // Integer values with Letters set become letters and skip the StartNr offset,
                    // e.g. 3 gives "C".
                    if (markPart.Parameter.DisplayType == SMParameter.ParameterStorageType.Integer & markPart.Letters == true)
                    {
                        value = NumberToLetter(Convert.ToInt32(value));
                    }
                    // Numbers start at 1, so StartNr shifts them: number 2 with StartNr 0 gives 1,
                    // and with Spaces 3 it is padded to "001".
                    if (markPart.Parameter.DisplayType == SMParameter.ParameterStorageType.Integer & markPart.Letters == false & markPart.Spaces > 0)
                    {
                        int intValue = DBValueToInteger(row[markPart.Parameter.ID().Value]);
                        intValue = intValue - 1 + markPart.StartNr;
                        value = Convert.ToString(intValue);
                        value = value.PadLeft(markPart.Spaces, '0');
                    }
                    else if (markPart.Parameter.DisplayType == SMParameter.ParameterStorageType.Integer & markPart.Letters == false)
                    {
                        int intValue = DBValueToInteger(row[markPart.Parameter.ID().Value]);
                        intValue = intValue - 1 + markPart.StartNr;
                        value = Convert.ToString(intValue);
                    }
                    result += markPart.Prefix + value + markPart.Suffix;
                }
            }
            return result;
        }        
        /// <summary>
        /// Turns a positive number into spreadsheet-style column letters: 1 is A, 26 is Z, 27 is
        /// AA; for 28, 27 / 26 = 1 gives "A" and 27 % 26 = 1 gives "B", so "AB". Zero ends the
        /// recursion with an empty string.
        /// </summary>
        private static string NumberToLetter(int number)
        {
            if (number == 0)
            {
                return "";
            }
            else
            {
                return NumberToLetter((number - 1) / 26) + Microsoft.VisualBasic.Strings.Chr(65 + ((number - 1) % 26));
            }
        }
        #endregion

        /// <summary>
        /// Numbers rows by group: each distinct number key in a group gets a number from 1 upward
        /// in the order the sorted rows first show it, and rows sharing a key share it. allGroups
        /// maps group key to number key to number; lastNumbers holds the highest number used per
        /// group.
        /// </summary>
        private static void NumberTableRows(DataTable table, string groupByColumn, string numberByColumn, string resultColumn, bool doNotNumberTheOnlyItemInGroup, bool nonCompactSorting, string lastGroupByColumn, string lastNumberByColumn, string lastResultColumn)
        {
            Dictionary<string, Dictionary<string, int>> allGroups = new Dictionary<string, Dictionary<string, int>>();
            Dictionary<string, int> lastNumbers = new Dictionary<string, int>();

            // Non-compact mode first restores stored numbers for rows whose group and number keys
            // both equal their keys from the last run, so unchanged items keep their number and
            // new keys continue after the highest: if key B kept 5, new keys A and C get 6 and 7.
            if (nonCompactSorting)
            {
                foreach (DataRow row in table.Rows)
                {
                    string groupValue = DBValueToString(row[groupByColumn]);
                    // Null keys become empty strings so they can be dictionary keys; DBNull and an
                    // empty string therefore fall into the same group.
                    if (groupValue == null) groupValue = "";
                    string lastGroupValue = DBValueToString(row[lastGroupByColumn]);
                    if (lastGroupValue == null) lastGroupValue = "";
                    string numberValue = DBValueToString(row[numberByColumn]);
                    if (numberValue == null) numberValue = "";
                    string lastNumberValue = DBValueToString(row[lastNumberByColumn]);
                    if (lastNumberValue == null) lastNumberValue = "";
                    if (groupValue == lastGroupValue & numberValue == lastNumberValue)
                    {
                        if (!allGroups.ContainsKey(groupValue))
                        {
                            allGroups[groupValue] = new Dictionary<string, int>();
                        }
                        if (!Microsoft.VisualBasic.Information.IsDBNull(row[lastResultColumn]))
                        {
                            // Stored values are strings, so the number is parsed back; a row with
                            // matching keys but no stored number only creates its group.
                            int number = int.Parse(row[lastResultColumn].ToString());
                            allGroups[groupValue][numberValue] = number;
                            if (lastNumbers.ContainsKey(groupValue))
                            {
                                if (lastNumbers[groupValue] < number)
                                {
                                    lastNumbers[groupValue] = number;
                                }
                            }
                            else
                            {
                                lastNumbers[groupValue] = number;
                            }
                        }
                    }
                }
            }

            // Second pass hands out the next free number for each key not yet seen in its group;
            // keys restored above are skipped.
            foreach (DataRow row in table.Rows)
            {
                string groupValue = DBValueToString(row[groupByColumn]);
                if (groupValue == null) groupValue = "";
                string numberValue = DBValueToString(row[numberByColumn]);
                if (numberValue == null) numberValue = "";
                if (!lastNumbers.ContainsKey(groupValue))
                {
                    lastNumbers[groupValue] = 0;
                }
                if (!allGroups.ContainsKey(groupValue))
                {
                    allGroups[groupValue] = new Dictionary<string, int>();
                }
                if (!allGroups[groupValue].ContainsKey(numberValue))
                {
                    lastNumbers[groupValue] = lastNumbers[groupValue] + 1;
                    allGroups[groupValue][numberValue] = lastNumbers[groupValue];
                }
            }

            foreach (DataRow row in table.Rows)
            {
                string groupValue = DBValueToString(row[groupByColumn]);
                if (groupValue == null) groupValue = "";
                string numberValue = DBValueToString(row[numberByColumn]);
                if (numberValue == null) numberValue = "";

                // When the option is set and a group has only one distinct number key, every row
                // in it gets DBNull, so a mark part reading this column is left out.
                if (doNotNumberTheOnlyItemInGroup == true & allGroups[groupValue].Count == 1)
                {
                    row[resultColumn] = DBNull.Value;
                }
                else
                {
                    int number = allGroups[groupValue][numberValue];
                    row[resultColumn] = number;
                }
            }
        }

        #region Data Table Helpers
        /// <summary>
        /// Turns DBNull into null and anything else into its string form, so callers can test for a
        /// missing value.
        /// </summary>
        private static string DBValueToString(object value)
        {
            if (Microsoft.VisualBasic.Information.IsDBNull(value))
            {
                return null;
            }
            else
            {
                return Convert.ToString(value);
            }
        }
        /// <summary>
        /// DBNull reads as 0, which BuildMark then shifts by StartNr - 1.
        /// </summary>
        private static int DBValueToInteger(object value)
        {
            if (Microsoft.VisualBasic.Information.IsDBNull(value))
            {
                return 0;
            }
            else
            {
                return Convert.ToInt32(value);
            }
        }
        #endregion
    }
}
