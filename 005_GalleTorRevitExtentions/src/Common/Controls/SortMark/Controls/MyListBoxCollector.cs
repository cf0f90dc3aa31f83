/*
 * Keeps two item lists in step with two list boxes: everything in AllItems that SelectedItems
 * lacks goes to ListBoxAll, and SelectedItems, in its own order, goes to ListBoxSelected. Every
 * change, whether a property set or a button handler, edits the collections first and then calls
 * RefreshLists to rebuild both boxes from them. Button actions raise ItemsChanged afterwards;
 * setting the properties does not.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using GalleTor.Revit.Extentions.Common.Controls.SortMark.HellperClasses;

using Ac.Mui;

namespace GalleTor.Revit.Extentions.Common.Controls.SortMark.Controls
{
    /// <summary>
    /// Two lists: the items still available on the left, the chosen ones in their order on the right.
    /// </summary>
    public partial class MyListBoxCollector
    {
        /// <summary>
        /// Never null, because both setters replace null with an empty list. The getters hand out
        /// the live lists, so editing them directly shows nothing until a setter or a button
        /// rebuilds the boxes.
        /// </summary>
        private MyListBoxItems _allItems = new MyListBoxItems();
        private MyListBoxItems _selectedItems = new MyListBoxItems();

        public event EventHandler ItemsChanged;

        public MyListBoxCollector()
        {
            InitializeComponent();
            Load += MyListBoxCollector_Load;
        }

        private void MyListBoxCollector_Load(object sender, EventArgs e)
        {
            Localization.SetControlsText(this);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public MyListBoxItems AllItems
        {
            get { return _allItems; }
            set
            {
                _allItems = value ?? new MyListBoxItems();
                RefreshLists();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public MyListBoxItems SelectedItems
        {
            get { return _selectedItems; }
            set
            {
                _selectedItems = value ?? new MyListBoxItems();
                RefreshLists();
            }
        }

        /// <summary>
        /// Sorts the available items; the chosen ones keep their order.
        /// </summary>
        public bool Sorted
        {
            get { return ListBoxAll.Sorted; }
            set { ListBoxAll.Sorted = value; }
        }

        /// <summary>
        /// Rebuilds both boxes from scratch, which drops their selection; an item is offered as
        /// available only while _selectedItems does not contain it.
        /// </summary>
        private void RefreshLists()
        {
            ListBoxAll.Items.Clear();
            ListBoxSelected.Items.Clear();

            MyListBoxItems available = new MyListBoxItems();
            available.AddRange(_allItems.Where(x => !_selectedItems.Contains(x)));
            available.ToListBoxItems(ListBoxAll.Items);
            _selectedItems.ToListBoxItems(ListBoxSelected.Items);
        }

        private void OnItemsChanged()
        {
            if (ItemsChanged != null)
                ItemsChanged(this, EventArgs.Empty);
        }

        private void ButtonAdd_Click(object sender, EventArgs e)
        {
            if (ListBoxAll.SelectedItems.Count == 0)
                return;

            // Appends after the items already chosen, in the order the box reports its selection.
            _selectedItems.AddRange(ListBoxAll.SelectedItems.Cast<MyListBoxItem>());
            RefreshLists();
            OnItemsChanged();
        }

        private void ButtonRemove_Click(object sender, EventArgs e)
        {
            if (ListBoxSelected.SelectedItems.Count == 0)
                return;

            foreach (MyListBoxItem item in ListBoxSelected.SelectedItems.Cast<MyListBoxItem>().ToList())
                _selectedItems.Remove(item);
            RefreshLists();
            OnItemsChanged();
        }

        private void ButtonUp_Click(object sender, EventArgs e)
        {
            MoveItem(-1);
        }

        private void ButtonDown_Click(object sender, EventArgs e)
        {
            MoveItem(1);
        }

        /// <summary>
        /// Moves the chosen item one place up (-1) or down (1) and keeps it selected.
        /// </summary>
        private void MoveItem(int step)
        {
            // Relies on ListBoxSelected listing _selectedItems in the same order, so its index
            // addresses the list. Example: index 2 with step -1 gives 1; index 0 with step -1
            // gives -1, and nothing moves.
            int index = ListBoxSelected.SelectedIndex;
            int newIndex = index + step;
            if (index < 0 || newIndex < 0 || newIndex >= _selectedItems.Count)
                return;

            MyListBoxItem item = _selectedItems[index];
            _selectedItems.RemoveAt(index);
            _selectedItems.Insert(newIndex, item);
            RefreshLists();
            // The rebuild cleared the selection, so the moved item is selected again and repeated
            // clicks keep moving it.
            ListBoxSelected.SelectedIndex = newIndex;
            OnItemsChanged();
        }
    }
}
