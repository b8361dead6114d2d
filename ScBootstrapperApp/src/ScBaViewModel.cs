/*
 * Presents a WiX Burn bootstrapper's install, repair, uninstall and launch choices to a WPF view,
 * and forwards the user's choices to the engine. The constructor subscribes to engine events.
 * Detect sets the starting state, DetectComplete either plans on its own or waits for a command,
 * Plan asks the engine for a plan, PlanComplete starts Apply, and ApplyComplete records the
 * outcome. State and PreApplyState are shared by these handlers and drive every Enabled flag.
 * Options such as the install folder, desktop shortcut and hardware sharing are written straight
 * into engine string variables, so they must be set before Plan is called.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;

using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using CK;

using Forms = System.Windows.Forms;

namespace ScBootstrapperApp
{
    public class ScBaViewModel : INotifyPropertyChanged
    {
        readonly StringBuilder _sb = new StringBuilder();
        /// <summary>
        /// Name of the engine string variable that holds the install folder; ParseCommandLine also
        /// matches a command-line prefix with the same text.
        /// </summary>
        private const string BURN_BUNDLE_INSTALL_DIRECTORY_VARIABLE = "InstallFolder";
        private const string BURN_BUNDLE_LAYOUT_DIRECTORY_VARIABLE = "WixBundleLayoutDirectory";

        /// <summary>
        /// Current phase of the bootstrapper; read it through State so that the dependent Enabled
        /// properties get change notifications.
        /// </summary>
        private InstallationState _state;

        private string _version;
        private RelayCommand _licenseCommand;
        private RelayCommand _installCommand;
        private RelayCommand _uninstallCommand;
        private RelayCommand _optionCommand;

        private RelayCommand _repairCommand;
        private RelayCommand _launchCommand;
        private RelayCommand _exitCommand;
        private RelayCommand _optionOkCommand;

        private string _progressTitle;
        private Thickness _progressTitleMargin = new Thickness(0);
        private string _progressText;

        /// <summary>
        /// Backing field for IsOptionOpened, which is true while the options view is shown;
        /// OptionCommand stays disabled while it is true.
        /// </summary>
        private bool _isOptionOpened;

        #region constructor
        /// <summary>
        /// Subscribes to the engine events before the engine raises them, so the instance must
        /// exist before detection starts. Assigning CreateDesktopShortcut here goes through its
        /// setter: the field starts as false, so the setter writes "yes" to the engine variable
        /// straight away.
        /// </summary>
        public ScBaViewModel(BootstrapperApplication bootstrapper)
        {
            this.Bootstrapper = bootstrapper;

            // Wire-up Engine events
            this.Bootstrapper.DetectBegin += this.DetectBegin;
            this.Bootstrapper.DetectComplete += this.DetectComplete;
            this.Bootstrapper.PlanComplete += this.PlanComplete;
            this.Bootstrapper.ExecuteMsiMessage += this.ExecuteMsiMessage;
            this.Bootstrapper.Error += this.ExecuteError;
            this.Bootstrapper.ApplyComplete += this.ApplyComplete;
            CreateDesktopShortcut = true; //default is create 
        }
        #endregion
        public BootstrapperApplication Bootstrapper { get; private set; }

        public LaunchAction PlannedAction { get; private set; }

        /// <summary>
        /// Holds the State that was current just before Apply started. ExecuteError rolls back to
        /// it, and ApplyComplete compares against it to tell whether the apply was abandoned.
        /// </summary>
        public InstallationState PreApplyState { get; set; }

        /// <summary>
        /// The setter raises a notification for every property derived from the state, even when
        /// the value does not change, so bindings on the Enabled flags and the command buttons
        /// re-query.
        /// </summary>
        public InstallationState State
        {
            get
            {
                return _state;
            }
            set
            {
                _state = value;
                RaisePropertyChanged("InstallEnabled");
                RaisePropertyChanged("ProgressEnabled");
                RaisePropertyChanged("ProgressTitleEnabled");
                RaisePropertyChanged("ProgressTextEnabled");
                RaisePropertyChanged("UninstallEnabled");
                RaisePropertyChanged("LaunchEnabled");
                RaisePropertyChanged("ExitEnabled");
            }
        }

        /// <summary>
        /// Raw HRESULT status from the last ApplyComplete; zero is not forced here, it is whatever
        /// the engine reported.
        /// </summary>
        public int ApplyCompleteResult { get; private set; }

        /// <summary>
        /// The getter returns the engine variable after FormatString, so any variable references in
        /// it are expanded; it returns null when the variable is not defined. The setter compares
        /// against the raw, unformatted value, and it only logs and raises a notification when that
        /// raw value changes.
        /// </summary>
        public string InstallDirectory
        {
            get
            {
                if (this.Bootstrapper.Engine.StringVariables.Contains(BURN_BUNDLE_INSTALL_DIRECTORY_VARIABLE))
                {
                    return this.Bootstrapper.Engine.FormatString(this.Bootstrapper.Engine.StringVariables[BURN_BUNDLE_INSTALL_DIRECTORY_VARIABLE]);
                }

                return null;
            }
            set
            {
                if (this.Bootstrapper.Engine.StringVariables[BURN_BUNDLE_INSTALL_DIRECTORY_VARIABLE] != value)
                {
                    this.Bootstrapper.Engine.StringVariables[BURN_BUNDLE_INSTALL_DIRECTORY_VARIABLE] = value;

                    this.Bootstrapper.Engine.Log(LogLevel.Verbose, "InstallDirectory set to :" + value);
                    this.RaisePropertyChanged("InstallDirectory");
                }
            }
        }

        public string Version
        {
            get
            {
                if (String.IsNullOrEmpty(_version))
                {
                    _version = this.Bootstrapper.Engine.StringVariables.Contains("WixBundleVersion") ? String.Format("v{0}", this.Bootstrapper.Engine.StringVariables["WixBundleVersion"]) : "1.0.0.0";
                }

                return _version;
            }
        }

        public bool InstallEnabled
        {
            get { return InstallCommand.CanExecute(this); }
        }

        public bool ProgressEnabled
        {
            get { return InstallationState.Applying == State; }
        }

        public bool ProgressTitleEnabled
        {
            // Uses ordering rather than equality, so it depends on the declaration order of
            // InstallationState: Applying and every state declared after it enable the progress
            // title.
            get { return InstallationState.Applying <= State; }
        }

        public bool ProgressTextEnabled
        {
            get { return InstallationState.Applying == State; }
        }

        public bool UninstallEnabled
        {
            get { return UninstallCommand.CanExecute(this); }
        }

        public bool LaunchEnabled
        {
            get { return LaunchCommand.CanExecute(this); }
        }

        public bool ExitEnabled
        {
            // Exit is offered only when nothing is being applied and Launch is unavailable, so
            // after a successful install that found ScApp.exe the user sees Launch instead of
            // Exit.
            get { return InstallationState.Applying != State && !LaunchEnabled; }
        }

        public string ProgressTitle
        {
            get
            {
                return this._progressTitle;
            }
            set
            {
                if (this._progressTitle != value)
                {
                    this._progressTitle = value;
                    this.RaisePropertyChanged("ProgressTitle");
                }
            }
        }

        /// <summary>
        /// Moved by ApplyComplete to a bottom margin of 90 once the outcome text replaces the
        /// progress display.
        /// </summary>
        public Thickness ProgressTitleMargin
        {
            get
            {
                return _progressTitleMargin;
            }
            set
            {
                if (_progressTitleMargin != value)
                {
                    this._progressTitleMargin = value;
                    this.RaisePropertyChanged("ProgressTitleMargin");
                }
            }
        }

        public string ProgressText
        {
            get
            {
                return this._progressText;
            }
            set
            {
                if (this._progressText != value)
                {
                    this._progressText = value;
                    this.RaisePropertyChanged("ProgressText");
                }
            }
        }


        public bool IsOptionOpened
        {
            get
            {
                return _isOptionOpened;
            }
            set
            {
                if (value == _isOptionOpened)
                    return;
                _isOptionOpened = value;
                this.RaisePropertyChanged("IsOptionOpened");
            }
        }

        private bool _showPathError;
        /// <summary>
        /// Set as a side effect of CheckInstallDirectory, the can-execute check of OptionOkCommand,
        /// so it follows every re-query of that command.
        /// </summary>
        public bool ShowPathError
        {
            get
            {
                return _showPathError;
            }
            set
            {
                if (value == _showPathError)
                    return;
                _showPathError = value;
                this.RaisePropertyChanged("ShowPathError");
            }
        }

        private bool _createDesktopShortcut;
        public bool CreateDesktopShortcut
        {
            get
            {
                return _createDesktopShortcut;
            }
            set
            {
                if (value == _createDesktopShortcut) return;
                _createDesktopShortcut = value;
                // Stored as the strings "yes" or "no"; the engine only sees this after a change,
                // because the equality check above returns early.
                Bootstrapper.Engine.StringVariables["CreateDesktopShortcut"] = value ? "yes" : "no"; //used internally
                this.RaisePropertyChanged("CreateDesktopShortcut");
            }
        }

        private bool _shareHardware;
        public bool ShareHardware
        {
            get
            {
                return this._shareHardware;
            }
            set
            {
                if (value == _shareHardware) return; //is not modified
                _shareHardware = value;
                // Uses "True" or "False", not "yes" or "no". Because the field starts false, the
                // engine variable is not written until the value first becomes true.
                Bootstrapper.Engine.StringVariables["ShareHardware"] = value ? "True" : "False"; //used internally
                this.RaisePropertyChanged("ShareHardware");
            }
        }

        /// <summary>
        /// Runs at the start of each detection. It resets the planned action and progress text, and
        /// maps the installed flag to DetectedPresent or DetectedAbsent, which in turn decides
        /// whether Install or Repair and Uninstall are enabled.
        /// </summary>
        private void DetectBegin(object sender, DetectBeginEventArgs e)
        {
            this.State = e.Installed ? InstallationState.DetectedPresent : InstallationState.DetectedAbsent;
            this.PlannedAction = LaunchAction.Unknown;
            this.ProgressText = null;
        }

        private void DetectComplete(object sender, DetectCompleteEventArgs e)
        {
            // Command-line values are applied before any automatic plan, so a passed InstallFolder
            // or ShareHardware is already in the engine when Plan runs.
            ParseCommandLine();

            // An uninstall request is planned even if detection reported a failure status; the
            // status check only applies to the other actions.
            if (LaunchAction.Uninstall == this.Bootstrapper.Command.Action)
            {
                this.Bootstrapper.Engine.Log(LogLevel.Verbose, "Invoking automatic plan for uninstall");
                this.Plan(LaunchAction.Uninstall);
            }
            else if (Hresult.Succeeded(e.Status))
            {
                // In full display mode nothing is planned here; the user drives the plan through
                // the Install, Repair or Uninstall commands.
                if (this.Bootstrapper.Command.Display != Display.Full)
                {
                    this.Bootstrapper.Engine.Log(LogLevel.Verbose, "Invoking automatic plan for non-interactive mode.");
                    this.Plan(this.Bootstrapper.Command.Action);
                }
            }
            else
            {
                this.State = InstallationState.Failed;
            }
        }

        private void PlanComplete(object sender, PlanCompleteEventArgs e)
        {
            if (Hresult.Succeeded(e.Status))
            {
                // Saved before switching to Applying so that ExecuteError and ApplyComplete can
                // detect a cancelled or abandoned apply.
                this.PreApplyState = this.State;
                this.State = InstallationState.Applying;

                // Passes a zero window handle to Apply; the engine result arrives later through
                // ApplyComplete.
                this.Bootstrapper.Engine.Apply(IntPtr.Zero);
            }
            else
            {
                this.State = InstallationState.Failed;
            }
        }

        private void ExecuteMsiMessage(object sender, ExecuteMsiMessageEventArgs e)
        {
            // Locks on the view model so that progress updates and error handling, which both run
            // from engine callbacks, do not interleave.
            lock (this)
            {
                // Update the progress text
                if (InstallMessage.ActionStart == e.MessageType)
                {
                    this.ProgressText = e.Message;
                }

                // Every MSI message is acknowledged with Ok, whatever its type; only ActionStart
                // messages change the visible text.
                e.Result = Result.Ok;
            }
        }

        /// <summary>
        /// Process a message for display to user interface.
        /// </summary>
        /// <param name="sender">Sender of the message.</param>
        /// <param name="e">Additional message arguments.</param>
        private void ExecuteError(object sender, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs e)
        {
            MessageBoxResult result;

            lock (this)
            {
                // Ignore errors when they occur while not applying (initializing or detecting) or
                // if the error is for an already installed package.
                if ((InstallationState.Applying != this.State) || (1223 == e.ErrorCode)) // 1223 == ERROR_CANCELLED
                {
                    // Rolling back to PreApplyState also makes ApplyComplete skip its outcome
                    // update, because State then equals PreApplyState.
                    this.State = this.PreApplyState;
                    return;
                }

                if (Display.Full == this.Bootstrapper.Command.Display)
                {
                    MessageBoxButton buttons = MessageBoxButton.OK;
                    // Only the low four bits of UIHint choose the buttons. For example, a hint of
                    // 0x14 masks to 4 and gives YesNo; values that are not listed, such as 2, fall
                    // back to OK.
                    switch (e.UIHint & 15)
                    {
                        case 0: buttons = MessageBoxButton.OK; break;
                        case 1: buttons = MessageBoxButton.OKCancel; break;
                        case 3: buttons = MessageBoxButton.YesNoCancel; break;
                        case 4: buttons = MessageBoxButton.YesNo; break;
                    }
                    result = MessageBoxResult.None;
                    // Invoke is synchronous, so result holds the user's choice when the next line
                    // runs; the box is shown on the main view's dispatcher thread.
                    ScBA.MainView.Dispatcher.Invoke(new Action(() =>
                    {
                        result = MessageBox.Show(ScBA.MainView, e.ErrorMessage, "System Chronicle", buttons, MessageBoxImage.Error);
                    }));
                    // The choice is passed back only when the masked hint equals the numeric value
                    // of the chosen MessageBoxButton. With hint 2, buttons is OK (0), 2 is not 0,
                    // and e.Result is left untouched.
                    if ((e.UIHint & 15) == (int)buttons) e.Result = (Result)result;
                }
            }
        }

        /// <summary>
        /// The apply is complete, either successfully or otherwise.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Additional event arguments.</param>
        private void ApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            this.ApplyCompleteResult = e.Status;

            // In non-full modes the UI closes itself: passive mode closes the main view, while
            // other non-full modes shut down the dispatcher directly.
            if (Display.Full != this.Bootstrapper.Command.Display)
            {
                if (Display.Passive == this.Bootstrapper.Command.Display)
                {
                    this.Bootstrapper.Engine.Log(LogLevel.Verbose, "Automatically closing the window for non-interactive install");

                    ScBA.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ScBA.MainView.Close();
                    }));
                }
                else
                {
                    ScBA.Dispatcher.InvokeShutdown();
                }
            }
            else if (Hresult.Succeeded(e.Status) && LaunchAction.UpdateReplace == PlannedAction)
            {
                // When automatically updating, the engine is not told to activate the UI
                // for maintenance mode. This means there's no way for the user to click the
                // close button. So just automatically close the app on successful apply.
                this.Bootstrapper.Engine.Log(LogLevel.Verbose, "Automatically closing the window since update successful.");

                ScBA.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ScBA.MainView.Close();
                }));
            }

            // Skipped when ExecuteError has already restored PreApplyState. Otherwise, for
            // example, a successful Install sets Applied and shows the title "Install Completed".
            if (this.State != this.PreApplyState)
            {
                this.State = Hresult.Succeeded(e.Status) ? InstallationState.Applied : InstallationState.Failed;

                this.ProgressText = string.Empty;
                this.ProgressTitle = string.Format("{0} {1}", this.PlannedAction, Hresult.Succeeded(e.Status) ? "Completed" : "Failed");
                this.ProgressTitleMargin = new Thickness(0, 0, 0, 90);
            }
        }

        /// <summary>
        /// Method to launch the license agreement.
        /// </summary>
        private void LaunchLicense()
        {
            // Eula.htm is looked up next to the executing assembly; GetDirectoryName can return
            // null, and then nothing is launched.
            string directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (directory != null)
            {
                ScBA.LaunchUrl(Path.Combine(directory, "Eula.htm"));
            }
        }

        /// <summary>
        /// Starts the install.
        /// </summary>
        private void DoInstall(object o)
        {
            // The share-hardware dialog is modal and bound to this instance, so the user's choice
            // is written back through ShareHardware before planning. Passing ShareHardware=yes on
            // the command line skips the dialog.
            if (!ShareHardware)
            {
                ShareHardwareDialog dialog = new ShareHardwareDialog();
                dialog.Owner = ScBA.MainView;
                dialog.DataContext = this;
                dialog.ShowDialog();
            }

            Plan(LaunchAction.Install);
        }

        /// <summary>
        /// Plans the action, including setting the bootstrapper action so the appropriate plan is made.
        /// </summary>
        /// <param name="action">Action to plan.</param>
        private void Plan(LaunchAction action)
        {
            PlannedAction = action;
            // The title is built from the enum name: Install gives "Installing", Repair
            // "Repairing" and Uninstall "Uninstalling".
            this.ProgressTitle = String.Format("{0}ing", action);
            // Only requests the plan; PlanComplete picks up the result and starts Apply.
            this.Bootstrapper.Engine.Plan(PlannedAction);
        }

        /// <summary>
        /// Parse the command line for arguments of interest to this application.
        /// </summary>
        private void ParseCommandLine()
        {
            // Arguments are matched by case-insensitive prefix, and unrecognised arguments are
            // ignored. When a key appears more than once, the last occurrence wins.
            string[] args = this.Bootstrapper.Command.GetCommandLineArgs();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i].StartsWith("InstallFolder=", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Splits on the first '=' only, so a path that itself contains '=' is kept
                    // whole.
                    string[] split = args[i].Split(new[] { '=' }, 2);
                    // A relative value is resolved against the current directory. A rooted value
                    // such as D:\Apps replaces it, because Path.Combine returns the second path
                    // when that path is rooted.
                    InstallDirectory = Path.Combine(Environment.CurrentDirectory, split[1]);
                }
                else if (args[i].StartsWith("CreateDesktopShortcut=", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Any value that does not end in "yes", in any case, turns the shortcut off,
                    // including an empty value.
                    if (args[i].EndsWith("yes", StringComparison.InvariantCultureIgnoreCase)) CreateDesktopShortcut = true;
                    else CreateDesktopShortcut = false;
                }
                else if (args[i].StartsWith("ShareHardware=", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (args[i].EndsWith("yes", StringComparison.InvariantCultureIgnoreCase)) ShareHardware = true;
                    else ShareHardware = false;
                }
            }
        }

        /// <summary>
        /// Acts as the can-execute check of OptionOkCommand, so it updates ShowPathError every time
        /// the command is re-queried, not only when OK is pressed.
        /// </summary>
        private bool CheckInstallDirectory(object obj)
        {
            ShowPathError = !ValidateFilePath(InstallDirectory, true, false);
            return !ShowPathError;
        }
        /// <summary>
        /// Helper to check if a file path is valid.
        /// </summary>
        public static bool ValidateFilePath(string path, bool requireDirectory, bool includeFileName, bool requireFileName = false)
        {
            // Null or empty paths are rejected before any Path call, so the Path methods below
            // never receive null.
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            string root = null;
            string directory = null;
            string filename = null;
            try
            {
                root = Path.GetPathRoot(path);
                directory = Path.GetDirectoryName(path);
                if (includeFileName)
                {
                    filename = Path.GetFileName(path);
                }
            }
            catch (ArgumentException)
            {
                return false;
            }
            catch (PathTooLongException)
            {
                return false;
            }

            // A relative path such as "Apps\x" has no root and is rejected.
            if (string.IsNullOrEmpty(root))
            {
                return false;
            }

            // GetDirectoryName returns null for a bare root, so "C:\" is rejected while "C:\Apps"
            // passes with the directory "C:\".
            if (string.IsNullOrEmpty(directory))
            {
                return false;
            }

            // The file name is only checked when requireFileName is set; it is only computed when
            // includeFileName is set, so requiring without including always fails here.
            if (requireFileName)
            {
                if (string.IsNullOrEmpty(filename))
                {
                    return false;
                }
                else if (filename.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                {
                    return false;
                }
            }

            return true;
        }

        #region Commands
        public RelayCommand LicenseCommand
        {
            get
            {
                if (null == _licenseCommand)
                {
                    _licenseCommand = new RelayCommand(
                        param => this.LaunchLicense());
                }
                return _licenseCommand;
            }
        }

        public RelayCommand InstallCommand
        {
            get
            {
                if (null == _installCommand)
                {
                    _installCommand = new RelayCommand(
                        param => this.DoInstall(null),
                        param => this.State == InstallationState.DetectedAbsent);
                }
                return _installCommand;
            }
        }

        public RelayCommand OptionCommand
        {
            get
            {
                if (null == _optionCommand)
                {
                    _optionCommand = new RelayCommand(
                        param => this.ExecuteOptionCommand(null),
                        param => !this.IsOptionOpened && InstallCommand.CanExecute(param));
                }
                return _optionCommand;
            }
        }
        /// <summary>
        /// Validates and closes the optionview. Gets called when pressing the option's view OK button.
        /// </summary>
        public RelayCommand OptionOkCommand
        {
            get
            {
                if (null == _optionOkCommand)
                {
                    _optionOkCommand = new RelayCommand(
                        param =>
                        {
                            // Closes the view and clears the error; it can only run when
                            // CheckInstallDirectory accepted the current folder.
                            IsOptionOpened = false; ShowPathError = false;
                        },
                        this.CheckInstallDirectory);
                }
                return _optionOkCommand;
            }
        }
        public RelayCommand RepairCommand
        {
            get
            {
                if (null == _repairCommand)
                {
                    _repairCommand = new RelayCommand(
                        param => this.Plan(LaunchAction.Repair),
                        param => this.State == InstallationState.DetectedPresent);
                }
                return _repairCommand;
            }
        }

        /// <summary>
        /// Called when the option's view is opened. This opens the option's view.
        /// </summary>
        /// <param name="obj"></param>
        private void ExecuteOptionCommand(object obj)
        {
            IsOptionOpened = true;
        }


        private RelayCommand _browseCommand;
        public RelayCommand BrowseCommand
        {
            get
            {
                if (null == _browseCommand)
                {
                    _browseCommand = new RelayCommand(
                        o =>
                        {
                            // The WinForms folder browser is disposed after use. The current
                            // install folder seeds the dialog, and only an OK result changes it.
                            using (var browseDialog = new Forms.FolderBrowserDialog())
                            {
                                browseDialog.Description = "Select installation folder:" + Environment.NewLine + "(eg: C:\\Program Files\\System Chronicle)";
                                browseDialog.RootFolder = Environment.SpecialFolder.MyComputer;
                                browseDialog.SelectedPath = InstallDirectory;

                                if (browseDialog.ShowDialog() == Forms.DialogResult.OK)
                                {
                                    this.InstallDirectory = browseDialog.SelectedPath;
                                }
                            };
                        }
                        );
                }
                return _browseCommand;
            }
        }

        public RelayCommand UninstallCommand
        {
            get
            {
                if (null == _uninstallCommand)
                {
                    _uninstallCommand = new RelayCommand(
                        param => this.Plan(LaunchAction.Uninstall),
                        param => this.State == InstallationState.DetectedPresent);
                }
                return _uninstallCommand;
            }
        }

        public RelayCommand LaunchCommand
        {
            get
            {
                if (null == _launchCommand)
                {
                    _launchCommand = new RelayCommand(
                        param =>
                        {
                            var cursor = ScBA.MainView.Cursor;
                            // The wait cursor is restored in finally whether or not the start
                            // succeeds.
                            ScBA.MainView.Cursor = Cursors.Wait;
                            try
                            {
                                // Explicitly disable elevation as PackageManger and ScClient can't run elevated.
                                Process.Start(new ProcessStartInfo(string.Format("{0}\\ScApp.exe", Bootstrapper.Engine.FormatString(InstallDirectory))) { UseShellExecute = false, WorkingDirectory = Bootstrapper.Engine.FormatString(InstallDirectory) });
                                // Shutdown only happens after Process.Start returns without
                                // throwing; on an exception the installer window stays open and
                                // the error is only logged.
                                ScBA.Dispatcher.InvokeShutdown();
                            }
                            catch (Exception e)
                            {
                                Bootstrapper.Engine.Log(LogLevel.Verbose, "Process.Start Exception:\n" + e);
                            }
                            finally
                            {
                                ScBA.MainView.Cursor = cursor;
                            }
                        },
                        param => this.State == InstallationState.Applied
                            && InstallDirectory != null && File.Exists(string.Format("{0}\\ScApp.exe", Bootstrapper.Engine.FormatString(InstallDirectory))));
                }
                return _launchCommand;
            }
        }

        public RelayCommand ExitCommand
        {
            get
            {
                if (null == _exitCommand)
                {
                    _exitCommand = new RelayCommand(
                        param => ScBA.Dispatcher.InvokeShutdown(),
                        param => InstallationState.Applying != this.State);
                }
                return _exitCommand;
            }
        }
        #endregion

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // The null-conditional call makes notification a no-op when no view has subscribed
            // yet, for example during constructor setup.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion INotifyPropertyChanged
    }
}
