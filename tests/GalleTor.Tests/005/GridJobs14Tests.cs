/*
 * Integration tests that open the BID grid on the doors of gridjobs.xml and run jobs from its side
 * menu or its draw button. Open clears the grid's working files, can write a column set, selects
 * door 105, runs BidDataCommand and takes the grid from the newest FormBidData. Run selects one
 * column's cells, clicks a menu item found by its Tag, and pumps messages until a new dialog has
 * been answered and no transaction is open. The first dialog is filled through host.Fill and any
 * dialog nested inside it through AnswerNext. Results are checked on a copy saved and reopened by
 * Saved, so only what persisted counts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.Revit.Extentions.BIDGUI;
using GalleTor.Revit.Extentions.BIDGUI.Commands;
using GalleTor.Revit.Extentions.BIDGUI.Forms;
using GalleTor.Revit.Extentions.BIDGUI.Forms.NamingConfiguration;
using GalleTor.Revit.Extentions.BIDGUI.UserControls;
using GalleTor.Revit.Extentions.Common.Controls;
using GalleTor.Revit.Extentions.Common.Controls.SortMark.Config;
using GalleTor.Revit.Extentions.Utilities;
using Xunit;

namespace GalleTor.Tests.Extentions
{
    /// <summary>
    /// Jobs started from the BID grid on the doors of tests/data/gridjobs.xml: Sort &amp; Mark, type
    /// naming, formula values and the drawn table; the dialogs are answered through TestHost.Fill.
    /// </summary>
    public class GridJobs14Tests
    {
        /// <summary>The grid's working files for doors, its columns, grouping and formulas.</summary>
        static void ResetWorkingFiles()
        {
            // Deleting all three files makes each test start from the library's defaults;
            // File.Delete does nothing when a file is absent.
            foreach (string name in new[] { "sp_Doors.xml", "grouping_sp_Doors.xml", "formulas_sp_Doors.xml" })
                File.Delete(ApplicationData.GetFileName(name, false));
        }

        /// <summary>Opens the grid on the doors (with the working columns given, else the library's) showing all rows.</summary>
        static UcBidData Open(TestHost host, params string[] columns)
        {
            ResetWorkingFiles();
            // Each column is stored as a ParameterInfo built from door 105's parameter of that
            // name, so every name given must exist on that door.
            if (columns.Length > 0)
                ApplicationData.SerializeXml(columns.Select(c => new GalleTor.ElementExtentions.ParameterInfo(host.Document.GetElement(new ElementId(105)).LookupParameter(c), true)).ToList(), "sp_Doors.xml");
            host.UiApp.ActiveAddInId = new AddInId(new Guid("5b1f0c2e-8a1d-4a47-9a53-0c6f1e2a0005"));
            host.UiApp.ActiveUIDocument.Selection.SetElementIds(new List<ElementId> { new ElementId(105) });
            Assert.Equal(Result.Succeeded, host.Run(new BidDataCommand()));
            // The form the command just opened, taken as the last open FormBidData.
            UcBidData grid = Application.OpenForms.OfType<FormBidData>().Last().bidData;
            grid.treeView.SelectedNode = grid.treeView.Nodes[0];
            return grid;
        }

        /// <summary>
        /// Walks nested containers, parent before children, so controls inside panels and splitters
        /// are found too.
        /// </summary>
        static IEnumerable<T> All<T>(Control c) where T : Control =>
            c.Controls.Cast<Control>().SelectMany(k => (k is T t ? new[] { t } : new T[0]).Concat(All<T>(k)));

        /// <summary>
        /// Single throws when the control is missing or the name is used twice.
        /// </summary>
        static T Named<T>(Control c, string name) where T : Control => All<T>(c).Single(k => k.Name == name);

        /// <summary>Selects the column's cells in every row and clicks the command's item of the side menu.</summary>
        static void Run(TestHost host, UcBidData grid, string command, string column)
        {
            // Clearing first leaves only this column's cells selected for the job.
            grid.dataGridView.ClearSelection();
            foreach (DataGridViewRow row in grid.dataGridView.Rows)
                row.Cells[column].Selected = true;
            // The caption count before the click; the wait below ends only once a further dialog
            // has been answered.
            int answered = host.Captions.Count;
            // Menu items are matched by Tag, which holds the command constant, not by their
            // display text.
            grid.CommandsController.menuStrip.Items.OfType<ToolStripMenuItem>().Single(i => (string)i.Tag == command).PerformClick();
            // Waits until one more dialog has been answered and the document is no longer
            // modifiable, which means the job's transaction has been committed or rolled back.
            TestHost.Pump(() => host.Captions.Count > answered && !host.Document.IsModifiable);
        }

        /// <summary>
        /// The host's timer doesn't tick while it clicks an OK, so a dialog that the OK (or a fill) opens gets a
        /// timer of its own.
        /// </summary>
        static void AnswerNext(Action<Form> fill)
        {
            // A snapshot of the forms open now, so the dialog that opens later can be told apart
            // from them.
            var open = Application.OpenForms.Cast<Form>().ToList();
            // A Windows Forms timer ticks through the message loop, so it still fires while the OK
            // click sits in another dialog's modal loop.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // The newest dialog is a modal form missing from the snapshot.
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && !open.Contains(f));
                // Nothing new is open yet; the next tick looks again.
                if (dialog == null)
                    return;
                // Disposed before fill runs, so it fires only once even if fill or the OK click
                // opens another modal loop.
                timer.Dispose();
                fill(dialog);
                // The first button captioned OK closes the dialog with its answer.
                All<Button>(dialog).First(b => b.Text == "OK").PerformClick();
            };
            timer.Start();
        }

        static Document Saved(Document doc)
        {
            // The same path is used on every call, so each save overwrites the last.
            string path = Path.Combine(TestHost.TempFolder(), "saved.xml");
            doc.SaveAs(path);
            // Reopened through a new Application, so the checks read what was saved rather than
            // the live document.
            return new Autodesk.Revit.ApplicationServices.Application().OpenDocumentFile(path);
        }

        /// <summary>
        /// Reads the built-in Mark parameter of the element as text.
        /// </summary>
        static string Mark(Document doc, int id) => doc.GetElement(new ElementId(id)).get_Parameter(BuiltInParameter.ALL_MODEL_MARK).AsString();

        [Fact]
        public void SortAndMarkNumbersTheDoorsByRoomPerLevelAndASecondRunKeepsTheirNumbers()
        {
            using (var host = new TestHost(TestHost.Data("gridjobs.xml")))
            {
                UcBidData grid = Open(host);
                try
                {
                    // The dialog's configuration is read through reflection from its field named
                    // config and then changed before the host answers OK.
                    void Configure(bool subNumbers) => host.Fill = f =>
                    {
                        var config = (SMConfig)f.GetType().GetField("config").GetValue(f);
                        var p = config.PredefinedParameters;
                        config.NonCompactSorting = subNumbers;
                        // Doors are grouped by level and numbered by room, so numbering starts
                        // again on each level and the doors of one room share a number.
                        config.ParamsGroupBy.Add(p.ParameterLevelName);
                        config.ParamsNumberBy.Clear();
                        config.ParamsNumberBy.Add(p.ParameterRoomNumber);
                        config.Mark.Clear();
                        // The level number with prefix L and separator -, then the sort number
                        // with prefix D; the 3 matches the three digits of D001.
                        config.Mark.Add(new SMMarkPart(p.ParameterLevelNumber, 0, 1, "L", "-", false));
                        config.Mark.Add(new SMMarkPart(p.ParameterSortMarkNumber, 3, 1, "D", "", false));
                        if (subNumbers)
                        {
                            // Sub-numbers order the doors that share a number by UniqueId and add
                            // a part with prefix .; this runs only on the second pass.
                            config.ParamsSubNumberBy.Add(p.ParameterElementUniqueId);
                            config.Mark.Add(new SMMarkPart(p.ParameterSortMarkSubNumber, 0, 1, ".", "", false));
                        }
                    };
                    Configure(false);
                    Run(host, grid, GlobalConstants.menuItemSortMark, "Mark");
                    // offices 101 and 201 first on their level; the doors of one room share a number
                    var saved = Saved(host.Document);
                    // Doors 105 and 107 share D001 on level 1, the same room, and 106 has D002;
                    // level 2 follows the same pattern with 112, 114 and 113.
                    Assert.Equal(new[] { "L1-D001", "L1-D002", "L1-D001", "L2-D001", "L2-D002", "L2-D001" },
                        new[] { 105, 106, 107, 112, 113, 114 }.Select(id => Mark(saved, id)));

                    // office 101 loses its doors: the meeting room's door keeps its number 2
                    using (var t = new Transaction(host.Document, "elsewhere"))
                    {
                        t.Start();
                        // Two doors are deleted in a transaction of their own, outside the grid.
                        host.Document.Delete(new List<ElementId> { new ElementId(105), new ElementId(107) });
                        t.Commit();
                    }
                    // Waits until the grid has dropped the deleted rows, six down to four.
                    TestHost.Pump(() => grid.dataGridView.Rows.Count == 4);
                    Configure(true);
                    Run(host, grid, GlobalConstants.menuItemSortMark, "Mark");
                    saved = Saved(host.Document);
                    // Door 106 keeps D002 though it is now alone on level 1, and 112 and 114,
                    // which share D001, are told apart as .1 and .2.
                    Assert.Equal(new[] { "L1-D002.1", "L2-D001.1", "L2-D002.1", "L2-D001.2" }, new[] { 106, 112, 113, 114 }.Select(id => Mark(saved, id)));
                    // The grid's Mark cells show the new values as well, in row order.
                    Assert.Equal(new[] { "L1-D002.1", "L2-D001.1", "L2-D002.1", "L2-D001.2" },
                        grid.dataGridView.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["Mark"].Value));
                }
                finally { grid.FindForm().Close(); }
            }
        }

        [Fact]
        public void TypesAreNamedFromTheirParametersAndTheSetupIsSaved()
        {
            // The naming setups for doors are kept in one file; deleting it leaves the setup saved
            // here as its only entry.
            string file = ApplicationData.GetFileName("TypeNamingConfiguration__Doors.xml", false);
            File.Delete(file);
            using (var host = new TestHost(TestHost.Data("gridjobs.xml")))
            {
                UcBidData grid = Open(host);
                try
                {
                    host.Fill = f =>
                    {
                        var parameters = Named<ListBox>(f, "listBoxParameters");
                        var parts = Named<DataGridView>(f, "dataGridViewMark");
                        foreach (string name in new[] { "Width", "Fire Rating" })
                        {
                            parameters.ClearSelected();
                            // Each parameter is selected alone and then added, so the parts are
                            // Width and then Fire Rating in that order.
                            parameters.SelectedIndex = parameters.FindStringExact(name);
                            Named<Button>(f, "buttonAddItem").PerformClick();
                        }
                        // Part one becomes D plus the width plus a space, part two the rating in
                        // parentheses: 900 and EI30 give D900 (EI30).
                        parts.Rows[0].Cells["DataGridViewTextBoxColumnPrefix"].Value = "D";
                        parts.Rows[0].Cells["DataGridViewTextBoxColumnSuffix"].Value = " ";
                        parts.Rows[1].Cells["DataGridViewTextBoxColumnPrefix"].Value = "(";
                        parts.Rows[1].Cells["DataGridViewTextBoxColumnSuffix"].Value = ")";
                        // Set up before the Save As click, because that click opens a modal name
                        // dialog and blocks until it closes; the timer types the setup's name into
                        // it.
                        AnswerNext(name => ((FormGetValue)name).TexBoxValue.Text = "Width and rating");
                        Named<Button>(f, "buttonSaveAs").PerformClick();
                    };
                    Run(host, grid, GlobalConstants.menuItemRenameTypeNameByConfiguration, "Mark");

                    // types A and C are alike: C gets " 1"
                    var saved = Saved(host.Document);
                    // Types 31 and 33 produce the same name, so the later one gets " 1" appended
                    // to stay distinct.
                    Assert.Equal(new[] { "D900 (EI30)", "D1000 (EI60)", "D900 (EI30) 1" }, new[] { 31, 32, 33 }.Select(id => saved.GetElement(new ElementId(id)).Name));
                    var setups = (RenameConfiguration)ApplicationData.DeserializeXml(typeof(RenameConfiguration), file);
                    var setup = setups.RenameConfigs.Single();
                    Assert.Equal("Width and rating", setup.Name);
                    // The setup just saved also becomes the current one.
                    Assert.Equal(setup.ConfigGuid, setups.CurrentConfigGuid);
                    // Prefix, parameter name and postfix joined per part show what was stored.
                    Assert.Equal(new[] { "DWidth ", "(Fire Rating)" }, setup.RenameParts.Select(p => p.Prefix + p.ParameterInfo.Name + p.Postfix));
                }
                finally { grid.FindForm().Close(); }
            }
        }

        [Fact]
        public void FormulaValuesAreWrittenToTheRowsElementsAndABadFormulaIsRefused()
        {
            using (var host = new TestHost(TestHost.Data("gridjobs.xml")))
            {
                // The grid is opened with its own working columns, so the Frame Length and
                // Comments columns are there for the jobs.
                UcBidData grid = Open(host, "Mark", "Comments", "Frame Length");
                try
                {
                    // Types the formula and presses Calculate; the host then answers the dialog
                    // with OK.
                    void Formula(string text) => host.Fill = f =>
                    {
                        Named<TextBox>(f, "textBoxFormula").Text = text;
                        Named<Button>(f, "buttonCalculate").PerformClick();
                    };
                    // Internal feet times 304.8 gives millimetres; rounding to 6 places removes
                    // floating-point noise.
                    double FrameLength(Document doc, int id) => Math.Round(doc.GetElement(new ElementId(id)).LookupParameter("Frame Length").AsDouble() * 304.8, 6);

                    // With a height of 2100 mm, widths of 900 and 1000 give 2 × 2100 + 900 = 5100
                    // and 2 × 2100 + 1000 = 5200.
                    Formula("2 * Height + Width");
                    Run(host, grid, GlobalConstants.menuItemCalculateValue, "Frame Length");
                    // The unbalanced parenthesis is refused, so the values from the first formula
                    // stay, as the check below expects.
                    Formula("2 * (Height + Width");
                    Run(host, grid, GlobalConstants.menuItemCalculateValue, "Frame Length");
                    // A text formula: each row's own Mark joined with " door" goes into Comments.
                    Formula("Mark + \" door\"");
                    Run(host, grid, GlobalConstants.menuItemCalculateValue, "Comments");

                    var saved = Saved(host.Document);
                    Assert.Equal(new[] { 5100.0, 5200.0, 5100.0 }, new[] { 105, 106, 107 }.Select(id => FrameLength(saved, id)));
                    Assert.Equal(new[] { "D11 door", "D12 door", "D23 door" }, new[] { 105, 106, 114 }.Select(id => saved.GetElement(new ElementId(id)).LookupParameter("Comments").AsString()));
                    Assert.Contains("D12 door", grid.dataGridView.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["Comments"].Value));
                }
                finally
                {
                    grid.FindForm().Close();
                    // Cleared again because Open wrote its own column file for this test.
                    ResetWorkingFiles();
                }
            }
        }

        [Fact]
        public void TheDrawTableButtonDrawsTheRowsInADraftingViewAndRedrawsOverIt()
        {
            using (var host = new TestHost(TestHost.Data("gridjobs.xml")))
            {
                UcBidData grid = Open(host);
                Document doc = host.Document;
                try
                {
                    // Chooses the drafting view Door Table and four rows per table, then arranges
                    // for the message that follows to be answered with OK and nothing filled.
                    host.Fill = f =>
                    {
                        var views = Named<ComboBox>(f, "comboBoxView");
                        views.SelectedIndex = views.FindStringExact("Door Table");
                        Named<NumericUpDown>(f, "numericUpDownRowsPerTable").Value = 4;
                        AnswerNext(message => { });
                    };
                    // Clicks the grid's draw button and waits the same way Run does.
                    void Draw()
                    {
                        int answered = host.Captions.Count;
                        grid.ButtonDrawTable.PerformClick();
                        TestHost.Pump(() => host.Captions.Count > answered && !doc.IsModifiable);
                    }

                    Draw();
                    // Exactly one drafting view and one group exist after the first draw.
                    var view = new FilteredElementCollector(doc).OfClass(typeof(ViewDrafting)).Cast<ViewDrafting>().Single();
                    var group = new FilteredElementCollector(doc).OfClass(typeof(Group)).Cast<Group>().Single();
                    Assert.Equal("Door Table", group.Name);
                    var notes = new FilteredElementCollector(doc).OwnedByView(view.Id).OfClass(typeof(TextNote)).Cast<TextNote>().ToList();
                    // 6 rows on two pages of 4 and 2, each under the header
                    Assert.Equal(2, notes.Count(n => n.Text == "Mark"));
                    // Sorting by the rounded X coordinate and then by Y from top to bottom reads
                    // the marks column by column across both tables.
                    Assert.Equal(new[] { "D11", "D12", "D13", "D21", "D22", "D23" },
                        notes.Where(n => n.Text.StartsWith("D")).OrderBy(n => Math.Round(n.Coord.X, 6)).ThenByDescending(n => n.Coord.Y).Select(n => n.Text));
                    // The number of detail lines drawn in the view after the first draw.
                    Assert.Equal(22, new FilteredElementCollector(doc).OwnedByView(view.Id).OfClass(typeof(DetailLine)).Count());

                    // moved, then drawn again: a new group takes the old one's place
                    using (var t = new Transaction(doc, "move"))
                    {
                        t.Start();
                        // The group is moved by 5 feet in X and Y before the redraw.
                        ElementTransformUtils.MoveElement(doc, group.Id, new XYZ(5, 5, 0));
                        t.Commit();
                    }
                    Draw();
                    var saved = Saved(doc);
                    var redrawn = new FilteredElementCollector(saved).OfClass(typeof(Group)).Cast<Group>().Single();
                    // The redraw makes a new group, with a new id and the same name, at the moved
                    // group's point.
                    Assert.NotEqual(group.Id, redrawn.Id);
                    Assert.Equal("Door Table", redrawn.Name);
                    Assert.True(new XYZ(5, 5, 0).IsAlmostEqualTo(((LocationPoint)redrawn.Location).Point));
                    // Counts the detail lines and text notes owned by the view after the redraw.
                    Assert.Equal(22 + 34, new FilteredElementCollector(saved).OwnedByView(view.Id).Where(e => e is DetailLine || e is TextNote).Count());
                }
                finally { grid.FindForm().Close(); }
            }
        }
    }
}
