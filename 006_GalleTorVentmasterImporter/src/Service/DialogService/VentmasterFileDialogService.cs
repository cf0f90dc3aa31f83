/*
 * Wraps a Windows Forms open-file dialog that starts in the user's Ventmaster projects folder when
 * that folder exists, and keeps the chosen file name in Path. The static constructor creates one
 * shared instance, which Service exposes, although the public constructor also allows separate
 * ones. Callers run Show and then read Path.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Policy;
using System.Text;
using System.Windows.Forms;

namespace GalleTor.VentmasterImporter.Service.DialogService
{
    public class VentmasterFileDialogService: IFileDialogService
    {
        private string _path;

        private static VentmasterFileDialogService _service;

        public VentmasterFileDialogService()
        {
            _path = null;
        }


        static VentmasterFileDialogService()
        {
            _service = new VentmasterFileDialogService();
        }


        public static VentmasterFileDialogService Service { get { return _service; } }

        /// <summary>
        /// C:\Users\{UserName}\Documents\VentmasterV5\MyProjects\{VentmasterUser}
        /// </summary>
        /// <returns>Ventmaster inital current directory </returns>
        private string GetVentmasterDirectory()
        {
            var ventmasterDir = new StringBuilder(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
            // Appends the per-user subfolder only if it exists; otherwise the dialog opens in the
            // Documents folder itself.
            if (Directory.Exists(ventmasterDir + @"\VentmasterV5\MyProjects\" + Environment.UserName))
                ventmasterDir.Append(@"\VentmasterV5\MyProjects\" + Environment.UserName);
            return ventmasterDir.ToString();
        }

        public string Path { get => _path; set => _path = value; }

        public DialogResult Show()
        {
            return this.Show("All files (*.*)|*.*");
        }

        public DialogResult Show(string filter)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                Filter = filter,
                InitialDirectory = GetVentmasterDirectory()
            };
            var result = openFileDialog.ShowDialog();
            // Path is overwritten even when the dialog is cancelled, so check the returned
            // DialogResult before using Path.
            Path = openFileDialog.FileName;
            return result;
        }
    }
}
