/*
 * Static debug helpers called without an instance; the memory helper reports the running process's
 * private memory in bytes when called.
 */
using System;
using System.Diagnostics;

namespace GalleTor.DebugUtilities {
    public class DebugUtils {
        public static void WriteLine(string source) {
        }

        public static void WriteLine(string source, Exception exception) {
        }

        public static void WriteLine(string source, Exception exception, Object sourceObject) {

            // Any exception thrown by the object's ToString is caught and dropped, so sourceObject
            // cannot make this call fail.
            try {
                if (sourceObject != null) {
                    var json = sourceObject.ToString();
                }
            } catch {
            }
        }

        public static void WriteLine(Exception exception) {
        }

        public static long GetCurrentProcessPrivateMemorySize64() {
            // Each call gets a new Process object, so the figure is read at this moment.
            long currentMemory = Process.GetCurrentProcess().PrivateMemorySize64;

            return currentMemory;
        }
    }
}
