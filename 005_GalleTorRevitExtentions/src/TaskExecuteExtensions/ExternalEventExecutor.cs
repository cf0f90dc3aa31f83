/*
 * Runs queued actions inside Revit's API context through one external event. EnqueueTask adds an
 * action under a lock and raises the event. When Revit calls the handler, ExecutePendingCommand
 * empties the queue in order, and each action's exception is reported without stopping the rest.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Autodesk.Revit.UI;

namespace GalleTor.Revit.Extentions.TaskExecuteExtensions
{
    public class ExternalEventExecutor
    {
        /// <summary>
        /// Shared by every caller in the process and used as the lock object by both the enqueue
        /// and the drain.
        /// </summary>
        private static Queue<Action> _tasks = new Queue<Action>();

        public static Queue<Action> Tasks
        {
            get
            {
                return _tasks;
            }
            set
            {
                _tasks = value;
            }
        }

        public static void EnqueueTask(Action task)
        {
            lock (_tasks)
            {
                _tasks.Enqueue(task);
            }

            // Raised after the lock is released. Several raises before Revit calls the handler
            // still lead to the whole queue being run, because the drain loops until the queue is
            // empty.
            ExternalEventsController.RaiseEvent();
        }

        public static void ExecutePendingCommand()
        {
            try
            {
                // The lock is held while tasks run, so an enqueue from another thread waits until
                // the drain ends. A task that enqueues on the same thread re-enters the lock, and
                // its action runs in this same pass.
                lock (Tasks)
                {
                    if (Tasks.Count > 0)
                    {
                        while (Tasks.Count > 0)
                        {
                            var task = Tasks.Dequeue();
                            try
                            {
                                task.Invoke();
                            }
                            catch (Exception er)
                            {
                                try
                                {
                                    ShowTaskError(er.Message);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        // WPF's message box, in a method of its own: where WPF is missing (Mono), only a failing task's message is
        // lost, instead of the JIT refusing the whole queue.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static void ShowTaskError(string message)
        {
            MessageBox.Show(message);
        }
    }

    /// <summary>
    /// Errors are swallowed, so a failing drain does not surface in Revit.
    /// </summary>
    public class RevitExternalEventHandler : IExternalEventHandler
    {
        public void Execute(Autodesk.Revit.UI.UIApplication uiApp)
        {
            try
            {
                ExternalEventExecutor.ExecutePendingCommand();
            }
            catch
            {
            }
        }

        public string GetName()
        {
            return "APIExternalEventHandler";
        }
    }

    public static class ExternalEventsController
    {
        /// <summary>
        /// Created once with the static field and shared by every raise.
        /// </summary>
        private static ExternalEvent exEvent = Autodesk.Revit.UI.ExternalEvent.Create(new RevitExternalEventHandler());

        public static ExternalEvent ExEvent
        {
            get
            {
                return exEvent;
            }
            set
            {
                exEvent = value;
            }
        }

        internal static void RaiseEvent()
        {
            try
            {
                ExEvent.Raise();
            }
            catch
            {
            }
        }
    }
}
