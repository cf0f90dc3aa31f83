/*
 * Declares AssignSpace as a public class with no members or behavior.
 */
using System.Windows.Forms;

namespace GalleTor.Revit.Extentions.Common.Controls.AssignSpaceToZone
{
    public class AssignSpace
    {
    }
}
