/*
 * Drives the formula form without showing it, reaching its private controls by reflection and
 * invoking its event handlers directly. The formula text is built partly by typing and partly
 * through the parameter list's double-click handler. The calculate handler then fills the grid
 * with one value per element. Clearing a row's first-column checkbox drops that element from what
 * the OK handler returns, and the form's own parameter stays unwritten.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using ParameterInfo = GalleTor.ElementExtentions.ParameterInfo;
using GalleTor.Revit.Extentions.CalculateValue.NoneApi;
using GalleTor.Revit.Extentions.Common.Controls.SortMark;
using Xunit;

namespace GalleTor.Tests.Extentions
{
    public class CalculateValueFormTests
    {
        const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// A renamed control makes GetField return null, so the cast fails with a
        /// NullReferenceException rather than a clear message.
        /// </summary>
        static T Field<T>(CalculateValueWithFormulas form, string name) => (T)typeof(CalculateValueWithFormulas).GetField(name, Hidden).GetValue(form);

        /// <summary>
        /// Handlers get a null sender and empty args, so any handler that reads its sender would
        /// fail here.
        /// </summary>
        static void Click(CalculateValueWithFormulas form, string handler) =>
            typeof(CalculateValueWithFormulas).GetMethod(handler, Hidden).Invoke(form, new object[] { null, System.EventArgs.Empty });

        [Fact]
        public void FormulaValuesAreCalculatedPerElementAndTheKeptRowsReturned()
        {
            using (var host = new TestHost(TestHost.Data("tables.xml")))
            {
                var boxes = new FilteredElementCollector(host.Document).OfCategory(BuiltInCategory.OST_GenericModel).WhereElementIsNotElementType().ToElements().ToList();
                var perimeter = new ParameterInfo(boxes[0].LookupParameter("Perimeter"), true);
                var parameters = InstaceTextParametersGetter.GetAllVisibleParametersInfoForCalculateValue(boxes, StorageType.Double, true);
                using (var form = new CalculateValueWithFormulas(host.Document, parameters, boxes, perimeter, null))
                {
                    form.PathForFormulaCheckFamily = Path.Combine(Path.GetDirectoryName(typeof(TestHost).Assembly.Location), "library", "M_FormulaCheckFamily.rfa");
                    var formula = Field<TextBox>(form, "textBoxFormula");
                    var list = Field<ListBox>(form, "listBoxParameters");
                    var grid = Field<DataGridView>(form, "dataGridViewValues");

                    // Width goes in by a double click on the parameter list; the plain 100 is in millimetres.
                    formula.Text = "2 * (";
                    // The caret is put at the end so the double-clicked name lands after "2 * ("
                    // instead of at the start.
                    formula.SelectionStart = formula.Text.Length;
                    list.SelectedItem = "Width";
                    Click(form, "listBoxParameters_DoubleClick");
                    formula.AppendText(" + Depth) + 100");
                    Assert.Equal("2 * (Width + Depth) + 100", formula.Text);

                    Click(form, "buttonCalculate_Click");
                    // The grid's third column holds the results in millimetres, one row per
                    // element in collector order.
                    Assert.Equal(new object[] { 3100.0, 4600.0, 2500.0 }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[2].Value));

                    // Unchecking the second row excludes boxes[1] from the kept elements and
                    // values.
                    grid.Rows[1].Cells[0].Value = false;
                    Click(form, "buttonOK_Click");
                    Assert.Equal(new[] { boxes[0], boxes[2] }, form.ElementsAfterCalculation);
                    // The returned values are in feet, Revit's internal length unit; multiplying
                    // by 304.8 gives millimetres again (3100 mm is about 10.17 ft). Rounding to
                    // six places absorbs floating-point drift.
                    Assert.Equal(new[] { 3100.0, 2500.0 }, form.SelectedCalculatedValues.Select(v => System.Math.Round((double)v * 304.8, 6)));
                    Assert.True(form.UpdateFormulas);
                    Assert.Equal("2 * (Width + Depth) + 100", form.FormulasForParameter.CurrentFormula.formulaTXT);
                    Assert.True(form.FormulasForParameter.Parameter.IsEqual(perimeter));
                    // Nothing is written by the form.
                    Assert.All(boxes, b => Assert.Equal(0, b.LookupParameter("Perimeter").AsDouble()));
                }
            }
        }
    }
}
