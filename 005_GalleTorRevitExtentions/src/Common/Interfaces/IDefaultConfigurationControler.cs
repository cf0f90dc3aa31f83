/*
 * Default-configuration contract: set the defaults, raise an external event, and add defaults to a
 * table passed by reference.
 */
using System;
using System.Data;

namespace GalleTor.Revit.Extentions.Common.Interfaces
{
    public interface IDefaultConfigurationControler
    {
        void SetDefault();
        event EventHandler ExternalEventHandler;
        void AddDefaultConfigurations(ref DataTable dt);
    }
}
