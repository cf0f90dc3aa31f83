/*
 * Keeps one Revit transaction and one set of failure-handling options in static fields, so code
 * anywhere in the add-in can start, commit, restart and roll back the same transaction. A
 * transaction must be assigned through the Transaction setter first; until then every method does
 * nothing. Each method swallows any exception from the Revit API, so a failed start, commit or
 * rollback is invisible to the caller.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Structure;

namespace GalleTor.Revit.Extentions.InsertElements
{
    public static class GlobalTransaction
    {
        static Autodesk.Revit.DB.Transaction _transaction = null;
        public static Autodesk.Revit.DB.Transaction Transaction
        {
            get { return _transaction; }
            set { _transaction = value; }
        }

        /// <summary>
        /// Used only by CommitTransactionWallPlus, which applies it after restarting the
        /// transaction.
        /// </summary>
        static FailureHandlingOptions failOpt;

        public static FailureHandlingOptions FailOpt
        {
            get { return failOpt; }
            set { failOpt = value; }
        }

        public static void StartTransaction()
        {
            if (_transaction != null)
                try
                {
                    _transaction.Start();
                }
                catch
                {

                }

        }

        /// <summary>
        /// Commits and then starts the same object again, so later changes land in a new
        /// transaction. If Commit throws, the restart is skipped and the transaction stays as it
        /// was.
        /// </summary>
        public static void CommitTransaction()
        {
            if (_transaction != null)
            {
                try
                {
                    _transaction.Commit();
                    _transaction.Start();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Unlike CommitTransaction, this leaves the transaction closed until StartTransaction is
        /// called again.
        /// </summary>
        public static void CommitOnlyTransaction()
        {
            if (_transaction != null)
            {
                try
                {
                    _transaction.Commit();
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Commits only when the status is Started, and a failing commit is caught separately so
        /// the restart still happens. FailOpt, when set, is then applied to the restarted
        /// transaction.
        /// </summary>
        public static void CommitTransactionWallPlus()
        {
            if (_transaction != null)
            {
                try
                {
                    try
                    {
                        if (_transaction.GetStatus() == TransactionStatus.Started)
                            _transaction.Commit();
                    }
                    catch { }

                    _transaction.Start();
                    if (FailOpt != null)
                    {
                        _transaction.SetFailureHandlingOptions(FailOpt);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Any exception, such as rolling back a transaction that was never started, is swallowed.
        /// </summary>
        public static void RollBackTransaction()
        {
            if (_transaction != null)
            {
                try
                {
                    _transaction.RollBack();
                }
                catch
                {
                }
            }
        }
    }
}
