using System.Collections.Generic;

namespace GalleTor.Revit.Extentions.DrawDataTable
{
	/// <summary>
	/// Sizes of a table on paper, in feet: a width per column, a height per row (header first,
	/// footer last) and the width of the text box in each column.
	/// </summary>
	public class TableDimensions
	{
		public List<double> cellsWidthArray = new List<double>();
		public List<double> tableHeightArray = new List<double>();
		public List<double> dimensionsWidthArray = new List<double>();
		public FontParameters fontParameters = new FontParameters();
	}

	/// <summary>
	/// Text heights of the three row kinds, the border offsets of their text boxes and extra
	/// downward paddings, on paper in feet.
	/// </summary>
	public class FontParameters
	{
		public double headerSize;
		public double headerPadding;
		public double textSize;
		public double textBorderHeight;
		public double textPadding;
		public double footerSize;
		public double footerBorderHeight;
		public double footerPadding;
	}
}
