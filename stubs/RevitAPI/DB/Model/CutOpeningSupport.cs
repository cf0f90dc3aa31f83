// Stand-in for the Revit API (FaceWall, RuledFace) as the cut openings test for them: the plain kernel makes neither
// walls by face nor ruled faces, so no element or face of a model is one of these.
namespace Autodesk.Revit.DB
{
    public class FaceWall : HostObject { }

    public abstract class RuledFace : Face { }
}
