/*
 * Holds the shared strings for the Excel reader: the column names of the DataTable that
 * GetAllFromExcelSheet fills, and the text values written into or compared with its cells. Those
 * values include Yes/No and True/False flags, font style names, the default colour, alignment
 * names and border style names. Several must equal the ToString form of what they are compared
 * with: Logic_True against a bool, Allign_CenterContinuous against a horizontal alignment, and
 * lineStyleName_None against a border style. All are public static fields, not const or readonly,
 * so any code can reassign them at runtime and every later lookup sees the new value.
 */
#region usings

using System;

#endregion

namespace GalleTor.Revit.ExcelReader
  {
  /// <summary>
  /// Application Constants
  /// </summary>
  public class Constants
    {
    /// <summary>
    /// Every member is static, so an instance carries no data.
    /// </summary>
    public Constants() { }

    /// <summary>
    /// These strings name the table columns. Changing a value renames the column, and code that
    /// looks cells up through these fields follows the change, while code using the literal text
    /// does not.
    /// </summary>
    public static string ColumnName_Row = "row";
    public static string ColumnName_Col = "col";
    public static string ColumnName_Address = "address";
    public static string ColumnName_Text = "text";
    public static string ColumnName_Wrap = "wrap";
    public static string ColumnName_Rewrap = "rewrap";
    public static string ColumnName_Lines = "lines";
    public static string ColumnName_NumFormat = "numFormat";
    public static string ColumnName_Value = "value";
    public static string ColumnName_Formula = "formula";
    public static string ColumnName_Height = "height";
    public static string ColumnName_Width = "width";
    /// <summary>
    /// Top and Left hold the running vertical and horizontal offsets of a cell, not border or
    /// alignment data.
    /// </summary>
    public static string ColumnName_Top = "topS";
    public static string ColumnName_Left = "leftS";
    public static string ColumnName_Font = "font";
    public static string ColumnName_FontColor = "fcolor";
    public static string ColumnName_FontSize = "fsize";
    public static string ColumnName_FontStyle = "fstyle";
    public static string ColumnName_Bold = "bold";
    public static string ColumnName_Italic = "italic";
    public static string ColumnName_Underline = "underline";
    public static string ColumnName_TextOrient = "textorient";
    public static string ColumnName_VAllign = "vallign";
    public static string ColumnName_HAllign = "hallign";
    public static string ColumnName_Indent = "indent";
    public static string ColumnName_Merge = "merge";
    public static string ColumnName_MergedColumns = "mergedColumns";
    public static string ColumnName_MergedRows = "mergedRows";
    public static string ColumnName_MergedFirst = "mergedfirst";
    public static string ColumnName_MergedFirstAddress = "mergedFirstAddress";
    public static string ColumnName_Centered = "centeredPerSelection";
    public static string ColumnName_CenteredColumns = "centeredColumns";
    public static string ColumnName_CenteredRows = "centeredRows";
    public static string ColumnName_CenteredFirst = "centeredfirst";
    public static string ColumnName_CenteredFirstAddress = "centeredFirstAddress";
    public static string ColumnName_BColorR = "bcolorR";
    public static string ColumnName_BColorL = "bcolorL";
    public static string ColumnName_BColorT = "bcolorT";
    public static string ColumnName_BColorB = "bcolorB";
    public static string ColumnName_BColorDU = "bcolorDU";
    public static string ColumnName_BColorDD = "bcolorDD";
    public static string ColumnName_BStyleR = "bstyleR";
    public static string ColumnName_BStyleL = "bstyleL";
    public static string ColumnName_BStyleT = "bstyleT";
    public static string ColumnName_BStyleB = "bstyleB";
    public static string ColumnName_BStyleDU = "bstyleDU";
    public static string ColumnName_BStyleDD = "bstyleDD";
    public static string ColumnName_FillColor = "fillColor";

    public static string Fstyle_Regular = "Regular";
    public static string Fstyle_Bold = "Bold";
    public static string Fstyle_Italic = "Italic";
    public static string Fstyle_Underline = "Underline";

    /// <summary>
    /// Font colour used when a cell's colour RGB is blank.
    /// </summary>
    public static string Color_Black = "000000";

    /// <summary>
    /// Yes/No mark merged-range anchors and the starts of CenterContinuous runs.
    /// </summary>
    public static string Logic_No = "No";
    public static string Logic_Yes = "Yes";

    /// <summary>
    /// These match the output of bool.ToString(), which is how the merge, wrap and font flags are
    /// written and compared.
    /// </summary>
    public static string Logic_True = "True";
    public static string Logic_False = "False";

    public static string LineStyleName_Thin = "Thin Lines";
    public static string LineStyleName_Wide = "Wide Lines";
    public static string LineStyleName_Medium = "Medium Lines";

    public static string Allign_Center = "Center";
    public static string Allign_Top = "Top";
    public static string Allign_Bottom = "Bottom";
    public static string Allign_Left = "Left";
    public static string Allign_Right = "Right";
    public static string Allign_General = "General";
    /// <summary>
    /// Compared with the string form of a cell's horizontal alignment to detect text centred across
    /// a selection.
    /// </summary>
    public static string Allign_CenterContinuous = "CenterContinuous";

    public static string CellType_Text = "@";      // "Text";
    public static string CellType_General = "General";

    public static string Metr_Metric = "METRIC";
    public static string Metr_Imperial = "IMPERIAL";

    public static string NoteType_Param_LB_Offset = "Leader/Border Offset";
    public static string NoteType_Param_Bg = "Background";
    public static string NoteType_Param_TextSize = "Text Size";
    public static string NoteType_Param_TextFont = "Text Font";

    #region comment
    /// <summary>
    /// THIN 	1/64- 1/32 in. 	7 pt
    /// HAIR 	Hairline 	9 pt
    /// MEDIUM 	1/24 - 1/16 in. 	12 pt
    /// THICK 	3/32 - 1/8 in. 	18 pt
    ///  
    /// xlHairline
    /// xlMedium 
    /// xlThick
    /// xlThin
    /// </summary>
    #endregion comment

    public static string BorderStyle_Thin = "Thin";
    /// <summary>
    /// Border style names as strings, which can be compared with the ToString form of a border
    /// style in the same way lineStyleName_None is used.
    /// </summary>
    public static string BorderStyle_Hair = "Hair";
    public static string BorderStyle_Dotted = "Dotted";
    public static string BorderStyle_Dashed = "Dashed";
    public static string BorderStyle_DashDot = "DashDot";
    public static string BorderStyle_DashDotDot = "DashDotDot";
    public static string BorderStyle_Double = "Double";
    public static string BorderStyle_Medium = "Medium";
    public static string BorderStyle_MediumDashed = "MediumDashed";
    public static string BorderStyle_MediumDashDot = "MediumDashDot";
    public static string BorderStyle_MediumDashDotDot = "MediumDashDotDot";
    public static string BorderStyle_Thick = "Thick";
    /// <summary>
    /// Default style for diagonals, and the marker the border pass in GetAllFromExcelSheet treats
    /// as a missing left or top border to fill from a neighbour.
    /// </summary>
    public static string lineStyleName_None = "None";
    }
  }
