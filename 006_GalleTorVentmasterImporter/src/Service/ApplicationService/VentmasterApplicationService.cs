/*
 * Finds the Ventmaster executable from the open command registered under the VentmasterV5 key in
 * HKEY_CLASSES_ROOT and launches it. Start resolves the path, checks that the file exists, then
 * runs the process with space-joined arguments, optionally blocking until it exits. The installed
 * check looks only for the key.
 */
using GalleTor.VentmasterImporter.Service.DialogService;
using Ac.Mui;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace GalleTor.VentmasterImporter.Service.ApplicationService
{
    public class VentmasterApplicationService : IVentmasterApplicationService, IApplicationService
    {
        #region Private Fields

        private const string VentmasterName = "VentmasterV5";

        #endregion Private Fields

        #region Public Constructors

        public VentmasterApplicationService()
        {
        }

        #endregion Public Constructors

        #region Private Methods

        private void StartVentmaster(string exePath, bool waitForeExit, object[] parameters)
        {
            StringBuilder arguments = new StringBuilder();
            foreach (object item in parameters)
            {
                // Each item is concatenated with a trailing space, so {"a", 5} gives "a 5 ". A
                // null array throws here.
                arguments.Append(item + " ");
            }

            ProcessStartInfo pi = new ProcessStartInfo
            {
                UseShellExecute = false,
                FileName = exePath,
                Arguments = arguments.ToString()
            };

            using (Process vm = new Process
            {
                StartInfo = pi
            })
            {
                vm.Start();
                if (waitForeExit)
                {
                    // Without waiting, disposal releases only the Process object, and the launched
                    // program keeps running.
                    vm.WaitForExit();
                }
            }
        }

        private string GetVentmasterExePath()
        {
            string exePath = null;

            // A missing VentmasterV5 key stops the chain at null, which leaves exePath null.
            using (RegistryKey vmkey = Registry.ClassesRoot.OpenSubKey(VentmasterName)?.OpenSubKey(@"shell\open\command"))
            {
                Regex regex = new Regex("\"(.*?)\"");
                if (vmkey != null && vmkey.GetValue("") != null)
                {
                    string reg = vmkey.GetValue("").ToString();
                    // The lazy pattern takes the first double-quoted run, so the command
                    // "C:\Apps\vm.exe" "%1" yields C:\Apps\vm.exe once Trim drops the quotes.
                    exePath = regex.Match(reg).Value.Trim('"');
                }
            }

            return exePath;
        }

        private bool IsInstalled()
        {
            using (RegistryKey vmkey = Registry.ClassesRoot.OpenSubKey(VentmasterName))
            {
                return vmkey != null;
            }
        }

        #endregion Private Methods

        #region Public Properties

        public bool IsVentmasterInstalled
        {
            get { return IsInstalled(); }
        }

        #endregion Public Properties

        #region Public Methods

        public bool Start(bool waitForExit, object[] parameters)
        {
            IMessageDialogService messageService = new MessageDialogService();
            string exe = GetVentmasterExePath();

            // File.Exists is false for a null path, so a missing registry entry also shows the
            // not-found message.
            if (System.IO.File.Exists(exe))
            {
                try
                {
                    // Any exception while building the arguments or starting the process is
                    // swallowed and reported only as a false return, with no message.
                    StartVentmaster(exe, waitForExit, parameters);
                    return true;
                }
                catch { }
            }
            else
            {
                messageService.Show(string.Format(Localization.GetString("messageVentmasterExeNotFound"), exe), Localization.GetString("titleNotFound"), MessageBoxButtons.OK);
            }
            return false;
        }

        #endregion Public Methods
    }
}
