/*
 * Holds wall-placement settings as plain get/set properties with no logic: a wall-based flag, a
 * host element and a reference plane. These match the same-named properties that
 * DiffuserInsertManager reads when rotating and placing wall-hosted instances.
 */
using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.InsertElements.VirtualGrid
{
    public class WallBasedInsertSubManager
    {
        private bool _wallBased;
        private Element _host;
        private ReferencePlane rPlane;
        #region Properties
        public bool WallBased
        {
            get
            {
                return _wallBased;
            }
            set
            {
                _wallBased = value;
            }
        }
        public Element Host
        {
            get
            {
                return _host;
            }
            set
            {
                _host = value;
            }
        }
        public ReferencePlane RPlane
        {
            get
            {
                return rPlane;
            }
            set
            {
                rPlane = value;
            }
        }
        #endregion
    }
}
