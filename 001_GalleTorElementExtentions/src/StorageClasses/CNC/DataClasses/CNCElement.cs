using GalleTor.ElementExtentions.StorageClasses.CNC.DataClasses.Connections;
using GalleTor.Geometry;
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace GalleTor.ElementExtentions.StorageClasses.CNC.DataClasses
{
    /// <summary>
    /// One truss member, or one joint of a member: then ParentElement is the member the joint
    /// belongs to, InstanceElement the member met there and PointOfInstance the joint point.
    /// </summary>
    public class CNCElement
    {
        public Element ParentElement { get; private set; }
        public FamilyInstance InstanceElement { get; private set; }
        public CNCElementType MemberType { get; set; }
        public Curve CurveOfInstance { get; private set; }
        public XYZ PointOfInstance { get; private set; }
        public CncCommand Command { get; private set; }
        public string Label { get; private set; }

        /// <summary>
        /// The joints of this member, as GetIntersectingMembers returns them.
        /// </summary>
        public List<CNCElement> ConnectedElements { get; set; }

        public CncConnectionType TypeOfConnection { get; set; }

        /// <summary>
        /// Unit vector from the joint along the member met there, toward its far end.
        /// </summary>
        public XYZ VectorFromConnection { get; set; }
        public bool IsIntersectingEndWithOther { get; set; }
        public bool IsItersectingMidleWithMiddle { get; set; }
        public double Slope { get; set; }

        public CNCElement(Element parentElement, FamilyInstance instanceElement, CNCElementType memberType, Curve curveOfInstance, XYZ pointOfInstance, CncCommand command, string label)
        {
            ParentElement = parentElement;
            InstanceElement = instanceElement;
            MemberType = memberType;
            CurveOfInstance = curveOfInstance;
            PointOfInstance = pointOfInstance;
            Command = command;
            Label = label;
            ConnectedElements = new List<CNCElement>();
            TypeOfConnection = CncConnectionType.INVALID;
        }

        /// <summary>
        /// A member record for the instance: its own parent, its location curve and the middle of
        /// that curve. Null when the instance has no location curve.
        /// </summary>
        public static CNCElement Create(FamilyInstance instance)
        {
            try
            {
                Curve curve = LocationUtils.GetLocationCurveCurve(instance);
                if (null == curve)
                {
                    return null;
                }
                return new CNCElement(instance, instance, CNCElementType.PLATE, curve, CurveUtils.GetMiddlePointOfCurve(curve), CncCommand.NONE, "");
            }
            catch
            {
            }
            return null;
        }
    }
}
