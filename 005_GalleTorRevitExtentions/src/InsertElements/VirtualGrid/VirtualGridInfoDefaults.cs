/*
 * Holds default settings for placing elements on a virtual grid (X and Y spacing, a rounding step
 * for distances, throw, minimum wall distance, diffuser elevation and maximum counts) and keeps
 * two separate sets as XML files, one for space placement and one for wall-based placement.
 * Reading tries the stored file first and, when that yields nothing, builds defaults chosen by the
 * document's display unit system. Writing serializes a given set to the matching file. The Get and
 * Set methods for each set share one file name field, so changing a name redirects both reading
 * and writing.
 */
using Autodesk.Revit.DB;

namespace GalleTor.Revit.Extentions.InsertElements.VirtualGrid
{
    public class VirtualGridInfoDefaults
    {
        private double _throw;
        private double _min_Distance_From_Wall;

        /// <summary>
        /// A call with no arguments binds here rather than to the optional-parameter constructor,
        /// so the instance keeps only the field initializer values.
        /// </summary>
        public VirtualGridInfoDefaults() { }

        /// <summary>
        /// With a null document, or a unit system that is neither metric nor imperial, nothing is
        /// assigned and the initializers stay: Distance_X 10, Distance_Y 10, rounding
        /// 0.1666666666666, elevation 9, Throw and wall distance 0, whatever wallBased is.
        /// </summary>
        public VirtualGridInfoDefaults(Document doc=null, bool wallBased = false)
        {
            if (doc != null)
            {
                if (doc.DisplayUnitSystem == DisplayUnit.METRIC)
                {
                    // In both unit branches the wall-based set uses tighter X and Y spacing and an
                    // elevation of zero, while the rounding step matches the space set.
                    if (!wallBased)
                    {
                        Throw = 0;
                        Distance_X = 13.123359580039999;
                        Distance_Y = 9.84251968503;
                        Distances_Round_To = 0.1640419947505;
                        Min_Distance_From_Wall = 0;
                        Diffuser_Elevation = 8.202099737525;
                    }
                    else
                    {
                        Throw = 0;
                        Distance_X = 3.2808398950099997;
                        Distance_Y = 3.2808398950099997;
                        Distances_Round_To = 0.1640419947505;
                        Min_Distance_From_Wall = 0;
                        Diffuser_Elevation = 0;
                    }
                }
                else if (doc.DisplayUnitSystem == DisplayUnit.IMPERIAL)
                {
                    if (!wallBased)
                    {
                        Throw = 0;
                        Distance_X = 10;
                        Distance_Y = 10;
                        Distances_Round_To = 0.1666666666666;
                        Min_Distance_From_Wall = 0;
                        Diffuser_Elevation = 9;
                    }
                    else
                    {
                        Throw = 0;
                        Distance_X = 3;
                        Distance_Y = 3;
                        Distances_Round_To = 0.1666666666666;
                        Min_Distance_From_Wall = 0;
                        Diffuser_Elevation = 0;
                    }
                }

            }


        }

        public double Throw
        {
            get { return _throw; }
            set { _throw = value; }
        }
        private double _distance_X = 10;
        public double Distance_X
        {
            get { return _distance_X; }
            set { _distance_X = value; }

        }
        private double _distance_Y = 10;
        public double Distance_Y
        {
            get { return _distance_Y; }
            set { _distance_Y = value; }
        }
        private double _distances_Round_To = 0.1666666666666;
        public double Distances_Round_To
        {
            get { return _distances_Round_To; }
            set { _distances_Round_To = value; }
        }
        public double Min_Distance_From_Wall
        {
            get { return _min_Distance_From_Wall; }
            set { _min_Distance_From_Wall = value; }
        }
        private double _diffuser_Elevation = 9;
        public double Diffuser_Elevation
        {
            get { return _diffuser_Elevation; }
            set { _diffuser_Elevation = value; }
        }

        /// <summary>
        /// Both maximum counts start from the shared global limit as read when the instance is
        /// created, and each can then be changed on its own.
        /// </summary>
        private int _maximumCountX = GlobalParametersVG.VirtualGridMaxXYCount;
        private int _maximumCountY = GlobalParametersVG.VirtualGridMaxXYCount;



        public int MaximumCountX
        {
            get { return _maximumCountX; }
            set { _maximumCountX = value; }
        }

        public int MaximumCountY
        {
            get { return _maximumCountY; }
            set { _maximumCountY = value; }
        }


        public static string spaceXmlFileName = "VirtualGridDefaults.xml";
        public static string wallXmlFileName = "VirtualGridDefaultsWall.xml";
        /// <summary>
        /// Any exception while reading is caught and discarded, and a result that is not this type
        /// becomes null through the as cast. In either case a constructor-built set is returned, so
        /// the caller never receives null.
        /// </summary>
        public static VirtualGridInfoDefaults GetVirtualGridDefaultsSpace(Document doc=null)
        {
            VirtualGridInfoDefaults r = null;
            try
            {
                r = GalleTor.Revit.Extentions.Utilities.ApplicationData.DeserializeXml(typeof(VirtualGridInfoDefaults), spaceXmlFileName) as VirtualGridInfoDefaults;
            }
            catch
            {
            }
            if (r != null)
            {
                return r;
            }
            return new VirtualGridInfoDefaults(doc);
        }
        /// <summary>
        /// Follows the same flow as the space reader but uses the wall file and passes true, so the
        /// fallback takes the wall-based values. With a null document that fallback still holds the
        /// initializer values.
        /// </summary>
        public static VirtualGridInfoDefaults GetVirtualGridDefaultsWall(Document doc =null )
        {
            VirtualGridInfoDefaults r = null;
            try
            {
                r = GalleTor.Revit.Extentions.Utilities.ApplicationData.DeserializeXml(typeof(VirtualGridInfoDefaults), wallXmlFileName) as VirtualGridInfoDefaults;
            }
            catch
            {
            }
            if (r != null)
            {
                return r;
            }
            return new VirtualGridInfoDefaults(doc, true);
        }


        /// <summary>
        /// A null argument is ignored, and any exception from writing is caught and discarded, so
        /// the caller gets no sign of whether the file was written.
        /// </summary>
        public static void SetVirtualGridDefaultsSpace(VirtualGridInfoDefaults defaultSetings)
        {
            if (defaultSetings != null)
            {
                try
                {
                    GalleTor.Revit.Extentions.Utilities.ApplicationData.SerializeXml(defaultSetings, spaceXmlFileName);
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Works like the space writer but targets the wall file, so a set saved here is what
        /// GetVirtualGridDefaultsWall returns on its next successful read.
        /// </summary>
        public static void SetVirtualGridDefaultsWall(VirtualGridInfoDefaults defaultSetings)
        {
            if (defaultSetings != null)
            {
                try
                {
                    GalleTor.Revit.Extentions.Utilities.ApplicationData.SerializeXml(defaultSetings, wallXmlFileName);
                }
                catch
                {
                }
            }
        }
    }
}
