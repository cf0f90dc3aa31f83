/*
 * Lets the user choose and order the fields that elements are filtered by. A checkbox list holds
 * one row per field key, labelled with its localized caption and sorted alphabetically, with
 * Category and Level checked at start. Callers can pin keys at the tail (FixCategories), preset
 * checked keys at the top (SetSelectedLevels) or remove keys (HideLevels), then read
 * SelectedFilter for the checked keys in list order. The check, selection and move-down handlers
 * share the positions in _fixedIndices to keep pinned rows checked, unselectable and unpassable.
 * OK and Cancel clicks are forwarded as OkClicked and CancelClicked, and check changes as
 * SelectionChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ac.Mui;
using GalleTor.Revit.Extentions.ElementsFilter;

namespace GalleTor.Revit.Extentions.ElementsFilter.Forms
{
	public class ElementFilterControl : UserControl
	{
		#region Windows Form Designer generated code

		/// <summary>
		/// List positions of the rows pinned by FixCategories, or null until that method gets a
		/// non-null list. These are indices, not keys, so they match the pinned rows only while the
		/// list keeps its length and those rows stay at the tail.
		/// </summary>
		System.Collections.Generic.List<int> _fixedIndices;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Each row's Name is a GlobalConstants key and its Text the localized caption; check boxes
		/// mark the fields in the filter.
		/// </summary>
		internal System.Windows.Forms.ListView listViewFilterLevelList;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanelOKCancelMove;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
		internal System.Windows.Forms.Button buttonMoveDown;
		internal System.Windows.Forms.Button buttonMoveUp;
		public System.Windows.Forms.Button buttonOK;
		public System.Windows.Forms.Button buttonCancel;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonMoveDown = new System.Windows.Forms.Button();
			this.buttonMoveUp = new System.Windows.Forms.Button();
			this.listViewFilterLevelList = new System.Windows.Forms.ListView();
			this.tableLayoutPanelOKCancelMove = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanelOKCancelMove.SuspendLayout();
			this.tableLayoutPanelMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonCancel
			// 
			this.buttonCancel.AutoSize = true;
			this.buttonCancel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.buttonCancel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.buttonCancel.Location = new System.Drawing.Point(89, 32);
			this.buttonCancel.MinimumSize = new System.Drawing.Size(80, 0);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(89, 23);
			this.buttonCancel.TabIndex = 0;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonOK
			// 
			this.buttonOK.AutoSize = true;
			this.buttonOK.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.buttonOK.Dock = System.Windows.Forms.DockStyle.Fill;
			this.buttonOK.Location = new System.Drawing.Point(3, 32);
			this.buttonOK.MinimumSize = new System.Drawing.Size(80, 0);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(80, 23);
			this.buttonOK.TabIndex = 0;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonMoveDown
			// 
			this.buttonMoveDown.Dock = System.Windows.Forms.DockStyle.Fill;
			this.buttonMoveDown.Enabled = false;
			this.buttonMoveDown.Location = new System.Drawing.Point(89, 3);
			this.buttonMoveDown.Name = "buttonMoveDown";
			this.buttonMoveDown.Size = new System.Drawing.Size(89, 23);
			this.buttonMoveDown.TabIndex = 1;
			this.buttonMoveDown.Text = "Move &Down";
			this.buttonMoveDown.UseVisualStyleBackColor = true;
			this.buttonMoveDown.Click += new System.EventHandler(this.moveDownButton_Click);
			// 
			// buttonMoveUp
			// 
			this.buttonMoveUp.Dock = System.Windows.Forms.DockStyle.Fill;
			this.buttonMoveUp.Enabled = false;
			this.buttonMoveUp.Location = new System.Drawing.Point(3, 3);
			this.buttonMoveUp.Name = "buttonMoveUp";
			this.buttonMoveUp.Size = new System.Drawing.Size(80, 23);
			this.buttonMoveUp.TabIndex = 0;
			this.buttonMoveUp.Text = "Move &Up";
			this.buttonMoveUp.UseVisualStyleBackColor = true;
			this.buttonMoveUp.Click += new System.EventHandler(this.moveUpButton_Click);
			// 
			// listViewFilterLevelList
			// 
			this.listViewFilterLevelList.CheckBoxes = true;
			this.listViewFilterLevelList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewFilterLevelList.FullRowSelect = true;
			this.listViewFilterLevelList.HideSelection = false;
			this.listViewFilterLevelList.Location = new System.Drawing.Point(3, 3);
			this.listViewFilterLevelList.Name = "listViewFilterLevelList";
			this.listViewFilterLevelList.Size = new System.Drawing.Size(181, 423);
			this.listViewFilterLevelList.TabIndex = 3;
			this.listViewFilterLevelList.UseCompatibleStateImageBehavior = false;
			this.listViewFilterLevelList.View = System.Windows.Forms.View.List;
			this.listViewFilterLevelList.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.filterLevelList_ItemCheck);
			this.listViewFilterLevelList.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.filterLevelList_ItemChecked);
			this.listViewFilterLevelList.SelectedIndexChanged += new System.EventHandler(this.filterLevelList_SelectedIndexChanged);
			// 
			// tableLayoutPanelOKCancelMove
			// 
			this.tableLayoutPanelOKCancelMove.AutoSize = true;
			this.tableLayoutPanelOKCancelMove.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanelOKCancelMove.ColumnCount = 2;
			this.tableLayoutPanelOKCancelMove.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanelOKCancelMove.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanelOKCancelMove.Controls.Add(this.buttonCancel, 1, 1);
			this.tableLayoutPanelOKCancelMove.Controls.Add(this.buttonMoveUp, 0, 0);
			this.tableLayoutPanelOKCancelMove.Controls.Add(this.buttonOK, 0, 1);
			this.tableLayoutPanelOKCancelMove.Controls.Add(this.buttonMoveDown, 1, 0);
			this.tableLayoutPanelOKCancelMove.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanelOKCancelMove.Location = new System.Drawing.Point(3, 432);
			this.tableLayoutPanelOKCancelMove.Name = "tableLayoutPanelOKCancelMove";
			this.tableLayoutPanelOKCancelMove.RowCount = 2;
			this.tableLayoutPanelOKCancelMove.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelOKCancelMove.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelOKCancelMove.Size = new System.Drawing.Size(181, 58);
			this.tableLayoutPanelOKCancelMove.TabIndex = 4;
			// 
			// tableLayoutPanelMain
			// 
			this.tableLayoutPanelMain.AutoSize = true;
			this.tableLayoutPanelMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanelMain.ColumnCount = 1;
			this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanelMain.Controls.Add(this.listViewFilterLevelList, 0, 0);
			this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelOKCancelMove, 0, 1);
			this.tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
			this.tableLayoutPanelMain.RowCount = 2;
			this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelMain.Size = new System.Drawing.Size(187, 493);
			this.tableLayoutPanelMain.TabIndex = 5;
			// 
			// ElementFilterControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.tableLayoutPanelMain);
			this.Name = "ElementFilterControl";
			this.Size = new System.Drawing.Size(187, 493);
			this.tableLayoutPanelOKCancelMove.ResumeLayout(false);
			this.tableLayoutPanelOKCancelMove.PerformLayout();
			this.tableLayoutPanelMain.ResumeLayout(false);
			this.tableLayoutPanelMain.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		public ElementFilterControl()
		{
			InitializeComponent();
			// Initializing texts from Muitanslations class. Name of each button on the form corresponds to the 
			// tag in the MuiTranslation file.
			Localization.SetControlsText(this);

			// Initialization of elements category names in the list.
			InitializeItems();

			// Must run after InitializeItems, because SetDefaultValues finds rows by key and the
			// key indexer returns null for a missing row.
			SetDefaultValues();
		}

		/// <summary>
		/// Initializes all elements filter.
		/// </summary>
		private void InitializeItems()
		{
			// Rows are keyed by Name so that later calls can find them with Items[key]; their
			// display Text is set just below.
			System.Windows.Forms.ListViewItem[] items = new[]
		                                                	{
		                                                		new System.Windows.Forms.ListViewItem()
		                                                			{Name = GlobalConstants.Global_Document},
		                                                		new System.Windows.Forms.ListViewItem()
		                                                			{Name = GlobalConstants.Global_Level},
		                                                		new System.Windows.Forms.ListViewItem()
		                                                			{Name = GlobalConstants.Global_Department},
		                                                		new System.Windows.Forms.ListViewItem()
		                                                			{Name = GlobalConstants.Global_RoomName},
		                                                		new System.Windows.Forms.ListViewItem()
		                                                			{Name = GlobalConstants.Global_RoomNumber},
		                                                		new System.Windows.Forms.ListViewItem()
		                                                			{Name = GlobalConstants.Global_Category},
		                                                		new System.Windows.Forms.ListViewItem()
		                                                			{Name = GlobalConstants.Global_Family},
		                                                		new System.Windows.Forms.ListViewItem()
		                                                			{Name = GlobalConstants.Global_Type},
		                                                		new System.Windows.Forms.ListViewItem()
		                                                			{Name = GlobalConstants.Global_Phase},
		                                                		new System.Windows.Forms.ListViewItem()
		                                                			{Name = GlobalConstants.Global_Mark},
		                                                		new System.Windows.Forms.ListViewItem()
		                                                			{Name = GlobalConstants.Global_Id},
		                                                		new System.Windows.Forms.ListViewItem()
		                                                			{Name = GlobalConstants.Global_Functionality},
		                                                		new System.Windows.Forms.ListViewItem()
		                                                			{Name = GlobalConstants.Global_HostFamily},
		                                                		new System.Windows.Forms.ListViewItem()
		                                                			{Name = GlobalConstants.Global_HostType},
		                                                		new System.Windows.Forms.ListViewItem()
		                                                			{Name = GlobalConstants.Global_HostMark},
		                                                		new System.Windows.Forms.ListViewItem()
		                                                			{Name = GlobalConstants.Global_HostID},
		                                                		new System.Windows.Forms.ListViewItem()
		                                                			{Name = GlobalConstants.Global_SpaceName},
		                                                		new System.Windows.Forms.ListViewItem()
		                                                			{Name = GlobalConstants.Global_SpaceNumber},
		                                                		new System.Windows.Forms.ListViewItem()
		                                                			{Name = GlobalConstants.Global_ZoneName},
		                                                		new System.Windows.Forms.ListViewItem()
		                                                			{Name = GlobalConstants.Global_SystemType},
		                                                		new System.Windows.Forms.ListViewItem()
		                                                			{Name = GlobalConstants.Global_SystemName},
		                                                		new System.Windows.Forms.ListViewItem()
		                                                			{Name = GlobalConstants.Global_BID_Phase},
		                                                		new System.Windows.Forms.ListViewItem()
		                                                			{Name = GlobalConstants.Global_BID_Keynote}
		                                                	};
			// Localizing names to the desired language:
			foreach (ListViewItem item in items)
			{
				item.Text = Localization.GetString(item.Name);
			}
			// The 23 rows are sorted by localized text, so their starting order depends on the
			// active language.
			listViewFilterLevelList.Items.AddRange(
				items.OrderBy(i => i.Text).ToArray());

		}

		/// <summary>
		/// Gets or sets minimum size of the form.
		/// </summary>
		/// <returns>Minimal size.</returns>
		private new Size MinimumSize
		{
			// Hides the base MinimumSize: reading it returns the current Size, and setting it can
			// only grow the control.
			get { return Size; }
			set
			{
				// Example: at 187x493, a value of 200x500 resizes the control to 200x500, while
				// 150x600 is ignored because the width would shrink.
				if (Size.Height <= value.Height && Size.Width <= value.Width)
				{
					Size = value;
				}
			}
		}


		public bool CancelButtonVisible
		{
			get { return buttonCancel.Visible; }
			set { buttonCancel.Visible = value; }
		}

		/// <summary>
		/// Fixes the given categories as always checked at the end of the list.
		/// </summary>
		/// <param name="fixedCategories">Categories to fix.</param>
		public void FixCategories(System.Collections.Generic.IList<string> fixedCategories)
		{
			// A null argument leaves _fixedIndices as it was; a non-null list replaces any earlier
			// pins.
			if (fixedCategories != null)
			{
				_fixedIndices = new System.Collections.Generic.List<int>();
				// Placed last to first, so each removal happens above the tail slots already
				// filled and the reinsertion restores their recorded positions.
				foreach (var currentFixedCategory in fixedCategories.Reverse())
				{
					// Keys that are not in the list give null and are skipped, but their slot
					// still counts in itemsBelow for the other keys.
					var currentFixedItem = listViewFilterLevelList.Items[currentFixedCategory];
					if (currentFixedItem != null)
					{
						// Greys the row and checks it; after this, filterLevelList_ItemCheck keeps
						// it checked through its recorded index.
						currentFixedItem.ForeColor = SystemColors.InactiveCaptionText;
						currentFixedItem.Checked = true;
						// Magic to preserve the order of the elements.
						var itemsBelow =
							fixedCategories.Count - 1 - fixedCategories.IndexOf(currentFixedItem.Name);
						// With 23 rows and keys [A, B], B is placed first with itemsBelow 0 and
						// index 22, and it is appended because the count is 22 after removal. A
						// then gets itemsBelow 1 and index 21, so B stays last.
						var indexToInsert =
							listViewFilterLevelList.Items.Count - 1 - itemsBelow;
						listViewFilterLevelList.Items.Remove(currentFixedItem);
						// A target equal to the count after removal means the end of the list,
						// which Add reaches.
						if (indexToInsert == listViewFilterLevelList.Items.Count)
						{
							listViewFilterLevelList.Items.Add(currentFixedItem);
						}
						else
						{
							listViewFilterLevelList.Items.Insert(indexToInsert, currentFixedItem);
						}
						// Indices are recorded in reverse key order, for example [22, 21] in the
						// case above.
						_fixedIndices.Add(indexToInsert);
					}
				}
			}
		}

		/// <summary>
		/// Sets the selected Filter.
		/// </summary>
		/// <param name="filter">Current Filter to select.</param>
		public void SetSelectedLevels(System.Collections.Generic.IEnumerable<string> filter)
		{
			// A null filter changes nothing, and the current check marks stay as they are.
			if (filter != null)
			{
				// First deselect all:
				foreach (System.Windows.Forms.ListViewItem item in listViewFilterLevelList.Items)
				{
					item.Checked = false;
				}
				// Adding all levels in the filter, placing it to top
				for (var i = filter.Count() - 1; i >= 0; i--)
				{
					// Walking backwards and inserting at 0 leaves the keys at the top in filter
					// order: for [X, Y], Y goes to 0 and then X goes above it. Each row is
					// replaced by a new row built from the key, so styling from the old row does
					// not carry over.
					listViewFilterLevelList.Items.Remove(listViewFilterLevelList.Items[filter.ElementAt(i)]);
					listViewFilterLevelList.Items.Insert(0, filter.ElementAt(i), Localization.GetString(filter.ElementAt(i)), string.Empty).
						Checked = true;
				}
				
			}
		}

		/// <summary>
		/// Works like the overload above, but the new rows show the key itself as their text
		/// instead of a localized caption.
		/// </summary>
		public void SetSelectedLevels(System.Collections.Generic.List<string> fieldList, System.Collections.Generic.List<string> filter)
		{
			if (filter != null)
			{
				// First deselect all:
				foreach (System.Windows.Forms.ListViewItem item in listViewFilterLevelList.Items)
				{
					item.Checked = false;
				}
				// Adding all levels in the filter, placing it to top
				for (int i = filter.Count - 1;i >= 0; i--)
				{
					listViewFilterLevelList.Items.Remove(listViewFilterLevelList.Items[filter.ElementAt(i)]);
					listViewFilterLevelList.Items.Insert(0, filter.ElementAt(i), filter.ElementAt(i), string.Empty).
						Checked = true;
				}
				
			}
		}

		/// <summary>
		/// Removes the rows for the given keys entirely, so they cannot be checked and never appear
		/// in SelectedFilter.
		/// </summary>
		public void HideLevels(System.Collections.Generic.IEnumerable<string> hiddenCategories)
		{
			if (hiddenCategories != null)
			{
				// Removing all elements:
				foreach (var vHiddenCategory in hiddenCategories)
				{
					listViewFilterLevelList.Items.Remove(
						listViewFilterLevelList.Items[vHiddenCategory]);
				}
			}
		}

		/// <summary>
		/// Gets the selected Filter.
		/// </summary>
		/// <returns>Selected filter.</returns>
		public System.Collections.Generic.List<string> SelectedFilter
		{
			get
			{
				// Builds a new list on each read with the Names of the checked rows from top to
				// bottom, pinned rows included. The list is empty when no row is checked.
				var filter = new System.Collections.Generic.List<string>();
				foreach (int index in listViewFilterLevelList.CheckedIndices)
				{
					filter.Add((listViewFilterLevelList.Items[index]).Name);
				}
				return filter;
			}
		}

		/// <summary>
		/// Sets default filter for selecting elements.
		/// </summary>
		private void SetDefaultValues()
		{
			// Checks Category and Level at start; SetSelectedLevels unchecks every row before
			// applying its own keys.
			listViewFilterLevelList.Items[GlobalConstants.Global_Category].Checked = true;
			listViewFilterLevelList.Items[GlobalConstants.Global_Level].Checked = true;
		}

		private void moveUpButton_Click(object sender, EventArgs e)
		{
			// Each selected row that is not already at the top is removed and inserted one place
			// higher. Selected is set again on the inserted row so that the selection moves with
			// it.
			foreach (ListViewItem item in listViewFilterLevelList.SelectedItems)
			{
				if (item.Index > 0)
				{
					var itemIndex = item.Index;
					var moveUpButtonItem = item;
					listViewFilterLevelList.Items.RemoveAt(itemIndex);
					listViewFilterLevelList.Items.Insert(
						itemIndex - 1, moveUpButtonItem)
						.Selected = true;
				}
			}
		}

		private void moveDownButton_Click(object sender, EventArgs e)
		{
			// Runs bottom-up so that a lower selected item moves before the one above it, keeping
			// adjacent selected rows from swapping with each other. The last row, and the row above a
			// fixed one, stay put.
			for (int i = listViewFilterLevelList.SelectedItems.Count - 1;
				 i >= 0; i--)
			{
				ListViewItem item = listViewFilterLevelList.SelectedItems[i];
				// Example: with 23 rows and pinned indices 21 and 22, a selected row at 20 stays
				// because 21 is pinned, and a row at 22 stays because it is last.
				if (item.Index < listViewFilterLevelList.Items.Count - 1 &&
					(_fixedIndices == null || !_fixedIndices.Contains(item.Index + 1)))
				{
					var itemIndex = item.Index;
					var moveDownButtonItem =item;
					listViewFilterLevelList.Items.RemoveAt(itemIndex);
					listViewFilterLevelList.Items.Insert(
						itemIndex + 1, moveDownButtonItem)
						.Selected = true;
				}
			}
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			if (CancelClicked != null)
			{
				CancelClicked(this, new EventArgs());
			}
		}

		private void saveFilterButton_Click(object sender, EventArgs e)
		{
			if (OkClicked != null)
			{
				OkClicked(this, new EventArgs());
			}
		}

		private void filterLevelList_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Drops pinned rows from the selection so the move buttons never act on them. Both
			// buttons are then enabled only when another row remains selected.
			if (_fixedIndices != null)
			{
				foreach (int vIndex in _fixedIndices)
				{
					if (listViewFilterLevelList.SelectedIndices.Contains(vIndex))
					{
						listViewFilterLevelList.SelectedIndices.Remove(vIndex);
					}
				}
			}
			buttonMoveDown.Enabled = listViewFilterLevelList.SelectedIndices.Count > 0;
			buttonMoveUp.Enabled = listViewFilterLevelList.SelectedIndices.Count > 0;
		}

		/// <summary>
		/// Occurs when 'OK' button is clicked.
		/// </summary>
		public event EventHandler OkClicked;
		/// <summary>
		/// Occurs when 'Cancel' button is clicked.
		/// </summary>
		public event EventHandler CancelClicked;
		/// <summary>
		/// Occurs when selection of items in Filter list is changed.
		/// </summary>
		public event EventHandler SelectionChanged;

		/// <summary>
		/// Runs once for each row whose check state changes, so a bulk update such as
		/// SetSelectedLevels can raise SelectionChanged several times.
		/// </summary>
		private void filterLevelList_ItemChecked(object sender, ItemCheckedEventArgs e)
		{
			if (SelectionChanged != null)
			{
				SelectionChanged(this, new EventArgs());
			}
		}

		private void filterLevelList_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (_fixedIndices != null)
			{
				// Runs before a check change takes effect, so setting NewValue here keeps a pinned
				// position checked however the change was made.
				if (_fixedIndices.Contains(e.Index))
				{
					e.NewValue = CheckState.Checked;
				}
			}
		}

		/// <summary>
		/// Forwards the OK click to OkClicked handlers; if none are attached, the click has no
		/// effect.
		/// </summary>
		private void buttonOK_Click(object sender, EventArgs e)
		{
			if (OkClicked != null)
			{
				OkClicked(this, new EventArgs());
			}
		}


		/// <summary>
		/// Forwards the Cancel click to CancelClicked handlers; if none are attached, the click has
		/// no effect.
		/// </summary>
		private void buttonCancel_Click(object sender, EventArgs e)
		{
			if (CancelClicked != null)
			{
				CancelClicked(this, new EventArgs());
			}
		}
	}
}
