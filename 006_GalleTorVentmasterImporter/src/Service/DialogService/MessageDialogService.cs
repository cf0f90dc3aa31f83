/*
 * Shows a modal Windows Forms message box with the given text, caption and buttons, and discards
 * which button was pressed.
 */
using System.Windows.Forms;
using GalleTor.VentmasterImporter.Utilities;

namespace GalleTor.VentmasterImporter.Service.DialogService
{
    public class MessageDialogService : IMessageDialogService
    {
        public void Show(string message, string caption, MessageBoxButtons buttons)
        {
            MessageBox.Show(message, caption, buttons);
        }
    }
}
