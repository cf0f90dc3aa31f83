/*
 * Lets one component register, under a key in the current AppDomain's data, the delegate that
 * carries out tasks, for example by handing them to a modeless window. Other code in the same
 * AppDomain then looks it up by that key. When nothing suitable is registered, tasks run at once
 * on the calling thread with their exceptions swallowed.
 */
using System;
using Autodesk.Revit.UI;

namespace GalleTor.Revit.Extentions.TaskExecuteExtensions
{
    public static class TaskExecutor
    {
        public static void SetModellesTaskExecutor(Action<Action> modelessTaskExecutor,
            string domainName = "GalleTor.Revit.Extentions.Modeless_Task_Executor")
        {
            try
            {
                try
                {
                    // AppDomain data is visible to every assembly loaded in the same domain, which
                    // is how a separately loaded caller finds the delegate.
                    AppDomain.CurrentDomain.SetData(domainName, modelessTaskExecutor);
                }
                catch
                {
                }
            }
            catch
            {
            }
        }

        public static Action<Action> GetModellesTaskExecutor(string domainName = "GalleTor.Revit.Extentions.Modeless_Task_Executor")
        {
            try
            {
                // An empty or blank key falls back to the default key, so the "" defaults of the
                // Execute methods look up the default executor.
                if (string.IsNullOrWhiteSpace(domainName))
                {
                    domainName = "GalleTor.Revit.Extentions.Modeless_Task_Executor";
                }

                object o = AppDomain.CurrentDomain.GetData(domainName);

                if (null != o)
                {
                    // A stored value of any other type is ignored, and the inline executor is used
                    // instead.
                    if (o is Action<Action>)
                    {
                        return o as Action<Action>;
                    }
                }
            }
            catch
            {
            }
            // ExecuteTask is the fallback, so this never returns null.
            return ExecuteTask;
        }

        public static void ExecuteTaskModalOrModless(Action task, string domainName = "")
        {
            try
            {
                var modelessMethod = GetModellesTaskExecutor(domainName);
                if (modelessMethod != null)
                {
                    modelessMethod(task);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The registered executor receives only a wrapper that queues the task on the external
        /// event, so the task itself runs later in Revit's API context. Without a registration, the
        /// wrapper runs at once and the task is queued from the calling thread.
        /// </summary>
        public static void ExecuteTaskModalOrModlessWithExternalEvent(Action task, string domainName = "")
        {
            try
            {
                var modelessMethod = GetModellesTaskExecutor(domainName);
                if (modelessMethod != null)
                {
                    modelessMethod(() => ExternalEventExecutor.EnqueueTask(task));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// A null task is ignored, and any exception the task throws is swallowed.
        /// </summary>
        public static void ExecuteTask(Action task)
        {
            try
            {
                if (task != null)
                {
                    task();
                }
            }
            catch
            {
            }
        }
    }
}
