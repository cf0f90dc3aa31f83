using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using GalleTor.ElementExtentions;
using GalleTor.ElementUtils;

namespace GalleTor.Revit.Extentions
{
    /// <summary>
    /// The project a tool works on, taken from the active document when the tool starts, with its loaded Revit
    /// links, and the one transaction and sub-transaction the tool keeps open in it at a time.
    /// </summary>
    public partial class DocumentContainer
    {
        private Transaction _transaction;
        private SubTransaction _subTransaction;

        public DocumentContainer(UIApplication uiApp) : this(uiApp, false)
        {
        }

        /// <summary>
        /// With includeCopyPastedLinInstances each instance of a link (copies pasted into the project) is a linked
        /// document entry of its own; otherwise a linked document is listed once, with its first instance.
        /// </summary>
        public DocumentContainer(UIApplication uiApp, bool includeCopyPastedLinInstances)
        {
            UiApp = uiApp;
            CurrentProjectDocument = uiApp.ActiveUIDocument.Document;
            LinkedDocumentsInfo = DocumentInfo.GetLinkedDocumentsInformation(CurrentProjectDocument, includeCopyPastedLinInstances);
            AllDocumentsInfo = new List<DocumentInfo> { new DocumentInfo(CurrentProjectDocument, null) };
            AllDocumentsInfo.AddRange(LinkedDocumentsInfo);
        }

        public UIApplication UiApp { get; }

        public UIDocument ActiveUiDocument => UiApp.ActiveUIDocument;

        /// <summary>The project that was active when the tool started.</summary>
        public Document CurrentProjectDocument { get; }

        /// <summary>The document that is active now.</summary>
        public Document Doc => ActiveUiDocument.Document;

        public List<DocumentInfo> LinkedDocumentsInfo { get; }

        /// <summary>The project first, then its linked documents.</summary>
        public List<DocumentInfo> AllDocumentsInfo { get; }

        public List<Document> AllDocuments => AllDocumentsInfo.Select(d => d.document).Distinct().ToList();

        public string ProjectInformationName => ProjectInfoUtils.GetProjectInformationName(CurrentProjectDocument);

        public DisplayUnit DisplayUnitSystem => CurrentProjectDocument.DisplayUnitSystem;

        /// <summary>True for an element of a linked document.</summary>
        public bool IsElementLinked(Element element)
        {
            return element.Document.IsLinked;
        }

        public void StartTransaction(string transactionName)
        {
            _transaction = new Transaction(CurrentProjectDocument, transactionName);
            _transaction.Start();
        }

        /// <summary>
        /// Commits the open transaction, or rolls it back; nothing happens when none is open, so a second call
        /// after the first is harmless. With dispose the transaction is let go.
        /// </summary>
        public void CommitTransaction(bool rollback = false, bool dispose = false)
        {
            if (_transaction != null && _transaction.GetStatus() == TransactionStatus.Started)
            {
                if (rollback)
                    _transaction.RollBack();
                else
                    _transaction.Commit();
            }
            if (dispose && _transaction != null)
            {
                _transaction.Dispose();
                _transaction = null;
            }
        }

        /// <summary>Starts a sub-transaction inside the transaction open in the project.</summary>
        public void StartSubTransaction()
        {
            _subTransaction = new SubTransaction(CurrentProjectDocument);
            _subTransaction.Start();
        }

        /// <summary>As CommitTransaction, for the sub-transaction.</summary>
        public void CommitSubTransaction(bool rollback = false, bool dispose = false)
        {
            if (_subTransaction != null && _subTransaction.GetStatus() == TransactionStatus.Started)
            {
                if (rollback)
                    _subTransaction.RollBack();
                else
                    _subTransaction.Commit();
            }
            if (dispose && _subTransaction != null)
            {
                _subTransaction.Dispose();
                _subTransaction = null;
            }
        }

        public void RefreshActiveView()
        {
            ActiveUiDocument.RefreshActiveView();
        }

        public void RegenerateDocument()
        {
            CurrentProjectDocument.Regenerate();
        }

        public void RegenerateWithRefreshActiveView()
        {
            CurrentProjectDocument.Regenerate();
            ActiveUiDocument.RefreshActiveView();
        }
    }
}
