namespace GalleTor.Global
{
    /// <summary>Why a form closed, beside its DialogResult: the caller acts on it and may show the form again.</summary>
    public enum FormExitCodes
    {
        SetConfiguration = 1,
        UserAdjustsElementSelection = 2
    }
}
