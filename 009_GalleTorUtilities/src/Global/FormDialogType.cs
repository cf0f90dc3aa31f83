namespace GalleTor.Global
{
    /// <summary>
    /// How the form that works on the model is shown: modal (inside the command's call) or modeless (its
    /// model changes go through its own transactions).
    /// </summary>
    public enum FormDialogType
    {
        Modal,
        ModelessType
    }
}
