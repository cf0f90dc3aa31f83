/*
 * Draws a table of string rows into a Revit view as detail lines and text notes, and collects them
 * all into one group. Rows after the header are split into several tables placed side by side.
 * Each table repeats the header row, and the last data row is drawn as a footer. Horizontal lines
 * come from copying a top line downward by each row height, and vertical lines from copying a left
 * edge rightward by each cell width. Text is then placed at cell centres using the accumulated
 * table heights, and with update set the earlier group is replaced in place.
 */
namespace GalleTor.Revit.Extentions.DrawDataTable
{
	using Autodesk.Revit.DB;
	using Autodesk.Revit.UI;
	using Ac;
	using Ac.Mui;
	using GalleTor.ElementUtils;
	using GalleTor.Revit.Extentions.Common;
	using GalleTor.Geometry;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Documents;
	using System.Windows.Media;

	internal class InitializeTable
	{
		/// <summary>
		/// Expects data[0] to be the header row and the last row of data to be the footer.
		/// tableHeightArray is indexed like the data rows, with entry 0 for the header.
		/// cellsWidthArray, dimensionsWidthArray, alignmentSet and alignmentTextSet are indexed by
		/// column and need as many entries as cellsWidthArray. Table dimensions are multiplied by
		/// view.Scale before drawing, so they are given unscaled. Any exception closes the progress
		/// window and is rethrown.
		/// </summary>
		public static void DrawDataTable(
			UIApplication _uiApp,
			bool update,
			View view,
			string draftingName,
			List<List<string>> data,
			List<int> alignmentSet,
			List<int> alignmentTextSet,
			TableTextTypes tableTextTypes,
			bool wrap,
			double rowHeightFactor,
			int numberOfRowsPerTable,
			TableDimensions tableDimensions,
			List<DataFormattingSettings> formatingData,
			bool initTransaction4Modless = false
			)
		{
			Transaction _t = null;
			// A transaction is opened here only on request. Otherwise the caller must already have
			// one open, because this method creates and deletes elements. A failure to start is
			// ignored.
			if(initTransaction4Modless)
			{
				try
				{
					_t = new Transaction(_uiApp.ActiveUIDocument.Document, "Drawing table");
					_t.Start();
				}
				catch
				{
				}
			}
				
			try
			{
				FormProgressThread.Start(Ac.Mui.Localization.GetString("messageBoxCaptionDrawingTable"));
				FormProgressThread.ProgressStatus(Ac.Mui.Localization.GetString("messageProcessingData"));

				ElementSet _ElementSet = new ElementSet();
				TextNoteType _textNoteType = null;

				Document doc = _uiApp.ActiveUIDocument.Document;
				UIDocument _gd = new UIDocument(doc);
				XYZ groupPoint = new XYZ(0, 0, 0);

				int scale = view.Scale;

				// On update, each group owned by the view whose name equals the view's name is
				// deleted, and its location point is kept so the new group can be moved there. If
				// several groups match, the last one's point is used.
				if(update)
				{
					FilteredElementCollector collectorGroups = new FilteredElementCollector(_uiApp.ActiveUIDocument.Document);
					collectorGroups.OfClass(typeof(Group));
					collectorGroups.OwnedByView(view.Id);
					IList<Element> elements = collectorGroups.ToElements();

					foreach (Group existingGroup in elements)
					{
						if(existingGroup.Name == view.Name)
						{
							LocationPoint lp = existingGroup.Location as LocationPoint;
							groupPoint = lp.Point;
							DocumentUtils.DeleteElement(view.Document, existingGroup);
						}
					}
				}

				int numberLinesH = 0;
				numberLinesH = data.Count + 1;

				int numberLinesV = 0;
				numberLinesV = data[0].Count + 1;

				// The progress total counts the data rows plus the number of horizontal and
				// vertical lines.
				FormProgressThread.ProgressInit(data.Count + numberLinesH + numberLinesV);

				// For example, 11 data rows (a header plus 10) with 4 rows per table give
				// Ceiling(10 / 4) = 3 tables. Each table repeats the header, so there are
				// data.Count + iterationsCount - 1 = 13 row slots. Slot 12 (data.Count +
				// iterationsCount - 2) is the footer.
				int iterationsCount = (int)Math.Ceiling((double)(data.Count - 1) / (double)numberOfRowsPerTable);

				// y counts row slots across all tables. z is the data row index used to pick a row
				// height. It is decremented at the start of each table because the repeated header
				// slot uses no data row. With 4 rows per table, the first table uses heights 0,
				// 1..4 and the second uses 0, 5..8.
				int y = 0;
				int z = 1;

				// Holds one entry per table: the sum of its row heights (robbin). It sets the
				// length of the vertical lines and the footer text position.
				List<double> totalHeight = new List<double>();

				for (int w = 0; w < iterationsCount; w++)//Copy Lines H
				{
					z = z - 1;

					double robbin = 0;

					// Each table starts to the right of the previous one by its full width plus a
					// gap equal to the header row height, all times the scale.
					XYZ pointH1 = new XYZ((tableDimensions.cellsWidthArray.Sum() * scale + tableDimensions.tableHeightArray[0] * scale) * w, 0, 0);
					XYZ pointH2 = new XYZ(pointH1.X + tableDimensions.cellsWidthArray.Sum() * scale, 0, 0);

					Line lineH = LineUtils.NewLineBound(pointH1, pointH2);

					Curve _h = lineH;
					DetailCurve dcH = doc.Create.NewDetailCurve(view, _h);
					_ElementSet.Insert(dcH);
					List<Element> arrayH = null;
					DetailCurve topDetailCurve = null;

					XYZ pointTransH = new XYZ(0, 0, 0);
					// c covers the header slot plus up to numberOfRowsPerTable data rows. The
					// break ends the last table once every slot is drawn, so that table can be
					// shorter.
					for (int c = 0; c <= numberOfRowsPerTable; c++)
					{
						if(y >= data.Count + iterationsCount - 1)
						{
							break;
						}
						// The header slot uses height 0, the footer slot uses the last height, and
						// every other slot uses the height at index z.
						if(c == 0)
						{
							pointTransH = new XYZ(0, -tableDimensions.tableHeightArray[0] * scale, 0);
							robbin = robbin + tableDimensions.tableHeightArray[0] * scale;
						}
						else if(c != 0 && y != data.Count + iterationsCount - 2)
						{
							pointTransH = new XYZ(0, -tableDimensions.tableHeightArray[z] * scale, 0);
							robbin = robbin + tableDimensions.tableHeightArray[z] * scale;
						}
						else if(y == data.Count + iterationsCount - 2)
						{
							pointTransH = new XYZ(0, -tableDimensions.tableHeightArray.Last() * scale, 0);
							robbin = robbin + tableDimensions.tableHeightArray.Last() * scale;
						}
						
						// The first copy is made from the top line. Later copies are made from the
						// last element of the previous result, so each new line lands one row
						// height below the one before.
						if(arrayH == null)
						{
							if(dcH != null && doc != null && view != null && pointTransH != null)
								arrayH = TransformationUtils.ArrayWithoutAssociate(dcH, doc, view, true, pointTransH, 2);
						}
						else
						{
							foreach (DetailCurve dc in arrayH)
							{
								topDetailCurve = dc;
							}
							_ElementSet.Insert(topDetailCurve);

							if(topDetailCurve != null && doc != null && view != null && pointTransH != null)
								arrayH = TransformationUtils.ArrayWithoutAssociate(topDetailCurve, doc, view, true, pointTransH, 2);
						}
						
						y = y + 1;
						z = z + 1;
						// The last curve of the newest copy result is added to the set so that it
						// becomes part of the group.
						foreach (DetailCurve dc in arrayH)
						{
							topDetailCurve = dc;
						}
						_ElementSet.Insert(topDetailCurve);
						FormProgressThread.ProgressNext();
					}
					totalHeight.Add(robbin);
				}

				int numberCells = tableDimensions.cellsWidthArray.Count;

				// The left edge spans the full table height. It is copied right once per column
				// width, which gives numberCells + 1 vertical lines.
				for (int w = 0; w < iterationsCount; w++)//Copy Lines V
				{
					XYZ pointV1 = new XYZ((tableDimensions.cellsWidthArray.Sum() * scale + tableDimensions.tableHeightArray[0] * scale) * w, 0, 0);
					XYZ pointV2 = new XYZ((tableDimensions.cellsWidthArray.Sum() * scale + tableDimensions.tableHeightArray[0] * scale) * w, -totalHeight[w], 0);

					Line lineV = LineUtils.NewLineBound(pointV1, pointV2);

					Curve _v = lineV;
					DetailCurve dcV = doc.Create.NewDetailCurve(view, _v);
					_ElementSet.Insert(dcV);

					List<Element> arrayV = null;
					DetailCurve topDetailCurve = null;

					for (int c = 0; c < numberCells; c++)
					{
						XYZ pointTransV = new XYZ(tableDimensions.cellsWidthArray[c] * scale, 0, 0);
						
						if(arrayV == null)
						{
							if(dcV != null && doc != null && view != null && pointTransV != null)
								arrayV = TransformationUtils.ArrayWithoutAssociate(dcV, doc, view, true, pointTransV, 2);
						}
						else
						{
							foreach (DetailCurve dc in arrayV)
							{
								topDetailCurve = dc;
							}
							_ElementSet.Insert(topDetailCurve);
							if(topDetailCurve != null && doc != null && view != null && pointTransV != null)
								arrayV = TransformationUtils.ArrayWithoutAssociate(topDetailCurve, doc, view, true, pointTransV, 2);
						}
					}
					foreach (DetailCurve dc in arrayV)
					{
						topDetailCurve = dc;
					}
					_ElementSet.Insert(topDetailCurve);
					FormProgressThread.ProgressNext();
				}

				// counter follows the row slots just as y did. rowCounter follows the data row
				// index just as z did, including the decrement for each table's header slot.
				int counter = 0;
				int rowCounter = 1;
				XYZ pointColum = new XYZ(0, 0, 0);
				// These vectors are passed to NewTextNote. Header notes use alignRightTop, while
				// body and footer notes use alignRightBottom.
				XYZ alignLeft = new XYZ(1, 0, 0);
				XYZ alignRightTop = new XYZ(0, -1, 0);
				XYZ alignRightBottom = new XYZ(0, 1, 0);

				for (int w = 0; w < iterationsCount; w++)//Copy Text
				{
					rowCounter = rowCounter - 1;

					pointColum = new XYZ(0, 0, 0);

					for (int c = 0; c < numberOfRowsPerTable + 1; c++)
					{
						if(counter >= data.Count + iterationsCount - 1)
						{
							break;
						}
						if (c == 0)
						{
							// With wrap on, if any header cell has a line break after its first
							// character, the header text is lowered by two header text heights
							// instead of one. It is also lowered by half the space between row
							// height and text size, plus the padding.
							if(wrap)
							{
								bool flag = false;
								for (int i = 0 ; i < numberCells ; i++)
								{
									if(data[0][i].IndexOf('\n') > 0)
									{
										flag = true;
									}
								}
								if(flag)
								{
									pointColum = new XYZ((tableDimensions.cellsWidthArray.Sum() * scale + tableDimensions.tableHeightArray[0] * scale) * w, -2 * tableDimensions.fontParameters.headerSize * scale - (tableDimensions.tableHeightArray[0] * scale - tableDimensions.fontParameters.headerSize * scale) / 2 - tableDimensions.fontParameters.headerPadding * scale, 0);
								}
								else
								{
									pointColum = new XYZ((tableDimensions.cellsWidthArray.Sum() * scale + tableDimensions.tableHeightArray[0] * scale) * w, -tableDimensions.fontParameters.headerSize * scale - (tableDimensions.tableHeightArray[0] * scale - tableDimensions.fontParameters.headerSize * scale) / 2 - tableDimensions.fontParameters.headerPadding * scale, 0);
								}
							}
							else
							{
								pointColum = new XYZ((tableDimensions.cellsWidthArray.Sum() * scale + tableDimensions.tableHeightArray[0] * scale) * w, -tableDimensions.fontParameters.headerSize * scale - (tableDimensions.tableHeightArray[0] * scale - tableDimensions.fontParameters.headerSize * scale) / 2 - tableDimensions.fontParameters.headerPadding * scale, 0);
							}

							_textNoteType = tableTextTypes.headerType;
						}
						else if (c == 1)
						{
							// The first body row is placed below the header row. It is lowered by
							// half the space left between the row height (textSize *
							// rowHeightFactor) and the text size, and by the border height, then
							// raised by the padding.
							pointColum = new XYZ((tableDimensions.cellsWidthArray.Sum() * scale + tableDimensions.tableHeightArray[0] * scale) * w, -tableDimensions.tableHeightArray[0] * scale - (tableDimensions.fontParameters.textSize * rowHeightFactor * scale - tableDimensions.fontParameters.textSize * scale) / 2 - tableDimensions.fontParameters.textBorderHeight * scale + tableDimensions.fontParameters.textPadding * scale, 0);
							_textNoteType = tableTextTypes.textType;
						}
						else
						{
							// Later rows step down by the height of the previous data row
							// (rowCounter - 1), because rowCounter already points at the current
							// row.
							pointColum = new XYZ((tableDimensions.cellsWidthArray.Sum() * scale + tableDimensions.tableHeightArray[0] * scale) * w, pointColum.Y - tableDimensions.tableHeightArray[rowCounter - 1] * scale, 0);
							_textNoteType = tableTextTypes.textType;
						}
						
						for (int t = 0; t < numberCells; t++)
						{
							if(t == 0)
							{
								// In the footer slot, Y is worked out from the table's total
								// height minus the last row height, which is the top of the footer
								// row. It is not stepped down from the previous row.
								if(counter == data.Count + iterationsCount - 2)
								{
									pointColum = new XYZ(pointColum.X + tableDimensions.cellsWidthArray[t] * scale / 2, -(totalHeight[w] - tableDimensions.tableHeightArray.Last() * scale) - (tableDimensions.fontParameters.footerSize * rowHeightFactor * scale - tableDimensions.fontParameters.footerSize * scale) / 2 - tableDimensions.fontParameters.footerBorderHeight * scale + tableDimensions.fontParameters.footerPadding * scale, 0);
									FormProgressThread.ProgressNext();
								}
								else
								{
									// X moves from the table's left edge to the centre of the
									// first column.
									pointColum = new XYZ(pointColum.X + tableDimensions.cellsWidthArray[t] * scale / 2, pointColum.Y, 0);
									FormProgressThread.ProgressNext();
								}
								
								// Blank or whitespace cells get no note. In every table, the
								// header slot reads its text from data[0].
								if(!String.IsNullOrEmpty(data[c == 0 ? 0 : rowCounter][t]) && data[c == 0 ? 0 : rowCounter][t].Trim() != "")
								{
									TextNoteType txtntyp = _textNoteType;
									// The footer slot always uses the footer text type, whatever
									// type was chosen for the row.
									if(counter == data.Count + iterationsCount - 2) 
									{
										txtntyp = tableTextTypes.footerType;
									}

									TextNote note = null;
									if(c == 0)
									{
										note = TextNoteUtils.NewTextNote(_gd.Application.ActiveUIDocument.Document, view, pointColum, alignLeft, alignRightTop, tableDimensions.dimensionsWidthArray[t] * scale / scale, TextAlignFlags.TEF_ALIGN_CENTER, data[0][t], txtntyp);
									}
									else
									{
										note = TextNoteUtils.NewTextNote(_gd.Application.ActiveUIDocument.Document, view, pointColum, alignLeft, alignRightBottom, tableDimensions.dimensionsWidthArray[t] * scale / scale, TextAlignFlags.TEF_ALIGN_CENTER, data[rowCounter][t], txtntyp);
									}

									// Horizontal alignment comes from alignmentSet for header
									// cells, and from alignmentTextSet for body and footer cells.
									Parameter para = ParameterUtils.GetParameter(note, BuiltInParameter.TEXT_ALIGN_HORZ);
									if(c == 0)
									{
										para.Set(alignmentSet[t]);	
									}
									else
									{
										para.Set(alignmentTextSet[t]);
									}
									_ElementSet.Insert(note);
								}
							}
							else
							{
								if(counter == data.Count + iterationsCount - 2) 
								{
									// X moves from the previous column's centre to this one's. For
									// example, widths 20 and 30 at scale 1 put the first centre at
									// 10 and the second at 10 + 15 + 10 = 35.
									pointColum = new XYZ(pointColum.X + tableDimensions.cellsWidthArray[t] * scale / 2 + tableDimensions.cellsWidthArray[t - 1] * scale / 2, -(totalHeight[w] - tableDimensions.tableHeightArray.Last() * scale) - (tableDimensions.fontParameters.footerSize * rowHeightFactor * scale - tableDimensions.fontParameters.footerSize * scale) / 2 - tableDimensions.fontParameters.footerBorderHeight * scale + tableDimensions.fontParameters.footerPadding * scale, 0);
								}
								else
								{
									pointColum = new XYZ(pointColum.X + tableDimensions.cellsWidthArray[t] * scale / 2 + tableDimensions.cellsWidthArray[t - 1] * scale / 2, pointColum.Y, 0);
								}

								// In columns after the first, header notes are created even when
								// the header cell is blank.
								if((!String.IsNullOrEmpty(data[rowCounter][t]) && data[rowCounter][t].Trim() != "") || c == 0)
								{
									TextNoteType txtntyp = _textNoteType;
									if(counter == data.Count + iterationsCount - 2) 
									{
										txtntyp = tableTextTypes.footerType;
									}

									TextNote note = null;
									if(c == 0)
									{
										note = TextNoteUtils.NewTextNote(_gd.Application.ActiveUIDocument.Document, view, pointColum, alignLeft, alignRightTop, tableDimensions.dimensionsWidthArray[t] * scale / scale, TextAlignFlags.TEF_ALIGN_CENTER, data[0][t], txtntyp);
										FormProgressThread.ProgressNext();
									}
									else
									{
										note = TextNoteUtils.NewTextNote(_gd.Application.ActiveUIDocument.Document, view, pointColum, alignLeft, alignRightBottom, tableDimensions.dimensionsWidthArray[t] * scale / scale, TextAlignFlags.TEF_ALIGN_CENTER, data[rowCounter][t], txtntyp);
										FormProgressThread.ProgressNext();
									}
									
									Parameter para = ParameterUtils.GetParameter(note, BuiltInParameter.TEXT_ALIGN_HORZ);
									if(c == 0)
									{
										para.Set(alignmentSet[t]);	
									}
									else
									{
										para.Set(alignmentTextSet[t]);
									}
									_ElementSet.Insert(note);
								}
							}
						}
						// Both counters advance once per row slot, whether or not any note was
						// created in it.
						counter = counter + 1;
						rowCounter = rowCounter + 1;
					}
				}

				// Every line and note created above goes into this one group.
				Group group = GroupUtils.NewGroup(doc, _ElementSet);
				// The new group is moved by the old point minus its own location, so it lands
				// where the deleted group stood. Without update no move is made.
				if(update)
				{
					LocationPoint lpNew = group.Location as LocationPoint;
					XYZ groupPointNew = lpNew.Point;

					if(group != null && group.Id != null)
						ElementTransformUtils.MoveElement(_uiApp.ActiveUIDocument.Document, group.Id, groupPoint - groupPointNew);
				}

				// A new table gives draftingName to the view and the group type when it is not
				// empty. An updated table names the group type after the view, which lets the next
				// update find and replace it.
				if(!update)
				{
					if(draftingName != "")
					{
						view.ViewName = draftingName;
						group.GroupType.Name = draftingName;
					}
				}
				else
				{
					group.GroupType.Name = view.Name;
				}
				FormProgressThread.Finish();
				System.Windows.Forms.MessageBox.Show(Ac.Mui.Localization.GetString("messageTableSuccess"), ConfigAppDomain.GetComponentName(), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);

				// The transaction is committed only when it was created here, after the success
				// message. A failed commit is ignored.
				if(_t != null)
				{
					try
					{
						_t.Commit();
					}
					catch
					{
					}
				}
			}
			catch
			{
				// Any failure rolls back the transaction started here. When none was started, _t
				// is null and the exception from RollBack is swallowed. The progress window is
				// closed and the failure passed on to the caller.
				FormProgressThread.Finish();
				try
				{
					_t.RollBack();
				}
				catch{}
				throw;
			}
		}
	}
}
