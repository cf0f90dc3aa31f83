/*
 * Drives the interference check command end to end in a test host. It clears saved rule files and
 * a static clash selection, lets the host's Fill callback edit the rules dialog before OK, and
 * then reads the saved rule configuration back. It then works the element browser that the command
 * leaves open: it compares the tree with a compact outline, flips the tree's direction, isolates
 * and unhides rows, and follows the section box as nodes are selected. Helpers walk trees and
 * control hierarchies recursively, and several steps wait on the WinForms loop through
 * TestHost.Pump because their effects arrive on later ticks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using GalleTor.Revit.Extentions.Commands;
using GalleTor.Revit.Extentions.Common.Controls;
using GalleTor.Revit.Extentions.Common.Forms;
using GalleTor.Revit.Extentions.Common.Serializations.RuleParameters;
using GalleTor.Revit.Extentions.Utilities;
using Xunit;

namespace GalleTor.Tests.Extentions
{
    /// <summary>The interference check, run by its command through the test host on tests/data/interference.xml.</summary>
    public class InterferenceCheckTests
    {
        /// <summary>The tree as text: spaces by name, categories, elements by id, each with its children in braces.</summary>
        static string Outline(TreeNode node)
        {
            // Keeps only the text after the last "ID : " marker, otherwise the text after the last
            // " : ", otherwise the whole text; a node whose text ends in "ID : 201" outlines as
            // 201.
            string text = node.Text.Contains("ID : ") ? node.Text.Substring(node.Text.LastIndexOf("ID : ") + 5)
                : node.Text.Contains(" : ") ? node.Text.Substring(node.Text.LastIndexOf(" : ") + 3) : node.Text;
            // A leaf prints bare, and a parent adds its children's outlines in tree order,
            // comma-separated in braces, so node order is part of every comparison.
            return node.Nodes.Count == 0 ? text : text + "{" + string.Join(",", node.Nodes.Cast<TreeNode>().Select(Outline)) + "}";
        }

        /// <summary>
        /// Searches depth-first, parent before children, and returns the first node whose text ends
        /// with the given text, or null when none does; matching by suffix ignores whatever label
        /// precedes the id.
        /// </summary>
        static TreeNode Find(TreeNode node, string text) =>
            node.Text.EndsWith(text) ? node : node.Nodes.Cast<TreeNode>().Select(n => Find(n, text)).FirstOrDefault(n => n != null);

        /// <summary>
        /// Collects every descendant of type T in pre-order at any nesting depth, but not c itself,
        /// so grids and check boxes are found by name whatever layout panels hold them.
        /// </summary>
        static IEnumerable<T> All<T>(Control c) where T : Control =>
            c.Controls.Cast<Control>().SelectMany(k => (k is T t ? new[] { t } : new T[0]).Concat(All<T>(k)));

        static bool Hidden(TestHost host, int id) => host.Document.GetElement(new ElementId(id)).IsHidden(host.Document.ActiveView);

        [Fact]
        public void TheRulesAreSavedAndTheClashTreeIsolatesAndBoxesItsRows()
        {
            // Deleting the saved rules, parameters and grouping files makes the command start from
            // its library rules rather than from a previous run's; File.Delete does not throw when
            // a file is absent.
            foreach (string name in new[] { "InterferenceCheck_RuleParameterConfiguration.xml", InterferenceCheckCommand.ParametersFile, "grouping_" + InterferenceCheckCommand.ParametersFile })
                File.Delete(ApplicationData.GetFileName(name, false));
            // This static selection outlives any form, so it is cleared to keep earlier clash
            // choices out of this run's tree.
            BidBrowserModify2.SelectedClashDepenedence.Clear();
            using (var host = new TestHost(TestHost.Data("interference.xml")))
            {
                // the rules dialog: the equipment's rule is switched off, the ducts' cylinder gets no radius, then OK
                host.Fill = f =>
                {
                    var rules = All<DataGridView>(f).Single(g => g.Name == "dgData");
                    rules.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["RuleName"].Value == "Equipment").Cells["Active"].Value = false;
                    // Making a ducts cell current is what routes the edit below to that rule's
                    // parameters, as the saved Radius of 0 on row 1 confirms.
                    rules.CurrentCell = rules.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["RuleName"].Value == "Ducts through walls").Cells["RuleName"];
                    var sizes = All<DataGridView>(f).Single(g => g.Name == "dgParameters");
                    sizes.CurrentCell = sizes.Rows[0].Cells["Value"];
                    // Editing through the editing control and EndEdit commits the value the way
                    // typed input does, instead of writing the cell's Value directly.
                    sizes.BeginEdit(true);
                    sizes.EditingControl.Text = "0";
                    sizes.EndEdit();
                };
                Assert.Equal(Autodesk.Revit.UI.Result.Succeeded, host.Run(new InterferenceCheckCommand()));
                // the library's three rules are now the saved ones, the last switched off
                Assert.Contains("Interference Check", host.Captions);
                var saved = ApplicationData.DeserializeXml(typeof(RuleParameterConfiguration), "InterferenceCheck_RuleParameterConfiguration.xml") as RuleParameterConfiguration;
                Assert.Equal(new[] { "Pipes", "Ducts through walls", "Equipment" }, saved.Data.Tables["Data"].Rows.Cast<System.Data.DataRow>().Select(r => (string)r["RuleName"]));
                Assert.Equal(new[] { true, true, false }, saved.Data.Tables["Data"].Rows.Cast<System.Data.DataRow>().Select(r => (bool)r["Active"]));
                // Each rule's parameters are stored as an XML string inside its row, so row 1 (the
                // ducts) is deserialized a second time to reach Radius.
                var ducts = GalleTor.Utilities.SerializationUtils.Serializer.DeserializeXml((string)saved.Data.Tables["Data"].Rows[1]["RuleParameterSet_Serialized"], typeof(RuleParameterSet)) as RuleParameterSet;
                // With a fallback of -1, a missing Radius would fail this check, so 0 here means
                // the typed value was saved.
                Assert.Equal(0, ducts.GetValueDouble1("Radius", -1));

                // The browser stays open after Run returns; Last picks the one this command opened
                // if others are still open.
                var form = Application.OpenForms.OfType<FormElementBrowser>().Last();
                var browser = form.elementBrowser.bidBrowser;
                try
                {
                    // by the hit elements: wall W2 (102) is hit by pipe P1 (201) and duct D1 (301), and so on; the fan coil (401) and the ducts aren't checked
                    var root = browser.treeView.Nodes.Cast<TreeNode>().Single();
                    Assert.Equal("Document{West{Walls{102{201}},DuctCurves{302{201}}},East{Walls{101{202}}}}", Outline(root));
                    // turned round: each checked element with the elements it hits; pipe P3 and duct D2 hit nothing
                    var inverse = All<CheckBox>(browser).Single(c => c.Name == "checkBoxInverseTreeDependence");
                    inverse.Checked = false;
                    // Unchecking rebuilds the tree, so the root is fetched again before it is
                    // outlined.
                    root = browser.treeView.Nodes.Cast<TreeNode>().Single();
                    Assert.Equal("Document{West{PipeCurves{201{102,302}}},East{PipeCurves{202{101}}}}", Outline(root));

                    // isolate P1 with what it hits, then unhide
                    browser.treeView.SelectedNode = Find(root, "ID : 201");
                    browser.dataGridView.SelectAll();
                    browser.GridContextMenu.Items["menuItemIsolateSelectedElementsInActiveView"].PerformClick();
                    // Isolation takes effect on a later turn of the message loop, so the test
                    // waits until wall 101 is hidden before checking the rest.
                    TestHost.Pump(() => Hidden(host, 101));
                    Assert.True(Hidden(host, 101) && Hidden(host, 202) && Hidden(host, 301) && Hidden(host, 401));
                    Assert.False(Hidden(host, 201) || Hidden(host, 102) || Hidden(host, 302));
                    browser.GridContextMenu.Items["menuItemUnhideHiddenElements"].PerformClick();
                    // Unhiding is also deferred, so the test waits again until 101 shows.
                    TestHost.Pump(() => !Hidden(host, 101));
                    Assert.False(Hidden(host, 101) || Hidden(host, 202) || Hidden(host, 401));

                    // the section box follows the node's rows: level 1's storey; above the top level (2, P2's), 100 ft
                    var view = (View3D)host.Document.ActiveView;
                    // The only check box in the top panel makes the section box follow the
                    // selected node.
                    All<CheckBox>(form.elementBrowser.tableLayoutPanelTopControls).Single().Checked = true;
                    browser.treeView.SelectedNode = Find(root, "ID : 202");
                    // For 202 the lower bound is 9, and with no level above it the upper bound is
                    // 9 + 100 = 109.
                    TestHost.Pump(() => view.IsSectionBoxActive && Math.Abs(view.GetSectionBox().Min.Z - 9) < 1e-6);
                    Assert.Equal(109, view.GetSectionBox().Max.Z, 6);
                    // For wall 102 the box spans -1 to 9.
                    browser.treeView.SelectedNode = Find(root, "ID : 102");
                    TestHost.Pump(() => Math.Abs(view.GetSectionBox().Max.Z - 9) < 1e-6);
                    Assert.Equal(-1, view.GetSectionBox().Min.Z, 6);
                    Assert.Equal(9, view.GetSectionBox().Max.Z, 6);
                }
                finally
                {
                    // Closing in finally keeps the form out of later tests when an assertion
                    // fails; Pump with a condition that never holds runs the loop for the full
                    // five seconds so the close completes.
                    form.Close();
                    TestHost.Pump(() => false);
                }
            }
        }
    }
}
