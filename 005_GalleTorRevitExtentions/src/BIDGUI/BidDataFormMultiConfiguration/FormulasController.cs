using System.IO;
using System.Linq;
using GalleTor.ElementExtentions;
using GalleTor.Revit.Extentions.CalculateValue;
using GalleTor.Revit.Extentions.Utilities;
using GalleTor.Utilities;

namespace GalleTor.Revit.Extentions.BIDGUI.BidDataFormMultiConfiguration
{
    /// <summary>
    /// Keeps the formulas of a table's parameters in a file beside its selected-parameters file,
    /// named "formulas_" and that file's name, so that they go with each saved configuration.
    /// </summary>
    public class FormulasController
    {
        public FormulasForParameters AvailableFormulasForParameters = new FormulasForParameters();

        static string GetFormulasFileName(string selectedParametersFile)
        {
            string path = ApplicationData.GetFileName(selectedParametersFile, ApplicationData.FileExistsAction.None);
            return Path.Combine(Path.GetDirectoryName(path), "formulas_" + Path.GetFileName(path));
        }

        public ParameterFormulas GetFormulasForParameter(ParameterInfo parameter)
        {
            return AvailableFormulasForParameters.Formulas.FirstOrDefault(f => f.Parameter != null && f.Parameter.IsEqual(parameter));
        }

        /// <summary>
        /// The parameter's formulas replace any it had.
        /// </summary>
        public void AddUpdateFormulas(ParameterFormulas parameterFormulas)
        {
            if (parameterFormulas == null || parameterFormulas.Parameter == null)
            {
                return;
            }
            AvailableFormulasForParameters.Formulas.RemoveAll(f => f.Parameter != null && f.Parameter.IsEqual(parameterFormulas.Parameter));
            AvailableFormulasForParameters.Formulas.Add(parameterFormulas);
        }

        /// <summary>
        /// Without a formulas file the table has no formulas.
        /// </summary>
        public void OpenFormulasByCurrentSelectedParametersFile(string selectedParametersFile)
        {
            AvailableFormulasForParameters = ApplicationData.DeserializeXmlFromPath(typeof(FormulasForParameters), GetFormulasFileName(selectedParametersFile)) as FormulasForParameters
                ?? new FormulasForParameters();
        }

        public void SaveFormulas(string selectedParametersFile)
        {
            ApplicationData.SerializeXmlWithPath(AvailableFormulasForParameters, GetFormulasFileName(selectedParametersFile));
        }

        /// <summary>
        /// The target parameters file gets the source's formulas, or none when the source has none.
        /// </summary>
        public void CopyFormulasFilesBySelectedParametersFile(string sourceSelectedParametersFile, string targetSelectedParametersFile)
        {
            string target = GetFormulasFileName(targetSelectedParametersFile);
            if (!InputOutputUtilities.CopyFile(GetFormulasFileName(sourceSelectedParametersFile), target) && File.Exists(target))
            {
                File.Delete(target);
            }
        }

        public void CopyFormulasToApropriateConfigurationBySelectedParametersFile(string selectedParametersFile, string configurationParametersFile)
        {
            CopyFormulasFilesBySelectedParametersFile(selectedParametersFile, configurationParametersFile);
        }

        /// <summary>
        /// Like the copy, but the source's formulas file is removed.
        /// </summary>
        public void MoveFileBySelectedParametersFile(string sourceSelectedParametersFile, string targetSelectedParametersFile)
        {
            CopyFormulasFilesBySelectedParametersFile(sourceSelectedParametersFile, targetSelectedParametersFile);
            string source = GetFormulasFileName(sourceSelectedParametersFile);
            if (File.Exists(source))
            {
                File.Delete(source);
            }
        }
    }
}
