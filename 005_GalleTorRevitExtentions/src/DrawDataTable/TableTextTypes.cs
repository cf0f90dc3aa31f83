using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.DrawDataTable
{
	/// <summary>
	/// The text note types of the header row, the body rows and the last (footer) row.
	/// </summary>
	public class TableTextTypes
	{
		public TextNoteType headerType;
		public TextNoteType textType;
		public TextNoteType footerType;
	}
}
