/*
 * Exercises the add-in's shared utilities, mostly on documents opened straight from test data
 * files without the test host's UI. The areas covered are transactions, XML serialization, stored
 * project-info rows, registry and default-configuration persistence, unit display of rule
 * parameters, category and family queries, selection filters, family hosting conversion and
 * combinations. Model gives each test its own document, and InTransaction wraps an action in a
 * single transaction that is committed or rolled back. The update-check tests stay off the
 * network: one routes a web prefix to a recorder that refuses every call, and the other answers
 * one request from a local HttpListener.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using GalleTor.Revit.Extentions.Common;
using GalleTor.Revit.Extentions.Common.ConfigurationFiles;
using GalleTor.Revit.Extentions.Common.Persistence;
using GalleTor.Revit.Extentions.Common.Serializations.RuleParameters;
using GalleTor.Revit.Extentions.ExplodeWall;
using GalleTor.Revit.Extentions.MEP.Common;
using GalleTor.Revit.Extentions.UValue.Utils;
using GalleTor.Revit.Extentions.Utilities;
using GalleTor.Revit.Extentions.VersionCheck;
using Microsoft.Win32;
using Xunit;
using FaceBased = GalleTor.Revit.Extentions.WallBasedToFaceBased.WallBasedToFaceBased;
using XmlSerializer = GalleTor.Utilities.SerializationUtils.Serializer;

namespace GalleTor.Tests.Extentions
{
    public class ExtentionsTests
    {
        /// <summary>
        /// Every call opens a new document from the data file, so tests never share model changes.
        /// </summary>
        static Document Model(string name) => new Autodesk.Revit.ApplicationServices.Application().OpenDocumentFile(TestHost.Data(name));

        /// <summary>
        /// The action runs while the transaction is open. With commit false, its changes are rolled
        /// back.
        /// </summary>
        static void InTransaction(Document doc, Action action, bool commit = true)
        {
            var t = TransactionUtilities.Start(doc, "test");
            action();
            if (commit) TransactionUtilities.Commit(t); else TransactionUtilities.RollBack(t);
        }

        [Fact]
        public void TransactionsCommitOrRollBackAndSettingsSerializeRoundTrip()
        {
            var doc = Model("elements.xml");
            var height = doc.GetElement(new ElementId(11)).LookupParameter("Unconnected Height");
            InTransaction(doc, () => height.Set(12.0));
            InTransaction(doc, () => height.Set(14.0), commit: false);
            // The committed 12 stays, and the rolled-back 14 is gone.
            Assert.Equal(12, doc.GetElement(new ElementId(11)).LookupParameter("Unconnected Height").AsDouble());
            // A second transaction can't start while one is open, and a null one is left alone.
            var open = TransactionUtilities.Start(doc, "open");
            // While another transaction is open, Start returns null rather than throwing.
            Assert.Null(TransactionUtilities.Start(doc, "second"));
            TransactionUtilities.Commit(open);
            Assert.Equal(TransactionStatus.Committed, TransactionUtilities.GetStatus(open));
            TransactionUtilities.Commit(null);
            // A null transaction reports Error as its status.
            Assert.Equal(TransactionStatus.Error, TransactionUtilities.GetStatus(null));

            // Written to a new folder and read back; the string form too, and unreadable text reads as null.
            var file = Path.Combine(TestHost.TempFolder(), "sub", "run.xml");
            var run = new GlobalErrorHandler.TestSerialization(new DateTime(2024, 5, 6, 7, 8, 9));
            Serializer.SerializeXml(run, file);
            Assert.Equal(run.RunTime, ((GlobalErrorHandler.TestSerialization)XmlSerializer.DeserializeXmlFromFile(run.GetType(), file)).RunTime);
            Assert.Equal(run.RunTime, ((GlobalErrorHandler.TestSerialization)XmlSerializer.DeserializeXml(Serializer.SerializeXml(run), run.GetType())).RunTime);
            Assert.Null(XmlSerializer.DeserializeXml("<broken", run.GetType()));

            // The trial write goes to the settings folder and is deleted; a recent serialization error is reported.
            Assert.False(GlobalErrorHandler.HaveGlobalErrors());
            Assert.False(File.Exists(ApplicationData.GetFileName("_TestSerialization", false)));
            // Marking a serialization error as recent makes HaveGlobalErrors report true.
            GlobalErrorHandler.SetLastSerializationError();
            Assert.True(GlobalErrorHandler.HaveGlobalErrors());
        }

        [Fact]
        public void ProjectInfoRowsAreStoredOnlyByACommittedTransaction()
        {
            var doc = Model("elements.xml");
            var guid = Guid.NewGuid();
            // Every Open reads the stored rows again under the same name and guid, so it sees only
            // what a committed transaction stored.
            ProjectInfoPersistence Open()
            {
                var p = new ProjectInfoPersistence();
                p.InitData(doc, "GalleTorRows", guid, "Data", "test rows");
                return p;
            }

            var store = Open();
            store.GetDataTableMain().Rows.Add("A", "1");
            store.GetDataTableMain().Rows.Add("B", "2");
            InTransaction(doc, () => store.Serialize());

            var again = Open();
            again.GetDataTableMain().Rows.Add("C", "3");
            InTransaction(doc, () => again.Serialize(), commit: false);
            // Row C was serialized in a rolled-back transaction, so it is not stored.
            Assert.Equal(new[] { "A=1", "B=2" }, Open().GetDataTableMain().Rows.Cast<DataRow>().Select(r => r["Code"] + "=" + r["Value"]));

            // Rows of deleted elements are dropped from the stored data.
            var refresh = Open();
            // The list names the codes to drop: A's row is removed, and Z, which has no row,
            // changes nothing.
            InTransaction(doc, () => refresh.RefreshSerialization(new List<string> { "A", "Z" }));
            Assert.Equal(new[] { "B" }, Open().GetDataTableMain().Rows.Cast<DataRow>().Select(r => (string)r["Code"]));
        }

        [Fact]
        public void RegistryValueSetTwiceReadsTheSecondAndTheDefaultConfigurationRoundTrips()
        {
            var name = "GalleTorTest" + Guid.NewGuid().ToString("N");
            // A name that was never set returns the default passed in.
            Assert.Equal("none", ConfigReg1.GetValue(name, "none"));
            ConfigReg1.SetValue(name, "first");
            ConfigReg1.SetValue(name, "second");
            Assert.Equal("second", ConfigReg1.GetValue(name, "none"));
            // DeleteValue throws when the value is absent, so this also checks that ConfigReg1
            // wrote under this key. It also leaves no entry behind.
            using (var key = Registry.CurrentUser.OpenSubKey(@"Software\Ac\RevitExtentions\LastValues", true))
                key.DeleteValue(name);

            // Persisted into the folder given, and read back from it.
            var dir = TestHost.TempFolder();
            // A folder with nothing persisted gives an empty configuration name.
            Assert.Equal("", DefaultConfigurationNameAndCategoryProvider.GetDefaultConfigInfo(dir).ConfigurationName);
            new DefaultConfigurationNameAndCategoryProvider { ConfigurationName = "Office", CategoryName = "Doors" }.Persist(dir);
            var read = DefaultConfigurationNameAndCategoryProvider.GetDefaultConfigInfo(dir);
            Assert.Equal(("Office", "Doors"), (read.ConfigurationName, read.CategoryName));
        }

        [Fact]
        public void RuleParameterShowsLengthsInDocumentUnitsAfterSerialization()
        {
            var doc = Model("elements.xml");
            var rule = new RuleParameter { Name = "Offset" };
            // The value is given in feet, Revit's internal length unit, and it is shown as 304.8
            // in the document's length units.
            rule.SetValueDouble(doc, UnitType.UT_Length, 1.0);
            Assert.Equal((304.8).ToString(), rule.ValueString);
            // Read back, its type and shown value are rebuilt from the stored type name and value in feet.
            var read = (RuleParameter)XmlSerializer.DeserializeXml(Serializer.SerializeXml(rule), typeof(RuleParameter));
            // ValueString is cleared so that the check sees it rebuilt by SetDataFromSerialization
            // rather than carried through serialization.
            read.ValueString = null;
            read.SetDataFromSerialization(doc);
            Assert.Equal(typeof(double), read.DataType);
            Assert.Equal((304.8).ToString(), read.ValueString);
            Assert.Equal(1.0, read.ValueDouble);
        }

        [Fact]
        public void ModelCategoriesFamiliesAndTypesAreDistinctAcrossHostAndLink()
        {
            using (var host = new TestHost(TestHost.Data("uvalue.xml")))
            {
                var found = ElementGetter.GetAllModelCategoriesFamiliesAndTypes(host.UiApp)
                    .Select(e => e.elementCategory + "|" + e.familyName + "|" + e.familyType).OrderBy(s => s);
                // Curtain walls, ceilings without layers and foundations that are not slabs are left out;
                // the link's "basic wall : generic 200" and Chair : Standard repeat the host's.
                Assert.Equal(new[]
                {
                    "Ceilings|Compound Ceiling|Acoustic 600", "Floors|Floor|Slab 200", "Generic Models|Chair|Large",
                    "Generic Models|Chair|Standard", "RvtLinks||", "StructuralFoundation|Foundation Slab|Raft 600",
                    "Walls|Basic Wall|Generic 200",
                }, found);
            }
        }

        [Fact]
        public void HangerFiltersAllowTheirElementsOnly()
        {
            var doc = Model("hangers.xml");
            var pickable = new FilteredElementCollector(doc).WhereElementIsNotElementType().ToElements();
            // Runs a selection filter over every non-type element and returns the ids it accepts,
            // in ascending order.
            int[] Allowed(Autodesk.Revit.UI.Selection.ISelectionFilter f) => pickable.Where(f.AllowElement).Select(e => e.Id.IntegerValue).OrderBy(i => i).ToArray();
            // Roof, floor, foundation slab, reference plane and beam; not a foundation floor of a non-slab type,
            // a pad footing, a model line on the reference line category or a wall.
            Assert.Equal(new[] { 10, 13, 14, 17, 19 }, Allowed(new HangerAttachesToFilter()));
            // Duct (not its lining), a generic model along a curve (not one at a point), hangers with an angle
            // "Connection Rotated" of their own or of their type (not a length).
            Assert.Equal(new[] { 30, 32, 34, 36 }, Allowed(new ConnectionRotatedFilter()));
        }

        [Fact]
        public void OnlyAWallHostedFamilyIsConvertedToFaceBased()
        {
            var doc = Model("hangers.xml");
            InTransaction(doc, () =>
            {
                // Family 50 becomes face-based, while family 51 is left as it was and stays
                // unhosted.
                FaceBased.ConvertToFaceBased(doc, (Family)doc.GetElement(new ElementId(50)));
                FaceBased.ConvertToFaceBased(doc, (Family)doc.GetElement(new ElementId(51)));
            });
            Assert.Equal(FamilyHostingBehavior.Face, ((Family)doc.GetElement(new ElementId(50))).GetFamilyHostingBehavior());
            Assert.Equal(FamilyHostingBehavior.None, ((Family)doc.GetElement(new ElementId(51))).GetFamilyHostingBehavior());
        }

        [Fact]
        public void CombinationsMoveEntriesIntoTheEmptySlotsKeepingOrder()
        {
            var combinations = new List<string[]>();
            // There are six results, one for each way to place A before B in four slots, with
            // nulls filling the other slots.
            CombinationGenerator<string>.Generate(combinations, new[] { "A", "B", null, null }, 3);
            Assert.Equal(new[] { "AB__", "A_B_", "_AB_", "A__B", "_A_B", "__AB" },
                combinations.Select(c => string.Concat(c.Select(s => s ?? "_"))));
        }

        /// <summary>
        /// Records every URI requested under the registered prefix and then fails the request, so a
        /// test can see any call without network traffic.
        /// </summary>
        class Recorder : IWebRequestCreate
        {
            public readonly List<Uri> Calls = new List<Uri>();
            public WebRequest Create(Uri uri) { Calls.Add(uri); throw new WebException("No vendor calls in tests."); }
        }

        [Fact]
        public void UpdateCheckIsOffWithoutTheNewLicensingAndCallsNoAddress()
        {
            var recorder = new Recorder();
            // Requests under this prefix go to the recorder instead of the network.
            WebRequest.RegisterPrefix("https://api.vendor.example/", recorder);
            string url = "unchanged";
            // The result is false, the url is left untouched and no call is recorded, so the check
            // returns before making any request.
            Assert.False(VersionCheck.IsUpdateRequiredForCurrentBuild("Dock", ref url, "Package", 1, 20, 5));
            Assert.Equal("unchanged", url);
            Assert.Empty(recorder.Calls);
        }

        [Fact]
        public void AppDescriptionIsReadFromTheUpdateServer()
        {
            // Binding to port 0 gets a free port from the system. The probe is stopped again so
            // that HttpListener can take that port.
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();
            var served = Task.Run(() =>
            {
                // GetContext blocks until the single request arrives. The task returns that
                // request's method and path for the check below.
                var context = listener.GetContext();
                var body = System.Text.Encoding.UTF8.GetBytes("<AppDescription AppGUID=\"g-1\" AppName=\"Dock\"><Version>20.2.0.0</Version>" +
                    "<InstallerUrl>http://localhost/setup.msi</InstallerUrl></AppDescription>");
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
                return context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath;
            });
            try
            {
                var text = VersionCheck.PostRequestAndGerResponseString("http://localhost:" + port + "/v1/products/dock/Dock/2020");
                // The update server is asked with a GET to the exact path given.
                Assert.Equal("GET /v1/products/dock/Dock/2020", served.Result);
                var desc = (AppDescription)XmlSerializer.DeserializeXml(text, typeof(AppDescription));
                Assert.Equal(("Dock", "g-1", "http://localhost/setup.msi"), (desc.AppName, desc.AppGUID, desc.InstallerUrl));
                // Installed 20.1.5 against the server's 20.2, compared as the update check does: an update is due.
                Assert.True(Version.TryParse("20.1.5.0", out var installed) && Version.TryParse(desc.Version, out var remote) && installed.CompareTo(remote) < 0);
            }
            finally { listener.Close(); }
            // A server that can't be reached gives an empty answer.
            Assert.Equal("", VersionCheck.PostRequestAndGerResponseString("http://localhost:" + port + "/"));
        }
    }
}
