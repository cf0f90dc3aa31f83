/*
 * Code-behind for the insert dialog: it wires the view model's close request to Close, then binds
 * the view model as data context.
 */
using System.Windows;
using GalleTor.VentmasterImporter.UI.Base;

namespace GalleTor.VentmasterImporter.UI.View
{
    /// <summary>
    /// Interaction logic for InsertAhuView.xaml
    /// </summary>
    public partial class InsertAhuView : Window
    {
        public InsertAhuView(IClosableViewModel viewModel)
        {
            InitializeComponent();
            viewModel.CloseRequest += () => Close();
            DataContext = viewModel;
        }
    }
}
