using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using View = Autodesk.Revit.DB.View;
using Ac.Mui;
using GalleTor.ElementUtils;
using GalleTor.Revit.Extentions.Common;

namespace GalleTor.Revit.Extentions.DrawDataTable
{
	/// <summary>
	/// Asks how a grid is drawn as a table of detail lines and text notes: into a new drafting
	/// view, over the table of an existing drafting view, or (from a modeless window) into the
	/// active view; with which text types, rows per page and row height.
	/// </summary>
	public partial class TableDataFormatForm : Form
	{
		readonly DataGridView dataGridView;
		readonly UIApplication uiApp;
		readonly Action<Action> executor;
		bool modeless;

		/// <summary>
		/// Set for a modeless window: the table goes into the active view or over an existing
		/// table, and the drawing opens its own transaction.
		/// </summary>
		public bool initTransaction4Modless
		{
			get { return modeless; }
			set { modeless = value; FillViews(); }
		}

		public TableDataFormatForm(DataGridView dataGridView, UIApplication uiApp, Action<Action> executor)
			: this(dataGridView, uiApp, null, executor)
		{
		}

		public TableDataFormatForm(DataGridView dataGridView, UIApplication uiApp, string caption, Action<Action> executor)
		{
			InitializeComponent();
			Localization.SetControlsText(this);
			this.dataGridView = dataGridView;
			this.uiApp = uiApp;
			this.executor = executor;

			textBoxTableName.Text = string.IsNullOrWhiteSpace(caption) ? Localization.GetString("textTableDefaultName") : caption;
			List<TextNoteType> types = new FilteredElementCollector(uiApp.ActiveUIDocument.Document).OfClass(typeof(TextNoteType)).Cast<TextNoteType>().OrderBy(t => t.Name).ToList();
			foreach (ComboBox combo in new[] { comboBoxHeaderType, comboBoxTextType, comboBoxFooterType })
			{
				combo.DisplayMember = "Name";
				combo.Items.AddRange(types.ToArray());
				if (types.Count > 0)
					combo.SelectedIndex = 0;
			}
			int bodyRows = Math.Max(1, GetData().Count - 1);
			numericUpDownRowsPerTable.Maximum = bodyRows;
			numericUpDownRowsPerTable.Value = bodyRows;
			FillViews();
		}

		sealed class ViewItem
		{
			public View View;
			public bool Active;
			public string Text;
			public override string ToString() { return Text; }
		}

		ElementId DraftingTypeId()
		{
			ViewFamilyType type = new FilteredElementCollector(uiApp.ActiveUIDocument.Document).OfClass(typeof(ViewFamilyType)).Cast<ViewFamilyType>()
				.FirstOrDefault(t => t.ViewFamily == ViewFamily.Drafting);
			return type == null ? ElementId.InvalidElementId : type.Id;
		}

		// A new drafting view needs a transaction of the form's, so it is offered only to a modal
		// window; the active view only to a modeless one. Existing drafting views have their table
		// updated.
		void FillViews()
		{
			Document doc = uiApp.ActiveUIDocument.Document;
			comboBoxView.Items.Clear();
			if (modeless && doc.ActiveView != null)
				comboBoxView.Items.Add(new ViewItem { View = doc.ActiveView, Active = true, Text = string.Format(Localization.GetString("textActiveView"), doc.ActiveView.Name) });
			if (!modeless && DraftingTypeId() != ElementId.InvalidElementId)
				comboBoxView.Items.Add(new ViewItem { Text = Localization.GetString("textNewDraftingView") });
			foreach (ViewDrafting view in new FilteredElementCollector(doc).OfClass(typeof(ViewDrafting)).Cast<ViewDrafting>().OrderBy(v => v.Name))
				comboBoxView.Items.Add(new ViewItem { View = view, Text = view.Name });
			if (comboBoxView.Items.Count > 0)
				comboBoxView.SelectedIndex = 0;
		}

		/// <summary>
		/// The visible columns in display order: their header texts, then the texts of each visible
		/// row.
		/// </summary>
		List<List<string>> GetData()
		{
			List<DataGridViewColumn> columns = VisibleColumns();
			List<List<string>> data = new List<List<string>> { columns.Select(c => c.HeaderText ?? "").ToList() };
			foreach (DataGridViewRow row in dataGridView.Rows)
			{
				if (row.IsNewRow || !row.Visible)
					continue;
				data.Add(columns.Select(c => Convert.ToString(row.Cells[c.Index].FormattedValue ?? row.Cells[c.Index].Value) ?? "").ToList());
			}
			return data;
		}

		List<DataGridViewColumn> VisibleColumns()
		{
			return dataGridView.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).ToList();
		}

		static int Alignment(DataGridViewContentAlignment alignment)
		{
			switch (alignment)
			{
				case DataGridViewContentAlignment.TopCenter:
				case DataGridViewContentAlignment.MiddleCenter:
				case DataGridViewContentAlignment.BottomCenter:
					return (int)TextAlignFlags.TEF_ALIGN_CENTER;
				case DataGridViewContentAlignment.TopRight:
				case DataGridViewContentAlignment.MiddleRight:
				case DataGridViewContentAlignment.BottomRight:
					return (int)TextAlignFlags.TEF_ALIGN_RIGHT;
				default:
					return (int)TextAlignFlags.TEF_ALIGN_LEFT;
			}
		}

		/// <summary>
		/// Each column is aligned in the table as it is in the grid.
		/// </summary>
		List<DataFormattingSettings> GetFormatting()
		{
			return VisibleColumns().Select(c => new DataFormattingSettings
			{
				columnName = c.Name,
				headerAlignment = Alignment(c.HeaderCell.InheritedStyle.Alignment),
				textAlignment = Alignment(c.InheritedStyle.Alignment)
			}).ToList();
		}

		static double TextSize(TextNoteType type)
		{
			return ParameterUtils.GetParameterValueAsDoubleNotNullable(type, BuiltInParameter.TEXT_SIZE);
		}

		/// <summary>
		/// The width on paper, in feet, of the widest line of the text in the type's font.
		/// </summary>
		static double TextWidth(string text, TextNoteType type)
		{
			Parameter font = ParameterUtils.GetParameter(type, BuiltInParameter.TEXT_FONT);
			using (Bitmap bitmap = new Bitmap(1, 1))
			using (Graphics graphics = Graphics.FromImage(bitmap))
			using (Font measureFont = new Font(font == null ? "Arial" : font.AsString(), (float)(TextSize(type) * 12 * 72), GraphicsUnit.Point))
			{
				graphics.PageUnit = GraphicsUnit.Point;
				return text.Split('\n').Max(line => (double)graphics.MeasureString(line, measureFont).Width) / 72 / 12;
			}
		}

		/// <summary>
		/// A header wider than its column's body is broken at the space nearest its middle.
		/// </summary>
		static void WrapHeaders(List<List<string>> data, TableTextTypes types)
		{
			for (int c = 0; c < data[0].Count; c++)
			{
				string header = data[0][c];
				double bodyWidth = data.Skip(1).Select((row, r) => TextWidth(row[c], r == data.Count - 2 ? types.footerType : types.textType)).DefaultIfEmpty(0).Max();
				if (header.IndexOf('\n') >= 0 || header.IndexOf(' ') < 0 || TextWidth(header, types.headerType) <= bodyWidth)
					continue;
				int middle = header.Length / 2;
				int split = Enumerable.Range(0, header.Length).Where(i => header[i] == ' ').OrderBy(i => Math.Abs(i - middle)).First();
				data[0][c] = header.Substring(0, split) + "\n" + header.Substring(split + 1);
			}
		}

		/// <summary>
		/// Column widths fit the widest text with a margin of one text height; each row is
		/// rowHeightFactor times its text height per line of text.
		/// </summary>
		static TableDimensions Measure(List<List<string>> data, TableTextTypes types, double rowHeightFactor)
		{
			TableDimensions dimensions = new TableDimensions();
			FontParameters font = dimensions.fontParameters;
			font.headerSize = TextSize(types.headerType);
			font.textSize = TextSize(types.textType);
			font.footerSize = TextSize(types.footerType);
			font.textBorderHeight = ParameterUtils.GetParameterValueAsDoubleNotNullable(types.textType, BuiltInParameter.LEADER_OFFSET_SHEET);
			font.footerBorderHeight = ParameterUtils.GetParameterValueAsDoubleNotNullable(types.footerType, BuiltInParameter.LEADER_OFFSET_SHEET);

			for (int r = 0; r < data.Count; r++)
			{
				double size = r == 0 ? font.headerSize : r == data.Count - 1 ? font.footerSize : font.textSize;
				dimensions.tableHeightArray.Add(size * rowHeightFactor * data[r].Max(text => text.Split('\n').Length));
			}
			for (int c = 0; c < data[0].Count; c++)
			{
				double width = 0;
				for (int r = 0; r < data.Count; r++)
					width = Math.Max(width, TextWidth(data[r][c], r == 0 ? types.headerType : r == data.Count - 1 ? types.footerType : types.textType));
				dimensions.dimensionsWidthArray.Add(width + font.textSize);
				dimensions.cellsWidthArray.Add(width + 2 * font.textSize);
			}
			return dimensions;
		}

		/// <summary>
		/// Draws the grid as the form is set; does nothing without rows, text types or a view.
		/// </summary>
		internal void DrawTable()
		{
			Document doc = uiApp.ActiveUIDocument.Document;
			ViewItem target = comboBoxView.SelectedItem as ViewItem;
			List<List<string>> data = GetData();
			TableTextTypes types = new TableTextTypes
			{
				headerType = comboBoxHeaderType.SelectedItem as TextNoteType,
				textType = comboBoxTextType.SelectedItem as TextNoteType,
				footerType = comboBoxFooterType.SelectedItem as TextNoteType
			};
			if (target == null || data.Count < 2 || data[0].Count == 0 || types.headerType == null || types.textType == null || types.footerType == null)
				return;

			bool update = target.View != null && !target.Active;
			string draftingName = target.View == null ? textBoxTableName.Text.Trim() : "";
			if (target.View == null && new FilteredElementCollector(doc).OfClass(typeof(View)).Any(v => v.Name == draftingName))
			{
				MessageBox.Show(string.Format(Localization.GetString("messageViewNameInUse"), draftingName), ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}

			double rowHeightFactor = (double)numericUpDownRowHeightFactor.Value;
			if (checkBoxWrap.Checked)
				WrapHeaders(data, types);
			TableDimensions dimensions = Measure(data, types, rowHeightFactor);
			List<DataFormattingSettings> formatting = GetFormatting();

			Transaction t = null;
			if (!modeless)
			{
				t = new Transaction(doc, textBoxTableName.Text);
				t.Start();
			}
			try
			{
				View view = target.View ?? ViewDrafting.Create(doc, DraftingTypeId());
				InitializeTable.DrawDataTable(uiApp, update, view, draftingName, data, formatting.Select(f => f.headerAlignment).ToList(), formatting.Select(f => f.textAlignment).ToList(),
					types, checkBoxWrap.Checked, rowHeightFactor, (int)numericUpDownRowsPerTable.Value, dimensions, formatting, modeless);
				if (t != null)
					t.Commit();
			}
			catch (Exception ex)
			{
				// A table that failed part way is not kept: its transaction is rolled back.
				if (t != null)
					t.RollBack();
				MessageBox.Show(ex.Message, ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			if (executor != null)
				executor(DrawTable);
			else
				DrawTable();
			DialogResult = DialogResult.OK;
			Close();
		}
	}
}
