/*
 * Tests for DocumentContainer and for the grouping-file helpers. DocumentContainer lists the host
 * document with its linked documents, either one entry per linked document or one per link
 * instance, tells linked elements apart, and wraps a transaction with nested sub-transactions. The
 * grouping tests save chosen fields under a unique name and then write a configuration name and
 * UID into that file and into a separate one, reading each back.
 */
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using GalleTor.ElementExtentions;
using GalleTor.Revit.Extentions;
using GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance;
using GalleTor.Revit.Extentions.Utilities;
using Xunit;
using ElementFilter = GalleTor.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance.ElementFilter;

namespace GalleTor.Tests.Extentions
{
    public class GridModelTests
    {
        [Fact]
        public void DocumentHolderListsTheLinksAndKeepsOneTransactionAtATime()
        {
            using (var host = new TestHost(TestHost.Data("grid.xml")))
            {
                // The default form groups the instances of a link into one entry per linked
                // document.
                var holder = new DocumentContainer(host.UiApp);
                Assert.Equal("Office Block", holder.ProjectInformationName);
                // The link pasted twice is one linked document, or one for each of its instances.
                Assert.Single(holder.LinkedDocumentsInfo);
                // With true, each link instance gets its own entry, the instances 40 and 41.
                var eachInstance = new DocumentContainer(host.UiApp, true);
                Assert.Equal(new[] { 40, 41 }, eachInstance.LinkedDocumentsInfo.Select(d => d.instance.Id.IntegerValue));
                // The host comes first with no instance, then each instance under its link's
                // title.
                Assert.Equal(new[] { null, "uvalue-link", "uvalue-link" }, eachInstance.AllDocumentsInfo.Select(d => d.instance == null ? null : d.documentTitle));
                Assert.Same(host.Document, eachInstance.AllDocuments[0]);
                // A wall read from the second instance's document counts as linked.
                Element linkedWall = eachInstance.LinkedDocumentsInfo[1].document.GetElement(new ElementId(11));
                Assert.True(eachInstance.IsElementLinked(linkedWall));
                // GetLinkedDocument picks the entry holding the element; this one's instance sits
                // with its origin at Y 30.
                Assert.Equal(30, DocumentInfo.GetLinkedDocument(eachInstance.LinkedDocumentsInfo, linkedWall).instance.GetTransform().Origin.Y);

                // A rolled back sub-transaction undoes only its own change; after the commit a rollback finds
                // nothing open and changes nothing.
                Parameter Mark() => host.Document.GetElement(new ElementId(12)).get_Parameter(BuiltInParameter.ALL_MODEL_MARK);
                Assert.False(holder.IsElementLinked(host.Document.GetElement(new ElementId(12))));
                holder.StartTransaction("Mark");
                Mark().Set("W2");
                holder.StartSubTransaction();
                Mark().Set("W3");
                // Ended with true, the sub-transaction undoes W3 and leaves W2.
                holder.CommitSubTransaction(true);
                // The outer transaction is committed with W2 in it.
                holder.CommitTransaction(false, false);
                // The same calls again, now with nothing open.
                holder.CommitSubTransaction(true);
                holder.CommitTransaction(true, true);
                Assert.Equal("W2", Mark().AsString());
                // No transaction is left open afterwards.
                Assert.False(host.Document.IsModifiable);
            }
        }

        [Fact]
        public void ConfigurationNameAndUidAreWrittenIntoTheGroupingFile()
        {
            // A unique name, so the test can't meet an existing grouping file.
            string name = "_GridModelTests_" + System.Guid.NewGuid().ToString("N");
            var filter = new ElementFilter { SerializationName = name };
            // Nothing has been saved under the new name yet, so the result is null.
            Assert.Null(filter.DeserializeSelected());
            filter.SerializeSelected(new ElementFilterSelected { Fields = { "Level", "Type" } });
            // The path of the file just written for that name, which the static setters below work
            // on.
            string file = ApplicationData.GetFileName(name, false);
            try
            {
                // Name and UID join the chosen fields in the file; a missing file is made with them.
                ElementFilterSelected.SetConfigurationName(file, "Doors by level");
                ElementFilterSelected.SetConfigurationUID(file, "uid-1");
                ElementFilterSelected saved = filter.DeserializeSelected();
                Assert.Equal(new[] { "Level", "Type" }, saved.Fields);
                Assert.Equal("Doors by level", saved.ConfigurationName);
                Assert.Equal("uid-1", ElementFilterSelected.DeserializeXml(file).UID);

                // A file in the temp folder that doesn't exist yet.
                string other = Path.Combine(TestHost.TempFolder(), "sg_other.xml");
                ElementFilterSelected.SetConfigurationUID(other, "uid-2");
                Assert.Equal("uid-2", ElementFilterSelected.DeserializeXml(other).UID);
                // The file made for the UID alone holds no fields.
                Assert.Empty(ElementFilterSelected.DeserializeXml(other).Fields);
            }
            finally
            {
                // Only the named file is deleted here; the other one stays in the temp folder.
                File.Delete(file);
            }
        }
    }
}
