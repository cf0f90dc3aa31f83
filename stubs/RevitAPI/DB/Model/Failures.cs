// Stand-in for the Revit API (FailureHandlingOptions, IFailuresPreprocessor, FailuresAccessor,
// FailureMessageAccessor, FailureProcessingResult, FailureDefinitionId, BuiltInFailures; Transaction's failure
// handling): failures posted in a transaction go to its preprocessor when it commits.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum FailureProcessingResult { Continue, ProceedWithRollBack }

    public enum FailureSeverity { None, Warning, Error, DocumentCorruption }

    public class FailureDefinitionId
    {
        /// <summary>
        /// The constructor is internal in this stub, so callers cannot make ids of their own;
        /// Revit's FailureDefinitionId has a public constructor taking a Guid, used to define and
        /// register custom failures.
        /// </summary>
        internal FailureDefinitionId(Guid guid) { Guid = guid; }
        public Guid Guid { get; }
        public override bool Equals(object obj) => obj is FailureDefinitionId other && other.Guid == Guid;
        public override int GetHashCode() => Guid.GetHashCode();
        public static bool operator ==(FailureDefinitionId a, FailureDefinitionId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(FailureDefinitionId a, FailureDefinitionId b) => !(a == b);
    }

    // The stand-in's own ids for the failures it posts.
    public static class BuiltInFailures
    {
        public static class CopyPasteFailures
        {
            public static FailureDefinitionId CannotCopyDuplicates { get; } = new FailureDefinitionId(new Guid("5d1f2b8e-0c3a-4e57-9a61-2f0b7c4d9e01"));
        }
    }

    // A failure posted in the document; not part of Revit's API.
    internal class PostedFailure
    {
        internal FailureDefinitionId id;
        internal string text;
        internal bool warning;
        internal List<ElementId> elements;
    }

    public partial class FailureMessageAccessor
    {
        internal readonly PostedFailure failure;
        internal FailureMessageAccessor(PostedFailure failure) { this.failure = failure; }
        public FailureDefinitionId GetFailureDefinitionId() => failure.id;
        public string GetDescriptionText() => failure.text;
        public ICollection<ElementId> GetFailingElementIds() => failure.elements.ToList();
        /// <summary>
        /// Every posted failure that is not a warning reads as Error in this stub, while Revit also
        /// reports DocumentCorruption for failures of that severity.
        /// </summary>
        public FailureSeverity GetSeverity() => failure.warning ? FailureSeverity.Warning : FailureSeverity.Error;
    }

    public class FailuresAccessor
    {
        readonly Document document;
        internal FailuresAccessor(Document document) { this.document = document; }

        public Document GetDocument() => document;
        public IList<FailureMessageAccessor> GetFailureMessages() => document.failures.Select(f => new FailureMessageAccessor(f)).ToList();

        public void DeleteWarning(FailureMessageAccessor failure)
        {
            if (failure == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("failure");
            if (!failure.failure.warning) throw new Autodesk.Revit.Exceptions.ArgumentException("The failure is not a warning.");
            if (!document.failures.Remove(failure.failure)) throw new Autodesk.Revit.Exceptions.ArgumentException("The failure is not pending in the document.");
        }
    }

    public interface IFailuresPreprocessor
    {
        FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor);
    }

    public partial class FailureHandlingOptions
    {
        internal IFailuresPreprocessor preprocessor;
        internal FailureHandlingOptions() { }
        internal bool clearAfterRollback;
        internal FailureHandlingOptions Copy() => new FailureHandlingOptions { preprocessor = preprocessor, clearAfterRollback = clearAfterRollback };

        public FailureHandlingOptions SetFailuresPreprocessor(IFailuresPreprocessor failuresPreprocessor) { preprocessor = failuresPreprocessor; return this; }
        public IFailuresPreprocessor GetFailuresPreprocessor() => preprocessor;
        public FailureHandlingOptions SetClearAfterRollback(bool clearAfterRollback) { this.clearAfterRollback = clearAfterRollback; return this; }
        public bool GetClearAfterRollback() => clearAfterRollback;
    }

    public partial class Document
    {
        internal readonly List<PostedFailure> failures = new List<PostedFailure>();

        internal void PostWarning(FailureDefinitionId id, string text, IEnumerable<ElementId> elements) =>
            failures.Add(new PostedFailure { id = id, text = text, warning = true, elements = elements.ToList() });
    }

    public partial class Transaction
    {
        FailureHandlingOptions failureOptions = new FailureHandlingOptions();

        public FailureHandlingOptions GetFailureHandlingOptions() => failureOptions.Copy();

        public void SetFailureHandlingOptions(FailureHandlingOptions options) =>
            failureOptions = options?.Copy() ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("options");

        public TransactionStatus Commit(FailureHandlingOptions options)
        {
            SetFailureHandlingOptions(options);
            return Commit();
        }

        // The preprocessor sees the transaction's failures and may delete warnings or ask for a rollback. Warnings
        // left over are dismissed, as Revit's default handling does; an error left over rolls the transaction back.
        bool ProcessFailures()
        {
            var pending = document.failures;
            bool rollBack = pending.Count > 0 && failureOptions.preprocessor?.PreprocessFailures(new FailuresAccessor(document)) == FailureProcessingResult.ProceedWithRollBack;
            // In Revit, errors the preprocessor leaves unresolved go on to the failures processor,
            // which in the user interface shows them in a dialog; this stub rolls back without
            // that step.
            rollBack |= pending.Any(f => !f.warning);
            pending.Clear();
            return !rollBack;
        }
    }
}
