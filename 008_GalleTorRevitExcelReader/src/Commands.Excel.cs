/*
 * Turns an Excel workbook into per-cell layout data. OpenExcel has Excel save the source as a
 * macro-enabled copy in the user's application-data folder through COM. It loads that copy into an
 * EReaderPack and then deletes it. GetAllFromExcelSheet walks one sheet of the pack row by row and
 * column by column, and writes one DataTable row for each cell of every non-hidden row, holding
 * its text, size, position, font, alignment, merge and border data. Line breaks are worked out
 * here instead of being taken from Excel: WPF measures text width and WrapText splits lines to fit
 * the column width. The count, zoom and font helpers read the same pack or measure with
 * System.Drawing.
 */
#region usings

using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GalleTor.Revit.ExcelReader.Properties;
using XlsxUtility;

#endregion

namespace GalleTor.Revit.ExcelReader
  {
  /// <summary>
  /// All members are static and share no fields, so each call works only from its arguments and the
  /// application-data folder.
  /// </summary>
  public class Commands
    {
    /// <summary>
    /// Returns a pack built from a temporary .xlsm copy of source, or null when the copy could not
    /// be made or read. Failures while preparing the name, starting Excel, opening or saving show a
    /// warning box instead of throwing, and a failed load gives null without a message, so callers
    /// only need to check for null.
    /// </summary>
    public static EReaderPack OpenExcel(string source)
      {
      EReaderPack ep = null;
      string fileName = null;

      Microsoft.Office.Interop.Excel.Application exApp = null;
      Workbook workBook = null;

      try
        {
        // The prepared path has already had any earlier copy deleted. A leftover file from a
        // previous run is therefore not loaded below, unless that delete failed.
        fileName = PrepareFileName(source);

        // Any failure to create the COM instance lands in the outer catch, and the cleanup and
        // load steps below still run.
        exApp = (Microsoft.Office.Interop.Excel.Application)Activator.CreateInstance(
                Marshal.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));

        if (exApp != null)
          {
          try
            {
            // These are turned off so the hidden session neither redraws, fires workbook events
            // nor stops on prompts. The finally block below turns all three back on.
            exApp.ScreenUpdating = false;
            exApp.EnableEvents = false;
            exApp.DisplayAlerts = false;

            try
              {
              // The file is opened read-only, without updating links, and with CorruptLoad asking
              // Excel to repair damage. A failure leaves workBook null, which skips the save.
              workBook = exApp.Workbooks.Open(Filename: source, UpdateLinks: false, ReadOnly: true,
                       Notify: false, CorruptLoad: XlCorruptLoad.xlRepairFile);
              }
            catch(Exception e)
              {
              MessageBox.Show(String.Format("Can't open File.\n{0}", e.Message), "Excel2R", MessageBoxButtons.OK, MessageBoxIcon.Warning);
              }

            if (workBook != null)
              {
              try
                {
                // Saves as macro-enabled Open XML under the prepared name. If this throws, loading
                // below depends only on whether a file exists at fileName.
                workBook.SaveAs(fileName, XlFileFormat.xlOpenXMLWorkbookMacroEnabled, Type.Missing, Type.Missing, false, false,
                       XlSaveAsAccessMode.xlNoChange, XlSaveConflictResolution.xlUserResolution, true, Type.Missing, Type.Missing);


                }
              catch(Exception e)
                {
                MessageBox.Show(String.Format("Can't save new .xlsm File.\n{0}", e.Message), "Excel2R", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
              }
            }
          catch(Exception e)
            {
            MessageBox.Show(String.Format("Can't open File.\n{0}", e.Message), "Excel2R", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
          finally
            {
            // Runs even when opening or saving throws, so Excel's settings are restored before the
            // session is closed.
            exApp.DisplayAlerts = true;
            exApp.EnableEvents = true;
            exApp.ScreenUpdating = true;
            }
          }
        }
      catch (Exception e)
        {
        MessageBox.Show(String.Format("Unexpected error occurred.\n{0}", e.Message), "Excel2R", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

      try
        {
        // Close and Quit are each wrapped on their own. A failure here, including workBook or
        // exApp being null after an earlier failure, cannot stop the load and the temp-file
        // deletion that follow.
        workBook.Close(SaveChanges: false);
        }
      catch {;}

      try
        {
        exApp.Quit();
        }
      catch {;}

      try
        {
        // Loads from the temp copy rather than from source. The using block closes the stream
        // before the deletion below, and any load error gives null.
        if (!String.IsNullOrWhiteSpace(fileName) &&
             System.IO.File.Exists(fileName))
          {
          using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
            ep = new EReaderPack(stream);
            }
          }
        }
      catch { ep = null; }

      try
        {
        // The temp copy is removed whether or not loading worked, and a failed delete is ignored.
        if (System.IO.File.Exists(fileName))
          System.IO.File.Delete(fileName);
        }
      catch {;}

      return ep;
      }

    /// <summary>
    /// Builds the temp path from the source file name inside ApplicationData\product\subProduct,
    /// creating that folder if it is missing, and turns the extension into .xlsm.
    /// </summary>
    private static string PrepareFileName(string source)
      {
      string fileName = string.Empty;

      string file = Path.GetFileName(source);

      string userAppData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
      string product = Resources.ApplicationData_Product3G;
      string subProduct = Resources.ApplicationData_SubProduct3G;
      string path = Path.Combine(userAppData, product, subProduct);
      Directory.CreateDirectory(path);
      // Extensions are compared case-insensitively. Plan.xlsm keeps its name, and Plan.xlsx drops
      // its last character and gets "m", giving Plan.xlsm. Any other name gets "m" appended, so
      // Plan.xls becomes Plan.xlsm and Plan becomes Planm.
      if (Path.GetExtension(source).ToLowerInvariant() == ".xlsm")
        {
        fileName = Path.Combine(path, file);
        }
      else if (Path.GetExtension(source).ToLowerInvariant() == ".xlsx")
        {
        file = file.Remove(file.Length - 1, 1);
        fileName = Path.Combine(path, file + "m");
        }
      else
        {
        fileName = Path.Combine(path, file + "m");
        }

      try
        {
        // A delete that fails is ignored, and the returned path then still points at the old file.
        if (System.IO.File.Exists(fileName))
          System.IO.File.Delete(fileName);
        }
      catch { ;}

      return fileName;
      }

    /// <summary>
    /// Uses the same folder as PrepareFileName but keeps the source file name unchanged, and
    /// neither creates the folder nor deletes anything.
    /// </summary>
    private static string GetUserFileName(string source)
      {
      string file = Path.GetFileName(source);

      string userAppData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
      string product = Resources.ApplicationData_Product3G;
      string subProduct = Resources.ApplicationData_SubProduct3G;
      string path = Path.Combine(userAppData, product, subProduct);

      return Path.Combine(path, file);
      }
    /// <summary>
    /// Wraps text to a width in WPF units measured by GetTextWidthByFormattedText. Any size below 1
    /// is raised to 1 before measuring.
    /// </summary>
    private static List<string> WrapText(string text, double pixels, string fontFamily, float emSize)
      {
      double minFontSize = 1;
      if (emSize < minFontSize) emSize = (float)minFontSize;

      return WrapText(text, pixels, t => GetTextWidthByFormattedText(fontFamily, emSize, t));
      }

    /// <summary>
    /// The wrapping itself, with the text width in pixels given by measure.
    /// </summary>
    private static List<string> WrapText(string text, double pixels, Func<string, double> measure)
      {
      // Existing line breaks are kept. Each \n-separated part is wrapped on its own, and an empty
      // part yields an empty output line.
      string[] originalLines = text.Split(new string[] { "\n" }, StringSplitOptions.None);

      List<string> wrappedLines = new List<string>();

      // actual holds the words pushed off the current output line. They are put in front of the
      // next line, and the do loop repeats until no words are left over.
      string actual = "";
      foreach (string item in originalLines)
        {
        string wrapped = item;
        do
          {
          wrapped = actual + wrapped;
          double actualWidth = measure(wrapped);

          actual = "";
          // While the line is too wide, its last space-separated word moves to the front of
          // actual. Take a width that fits "aaa bbb" but not "aaa bbb ccc": ccc is carried and
          // "aaa bbb" is added. The next pass starts from "ccc", fits and is added, giving two
          // lines.
          while (actualWidth > pixels)
            {
            string[] words = wrapped.Split(new string[] { " " }, StringSplitOptions.None);
            if (words.Count() >= 2)
              {
              actual = words[words.Count() - 1] + (actual == "" ? "" : " " + actual);
              wrapped = "";
              for (int i = 0; i < words.Count() - 2; i++)
                {
                wrapped = wrapped + words[i] + " ";
                }
              wrapped = wrapped + words[words.Count() - 2];
              }
            else
              {
              // A single word that is still too wide stays whole on its own line with a trailing
              // space, which callers trim. A word is never split.
              wrapped = words[0] + " ";
              break;
              }

            actualWidth = measure(wrapped);
            }

          wrappedLines.Add(wrapped);
          wrapped = "";
          } while (actual != "");
        }

      return wrappedLines;
      }

    /// <summary>
    /// Returns a table with no columns when the sheet lookup yields null. Otherwise it adds one row
    /// for each cell of every non-hidden row in the sheet's Dimension, left to right and top to
    /// bottom.
    /// </summary>
    public static System.Data.DataTable GetAllFromExcelSheet(EReaderPack ep, string sheet)
      {
      System.Data.DataTable dt = new System.Data.DataTable();

      EReaderWsheet ws = ep.Workbook.Worksheets[sheet];

      if (ws != null)
        {
        int aco = (int)ws.Dimension.Start.Column;
        int lco = (int)ws.Dimension.End.Column;

        int aro = (int)ws.Dimension.Start.Row;
        int lro = (int)ws.Dimension.End.Row;

        // Values are matched to columns by position in the dt.Rows.Add call below, so both orders
        // must stay in step. Top and Left receive the running row and column offsets, Centered
        // receives the CenterContinuous flag, and CenteredFirst receives the run-start flag.
        dt.Columns.Add(Constants.ColumnName_Row, typeof(string));
        dt.Columns.Add(Constants.ColumnName_Col, typeof(string));
        dt.Columns.Add(Constants.ColumnName_Address, typeof(string));
        dt.Columns.Add(Constants.ColumnName_Text, typeof(string));
        dt.Columns.Add(Constants.ColumnName_Wrap, typeof(string));
        dt.Columns.Add(Constants.ColumnName_Lines, typeof(string));
        dt.Columns.Add(Constants.ColumnName_NumFormat, typeof(string));
        dt.Columns.Add(Constants.ColumnName_Value, typeof(string));
        dt.Columns.Add(Constants.ColumnName_Formula, typeof(string));
        dt.Columns.Add(Constants.ColumnName_Height, typeof(string));
        dt.Columns.Add(Constants.ColumnName_Width, typeof(string));
        dt.Columns.Add(Constants.ColumnName_Top, typeof(string));
        dt.Columns.Add(Constants.ColumnName_Left, typeof(string));
        dt.Columns.Add(Constants.ColumnName_Font, typeof(string));
        dt.Columns.Add(Constants.ColumnName_FontColor, typeof(string));
        dt.Columns.Add(Constants.ColumnName_FontSize, typeof(string));
        dt.Columns.Add(Constants.ColumnName_FontStyle, typeof(string));
        dt.Columns.Add(Constants.ColumnName_Bold, typeof(string));
        dt.Columns.Add(Constants.ColumnName_Italic, typeof(string));
        dt.Columns.Add(Constants.ColumnName_Underline, typeof(string));
        dt.Columns.Add(Constants.ColumnName_TextOrient, typeof(string));
        dt.Columns.Add(Constants.ColumnName_VAllign, typeof(string));
        dt.Columns.Add(Constants.ColumnName_HAllign, typeof(string));
        dt.Columns.Add(Constants.ColumnName_Indent, typeof(string));
        dt.Columns.Add(Constants.ColumnName_Merge, typeof(string));
        dt.Columns.Add(Constants.ColumnName_MergedColumns, typeof(string));
        dt.Columns.Add(Constants.ColumnName_MergedRows, typeof(string));
        dt.Columns.Add(Constants.ColumnName_MergedFirst, typeof(string));
        dt.Columns.Add(Constants.ColumnName_MergedFirstAddress, typeof(string));
        dt.Columns.Add(Constants.ColumnName_Centered, typeof(string));
        dt.Columns.Add(Constants.ColumnName_CenteredFirst, typeof(string));
        dt.Columns.Add(Constants.ColumnName_CenteredFirstAddress, typeof(string));
        dt.Columns.Add(Constants.ColumnName_BColorR, typeof(string));
        dt.Columns.Add(Constants.ColumnName_BColorL, typeof(string));
        dt.Columns.Add(Constants.ColumnName_BColorT, typeof(string));
        dt.Columns.Add(Constants.ColumnName_BColorB, typeof(string));
        dt.Columns.Add(Constants.ColumnName_BColorDU, typeof(string));
        dt.Columns.Add(Constants.ColumnName_BColorDD, typeof(string));
        dt.Columns.Add(Constants.ColumnName_BStyleR, typeof(string));
        dt.Columns.Add(Constants.ColumnName_BStyleL, typeof(string));
        dt.Columns.Add(Constants.ColumnName_BStyleT, typeof(string));
        dt.Columns.Add(Constants.ColumnName_BStyleB, typeof(string));
        dt.Columns.Add(Constants.ColumnName_BStyleDU, typeof(string));
        dt.Columns.Add(Constants.ColumnName_BStyleDD, typeof(string));
        dt.Columns.Add(Constants.ColumnName_Rewrap, typeof(bool));
        dt.Columns.Add(Constants.ColumnName_FillColor, typeof(string));

        // Running sum of the heights of the rows above, written to Top. Hidden rows add 0.
        double rolhei = 0;
        int countOfMergedCells = ws.MergedCells.Count;

        // Cells per block of table rows. The border pass at the end relies on every visible row
        // adding exactly this many rows.
        int ccoun = lco - aco + 1;
        for (int ro = aro; ro <= lro; ro++)
          {
          EReaderRow er = ws.Row(ro);

          double rheight = er.Height;
          // A hidden row adds no table rows and contributes 0 to the vertical offset.
          if (er.Hidden) rheight = 0;

          // Running sum of the scaled widths of the columns to the left in this row, written to
          // Left.
          double cheig = 0;
          if (!er.Hidden)
            {
            for (int co = aco; co <= lco; co++)
              {
              EReaderRange er1 = ws.Cells[ro, co];
              EReaderCol erc1 = ws.Column(co);
              EReaderCell ec1 = ws.Cell(ro, co);

              string address = er1.Address;
              string text = string.Empty;
              // Text is dropped for columns of width 0.5 or less, though the cell still gets a
              // table row.
              if (erc1.Width > 0.5)
                {
                text = er1.Text;
                }

              string format = er1.Style.Numberformat.Format.ToString();

              string value = "";
              if (er1.Value != null) value = er1.Value.ToString();

              string font = er1.Style.Font.Name;

              string bold = er1.Style.Font.Bold.ToString();
              string italic = er1.Style.Font.Italic.ToString();
              string underline = er1.Style.Font.UnderLine.ToString();

              string fontsize = er1.Style.Font.Size.ToString();
              string fillcolor = er1.Style.Fill.BackgroundColor.Rgb;
              try
                {
                // When the fill has no direct RGB but does have a theme colour, the RGB is
                // computed from the theme and tint. Any error leaves the fill colour as it was
                // read.
                if (string.IsNullOrWhiteSpace(fillcolor) && 
                  string.IsNullOrWhiteSpace(er1.Style.Fill.BackgroundColor.Theme) == false &&
                  ep.Workbook.ThemesXml != null)
                      fillcolor = ep.Workbook.CalculateRGB(er1.Style.Fill.BackgroundColor.Theme, er1.Style.Fill.BackgroundColor.Tint);
                }
              catch { ;}

              // Font sizes 49.5 and 50 are both written out as 49.75.
              if (fontsize == "49.5" || fontsize == "50") fontsize = "49.75";

              string foreColor = er1.Style.Font.Color.Rgb;
              if (string.IsNullOrWhiteSpace(foreColor)) foreColor = Constants.Color_Black;

              bool wrap = er1.Style.WrapText;
              string merge = er1.Merge.ToString();
              string veva = Constants.Logic_False;

              string centeredPerSelection = Constants.Logic_No;
              string centeredfirstAddress = string.Empty;

              // For CenterContinuous alignment, centeredPerSelection marks where a run starts: a
              // cell with text, a cell in sheet column 1, or a blank cell whose left neighbour is
              // not CenterContinuous. Blank cells that continue a run get No, and
              // centeredfirstAddress is set only at starts.
              if (er1.Style.HorizontalAlignment.ToString() == Constants.Allign_CenterContinuous)
                {
                veva = Constants.Logic_True;
                if (!string.IsNullOrWhiteSpace(er1.Text))
                  {
                  centeredPerSelection = Constants.Logic_Yes;
                  centeredfirstAddress = er1.Address;
                  }
                else
                  {
                  if (co == 1)
                    {
                    centeredPerSelection = Constants.Logic_Yes;
                    centeredfirstAddress = er1.Address;
                    }
                  else if (ws.Cells[ro, co - 1].Style.HorizontalAlignment.ToString() != Constants.Allign_CenterContinuous)
                    {
                    centeredPerSelection = Constants.Logic_Yes;
                    centeredfirstAddress = er1.Address;
                    }
                  else
                    {
                    centeredPerSelection = Constants.Logic_No;
                    }
                  }
                }

              string mergedColumns = string.Empty;
              string mergedRows = string.Empty;
              string mergedFirst = Constants.Logic_No;
              string mergedFirstAddress = string.Empty;
              double mergedW = 0;
              double mergedH = 0;

              // Merge is compared as the string form of a bool. Only the top-left cell of a range
              // gets the sizes, found by a range address that begins with its own address plus a
              // colon. For B2 in B2:D3 this gives 3 columns and 2 rows, with mergedW as the widths
              // of C and D and mergedH as the height of row 3.
              if (merge == Constants.Logic_True)
                {
                for (int j = 0; j < countOfMergedCells; j++)
                  {
                  string xl1a = ws.MergedCells.ElementAt(j);

                  if (xl1a.IndexOf(er1.Address + ":") == 0)
                    {
                    mergedFirstAddress = er1.Address;
                    mergedFirst = Constants.Logic_Yes;
                    EReaderRange exl = ws.Cells[xl1a];

                    mergedColumns = (exl.End.Column - exl.Start.Column + 1).ToString();
                    mergedRows = (exl.End.Row - exl.Start.Row + 1).ToString();

                    /// Calculate merged columns widths
                    if (exl.End.Column - exl.Start.Column + 1 > 1)
                      {
                      for (int cco = exl.Start.Column + 1; cco <= exl.End.Column; cco++)
                        {
                        mergedW += ws.Column(cco).Width;
                        }
                      }

                    /// Calculate merged rows heights
                    if (exl.End.Row - exl.Start.Row + 1 > 1)
                      {
                      for (int rro = exl.Start.Row + 1; rro <= exl.End.Row; rro++)
                        {
                        mergedH += ws.Row(rro).Height;
                        }
                      }
                    }
                  }
                }

              string mergedFirstAdd = mergedFirstAddress;
              int lines = 1;
              int lines0 = 1;

              // lines0 counts hard line breaks. lines ends as the larger of that count and the
              // wrapped line count.
              if (er1.Text.Contains('\n')) lines0 = er1.Text.Split('\n').Length;
              bool rewrap = true;
              if (!string.IsNullOrWhiteSpace(er1.Text))
                {
                double txtw = Commands.GetTextWidthByFormattedText(er1.Style.Font.Name,
                             er1.Style.Font.Size, er1.Text);

                // Available width is the column width, plus the other merged columns for an anchor
                // cell, times 5.25.
                double rw = erc1.Width;
                if (mergedFirst == Constants.Logic_Yes) rw = rw + mergedW;
                rw = rw * 5.25;

                /// Check If Word Wrap Required
                bool doWordWrap = true;
                double calculatedHei = er.Height;
                if (mergedFirst == Constants.Logic_Yes) calculatedHei = calculatedHei + mergedH;
                // Wrapping is skipped when single-line text is wider than its space and the height
                // holds less than two font sizes. The text then stays on one line and rewrap is
                // False. For example, height 15 with size 11 gives 15/11 ≈ 1.36, which is below 2.
                if (rw < txtw && !er1.Text.Contains('\n') && calculatedHei/er1.Style.Font.Size < 2)
                  {
                  doWordWrap = false;
                  rewrap = false;
                  }

                if (doWordWrap)
                  {
                  /// Wrap Text
                  List<string> wrt = null;
                  if (mergedFirst == Constants.Logic_Yes)
                    wrt = Commands.WrapText(er1.Text, (erc1.Width + mergedW) * 5.25,
                      er1.Style.Font.Name,
                      (float)er1.Style.Font.Size);
                  else
                    wrt = Commands.WrapText(er1.Text, erc1.Width * 5.25,
                      er1.Style.Font.Name,
                      (float)er1.Style.Font.Size);

                  // Only a result of two or more lines replaces text: each piece is trimmed and
                  // the pieces are joined with \n. Text that fits keeps the cell's own text.
                  if (wrt != null && wrt.Count > 1)
                    {
                    text = string.Empty;
                    lines = wrt.Count;

                    for (int i = 0; i < wrt.Count; ++i)
                      {
                      while (wrt[i].StartsWith(" ") || wrt[i].EndsWith(" "))
                        {
                        wrt[i] = wrt[i].Trim();
                        }
                      text = text + wrt[i] + (i != wrt.Count - 1 ? "\n" : "");
                      }
                    }
                  }
                }

              if (lines < lines0) lines = lines0;

              // Column width is written out times 5.65, not the 5.25 used for wrapping. Hidden
              // columns get width 0 and no text, as do cells of zero-height rows.
              double colwid = erc1.Width * 5.65;
              if (erc1.Hidden) { colwid = 0; text = ""; }
              if (er.Height == 0) text = string.Empty;

              // Each style name gets a leading space. Bold plus italic gives " Bold Italic", and
              // no style at all gives " Regular".
              string fontstyle = string.Empty;
              if (er1.Style.Font.Bold) fontstyle = " " + Constants.Fstyle_Bold;
              if (er1.Style.Font.Italic) fontstyle = fontstyle + " " + Constants.Fstyle_Italic;
              if (er1.Style.Font.UnderLine) fontstyle = fontstyle + " " + Constants.Fstyle_Underline;

              if (fontstyle == string.Empty) fontstyle = " " + Constants.Fstyle_Regular;
              if (foreColor == string.Empty) foreColor = Constants.Color_Black;

              string formula = er1.Formula;


              string bbsty = er1.Style.Border.Bottom.Style.ToString();
              string btsty = er1.Style.Border.Top.Style.ToString();
              string blsty = er1.Style.Border.Left.Style.ToString();
              string brsty = er1.Style.Border.Right.Style.ToString();
              // Diagonal styles start as None and diagonal colours as empty, so cells without
              // diagonals export None.
              string bddsty = Constants.lineStyleName_None;
              string budsty = Constants.lineStyleName_None;

              string bbclr = er1.Style.Border.Bottom.Color.Rgb;
              string blclr = er1.Style.Border.Left.Color.Rgb;
              string brclr = er1.Style.Border.Right.Color.Rgb;
              string btclr = er1.Style.Border.Top.Color.Rgb;
              string bddclr = string.Empty;
              string budclr = string.Empty;

              int txtors = er1.Style.TextRotation;
              string rot = txtors.ToString();

              string vertical = er1.Style.VerticalAlignment.ToString();
              string horizontal = er1.Style.HorizontalAlignment.ToString();

              int indntlvl = er1.Style.Indent;
              string indent = string.Empty;
              // Negative indent levels are written as 0.
              if (indntlvl < 0) indent = "0";
              else indent = indntlvl.ToString();

              // Each diagonal (DD into budsty/budclr, DU into bddsty/bddclr) takes the Diagonal
              // style and colour only when its own flag is set.
              if (er1.Style.Border.DiagonalDown) // xlUpToDown
                {
                budsty = er1.Style.Border.Diagonal.Style.ToString();
                budclr = er1.Style.Border.Diagonal.Color.Rgb;
                }

              if (er1.Style.Border.DiagonalUp) // xlDownToUp
                {
                bddsty = er1.Style.Border.Diagonal.Style.ToString();
                bddclr = er1.Style.Border.Diagonal.Color.Rgb;
                }

              dt.Rows.Add(ro, co, address, text, wrap.ToString(), lines, format, value, formula, rheight, colwid, rolhei, cheig,
                 font, foreColor, fontsize, fontstyle, bold, italic, underline, rot, vertical, horizontal, indent,
                 merge, mergedColumns, mergedRows, mergedFirst, mergedFirstAdd, veva, centeredPerSelection, centeredfirstAddress,
                 brclr, blclr, btclr, bbclr, bddclr, budclr, brsty, blsty, btsty, bbsty, bddsty, budsty, rewrap, fillcolor);
              cheig = cheig + colwid;
              }
            }

          rolhei = rolhei + rheight;
          }

        // Fills a missing left or top border from the neighbour's right or bottom border. r %
        // ccoun == 0 marks the first column of a row block, and r < ccoun marks the first block.
        // Because hidden rows add no table rows, the cell above is taken from the previous visible
        // row. Only styles are copied, not colours.
        for (int r = 0; r < dt.Rows.Count; r++)
          {
          if (dt.Rows[r][Constants.ColumnName_BStyleL].ToString() == Constants.lineStyleName_None)
            if ((r % ccoun) != 0)
              {
              dt.Rows[r][Constants.ColumnName_BStyleL] = dt.Rows[r - 1][Constants.ColumnName_BStyleR].ToString();
              }
          if (dt.Rows[r][Constants.ColumnName_BStyleT].ToString() == Constants.lineStyleName_None)
            if (r >= ccoun)
              {
              dt.Rows[r][Constants.ColumnName_BStyleT] = dt.Rows[r - ccoun][Constants.ColumnName_BStyleB].ToString();
              }
          }
        }
      return dt;
      }

    /// <summary>
    /// Width of the text laid out on one line by WPF, using the given typeface name and size, the
    /// current culture and left-to-right flow.
    /// </summary>
    public static double GetTextWidthByFormattedText(string fontFamily, float fontSizeEm, string text)
      {
      System.Windows.Media.FormattedText act = new System.Windows.Media.FormattedText(text,
                                System.Globalization.CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight,
                                new System.Windows.Media.Typeface(fontFamily),
                                fontSizeEm, System.Windows.Media.Brushes.Black);
      double actualWidth = act.Width;

      return actualWidth;
      }

    /// <summary>
    /// Builds the font through GetFont and measures with the overload below.
    /// </summary>
    public static System.Drawing.SizeF GetFontSize(string fontName, System.Drawing.FontStyle fontStyle, float fontSize, string text)
      {
      System.Drawing.Font font = GetFont(fontName, fontSize, fontStyle);
      return GetFontSize(font, text);
      }

    /// <summary>
    /// Measures with TextRenderer. When no font could be made, it returns an empty size of 0 by 0.
    /// </summary>
    public static System.Drawing.SizeF GetFontSize(System.Drawing.Font font, string text)
      {
      if (font != null)
        {
        System.Drawing.SizeF size = System.Windows.Forms.TextRenderer.MeasureText(text, font);
        return size;
        }
      else return new System.Drawing.SizeF();
      }

    /// <summary>
    /// Tries the requested style first, and if construction throws it tries again with Bold. If
    /// that fails too it returns null, which callers such as GetFontSize must handle.
    /// </summary>
    public static System.Drawing.Font GetFont(string fontName, float fontSize, System.Drawing.FontStyle fontStyle)
      {
      System.Drawing.Font font = null;

      try
        {
        font = new System.Drawing.Font(fontName, fontSize, fontStyle);
        }
      catch
        {
        }

      try
        {
        if (font == null)
          {
          font = new System.Drawing.Font(fontName, fontSize, System.Drawing.FontStyle.Bold);
          }
        }
      catch
        {
        }

      return font;
      }

    /// <summary>
    /// Returns one style only, from the first true flag in the order bold, italic, underline, so
    /// bold and italic both "True" give Bold. Matching is exact and case-sensitive, so "true"
    /// counts as not set.
    /// </summary>
    public static System.Drawing.FontStyle GetFontStyle(string bold, string italic, string underline)
      {
      if (bold == "True") return System.Drawing.FontStyle.Bold;
      if (italic == "True") return System.Drawing.FontStyle.Italic;
      if (underline == "True") return System.Drawing.FontStyle.Underline;

      return System.Drawing.FontStyle.Regular;
      }

    /// <summary>
    /// Counts the columns spanned by the used Dimension, inclusive, so B2:E10 gives 4.
    /// </summary>
    public static int GetColumnCountFromExcelSheet(EReaderPack ep, string sheet)
      {
      EReaderWsheet ws = ep.Workbook.Worksheets[sheet];
      int aco = (int)ws.Dimension.Start.Column;
      int lco = (int)ws.Dimension.End.Column;
      int ccoun = lco - aco + 1;

      return ccoun;
      }

    /// <summary>
    /// Counts the rows spanned by the Dimension, inclusive, so B2:E10 gives 9. Hidden rows are
    /// counted here, even though GetAllFromExcelSheet adds no table rows for them.
    /// </summary>
    public static int GetRowCountFromExcelSheet(EReaderPack ep, string sheet)
      {
      EReaderWsheet ws = ep.Workbook.Worksheets[sheet];

      int aro = (int)ws.Dimension.Start.Row;
      int lro = (int)ws.Dimension.End.Row;
      int rcoun = lro - aro + 1;

      return rcoun;
      }

    /// <summary>
    /// A negative zoom, a sheet lookup yielding null, or any exception gives 100. Other values,
    /// including 0, pass through unchanged.
    /// </summary>
    public static int GetZoomFromExcelSheet(EReaderPack ep, string sheet)
      {
      int zoom = 100;

      try
        {
        EReaderWsheet ws = ep.Workbook.Worksheets[sheet];
        if (ws != null)
          {
          if (ws.View.ZoomScale < 0)
            {
            zoom = 100;
            }
          else
            {
            zoom = ws.View.ZoomScale;
            }
          }
        }
      catch { ;}

      return zoom;
      }
    }
  }
