using System.Linq;
using System.Windows.Forms;

namespace GalleTor.Utilities
{
    public static class FormUtilities
    {
        /// <summary>The open form of that name; null when none is open.</summary>
        public static Form GetFormOpen(string formName)
        {
            return Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == formName);
        }
    }
}
