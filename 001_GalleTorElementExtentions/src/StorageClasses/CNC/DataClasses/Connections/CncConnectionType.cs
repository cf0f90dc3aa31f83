namespace GalleTor.ElementExtentions.StorageClasses.CNC.DataClasses.Connections
{
    /// <summary>
    /// The kind of a joint between two truss members, the same for both of them. The name reads
    /// FIRST_SECOND: FIRST is the stud and where the joint lies on it (BE its bottom end, TE its
    /// top end, M its middle); SECOND is the other member, P plate or S stud, and where the joint
    /// lies on it (E an end, SE its start end, EE its end end, M its middle), followed by the cut
    /// the plate side takes: L lip cut, when the stud reaches from the joint below the other
    /// member's line, N notch, when it reaches above. CncConnectionUtils.GetConnectionType tells
    /// them apart.
    /// </summary>
    public enum CncConnectionType
    {
        INVALID,
        // Two plates end to end at an angle (heel, apex).
        PE_PE,
        // Two plates or two studs end to end on one line.
        EEPP,
        EESS,
        // The stud's bottom or top end at the plate's end.
        SBE_PEL,
        SBE_PEN,
        STE_PEL,
        STE_PEN,
        // The stud's bottom or top end on the plate's middle.
        SBE_PML,
        SBE_PMN,
        STE_PML,
        STE_PMN,
        // The stud's middle at the plate's start end or end end.
        SM_PSEL,
        SM_PSEN,
        SM_PEEL,
        SM_PEEN,
        // The stud and the plate cross, middle to middle.
        SM_PML,
        SM_PMN,
        // The stud's middle at another stud's start end or end end.
        SM_SSEL,
        SM_SSEN,
        SM_SEEL,
        SM_SEEN,
        // Two studs cross, middle to middle.
        SM_SML,
        SM_SMN
    }
}
