#region
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Utilities = GalleTor.Utilities;
#endregion

namespace GalleTor.ElementUtils
{
  /// <summary>
  /// Maps each ParameterType to a display description. Entries in the map override the type catalog
  /// text.
  /// </summary>
  public class ParameterTypeDescriptionMap
  {
    #region Properties
    /// <summary>
    /// Mapping description
    /// </summary>
    public List<PTD> MapingInfo { get; set; }
    #endregion

    #region Constructors
    /// <summary>
    /// Creates an instance of <see cref="ParameterTypeDescriptionMap"/>.
    /// </summary>
    public ParameterTypeDescriptionMap()
    {
    }
    /// <summary>
    /// Creates an instance of <see cref="ParameterTypeDescriptionMap"/>.
    /// </summary>
    /// <param name="mapValues">Mapping description represent by list of <see cref="PTD"/></param>
    public ParameterTypeDescriptionMap(List<PTD> mapValues)
    {
      this.MapingInfo = mapValues;
    }
    #endregion

    #region Public methods
    /// <summary>
    /// Returns description for parameter type: <see cref="ParameterType"/>
    /// </summary>
    /// <param name="pT">Parameter type</param>
    /// <returns>The description set for <paramref name="pT"/> by the list of <see cref="PTD"/> when there is one,
    /// otherwise the type catalog description of <paramref name="pT"/></returns>
    public string GetDescription(ParameterType pT)
    {
      // The catalog description is the fallback when the map is null, empty, or lacks the type.
      string res = HelpUtilsForTypeCatalog.GetParameterTypeDescForTypeCatalog(pT);

      if (!Utilities.CollectionUtils.IsNullOrEmptyIList(MapingInfo))
      {
        // Find returns the first entry, so duplicate entries for a type are shadowed by the
        // earliest one.
        PTD findedMapping = MapingInfo.Find(x => x.PT == pT);

        if (findedMapping != null)
        {
          res = findedMapping.Desc;
        }
      }

      return res;
    }
    /// <summary>
    /// Creates ParameterTypeDescriptionMap with default mapping for each ParameterType based on the type catalog description
    /// </summary>
    /// <returns>The mapping for each <see cref="ParameterType"/> to its type catalog description</returns>
    public static ParameterTypeDescriptionMap CreateDefaultMap()
    {
      ParameterTypeDescriptionMap res = null;
      List<PTD> mapping = new List<PTD>();

      // Enum.GetValues can list several names that share a value. Such a value can therefore be
      // added more than once, and Find keeps the first.
      foreach (object o in System.Enum.GetValues(typeof(ParameterType)))
      {
        try
        {
          if (o != null)
          {
            ParameterType pT = (ParameterType)o;
            string description = HelpUtilsForTypeCatalog.GetParameterTypeDescForTypeCatalog(pT);

            // Types with a blank catalog description are left out, so they fall back to the
            // catalog text in GetDescription anyway.
            if (!string.IsNullOrWhiteSpace(description))
            {
              mapping.Add(new PTD(description, pT));
            }
          }
        }
        catch
        {

        }
      }


      // Returns null rather than an empty map when no type has a description.
      if (!Utilities.CollectionUtils.IsNullOrEmptyIList(mapping))
      {
        res = new ParameterTypeDescriptionMap(mapping);
      }


      return res;
    }
    #endregion
  }
}
