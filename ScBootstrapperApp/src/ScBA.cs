using System.Diagnostics;
using System.Windows.Threading;

using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

[assembly: BootstrapperApplication(typeof(ScBootstrapperApp.ScBA))]

namespace ScBootstrapperApp
{
    /// <summary>
    /// The managed bootstrapper application that Burn loads and runs.
    /// </summary>
    public class ScBA : BootstrapperApplication
    {
        /// <summary>
        /// The UI thread's dispatcher.
        /// </summary>
        public static Dispatcher Dispatcher { get; private set; }

        public static MainView MainView { get; private set; }

        /// <summary>
        /// Opens a file or address with the shell.
        /// </summary>
        public static void LaunchUrl(string url)
        {
            Process.Start(url);
        }

        protected override void Run()
        {
            Dispatcher = Dispatcher.CurrentDispatcher;

            var viewModel = new ScBaViewModel(this);
            MainView = new MainView { DataContext = viewModel };
            MainView.Closed += (sender, e) => Dispatcher.InvokeShutdown();

            Engine.Detect();

            // Quiet mode shows no window; ApplyComplete shuts the dispatcher down then.
            if (Command.Display == Display.Full || Command.Display == Display.Passive)
            {
                MainView.Show();
            }

            Dispatcher.Run();

            Engine.Quit(viewModel.ApplyCompleteResult);
        }
    }
}
