/*
 * Computes, for each room, the area of its door and window openings and the elevations of its
 * finished and rough floor, and writes each result into a room parameter the user has chosen. A
 * command first reads the stored configuration to make sure one exists. LoadConfigurationData then
 * collects rooms with their related doors, windows and floors and rebuilds the shared dataTables.
 * The configuration is read again against those tables, and CalculateArea or CalculateFloors
 * writes the values. Configuration shows an editing form built on the same tables, so dataTables
 * must be filled before any rule set is read or built.
 */
namespace GalleTor.Revit.Extentions.Calculate.Areas
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Data;
  using System.Drawing;
  using System.Linq;
  using System.Windows.Forms;
  using Ac;
  using Ac.Gui.Forms;
  using Ac.Mui;
  using ElementExtentions;
  using ElementUtils;
  using ElementUtils.StorageClasses;
  using Common.Controls;
  using Common.Controls.RoomData.HellperClasses;
  using Common.Controls.SortMark;
  using Common.Forms;
  using Common.Serializations.RuleParameters;
  using Common.StorageClasses;
  using DebugUtilities;
  using Common;
  using Common.Interfaces;
  using Geometry;
  using Resources.ML;
  using Autodesk.Revit.DB;
  using Autodesk.Revit.DB.Architecture;
  using Autodesk.Revit.UI;
  using GalleTor.ElementUtils.GeometryUtils;
  using Global;
  using ResourceManager = System.Resources.ResourceManager;
  using Revit.Extentions.Utilities;
  using AreasCalculatorML = Resources.ML.AreasCalculator;
  using Color = System.Drawing.Color;
  using Point = System.Drawing.Point;

  /// <summary>
  /// Serves both as the multiconfiguration controller, through the name, folder and
  /// configuration-name members, and as the handler behind the two update commands and the
  /// configuration dialog.
  /// </summary>
  public class AreasCalculator : IMulticonfigurationController
  {

    /// <summary>
    /// These string values, not the field names, match each rule parameter with its table in
    /// dataTables. LoadConfigurationData names the tables with them and InitDefaultSet looks the
    /// tables up by them. The Top elevation field's value has no "Top" suffix.
    /// </summary>
    public static string DoorsMaterial_RuleParameterName = "DoorsMaterial";
    public static string FloorsMaterial_RuleParameterName = "FloorsMaterial";
    public static string IncludedDoors_RuleParameterName = "IncludedDoors";
    public static string IncludedWindows_RuleParameterName = "IncludedWindows";
    public static string RoomsNameExcluded_RuleParameterName = "RoomsNameExcluded";
    public static string RoomParameter_RuleParameterName = "RoomParameter";
    public static string RoomParameter4FloorAltitudeTop_RuleParameterName = "RoomParameter4FloorAltitude";
    public static string RoomParameter4FloorAltitudeRough_RuleParameterName = "RoomParameter4FloorAltitudeRough";
    public static string WidthHeightDoors_RuleParameterName = "WidthHeightDoors";
    public static string WidthHeightWindows_RuleParameterName = "WidthHeightWindows";
    public static string WindowsMaterial_RuleParameterName = "WindowsMaterial";

    private UIApplication _uiApp;
    /// <summary>
    /// Taken from the active UI document when the object is built, and used for every collector,
    /// lookup and parameter write.
    /// </summary>
    private Document _document;

    /// <summary>
    /// Read by ChangeConfigurationName and GetConfigurationName. In this class it is only ever set
    /// to null, and while it is null those two methods end in their catch blocks and return false
    /// or an empty string.
    /// </summary>
    private FormRuleParameterSetSet _formRuleParameterSetSet;
    /// <summary>
    /// Each LoadConfigurationData call replaces it. InitDefaultSet, DeserializeRuleParameterSet and
    /// DeserializeRuleParameterSetSet all read it, so LoadConfigurationData has to succeed before
    /// any of them is called.
    /// </summary>
    private DataSet dataTables;
    private string _transactionName;

    /// <summary>
    /// Base name of the stored configuration. The first check in each command appends ".xml". Every
    /// other read and write passes the name as it stands.
    /// </summary>
    private string _serializationName = "_AreasCalculator5";
    /// <summary>
    /// Returned by GetLibraryLocation.
    /// </summary>
    private string _multiconfigurationFolder = "AC5";

    /// <summary>
    /// Needs an open active UI document, because the constructor reads its Document at once. The
    /// transaction name is only passed on to the configuration form.
    /// </summary>
    public AreasCalculator(UIApplication uiApp, string transactionName)
    {
      _transactionName = transactionName;
      _uiApp = uiApp;
      _document = _uiApp.ActiveUIDocument.Document;
    }

    #region Command

    /// <summary>
    /// The configuration is read twice. The first read only proves that one is stored. The second,
    /// made after LoadConfigurationData has rebuilt dataTables, binds the selections to table rows
    /// so the chosen area parameter resolves to a ParameterInfo. Any exception is logged and gives
    /// Failed.
    /// </summary>
    public Result CommandUpdateArea()
    {
      try
      {
        RuleParameterSet rpSet = RuleParameterSet.Deserialize(_serializationName + ".xml");
        if (rpSet == null)
        {
          MessageBoxUtilities.ShowMessage1(Localization.GetString("messageCannotLoadConfigurationData"), MessageBoxIcon.Exclamation, true);
          return Result.Failed;
        }

        List<RelatedElementsList> relatedElementsList = null;
        bool canceled = false;
        // With trySelected true, the rooms selected in the current selection are used if there are
        // any, and otherwise every room in the document. When the user stops the progress dialog,
        // canceled is set and no further message is shown.
        if(LoadConfigurationData(
          ref relatedElementsList,                            // ref List<RelatedElementsList> rel,
          true,                                               // bool trySelected, 
          ref canceled) != Result.Succeeded)                  // ref bool canceled, bool config = false
        {
          if (!canceled)
          {
            MessageBoxUtilities.ShowMessage1(
              Localization.GetString("messageNoDataToProcess"),
              MessageBoxIcon.Exclamation,
              true);
          }

          return Result.Failed;
        }

        // Replaces the first result. Only this read is bound to the freshly built dataTables, so
        // its data sources can resolve display names into objects.
        rpSet = DeserializeRuleParameterSet();
        if (rpSet == null)
        {
          MessageBoxUtilities.ShowMessage1(Localization.GetString("messageCannotLoadConfigurationData"), MessageBoxIcon.Exclamation, true);
          return Result.Failed;
        }

        // Resolves the selected entry of the Area-type room parameter table. Without a selection
        // there is no target for the sum, so the command stops before any room is changed.
        ParameterInfo piRoom = rpSet.GetRuleParameter(RoomParameter_RuleParameterName).DataSource.GetObjectValueBySelectedDisplayName() as ParameterInfo;
        if (piRoom == null)
        {
          MessageBoxUtilities.ShowMessage1(
            ML.GetString(AreasCalculatorML.message004),
            MessageBoxIcon.Exclamation,
            true);

          return Result.Failed;
        }

        // CalculateArea resolves the same parameter again and writes one value into every room
        // found.
        CalculateArea(relatedElementsList, rpSet);

        return Result.Succeeded;
      }
      catch (Exception ex)
      {
        GalleTor.DebugUtilities.DebugUtils.WriteLine(" CommandUpdateArea()  ", ex);
      }

      return Result.Failed;
    }

    /// <summary>
    /// Same preparation as CommandUpdateArea. Both the finished and the rough elevation parameters
    /// must be chosen before CalculateFloors runs, because CalculateFloors dereferences both
    /// without checking.
    /// </summary>
    public Result CommandUpdateFloorElevations()
    {
      try
      {
        RuleParameterSet rpSet = RuleParameterSet.Deserialize(_serializationName + ".xml");
        if (rpSet == null)
        {
          MessageBoxUtilities.ShowMessage1(Localization.GetString("messageCannotLoadConfigurationData"), MessageBoxIcon.Exclamation, true);
          return Result.Failed;
        }

        List<RelatedElementsList> relatedElementsList = null;
        bool canceled = false;
        if (LoadConfigurationData(
          ref relatedElementsList,                            // ref List<RelatedElementsList> rel, 
          true,                                               // bool trySelected, 
          ref canceled) != Result.Succeeded)                  // ref bool canceled, bool config = false
        {
          if (!canceled)
          {
            MessageBoxUtilities.ShowMessage1(
              Localization.GetString("messageNoDataToProcess"),
              MessageBoxIcon.Exclamation,
              true);
          }

          return Result.Failed;
        }

        rpSet = DeserializeRuleParameterSet();
        if (rpSet == null)
        {
          MessageBoxUtilities.ShowMessage1(Localization.GetString("messageCannotLoadConfigurationData"), MessageBoxIcon.Exclamation, true);
          return Result.Failed;
        }

        // Both elevation parameters come from the Length-type room parameter tables that
        // LoadConfigurationData fills with identical rows.
        ParameterInfo piRoom4FloorAltitudeTop = rpSet.GetRuleParameter(RoomParameter4FloorAltitudeTop_RuleParameterName).DataSource.GetObjectValueBySelectedDisplayName() as ParameterInfo;
        if (piRoom4FloorAltitudeTop == null)
        {
          MessageBoxUtilities.ShowMessage1(
            ML.GetString(AreasCalculatorML.message005),
            MessageBoxIcon.Exclamation,
            true);

          return Result.Failed;
        }

        ParameterInfo piRoom4FloorAltitudeRough = rpSet.GetRuleParameter(RoomParameter4FloorAltitudeRough_RuleParameterName).DataSource.GetObjectValueBySelectedDisplayName() as ParameterInfo;
        if (piRoom4FloorAltitudeRough == null)
        {
          MessageBoxUtilities.ShowMessage1(
            ML.GetString(AreasCalculatorML.message003),
            MessageBoxIcon.Exclamation,
            true);

          return Result.Failed;
        }

        CalculateFloors(relatedElementsList, rpSet);

        return Result.Succeeded;
      }
      catch (Exception ex)
      {
        GalleTor.DebugUtilities.DebugUtils.WriteLine(" CommandUpdateFloorElevations()  ", ex);
      }

      return Result.Failed;
    }

    #endregion Command

    #region Configuration

    /// <summary>
    /// Loads the document-wide candidate lists and then shows the rule form in a loop. The loop
    /// shows the form again whenever it closes with the SetConfiguration exit code, and ends on any
    /// other code. Only a final DialogResult.OK saves the set.
    /// </summary>
    public Result Configuration()
    {
      try
      {
        List<RelatedElementsList> relatedElementsList = null;
        bool canceled = false;
        // config true makes LoadConfigurationData gather materials and room names from the whole
        // document. No rooms are collected, and rel stays null.
        if (LoadConfigurationData(
          ref relatedElementsList,                                // ref List<RelatedElementsList> rel, 
          false,                                                  // bool trySelected, 
          ref canceled,                                           // ref bool canceled, bool config = false
          true) != Result.Succeeded)                              // ref bool canceled, bool config = false
        {
          // No message here. LoadConfigurationData has already reported a missing parameter list,
          // and an exception is only logged.
          return Result.Failed;
        }

        Point mouseStartPoint = new Point(0, 0);
        FormExtendedRuleParameters f;
        RuleParameterSet rpSet;

        while (true)
        {
          // Read again on every pass, so each showing starts from what is stored. When nothing can
          // be read, defaults are built from dataTables and saved at once, so the next pass finds
          // them.
          rpSet = DeserializeRuleParameterSet();
          if (rpSet == null)
          {
            rpSet = InitDefaultSet();
            rpSet.Serialize(_serializationName);
          }

          f = new FormExtendedRuleParameters(rpSet, _transactionName, false, _document);
          f.HideButtons();
          f.LocateOnMousePoint = true;
          f.Height = 420;

          // The click handler opens the multi-select lists. The validator blocks OK until the
          // three room parameters are chosen. The formatting handler recolors the door and window
          // rows whenever a cell is painted.
          f.ExternalCellClickEventHandler += new DataGridViewCellEventHandler(dgData_CellClick);
          f.ExternalFormValidator += ValidateRuleParameterSet;
          f.dgData.CellFormatting += dgData_CellFormatting;

          Progress.Hide();
          f.ShowDialog();

          FormExitCodes ec = f.ExitCode;

          if (ec != FormExitCodes.SetConfiguration)
          {
            break;
          }

          mouseStartPoint = f.Location;
          _formRuleParameterSetSet = null;
        }

        // The form edits the RuleParameter objects of rpSet directly, and so does
        // dgData_CellClick, so saving rpSet keeps every change the user made.
        if (f.DialogResult == DialogResult.OK)
        {
          rpSet.Serialize(_serializationName);
          return Result.Succeeded;
        }
        else
        {
          return Result.Failed;
        }

      }
      catch (Exception ex)
      {
        GalleTor.DebugUtilities.DebugUtils.WriteLine(" Configuration()  ", ex);
      }

      return Result.Failed;
    }

    /// <summary>
    /// Runs for every cell that is formatted, so the row colors follow the Included and Width x
    /// Height check boxes as soon as their values change.
    /// </summary>
    private void dgData_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
    {
      DataGridView dgView = sender as DataGridView;
      SetGridApearance(ref dgView);
    }

    private void f_Shown(object sender, EventArgs e)
    {
      FormExtendedRuleParameters f = sender as FormExtendedRuleParameters;
      if (f == null)
      {
        return;
      }

      SetGridApearance(ref f.dgData);
    }

    /// <summary>
    /// Each category has three states. If it is included and Width x Height is on, the Width x
    /// Height cell is editable and the material row is pink because it is not used. If it is only
    /// included, both rows are white. If it is not included, Width x Height is read-only and both
    /// rows are pink. This matches CalculateArea, where Width x Height takes precedence over
    /// materials.
    /// </summary>
    private void SetGridApearance(ref DataGridView dataGridView)
    {
      try
      {
        // GetRow returns null for a missing name. The dereference that follows then throws, and
        // the catch below only logs it, so the colors stay unchanged.
        DataGridViewRow rowIncludeDoors = GetRow(dataGridView, IncludedDoors_RuleParameterName);
        DataGridViewRow rowWidthHeightDoors = GetRow(dataGridView, WidthHeightDoors_RuleParameterName);
        DataGridViewRow rowDoorsMaterial = GetRow(dataGridView, DoorsMaterial_RuleParameterName);

        DataGridViewRow rowIncludeWindows = GetRow(dataGridView, IncludedWindows_RuleParameterName);
        DataGridViewRow rowWidthHeightWindows = GetRow(dataGridView, WidthHeightWindows_RuleParameterName);
        DataGridViewRow rowWindowsMaterial = GetRow(dataGridView, WindowsMaterial_RuleParameterName);

        // Doors
        if (Convert.ToBoolean(rowIncludeDoors.Cells["Value"].Value) && Convert.ToBoolean(rowWidthHeightDoors.Cells["Value"].Value))
        {
          rowWidthHeightDoors.DefaultCellStyle.BackColor = Color.White;
          rowWidthHeightDoors.Cells["Value"].ReadOnly = false;
          rowDoorsMaterial.DefaultCellStyle.BackColor = Color.LightPink;
        }
        else if (Convert.ToBoolean(rowIncludeDoors.Cells["Value"].Value))
        {
          rowWidthHeightDoors.DefaultCellStyle.BackColor = Color.White;
          rowWidthHeightDoors.Cells["Value"].ReadOnly = false;
          rowDoorsMaterial.DefaultCellStyle.BackColor = Color.White;
        }
        else
        {
          rowWidthHeightDoors.DefaultCellStyle.BackColor = Color.LightPink;
          rowWidthHeightDoors.Cells["Value"].ReadOnly = true;
          rowDoorsMaterial.DefaultCellStyle.BackColor = Color.LightPink;
        }

        // Windows
        if (Convert.ToBoolean(rowIncludeWindows.Cells["Value"].Value) && Convert.ToBoolean(rowWidthHeightWindows.Cells["Value"].Value))
        {
          rowWidthHeightWindows.DefaultCellStyle.BackColor = Color.White;
          rowWidthHeightWindows.Cells["Value"].ReadOnly = false;
          rowWindowsMaterial.DefaultCellStyle.BackColor = Color.LightPink;
        }
        else if (Convert.ToBoolean(rowIncludeWindows.Cells["Value"].Value))
        {
          rowWidthHeightWindows.DefaultCellStyle.BackColor = Color.White;
          rowWidthHeightWindows.Cells["Value"].ReadOnly = false;
          rowWindowsMaterial.DefaultCellStyle.BackColor = Color.White;
        }
        else
        {
          rowWidthHeightWindows.DefaultCellStyle.BackColor = Color.LightPink;
          rowWidthHeightWindows.Cells["Value"].ReadOnly = true;
          rowWindowsMaterial.DefaultCellStyle.BackColor = Color.LightPink;
        }

      }
      catch (Exception ex)
      {
        GalleTor.DebugUtilities.DebugUtils.WriteLine(" SetGridApearance(ref DataGridView dataGridView)  ", ex);
      }
    }

    /// <summary>
    /// Opens a multi-select list for parameters backed by a DataSet, which are the material lists
    /// and the excluded room names. A click on a material row does nothing while its category is
    /// excluded or measured by Width x Height, which are the pink states set by SetGridApearance.
    /// </summary>
    private void dgData_CellClick(object sender, DataGridViewCellEventArgs e)
    {
      try
      {
        DataGridView dataGridView = sender as DataGridView;
        if (dataGridView == null)
        {
          return;
        }

        // Every grid row carries its RuleParameter object in the "RuleParameter" column. The row
        // of the current cell decides which list is opened.
        RuleParameter rp = dataGridView.CurrentCell.OwningRow.Cells["RuleParameter"].Value as RuleParameter;
        // Parameters without a DataSet source, such as the check boxes and the single-choice room
        // parameters, are not handled here.
        if (rp != null && rp.DataSource != null && rp.DataSource.DataSourceType == DataSourceDataType.DataSet)
        {
          // Doors materials
          if (rp.Name == DoorsMaterial_RuleParameterName)
          {
            DataGridViewRow rowIncludeDoors = GetRow(dataGridView, IncludedDoors_RuleParameterName);
            DataGridViewRow rowWidthHeightDoors = GetRow(dataGridView, WidthHeightDoors_RuleParameterName);
            DataGridViewRow rowDoorsMaterial = GetRow(dataGridView, DoorsMaterial_RuleParameterName);

            if (!Convert.ToBoolean(rowIncludeDoors.Cells["Value"].Value))
            {
              return;
            }

            if (Convert.ToBoolean(rowWidthHeightDoors.Cells["Value"].Value))
            {
              return;
            }
          }

          // Windows materials
          if (rp.Name == WindowsMaterial_RuleParameterName)
          {
            DataGridViewRow rowIncludeWindows = GetRow(dataGridView, IncludedWindows_RuleParameterName);
            DataGridViewRow rowWidthHeightWindows = GetRow(dataGridView, WidthHeightWindows_RuleParameterName);
            DataGridViewRow rowWindowsMaterial = GetRow(dataGridView, WindowsMaterial_RuleParameterName);

            if (!Convert.ToBoolean(rowIncludeWindows.Cells["Value"].Value))
            {
              return;
            }

            if (Convert.ToBoolean(rowWidthHeightWindows.Cells["Value"].Value))
            {
              return;
            }
          }

          // The dialog works on the parameter's DataSet itself. The chosen rows end up in the
          // table named by RuleParameterSet.Selected_TableName, which is read back below.
          SelectForm sf = new SelectForm(ref rp.DataSource.DataSet, rp.DataSource.DataTableName, RuleParameterSet.Selected_TableName);
          string name = "Material";
          // This comparison works because LoadConfigurationData names the room-name table with the
          // same constant that InitDefaultSet uses to bind it.
          if (rp.DataSource.DataTableName == RoomsNameExcluded_RuleParameterName)
          {
            name = "Room Name";
          }

          // FamilyTypeName holds the material name in the material tables and the room name in the
          // room-name table, so one visible column is enough for both.
          sf.VisibleColumns = new[]
            {
              "FamilyTypeName"
            };
          sf.VisibleColumnsHeaders = new[]
            {
              name
            };
          sf.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
          sf.HidePanelMove();
          DialogResult dr = sf.ShowDialog();

          if (dr == DialogResult.OK)
          {
            // A new list replaces the old one, so rows the user deselected disappear. An empty
            // selection leaves an empty list, which later means no material and no excluded name.
            rp.DataSource.ValueStrings = new List<string>();
            foreach (DataRow dr1 in rp.DataSource.DataSet.Tables[RuleParameterSet.Selected_TableName].Rows)
            {
              rp.DataSource.ValueStrings.Add(dr1[rp.DataSource.DisplayName].ToString());
            }

            rp.ValueString = rp.DataSource.ValueStrings_ToString();
            dataGridView.CurrentCell.OwningRow.Cells["Value"].Value = rp.ValueString;
          }
        }
      }
      catch (Exception ex)
      {
        GalleTor.DebugUtilities.DebugUtils.WriteLine(" dgData_CellClick(object sender, DataGridViewCellEventArgs e)  ", ex);
      }
    }

    /// <summary>
    /// Linear search by RuleParameter.Name that returns null when no row matches. A row whose cell
    /// holds no RuleParameter throws on rp.Name, and the catch then ends the whole search with
    /// null.
    /// </summary>
    private DataGridViewRow GetRow(DataGridView dataGridView, string rpName)
    {
      try
      {
        foreach (DataGridViewRow dgvr in dataGridView.Rows)
        {
          RuleParameter rp = dgvr.Cells["RuleParameter"].Value as RuleParameter;
          if (rp.Name == rpName)
          {
            return dgvr;
          }
        }
      }
      catch (Exception ex)
      {
        GalleTor.DebugUtilities.DebugUtils.WriteLine(" GetRow(DataGridView dataGridView, string rpName)  ", ex);
      }

      return null;
    }

    /// <summary>
    /// Builds the default set from dataTables. Doors and windows are included and measured by Width
    /// x Height. Entries later read as lists through ValueStrings are added with AddRuleParameter1,
    /// and entries read as one selected value are added with AddRuleParameter. Read-only string
    /// rows marked as separators act as group headings.
    /// </summary>
    private RuleParameterSet InitDefaultSet()
    {
      RuleParameterSet rpSet = new RuleParameterSet();
      rpSet.CaptionWidth = 200;
      rpSet.RuleParameters = new List<RuleParameter>();

      // Doors
      RuleParameter rp = new RuleParameter()
      {
        Name = "separatorDoors",
        Caption = ML.GetString(AreasCalculatorML.labelDoors),
        ValueString = ""
      };
      // Separator rows carry no value. They are read-only string rows that only show the group
      // caption.
      rp.SetDataType(typeof(string));
      rp.ReadOnly = true;
      rp.Separtator = true;
      rpSet.RuleParameters.Add(rp);

      rp = new RuleParameter()
      {
        Name = IncludedDoors_RuleParameterName,
        Caption = ML.GetString(AreasCalculatorML.labelIncluded)
      };
      rp.SetDataType(typeof(bool));
      // Stored as the text of the boolean, "True", which GetValueBoolean and Convert.ToBoolean
      // read back.
      rp.ValueString = true.ToString();
      rpSet.RuleParameters.Add(rp);

      rp = new RuleParameter()
      {
        Name = WidthHeightDoors_RuleParameterName,
        Caption = Localization.GetString("globalCaptionWidthxHeight")
      };
      rp.SetDataType(typeof(bool));
      rp.ValueString = true.ToString();
      rpSet.RuleParameters.Add(rp);

      rpSet.AddRuleParameter1(
        DoorsMaterial_RuleParameterName,
        ML.GetString(AreasCalculatorML.labelDoorsMaterials),
        dataTables.Tables[DoorsMaterial_RuleParameterName], "FamilyTypeName", "Index", "FamilyTypeName", "Element");

      // Windows
      rp = new RuleParameter()
      {
        Name = "separatorWindows",
        Caption = ML.GetString(AreasCalculatorML.labelWindows),
        ValueString = ""
      };
      rp.SetDataType(typeof(string));
      rp.ReadOnly = true;
      rp.Separtator = true;
      rpSet.RuleParameters.Add(rp);

      rp = new RuleParameter()
      {
        Name = IncludedWindows_RuleParameterName,
        Caption = ML.GetString(AreasCalculatorML.labelIncluded)
      };
      rp.SetDataType(typeof(bool));
      rp.ValueString = true.ToString();
      rpSet.RuleParameters.Add(rp);

      rp = new RuleParameter()
      {
        Name = WidthHeightWindows_RuleParameterName,
        Caption = Localization.GetString("globalCaptionWidthxHeight")
      };
      rp.SetDataType(typeof(bool));
      rp.ValueString = true.ToString();
      rpSet.RuleParameters.Add(rp);

      rpSet.AddRuleParameter1(
        WindowsMaterial_RuleParameterName,
        ML.GetString(AreasCalculatorML.labelWindowsMaterial),
        dataTables.Tables[WindowsMaterial_RuleParameterName], "FamilyTypeName", "Index", "FamilyTypeName", "Element");

      // Common
      rp = new RuleParameter()
      {
        Name = "separatorCommon",
        Caption = ML.GetString(AreasCalculatorML.labelCommonDoorsWindows),
        ValueString = ""
      };
      rp.SetDataType(typeof(string));
      rp.ReadOnly = true;
      rp.Separtator = true;
      rpSet.RuleParameters.Add(rp);

      rpSet.AddRuleParameter(
        RoomParameter_RuleParameterName,
        ML.GetString(AreasCalculatorML.labelRoomParameterArea),
        dataTables.Tables[RoomParameter_RuleParameterName], "FamilyTypeName", "Index", "FamilyTypeName", "Element");

      rpSet.AddRuleParameter1(
        RoomsNameExcluded_RuleParameterName,
        ML.GetString(AreasCalculatorML.labelExcludeRoomsNames),
        dataTables.Tables[RoomsNameExcluded_RuleParameterName], "FamilyTypeName", "Index", "FamilyTypeName", "Element");

      // Floors
      rp = new RuleParameter()
      {
        Name = "separatorFloors",
        Caption = ML.GetString(AreasCalculatorML.labelFloors),
        ValueString = ""
      };
      rp.SetDataType(typeof(string));
      rp.ReadOnly = true;
      rp.Separtator = true;
      rpSet.RuleParameters.Add(rp);

      rpSet.AddRuleParameter(
        RoomParameter4FloorAltitudeTop_RuleParameterName,
        ML.GetString(AreasCalculatorML.labelRoomParameterFloorAltitude),
        dataTables.Tables[RoomParameter4FloorAltitudeTop_RuleParameterName], "FamilyTypeName", "Index", "FamilyTypeName", "Element");

      rpSet.AddRuleParameter(
         RoomParameter4FloorAltitudeRough_RuleParameterName,
         ML.GetString(AreasCalculatorML.labelRoomParameterFloorAltitudeRough),
         dataTables.Tables[RoomParameter4FloorAltitudeRough_RuleParameterName], "FamilyTypeName", "Index", "FamilyTypeName", "Element");

      rpSet.AddRuleParameter1(
        FloorsMaterial_RuleParameterName,
        ML.GetString(AreasCalculatorML.labelFloorsMaterial),
        dataTables.Tables[FloorsMaterial_RuleParameterName], "FamilyTypeName", "Index", "FamilyTypeName", "Element");

      return rpSet;
    }

    /// <summary>
    /// Reads the stored set bound to the current dataTables and document, with no default set.
    /// Callers treat null as "no usable configuration": the commands fail, and Configuration
    /// creates defaults.
    /// </summary>
    private RuleParameterSet DeserializeRuleParameterSet()
    {
      return RuleParameterSet.Deserialize(
        _serializationName,                   // string serializationName,
        null,                                 // List<ResourceManager> lrm,
        dataTables,                           // DataSet dataTables,
        _document,                            // Document document,
        null);                                // RuleParameterSet rpsDefault)
    }

    #endregion Configuration

    #region MulticonfigurationControler

    /// <summary>
    /// Reads the stored group of configurations bound to the current dataTables. rpss is passed on
    /// as the default.
    /// </summary>
    public RuleParameterSetSet DeserializeRuleParameterSetSet(RuleParameterSetSet rpss = null)
    {
      RuleParameterSetSet rs = null;

      rs = RuleParameterSetSet.Deserialize(
        _serializationName,                   // string serializationName,
        null,                                 // List<ResourceManager> lrm,
        dataTables,                           // DataSet dataTables,
        _document,                            // Document document,
        rpss);                                // RuleParameterSet rpsDefault)

      if (rs == null)
      {
        return null;
      }

      return rs;
    }

    /// <summary>
    /// Refreshes the sets held by the form, renames the group and saves it at once under the
    /// serialization name. Any exception, including a null form field, is logged and returns false.
    /// </summary>
    public bool ChangeConfigurationName(string newName)
    {
      try
      {
        _formRuleParameterSetSet.RefreshSets();
        RuleParameterSetSet rpSet = _formRuleParameterSetSet.RuleParameterSetSet;
        rpSet.Name = newName;
        rpSet.Serialize(_serializationName);
        return true;
      }
      catch (Exception ex)
      {
        GalleTor.DebugUtilities.DebugUtils.WriteLine(" ChangeConfigurationName(string newName)  ", ex, this);
      }

      return false;
    }

    /// <summary>
    /// Returns an empty string whenever the form or its set cannot be reached.
    /// </summary>
    public string GetConfigurationName()
    {
      try
      {
        RuleParameterSetSet rpSet = _formRuleParameterSetSet.RuleParameterSetSet;
        return rpSet.Name;
      }
      catch (Exception ex)
      {
        GalleTor.DebugUtilities.DebugUtils.WriteLine(" GetConfigurationName()  ", ex, this);
      }

      return string.Empty;
    }

    /// <summary>
    /// Rebuilds dataTables with eight tables: excluded room names, door, window and floor
    /// materials, two identical Length-type room parameter lists, and one Area-type list. In config
    /// mode the candidates come from the whole document and rel is left untouched. Otherwise rooms
    /// are collected first, the materials come only from their related elements, and the room-name
    /// table stays empty. It fails when no rooms are found, when either parameter list is empty, or
    /// when an exception is thrown.
    /// </summary>
    public Result LoadConfigurationData(ref List<RelatedElementsList> rel, bool trySelected, ref bool canceled, bool config = false)
    {
      try
      {
        // The progress display stays open afterwards. Configuration hides it before showing the
        // form.
        ProgressUtilities.ShowByCode("messgeUpdatingProject");

        List<Material> materialDoors = null;
        List<Material> materialWindows = null;
        List<Material> materialFloors = null;
        List<string> roomNames = null;

        if (config)
        {
          materialDoors = GetMaterialsFromFaces(BuiltInCategory.OST_Doors);
          materialWindows = GetMaterialsFromFaces(BuiltInCategory.OST_Windows);
          materialFloors = GetMaterialsFromFloors();
          roomNames = GetRoomNames();
        }
        else
        {
          // Null or empty when the user cancels, when there are no rooms, or when collecting
          // fails. In each case Failed is returned before dataTables is touched.
          rel = GetRoomsData(trySelected, ref canceled);

          if (rel == null || rel.Count == 0)
          {
            return Result.Failed;
          }

          // AdditionalObject holds the category tag that GetRoomsData gives each list. Splitting
          // by it lets each material query see only its own category's elements.
          List<RelatedElementsList> relDoorsL = rel
            .Select(item => new { item, bic = (BuiltInCategory)item.AdditionalObject })
            .Where(a => a.bic == BuiltInCategory.OST_Doors)
            .Select(a => a.item)
            .ToList();

          materialDoors = GetMaterialsFromFaces(relDoorsL);

          List<RelatedElementsList> relWindowsL = rel
            .Select(item => new { item, bic = (BuiltInCategory)item.AdditionalObject })
            .Where(a => a.bic == BuiltInCategory.OST_Windows)
            .Select(a => a.item)
            .ToList();

          materialWindows = GetMaterialsFromFaces(relWindowsL);

          List<RelatedElementsList> relFloorsL = rel
            .Select(item => new { item, bic = (BuiltInCategory)item.AdditionalObject })
            .Where(a => a.bic == BuiltInCategory.OST_Floors)
            .Select(a => a.item)
            .ToList();

          materialFloors = GetMaterialsFromFloors(relFloorsL);
        }

        dataTables = new DataSet();

        #region RoomsNameExcluded

        // The index starts at -1 so the first name gets 0. For example, "Bath" and "Hall" become
        // rows 0 and 1. The parameter tables below start at 1.
        DataTable dtRoomNames = ElementInfoCS.GetElementsDataStructure();
        dtRoomNames.TableName = RoomsNameExcluded_RuleParameterName;

        // Only config mode fills the names. In command mode the table keeps its columns with no
        // rows, and the stored excluded names come from ValueStrings instead.
        if (roomNames != null)
        {
          int roomNameIndex = -1;
          foreach (string name in roomNames)
          {
            roomNameIndex += 1;
            dtRoomNames.Rows.Add(
              roomNameIndex,    // Index
              null,             // istype
              name,             // FamilyTypeName
              name,             // ParameterAndOrTypeName
              name);            // ParameterName
          }
        }


        dataTables.Tables.Add(dtRoomNames);

        #endregion RoomsNameExcluded

        // If a material helper failed and returned null, Cast throws here and the catch turns the
        // call into Failed.
        DataTable dtMatData = ElementInfoCS.GetElementsData(materialDoors.Cast<Element>().ToList(), true);
        dtMatData.TableName = DoorsMaterial_RuleParameterName;
        dataTables.Tables.Add(dtMatData);

        dtMatData = ElementInfoCS.GetElementsData(materialWindows.Cast<Element>().ToList(), true);
        dtMatData.TableName = WindowsMaterial_RuleParameterName;
        dataTables.Tables.Add(dtMatData);

        dtMatData = ElementInfoCS.GetElementsData(materialFloors.Cast<Element>().ToList(), true);
        dtMatData.TableName = FloorsMaterial_RuleParameterName;
        dataTables.Tables.Add(dtMatData);

        #region RoomParameter

        // RoomParameter
        Category catRoom = CategoryUtils.GetCategory(_document, BuiltInCategory.OST_Rooms);
        // Length-type instance parameters of rooms, including built-in ones and excluding type
        // parameters and room finishes, as the inline notes state. These are the candidates for
        // the two elevation values.
        Dictionary<string, ParameterInfo> parametersRoom = InstaceTextParametersGetter.GetAllVisibleInstanceParameters(
          _document,                  // Document document,
          catRoom,                    // Category category,
          ParameterType.Length,       // ParameterType parameterType,
          false,                      // bool includeTypeParameters,
          true,                       // bool includeBuiltIn,
          false);                     // bool includeRoomFinishes)

        if (parametersRoom == null || parametersRoom.Count == 0)
        {
          MessageBoxUtilities.ShowMessage1(
            ML.GetString(AreasCalculatorML.message001),
            MessageBoxIcon.Exclamation,
            true);

          return Result.Failed;
        }

        // RoomParameter
        DataTable dtRoomParameterData = ParameterInfo.GetElementsDataStructure4ParameterInfo();
        dtRoomParameterData.TableName = RoomParameter4FloorAltitudeTop_RuleParameterName;
        // Indices start at 1, so the first parameter in the dictionary gets Index 1.
        int iRoomParameterData = 0;
        foreach (var kvp in parametersRoom)
        {
          iRoomParameterData += 1;
          dtRoomParameterData.Rows.Add(
            iRoomParameterData,                   // Index
            kvp.Value,                            // ParameterInfo
            kvp.Key,                              // DisplayName
            kvp.Key,                              // FamilyTypeName
            kvp.Key);                             // ParameterAndOrTypeName
        }

        dataTables.Tables.Add(dtRoomParameterData);

        // A DataTable can belong to only one DataSet, so the rough list needs its own copy. The
        // copy has the same rows, and the two selections stay separate.
        dtRoomParameterData = dtRoomParameterData.Copy();
        dtRoomParameterData.TableName = RoomParameter4FloorAltitudeRough_RuleParameterName;
        dataTables.Tables.Add(dtRoomParameterData);

        #endregion RoomParameter

        #region RoomParameterNumber

        // RoomParameterNumber
        catRoom = CategoryUtils.GetCategory(_document, BuiltInCategory.OST_Rooms);
        // Area-type room parameters are the candidates for the opening area that CalculateArea
        // writes.
        parametersRoom = InstaceTextParametersGetter.GetAllVisibleInstanceParameters(
          _document,                  // Document document,
          catRoom,                    // Category category,
          ParameterType.Area,         // ParameterType parameterType,
          false,                      // bool includeTypeParameters,
          true,                       // bool includeBuiltIn,
          false);                     // bool includeRoomFinishes)

        if (parametersRoom == null || parametersRoom.Count == 0)
        {
          MessageBoxUtilities.ShowMessage1(
            ML.GetString(AreasCalculatorML.message001),
            MessageBoxIcon.Exclamation,
            true);

          return Result.Failed;
        }

        // RoomParameterNumber
        DataTable dtRoomParameterNumberData = ParameterInfo.GetElementsDataStructure4ParameterInfo();
        dtRoomParameterNumberData.TableName = RoomParameter_RuleParameterName;


        int iRoomParameterNumberData = 0;
        foreach (var kvp in parametersRoom)
        {
          iRoomParameterNumberData += 1;
          dtRoomParameterNumberData.Rows.Add(
            iRoomParameterNumberData,             // Index
            kvp.Value,                            // ParameterInfo
            kvp.Key,                              // DisplayName
            kvp.Key,                              // FamilyTypeName
            kvp.Key);                             // ParameterAndOrTypeName
        }

        dataTables.Tables.Add(dtRoomParameterNumberData);

        #endregion RoomParameterNumber

        return Result.Succeeded;
      }
      catch (Exception ex)
      {
        GalleTor.DebugUtilities.DebugUtils.WriteLine(" LoadConfigurationData(ref List<RelatedElementsList> rel, bool trySelected, ref bool canceled, bool config = false)  ", ex);
      }

      return Result.Failed;
    }

    #endregion MulticonfigurationControler

    #region Helpers

    /// <summary>
    /// Collects the distinct materials used by the compound layers of every floor type in the
    /// document, in the order they are first met. Invalid ids and ids that do not resolve to a
    /// Material are skipped. Returns null on exception.
    /// </summary>
    private List<Material> GetMaterialsFromFloors()
    {
      try
      {
        List<Element> elementsFloor = CollectorUtils.GetElementsOfCategory(_document, BuiltInCategory.OST_Floors);
        List<Material> materials = new List<Material>();
        List<ElementId> materialsElementIds = new List<ElementId>();

        foreach (Element e in elementsFloor)
        {
          Floor floor = e as Floor;
          if (floor != null)
          {
            List<CompoundStructureLayer> csls = CompoundStructureLayerUtils.GetCompoundStructureLayers(floor.FloorType);
            foreach (CompoundStructureLayer csl in csls)
            {
              if (csl.MaterialId != ElementId.InvalidElementId && !materialsElementIds.Contains(csl.MaterialId))
              {
                materialsElementIds.Add(csl.MaterialId);
              }
            }
          }
        }

        if (materialsElementIds.Count > 0)
        {
          foreach (ElementId elementId in materialsElementIds)
          {
            Material material = CollectorUtils.GetElement(_document, elementId) as Material;
            if (material != null)
            {
              materials.Add(material);
            }
          }
        }

        return materials;
      }
      catch (Exception ex)
      {
        GalleTor.DebugUtilities.DebugUtils.WriteLine(" GetMaterialsFromFloors()  ", ex);
      }

      return null;
    }

    /// <summary>
    /// Collects the distinct materials on the faces of every element of the given category in the
    /// document. Faces without a material are ignored. Returns null on exception.
    /// </summary>
    private List<Material> GetMaterialsFromFaces(BuiltInCategory builtInCategory)
    {
      try
      {
        List<Element> elements = CollectorUtils.GetElementsOfCategory(_document, builtInCategory);
        List<Material> materials = new List<Material>();
        List<ElementId> materialsElementIds = new List<ElementId>();

        foreach (Element e in elements)
        {
          List<Face> faces = FaceUtils.GetFacesAll(e);
          foreach (Face f in faces)
          {
            if (f.MaterialElementId != ElementId.InvalidElementId && !materialsElementIds.Contains(f.MaterialElementId))
            {
              materialsElementIds.Add(f.MaterialElementId);
            }
          }
        }

        if (materialsElementIds.Count > 0)
        {
          foreach (ElementId elementId in materialsElementIds)
          {
            Material material = CollectorUtils.GetElement(_document, elementId) as Material;
            if (material != null)
            {
              materials.Add(material);
            }
          }
        }

        return materials;
      }
      catch (Exception ex)
      {
        GalleTor.DebugUtilities.DebugUtils.WriteLine(" GetMaterialsFromFaces(BuiltInCategory builtInCategory)  ", ex);
      }

      return null;
    }

    /// <summary>
    /// Same layer-material collection as the document-wide overload, limited to the related
    /// elements of the given lists. LoadConfigurationData passes the floor lists here.
    /// </summary>
    private List<Material> GetMaterialsFromFloors(List<RelatedElementsList> relDoorsL)
    {
      try
      {
        List<Material> materials = new List<Material>();
        List<ElementId> materialsElementIds = new List<ElementId>();

        IEnumerable<Element> ielements = relDoorsL.SelectMany(rel => rel.RelatedElements, (rel, o) => o);
        foreach (Element e in ielements)
        {
          Floor floor = e as Floor;
          if (floor != null)
          {
            List<CompoundStructureLayer> csls = CompoundStructureLayerUtils.GetCompoundStructureLayers(floor.FloorType);
            foreach (CompoundStructureLayer csl in csls)
            {
              if (csl.MaterialId != ElementId.InvalidElementId && !materialsElementIds.Contains(csl.MaterialId))
              {
                materialsElementIds.Add(csl.MaterialId);
              }
            }
          }
        }

        if (materialsElementIds.Count > 0)
        {
          foreach (ElementId elementId in materialsElementIds)
          {
            Material material = CollectorUtils.GetElement(_document, elementId) as Material;
            if (material != null)
            {
              materials.Add(material);
            }
          }
        }

        return materials;
      }
      catch (Exception ex)
      {
        GalleTor.DebugUtilities.DebugUtils.WriteLine(" GetMaterialsFromFloors(List<RelatedElementsList> relDoorsL)  ", ex);
      }

      return null;
    }

    /// <summary>
    /// Same face-material collection as the category overload, limited to the related elements of
    /// the given lists, which are the door lists or the window lists.
    /// </summary>
    private List<Material> GetMaterialsFromFaces(List<RelatedElementsList> relDoorsL)
    {
      try
      {
        List<Material> materials = new List<Material>();
        List<ElementId> materialsElementIds = new List<ElementId>();

        IEnumerable<Element> ielements = relDoorsL.SelectMany(rel => rel.RelatedElements, (rel, o) => o);
        foreach (Element e in ielements)
        {
          List<Face> faces = FaceUtils.GetFacesAll(e);
          foreach (Face f in faces)
          {
            if (f.MaterialElementId != ElementId.InvalidElementId && !materialsElementIds.Contains(f.MaterialElementId))
            {
              materialsElementIds.Add(f.MaterialElementId);
            }
          }
        }

        if (materialsElementIds.Count > 0)
        {
          foreach (ElementId elementId in materialsElementIds)
          {
            Material material = CollectorUtils.GetElement(_document, elementId) as Material;
            if (material != null)
            {
              materials.Add(material);
            }
          }
        }

        return materials;
      }
      catch (Exception ex)
      {
        GalleTor.DebugUtilities.DebugUtils.WriteLine(" GetMaterialsFromFaces(List<RelatedElementsList> relDoorsL)  ", ex);
      }

      return null;
    }

    /// <summary>
    /// For each distinct room, adds up the area of its included doors and windows and writes the
    /// total into the chosen parameter. An instance counts either as width times height, or as the
    /// largest face of each selected material in each of its solids. Floor lists add nothing
    /// because IsIncluedInCalculations rejects their tag. A room with no counted opening gets 0
    /// written.
    /// </summary>
    private void CalculateArea(List<RelatedElementsList> relatedElementsList, RuleParameterSet ruleParameterSet)
    {
      // The commands have already checked this selection. Without it the method leaves every room
      // unchanged.
      ParameterInfo pi = ruleParameterSet.GetRuleParameter(RoomParameter_RuleParameterName).DataSource.GetObjectValueBySelectedDisplayName() as ParameterInfo;
      if (pi == null)
      {
        return;
      }

      string roomParameterName = pi.Name;
      bool includeDoors = ruleParameterSet.GetValueBoolean(IncludedDoors_RuleParameterName);
      bool includeWindows = ruleParameterSet.GetValueBoolean(IncludedWindows_RuleParameterName);

      bool whDoors = ruleParameterSet.GetValueBoolean(WidthHeightDoors_RuleParameterName);
      bool whWindows = ruleParameterSet.GetValueBoolean(WidthHeightWindows_RuleParameterName);

      RuleParameter rpDoorMaterials = ruleParameterSet.GetRuleParameter(DoorsMaterial_RuleParameterName);
      RuleParameter rpWindowMaterials = ruleParameterSet.GetRuleParameter(WindowsMaterial_RuleParameterName);
      RuleParameter rpRoomsNameExcluded = ruleParameterSet.GetRuleParameter(RoomsNameExcluded_RuleParameterName);

      // A room can own up to three lists (doors, windows, floors). Grouping by UniqueId gives one
      // sum per room, built from all of its lists.
      var mainRelatedElements = relatedElementsList.Select(rel => new { uid = rel.MainElement.UniqueId }).Distinct().ToList();

      foreach (var moudRel in mainRelatedElements)
      {
        var rels = relatedElementsList
          .Select(rel => new { rel, uid = rel.MainElement.UniqueId })
          .Where(a => a.uid == moudRel.uid)
          .Select(a => a.rel)
          .ToList(); var firstRel = rels.FirstOrDefault();

        // Cast to Room below. For an element that is not a Room, every instance is rejected and 0
        // is written.
        Element element = firstRel.MainElement;

        double area = 0;
        foreach (RelatedElementsList rel1 in rels)
        {
          if (!IsIncluedInCalculations(rel1, includeDoors, includeWindows))
          {
            continue;
          }

          for (int i = 0; i < rel1.RelatedElements.Count; i++)
          {
            Element el = rel1.RelatedElements[i];
            FamilyInstance fi = el as FamilyInstance;
            if (fi == null || !IsIncluedInCalculations(fi, rpRoomsNameExcluded, element as Room))
            {
              continue;
            }

            // Width x Height takes precedence. The material lists are consulted only when this is
            // off for the list's category.
            if (CalculateWH(rel1, whDoors, whWindows))
            {
              double w = 0;
              double h = 0;
              
              RoomWalls.GetWidthAndHeight(
                fi,                 // FamilyInstance fi, 
                ref w,              // ref double w, 
                ref h);             // ref double h)
              
              // For example, a door 0.9 wide and 2.1 high adds 1.89, in whatever units
              // GetWidthAndHeight returns.
              area = area + w * h;
            }
            else
            {
              // Null for any category other than doors and windows. Those lists have already been
              // skipped, so in practice the selected names for the category come back.
              List<string> materialsValueStrings = GetMaterialsValueStrings(rel1, rpDoorMaterials, rpWindowMaterials);
              if (materialsValueStrings != null)
              {
                List<Solid> solids = new List<Solid>();
                SolidExtensionUtils.GetSolids(el, ref solids, true);

                foreach (string s in materialsValueStrings)
                {
                  foreach (Solid solid in solids)
                  {
                    // Faces are sorted by area, largest first, and then kept only if their
                    // material name equals s. First therefore gives the largest matching face. A
                    // pane whose two sides each measure 1.2 and use the selected material adds 1.2
                    // once per solid, not 2.4.
                    var query = FaceUtils.GetFacesAll(solid)
                      .Select(item => new { item, matName = ElementInfoUtils.GetFaceMaterialName(_document, item) })
                      .Select(a => new { a, area1 = a.item.Area })
                      .OrderByDescending(a => a.area1)
                      .Where(a => a.a.matName == s)
                      .Select(a => new { a.area1, a.a.item });

                    double a1 = 0;
                    if (query.Count() > 0)
                    {
                      a1 = query.First().area1;
                    }

                    // Adds 0 when no face of this solid has the material, so solids without it do
                    // not change the sum.
                    area = area + a1;
                  }
                }
              }
            }
          }
        }

        // Written even when the sum is 0, which replaces any earlier value in the parameter.
        ParameterUtils.SetParameterValue(element, roomParameterName, area);
      }
    }

    /// <summary>
    /// Decides whether an opening counts for a room. The room must not have an excluded name, and
    /// the instance's FromRoom or ToRoom must be this room. The opening then counts only when
    /// exactly one of its sides is a room that is not excluded. That means openings to the outside
    /// or into an excluded room count, and openings between two rooms that are not excluded do not.
    /// </summary>
    private bool IsIncluedInCalculations(
      FamilyInstance familyInstance, RuleParameter rpRoomsNameExcluded, Room room)
    {
      try
      {
        if (room == null)
        {
          return false;
        }

        string uid = room.UniqueId;

        bool isIterated = false;
        bool fromOk = true;
        bool toOk = true;

        // If the list is null, the loop below throws and the catch rejects the opening.
        List<String> excludedNames = rpRoomsNameExcluded.DataSource.ValueStrings;

        string roomName = 
          ParameterUtils.GetParameterValueString(room, BuiltInParameter.ROOM_NAME);        // ROOM_NAME		-1006900

        foreach (string s in excludedNames)
        {
          if (s == roomName)
          {
            return false;
          }
        }

        // A missing side counts as "not a room", which is how an exterior window or door ends up
        // with exactly one valid side.
        if (familyInstance.FromRoom == null)
        {
          fromOk = false;
        }
        else if (familyInstance.FromRoom.UniqueId == uid)
        {
          isIterated = true;
        }


        if (familyInstance.ToRoom == null)
        {
          toOk = false;
        }
        else if (familyInstance.ToRoom.UniqueId == uid)
        {
          isIterated = true;
        }

        // The collectors in GetRoomsData work on bounding boxes, so they can return openings of
        // neighbouring rooms. This check drops any instance that does not border this room.
        if (!isIterated)
        {
          return false;
        }

        if (fromOk)
        {
          string roomNameFromRoom =
            ParameterUtils.GetParameterValueString(familyInstance.FromRoom, BuiltInParameter.ROOM_NAME); // ROOM_NAME
          foreach (string s in excludedNames)
          {
            if (s == roomNameFromRoom)
            {
              fromOk = false;
              break;
            }
          }
        }


        if (toOk)
        {
          string roomNameToRoom =
            ParameterUtils.GetParameterValueString(familyInstance.ToRoom, BuiltInParameter.ROOM_NAME); // ROOM_NAME
          foreach (string s in excludedNames)
          {
            if (s == roomNameToRoom)
            {
              toOk = false;
              break;
            }
          }
        }

        // For example, a door from this room to a corridor gives true ^ true = false. A door to
        // the outside gives true ^ false = true, and so does a door into an excluded room.
        return fromOk ^ toOk;
      }
      catch (Exception ex)
      {
        GalleTor.DebugUtilities.DebugUtils.WriteLine(" IsIncluedInCalculations(FamilyInstance familyInstance, RuleParameter rpRoomsNameExcluded, Room room)  ", ex);
      }

      return false;
    }

    /// <summary>
    /// For each room, collects the horizontal faces of its floors with their heights and takes the
    /// highest height as the finished elevation. For the rough elevation it walks the floors from
    /// the top down. At each floor it measures how deep the first layer of every selected material
    /// lies. The search stops at the first floor that has any selected material, and the smallest
    /// depth is subtracted from that floor's top height.
    /// </summary>
    private void CalculateFloors(List<RelatedElementsList> relatedElementsList, RuleParameterSet ruleParameterSet)
    {
      RuleParameter rpFloorMaterials = ruleParameterSet.GetRuleParameter(FloorsMaterial_RuleParameterName);
      ParameterInfo piRoom4FloorAltitudeTop = ruleParameterSet.GetRuleParameter(RoomParameter4FloorAltitudeTop_RuleParameterName).DataSource.GetObjectValueBySelectedDisplayName() as ParameterInfo;
      // No null check here. The commands validate both selections before calling, and an exception
      // would reach their catch.
      string room4FloorAltitudeTop = piRoom4FloorAltitudeTop.Name;

      ParameterInfo piRoom4FloorAltitudeRough = ruleParameterSet.GetRuleParameter(RoomParameter4FloorAltitudeRough_RuleParameterName).DataSource.GetObjectValueBySelectedDisplayName() as ParameterInfo;
      string room4FloorAltitudeRough = piRoom4FloorAltitudeRough.Name;

      var mainRelatedElements = relatedElementsList.Select(rel => new { uid = rel.MainElement.UniqueId }).Distinct().ToList();

      foreach (var moudRel in mainRelatedElements)
      {
        var rels = relatedElementsList
          .Select(rel => new { rel, uid = rel.MainElement.UniqueId })
          .Where(a => a.uid == moudRel.uid)
          .Select(a => a.rel)
          .ToList(); 
        
        Element element = rels.FirstOrDefault().MainElement;
        // Declared outside the list loop. GetRoomsData gives each room at most one floor list, so
        // it holds only that list's faces.
        List<PointAndElement> karabina = new List<PointAndElement>();

        foreach (RelatedElementsList rel in rels)
        {
          if ((BuiltInCategory)rel.AdditionalObject != BuiltInCategory.OST_Floors)
          {
            continue;
          }

          foreach (Element el in rel.RelatedElements)
          {
            List<Face> faces = FaceUtils.GetFacesAll(el);

            foreach (Face f in faces)
            {
              PlanarFace fp = f as PlanarFace;
              // Faces whose normal is collinear with Z within 0.001 are horizontal, so the Z of
              // any point on them, such as Origin, is the height of the face.
              if (fp != null && VectorUtils.IsCollinearVectors(fp.FaceNormal, XYZ.BasisZ, 0.001))
              {
                karabina.Add(new PointAndElement(fp.Origin, el));
              }
            }
          }

          // Deferred query that is enumerated several times below. It always yields the faces from
          // highest to lowest.
          var q = karabina
            .Select(item => new { item, z = item.Point.Z})
            .OrderByDescending(a => a.z)
            .Select(a => a.item);

          // Keyed by floor UniqueId so each floor is evaluated only once. Because of the
          // descending order, that happens at its highest face.
          Dictionary<string, double> dictionary = new Dictionary<string, double>();



          if (q.Count() > 0)
          {
            PointAndElement pe = q.FirstOrDefault();
            // The highest horizontal face of all the floors becomes the finished elevation.
            double originZ = pe.Point.Z;
            double z = pe.Point.Z;
            double t;
            List<double> valuesInMM = new List<double>();

            foreach (PointAndElement pe1 in q)
            {
              Floor floor = pe1.Element as Floor;

              if (!dictionary.ContainsKey(floor.UniqueId))
              {
                // Cleared for every new floor, so after the loop it holds only the depths of the
                // floor where the search stopped. If no floor has a selected material it is empty
                // and the rough value is not written.
                valuesInMM = new List<double>();
                z = pe1.Point.Z;
                dictionary.Add(floor.UniqueId, pe1.Point.Z);

                foreach (string s in rpFloorMaterials.DataSource.ValueStrings)
                {
                  // Turns the stored name back into a Material through the floor-material data
                  // source. Names that no longer resolve are ignored.
                  Material mat = rpFloorMaterials.DataSource.GetObjectValueByName(s) as Material;
                  if (mat != null && floor != null)
                  {
                    t = 0;
                    int mId = mat.Id.IntegerValue;
                    List<CompoundStructureLayer> compoundStructureLayers = CompoundStructureLayerUtils.GetCompoundStructureLayers(floor.FloorType);
                    if (compoundStructureLayers != null && compoundStructureLayers.Count > 0)
                    {
                      foreach (CompoundStructureLayer compoundStructureLayer in compoundStructureLayers)
                      {
                        // Only the first layer of the material counts. t is the sum of the widths
                        // of the layers listed before it in the floor type's compound structure.
                        if (compoundStructureLayer.MaterialId.IntegerValue == mId)
                        {
                          valuesInMM.Add(t);
                          break;
                        }
                        else
                        {
                          t = t + compoundStructureLayer.Width;
                        }
                      }
                    }
                  }
                }

                // The first floor, from the top, that contains any selected material ends the
                // search.
                if (valuesInMM.Count > 0)
                {
                  break;
                }
              }
            }

            IOrderedEnumerable<double> orderedEnumerable = valuesInMM.OrderBy(item => item);
            if (orderedEnumerable != null && orderedEnumerable.Count() > 0)
            {
              // Example: the floor's top face is at 10.0, and its layers are 0.05 of finish, 0.2
              // of screed and then the slab. Selecting the screed material gives t = 0.05, so the
              // rough elevation is 9.95. Selecting only the slab gives 0.25, so it is 9.75.
              ParameterUtils.SetParameterValue(element, room4FloorAltitudeRough, z - orderedEnumerable.First());
            }

            // Written whenever a horizontal face was found, even if no rough elevation could be
            // derived.
            ParameterUtils.SetParameterValue(element, room4FloorAltitudeTop, originZ);
          }
        }
      }
    }

    /// <summary>
    /// True only for a door list when doors are measured by Width x Height, or for a window list
    /// when windows are. Every other tag gives false.
    /// </summary>
    private bool CalculateWH(RelatedElementsList rel, bool whDoors, bool whWindows)
    {
      BuiltInCategory bic = (BuiltInCategory)rel.AdditionalObject;
      switch (bic)
      {
        case BuiltInCategory.OST_Doors:
          if (whDoors)
          {
            return true;
          }
          break;

        case BuiltInCategory.OST_Windows:
          if (whWindows)
          {
            return true;
          }
          break;
      }

      return false;
    }

    private double GetFactor(RelatedElementsList rel, double fDoors, double fWindows)
    {
      BuiltInCategory bic = (BuiltInCategory)rel.AdditionalObject;
      switch (bic)
      {
        case BuiltInCategory.OST_Doors:
          return fDoors;

        case BuiltInCategory.OST_Windows:
          return fWindows;
      }

      return 0;
    }

    /// <summary>
    /// Only door and window lists can pass. Floor lists and any other tag return false, which keeps
    /// floors out of the area sum.
    /// </summary>
    private bool IsIncluedInCalculations(RelatedElementsList rel, bool includeDoors, bool includeWindows)
    {
      BuiltInCategory bic = (BuiltInCategory)rel.AdditionalObject;
      switch (bic)
      {
        case BuiltInCategory.OST_Doors:
          if (includeDoors)
          {
            return true;
          }
          break;

        case BuiltInCategory.OST_Windows:
          if (includeWindows)
          {
            return true;
          }
          break;
      }

      return false;
    }

    private Material GetMaterial(RelatedElementsList rel, RuleParameter rpDoorMaterials, RuleParameter rpWindowMaterials, string materialName)
    {
      try
      {
        BuiltInCategory bic = (BuiltInCategory)rel.AdditionalObject;
        switch (bic)
        {
          case BuiltInCategory.OST_Doors:
            return rpDoorMaterials.DataSource.GetObjectValueByName(materialName) as Material;

          case BuiltInCategory.OST_Windows:
            return rpWindowMaterials.DataSource.GetObjectValueByName(materialName) as Material;
        }
      }
      catch (Exception ex)
      {
        GalleTor.DebugUtilities.DebugUtils.WriteLine(" GetMaterial(RelatedElementsList rel, RuleParameter rpDoorMaterials, RuleParameter rpWindowMaterials, string materialName)  ", ex);
      }

      return null;
    }

    /// <summary>
    /// Chooses the rooms, from the selection when asked and otherwise from all rooms. For each
    /// placed room it builds up to three related lists, each tagged with its category in
    /// AdditionalObject: doors and windows from the room's bounding box, and floors found near the
    /// room's location point. Empty lists are not added. A cancel returns null with canceled set,
    /// and a room whose lookup throws is skipped without a message.
    /// </summary>
    private List<RelatedElementsList> GetRoomsData(bool trySelected, ref bool canceled)
    {
      try
      {
        List<Element> rooms = null;

        if (trySelected)
        {
          rooms = SelectionUtils.GetElementsSelected(
            _uiApp,                           // UIApplication uiApp,
            BuiltInCategory.OST_Rooms,        // BuiltInCategory builtInCategory,
            typeof(Room));                    // Type type
        }

        if (rooms == null || rooms.Count == 0)
        {
          // The fallback runs both when selection was not tried and when nothing suitable was
          // selected.
          rooms = CollectorUtils.GetElementsOfClass(_document, typeof(SpatialElement)).Where(item => item is Room).ToList();
        }

        if (rooms == null || rooms.Count == 0)
        {
          string s = Localization.GetString("messageNoRelatedElements", Revit.Extentions.Utilities.Utilities.GetLabelFor(_document, BuiltInCategory.OST_Rooms));
          MessageBoxUtilities.ShowMessage1(s, MessageBoxIcon.Exclamation, true);
          return null;
        }

        List<RelatedElementsList> rels = new List<RelatedElementsList>();
        int count = rooms.Count;
        string scount = count.ToString();

        Progress.ShowCancelButton();
        int iCount = 0;
        Progress.ProgressInit(count);
        foreach (Element e in rooms)
        {
          iCount += 1;
          Progress.ProgressNext();
          Progress.SetComment(iCount.ToString() + " / " + scount);
          // Checked after each step. A cancel throws away all rooms collected so far.
          if (Progress.WasTerminatedByUser)
          {
            canceled = true;
            rels = null;
            return null;
          }

          Room r = e as Room;
          // Rooms with an area of 0.001 or less, such as unplaced or unbounded rooms, are left out
          // and get no value written.
          if (r != null && r.Area > 0.001)
          {
            try
            {
              XYZ locPoint = LocationUtils.GetLocationPointPoint(r);
              double rLPZ = locPoint.Z;

              // Collects door instances whose bounding box meets the room's box. This can include
              // doors of nearby rooms, which IsIncluedInCalculations later rejects through
              // FromRoom and ToRoom.
              FilteredElementCollector collCol = FilteredElementCollectorUtils.GetFilteredElementCollectorByBoundingBoxXYZ(r, true);
              collCol.OfCategory(BuiltInCategory.OST_Doors);

              RelatedElementsList relatedElementsList = new RelatedElementsList(r);
              relatedElementsList.AdditionalObject = BuiltInCategory.OST_Doors;

              foreach (Element coe in collCol)
              {
                FamilyInstance fi = coe as FamilyInstance;
                if (fi != null)
                {
                  relatedElementsList.AddRelatedElement(coe);
                }
              }

              if (relatedElementsList.RelatedElements.Count > 0)
              {
                rels.Add(relatedElementsList);
              }

              collCol = FilteredElementCollectorUtils.GetFilteredElementCollectorByBoundingBoxXYZ(r, true);
              collCol.OfCategory(BuiltInCategory.OST_Windows);

              RelatedElementsList relatedElementsList1 = new RelatedElementsList(r);
              relatedElementsList1.AdditionalObject = BuiltInCategory.OST_Windows;

              foreach (Element coe in collCol)
              {
                FamilyInstance fi = coe as FamilyInstance;
                if (fi != null)
                {
                  relatedElementsList1.AddRelatedElement(coe);
                }
              }

              if (relatedElementsList1.RelatedElements.Count > 0)
              {
                rels.Add(relatedElementsList1);
              }

              // Floors
              XYZ pMin = new XYZ(locPoint.X, locPoint.Y, locPoint.Z - 3.5);
              // The search box is a vertical segment through the location point, from 3.5 below it
              // to 2 above it in Revit internal units. For a location Z of 10 it covers 6.5 to 12.
              XYZ pMax = new XYZ(locPoint.X, locPoint.Y, locPoint.Z + 2);

              collCol = FilteredElementCollectorUtils.GetFilteredElementCollectorByBoundingBoxXYZ(_document, pMin, pMax, true);
              collCol.OfCategory(BuiltInCategory.OST_Floors).OfClass(typeof(Floor));

              // Keeps a floor only if at least one of its planar faces has an origin within 2.0 of
              // the room's location Z. Non-planar faces get a height of -99000 so they can never
              // pass. For example, with Z = 10 a face at 9.8 keeps the floor, while a floor whose
              // faces are all at 6.9 is dropped.
              var qq = collCol
                  .Select(item => new { item, f = item as Floor })
                  .Where(a => a.f != null)
                  .Select(a => new { a, faces = FaceUtils.GetFacesAll(a.f) })
                  .Select(a => new { e = a.a.item, potCe = a.faces.Select(item => new { item, pf = item as PlanarFace }).Select(b => new { b, pfo = (b.pf == null) ? new XYZ(0, 0, -99000) : b.pf.Origin }).Select(b => new { b.b, pfoZ = (b.pfo == null) ? -99000 : b.pfo.Z }).Select(b => new { f = b.b.item, b.b.pf, b.pfoZ, dist = Math.Abs(rLPZ - b.pfoZ) }).Where(b => b.dist < 2.0).OrderBy(b => b.dist).Select(b => b.f) })
                  .Select(a => new { a, cout = a.potCe.Count() })
                  .Where(a => a.cout > 0)
                  .Select(a => a.a.e);

              RelatedElementsList relatedElementsList2 = new RelatedElementsList(r);
              relatedElementsList2.AdditionalObject = BuiltInCategory.OST_Floors;

              foreach (Element coe in qq)
              {
                relatedElementsList2.AddRelatedElement(coe);
              }
              if (relatedElementsList2.RelatedElements.Count > 0)
              {
                rels.Add(relatedElementsList2);
              }
            }
            catch
            {
            }
          }
        }

        // The progress display switches to marquee mode while the caller goes on to the material
        // and parameter queries.
        ProgressUtilities.SetProgressMargue(true, true);
        return rels;
      }
      catch (Exception ex)
      {
        GalleTor.DebugUtilities.DebugUtils.WriteLine(" GetRoomsData(bool trySelected, ref bool canceled)  ", ex);
        Progress.ProgressMargue();
      }

      return null;
    }

    /// <summary>
    /// Runs when the form is confirmed, with the rule set as sender. It cancels the close at the
    /// first room parameter not chosen (area, then finished, then rough elevation) and shows that
    /// parameter's message. An exception also cancels.
    /// </summary>
    private void ValidateRuleParameterSet(object sender, CancelEventArgs e)
    {
      try
      {
        RuleParameterSet rpSet = sender as RuleParameterSet;

        ParameterInfo pi = rpSet.GetRuleParameter(RoomParameter_RuleParameterName).DataSource.GetObjectValueBySelectedDisplayName() as ParameterInfo;
        if (pi == null)
        {
          MessageBoxUtilities.ShowMessage1(
            ML.GetString(AreasCalculatorML.message004),
            MessageBoxIcon.Exclamation,
            true);

          e.Cancel = true;
          return;
        }

        ParameterInfo piRoom4FloorAltitudeTop = rpSet.GetRuleParameter(RoomParameter4FloorAltitudeTop_RuleParameterName).DataSource.GetObjectValueBySelectedDisplayName() as ParameterInfo;
        if (piRoom4FloorAltitudeTop == null)
        {
          MessageBoxUtilities.ShowMessage1(
            ML.GetString(AreasCalculatorML.message005),
            MessageBoxIcon.Exclamation,
            true);

          e.Cancel = true;
          return;
        }

        ParameterInfo piRoom4FloorAltitudeRough = rpSet.GetRuleParameter(RoomParameter4FloorAltitudeRough_RuleParameterName).DataSource.GetObjectValueBySelectedDisplayName() as ParameterInfo;
        if (piRoom4FloorAltitudeRough == null)
        {
          MessageBoxUtilities.ShowMessage1(
            ML.GetString(AreasCalculatorML.message003),
            MessageBoxIcon.Exclamation,
            true);

          e.Cancel = true;
          return;
        }

        e.Cancel = false;
        return;
      }
      catch (Exception ex)
      {
        GalleTor.DebugUtilities.DebugUtils.WriteLine(" ValidateRuleParameterSet(object sender, System.ComponentModel.CancelEventArgs e)  ", ex);
      }

      e.Cancel = true;
    }

    /// <summary>
    /// Returns the sorted, distinct, non-empty names of all rooms in the document, which become the
    /// choices for excluded room names. Returns null on exception.
    /// </summary>
    private List<string> GetRoomNames()
    {
      try
      {
        List<Element> elementsRoom = CollectorUtils.GetElementsOfCategory(_document, BuiltInCategory.OST_Rooms);
        var names = elementsRoom
            .Select(item => new { item, name = ParameterUtils.GetParameterValueString(item, BuiltInParameter.ROOM_NAME) })
            .OrderBy(a => a.name)
            .Where(a => !String.IsNullOrEmpty(a.name))
            .Select(a => a.name)
            .Distinct()
            .ToList();

        return names;
      }
      catch (Exception ex)
      {
        GalleTor.DebugUtilities.DebugUtils.WriteLine(" GetRoomNames()  ", ex);
      }

      return null;
    }

    /// <summary>
    /// Returns the material names selected for the list's category, or null for any other category
    /// or on exception. CalculateArea treats null as "nothing to measure".
    /// </summary>
    private List<string> GetMaterialsValueStrings(RelatedElementsList rel, RuleParameter rpDoorMaterials, RuleParameter rpWindowMaterials)
    {
      try
      {
        BuiltInCategory bic = (BuiltInCategory)rel.AdditionalObject;
        switch (bic)
        {
          case BuiltInCategory.OST_Doors:
            return rpDoorMaterials.DataSource.ValueStrings;

          case BuiltInCategory.OST_Windows:
            return rpWindowMaterials.DataSource.ValueStrings;
        }
      }
      catch (Exception ex)
      {
        GalleTor.DebugUtilities.DebugUtils.WriteLine(" GetMaterial(RelatedElementsList rel, RuleParameter rpDoorMaterials, RuleParameter rpWindowMaterials, string materialName)  ", ex);
      }

      return null;
    }

    /// <summary>
    /// Gives the multiconfiguration folder name to the controller contract.
    /// </summary>
    public string GetLibraryLocation()
    {
      return _multiconfigurationFolder;
    }

    /// <summary>
    /// Gives the base serialization name to the controller contract.
    /// </summary>
    public string GetSerializationName()
    {
      return _serializationName;
    }

    public IDefaultConfigurationControler DefaultConfiguration { get; set; }

    #endregion Helpers
  }
}
