/*
 * Works out and stores the opening size for an element that cuts through a host: two main
 * dimensions, a thickness, and for pipes an outer diameter. GetDimmensions reads Revit parameters.
 * Pipes use their diameter parameters and other elements an outer-diameter lookup; with no
 * diameter it falls back to duct width and height, then cable tray width and height.
 * InitDimentions builds the same data from insert data for IFC elements. ActualDim1 chooses which
 * first dimension an opening uses, and AreEqualBySizes compares two results. Both builders turn
 * any failure into null instead of an exception.
 */
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB;
using System.Xml.Serialization;

namespace GalleTor.Revit.Extentions.CutOpening.PersistenceData
{
    using GalleTor.Utilities;
    using ElementUtils;
    using Common.StorageClasses;

    /// <summary>
    /// Serialized to XML through its public fields; ActualDim1 is XmlIgnore, so it is recomputed
    /// after reading rather than stored.
    /// </summary>
    public class DimensionsInfo
    {
        [XmlElement("HeightOrOuterDiameter")]
        public double Dim1;

        [XmlElement("WidthOrInnerDiameter")]
        public double Dim2;

        /// <summary>
        /// For round elements, half the difference between outer and inner diameter; for ducts, the
        /// offset parameter value; zero for cable trays and for sizes built from insert data.
        /// </summary>
        public double Thickness;

        /// <summary>
        /// Set only in the pipe branch of GetDimmensions, from the outer diameter parameter, so it
        /// stays zero for every other element.
        /// </summary>
        [XmlElement("OuterDiameter")]        
        public double DimOD;

        /// <summary>
        /// Defaults to Outer, which makes ActualDim1 prefer DimOD whenever DimOD is nonzero.
        /// </summary>
        [XmlElement("OpeningSizeBy")]
        public OpeningSizeBy SizeBy = OpeningSizeBy.Outer;

        /// <summary>
        /// Oppening size in joinerry assigment
        /// </summary>
        [XmlIgnore]
        public double ActualDim1
        {
            // Returns DimOD when it is nonzero and either Dim1 is zero or SizeBy is Outer;
            // otherwise Dim1. Example: Dim1 0.5 and DimOD 0.55 give 0.55 with SizeBy Outer but 0.5
            // with any other SizeBy; with DimOD zero the result is always Dim1.
            get
            {                
                if(DoubleUtilities.IsDoublesEqual(this.Dim1, 0d) || this.SizeBy == OpeningSizeBy.Outer) 
                {                    
                    if (!DoubleUtilities.IsDoublesEqual(this.DimOD, 0d))
                    {
                        return this.DimOD;
                    }
                }                                         

                return Dim1;
            }
        }

        public DimensionsInfo()
        { }

        /// <summary>
        /// Each argument must have a value: a null one makes .Value throw
        /// InvalidOperationException, which the static builders below catch and turn into a null
        /// result.
        /// </summary>
        public DimensionsInfo(double? dim1,  double? dim2, double? thickness)
        {
            Dim1 = dim1.Value;
            Dim2 = dim2.Value;
            Thickness = thickness.Value;
        }

        /// <summary>
        /// Round shapes take Dimention0 as Dim1 and Dimention1 as Dim2; other shapes swap them.
        /// Thickness is always zero, and a missing dimension or null input makes the method return
        /// null.
        /// </summary>
        public static DimensionsInfo InitDimentions(InsertElementData insertElementData)
        {
            try
            {
                if(insertElementData.Shape == Shape.Round)
                    return new DimensionsInfo(insertElementData.Dimention0, insertElementData.Dimention1, 0d);
                else
                    return new DimensionsInfo(insertElementData.Dimention1, insertElementData.Dimention0, 0d);
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Returns null when the element or its Revit element is null, when a duct-style element
        /// lacks width, height or offset (cable trays excepted), or when any lookup throws; IFC
        /// elements are sized from their insert data instead of parameters.
        /// </summary>
        public static DimensionsInfo GetDimmensions(CuttingElement cuttingElement)
        {
            DimensionsInfo dims = null;

            try
            {
                if (cuttingElement != null && cuttingElement.oElement != null)
                {
                    if (!cuttingElement.IsIFCElement)
                    {
                        double? outer = null;
                        double? inner = null;
                        double? outerOD = null;

                        // For pipes, outer comes from the diameter and DimOD from the outer
                        // diameter. Other categories use the outer-diameter lookup.
                        if (cuttingElement.Category.Id == (int)BuiltInCategory.OST_PipeCurves)
                        {
                            outer = ParameterUtils.GetParameterValue(cuttingElement.oElement, BuiltInParameter.RBS_PIPE_DIAMETER_PARAM) as double?;
                            outerOD = ParameterUtils.GetParameterValue(cuttingElement.oElement, BuiltInParameter.RBS_PIPE_OUTER_DIAMETER) as double?;
                        }
                        else
                        {
                            outer = CutDocumentManager.GetPipeOuterDiameter(cuttingElement.oElement, false);
                        }

                        inner = CutDocumentManager.GetPipeInnerDiameter(cuttingElement.oElement);

                        // With no diameter, the element is read as a duct by width and height. A
                        // cable tray with neither falls back to its own width and height.
                        if (!outer.HasValue)
                        {
                            outer = ParameterUtils.GetParameterValue(cuttingElement.oElement, BuiltInParameter.RBS_DUCT_WIDTH_PARAM) as double?;
                            inner = ParameterUtils.GetParameterValue(cuttingElement.oElement, BuiltInParameter.RBS_DUCT_HEIGHT_PARAM) as double?;


                            if (!outer.HasValue && !inner.HasValue && cuttingElement.oElement is CableTray)
                            {
                                outer = ParameterUtils.GetParameterValue(cuttingElement.oElement, BuiltInParameter.RBS_CABLETRAY_WIDTH_PARAM) as double?;
                                inner = ParameterUtils.GetParameterValue(cuttingElement.oElement, BuiltInParameter.RBS_CABLETRAY_HEIGHT_PARAM) as double?;
                            }

                            var thic = ParameterUtils.GetParameterValue(cuttingElement.oElement, BuiltInParameter.RBS_OFFSET_PARAM) as double?;
                            
                            // Needs an offset unless the element is a CableTray. If it
                            // has none, dims stays null.
                            if (outer.HasValue && inner.HasValue && thic.HasValue)
                            {
                                dims = new DimensionsInfo(outer, inner, thic);
                            }

                            else if (outer.HasValue && inner.HasValue && cuttingElement.oElement is CableTray)
                            {
                                dims = new DimensionsInfo(outer, inner, 0d);
                            }
                        }
                        else
                        {
                            // Example: outer 0.5 and inner 0.4 give a thickness of 0.05; with no
                            // inner diameter both inner and thickness become zero.
                            double thikness = 0;

                            if(inner.HasValue)
                            {
                                thikness = (outer.Value - inner.Value) / 2;
                            }
                            else
                            {
                                inner = 0d;
                            }                       

                            dims = new DimensionsInfo(outer, inner, thikness);

                            if (outerOD.HasValue)
                            {
                                dims.DimOD = outerOD.Value;

                            }
                        }

                    }
                    else
                    {
                        dims = InitDimentions(cuttingElement.IFCElementData);
                    }
                }
            }
            catch
            {
            }

            return dims;
        }

        /// <summary>
        /// Compares Dim1, Dim2 and DimOD through DoubleUtilities.IsDoublesEqual; Thickness and
        /// SizeBy are not compared, and a null other gives false.
        /// </summary>
        public bool AreEqualBySizes(DimensionsInfo other)
        {
   
            if (other != null && 
                DoubleUtilities.IsDoublesEqual(this.Dim1, other.Dim1) && 
                DoubleUtilities.IsDoublesEqual(this.Dim2, other.Dim2) &&
                DoubleUtilities.IsDoublesEqual(this.DimOD, other.DimOD))
            {
                return true;
            }

            return false;
        }

    }
}
