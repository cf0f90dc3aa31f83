// Stand-in for the Revit API (Autodesk.Revit.ApplicationServices.Application): opens model files of
// the stand-in's format and keeps the shared-parameter file setting.
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.ApplicationServices
{
    public class Application
    {
        internal readonly List<Document> documents = new List<Document>();

        public Autodesk.Revit.Creation.Application Create { get; } = new Autodesk.Revit.Creation.Application();
        public string VersionNumber => "2020";
        public string VersionName => "Autodesk Revit 2020";
        public ProductType Product => ProductType.Revit;
        public string Username { get; set; } = System.Environment.UserName;
        public string SharedParametersFilename { get; set; } = "";
        public double ShortCurveTolerance => 0.00256;
        public double VertexTolerance => 0.0005233;

        public Document OpenDocumentFile(string fileName) =>
            ModelXml.Read(fileName, this, Path.GetFileNameWithoutExtension(fileName));

        /// <summary>A new family document from a family template; it has no file until saved.</summary>
        public Document NewFamilyDocument(string templateFileName)
        {
            var doc = ModelXml.Read(templateFileName, this, "Family1");
            if (!doc.IsFamilyDocument)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The file is not a family template.");
            doc.PathName = "";
            return doc;
        }

        public DefinitionFile OpenSharedParameterFile() => DefinitionFile.Open(SharedParametersFilename);
    }

    /// <summary>The stand-in runs as the full Revit product.</summary>
    public enum ProductType { Unknown, Revit, MEP, Architecture, Structure, LT }
}
