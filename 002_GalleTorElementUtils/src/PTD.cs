using System.Xml.Serialization;
using Autodesk.Revit.DB;
namespace GalleTor.ElementUtils
{
  /// <summary>
  /// One map entry. Both properties are written as XML attributes, and the parameterless
  /// constructor is there for XmlSerializer.
  /// </summary>
  public class PTD  // ParameterTypeDescription
  {
    #region Properties
    /// <summary>
    /// Description
    /// </summary>
    [XmlAttribute]
    public string Desc
    {
      get;
      set;
    }
    /// <summary>
    /// Type of parameter <see cref="ParameterType"/>
    /// </summary>
    [XmlAttribute]
    public ParameterType PT
    {
      // Serialized by enum name, so renaming a ParameterType member breaks files that were saved
      // earlier.
      get;
      set;
    }
    #endregion

    #region Constructors
    /// <summary>
    /// Creates an instance of <see cref="PTD"/>.
    /// </summary>
    public PTD()
    {
    }
    /// <summary>
    /// Creates an instance of <see cref="PTD"/>.
    /// </summary>
    /// <param name="description">Information</param>
    /// <param name="parameterType">Type of parameter <see cref="ParameterType"/></param>
    public PTD(string description, ParameterType parameterType)
    {
      Desc = description;
      PT = parameterType;
    }
    #endregion
  }
}
