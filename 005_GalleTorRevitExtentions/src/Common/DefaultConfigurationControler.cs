/*
 * Supplies default configurations from a library folder. SetDefault copies a fixed Default.xml
 * from that folder over the application's stored configuration and then notifies listeners.
 * AddDefaultConfigurations lists the folder's files as rows of a table. Both build the source
 * folder from the controller's library location and the folder name given to the constructor.
 */
namespace GalleTor.Revit.Extentions.Common
{
    using System;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using SelvaRa;
    using GalleTor.DebugUtilities;
    using GalleTor.Revit.Extentions.Common.Interfaces;
    using GalleTor.Revit.Extentions.Utilities;
    using GalleTor.Utilities;

    public class DefaultConfigurationControler : IDefaultConfigurationControler
    {
        private readonly string _folder;
        private readonly IMulticonfigurationController _multiconfigurationController;

        /// <summary>
        /// Explicit interface event backed by the private _externalEventHandler, so subscribers
        /// reach it only through IDefaultConfigurationControler.
        /// </summary>
        event EventHandler IDefaultConfigurationControler.ExternalEventHandler
        {
            add { _externalEventHandler += value; }
            remove { _externalEventHandler -= value; }
        }

        private event EventHandler _externalEventHandler;

        public DefaultConfigurationControler(IMulticonfigurationController elementInfoControler, string folder)
        {
            _multiconfigurationController = elementInfoControler;
            _folder = folder;
        }

        public void SetDefault()
        {
            var sourceDirectory = Path.Combine(_multiconfigurationController.GetLibraryLocation(), _folder);
            var sourceFile = Path.Combine(sourceDirectory, "Default.xml");
            // The target is the app-data file named after the controller's serialization name plus
            // ".xml", so the copy replaces whatever configuration is stored there.
            var destFile = ApplicationData.GetFilePath(_multiconfigurationController.GetSerializationName() + ".xml");
            InputOutputUtilities.CopyFile(sourceFile, destFile);
            // Listeners are raised only after a 400 ms pause following the copy, and they receive
            // null event arguments.
            Thread.Sleep(400);
            _externalEventHandler?.Invoke(this, null);
        }


        public void AddDefaultConfigurations(ref DataTable dt)
        {
            try
            {
                var sourceDirectory = Path.Combine(_multiconfigurationController.GetLibraryLocation(), _folder);

                var files = Directory.GetFiles(sourceDirectory);

                // Each row gets the file name without extension, its text before the first
                // underscore, then null and true. For example, "Walls_Metric.xml" gives
                // ("Walls_Metric", "Walls", null, true), and "Default.xml" gives ("Default",
                // "Default", null, true). The table needs at least four columns in that order.
                var fileCollection = files.Select(item => new {item, fn = Path.GetFileNameWithoutExtension(item)})
                    .Select(a => new
                    {
                        a, sa = a.fn.Split('_')
                    }).Select(@t => new
                    {
                        @t, item = @t.sa.Length > 0 ? @t.sa[0] : ""
                    }).Select(@t => new
                    {
                        FullName = @t.@t.a.fn,
                        fn = @t.item
                    });

                foreach (var f in fileCollection)
                {
                    dt.Rows.Add(f.FullName, f.fn, null, true);
                }
            }
            catch (Exception ex)
            {
                // A missing folder, or a row that does not fit the table, is logged here. Rows
                // added before the failure stay in the table.
                DebugUtils.WriteLine(" AddDefaultConfigurations(ref DataTable dt)  ", ex);
            }
        }
    }
}
