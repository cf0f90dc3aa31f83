using GalleTor.VentmasterImporter.Model;
using GalleTor.VentmasterImporter.Model.Enums;
using GalleTor.VentmasterImporter.Service.DialogService;
using GalleTor.VentmasterImporter.Service.MapperService;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Serialization;

namespace GalleTor.VentmasterImporter.Service.DataService
{
    /// <summary>
    /// Singleton built once in the static constructor; callers reach it through Service since the
    /// constructor is private.
    /// </summary>
    public class VentmasterFileDataService : IVentmasterDataService
    {
        #region Private Constructors

        private VentmasterFileDataService(IAhuMapperService mapper, IFileDialogService fileDialogService)
        {
            _mapper = mapper;
            _fileDialogService = fileDialogService;
        }

        #endregion Private Constructors

        #region Private Fields

        private IAhuMapperService _mapper;
        private IFileDialogService _fileDialogService;

        #endregion Private Fields

        #region Private Static Fields

        private static VentmasterFileDataService _service;

        #endregion Private Static Fields

        #region Private Methods

        /// <summary>
        /// The unit parameter is not used; the DXF is always imported in millimetres, in black and
        /// white.
        /// </summary>
        private ElementId LinkDxfFile(string filePath, ImportUnit unit, Document doc)
        {
            DWGImportOptions options = new DWGImportOptions
            {
                Unit = ImportUnit.Millimeter,
                ColorMode = ImportColorMode.BlackAndWhite
            };
            ElementId elementId = null;
            View3D view3d = GetThreeDView(doc);

            // A Revit transaction must be open on doc for Link to succeed; any exception
            // propagates to LoadAhuDxf, which turns it into null.
            doc.Link(filePath, options, view3d, out elementId);
            return elementId;
        }

        /// <summary>
        /// Takes the first 3D view the collector yields, which may be a template or any user view;
        /// null when the model has none.
        /// </summary>
        private View3D GetThreeDView(Document doc)
        {
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            return collector.OfCategory(BuiltInCategory.OST_Views).OfClass(typeof(View3D)).FirstOrDefault() as View3D;
        }

        private void RemoveFile(string path)
        {
            if (File.Exists(path))
            {
                try
                {
                    File.Delete(path);
                }
                catch { }
            }
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Each .xml entry becomes one AhuData whose DXF is assumed to lie beside it under the same base name.
        /// Any failure to open or deserialize returns null for the whole archive rather than a
        /// partial list. The extension comparison is case-sensitive, so ".XML" entries are skipped.
        /// </summary>
        public List<AirHandlingUnit> GetData(string filePath)
        {
            List<AirHandlingUnit> ahus = new List<AirHandlingUnit>();
            List<AhuData> data = new List<AhuData>();
            XmlSerializer reader = new XmlSerializer(typeof(AhuData));

            try
            {
                using (ZipArchive archive = ZipFile.OpenRead(filePath))
                {
                    var entries = archive.Entries.Where(e => Path.GetExtension(e.FullName) == ".xml");
                    foreach (var entry in entries)
                    {
                        AhuData aHU = (AhuData)reader.Deserialize(entry.Open());
                        aHU.DxfName = Path.ChangeExtension(entry.FullName, ".dxf");
                        data.Add(aHU);
                    }
                }
            }
            catch
            {
                return null;
            }

            // Mapping runs after the archive is closed, so mapper exceptions are not caught here
            // and propagate to the caller.
            data.ForEach(r =>
            {
                ahus.Add(_mapper.MapToAhu(r));
                ahus.Last().VentmasterFilePath = filePath;
            });
            return ahus;
        }

        /// <summary>
        /// Extracts the named DXF into a new folder under the temp folder, links it, then deletes
        /// the extracted copy and the folder in all cases. Returns null when the entry is missing,
        /// escapes the folder, or linking fails.
        /// </summary>
        public ElementId LoadAhuDxf(string filePath, string dxfName, ImportUnit unit, Document doc)
        {
            string zipPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string finalDxfPath = null;
            ElementId ahuTempId = null;
            try
            {
                using (ZipArchive archive = ZipFile.OpenRead(filePath))
                {
                    // First throws when no entry has exactly this full name, which the catch turns
                    // into a null result.
                    ZipArchiveEntry entry = archive.Entries.First(e => e.FullName == dxfName);
                    string basePath = Path.GetFullPath(zipPath + "\\");
                    // Resolving the full path collapses ".." segments so the prefix check below
                    // catches entries that would extract outside that folder.
                    string targetPath = Path.GetFullPath(zipPath + "\\" + entry.FullName);
                    if (!targetPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                    {
                        throw new IOException("The archive entry is outside of the target folder.");
                    }
                    finalDxfPath = targetPath;
                    // The folder is new, so no file of the user's is overwritten or deleted in
                    // finally.
                    Directory.CreateDirectory(Path.GetDirectoryName(finalDxfPath));
                    entry.ExtractToFile(finalDxfPath, true);
                }

                ahuTempId = LinkDxfFile(finalDxfPath, unit, doc);
            }
            catch
            {
                ahuTempId = null;
            }
            finally
            {
                // Runs even when extraction never happened; finalDxfPath is then null and
                // File.Exists returns false, so nothing is removed.
                RemoveFile(finalDxfPath);
                try { Directory.Delete(zipPath, true); } catch { }
            }

            return ahuTempId;
        }

        #endregion Public Methods

        #region Static Constructor

        static VentmasterFileDataService()
        {
            _service = new VentmasterFileDataService(AhuMapperService.Service, VentmasterFileDialogService.Service);
        }

        #endregion Static Constructor

        #region Public Properties

        public static VentmasterFileDataService Service
        {
            get { return _service; }
        }

        #endregion Public Properties
    }
}
