namespace GalleTor.ElementExtentions.StorageClasses.CNC.DataClasses
{
    /// <summary>
    /// A machining operation of the roll-forming machine on one member at one joint.
    /// </summary>
    public enum CncCommand
    {
        NONE,
        // Screw hole pressed at the joint; every recognised joint gets one.
        Dimple,
        // The end of the member is pressed narrower so that it slides into the other member.
        Swage,
        // Cut through the flange so that the other member passes.
        Notch,
        // Cut of the lip only.
        Lip_Cut,
        // End cut of a truss member that stops at the joint.
        End_Truss
    }
}
