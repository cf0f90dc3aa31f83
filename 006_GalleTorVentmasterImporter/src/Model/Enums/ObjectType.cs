namespace GalleTor.VentmasterImporter.Model.Enums
{
    /// <summary>
    /// The kind of one object of a Ventmaster AHU file; the names are the file's texts.
    /// </summary>
    public enum ObjectType
    {
        AHU,
        AhuSection,
        AirConnection,
        PipeConnection
    }

    /// <summary>
    /// Flow direction of a pipe connection as the file writes it.
    /// </summary>
    public enum FlowDirection
    {
        In,
        Out,
        Drain
    }

    /// <summary>
    /// The air system of an air connection; a text the file does not name stays unknown.
    /// </summary>
    public enum AirConnectionType
    {
        unknown = 0,
        Supply,
        Extract,
        Outdoor,
        Exhaust
    }
}
