// Stand-in for the Revit API (Transaction, SubTransaction, TransactionGroup): a rollback restores the
// document as it was when the transaction started; a commit first runs the updaters its changes trigger.
using System;
using System.Xml.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Transaction : IDisposable
    {
        readonly Document document;
        XElement snapshot;
        TransactionStatus status = TransactionStatus.Uninitialized;

        public Transaction(Document document) : this(document, null) { }
        public Transaction(Document document, string name) { this.document = document; Name = name; }

        public string Name { get; private set; }
        public string GetName() => Name;
        public void SetName(string name) { Name = name; }
        public TransactionStatus GetStatus() => status;
        public bool HasStarted() => status == TransactionStatus.Started;
        public bool HasEnded() => status == TransactionStatus.Committed || status == TransactionStatus.RolledBack;
        public bool IsValidObject => true;

        public TransactionStatus Start(string name) { Name = name; return Start(); }

        /// <summary>
        /// Starting needs no name in this stub, unlike Revit, which throws when the transaction has
        /// no name; a second open transaction is refused as in Revit.
        /// </summary>
        public TransactionStatus Start()
        {
            if (status == TransactionStatus.Started)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has already been started.");
            if (document.transaction != null)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("Another transaction is already open in the document.");
            snapshot = document.Snapshot();
            document.transaction = this;
            return status = TransactionStatus.Started;
        }

        public TransactionStatus Commit()
        {
            if (status != TransactionStatus.Started)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has not been started.");
            RunUpdaters();
            if (!ProcessFailures()) return RollBack();
            document.transaction = null;
            return status = TransactionStatus.Committed;
        }

        public TransactionStatus RollBack()
        {
            if (status != TransactionStatus.Started)
                throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has not been started.");
            document.transaction = null;
            document.Restore(snapshot);
            return status = TransactionStatus.RolledBack;
        }

        public void Dispose()
        {
            if (status == TransactionStatus.Started)
                RollBack();
        }
    }

    public class SubTransaction : IDisposable
    {
        readonly Document document;
        XElement snapshot;
        TransactionStatus status = TransactionStatus.Uninitialized;

        public SubTransaction(Document document) { this.document = document; }
        public TransactionStatus GetStatus() => status;
        public bool HasStarted() => status == TransactionStatus.Started;

        public TransactionStatus Start()
        {
            document.CheckModifiable();
            snapshot = document.Snapshot();
            return status = TransactionStatus.Started;
        }

        public TransactionStatus Commit() => status = TransactionStatus.Committed;

        /// <summary>
        /// Rolling back here checks neither the status nor an open transaction, and committing at
        /// 476 does not either, unlike Revit, which throws when the sub-transaction has not been
        /// started.
        /// </summary>
        public TransactionStatus RollBack()
        {
            document.Restore(snapshot);
            return status = TransactionStatus.RolledBack;
        }

        public void Dispose()
        {
            if (status == TransactionStatus.Started)
                RollBack();
        }
    }
}
