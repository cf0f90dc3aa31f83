/*
 * Holds placement data for one Revit element: its id, insertion point, host element, facing and
 * hand orientation vectors, and a rotation value. A short or a full constructor fills them, and
 * every value can later be read or replaced through a property.
 */
using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.Forms
{
    public class SelectedElementsInfo
    {
        #region ___________________________________________ Variables

        private ElementId _id;

        private XYZ _insertionPoint;

        /// <summary>
        /// Stored as given; neither constructor checks for null.
        /// </summary>
        private Element _host;

        private XYZ _facingOrientation;

        private XYZ _handOrientation;

        /// <summary>
        /// Stays 0 when the three-argument constructor is used.
        /// </summary>
        private double _rotation;

        #endregion ___________________________________________ EndVariables

        #region ___________________________________________ Properties

        public XYZ HandOrientation
        {
            get { return _handOrientation; }
            set { _handOrientation = value; }
        }

        public XYZ FacingOrientation
        {
            get { return _facingOrientation; }
            set { _facingOrientation = value; }
        }

        public double Rotation
        {
            get { return _rotation; }
            set { _rotation = value; }
        }

        public Element Host
        {
            get { return _host; }
            set { _host = value; }
        }

        #endregion ___________________________________________ EndProperties

        #region ___________________________________________ Constructor

        /// <summary>
        /// Leaves facing and hand orientation null and rotation 0, so callers must set or
        /// null-check those properties before reading them.
        /// </summary>
        public SelectedElementsInfo(ElementId id, XYZ insertionPoint, Element host)
        {
            _id = id;
            _insertionPoint = insertionPoint;
            _host = host;
        }

        /// <summary>
        /// Takes facing, then rotation, then hand orientation; swapping the two XYZ arguments still
        /// compiles but stores each vector in the other field.
        /// </summary>
        public SelectedElementsInfo(ElementId id, XYZ insertionPoint, Element host,  XYZ facing,  double rotation,  XYZ handOrientation)
        {
            _id = id;
            _insertionPoint = insertionPoint;
            _host = host;
            _facingOrientation = facing;
            _rotation = rotation;
            _handOrientation = handOrientation;
        }

        #endregion ___________________________________________ EndConstructor

        #region ___________________________________________ Methodes

        /// <summary>
        /// Has a setter like every other property, so this can be replaced after construction.
        /// </summary>
        public XYZ InsertionPoint
        {
            get { return _insertionPoint; }
            set { _insertionPoint = value; }
        }

        public ElementId Id
        {
            get { return _id; }
            set { _id = value; }
        }

        #endregion
    }
}
