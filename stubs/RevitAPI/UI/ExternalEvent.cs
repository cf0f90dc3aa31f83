// Stand-in for the Revit API (IExternalEventHandler, ExternalEvent, ExternalEventRequest): an event is made on
// the host's UI thread; Raise, from any thread, queues the handler once on that thread's WinForms message loop,
// and the loop later calls it with the running session's UIApplication. A Raise while queued changes nothing.
using System.Threading;
using System.Windows.Forms;

namespace Autodesk.Revit.UI
{
    public enum ExternalEventRequest { Accepted = 0, Pending = 1, Denied = 2, TimedOut = 3 }

    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);
        string GetName();
    }

    public class ExternalEvent
    {
        static readonly object gate = new object();
        /// <summary>How many events are queued; the host runs its loop until none is left.</summary>
        internal static int Queued { get; private set; }

        readonly IExternalEventHandler handler;
        readonly SynchronizationContext loop;
        bool pending;

        ExternalEvent(IExternalEventHandler handler, SynchronizationContext loop) { this.handler = handler; this.loop = loop; }

        public static ExternalEvent Create(IExternalEventHandler handler) =>
            new ExternalEvent(handler ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("handler"),
                SynchronizationContext.Current as WindowsFormsSynchronizationContext ?? new WindowsFormsSynchronizationContext());

        public ExternalEventRequest Raise()
        {
            lock (gate)
            {
                if (pending) return ExternalEventRequest.Pending;
                pending = true;
                Queued++;
            }
            loop.Post(_ => Run(), null);
            return ExternalEventRequest.Accepted;
        }

        // No longer pending once it runs: the handler may raise it again.
        void Run()
        {
            lock (gate) { pending = false; Queued--; }
            handler.Execute(UIApplication.Current);
        }
    }
}
