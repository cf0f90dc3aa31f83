/*
 * Adds display columns to a Revit openings DataTable and fills each row from the ElementPair
 * attached to it, and offers lookups over tables and grid rows. Each Add...Data method first makes
 * sure its columns exist, then gives each row that has element info a new pseudo-UID and its pair
 * guid. Rows whose additional element is a CuttingElement also get values from the pair's stored
 * settings. The model-reading path then overwrites those values from the opening's own Revit
 * parameters and sets the calculated elevation. The lookup helpers catch all exceptions, so a
 * failure gives an empty list or null instead of an error.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using GalleTor.Revit.Extentions.BIDGUI.Utils;
using GalleTor.Revit.Extentions.Common.Enums;
using GalleTor.Revit.Extentions.Common.Openings;
using GalleTor.Revit.Extentions.CutOpening.PersistenceData;
using GalleTor.Revit.UnitUtilities;
using GalleTor.ElementExtentions;
using GalleTor.ElementUtils;
using GalleTor.Utilities;
using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.CutOpening.TableBuilderHelper

{
    /// <summary>
    /// Holds only static methods; every column written through a DataRow indexer here must already
    /// exist in the table, or the indexer throws.
    /// </summary>
    public class TableBuilderExtensions
    {
		/// <summary>
		/// Добавляет данные для чтения открытий из Html файла, при этом выделяет в dt доп. поля для параметров opening
		/// </summary>
		public static void AddReadHtmlMainOpeningsData(DataTable dt, Document doc)
		{
			// A null table is ignored without error.
			if (dt != null)
			{
				// Columns are added before the row loop so the indexer writes below succeed;
				// existing columns are reused, so repeated calls add no duplicates.
				AddReaderAdditionalColumns(dt);

				if (dt.Rows.Count > 0)
				{
					foreach (DataRow r in dt.Rows)
					{
						var e = BidDataUtils.GetElementInfoFromDataGridRow(r);
						if (e != null)
						{
							// A new GUID is made on every call, so running this again on the same
							// table replaces the earlier pseudo-UIDs.
							r["COPseudoUID"] = Guid.NewGuid().ToString();
							r[Constants.ColumnName_PairGuid] = (e.AdditionalData as ElementPair)
								.PairGuid;
							// Only cutting-element rows get the opening columns; other rows keep
							// whatever those cells held, DBNull for a fresh table.
							if (e.AdditionalElement is CuttingElement)
							{
								var pair = e.AdditionalData as ElementPair;
								var cElement = e.AdditionalElement as CuttingElement;
								if (cElement != null && pair != null)
								{
									FillGeneralOpeningsData(doc, r, pair);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Adds only the two guid columns and fills no opening values.
		/// </summary>
		public static void AddStructuralOpeningsData(DataTable dt, Document doc)
		{
			if (dt != null)
			{
				AddGuidsAdditionalColumns(dt);

				if (dt.Rows.Count > 0)
				{
					foreach (DataRow r in dt.Rows)
					{
						var e = BidDataUtils.GetElementInfoFromDataGridRow(r);
						if (e != null)
						{
							r["COPseudoUID"] = Guid.NewGuid().ToString();
							r[Constants.ColumnName_PairGuid] = (e.AdditionalData as ElementPair)
								.PairGuid;
						}
					}
				}
			}
		}

		/// <summary>
		/// Добавляет данные для чтения открытий из модели Revit, при этом выделяет в dt доп. поля для параметров opening
		/// </summary>
		public static void AddMainOpeningsData(DataTable dt, Document doc)
		{
			if (dt != null)
			{
				// Для модификации
				AddModifyAdditionalColumns(dt);

				// An empty table still receives the new columns.
				if (dt.Rows.Count > 0)
				{
					foreach (DataRow r in dt.Rows)
					{
						var e = BidDataUtils.GetElementInfoFromDataGridRow(r);
						if (e!=null)
						{
							r["COPseudoUID"] = Guid.NewGuid().ToString();
							r[Constants.ColumnName_PairGuid] = (e.AdditionalData as ElementPair)
								.PairGuid;
							if (e.AdditionalElement is CuttingElement)
							{
								var pair = e.AdditionalData as ElementPair;
								var cElement = e.AdditionalElement as CuttingElement;
								if (cElement != null && pair != null)
								{
									// The order matters: the pair's stored settings go in first,
									// the opening's live parameters overwrite them where they can
									// be read, and the calculated elevation is written last.
									FillGeneralOpeningsData(doc, r, pair);
									if (ElementPair.IsOpening(pair.oElement))
									{
										RefillModifyOpeningsDataByOpening(r, pair);
									}
									FillModifyOpeningData(doc, r, pair);
								}
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Lengths are turned from Revit's internal units into display strings in the document's
		/// units; enum values are stored as their descriptions.
		/// </summary>
		public static void FillGeneralOpeningsData(Document doc, DataRow r, ElementPair pair)
		{
			r["globalCaptionOpeningShape"] = pair.CurrentElementForm.GetDescription();
			r["globalCaptionCutOffset"] = MyUnit.ConvertFromApiToVisibleStringValue(pair.CutOffset, doc);
			// For round shapes the top and bottom extra offsets are not written, so those cells
			// keep their previous value.
			if (pair.CurrentElementForm != OpeningShape.Round)
			{
				r["globalCaptionAdditionalTopCutOffset"] = MyUnit.ConvertFromApiToVisibleStringValue(pair.AdditionalTopCutOffset, doc);
				r["globalCaptionAdditionalBottomCutOffset"] = MyUnit.ConvertFromApiToVisibleStringValue(pair.AdditionalBottomCutOffset, doc);
			}

			r["globalCaptionMarking"] = pair.MarkingValue;
			r["globalElevationCalculationType"] = pair.ElevationSystem.GetDescription();
			r["globalElevationCalculationPosition"] = pair.ElevationPosition.GetDescription();
		}

		/// <summary>
		/// The elevation is set only when both the element and its elevation parameter definition
		/// are present and the parameter is found on the element; otherwise the cell is left as it
		/// was.
		/// </summary>
		public static void FillModifyOpeningData(Document doc, DataRow r, ElementPair pair)
		{
			if ((pair.oElement != null) && (pair.ElevationParameter != null))
			{
				var parameter = ParameterInfoBase.GetParameter(pair.oElement, pair.ElevationParameter);
				if (parameter != null)
				{
					r["globalCalculatedElevation"] = MyUnit.ConvertFromApiToVisibleStringValue(parameter.GetParameterValueAsDoubleNotNullable(), doc);
				}
			}

			// ParameterInfoList is not created by the column helpers in this class, so the table
			// must already contain it when this branch runs.
			if (pair.CuttingElement.oElement == null )
			{
				r["ParameterInfoList"] = pair.CuttingElement.ExportParameters;
			}
		}

		/// <summary>
		/// Заполняет строку таблицы данными, которые могут быть прочитаны из Revit
		/// </summary>
		public static void RefillModifyOpeningsDataByOpening(DataRow r, ElementPair pair)
		{
			if (pair.oElement != null)
			{
				// The document comes from the opening element itself, not from a caller argument.
				var doc = pair.oElement.Document;
				Parameter parameter;
				// Для отверстия получаем данные из связанных параметров - 
				//Calculated elevation: расчетная отметка
				if( pair.ElevationParameter != null )
				{
					parameter = ParameterInfoBase.GetParameter(pair.oElement, pair.ElevationParameter);
					if (parameter != null)
					{
						r["globalCalculatedElevation"] = MyUnit.ConvertFromApiToVisibleStringValue(parameter.GetParameterValueAsDoubleNotNullable(), doc);
					}
				}

				//Opening shape: форма отверстия
				if( pair.ShapeParameter != null)
				{
					parameter = ParameterInfoBase.GetParameter(pair.oElement, pair.ShapeParameter);
					if (parameter != null)
					{
						// Here the shape is the parameter's own string, which replaces the enum
						// description written by FillGeneralOpeningsData.
						r["globalCaptionOpeningShape"] = parameter.GetParameterValueString();
					}
				}
				//Cut offset: отступ:
				parameter = pair.oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_CutOffset);
				// The StorageType check limits the numeric read to Double parameters; a missing or
				// non-numeric parameter leaves the pair's stored offset in the cell.
				if (parameter != null && parameter.StorageType == StorageType.Double)
				{
					r["globalCaptionCutOffset"] = MyUnit.ConvertFromApiToVisibleStringValue(parameter.GetParameterValueAsDoubleNotNullable(), doc);
				}

				// Round is judged by the pair's CurrentElementForm, not by the shape parameter
				// read above.
				if (pair.CurrentElementForm != OpeningShape.Round)
				{
					//Additional Top Cut Offset: доп отступ сверху
					parameter = pair.oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_Additional_Top_Cut_Offset);
					if (parameter != null && parameter.StorageType == StorageType.Double)
					{
						r["globalCaptionAdditionalTopCutOffset"] = MyUnit.ConvertFromApiToVisibleStringValue(parameter.GetParameterValueAsDoubleNotNullable(), doc);
					}
					//Additional Bottom Cut Offset: доп отступ снизу
					parameter = pair.oElement.GetMultiLanguageParameter(GlobalParametersOpenings.ParameterName_Additional_Bottom_Cut_Offset);
					if (parameter != null && parameter.StorageType == StorageType.Double)
					{
						r["globalCaptionAdditionalBottomCutOffset"] = MyUnit.ConvertFromApiToVisibleStringValue(parameter.GetParameterValueAsDoubleNotNullable(), doc);
					}
				}
				//Marking: метка:
				if (pair.MarkingParameter != null)
				{
					parameter = ParameterInfoBase.GetParameter(pair.oElement, pair.MarkingParameter);
					if (parameter != null)
					{
						r["globalCaptionMarking"] = parameter.GetParameterValueString();
					}
				}
			}
		}

		/// <summary>
		/// Each column is added only if absent, so the method can be called any number of times.
		/// </summary>
		private static void AddGuidsAdditionalColumns(DataTable dt)
		{
			if (!dt.Columns.Contains("COPseudoUID"))
			{
				var databaseTypeColumn = new DataColumn("COPseudoUID", typeof(string));
				dt.Columns.Add(databaseTypeColumn);
			}
			if (!dt.Columns.Contains(Constants.ColumnName_PairGuid))
			{
				var databaseTypeColumn = new DataColumn(Constants.ColumnName_PairGuid, typeof(string));
				dt.Columns.Add(databaseTypeColumn);
			}
		}

		/// <summary>
		/// Builds on the guid columns and adds the seven caption and elevation-setting columns
		/// written by FillGeneralOpeningsData.
		/// </summary>
		private static void AddReaderAdditionalColumns(DataTable dt)
		{
			//Выходные параметры
			AddGuidsAdditionalColumns(dt);

			if (!dt.Columns.Contains("globalCaptionOpeningShape"))
			{
				var databaseTypeColumn = new DataColumn("globalCaptionOpeningShape", typeof(string));
				dt.Columns.Add(databaseTypeColumn);
			}
			if (!dt.Columns.Contains("globalCaptionCutOffset"))
			{
				var databaseTypeColumn = new DataColumn("globalCaptionCutOffset", typeof(string));
				dt.Columns.Add(databaseTypeColumn);
			}
			if (!dt.Columns.Contains("globalCaptionAdditionalTopCutOffset"))
			{
				var databaseTypeColumn = new DataColumn("globalCaptionAdditionalTopCutOffset", typeof(string));
				dt.Columns.Add(databaseTypeColumn);
			}
			if (!dt.Columns.Contains("globalCaptionAdditionalBottomCutOffset"))
			{
				var databaseTypeColumn = new DataColumn("globalCaptionAdditionalBottomCutOffset", typeof(string));
				dt.Columns.Add(databaseTypeColumn);
			}
			if (!dt.Columns.Contains("globalCaptionMarking"))
			{
				var databaseTypeColumn = new DataColumn("globalCaptionMarking", typeof(string));
				dt.Columns.Add(databaseTypeColumn);
			}
			if (!dt.Columns.Contains("globalElevationCalculationType"))
			{
				var databaseTypeColumn = new DataColumn("globalElevationCalculationType", typeof(string));
				dt.Columns.Add(databaseTypeColumn);
			}
			if (!dt.Columns.Contains("globalElevationCalculationPosition"))
			{
				var databaseTypeColumn = new DataColumn("globalElevationCalculationPosition", typeof(string));
				dt.Columns.Add(databaseTypeColumn);
			}
		}

		/// <summary>
		/// Adds the reader columns plus the calculated elevation written by the modify fill
		/// methods.
		/// </summary>
		private static void AddModifyAdditionalColumns(DataTable dt)
		{
			AddReaderAdditionalColumns(dt);

			if (!dt.Columns.Contains("globalCalculatedElevation"))
			{
				var databaseTypeColumn = new DataColumn("globalCalculatedElevation", typeof(string));
				dt.Columns.Add(databaseTypeColumn);
			}
		}

		/// <summary>
		/// Get list of unique PairGuids from dgv, save source order
		/// </summary>
		public static List<string> GetDistinctPairGuids(DataTable dt)
		{
			// Example: pair guids "a", DBNull, "  ", "b", "a" give ["a", "b"]; blank and DBNull
			// cells are dropped and repeats keep their first position.
			var t = new List<string>();
			try
			{
				if( dt != null && dt.Columns.Contains(Constants.ColumnName_PairGuid) )
				{
					t = dt.AsEnumerable().Where(r =>
						(!(r[Constants.ColumnName_PairGuid] is DBNull)) &&
						(!string.IsNullOrWhiteSpace(r[Constants.ColumnName_PairGuid].ToString()))).Select(r =>
						r[Constants.ColumnName_PairGuid].ToString()).Distinct().ToList();
				}
			}
			catch
			{
			}
			return t;
		}

		public static List<string> GetDistinctPairGuids(DataGridView dgv)
		{
			var t = new List<string>();
			try
			{
				// A bound DataView is used as is; a bound DataTable is reached through its
				// DefaultView, and any other DataSource ends in the catch with an empty list.
				var dt = dgv.DataSource as DataView;
				if (dt == null)
				{
					dt = (dgv.DataSource as DataTable).DefaultView;
				}
				if (dt != null && dt.Table != null && dt.Table.Columns.Contains(Constants.ColumnName_PairGuid))
				{
					// Rows are read from the underlying table, so rows hidden or reordered by the
					// view's filter or sort still count, in table order.
					t = dt.Table.AsEnumerable().Where(r =>
						(!(r[Constants.ColumnName_PairGuid] is DBNull)) &&
						(!string.IsNullOrWhiteSpace(r[Constants.ColumnName_PairGuid].ToString()))).Select(r =>
						r[Constants.ColumnName_PairGuid].ToString()).Distinct().ToList();
				}
			}
			catch
			{
			}
			return t;
		}

		public static List<string> GetDistinctPairGuids(List<DataGridViewRow> dgvRows)
		{
			var t = new List<string>();
			try
			{
				if (!CollectionUtils.IsNullOrEmpty(dgvRows))
				{
					// Works on grid rows directly through their cells, with the same blank
					// filtering and first-occurrence order as the table overloads.
					t = dgvRows.Where(r =>
						(!(r.Cells[Constants.ColumnName_PairGuid].Value is DBNull)) &&
						(!string.IsNullOrWhiteSpace(r.Cells[Constants.ColumnName_PairGuid].Value.ToString())))
						.Select(r => r.Cells[Constants.ColumnName_PairGuid].Value.ToString()).Distinct().ToList();
				}
			}
			catch
			{
			}
			return t;
		}


		/// <summary>
		/// Returns the first row, in list order, whose additional element has exactly the given
		/// runtime type; subclasses do not match, and no match gives null.
		/// </summary>
		public static DataRow GetInterferenceElementRow(List<DataRow> rows, Type interferenceElementType)
		{
			try
			{
				if (!CollectionUtils.IsNullOrEmpty(rows))
				{
					foreach (var dgvRow in rows)
					{
						var elementInfo = BidDataUtils.GetElementInfoFromDataGridRow(dgvRow);
						if (elementInfo != null)
						{
							if ((elementInfo.AdditionalElement != null) &&
								(elementInfo.AdditionalElement.GetType() == interferenceElementType))
							{
								return dgvRow;
							}
						}
					}
				}
			}
			catch
			{
			}
			return null;
		}


		/// <summary>
		/// Same search as the DataRow overload, applied to grid rows.
		/// </summary>
		public static DataGridViewRow GetInterferenceElementRow(List<DataGridViewRow> rows, Type interferenceElementType)
		{
			try
			{
				if (!CollectionUtils.IsNullOrEmpty(rows))
				{
					foreach (var dgvRow in rows)
					{
						var elementInfo = BidDataUtils.GetElementInfoFromDataGridRow(dgvRow);
						if (elementInfo != null)
						{
							if ((elementInfo.AdditionalElement != null) &&
								(elementInfo.AdditionalElement.GetType() == interferenceElementType))
							{
								return dgvRow;
							}
						}
					}
				}
			}
			catch
			{
			}
			return null;
		}

		/// <summary>
		/// Changes the caller's list in place, keeping only parameters whose BuiltinParam is in
		/// ReadElementsPredefinedParameters.
		/// </summary>
		public static void FilterOutParameterForReadForm(List<ParameterInfo> parameters)
		{
			try
			{
				if (!CollectionUtils.IsNullOrEmpty(parameters))
				{
					parameters.RemoveAll(x =>
						!Constants.ReadElementsPredefinedParameters.Any(p => p == x.BuiltinParam));
				}
			}
			catch
			{
			}
		}

		public static List<ElementPair> ExtractElementPairs(List<DataGridViewRow> dgvRows)
		{
			var pairs = new List<ElementPair>();

			try
			{
				if (!CollectionUtils.IsNullOrEmptyIList(dgvRows))
				{
					// Rows with no element info or no AdditionalData are skipped; if any
					// AdditionalData is not an ElementPair, the cast throws inside ToList, the
					// assignment never happens and the empty list is returned.
					pairs = dgvRows.Where(x => BidDataUtils.GetElementInfoFromDataGridRow(x)?.AdditionalData != null)
						.Select(x => BidDataUtils.GetElementInfoFromDataGridRow(x).AdditionalData).Cast<ElementPair>()
						.ToList();
				}
			}
			catch
			{
			}

			return pairs;
		}

	}
}
