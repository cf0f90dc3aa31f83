/*
 * Collects log messages, optionally paired with Revit elements, in one static DataTable and shows
 * them in a modal FormShowData grid. The table is created lazily by the first WriteLine call or a
 * non-empty WriteLines call, or explicitly by Init. Its columns are fixed by whichever call
 * created it: the LogData text column always comes first, followed by the element column that call
 * needs. Later writes add rows to that same table until Dispose clears it. The Show overloads open
 * the grid only when rows exist, and LoggerDataGrid_SelectionChanged can be passed in as the
 * selection handler to select the elements stored in the chosen rows.
 */
using Ac.Mui;
using GalleTor.DebugUtilities;
using GalleTor.ElementUtils;
using GalleTor.ElementUtils.StorageClasses;
using GalleTor.Revit.Extentions.Common.Forms;
using GalleTor.Revit.Extentions.Utilities;
using GalleTor.Utilities;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace GalleTor.Revit.Extentions.Common
{
	public static class Logger
	{
		/// <summary>
		/// Shared by every method, and null means not initialized. Each row holds the text in the
		/// first column and, when that column exists, an Element, Element[] or List&lt;Element&gt;
		/// in a further column.
		/// </summary>
		private static DataTable data;
		private static string columnName_LogData = "LogData";
		private static string columnName_ElementArray = "ElementArray";
		private static string columnName_ElementList = "ElementList";
		private static string columnName_ElementObject = "ElementObject";

		public static string ColumnName_LogData
		{
			get
			{
				return columnName_LogData;
			}
		}

		public static string ColumnName_ElementArray
		{
			get
			{
				return columnName_ElementArray;
			}
		}

		public static string ColumnName_ElementList
		{
			get
			{
				return columnName_ElementList;
			}
		}

		public static string ColumnName_ElementObject
		{
			get
			{
				return columnName_ElementObject;
			}
		}

		/// <summary>
		/// Always builds a new table, so any rows written before are dropped. Columns are added in
		/// the order text, single element, element array, element list, each only when its flag is
		/// set. With all flags false the table has only the text column, the same shape
		/// WriteLine(string) creates.
		/// </summary>
		public static void Init(bool withElements = false, bool withElementsArray = false, bool withElementsList = false)
		{
			try
			{
				Logger.data = new DataTable();
				Logger.data.Columns.Add(Logger.columnName_LogData);
				if (withElements)
				{
					Logger.data.Columns.Add(Logger.columnName_ElementObject, typeof(Element));
				}
				if (withElementsArray)
				{
					Logger.data.Columns.Add(Logger.columnName_ElementArray, typeof(Element[]));
				}
				if (withElementsList)
				{
					Logger.data.Columns.Add(Logger.columnName_ElementList, typeof(List<Element>));
				}
			}
			catch (Exception ex)
			{
				DebugUtils.WriteLine(" Init() ", ex);
			}
		}

		/// <summary>
		/// True once Init, any WriteLine or a non-empty WriteLines call has created the table, even
		/// if it has no rows, and false again after Dispose.
		/// </summary>
		public static bool IsInitialized()
		{
			try
			{
				if (Logger.data != null)
				{
					return true;
				}
			}
			catch
			{
			}
			return false;
		}

		/// <summary>
		/// Returns false when the table is missing or has zero rows and true otherwise; the Show
		/// methods apply the same test before opening a form.
		/// </summary>
		public static bool HasEntries()
		{
			bool flag = true;
			try
			{
				if (Logger.data == null || (Logger.data != null && Logger.data.Rows.Count == 0))
				{
					flag = false;
				}
			}
			catch
			{
			}
			return flag;
		}

		/// <summary>
		/// Releases the table and resets HideMessageInShowDataForm, so the next write starts a
		/// fresh table with the columns that write chooses.
		/// </summary>
		public static void Dispose()
		{
			try
			{
				if (Logger.data != null)
				{
					Logger.data.Dispose();
				}
				Logger.data = null;
                Logger.HideMessageInShowDataForm = false;
                GC.Collect();
			}
			catch (Exception ex)
			{
				DebugUtils.WriteLine(" Dispose() ", ex);
			}
		}

		public static void WriteLine(string text)
		{
			try
			{
				// With no table yet, this creates the text-only table. If the existing table has
				// element columns, the single value fills the text column and the element cells
				// are left empty (DBNull).
				if (Logger.data == null)
				{
					Logger.Init(false, false, false);
				}
				Logger.data.Rows.Add(new object[]
				{
					text
				});
			}
			catch (Exception ex)
			{
				DebugUtils.WriteLine(" WriteLine(string item) ", ex);
			}
		}

		/// <summary>
		/// Creates a two-column table of text and Element[] when none exists. The row always
		/// carries two values, so if the existing table has no second column, or its second column
		/// holds another element type, Rows.Add throws, the row is not added and the exception goes
		/// to DebugUtils.
		/// </summary>
		public static void WriteLine(string text, Element[] elements)
		{
			try
			{
				if (Logger.data == null)
				{
					Logger.data = new DataTable();
					Logger.data.Columns.Add(Logger.columnName_LogData);
					Logger.data.Columns.Add(Logger.columnName_ElementArray, typeof(Element[]));
				}
				Logger.data.Rows.Add(new object[]
				{
					text,
					elements
				});
			}
			catch (Exception ex)
			{
				DebugUtils.WriteLine("  WriteLine(string text, Element[] elements)  ", ex);
			}
		}

        /// <summary>
        /// Works like the array overload but with a List&lt;Element&gt; column, and the same rules
        /// apply to an existing table.
        /// </summary>
        public static void WriteLine(string text, List<Element> elements)
        {
            try
            {
                if (Logger.data == null)
                {
                    Logger.data = new DataTable();
                    Logger.data.Columns.Add(Logger.columnName_LogData);
                    Logger.data.Columns.Add(Logger.columnName_ElementList, typeof(List<Element>));
                }
                Logger.data.Rows.Add(new object[]
                {
                    text,
                    elements
                });
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine("  WriteLine(string text, Element[] elements)  ", ex);
            }
        }


        /// <summary>
        /// Same pattern for one element, using the ElementObject column that
        /// LoggerDataGrid_SelectionChanged reads back.
        /// </summary>
        public static void WriteLine(string text, Element element)
        {
            try
            {
                if (Logger.data == null)
                {
                    Logger.data = new DataTable();
                    Logger.data.Columns.Add(Logger.columnName_LogData);
                    Logger.data.Columns.Add(Logger.columnName_ElementObject, typeof(Element));
                }
                Logger.data.Rows.Add(new object[]
                {
                    text,
                    element
                });
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine("  WriteLine(string text, Element[] elements)  ", ex);
            }
        }

        /// <summary>
        /// Does nothing for a null or empty list as judged by CollectionUtils; otherwise creates
        /// the text plus single-element table if needed. Entries that are null or have a null or
        /// empty Message are skipped, so an element without a message never becomes a row. Any
        /// exception is swallowed silently, and rows already added before it stay.
        /// </summary>
        public static void WriteLines(List<ElementAndMessage> elementsAndMessages)
        {
            try
            {
                if (!CollectionUtils.IsNullOrEmptyIList(elementsAndMessages))
                {
                    if (Logger.data == null)
                    {
                        Logger.data = new DataTable();
                        Logger.data.Columns.Add(Logger.columnName_LogData);
                        Logger.data.Columns.Add(Logger.columnName_ElementObject, typeof(Element));
                    }
                    foreach (ElementAndMessage elementAndMessage in elementsAndMessages)
                    {
                        if (elementAndMessage != null && !string.IsNullOrEmpty(elementAndMessage.Message))
                        {
                            Logger.data.Rows.Add(new object[]
                            {
                                elementAndMessage.Message,
                                elementAndMessage.oElement
                            });
                        }
                    }
                }
            }
            catch
            {
            }
        }

        public static void ShowLoggerWithElementSelection(string captionForm, EventHandler showElementOnSelectionEventHandler)
        {
            // The localized report caption is appended after a space, so a caption "Walls" becomes
            // "Walls " followed by that text.
            captionForm = captionForm + " " + Localization.GetString("globalCaptionReport");

            try
            {
                // Opens nothing when there is no table or when it has no rows.
                if (Logger.data != null)
                {
                    if (Logger.data.Rows.Count > 0)
                    {
                        // Unlike Show, this always passes the flag array {true, false}, fills the
                        // grid width and calls the BeforeShow hook right before the dialog. It
                        // neither hides progress nor applies HideMessageInShowDataForm.
                        FormShowData formShowData = new FormShowData(Logger.data.DefaultView, captionForm, DataGridViewSelectionMode.FullRowSelect, true, new bool[]
                    {
                        true,
                        false
                    });
                        formShowData.dataGrid.ColumnHeadersVisible = false;
                        formShowData.dataGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
                        formShowData.SetFormLocationByMouse = false;
                        formShowData.StartPosition = FormStartPosition.CenterScreen;
                        if (showElementOnSelectionEventHandler != null)
                        {
                            formShowData.dataGrid.SelectionChanged += showElementOnSelectionEventHandler;
                        }
                        Logger.BeforeShow(formShowData);
                        // ShowDialog blocks until the form closes; the log is kept afterwards, so
                        // Dispose is needed to start a new one.
                        formShowData.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" Show(stri2ng captionForm) ", ex);
            }
        }

        public static void Show(string captionForm, EventHandler shownEventHandler = null, FormClosingEventHandler formClosingEventHandler = null, EventHandler showElementOnSelectionEventHandler = null)
        {
            try
            {
                if (Logger.data != null)
                {
                    if (Logger.data.Rows.Count > 0)
                    {
                        FormShowData formShowData = null;
                        // The flag array {true, false} is passed only when the table has an
                        // ElementList column; other tables use the constructor without it.
                        if (!Logger.data.Columns.Contains(ColumnName_ElementList))
                        {
                            formShowData = new FormShowData(Logger.data.DefaultView, captionForm, DataGridViewSelectionMode.FullRowSelect, true);
                        }
                        else
                        {
                            formShowData = new FormShowData(Logger.data.DefaultView, captionForm, DataGridViewSelectionMode.FullRowSelect, true, new bool[]
                                                        {
                                                            true,
                                                            false
                                                        });
                        }
                        formShowData.dataGrid.ColumnHeadersVisible = false;
                        formShowData.SetFormLocationByMouse = false;
                        formShowData.StartPosition = FormStartPosition.CenterScreen;
                        if (showElementOnSelectionEventHandler != null)
                        {
                            formShowData.dataGrid.SelectionChanged += showElementOnSelectionEventHandler;
                        }

                        // Handlers are attached before ShowDialog so that they receive Shown and
                        // FormClosing; each null handler is skipped.
                        if (shownEventHandler != null)
                        {
                            formShowData.Shown += shownEventHandler;
                        }

                        if (formClosingEventHandler != null)
                        {
                            formShowData.FormClosing += formClosingEventHandler;
                        }


                        // Reads the shared flag, which the two short overloads set and Dispose
                        // resets, so calling this overload directly uses whatever value was last
                        // set.
                        if (Logger.HideMessageInShowDataForm)
                        {
                            formShowData.HideMessage = true;
                        }
                        // Hides the progress display before the modal dialog opens.
                        ProgressUtilities.Hide(false);
                        formShowData.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" Show(stri2ng captionForm) ", ex);
            }
        }

        public static void Show(bool hideMessageInShowDataForm = false)
        {
            Logger.HideMessageInShowDataForm = hideMessageInShowDataForm;
            // Uses the localized report caption alone, with no handlers attached.
            Logger.Show(Localization.GetString("globalCaptionReport"), null, null, null);

        }

        public static void Show(string captionForm, bool hideMessageInShowDataForm)
        {
            Logger.HideMessageInShowDataForm = hideMessageInShowDataForm;
            Logger.Show(captionForm, null, null, null);
        }



        #region dataGrid to DGV Events

        /// <summary>
        /// Stays set across Show calls until a flag-taking Show overload or Dispose changes it.
        /// </summary>
        public static bool HideMessageInShowDataForm = false;

        /// <summary>
        /// Starts as an empty delegate so ShowLoggerWithElementSelection can call it without a null
        /// check; callers can replace it to adjust the form before it is shown.
        /// </summary>
        public static Action<FormShowData> BeforeShow = delegate (FormShowData x)
        {
        };


        /// <summary>
        /// Meant to be passed as the selection handler to Show or ShowLoggerWithElementSelection.
        /// It acts only when the grid has the ElementObject column, that is, when the log table was
        /// built for single elements.
        /// </summary>
        public static void LoggerDataGrid_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                DataGridView dgv = sender as DataGridView;
                if (dgv != null)
                {
                    if (dgv.Columns.Contains(ColumnName_ElementObject))
                    {
                        List<DataGridViewRow> rows = DgvUtils.GetSelectedRows(dgv);
                        if (rows != null && rows.Count > 0)
                        {
                            List<Element> elementsSelected = new List<Element>();
                            foreach (DataGridViewRow gridRow in rows)
                            {
                                // A bad cell skips only its own row, so the other selected rows
                                // still contribute.
                                try
                                {
                                    Element element = gridRow.Cells[ColumnName_ElementObject].Value as Element;
                                    if (element != null)
                                    {
                                        elementsSelected.Add(element);
                                    }
                                }
                                catch { }
                            }
                            // Non-null elements from all selected rows are shown and selected
                            // together; for example, three selected rows with one empty element
                            // cell select two elements.
                            if (elementsSelected != null && elementsSelected.Count > 0)
                                elementsSelected.ShowAndSelectElements();
                        }
                    }
                }
            }
            catch
            {
            }
        }



        #endregion

        #region Transaction Tools
        /// <summary>
        /// Устанавливает значение в параметр с логированием ошибки
        /// </summary>
        public static bool SetParameterValueWithLogger(Parameter p, string value)
        {
            string exMess = string.Empty;
            try
            {
                // Returns the result of Parameter.Set directly. Only when Set throws is a log line
                // written, with the element id, parameter name and exception text, and false is
                // returned.
                return p.Set(value);
            }
            catch (Exception ex)
            {
                exMess = ex.Message;
            }

            // A blank exception message writes no log line, but false is still returned.
            if (!string.IsNullOrWhiteSpace(exMess))
            {
                try
                {
                    // Goes through WriteLine(string), so this creates a text-only table if none
                    // exists; a failure while building the line is ignored.
                    Logger.WriteLine(string.Format("Element  with ID - '{0}', parameter '{1}' set error occured : {2}", p.Element.Id, p.Definition.Name, exMess));
                }
                catch { }
            }

            return false;
        }
        #endregion
    }
}
