namespace GalleTor.Revit.Extentions.DrawDataTable
{
	/// <summary>
	/// How one grid column is drawn: its horizontal alignment in the header and in the body, as
	/// values of the text notes' TEXT_ALIGN_HORZ.
	/// </summary>
	public class DataFormattingSettings
	{
		public string columnName;
		public int headerAlignment;
		public int textAlignment;
	}
}
