/*
 * Contract exposing a serializable string-to-object dictionary of settings.
 */
using System;

namespace GalleTor.Revit.Extentions.Common.FormSettings
{
    public interface ISettingsProvider
    {
        SerializableDictionary<String, Object> Settings { get; set; }
    }
}
