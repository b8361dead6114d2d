using System.Windows;

namespace ScBootstrapperApp
{
    /// <summary>
    /// Asks before install whether hardware information may be shared; bound to ScBaViewModel.
    /// </summary>
    public partial class ShareHardwareDialog : Window
    {
        public ShareHardwareDialog()
        {
            InitializeComponent();
        }
    }
}
