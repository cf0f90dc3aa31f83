/*
 * Thin wrappers around Revit Transaction calls log exceptions through DebugUtils instead of
 * throwing them. Start returns null on failure, Commit and CommitAndStartAgain fall back to
 * RollBack, and GetStatus returns Error. Callers therefore check for null and status rather than
 * catch exceptions.
 */
using GalleTor.DebugUtilities;
using Autodesk.Revit.DB;
using System;

namespace GalleTor.Revit.Extentions.Utilities
{
    public class TransactionUtilities
    {
        /// <summary>
        /// A failing rollback, including one on a null transaction, is only logged.
        /// </summary>
        public static void RollBack(Transaction transaction)
        {
            try
            {
                transaction.RollBack();
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine("  RollBack(Transaction transaction)  ", ex);
            }
        }

        /// <summary>
        /// Commits only a started transaction. A null or unstarted one is left as it is. If Commit
        /// throws, the transaction is rolled back and the error is logged.
        /// </summary>
        public static void Commit(Transaction transaction)
        {
            try
            {
                if (transaction != null && transaction.GetStatus() == TransactionStatus.Started)
                {
                    transaction.Commit();
                }
            }
            catch (Exception ex)
            {
                RollBack(transaction);
                DebugUtils.WriteLine("  Commit(Transaction transaction)  ", ex);
            }
        }

        /// <summary>
        /// Returns a started transaction, or null if creating or starting it threw.
        /// </summary>
        public static Transaction Start(Document document, string name)
        {
            try
            {
                Transaction transaction = new Transaction(document, name);
                transaction.Start();
                return transaction;
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" Start(Document document, string name)    ", ex);
            }

            return null;
        }

        // https://forums.autodesk.com/t5/revit-api/a-problem-with-red-exclamation-mark-in-framing-software/m-p/9012226#M43278
        public static Transaction Start(Document document, string name, Func<FailureHandlingOptions, FailureHandlingOptions> initFailOptions)
        {
            try
            {
                // The callback receives the transaction's current failure handling options and
                // returns the ones to apply. It runs before Start, so the options are in effect
                // from the start. A null callback gives a plain start.
                Transaction transaction = new Transaction(document, name);

                if (initFailOptions != null)
                {
                    transaction.SetFailureHandlingOptions(initFailOptions(transaction.GetFailureHandlingOptions()));
                }

                transaction.Start();
                return transaction;
            }
            catch (Exception ex)
            {
                DebugUtils.WriteLine(" Start(Document document, string name)    ", ex);
            }

            return null;
        }

        /// <summary>
        /// Returns Error when the call throws, for example for a null transaction.
        /// </summary>
        public static TransactionStatus GetStatus(Transaction transaction)
        {
            try
            {
                return transaction.GetStatus();
            }
            catch (Exception ex) { DebugUtils.WriteLine(" GetStatus(Transaction transaction)  ", ex);}

            return TransactionStatus.Error;
        }

        /// <summary>
        /// Commits the changes so far and restarts the same transaction object, so later work
        /// continues in a new transaction under the same name.
        /// </summary>
        public static void CommitAndStartAgain(Transaction transaction)
        {
            try
            {
                if (transaction != null && transaction.GetStatus() == TransactionStatus.Started)
                {
                    // The options are captured before Commit and set again before Start so that
                    // the restarted transaction keeps the same failure handling.
                    FailureHandlingOptions failOptions = transaction.GetFailureHandlingOptions();

                    transaction.Commit();

                    transaction.SetFailureHandlingOptions(failOptions);

                    transaction.Start();
                }
            }
            catch (Exception ex)
            {
                RollBack(transaction);
                DebugUtils.WriteLine("  Commit(Transaction transaction)  ", ex);
            }
        }
    }
}
