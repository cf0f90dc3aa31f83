using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.BID
{
    /// <summary>
    /// Asks for the categories to work on: the model categories that have elements in the
    /// document (or those of CategoryIds), with the preselected ones checked.
    /// </summary>
    public class ModifyElementsCategories
    {
        private readonly Document _document;

        public List<Category> PreselectedCategories;
        public List<int> CategoryIds;
        public bool MultiSelect = true;
        public List<Category> SelectedCategories;

        public ModifyElementsCategories(Document document)
        {
            _document = document;
        }

        /// <summary>The document's categories offered to the user, by name.</summary>
        public List<Category> GetAvailableCategories()
        {
            // Categories are taken from instances only, so a category that has only types in the
            // document is not offered. A null or empty CategoryIds means no restriction.
            return new FilteredElementCollector(_document).WhereElementIsNotElementType()
                .Select(e => e.Category)
                .Where(c => c != null && c.CategoryType == CategoryType.Model && (CategoryIds == null || CategoryIds.Count == 0 || CategoryIds.Contains(c.Id.IntegerValue)))
                .GroupBy(c => c.Id.IntegerValue).Select(g => g.First()).OrderBy(c => c.Name).ToList();
        }

        /// <summary>True when the user confirmed a choice; the categories are then in SelectedCategories.</summary>
        public bool PromptSelectCategoryWithCategoryGroupingTabs(string caption)
        {
            List<Category> available = GetAvailableCategories();
            using (Form form = new Form())
            {
                form.Text = caption ?? Ac.Mui.Localization.GetString("globalCaptionCategories");
                form.StartPosition = FormStartPosition.CenterScreen;
                form.Width = 320;
                form.Height = 420;
                CheckedListBox list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
                foreach (Category category in available)
                {
                    // Preselection is matched by category id, not by object reference.
                    bool check = PreselectedCategories != null && PreselectedCategories.Any(c => c.Id.IntegerValue == category.Id.IntegerValue);
                    list.Items.Add(category.Name, check);
                }
                if (!MultiSelect)
                    list.ItemCheck += (sender, e) => { if (e.NewValue == CheckState.Checked) foreach (int i in list.CheckedIndices) if (i != e.Index) list.SetItemChecked(i, false); };
                FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
                Button cancel = new Button { Text = Ac.Mui.Localization.GetString("globalCaptionCancel"), DialogResult = DialogResult.Cancel };
                Button ok = new Button { Text = Ac.Mui.Localization.GetString("globalCaptionOK"), DialogResult = DialogResult.OK };
                buttons.Controls.Add(cancel);
                buttons.Controls.Add(ok);
                form.Controls.Add(list);
                form.Controls.Add(buttons);
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                // Cancel or closing the window leaves SelectedCategories as it was.
                if (form.ShowDialog() != DialogResult.OK)
                    return false;
                // Checked indices map back to available because the items were added in its order
                // and the list is not sorted.
                SelectedCategories = list.CheckedIndices.Cast<int>().Select(i => available[i]).ToList();
                return true;
            }
        }
    }
}
