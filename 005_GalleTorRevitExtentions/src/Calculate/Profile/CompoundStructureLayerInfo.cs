/*
 * Wraps one Revit compound-structure layer together with its center curve, the wall thickness, its
 * distances to the external and internal faces, and two flags for its position relative to the
 * core. The static factory builds seven placeholder layers for curtain walls. It tags each with a
 * material id from a shared list, which IsDummyCurtainWallLayerMaterialId later recognises. When a
 * wall and the static width callback are both available, it asks the callback for each layer's
 * width and shifts the wall's location curve along the wall normal to place each layer's center.
 * GetExteriorCurve and GetInteriorCurve shift the center line by half the layer width.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using GalleTor.Geometry;
using GalleTor.ElementUtils;
using GalleTor.DebugUtilities;

namespace GalleTor.Revit.Extentions.Calculate.Profile
{
	public class CompoundStructureLayerInfo
	{
		private CompoundStructureLayer _layer;
		private Curve _centerCurve;
		private double _distanceFromExternalToCenter;
		private double _distanceFromInternalToCenter;
		private double _wallThickness;
		private bool _IsInCoreBoundary;
		private bool _isPreCoreBoundary;
        /// <summary>
        /// Static and shared by every instance. While it is null, the factory returns only
        /// zero-width layers.
        /// </summary>
        public static Func<HostObject,CompoundStructureLayerInfo ,double> GetLayerWidthForCurtainWallCallback = null;

		public string FrameLayerType = "";

		/// <summary>
		/// LayerIndex is excluded from XML serialization, and -1 means it has not been assigned.
		/// </summary>
		[XmlIgnore]
		public int LayerIndex = -1;

		[XmlIgnore]
		public int LayerIndexByLayer
		{
			get
			{
				// When no explicit index was set, this falls back to the Revit layer's LayerId.
				// Any exception is swallowed, so the getter returns LayerIndex (possibly -1).
				try 
				{
					if(LayerIndex == -1 && _layer != null)
					{
						return _layer.LayerId;
					}
				}catch
				{
				}
				
				return LayerIndex;
			}
		}
		
		public bool IsInCoreBoundary 
		{
			get{ return _IsInCoreBoundary;}
			set{ _IsInCoreBoundary = value;}
		}

		public bool IsExteriorFromCore
		{
			get{ return _isPreCoreBoundary; }
			set{ _isPreCoreBoundary = value; }
		}
		public CompoundStructureLayer Layer
		{
			get{return _layer;}
			set{_layer = value;}
		}
		
		public Curve CenterCurve
		{
			get{return _centerCurve;}
			set{_centerCurve = value;}
		}

		public double WallThickness
		{
			get{ return _wallThickness;}
			set{ _wallThickness = value;}
		}

		public double DistanceFromExternalToCenter
		{
			get{ return _distanceFromExternalToCenter;}
			set{ _distanceFromExternalToCenter = value;}
		}
		
		public double DistanceFromInternalToCenter
		{
			get{ return _distanceFromInternalToCenter;}
			set{ _distanceFromInternalToCenter = value;}
		}

		public CompoundStructureLayerInfo(CompoundStructureLayer layer, Curve centerCurve, double wallWidth, double distanceFromExternal, 
		                                  bool isInCoreBoundary, bool isPreCoreBoundary)
		{
			_layer = layer;
			_centerCurve = centerCurve;
			_wallThickness = wallWidth;
			_distanceFromExternalToCenter = distanceFromExternal;
			// The internal distance is derived, not stored independently. For example, wallWidth
			// 0.3 and distanceFromExternal 0.1 give 0.2. Setting WallThickness later does not
			// update either distance.
			_distanceFromInternalToCenter = wallWidth - distanceFromExternal;
			_IsInCoreBoundary = isInCoreBoundary;
			_isPreCoreBoundary = isPreCoreBoundary;
		}

		public string GetMaterialName(Document doc)
		{
			try
			{
				// Returns an empty string when there is no layer, the material id is invalid, the
				// lookup is not a Material, or anything throws.
				if (this.Layer != null && this.Layer.MaterialId != ElementId.InvalidElementId)
				{
					Material mat = CollectorUtils.GetElement(doc, Layer.MaterialId) as Material;
					if (mat != null)
					{
						return mat.Name;
					}
				}
			}
			catch 
			{
			}
			return "";
		}

		public static List<CompoundStructureLayerInfo> GetDummyCurtainWallCompoundStructureLayerInfo(WallType wt, Wall w)
		{
			List<CompoundStructureLayerInfo> ret = new List<CompoundStructureLayerInfo>();

			//Just some dummy layers
			
			Curve l1 = null;
			Curve l2 = null;
			Curve l3 = null;
			Curve l4 = null;
			Curve l5 = null;
			Curve l6 = null;
			Curve l7 = null;

			XYZ wallNormal = null;
			
			// Without a wall, all seven center curves stay null and the returned layers carry null
			// curves.
			if (w != null)
			{
				l4 = LocationUtils.GetLocationCurveCurve(w);
				wallNormal = HostObjectUtilities.GetHostObjectNormal(w);
				l1 = l4;
				l2 = l4;
				l5 = l4;
				l6 = l4;
				l7 = l4;
				l3 = l4;
			}

			double zeroWidth =  wt.Width;
			zeroWidth = 0;
			
			// First pass: zero-width layers with their final materials and functions. These serve
			// as inputs to the callback and as the result when no widths are available. Only the
			// Structure layer is flagged as in the core boundary.
			CompoundStructureLayerInfo l1Info = new CompoundStructureLayerInfo(new CompoundStructureLayer(zeroWidth, MaterialFunctionAssignment.Finish2, new ElementId(DummyLayerMaterialIds[4])), l2, 0, 0, false, true);
			CompoundStructureLayerInfo l2Info = new CompoundStructureLayerInfo(new CompoundStructureLayer(zeroWidth, MaterialFunctionAssignment.Finish1, new ElementId(DummyLayerMaterialIds[3])), l1, 0, 0, false, true);
            CompoundStructureLayerInfo l3Info = new CompoundStructureLayerInfo(new CompoundStructureLayer(zeroWidth, MaterialFunctionAssignment.Membrane, new ElementId(DummyLayerMaterialIds[6])), l3, 0, 0, false, true);
            CompoundStructureLayerInfo l4Info = new CompoundStructureLayerInfo(new CompoundStructureLayer(zeroWidth, MaterialFunctionAssignment.Substrate, new ElementId(DummyLayerMaterialIds[0])), l4, 0, 0, false, true);
            CompoundStructureLayerInfo l5Info = new CompoundStructureLayerInfo(new CompoundStructureLayer(zeroWidth, MaterialFunctionAssignment.Insulation, new ElementId(DummyLayerMaterialIds[5])), l5, 0, 0, false, true);
            CompoundStructureLayerInfo l6Info = new CompoundStructureLayerInfo(new CompoundStructureLayer(zeroWidth, MaterialFunctionAssignment.Structure, new ElementId(DummyLayerMaterialIds[1])), l6, 0, 0, true, false);
            CompoundStructureLayerInfo l7Info = new CompoundStructureLayerInfo(new CompoundStructureLayer(zeroWidth, MaterialFunctionAssignment.Finish2, new ElementId(DummyLayerMaterialIds[2])), l7, 0, 0, false, true);

			if(w != null && GetLayerWidthForCurtainWallCallback != null)
			{
				// Each width is requested with the layer whose material matches the one used in
				// the rebuild below. For example, width1 comes from the Finish1 layer and becomes
				// that layer's width.
				double width1 = GetLayerWidthForCurtainWallCallback(w, l2Info);
				double width2 = GetLayerWidthForCurtainWallCallback(w, l1Info);
				double width3 = GetLayerWidthForCurtainWallCallback(w, l3Info);
				double width4 = GetLayerWidthForCurtainWallCallback(w, l4Info);
				double width5 = GetLayerWidthForCurtainWallCallback(w, l5Info);
				double width6 = GetLayerWidthForCurtainWallCallback(w, l6Info);
				double width7 = GetLayerWidthForCurtainWallCallback(w, l7Info);

				// Layers are stacked outward from the Substrate curve l4, each offset reaching its
				// own midpoint. With width4 0.2, width3 0.05, width1 0.1 and width2 0.02, l3 sits
				// at 0.125, l1 at 0.2 and l2 at 0.26 along the normal.
				l2 = l4.CreateTransformed(Transform.CreateTranslation(wallNormal * (width4 /2 + width3 +  width1 +  width2 /2)));
				l1 = l4.CreateTransformed(Transform.CreateTranslation(wallNormal * (width4 /2 + width3 +  width1 /2)));
				l3 = l4.CreateTransformed(Transform.CreateTranslation(wallNormal * (width4 /2 + width3 /2)));
				// The Insulation, Structure and final Finish2 layers stack the same way on the
				// opposite side of the normal.
				l5 = l4.CreateTransformed(Transform.CreateTranslation(wallNormal.Negate() * (width4 /2 +       width5 /2)));
				l6 = l4.CreateTransformed(Transform.CreateTranslation(wallNormal.Negate() * (width4 /2 + width5 + width6 /2)));
				l7 = l4.CreateTransformed(Transform.CreateTranslation(wallNormal.Negate() * (width4 /2 + width5 + width6 + width7 /2)));


				// Second pass: the same materials and flags rebuilt with the measured widths and
				// the shifted curves.
				l1Info = new CompoundStructureLayerInfo(new CompoundStructureLayer(width2, MaterialFunctionAssignment.Finish2, new ElementId(DummyLayerMaterialIds[4])), l2, 0, 0, false, true);
				l2Info = new CompoundStructureLayerInfo(new CompoundStructureLayer(width1, MaterialFunctionAssignment.Finish1, new ElementId(DummyLayerMaterialIds[3])), l1, 0, 0, false, true);
				l3Info = new CompoundStructureLayerInfo(new CompoundStructureLayer(zeroWidth, MaterialFunctionAssignment.Membrane, new ElementId(DummyLayerMaterialIds[6])), l3, 0, 0, false, true);
				l4Info = new CompoundStructureLayerInfo(new CompoundStructureLayer(width4, MaterialFunctionAssignment.Substrate, new ElementId(DummyLayerMaterialIds[0])), l4, 0, 0, false, true);
				l5Info = new CompoundStructureLayerInfo(new CompoundStructureLayer(width5, MaterialFunctionAssignment.Insulation, new ElementId(DummyLayerMaterialIds[5])), l5, 0, 0, false, true);
				l6Info = new CompoundStructureLayerInfo(new CompoundStructureLayer(width6, MaterialFunctionAssignment.Structure, new ElementId(DummyLayerMaterialIds[1])), l6, 0, 0, true, false);
				l7Info = new CompoundStructureLayerInfo(new CompoundStructureLayer(width7, MaterialFunctionAssignment.Finish2, new ElementId(DummyLayerMaterialIds[2])), l7, 0, 0, false, true);

			}

			// Indices are assigned after any rebuild so that they land on the objects actually
			// returned. They match list positions 0 to 6.
			l1Info.LayerIndex = 0;
			l2Info.LayerIndex = 1;
			l3Info.LayerIndex = 2;
			l4Info.LayerIndex = 3;
			l5Info.LayerIndex = 4;
			l6Info.LayerIndex = 5;
			l7Info.LayerIndex = 6;

			ret.Add(l1Info);
			ret.Add(l2Info);
			ret.Add(l3Info);
			ret.Add(l4Info);
			ret.Add(l5Info);
			ret.Add(l6Info);
			ret.Add(l7Info);

			return ret;
		}

	    /// <summary>
	    /// The factory picks these by position, so reordering the list changes which material each
	    /// placeholder layer gets.
	    /// </summary>
	    public static List<int> DummyLayerMaterialIds = new List<int>(new int[]{-99887755,
		    -99887766,
		    -99887777,
		    -99887788,
		    -99887799,
		    -99887700,
		    -99887711});

		public static bool IsDummyCurtainWallLayerMaterialId(ElementId id)
		{
			if (id != null)
			{
				// Any id not in the placeholder list, including a null id, returns false.
				return DummyLayerMaterialIds.Contains(id.IntegerValue);
			}

			return false;
		}
		
		public Curve GetExteriorCurve(XYZ wallOrientation)
		{
			if(_centerCurve  != null && wallOrientation != null && Layer != null)
			{
				// Only a Line center curve is handled by the cast. The exterior edge lies half the
				// layer width along wallOrientation, so a width of 0.3 moves it 0.15.
				return LineUtils.MoveLine(_centerCurve as Line, wallOrientation * Layer.Width / 2) as Curve;
			}
			
			return null;
		}
		
		public Curve GetInteriorCurve(XYZ wallOrientation)
		{
			if(_centerCurve  != null && wallOrientation != null && Layer != null)
			{
				// Mirror of GetExteriorCurve: the same half-width shift against wallOrientation.
				return LineUtils.MoveLine(_centerCurve as Line, wallOrientation.Negate() * Layer.Width / 2) as Curve;
			}
			
			return null;
		}
	}
}
