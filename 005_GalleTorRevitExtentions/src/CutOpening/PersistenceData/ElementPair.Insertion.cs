/*
 * Places opening family instances into floors, ceilings, roofs, walls and framing, and sizes them
 * from the pair's dimensions and offsets. For floors, ceilings and roofs, the UIApplication
 * overload finds the crossing points and host faces, then picks an insertion point and face
 * normal. It passes these to the overload that creates the instance, turns it toward the slope
 * direction, snaps it to the point and writes its parameters; SetRotateParameter then fills slope
 * and rotation. Walls follow a similar path, deriving horizontal and vertical offsets from the
 * spread of the crossing points. Every path shares oElement and InsertedDimentions, and an
 * Exported status makes each step reuse the stored InsertedPoint and InsertedDimentions instead of
 * recomputing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;

namespace GalleTor.Revit.Extentions.CutOpening.PersistenceData
{
  using ElementUtils;
  using ElementUtils.CreateElementUtils;
  using GalleTor.Geometry;
  using GalleTor.Revit.Extentions.Common.Openings;
  using GalleTor.Revit.Extentions.CutOpening.Interfaces;
  public partial class ElementPair:IPair
  {

    /// <summary>
    /// Selection state kept in _isSelected; XmlIgnore keeps it out of the serialized pair, so it
    /// resets whenever pairs are reloaded.
    /// </summary>
    [XmlIgnore]
    public bool IsSelected
    {
      get { return _isSelected; }
      set { _isSelected = value; }
    }

    public string GUID { get; set; }


    public int Id
    {
      get
      {
        return _id;
      }
      set
      {
        _id = value;
      }
    }

    /// <summary>
    /// Exported is the value every insertion method checks: it switches the point and the family
    /// sizes to the stored InsertedPoint and InsertedDimentions.
    /// </summary>
    public OpeningType OpeningStatus
    {
      get
      {
        return _openingStatus;
      }
      set
      {
        _openingStatus = value;
      }
    }


    public List<ElementChangeType> ChangeTypes
    {
      // Lazily creates an empty list, so callers and the XML serializer never see null here; a
      // null assigned through the setter is replaced on the next read.
      get
      {
        if (_changeTypes == null)
          _changeTypes = new List<ElementChangeType>();
        return _changeTypes;
      }
      set
      {
        _changeTypes = value;
      }
    }

    /// <summary>
    /// This calculated based on ChangeTypes. ChangeTypes may contain more than one element but this property is for easy assignment
    /// </summary>
    [XmlIgnore]
    public ElementChangeType PairStateType
    {
      // Reading has a side effect: a null or empty list is replaced by a one-item list holding
      // Add, so a fresh pair reports Add and ChangeTypes then also contains it.
      get
      {
        if (GalleTor.Utilities.CollectionUtils.IsNullOrEmptyIList(_changeTypes))
          _changeTypes = new List<ElementChangeType>() { ElementChangeType.Add };
        return _changeTypes[0];
      }
      // Assigning discards every earlier entry and leaves exactly one, the given value.
      set
      {
        _changeTypes = new List<ElementChangeType>() { value };
      }
    }
    [XmlIgnore]
    public bool UpdateRequiredForOpening
    {
      // Looks only at the first entry through PairStateType, so later entries in ChangeTypes never
      // make this true; Add, including the default for an empty list, gives false.
      get
      {
        if (PairStateType == ElementChangeType.ChangeCutOffset ||
           PairStateType == ElementChangeType.ChangeDimension ||
            PairStateType == ElementChangeType.ChangedType ||
            PairStateType == ElementChangeType.ChangeForm ||
            PairStateType == ElementChangeType.ChangeHost ||
            PairStateType == ElementChangeType.ChangeInsulationThickness ||
            PairStateType == ElementChangeType.ChangePosition ||
            PairStateType == ElementChangeType.ChangePositionSize ||
            PairStateType == ElementChangeType.ChangePositionType)
          return true;
        else
          return false;
      }
    }
    /// <summary>
    /// Name of configuration file
    /// </summary>
    public string ProcessedByConfigName { get; set; }

    #region Elevation
    [XmlIgnore]
    public string ElevationCalculationCode
    {
      // Two-letter code made of the first letter of the elevation system name followed by the
      // first letter of the elevation position name, both upper-cased.
      get
      {
        return ElevationSystemString + ElevationPositionString;
      }
    }
    [XmlIgnore]
    public string ElevationSystemString
    {
      // ElevationSystem must be a defined CalculationSystem member: Enum.GetName returns null
      // otherwise and the Substring call then throws.
      get
      {
        return System.Enum.GetName(typeof(CalculationSystem), ElevationSystem).Substring(0, 1).ToUpper();
      }
    }
    [XmlIgnore]
    public string ElevationPositionString
    {
      // Same rule for ElevationPosition against CalculationType.
      get
      {
        return System.Enum.GetName(typeof(CalculationType), ElevationPosition).Substring(0, 1).ToUpper();
      }
    }
    #endregion

    /// <summary>
    /// Persisted point that the Exported paths use as the insertion point instead of recomputing it
    /// from geometry.
    /// </summary>
    public GalleTor.ElementUtils.StorageClasses.XYZPoint InsertedPoint
    {
      get { return _insertedPoint; }
      set { _insertedPoint = value; }
    }
    /// <summary>
    /// Not serialized; each successful insertion overwrites it with the point actually used, just
    /// before the family instance is created.
    /// </summary>
    [XmlIgnore]
    public GalleTor.ElementUtils.StorageClasses.XYZPoint CalculatedInsertPoint
    {
      get { return _calculatedInsertPoint; }
      set { _calculatedInsertPoint = value; }
    }

    public List<CuttingElement> CuttingElements
    {
      // Lazily created like ChangeTypes, so the list is never null when read.
      get
      {
        if (_cuttingElements == null)
        {
          _cuttingElements = new List<CuttingElement>();
        }
        return _cuttingElements;
      }
      set
      {
        _cuttingElements = value;
      }
    }

    private void RotatePointsOfIntersectionIfNormalOfPlaneIsRotated(Element beam, ref XYZ l0, ref XYZ l1, XYZ insertionFaceNormal)
    {
      // Dropping Z gives the normal's horizontal projection; the angle between the two is how far
      // the face is tilted. Example: normal (0, 0.7071, 0.7071) gives (0, 0.7071, 0) and an angle
      // of about 0.785 rad.
      XYZ wallFaceNormal = new XYZ(insertionFaceNormal.X, insertionFaceNormal.Y, 0);
      var alfaNormal = insertionFaceNormal.AngleTo(wallFaceNormal);
      // Tilts under 0.0001 rad leave the points untouched; otherwise both are turned by that angle
      // around their midpoint, about the beam's location-line direction, and returned through ref.
      if (alfaNormal > 0.0001)
      {
        XYZ center = GalleTor.Geometry.PointUtils.GetMiddlePoint(l0,l1);
        XYZ axis = GalleTor.ElementUtils.BeamUtils.GetBeamLocationLineVector(beam);
        l0 = GalleTor.Geometry.TransformUtils.GetPointRotated(l0, center, axis, alfaNormal);
        l1 = GalleTor.Geometry.TransformUtils.GetPointRotated(l1,center, axis, alfaNormal);
      }
    }

    private void DefineIfRoundOpeningShouldBeReplacedByRectangular(double horizontal_delta, double vertical_d, ref double object_width)
    {

      // object_width changes only when at least one delta exceeds 0.001 and the form is round; it
      // then becomes half of ActualDim1, and otherwise the caller's value stays.
      if (horizontal_delta > 0.001 || vertical_d > 0.001)
        if (CurrentElementForm == OpeningShape.Round && CurrentElementForm == OpeningShape.Round)
        {
          object_width = Dimentions.ActualDim1 / 2;

        }
    }

    /// <summary>
    /// Sets family values for openings in framing
    /// </summary>
    private void SetOpeningDimmensionsInFraming(double object_width, double object_height, double vertical_d, double horizontal_delta, double hostThickness)
    {
      // The switch follows CurrentElementForm, the shape placed, while ElementForm inside each
      // case decides how the source dimensions become that shape. Without an instance, only
      // InsertedDimentions is updated.
      switch (CurrentElementForm)
      {
        case OpeningShape.Round:
          if (oElement != null)
          {
            double widthRecalculated;
            double heightRecalculated;
            // Widens both sizes by the offsets across the host thickness before the diameter is
            // chosen.
            CommonForPROandSimple.GetWHRecalculated(object_width, object_height, horizontal_delta, vertical_d, hostThickness, out widthRecalculated, out heightRecalculated);
            Parameter dParameter = ParameterUtils.GetParameter(this.oElement, GlobalParametersOpenings.D_ParameterName);
            if (dParameter != null && dParameter.StorageType == StorageType.Double)
            {
              // A rectangle placed as a round opening gets the diagonal of the rectangle grown by
              // CutOffset on each side, less 2×CutOffset. Example: 0.4 by 0.3 with CutOffset 0.05
              // gives sqrt(0.5²+0.4²)−0.1 ≈ 0.540.
              if (this.ElementForm == OpeningShape.Rectangle)
              {
                // Exported reuses the diameter recorded earlier, so InsertedDimentions must
                // already be set on this path.
                if (this.OpeningStatus == OpeningType.Exported)
                {
                  dParameter.Set(InsertedDimentions.Dim1);
                }
                else
                {
                  double d_Value = Math.Sqrt(Math.Pow((widthRecalculated + this.CutOffset * 2), 2) + Math.Pow((heightRecalculated + this.CutOffset * 2), 2)) - CutOffset * 2;
                  dParameter.Set(d_Value);
                  InsertedDimentions = InsertedDimentions ?? new DimensionsInfo();
                  InsertedDimentions.Dim1 = d_Value;
                }
              }
              else
              {
                // Round in round takes the larger recalculated size; Exported instead takes the
                // larger of the two stored dimensions.
                double d_Value = Math.Max(widthRecalculated, heightRecalculated);
                if (this.OpeningStatus == OpeningType.Exported)
                  d_Value = Math.Max(InsertedDimentions.Dim1, InsertedDimentions.Dim2);
                dParameter.Set(d_Value);
                InsertedDimentions = InsertedDimentions ?? new DimensionsInfo();
                InsertedDimentions.Dim1 = d_Value;
              }
            }
          }
          else
          {
            // With no instance, the diameter is computed from Dimentions without the offsets and
            // only recorded.
            double d_Value = 0;
            if (this.ElementForm == OpeningShape.Rectangle)
              d_Value = Math.Sqrt(Math.Pow((Dimentions.Dim1 + this.CutOffset * 2), 2) + Math.Pow((Dimentions.Dim2 + this.CutOffset * 2), 2)) - CutOffset * 2;
            else
              d_Value = Dimentions.Dim1;
            InsertedDimentions = InsertedDimentions ?? new DimensionsInfo();
            InsertedDimentions.Dim1 = d_Value;
          }
          break;
        case OpeningShape.Rectangle:
          // A round source placed as a rectangle uses its height for both sides, giving a square.
          if (this.ElementForm == OpeningShape.Round)
            object_width = object_height;

          // The sideways offset over the host thickness stretches the cut along its slanted path,
          // and b_value is that slanted half-width. hostThickness must be non-zero. Example: width
          // 0.2, offset 0.3, thickness 0.3 gives supp 0.2 and b_value ≈ 0.283.
          double value_supp_W = object_width * horizontal_delta / hostThickness;
          double b_value = Math.Sqrt(Math.Pow(object_width, 2) + Math.Pow(value_supp_W, 2));

          double h_value = 0;
          double value_supp_D = object_height * vertical_d / hostThickness;
          // Height is stretched the same way only when the vertical offset exceeds 0.001; smaller
          // offsets keep the plain half-height.
          if (vertical_d > 0.001)
            h_value = Math.Sqrt(Math.Pow(object_height, 2) + Math.Pow(value_supp_D, 2));
          else
            h_value = object_height;

          if (oElement != null)
          {
            Parameter bParameter = ParameterUtils.GetParameter(this.oElement, GlobalParametersOpenings.b_ParameterName);
            if (bParameter != null && bParameter.StorageType == StorageType.Double)
            {
              if (this.OpeningStatus == OpeningType.Exported)
              {
                bParameter.Set(InsertedDimentions.Dim2);
              }
              else
              {
                // The full width is twice the slanted half-width plus the offset; with the example
                // above, 0.566+0.3 ≈ 0.866. Width is stored as Dim2, height below as Dim1.
                double b_Value = (b_value * 2) + horizontal_delta;
                bParameter.Set(b_Value);
                InsertedDimentions = InsertedDimentions ?? new DimensionsInfo();
                InsertedDimentions.Dim2 = b_Value;
              }
            }
          }
          else
          {
            double b_Value = (b_value * 2) + horizontal_delta;
            InsertedDimentions = InsertedDimentions ?? new DimensionsInfo();
            InsertedDimentions.Dim2 = b_Value;
          }

          if (oElement != null)
          {
            Parameter hParameter = ParameterUtils.GetParameter(this.oElement, GlobalParametersOpenings.h_ParameterName);
            if (hParameter != null && hParameter.StorageType == StorageType.Double)
            {
              if (this.OpeningStatus == OpeningType.Exported)
              {
                hParameter.Set(InsertedDimentions.Dim1);
              }
              else
              {
                double h_Value = (h_value * 2) + vertical_d;
                hParameter.Set(h_Value);
                InsertedDimentions = InsertedDimentions ?? new DimensionsInfo();
                InsertedDimentions.Dim1 = h_Value;
              }
            }
          }
          else
          {
            double h_Value = (h_value * 2) + vertical_d;
            InsertedDimentions = InsertedDimentions ?? new DimensionsInfo();
            InsertedDimentions.Dim1 = h_Value;
          }
          break;
      }

      // Whenever an instance exists, the depth parameter, found by its multi-language name, is set
      // to the host thickness in every shape case.
      if (oElement != null)
      {
        Parameter depthParameter = ParameterUtils.GetMultiLanguageParameter(this.oElement, GlobalParametersOpenings.ParameterName_Depth);
        if (depthParameter != null)
          depthParameter.Set(hostThickness);
      }
    }


    private void AddOpeningInFloorCeilingRoof(UIApplication uiApp)
    {
      // Any exception from here on ends the method silently, so a failed step leaves no opening or
      // a partly configured one; lFace must hold at least one face.
      try
      {
        List<Face> lFace = new List<Face>();
        List<XYZ> intersectingPoints = new List<XYZ>();
        FindIntersectionPointAndFaces(uiApp, ref lFace, ref intersectingPoints);
        if ((intersectingPoints != null && intersectingPoints.Count == 2) || OpeningStatus == OpeningType.Exported)
        {
          // The normal comes from a planar face, from a cylindrical face at UV (0,0), or stays the
          // zero vector for other face kinds.
          PlanarFace planarFace = lFace[0] as PlanarFace;
          XYZ faceNormal = new XYZ(0, 0, 0);
          CylindricalFace oCylindricalFace = null;
          if (planarFace == null)
          {
            oCylindricalFace = lFace[0] as CylindricalFace;
            if (oCylindricalFace != null)
              faceNormal = oCylindricalFace.ComputeNormal(new UV());
          }
          if (planarFace != null)
            faceNormal = planarFace.FaceNormal;

          // The insertion point is the midpoint of the two crossing points, then projected onto
          // the first face when a projection exists. An Exported pair with fewer than two points
          // starts from its stored point instead.
          bool hasTwoPoints = intersectingPoints != null && intersectingPoints.Count == 2;
          XYZ insertionPoint = hasTwoPoints ? (intersectingPoints[0] + intersectingPoints[1]) / 2 : this.InsertedPoint.GetXYZ();
          var cuttingCountourMidPoint = GalleTor.Geometry.ProjectionUtils.GetPointProjected(lFace[0], insertionPoint);
          if (cuttingCountourMidPoint != null)
          {
            insertionPoint = cuttingCountourMidPoint;
          }
          // The helper may move insertionPoint through ref; its returned face replaces the normal
          // only when that face is planar, and on the Exported path without two points no face is
          // chosen.
          var neededPlanarFace = hasTwoPoints ? CommonForPROandSimple.GetPointAndFaceForRoofFloor(lFace, intersectingPoints, ref insertionPoint) : null;
          if (neededPlanarFace != null && neededPlanarFace is PlanarFace)
            faceNormal = (neededPlanarFace as PlanarFace).FaceNormal;


          // The family is chosen by the shape being placed; with no symbol nothing is created and
          // CalculatedInsertPoint keeps its old value.
          FamilySymbol oFamilySymbol = CutDocumentManager.GetOpeningSymbolByOpeningShape(uiApp.ActiveUIDocument.Document, CurrentElementForm);
          if (oFamilySymbol == null)
            return;

          // Halves are passed because the setter doubles them: Dim2 0.6 becomes 0.3 and then
          // 0.3×2+0 = 0.6 for b. The horizontal offset passed is 0.
          var dim1 = Dimentions.ActualDim1 / 2;
          var dim2 = Dimentions.Dim2 / 2;
          if (this.OpeningStatus == OpeningType.Exported)
          {
            // Exported overrides the projected and adjusted point, so the stored point wins even
            // when the geometry differs.
            insertionPoint = this.InsertedPoint.GetXYZ();
          }

          CalculatedInsertPoint = new ElementUtils.StorageClasses.XYZPoint(insertionPoint);
          // The slope-up vector made from the point and normal is used by the overload to turn the
          // new instance; the rotate and slope parameters are set only after it exists.
          var vSlopeUP = GalleTor.Geometry.VectorUtils.GetSlopeVector(insertionPoint, faceNormal);
          AddOpeningInFloorCeilingRoof(uiApp, insertionPoint, intersectingPoints, oFamilySymbol, lFace, dim2, dim1, 0, neededPlanarFace, vSlopeUP);
          SetRotateParameter(this, faceNormal);
        }
      }
      catch
      { }
    }

    /// <summary>
    /// Inserting in floors, ceillings and roofs
    /// </summary>
    /// <param name="uiApp"></param>
    /// <param name="point"></param>
    /// <param name="intersectingPoints"></param>
    /// <param name="oFamilySymbol"></param>
    /// <param name="lFace"></param>
    /// <param name="object_width"></param>
    /// <param name="object_height"></param>
    /// <param name="horizontal_delta"></param>
    /// <param name="neededFace"></param>
    private void AddOpeningInFloorCeilingRoof(UIApplication uiApp, XYZ point, List<XYZ> intersectingPoints, FamilySymbol oFamilySymbol, List<Face> lFace, double object_width, double object_height, double horizontal_delta, Face neededFace = null, XYZ slopeUpVector = null)
    {
      // A zero orientation is passed, so the instance's facing is set by the rotation step below
      // rather than at creation.
      XYZ orient = new XYZ(0, 0, 0);

      var oDoc = uiApp.ActiveUIDocument.Document;
      double hostThickness = GetHostThickness(uiApp);
      // The reference of the chosen face wins over the first face; without any reference the
      // instance is placed on the face itself and no rotation is tried.
      Reference oRef = lFace[0].Reference;
      if (neededFace != null)
        oRef = neededFace.Reference;

      if (oRef == null)
      {
        oElement = GalleTor.ElementUtils.CreateElementUtils.CreateFamilyInstanceUtils.NewFamilyInstance(oDoc, lFace[0], point, orient, oFamilySymbol);
      }
      else
      {
        XYZ planarFaceNormal = XYZ.Zero;
        // A null or non-planar neededFace makes this cast throw; the catch leaves the normal at
        // zero.
        try
        {
          planarFaceNormal = (neededFace as PlanarFace).FaceNormal;
        }
        catch
        { }
        oElement = GalleTor.ElementUtils.CreateElementUtils.CreateFamilyInstanceUtils.NewFamilyInstance(oDoc, oRef, point, orient, oFamilySymbol);
        DocumentRefreshUtils.RegenerateDocument(oDoc);
        try
        {
          // The rotation axis is an unbound line through the point along the face normal, and the
          // angle is measured in that plane from the instance's facing to the slope vector, so the
          // facing turns toward the slope-up direction.
          if (neededFace != null && neededFace is PlanarFace && slopeUpVector != null)
          {
            DocumentRefreshUtils.RegenerateDocument(oDoc);
            Line line = GalleTor.Geometry.LineUtils.NewLineUnbound(point, planarFaceNormal);
            double angle = (oElement as FamilyInstance).FacingOrientation.AngleOnPlaneTo(slopeUpVector, planarFaceNormal);
            ElementTransformUtils.RotateElement(oDoc, oElement.Id, line, angle);
          }
        }
        catch
        { }
      }
      DocumentRefreshUtils.RegenerateDocument(oDoc);
      // Placement on a face can shift the instance; if its location point is more than 0.001 from
      // the requested point, it is moved back by the difference.
      if ((oElement as FamilyInstance).Location != null && (oElement as FamilyInstance).Location is LocationPoint)
      {
        XYZ tempInsertionPoint = ((oElement as FamilyInstance).Location as LocationPoint).Point;
        if (tempInsertionPoint.DistanceTo(point) > 0.001)
        {
          XYZ moveVector = point - tempInsertionPoint;
          ElementTransformUtils.MoveElement(oDoc, oElement.Id, moveVector);
        }
      }
      SetOpeningDimmensionsAndParametersInFloorCeilingRoof(object_width, object_height, horizontal_delta, hostThickness);
    }

    /// <summary>
    /// Sets family Values
    /// </summary>
    /// <param name="object_width"></param>
    /// <param name="object_height"></param>
    /// <param name="horizontal_delta"></param>
    /// <param name="hostThicness"></param>
    private void SetOpeningDimmensionsAndParametersInFloorCeilingRoof(double object_width, double object_height, double horizontal_delta, double hostThicness)
    {
      #region MyRegion
      
      // Unlike the wall and framing setters, no slant correction is applied here: values come from
      // the halves and the single offset, and the rectangle parameters are skipped when read-only.
      switch (CurrentElementForm)
      {
        case OpeningShape.Round:
          Parameter para2 = ParameterUtils.GetParameter(this.oElement, GlobalParametersOpenings.D_ParameterName);
          if (para2 != null && para2.StorageType == StorageType.Double)
          {
            if (this.OpeningStatus == OpeningType.Exported)
            {
              para2.Set(InsertedDimentions.Dim1);
            }
            else
            {
              double d_Value = 0;
              // Rectangle to round uses the same grown-diagonal formula as framing, but on the raw
              // Dimentions; round to round uses ActualDim1 directly.
              if (this.ElementForm == OpeningShape.Rectangle)
                d_Value = Math.Sqrt(Math.Pow((Dimentions.Dim1 + this.CutOffset * 2), 2) + Math.Pow((Dimentions.Dim2 + this.CutOffset * 2), 2))-CutOffset*2;
              else
                d_Value = Dimentions.ActualDim1;

              para2.Set(d_Value);
              InsertedDimentions = InsertedDimentions??new DimensionsInfo();
              InsertedDimentions.Dim1 = d_Value;
            }
            
          }
          break;
        case OpeningShape.Rectangle:
          if (ElementForm == OpeningShape.Round)
            object_width = object_height;

          Parameter para1 = ParameterUtils.GetParameter(this.oElement, GlobalParametersOpenings.b_ParameterName);
          if (para1 != null && para1.StorageType == StorageType.Double && !para1.IsReadOnly)
          {
            if (this.OpeningStatus == OpeningType.Exported)
            {
              para1.Set(InsertedDimentions.Dim2);
            }
            else
            {
              // Width is the doubled half plus the offset, stored as Dim2. Example: 0.3 with
              // offset 0 gives 0.6.
              double b_Value = (object_width * 2) + horizontal_delta;
              para1.Set(b_Value);
              InsertedDimentions = InsertedDimentions ?? new DimensionsInfo();
              InsertedDimentions.Dim2 = b_Value;
            }
          }
          Parameter para3 = ParameterUtils.GetParameter(this.oElement, GlobalParametersOpenings.h_ParameterName);
          if (para3 != null && para3.StorageType == StorageType.Double && !para3.IsReadOnly)
          {
            if (this.OpeningStatus == OpeningType.Exported)
            {
              para3.Set(InsertedDimentions.Dim1);
            }
            else
            {
              // Height also adds horizontal_delta, since this overload receives no vertical
              // offset; it is stored as Dim1.
              double h_Value = (object_height * 2) + horizontal_delta;
              para3.Set(h_Value);
              InsertedDimentions = InsertedDimentions ?? new DimensionsInfo();
              InsertedDimentions.Dim1 = h_Value;
            }
          }
          break;
      }
      
      // Depth is written with the host thickness whatever the shape.
      Parameter para4 = ParameterUtils.GetMultiLanguageParameter(this.oElement, GlobalParametersOpenings.ParameterName_Depth);
      if (para4 != null)
        para4.Set(hostThicness);
      #endregion
    }
    public static void SetRotateParameter(ElementPair oElementPair, XYZ faceNormal)
    {
      // Nested catches mean any failure stops the remaining steps without reaching the caller, so
      // Slope may be set while Rotate is not.
      try
      {
        if (oElementPair != null && oElementPair.oElement != null)
        {
          try
          {
            // Slope is always written first; a tilt of zero means a flat host and takes the
            // correction branch instead of the rotate calculation.
            var slopeAngle = SetSlope(oElementPair.oElement, faceNormal);
            if (!GalleTor.Utilities.DoubleUtilities.IsDoublesEqual(slopeAngle, 0))
            {
              // Stored width and height vectors take priority; only when one is missing are the
              // vectors derived from an MEP curve cutting element, and other cutting elements get
              // no rotate value.
              if (oElementPair.WidthVector != null && oElementPair.HeightVector != null)
              {
                try
                {
                  double rotateAngle = 0.0;
                  rotateAngle = CommonForPROandSimple.GetFamilyRotateAngle(oElementPair.WidthVector.GetXYZ(), oElementPair.oElement as FamilyInstance);
                  ParameterUtils.SetParameterValue(oElementPair.oElement, Constants.ParameterName_Rotate, rotateAngle);
                }
                catch
                { }
              }
              else
              {
                if (oElementPair.CuttingElement.oElement != null && oElementPair.CuttingElement.oElement is MEPCurve)
                {
                  MEPCurve mepCurve = oElementPair.CuttingElement.oElement as MEPCurve;
                  GalleTor.Revit.Extentions.InsertElements.InsertElements.MepCurveWHVectors widthHeightVectors = GalleTor.Revit.Extentions.InsertElements.InsertElements.MepCurveWidthHeightVectors.GetMepCurveWHVectors(mepCurve);
                  if (widthHeightVectors != null)
                  {
                    var rotateAngle = CommonForPROandSimple.GetFamilyRotateAngle(widthHeightVectors, oElementPair.oElement as FamilyInstance);
                    ParameterUtils.SetParameterValue(oElementPair.oElement, Constants.ParameterName_Rotate, rotateAngle);
                  }
                }
              }
            }
            else
            {
              CorrectRotationForOpeningIfNeeded(oElementPair);
            }
            // Regenerates so the new parameter values take effect in the model before later code
            // reads the instance.
            oElementPair.oElement.Document.Regenerate();
          }
          catch
          { }
        }
      }
      catch
      { }
    }

    public static double SetSlope(Element element, XYZ faceNormal)
    {
      // AngleTo gives a value from 0 to π, and the modulo folds exactly π to 0, so a face pointing
      // straight down counts as flat like one pointing up. Example: a normal tilted 30° gives
      // 0.5236, which is written to Slope and returned.
      var slopeAngle = faceNormal.AngleTo(XYZ.BasisZ);
      slopeAngle = Math.Abs(slopeAngle);
      slopeAngle = slopeAngle % (Math.PI);
          ParameterUtils.SetParameterValue(element, Constants.ParameterName_Slope, slopeAngle);
      return slopeAngle;
    }

    #region Wall

    private void AddOpeningInWall(UIApplication uiApp)
    {
      List<Face> lFaces = new List<Face>();
      List<XYZ> intersectingPoints = new List<Autodesk.Revit.DB.XYZ>();
      FindIntersectionPointAndFaces(uiApp, ref lFaces, ref intersectingPoints);
      // Proceeds only with exactly two crossing points or an Exported pair; lFaces must be
      // non-empty for the creation call.
      if ((intersectingPoints != null && intersectingPoints.Count == 2) || OpeningStatus == OpeningType.Exported)
        {
          double hostThickness = GetHostThickness(uiApp);

          XYZ insertionPoint = null;
          if (this.OpeningStatus == OpeningType.Exported)
          {
            insertionPoint = InsertedPoint.GetXYZ();
          }
          else
          {
            insertionPoint = (intersectingPoints[0] + intersectingPoints[1]) / 2;
          }
          // The crossing points are measured only when two came back. Otherwise, on the Exported
          // path, both distances stay 0.
          double distanceInXY = 0;
          double Zdistance = 0;
          if (intersectingPoints != null && intersectingPoints.Count == 2)
          {
            var insertionPointDistancess = intersectingPoints[0].DistanceTo(intersectingPoints[1]);
            XYZ point1 = new XYZ(intersectingPoints[0].X, intersectingPoints[0].Y, 0);
            XYZ point2 = new XYZ(intersectingPoints[1].X, intersectingPoints[1].Y, 0);

            // Splits the span between the crossing points into its horizontal part and its
            // vertical part.
            distanceInXY = point1.DistanceTo(point2);

            point1 = new XYZ(0, 0, intersectingPoints[0].Z);
            point2 = new XYZ(0, 0, intersectingPoints[1].Z);

            Zdistance = point1.DistanceTo(point2);
          }

          double disFromTwoXYZ = 0;
          // When the horizontal span is longer than the wall thickness, the excess is the sideways
          // shift across the wall. Example: span 0.5, thickness 0.3 gives sqrt(0.25−0.09) = 0.4; a
          // perpendicular crossing gives 0.
          if (distanceInXY - hostThickness > 0.001)
            disFromTwoXYZ = Math.Sqrt(Math.Pow(distanceInXY, 2) - Math.Pow(hostThickness, 2));

          // Halves again: half of Dim2 becomes the width and half of ActualDim1 the height, and a
          // round opening uses ActualDim1 for both.
          double dim2 = Dimentions.ActualDim1 / 2;
          double dim1 = Dimentions.Dim2 / 2;
          if (CurrentElementForm == OpeningShape.Round)
            dim1 = Dimentions.ActualDim1 / 2;

          FamilySymbol oFamilySymbol = CutDocumentManager.GetOpeningSymbolByOpeningShape(uiApp.ActiveUIDocument.Document, CurrentElementForm);
          if (oFamilySymbol == null)
            return;

          CalculatedInsertPoint = new ElementUtils.StorageClasses.XYZPoint(insertionPoint);
          XYZ orient = new XYZ(0, 0, 0);
          // A failed creation leaves oElement null, so no parameters are set; this path sets no
          // slope or rotate values.
          try
          {
            oElement = CreateFamilyInstanceUtils.NewFamilyInstance(uiApp.ActiveUIDocument.Document, lFaces[0], insertionPoint, orient, oFamilySymbol);
          }
          catch
          {
            oElement = null;
          }
          if (oElement != null)
          {
            ElementUtils.DocumentRefreshUtils.RegenerateDocument(uiApp);
            SetOpeningDimmensionsAndParametersInWall(oElement as FamilyInstance, dim1, dim2, disFromTwoXYZ, Zdistance, hostThickness);
          }

        }
    }

    /// <summary>
    /// Sets family Values
    /// </summary>
    /// <param name="oFamilyInstance"></param>
    /// <param name="object_width"></param>
    /// <param name="object_height"></param>
    /// <param name="horizontal_delta"></param>
    /// <param name="vertical_d"></param>
    /// <param name="hostThickness"></param>

    public void SetOpeningDimmensionsAndParametersInWall(FamilyInstance oFamilyInstance, double object_width, double object_height, double horizontal_delta, double vertical_d, double hostThickness)
    {
      try
      {
        #region MyRegion
        // The body is wrapped in a catch, so a failing parameter write stops the remaining ones
        // silently.
        switch (CurrentElementForm)
        {
          case OpeningShape.Round:
            Parameter para1 = ParameterUtils.GetParameter(oFamilyInstance, GlobalParametersOpenings.D_ParameterName);
            if (para1 != null && para1.StorageType == StorageType.Double)
            {
              if (this.OpeningStatus == OpeningType.Exported)
              {
                para1.Set(InsertedDimentions.Dim1);
              }
              else
              {
                double D_Value = 0;
                double widthRecalculated;
                double heightRecalculated;
                // Uses the static GetWHRecalculated below to widen both sizes before picking the
                // diameter.
                GetWHRecalculated(object_width, object_height, horizontal_delta, vertical_d, hostThickness, out widthRecalculated, out heightRecalculated);
                if (this.ElementForm == OpeningShape.Rectangle)
                  D_Value = Math.Sqrt(Math.Pow((widthRecalculated + this.CutOffset * 2), 2) + Math.Pow((heightRecalculated + this.CutOffset * 2), 2))-CutOffset*2;
                else//round and round
                  D_Value = Math.Max(widthRecalculated, heightRecalculated);

                para1.Set(D_Value);
                InsertedDimentions = InsertedDimentions ?? new DimensionsInfo();
                InsertedDimentions.Dim1 = D_Value;
              }
            }
            break;
          case OpeningShape.Rectangle:
            if (this.ElementForm == OpeningShape.Round)
              object_width = object_height;


            double value_supp_W = object_width * horizontal_delta / hostThickness;
            double b_value = Math.Sqrt(Math.Pow(object_width, 2) + Math.Pow(value_supp_W, 2));

            double h_value = 0;
            double value_supp_D = object_height * vertical_d / hostThickness;
            // Exported always takes the slanted height formula, whatever the vertical offset.
            if (vertical_d > 0.01 || OpeningStatus == OpeningType.Exported)
              h_value = Math.Sqrt(Math.Pow(object_height, 2) + Math.Pow(value_supp_D, 2));
            else
              h_value = object_height;

            Parameter para2 = ParameterUtils.GetParameter(oFamilyInstance, GlobalParametersOpenings.b_ParameterName);
            if (para2 != null && para2.StorageType == StorageType.Double)
            {
              if (this.OpeningStatus == OpeningType.Exported)
              {
                para2.Set(InsertedDimentions.Dim2);
              }
              else
              {
                double b_Value = 0;
                b_Value = (b_value * 2) + horizontal_delta;
                para2.Set(b_Value);
                InsertedDimentions = InsertedDimentions ?? new DimensionsInfo();
                InsertedDimentions.Dim2 = b_Value;
              }
            }
            Parameter para3 = ParameterUtils.GetParameter(oFamilyInstance, GlobalParametersOpenings.h_ParameterName);

            // On Exported the stored height is written whatever the storage type; otherwise a
            // non-double parameter is left unset.
            if (para3 != null)
              if (this.OpeningStatus == OpeningType.Exported)
              {
                para3.Set(InsertedDimentions.Dim1);
              }
              else
              {
                double h_Value = 0;
                if (para3.StorageType == StorageType.Double)
                {
                  h_Value = (h_value * 2) + vertical_d;
                  para3.Set(h_Value);
                  InsertedDimentions = InsertedDimentions ?? new DimensionsInfo();
                  InsertedDimentions.Dim1 = h_Value;
                }
              }
            break;
        }
        // Depth gets the host thickness in every shape case.
        Parameter para4 = ParameterUtils.GetMultiLanguageParameter(oFamilyInstance, GlobalParametersOpenings.ParameterName_Depth);
        if (para4 != null)
          para4.Set(hostThickness);
        #endregion
      }
      catch
      { }
    }

    public static void GetWHRecalculated(double width,double height,  double horizontal_delta,double vertical_delta,double hostThickness,out double widthRecalculated, out double heightRecalculated)
    {
      // Returns full sizes, not halves: each half is stretched by the offset over the thickness,
      // doubled, then the offset added. Example: width 0.2, height 0.15, offsets 0.3 and 0,
      // thickness 0.3 give 0.866 and 0.3.
      double value_supp_W = width * horizontal_delta / hostThickness;
      double b_value = Math.Sqrt(Math.Pow(width, 2) + Math.Pow(value_supp_W, 2));

      double h_value = 0;
      double value_supp_D = height * vertical_delta / hostThickness;
      // Vertical offsets of 0.01 or less are ignored for the slant, keeping the plain height.
      if (vertical_delta > 0.01)
        h_value = Math.Sqrt(Math.Pow(height, 2) + Math.Pow(value_supp_D, 2));
      else
        h_value = height;

      double b_Value = 0;
      b_Value = (b_value * 2) + horizontal_delta;
      double h_Value = 0;
      h_Value = (h_value * 2) + vertical_delta;
      widthRecalculated = b_Value;
      heightRecalculated = h_Value;

    }


    #endregion



  }
}
