using System.Windows;

namespace ScBootstrapperApp
{
    /// <summary>
    /// The installer's main window, bound to ScBaViewModel.
    /// </summary>
    public partial class MainView : Window
    {
        public MainView()
        {
            InitializeComponent();
        }
    }
}
