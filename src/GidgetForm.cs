/*
 * Shows a borderless, transparent strip on the desktop whose one label scrolls vertically in and
 * out of view, each pass showing the result of the next configured gidget. The constructor builds
 * the tray menu and calls Initialize. Initialize loads or creates a JSON configuration under the
 * local application data folder, positions the form, fills a round-robin queue and starts the
 * timers. Two animation timers hand control back and forth: each moves the label one pixel per
 * tick and, once the label is fully off the form, processes the next gidget and starts the other
 * timer. A shared pause flag and the open tray menu make every timer tick return early.
 * Configuration dialogs apply their changes by launching a new process with the configuration path
 * as its argument and exiting this one.
 */
using Serilog;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Gidget.Enums;
using Gidget.Providers;
using Gidget.Properties;
using Gidget.Services;
using Newtonsoft.Json;

namespace Gidget
{
    public partial class GidgetForm : Form
    {
        /// <summary>
        /// Default configuration file name, used when the first command-line argument does not name
        /// an existing file.
        /// </summary>
        private static readonly string ConfigurationFileName = "GidgetConfig.json";

        /// <summary>
        /// Process environment variable set to the active configuration name before each gidget is
        /// processed.
        /// </summary>
        private static readonly string GidgetConfigNameEnvironmentVariable = "GIDGET_CONFIG_NAME";

        /// <summary>
        /// Reasserts TopMost on each tick while the StayOnTop setting is on; its interval reuses
        /// AnimationInInterval.
        /// </summary>
        private readonly Timer _stayOnTopTimer = new Timer();

        /// <summary>
        /// Moves the label up one pixel per tick and alternates with the out timer, handing over
        /// whenever the label leaves the form.
        /// </summary>
        private readonly Timer _animationTimerIn = new Timer();

        private readonly Timer _animationTimerOut = new Timer();

        /// <summary>
        /// When true, every timer handler returns immediately; set while a dialog is open or while
        /// the label's mouse-down handler runs.
        /// </summary>
        private bool _pauseAllTimers;

        /// <summary>
        /// Starts as a default configuration and is replaced by Initialize and by every
        /// SaveGidgetConfiguration call.
        /// </summary>
        private GidgetConfig _gidgetConfiguration = new GidgetConfig(true);

        /// <summary>
        /// Gidgets cycle through this queue: each one is dequeued, processed and enqueued again at
        /// the back.
        /// </summary>
        private readonly Queue<Gidget> _gidgetQueue = new Queue<Gidget>();

        public GidgetForm()
        {
            // Must run first, because the notify icon and label it creates are configured below.
            InitializeComponent();

            try
            {
                // A failure here is reported but startup continues, and later Log calls go to
                // whatever logger was already set, which by default is Serilog's silent one.
                InitializeLogger();
            }
            catch (Exception e)
            {
                MessageBox.Show(
                    "Unable to initialize logger: " + e.Message,
                    @"Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }

            Log.Information("Setting Form Transparency");
            // Black is also the transparency key, so the form background disappears and only
            // non-black label pixels show; a configured text color of black would be invisible as
            // well.
            BackColor = Color.Black;
            TransparencyKey = Color.Black;
            Log.Information($"Form Transparency Set; {nameof(BackColor)}: {BackColor}, {nameof(TransparencyKey)}: {TransparencyKey}");

            try
            {
                Log.Information("Configuring ContextMenuStrip");
                gidgetNotifyIcon.Icon = Resources.gidget_icon;
                gidgetNotifyIcon.ContextMenuStrip = new ContextMenuStrip();

                // These items end up below the configuration-name header and separator that
                // Initialize inserts at the top.
                gidgetNotifyIcon.ContextMenuStrip.Items.Add(
                    "Configuration",
                    Resources.settings2,
                    ConfigurationMenuItemOnClick);

                gidgetNotifyIcon.ContextMenuStrip.Items.Add(
                    "Switch Configuration",
                    Resources.change2,
                    SwitchConfigurationMenuItemOnClick);

                gidgetNotifyIcon.ContextMenuStrip.Items.Add(
                    "Restart",
                    Resources.restart,
                    RestartMenuItemOnClick);

                gidgetNotifyIcon.ContextMenuStrip.Items.Add(
                    "Exit",
                    Resources.exit,
                    ExitMenuItemOnClick);

                gidgetNotifyIcon.Visible = true;
                Log.Information("ContextMenuStrip Configured & Menu Items Added");

                // Errors raised while loading configuration or starting the animation are shown in
                // a message box instead of ending the program.
                Initialize();
            }
            catch (ApplicationFolderException afe)
            {
                string message = "Unable to locate application folder.";
                Log.Error(afe, message);

                MessageBox.Show(
                    message,
                    @"Gidget Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            catch (Exception e)
            {
                MessageBox.Show(
                    @"General Exception Encountered: " + e.Message + @".",
                    @"Gidget Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern bool ReleaseCapture();

        protected override CreateParams CreateParams
        {
            get
            {
                // Read by Windows Forms when the window handle is created, so the extra style
                // applies from the start.
                CreateParams createParams = base.CreateParams;
                createParams.ExStyle |= 0x80; // Turn on toolwindow
                return createParams;
            }
        }

        private string GetGoogleCloudJsonKey()
        {
            // The credential JSON comes from an embedded byte resource decoded with the system
            // default encoding.
            return Encoding.Default.GetString(Resources.gidget_765c3edaf6d1);
        }

        private Serilog.Sinks.GoogleCloudLogging.GoogleCloudLoggingSinkOptions GetCloudLoggingSinkOptions()
        {
            return new Serilog.Sinks.GoogleCloudLogging.GoogleCloudLoggingSinkOptions
            {
                ProjectId = @"YOUR_GCP_PROJECT_ID",
                ResourceType = @"global",
                UseJsonOutput = true,
                LogName = @"Gidget",
                GoogleCredentialJson = GetGoogleCloudJsonKey()
            };
        }

        private void InitializeLogger()
        {
            // Each event is enriched with machine name, user name, instance id and configuration
            // name, and the cloud sink is the only destination configured.
            Log.Logger = new LoggerConfiguration()
                .Enrich.WithMachineName()
                .Enrich.WithEnvironmentUserName()
                .Enrich.WithInstanceId()
                .Enrich.WithGidgetConfigName()
                .WriteTo.GoogleCloudLogging(GetCloudLoggingSinkOptions())
                .CreateLogger();

            Log.Information("Logger Initialized");
        }
        
        private void RestartMenuItemOnClick(object sender, EventArgs e)
        {
            Log.Information(@"Restarting Application");
            RestartApplication();
        }

        private void SwitchConfigurationMenuItemOnClick(object sender, EventArgs e)
        {
            // Pauses the timers so the label stays still while the modal dialog is open.
            _pauseAllTimers = true;
            string localApplicationDataDirectoryPath = GetLocalApplicationDataDirectoryPath();
            // The dialog lists the configuration files in the application folder and preselects
            // the one in use.
            var gidgetSwitchConfigurationForm = new GidgetSwitchConfigurationForm(GetGidgetConfigurationFilePath(localApplicationDataDirectoryPath), localApplicationDataDirectoryPath);
            gidgetSwitchConfigurationForm.ShowDialog();

            if (gidgetSwitchConfigurationForm.DialogResult == DialogResult.Yes)
            {
                // The chosen file name is joined to the folder, giving a full path for the new
                // process; because restarting ends this process, the dispose and unpause below
                // only run when the user did not confirm.
                RestartApplication(Path.Combine(GetLocalApplicationDataDirectoryPath(), gidgetSwitchConfigurationForm.SelectedConfigurationFile));
            }

            gidgetSwitchConfigurationForm.Dispose();

            _pauseAllTimers = false;
        }

        private void ConfigurationMenuItemOnClick(object sender, EventArgs e)
        {
            _pauseAllTimers = true;
            var gidgetConfigForm = new GidgetConfigForm(_gidgetConfiguration);
            gidgetConfigForm.ShowDialog();

            if (gidgetConfigForm.DialogResult == DialogResult.Yes)
            {
                string gidgetConfigurationFilePath = GetGidgetConfigurationFilePath(GetLocalApplicationDataDirectoryPath());
                // Writes the edited configuration to the file in use, then the restart reloads it
                // in a fresh process.
                SaveGidgetConfiguration(gidgetConfigurationFilePath, gidgetConfigForm.GidgetConfiguration);
                RestartApplication(gidgetConfigurationFilePath);
            }

            gidgetConfigForm.Dispose();

            _pauseAllTimers = false;
        }

        private void ExitMenuItemOnClick(object sender, EventArgs e)
        {
            ExitApplication();
        }

        private bool IsTimerBypassEnabled()
        {
            // Ticks are skipped while the pause flag is set or the tray menu is open, so the label
            // freezes in place meanwhile.
            return _pauseAllTimers || gidgetNotifyIcon.ContextMenuStrip.Visible;
        }

        private string GetLocalApplicationDataDirectoryPath()
        {
            // SpecialFolderOption.Create creates the base local application data folder if it is
            // missing; the Gidget subfolder itself is created in Initialize.
            return Path.Combine(
                Environment.GetFolderPath(
                    Environment.SpecialFolder.LocalApplicationData,
                    Environment.SpecialFolderOption.Create),
                "Gidget");
        }

        private void SaveGidgetConfiguration(string gidgetConfigurationFilePath, GidgetConfig gidgetConfiguration)
        {
            // Overwrites the whole file with indented JSON and then makes the saved object the
            // live configuration, so every save also changes what the form uses.
            File.WriteAllText(
                gidgetConfigurationFilePath,
                JsonConvert.SerializeObject(
                    gidgetConfiguration,
                    Formatting.Indented));

            _gidgetConfiguration = gidgetConfiguration;
        }

        private string GetGidgetConfigurationFilePath(string applicationDirectoryPath)
        {
            // Element 0 is the executable, so args[1] is the first user argument, such as the path
            // RestartApplication passes.
            string[] args = Environment.GetCommandLineArgs();
            string configurationFileName = ConfigurationFileName;
            if (args.Length > 1)
            {
                // Path.Combine returns args[1] unchanged when it is rooted, so both forms work:
                // "Work.json" resolves inside the folder, and a full path from a restart is used
                // as is. A name that does not exist falls back to the default file.
                if (File.Exists(Path.Combine(applicationDirectoryPath, args[1])))
                {
                    configurationFileName = args[1];
                }
            }

            return Path.Combine(applicationDirectoryPath, configurationFileName);
        }

        private GidgetConfig GetGidgetConfiguration(string applicationDirectoryPath)
        {
            string gidgetConfigurationFilePath = GetGidgetConfigurationFilePath(applicationDirectoryPath);
            // On first run a default configuration is written so the read below always finds a
            // file.
            if (!File.Exists(gidgetConfigurationFilePath))
            {
                SaveGidgetConfiguration(gidgetConfigurationFilePath, new GidgetConfig(true));
            }

            GidgetConfig configuration;

            // Load Configuration via Stream
            using (FileStream fileStream = File.OpenRead(gidgetConfigurationFilePath))
            using (StreamReader streamReader = new StreamReader(fileStream))
            {
                configuration = JsonConvert.DeserializeObject<GidgetConfig>(streamReader.ReadToEnd());
            }

            // Ensures new configuration properties (from new releases) will be added to configuration
            SaveGidgetConfiguration(gidgetConfigurationFilePath, configuration);

            return configuration;
        }

        private void RestartApplication(string customConfigurationFilePath = null)
        {
            string gidgetConfigurationFilePath = GetGidgetConfigurationFilePath(GetLocalApplicationDataDirectoryPath());
            // Location of the running executable, relaunched below with a configuration path
            // argument.
            string entryAssemblyLocation = Assembly.GetEntryAssembly()?.Location;

            if (entryAssemblyLocation == null)
            {
                throw new InvalidOperationException();
            }

            // Starts the new instance before exiting, passing either the requested path or the
            // configuration file in use now.
            System.Diagnostics.Process.Start(entryAssemblyLocation, customConfigurationFilePath ?? gidgetConfigurationFilePath);
            ExitApplication();
        }

        private void ExitApplication()
        {
            // Hidden first so the tray icon is removed before the process is terminated.
            gidgetNotifyIcon.Visible = false;
            Environment.Exit(0);
        }

        private void Initialize()
        {
            string applicationDirectoryPath = GetLocalApplicationDataDirectoryPath();
            Log.Information($@"Application Directory Path: {applicationDirectoryPath}");

            if (!Directory.Exists(applicationDirectoryPath))
            {
                Directory.CreateDirectory(applicationDirectoryPath);
            }

            _gidgetConfiguration = GetGidgetConfiguration(applicationDirectoryPath);
            Log.Information(@"Loaded Configuration {@_gidgetConfiguration}", _gidgetConfiguration);

            gidgetNotifyIcon.Text = _gidgetConfiguration.ConfigurationName;
            // Inserting the separator and then the label at index 0 leaves the configuration name
            // as the first menu entry, above the separator and the constructor's items.
            gidgetNotifyIcon.ContextMenuStrip.Items.Insert(0, new ToolStripSeparator());
            gidgetNotifyIcon.ContextMenuStrip.Items.Insert(0, new ToolStripLabel(_gidgetConfiguration.ConfigurationName));
            Log.Information($@"Gidget Notification Icon Tooltip & Menu Header Set: {_gidgetConfiguration.ConfigurationName}");

            messageLbl.ForeColor = ColorTranslator.FromHtml(_gidgetConfiguration.Color);
            Log.Information($"Message Label Color Set to {messageLbl.ForeColor}");

            // Restores the position saved the last time the label's mouse-down handler ran.
            SetDesktopLocation(_gidgetConfiguration.GetActiveGidgetLocation().LocationX, _gidgetConfiguration.GetActiveGidgetLocation().LocationY);
            Log.Information($"Desktop Location Set; X: {Location.X}, Y: {Location.Y}");

            SaveGidgetConfiguration(GetGidgetConfigurationFilePath(GetLocalApplicationDataDirectoryPath()), _gidgetConfiguration);

            // Cleared because Initialize refills the queue from scratch.
            _gidgetQueue.Clear();

            // The form and label span the whole virtual screen width; the label's X comes from
            // LabelOffsetFromRight and its Y starts at 0.
            Width = SystemInformation.VirtualScreen.Width;
            messageLbl.Width = SystemInformation.VirtualScreen.Width;
            messageLbl.Location = new Point(_gidgetConfiguration.GetActiveGidgetLocation().LabelOffsetFromRight, 0);

            Log.Information("Initial Population of Gidget Queue");
            foreach (var gidget in _gidgetConfiguration.Gidgets)
            {
                _gidgetQueue.Enqueue(gidget);
                Log.Information("Added {@gidget}", gidget);
            }
            Log.Information($"Gidget Queue Populated w/ {_gidgetConfiguration.Gidgets.Count} Gidget(s)");

            // Handlers are removed before being added so a repeated Initialize never attaches one
            // twice; removing a handler that is not attached does nothing.
            _stayOnTopTimer.Stop();
            _stayOnTopTimer.Tick -= StayOnTopTimerOnTick;
            if (_gidgetConfiguration.StayOnTop)
            {
                _stayOnTopTimer.Tick += StayOnTopTimerOnTick;
                _stayOnTopTimer.Interval = _gidgetConfiguration.AnimationInInterval;
                _stayOnTopTimer.Start();
            }

            _animationTimerIn.Stop();
            _animationTimerIn.Tick -= AnimateLabelIn;
            _animationTimerIn.Tick += AnimateLabelIn;
            _animationTimerIn.Interval = _gidgetConfiguration.AnimationInInterval;
            // Only the in timer starts here; the out timer below is configured but left stopped
            // until the in animation hands over.
            _animationTimerIn.Start();

            _animationTimerOut.Stop();
            _animationTimerOut.Tick -= AnimateLabelOut;
            _animationTimerOut.Tick += AnimateLabelOut;
            _animationTimerOut.Interval = _gidgetConfiguration.AnimationOutInterval;
            _animationTimerOut.Stop();
        }

        private void StayOnTopTimerOnTick(object sender, EventArgs e)
        {
            if (IsTimerBypassEnabled())
            {
                return;
            }

            TopMost = true;
        }

        /// <summary>
        /// Worked path: the label starts at Top 0 and the form is 40 high, so ticks move it to -40,
        /// where Top + Height reaches 0. The next gidget is then loaded while the label is hidden
        /// above, and the out timer takes over.
        /// </summary>
        private async void AnimateLabelIn(object sender, EventArgs e)
        {
            if (IsTimerBypassEnabled())
            {
                return;
            }

            messageLbl.Top -= 1;

            // Reaching Top 5 holds the label for AnimationDisplayDelay milliseconds; the timer is
            // stopped during the await, so no tick moves it meanwhile.
            if (messageLbl.Top == 5)
            {
                _animationTimerIn.Stop();
                await Task.Delay(_gidgetConfiguration.AnimationDisplayDelay);
                _animationTimerIn.Start();
            }

            if (messageLbl.Top + Height <= 0)
            {
                // New text is set while the label is out of view.
                ProcessNextGidget();
                _animationTimerIn.Stop();
                _animationTimerOut.Start();
            }
        }

        /// <summary>
        /// Mirrors AnimateLabelIn: the label comes down from -40, pauses at Top 5 and leaves at Top
        /// 40, where Top - Height reaches 0. The in timer then carries the next text up through 5
        /// to -40, so each text enters at one edge, pauses and leaves through the other.
        /// </summary>
        private async void AnimateLabelOut(object sender, EventArgs e)
        {
            if (IsTimerBypassEnabled())
            {
                return;
            }

            messageLbl.Top += 1;

            if (messageLbl.Top == 5)
            {
                _animationTimerOut.Stop();
                await Task.Delay(_gidgetConfiguration.AnimationDisplayDelay);
                _animationTimerOut.Start();
            }

            if (messageLbl.Top - Height >= 0)
            {
                ProcessNextGidget();
                _animationTimerIn.Start();
                _animationTimerOut.Stop();
            }
        }

        private void ProcessNextGidget()
        {
            // On an empty queue only a warning is logged and the label keeps its current text.
            if (_gidgetQueue.Any())
            {
                // Whatever the outcome, the gidget is enqueued again at the back; A, B, C becomes
                // B, C, A after processing A.
                var gidgetToProcess = _gidgetQueue.Dequeue();

                try
                {
                    ProcessGidget(gidgetToProcess);
                }
                catch (IndexOutOfRangeException iore)
                {
                    Log.Error(iore, "Gidget Processing Failed: {@gidgetToProcess}", gidgetToProcess);
                    // Moves straight on so the label still gets new text; if A fails this way in
                    // A, B, C, then B is processed and requeued before A, leaving C, B, A.
                    ProcessNextGidget(); // Go ahead and process the next gidget
                }
                catch (Exception exception)
                {
                    // Other failures are only logged, and the label keeps its previous text for
                    // this pass.
                    Log.Error(exception, "Gidget Processing Failed: {@gidgetToProcess}", gidgetToProcess);
                }

                _gidgetQueue.Enqueue(gidgetToProcess);
            }
            else
            {
                Log.Warning("Gidget Queue Empty");
            }
        }

        private void ProcessGidget(Gidget gidget)
        {
            // Set before any logging for this gidget, so code reading the variable in this process
            // sees the active configuration name.
            Environment.SetEnvironmentVariable(GidgetConfigNameEnvironmentVariable, _gidgetConfiguration.ConfigurationName);

            Log.Logger.Information("Processing {@gidget}", gidget);

            // The provider receives the criteria check and the notification sender as callbacks;
            // the string it returns becomes the label text.
            messageLbl.Text = new SqlProvider().Process(
                gidget,
                EvaluatePushoverCriteria,
                new PushoverService(_gidgetConfiguration).SendPushoverNotification);

            // The tooltip shows the gidget's name while its result is displayed.
            messageLblToolTip.SetToolTip(messageLbl, gidget.GidgetName);

            Log.Logger.Information("Processed {@gidget}, Result: {@result}", gidget, messageLbl.Text);
        }

        private bool EvaluatePushoverCriteria(string token, string op, string value, object actualValue)
        {
            // The token only has to be non-blank, and the threshold must parse as an int or the
            // result is false.
            if (string.IsNullOrWhiteSpace(token) || string.IsNullOrWhiteSpace(op) || string.IsNullOrWhiteSpace(value) || !int.TryParse(value, out int intValue))
            {
                return false;
            }

            // The actual value is parsed from its string form, and op is matched
            // case-insensitively against the enum names. For example, op "gte" with value "10" and
            // actual 12 gives true, while an actual value of null, "abc" or 12.5 gives false.
            if (int.TryParse(actualValue?.ToString(), out int actualInt) && Enum.TryParse(op, true, out CriteriaOperators actualOp))
            {
                switch (actualOp)
                {
                    case CriteriaOperators.EQ:
                        return actualInt == intValue;
                    case CriteriaOperators.NE:
                        return actualInt != intValue;
                    case CriteriaOperators.GT:
                        return actualInt > intValue;
                    case CriteriaOperators.LT:
                        return actualInt < intValue;
                    case CriteriaOperators.GTE:
                        return actualInt >= intValue;
                    case CriteriaOperators.LTE:
                        return actualInt <= intValue;
                }
            }

            // Reached when parsing fails or the operator is none of the six handled cases.
            return false;
        }

        private void MessageLbl_MouseDown(object sender, MouseEventArgs e)
        {
            // Pauses the timers so the label does not move while this handler runs.
            _pauseAllTimers = true;
            ReleaseCapture();
            // SendMessage returns only after the message is handled, so the location read next
            // reflects any move made during it.
            SendMessage(Handle, 0xA1, 0x02, 0);

            // The position goes into the active location entry and is written to the file in use,
            // and Initialize restores it on the next start.
            _gidgetConfiguration.GetActiveGidgetLocation().LocationX = Location.X;
            _gidgetConfiguration.GetActiveGidgetLocation().LocationY = Location.Y;
            SaveGidgetConfiguration(GetGidgetConfigurationFilePath(GetLocalApplicationDataDirectoryPath()), _gidgetConfiguration);

            _pauseAllTimers = false;
        }
    
        private void MessageLbl_MouseEnter(object sender, EventArgs e)
        {
            // Shows the move cursor whenever the pointer enters the label, whose mouse-down
            // handler moves the form.
            Cursor.Current = Cursors.SizeAll;
        }
    }
}
