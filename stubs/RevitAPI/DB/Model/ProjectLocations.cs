// Stand-in for the Revit API (ProjectLocation, ProjectPosition, Document.ActiveProjectLocation): where the project
// lies in the shared coordinates. A point p of the project is at (EastWest, NorthSouth, Elevation) + R(Angle) p in
// the shared coordinates, R the turn about Z by Angle (from project north to true north). A model without a
// <Element class="ProjectLocation" eastWest=".." northSouth=".." elevation=".." angle=".."/> lies at the origin.
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    public class ProjectPosition
    {
        public ProjectPosition(double eastWest, double northSouth, double elevation, double angle)
        {
            EastWest = eastWest; NorthSouth = northSouth; Elevation = elevation; Angle = angle;
        }

        public double EastWest { get; set; }
        public double NorthSouth { get; set; }
        public double Elevation { get; set; }
        public double Angle { get; set; }
    }

    public class ProjectLocation : Instance
    {
        double eastWest, northSouth, elevation, angle;

        // The shared coordinates of the point, with the location's angle.
        public ProjectPosition GetProjectPosition(XYZ point)
        {
            var shared = GetTransform().OfPoint(point);
            return new ProjectPosition(shared.X, shared.Y, shared.Z, angle);
        }

        public override Transform GetTransform()
        {
            var t = Transform.CreateRotation(XYZ.BasisZ, angle);
            t.Origin = new XYZ(eastWest, northSouth, elevation);
            return t;
        }

        internal override void Save(XElement x)
        {
            base.Save(x);
            var c = CultureInfo.InvariantCulture;
            x.SetAttributeValue("eastWest", eastWest.ToString("R", c));
            x.SetAttributeValue("northSouth", northSouth.ToString("R", c));
            x.SetAttributeValue("elevation", elevation.ToString("R", c));
            x.SetAttributeValue("angle", angle.ToString("R", c));
        }

        internal override void Load(XElement x)
        {
            base.Load(x);
            eastWest = (double?)x.Attribute("eastWest") ?? 0;
            northSouth = (double?)x.Attribute("northSouth") ?? 0;
            elevation = (double?)x.Attribute("elevation") ?? 0;
            angle = (double?)x.Attribute("angle") ?? 0;
        }
    }

    public partial class Document
    {
        public ProjectLocation ActiveProjectLocation =>
            elements.Values.OfType<ProjectLocation>().FirstOrDefault() ?? new ProjectLocation { Document = this };
    }
}
