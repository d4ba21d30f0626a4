/*
 * Starts the configurator, then shows a progress dialog that saves a configuration file in the
 * background. Main first lets only one copy run, using DetectIfAppIsRunning. On the first
 * ClickOnce run it asks the user whether to continue. It then checks that the three XML files are
 * present, loads user settings from the registry or fills in defaults, and runs the wizard window.
 * ConfigFileProgressBar runs two threads: one saves the file, and the other polls a static
 * progress counter every 100 ms and passes screen updates back to the UI thread. Both threads
 * share that counter.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Deployment.Application;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.IO;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WizardLibrary;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR
{
	/// <summary>
	/// Gives other code a static handle to the wizard window. The StartUpWindow constructor fills
	/// it in, so it holds the most recently built window.
	/// </summary>
	internal class StaticAccessModule : StartUpWindow
	{
		public static StartUpWindow Static_StartUpWindow = null;
	}

	/// <summary>
	/// Wizard window that holds the wizard pages, starting with the Welcome page, and contains the
	/// startup logic in Main.
	/// </summary>
	public class StartUpWindow : WizardForm
	{
		#region API and Constants
		const Int32 SW_HIDE = 0;
		const Int32 SW_SHOWNORMAL = 1;
		const Int32 SW_SHOWMINIMIZED = 2;
		const Int32 SW_SHOWMAXIMIZED = 3;
		const Int32 SW_SHOWNOACTIVATE = 4;
		const Int32 SW_RESTORE = 9;
		const Int32 SW_SHOWDEFAULT = 10;
        /// <summary>
        /// Win32 calls that DetectIfAppIsRunning uses to restore and activate the window of the
        /// copy already running.
        /// </summary>
        [DllImport("user32.dll")]
        static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("user32.dll")]
        static extern bool ShowWindowAsync(IntPtr hWnd, Int32 nCmdShow);
        [DllImport("user32.dll")]
        static extern bool IsIconic(IntPtr hWnd);  
		#endregion

		public StartUpWindow()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The Welcome page is added after InitializeComponent so that the designer layout of
			// the buttons and separator is already in place.
			this.Controls.AddRange(new Control[] {new Welcome()});

			StaticAccessModule.Static_StartUpWindow = this;

		}

		#region InitializeComponent
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StartUpWindow));
			this.SuspendLayout();

			this.finishButton.Location = new System.Drawing.Point(502, 329);
			this.nextButton.Location = new System.Drawing.Point(417, 329);
			this.backButton.Location = new System.Drawing.Point(342, 329);
			this.cancelButton.Location = new System.Drawing.Point(8, 329);
			this.helpButton.Location = new System.Drawing.Point(93, 329);
			this.separator.Location = new System.Drawing.Point(0, 314);
			this.separator.Size = new System.Drawing.Size(592, 8);

			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.ClientSize = new System.Drawing.Size(594, 368);
			this.Cursor = System.Windows.Forms.Cursors.Default;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "StartUpWindow";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Talvevan EZ-ZONE® CONFIGURATOR";

			this.ResumeLayout(false);
		}
		#endregion

		#region Main
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			try
			{
				// The handler is registered before any other work, so exceptions on the UI thread
				// during Application.Run reach it rather than the catch at the end of Main.
				ThreadExceptionHandler handler = new ThreadExceptionHandler();
				Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(handler.Application_ThreadException);

				// DetectIfAppIsRunning returns -1 after trying to end the other copy, so the loop
				// checks again. A result of 1 means the user declined, and Main exits. A result of
				// 0 means this is the only copy, and startup goes on.
				int intProcessIdentity = DetectIfAppIsRunning();
				while (intProcessIdentity < 0)
				{
					intProcessIdentity = DetectIfAppIsRunning();
				}
				if (intProcessIdentity > 0)
				{
					return;
				}

				// Prompt user to run the EZ-Zone Configurator after installing...
				if(ApplicationDeployment.IsNetworkDeployed && ApplicationDeployment.CurrentDeployment.IsFirstRun)
				{
					// Asked only on the first run of a ClickOnce install. Answering No ends Main
					// before the session is logged.
					DialogResult dr;
					dr = System.Windows.Forms.MessageBox.Show("EZ-Zone Configurator has been susessfully installed!\r\n\r\nDo you want to run the EZ-Zone Configurator now?", "EZ-ZONE® CONFIGURATOR", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
					if (dr == System.Windows.Forms.DialogResult.No)
					{
						return;
					}
				}
				// Written only after the single-copy check and the first-run prompt have let
				// startup continue.
				ErrorLog.WriteLogLine("\r\n############### Session Started - " + WatbusAPI.VersionNumber);
                // All three XML files must pass ValidityOfFile. If any fails, the else branch
                // below shows a reinstall message, logs the paths and exits without opening the
                // window.
                if (FileAPI.ValidityOfFile(FileAPI.appStartupPath, FileAPI.watbusTextXMLFileName) && FileAPI.ValidityOfFile(FileAPI.appStartupPath, FileAPI.mappingXMLFileName) && FileAPI.ValidityOfFile(FileAPI.appStartupPath, FileAPI.helpIDXMLFileName))
				{
					// The callback delegates are kept in static fields, and each gets a GCHandle.
					// No handle is freed here, so the delegates stay reachable for the life of the
					// process.
					WatbusAPI.readRequestDel = new ReadRequestDel(WatbusAPI.ReadRequest);
					WatbusAPI.gcHandleRequest = System.Runtime.InteropServices.GCHandle.Alloc(WatbusAPI.readRequestDel);
					
					WatbusAPI.recievedFrameDel = new RecievedFrameDel(WatbusAPI.RecievedFrame);
					WatbusAPI.gcHandleReceived = System.Runtime.InteropServices.GCHandle.Alloc(WatbusAPI.recievedFrameDel);
					WatbusAPI.Initialize();
					
					// The registry key is created before the saved settings are read from it.
					RegistryFunctions.CreateRegistryKey();
					Welcome.userSettings = new UserSettings();
					// If SetAdvancedCOMSettings returns false, the mapping file is reported as
					// corrupted, logged, and Main exits before any user settings are used.
					if (FileAPI.SetAdvancedCOMSettings()) //To copy the COM settings to local variables from Mapping.XML file.  Also to test if the Mapping.XML is not corrupted.
					{
						//To set the default user settings.
						if (!RegistryFunctions.GetRegistrySettings(ref Welcome.userSettings))
						{
							// Reached when GetRegistrySettings returns false, so every user
							// setting gets a default value before the window opens.
							Welcome.userSettings.copySettingsKeys.width = 378;
							Welcome.userSettings.copySettingsKeys.height = 340;
							Welcome.userSettings.editSettingsWindowKeys.locX = 0;
							Welcome.userSettings.editSettingsWindowKeys.locY = 0;
							// If the primary screen is larger than 640x480 in either direction,
							// the edit window takes 80 percent of the working area; for example, a
							// 1920x1040 working area gives 1536x832. Otherwise it is fixed at
							// 640x480.
							if (Screen.PrimaryScreen.Bounds.Width > 640 || Screen.PrimaryScreen.Bounds.Height > 480)
							{
								Welcome.userSettings.editSettingsWindowKeys.width = (int)(Screen.PrimaryScreen.WorkingArea.Width * 0.8);
								Welcome.userSettings.editSettingsWindowKeys.height = (int)(Screen.PrimaryScreen.WorkingArea.Height * 0.8);
							}
							else
							{
								Welcome.userSettings.editSettingsWindowKeys.width = 640;
								Welcome.userSettings.editSettingsWindowKeys.height = 480;
							}
							Welcome.userSettings.editSettingsWindowKeys.parameterTreeWidth = -1;
							Welcome.userSettings.editSettingsWindowKeys.helpPanelWidth = -1;
							Welcome.userSettings.editSettingsWindowKeys.centerPanelWidth = -1;
							Welcome.userSettings.advancedComSettingsKeys.comPortOption = true;
							Welcome.userSettings.advancedComSettingsKeys.comPortName = "COM1";
							Welcome.userSettings.advancedComSettingsKeys.scanRemoteUserInterfaces = true;
							Welcome.userSettings.welcomeWindowsKeys.welcomeConfigurationOption = 0;
							Welcome.userSettings.editSettingsWindowKeys.offlineDeviceTypeOption = true;
							Welcome.userSettings.finishWindowKeys.finishOnlineOption = 0;
							Welcome.userSettings.finishWindowKeys.finishOfflineOption = 0;
							Welcome.userSettings.finishWindowKeys.finishDownloadOption = 0;
							// The online save path names a file in the user's saved-configurations
							// folder, while both offline paths come from FindFirstFile.
							Welcome.userSettings.filePathKeys.onlineFileSavePath = FileAPI.userSavedConfigFiles + "\\UserSettings1.wcf";
							Welcome.userSettings.filePathKeys.offlineFileOpenPath = FileAPI.FindFirstFile();
							Welcome.userSettings.filePathKeys.offlineFileSavePath = FileAPI.FindFirstFile();
							Welcome.userSettings.downloadedZipTemplateFilePathKeys.zipTemplateFilePath = "";
							Welcome.userSettings.downloadedZipTemplateFilePathKeys.zipTemplateFileModifiedDate = "";

							// After the defaults are set, the user COM parameters are loaded from
							// the mapping file. A failure ends startup with the corrupted-mapping
							// message.
							if (!FileAPI.SetAdvancedCOMSettingsUserParameters())
							{
								MessageBox.Show("Error Notification:\r\n\r\nMapping.XML file corrupted", "EZ-ZONE® CONFIGURATOR", MessageBoxButtons.OK, MessageBoxIcon.Stop);
								return;
							}
						}
						//Double protection to use defualt settings if the path is not exist.
						else
						{
							// Saved paths are checked again. The online path is reset when no file
							// exists there, and each offline path is reset when no directory
							// exists at that path.
							if (!File.Exists(Welcome.userSettings.filePathKeys.onlineFileSavePath))
							{
								Welcome.userSettings.filePathKeys.onlineFileSavePath = FileAPI.userSavedConfigFiles + "\\UserSettings1.wcf";
							}
							if (!Directory.Exists(Welcome.userSettings.filePathKeys.offlineFileOpenPath))
							{
								Welcome.userSettings.filePathKeys.offlineFileOpenPath = FileAPI.FindFirstFile();
							}
							if (!Directory.Exists(Welcome.userSettings.filePathKeys.offlineFileSavePath))
							{
								Welcome.userSettings.filePathKeys.offlineFileSavePath = FileAPI.FindFirstFile();
							}
						}
					}
					else
					{
						MessageBox.Show("Error Notification:\r\n\r\nMapping.XML file corrupted", "EZ-ZONE® CONFIGURATOR", MessageBoxButtons.OK, MessageBoxIcon.Stop);
						ErrorLog.WriteLogLine("Error: Mapping.XML file corrupted.");
						return;
					}

					// Reached only when every check above has passed. Application.Run blocks until
					// the wizard window closes, and then Main returns.
					Application.Run(new StartUpWindow());
				}
				else
				{
					MessageBox.Show("One or more program files are missing or corrupted. Try reinstalling the program. If this error persists, contact your vendor.", "EZ-ZONE® CONFIGURATOR", MessageBoxButtons.OK, MessageBoxIcon.Stop);
			        ErrorLog.WriteLogLine("Error: Could not find all xml files: \r\n        " + FileAPI.multilanguageSupportFolder + FileAPI.watbusTextXMLFileName + "\r\n        " + FileAPI.appStartupPath + FileAPI.mappingXMLFileName + "\r\n        " + FileAPI.appStartupPath + FileAPI.helpIDXMLFileName);
					return;
				}
			}
			catch (Exception err)
			{
				// Any exception thrown during startup outside the UI message loop ends up here:
				// the user sees a closing message, the error is logged, and Main returns.
				MessageBox.Show("EZ-Zone Configurator has had an error and must close.", "EZ-ZONE® CONFIGURATOR", MessageBoxButtons.OK, MessageBoxIcon.Stop);
				ErrorLog.WriteLogLine("**** EZ-Zone Configurator had an uncought exception. ****\r\n    " + err.Message);
			}
		}
		#endregion

		/// <summary>
		/// Returns 0 when no other process has this process's name. Otherwise it restores and
		/// activates the other copy's window and asks the user. Retry tries to end that process and
		/// returns -1 so Main checks again; Cancel returns 1.
		/// </summary>
		public static int DetectIfAppIsRunning()
		{
            //Check currently running process
            string processName = Process.GetCurrentProcess().ProcessName;
            Process[] thisProcess = Process.GetProcessesByName(processName);
            if (thisProcess.Length > 1)
            {
                //already running
                Process curProcess = Process.GetCurrentProcess();
                //Get identifier for current process and compair
                //with process in list
                int procIndex = 0;
                // The returned array includes this process and is in no set order. If index 0 is
                // this process, the other copy is at index 1. With more than two copies, one other
                // copy is handled per pass, and Main's loop repeats the check.
                if (thisProcess[0].Id == curProcess.Id)
                {
                    procIndex = 1;
                }
                IntPtr hWnd =thisProcess[procIndex].MainWindowHandle;
                if (IsIconic(hWnd))
                {
                    //Form is minimized, restore it
                    ShowWindowAsync(hWnd, SW_RESTORE);
                }
                //activate window
                SetForegroundWindow(hWnd);
                // Errors from Kill, such as the process having already exited, are ignored. The
                // method returns -1 either way, so the caller checks again.
                if (MessageBox.Show("This application is already running. Would you like to try to end the process?","", MessageBoxButtons.RetryCancel, MessageBoxIcon.Exclamation) == DialogResult.Retry)
                {
                    try
                    {
                        thisProcess[procIndex].Kill();
                        // The pause gives the ended process time to leave the process list before
                        // the next check.
                        System.Threading.Thread.Sleep(500);
                    }
                    catch {}
                    return -1;
                }
                return 1;
            }
            return 0;
		}

		#region CheckForShortcut
		/// <summary>
		/// On the first ClickOnce run only, copies the Start menu .appref-ms shortcut to the
		/// desktop. The folder name comes from AssemblyCompany and the file name from
		/// AssemblyDescription. If either attribute is missing or empty, nothing is copied.
		/// </summary>
		private static void CheckForShortcut()
		{
			if (ApplicationDeployment.IsNetworkDeployed)
			{
				ApplicationDeployment _appDeploy = ApplicationDeployment.CurrentDeployment;
				if(_appDeploy.IsFirstRun)
				{
					Assembly asm = Assembly.GetExecutingAssembly();

					string companyName = string.Empty;
					string productName = string.Empty;
					if (Attribute.IsDefined(asm, typeof(AssemblyCompanyAttribute)))
					{
						AssemblyCompanyAttribute ascompany = (AssemblyCompanyAttribute) 
							Attribute.GetCustomAttribute
							(asm, typeof(AssemblyCompanyAttribute));

						companyName = ascompany.Company; 
					}

					if (Attribute.IsDefined(asm, typeof(AssemblyDescriptionAttribute)))
					{
						AssemblyDescriptionAttribute asTitle = (AssemblyDescriptionAttribute) 
							Attribute.GetCustomAttribute
							(asm, typeof(AssemblyDescriptionAttribute));

						productName = asTitle.Description; 
					}

					if (companyName != string.Empty && productName != string.Empty)
					{
						string pdcd = string.Empty;
						pdcd = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\" + productName + ".appref-ms";

						string shcd = string.Empty;
						shcd = Environment.GetFolderPath(Environment.SpecialFolder.Programs) + "\\" + companyName + "\\" + productName + ".appref-ms";

                        // The third argument lets the copy overwrite a shortcut already on the
                        // desktop.
                        File.Copy(shcd, pdcd, true);
					}
				}
			}
		}
		#endregion

	}

    /// <summary>
    /// Dialog that shows save progress. Its Load event starts the save thread, which resets the
    /// shared counter and starts the polling thread before serializing. When serialization
    /// finishes, the save thread closes the dialog and ends the polling thread.
    /// </summary>
    public class ConfigFileProgressBar : System.Windows.Forms.Form
    {
        private FileAPI.ConfigFileInfo configFileInfo;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ProgressBar configFileSaveProgressBar;
        private System.Windows.Forms.Label TimeRemaining;
        private System.Windows.Forms.Label label2;
        private System.ComponentModel.Container components;
        /// <summary>
        /// StartTime marks when the dialog was built, and all elapsed times are measured from it.
        /// ProgressTime holds the elapsed milliseconds at the last update of the remaining-time
        /// text.
        /// </summary>
        private DateTime StartTime;
        private string fileName;
        private double ProgressTime;
        private string MessageBoxText;
        public System.Threading.Thread configFileSavingThread;
        public System.Threading.Thread updateProgressBarThread;

        /// <summary>
        /// fileName is a full path, but the label shows only the file name. If an exception is
        /// thrown here, it is logged and the dialog is still created.
        /// </summary>
        public ConfigFileProgressBar(string fileName, FileAPI.ConfigFileInfo configFileInfo)
        {
            InitializeComponent();
            try
            {
                FileInfo fileFound = new FileInfo(fileName);
                label1.Text = "Saving configuration in " + fileFound.Name;
                configFileSaveProgressBar.Minimum = 0;
                configFileSaveProgressBar.Maximum = 100;
                configFileSaveProgressBar.Value = configFileSaveProgressBar.Minimum;
                MessageBoxText = label1.Text;
                StartTime = DateTime.Now;
                this.fileName = fileName;
                this.configFileInfo = configFileInfo;
            }
            catch (Exception err)
            {
                string message = "Exception in Constructor Method of ConfigFileProgressBar.cs due to: " + err.Message;
                ErrorLog.WriteLogLine(message);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.configFileSaveProgressBar = new System.Windows.Forms.ProgressBar();
            this.TimeRemaining = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(4, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(331, 65);
            this.label1.TabIndex = 1;
            this.label1.Text = "Saving configuration in";
            // 
            // configFileSaveProgressBar
            // 
            this.configFileSaveProgressBar.Location = new System.Drawing.Point(5, 104);
            this.configFileSaveProgressBar.Maximum = 100;
            this.configFileSaveProgressBar.Minimum = 0;
            this.configFileSaveProgressBar.Name = "configFileSaveProgressBar";
            this.configFileSaveProgressBar.ForeColor = System.Drawing.Color.Navy;
            this.configFileSaveProgressBar.Size = new System.Drawing.Size(332, 32);
            this.configFileSaveProgressBar.TabIndex = 3;
            this.configFileSaveProgressBar.Text = "percentProgressBar1";
            this.configFileSaveProgressBar.Value = 0;
            // 
            // TimeRemaining
            // 
            this.TimeRemaining.AutoSize = true;
            this.TimeRemaining.Location = new System.Drawing.Point(4, 85);
            this.TimeRemaining.Name = "TimeRemaining";
            this.TimeRemaining.Size = new System.Drawing.Size(0, 13);
            this.TimeRemaining.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(232, 84);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(105, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "Press \'Esc\' to cancel";
            // 
            // ConfigFileProgressBar
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(340, 140);
            this.ControlBox = false;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.
                TimeRemaining);
            this.Controls.Add(this.configFileSaveProgressBar);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfigFileProgressBar";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "EZ-ZONE® CONFIGURATOR";
            this.Load += new System.EventHandler(this.ConfigFileProgressBar_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ConfigFileProgressBar_KeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Runs on the UI thread. It copies the shared counter into the bar and estimates the time
        /// left by straight-line extrapolation, total = elapsed * Maximum / Value. For example, 20
        /// s elapsed at Value 25 of 100 gives a total of 80 s, 60 s left, and the text "1:00
        /// minutes remaining...".
        /// </summary>
        public void UpdateConfigFileSaveProgressBar()
        {
            try
            {
                // The capped value is written back to the shared counter, so the counter never
                // stays above the bar's Maximum.
                if (FileLibrary.GenerateConfigurationFile.progressCounterForOffLineSaving > configFileSaveProgressBar.Maximum)
                {
                    FileLibrary.GenerateConfigurationFile.progressCounterForOffLineSaving = configFileSaveProgressBar.Maximum;
                }
                configFileSaveProgressBar.Value = FileLibrary.GenerateConfigurationFile.progressCounterForOffLineSaving;

                //Calculate remaining time.
                double cur = DateTime.Now.Subtract(StartTime).TotalMilliseconds;
                double total = (cur * configFileSaveProgressBar.Maximum) / configFileSaveProgressBar.Value;
                double left = total - cur;

                left = Math.Round(left / 1000, 0); // convert milliseconds to seconds.
                string progressMessage = "";

                // Under 60 s the message shows seconds. From 60 s up to 119 minutes it shows m:ss.
                // At 120 minutes or more the message stays empty, which clears the label when it
                // is next refreshed.
                if (left < 60)
                {
                    progressMessage = left + " seconds remaining...";
                }
                else
                {
                    int minutes = (int)(left / 60);
                    int seconds = (int)(left - (60 * minutes));
                    if (minutes > 0 && minutes < 120)
                    {
                        // Pads single-digit seconds; for example, 65 s gives minutes 1 and seconds
                        // 5, shown as "1:05".
                        if (seconds < 10)
                        {
                            progressMessage = minutes + ":0" + seconds + " minutes remaining...";
                        }
                        else
                        {
                            progressMessage = minutes + ":" + seconds + " minutes remaining...";
                        }
                    }
                }

                // ProgressTime starts at 0, so the text changes at most once per second of elapsed
                // time, first once 1000 ms have passed. The check on left keeps the last estimate
                // rather than showing zero or a negative value.
                if ((ProgressTime + 1000) <= cur)
                {
                    ProgressTime = cur;
                    if (left > 0)
                    {
                        TimeRemaining.Text = progressMessage;
                    }
                }
            }
            catch (Exception err)
            {
                string message = "Exception in UpdateConfigFileSaveProgressBar Method of ConfigFileProgressBar.cs due to: " + err.Message;
                ErrorLog.WriteLogLine(message);
            }

        }

        /// <summary>
        /// Thread method to update the "UploadProgressBar" 
        /// </summary>
        private void CheckProgressCounter()
        {
            // Body of the polling thread. Every 100 ms it takes the lock on the Type object of
            // GenerateConfigurationFile and runs the update. It stops once the bar reaches
            // Maximum, or when SaveConfigFile aborts it.
            try
            {
                do
                {
                    UpdateConfigFileSaveProgressBarDelegate proxy = new UpdateConfigFileSaveProgressBarDelegate(UpdateConfigFileSaveProgressBar);
                    System.Threading.Monitor.Enter(typeof(FileLibrary.GenerateConfigurationFile));
                    try
                    {
                        // Once the bar is full, the thread pauses briefly and leaves the loop. The
                        // finally block still releases the lock.
                        if (configFileSaveProgressBar.Value >= configFileSaveProgressBar.Maximum)
                        {
                            System.Threading.Thread.Sleep(200);
                            break;
                        }
                        // Invoke is synchronous, so the update finishes on the UI thread while
                        // this thread still holds the lock.
                        if (this.InvokeRequired)
                        {
                            this.Invoke(proxy);
                        }
                        else
                        {
                            UpdateConfigFileSaveProgressBar();
                        }
                    }
                    finally
                    {
                        System.Threading.Monitor.Exit(typeof(FileLibrary.GenerateConfigurationFile));
                    }
                    // The sleep is outside the lock, so other holders of the lock are not blocked
                    // between polls.
                    System.Threading.Thread.Sleep(100);
                }
                while (true);
            }
            catch (System.Threading.ThreadAbortException)
            {
                // Abort is how SaveConfigFile ends this thread. It is written to the debug log
                // only when debugging is on; it is not treated as an error.
                if (WatbusAPI.isDebugging)
                {
                    DebugLog.WriteLogLine("Exception in CheckProgressCounter Method of ConfigFileProgressBar.cs:");
                    DebugLog.WriteLogLine("    ThreadAbortException: User closed the window.");
                    DebugLog.WriteLogLine();
                }
            }
            catch (System.Exception err)
            {
                string message = "Exception in CheckProgressCounter Method of ConfigFileProgressBar.cs due to: " + err.Message;
                ErrorLog.WriteLogLine(message);
            }
        }

        private delegate void UpdateConfigFileSaveProgressBarDelegate();

        /// <summary>
        /// Thread method to save the configuration file.
        /// </summary>
        private void SaveConfigFile()
        {
            try
            {
                // The FoundDevices comm-failure and response-exception handlers are removed from
                // the WatbusAPI events before saving starts.
                WatbusAPI.commFailureEvent -= FoundDevices.commFailureEventHandler;
                WatbusAPI.responseExceptionEvent -= FoundDevices.responseExceptionEventHandler;
                // The calculated ratio becomes the bar's Maximum. The counter is reset to 0 before
                // the polling thread starts, so the first poll does not read a value left over
                // from an earlier save.
                int ratio = FileLibrary.GenerateConfigurationFile.CalculateRatioForProgressBar();
                this.Invoke((MethodInvoker)delegate { configFileSaveProgressBar.Maximum = ratio; });
                FileLibrary.GenerateConfigurationFile.progressCounterForOffLineSaving = 0;
                updateProgressBarThread = new System.Threading.Thread(new System.Threading.ThreadStart(CheckProgressCounter));
                updateProgressBarThread.Name = "updateProgressBarThread";
                updateProgressBarThread.Start();
                FileLibrary.GenerateConfigurationFile.SerializeCollection(fileName, configFileInfo);
                // After serialization the counter is set to 100. When Maximum is below 100, the
                // next update caps it to Maximum.
                FileLibrary.GenerateConfigurationFile.progressCounterForOffLineSaving = 100;
                
                //show 100% progress bar and close
                System.Threading.Thread.Sleep(50);
                // The dialog closes first. If the polling thread is still running, it is aborted,
                // which raises ThreadAbortException in CheckProgressCounter.
                this.Invoke(new MethodInvoker(Close));
                if (updateProgressBarThread.IsAlive)
                {
                    updateProgressBarThread.Abort();
                }
            }
            catch (Exception err)
            {
                string message = "Exception in SaveConfigFile Method of ConfigFileProgressBar.cs due to: " + err.Message;
                ErrorLog.WriteLogLine(message);
                if (updateProgressBarThread != null && updateProgressBarThread.IsAlive)
                {
                    updateProgressBarThread.Abort();
                }
                try
                {
                    this.Invoke(new MethodInvoker(Close));
                }
                catch (Exception closeErr)
                {
                    ErrorLog.WriteLogLine("Exception closing ConfigFileProgressBar.cs due to: " + closeErr.Message);
                }
            }
        }

        public static int percentageRequiredForDiscoveryOfUI = 30;
        /// <summary>
        /// Set to true when the user confirms a cancel with Esc. It is static, so all dialogs share
        /// it.
        /// </summary>
        public static bool OfflineCancelSave = false;

        /// <summary>
        /// Saving runs on its own thread so the UI thread stays free to paint the bar and handle
        /// Esc.
        /// </summary>
        private void ConfigFileProgressBar_Load(object sender, System.EventArgs e)
        {
            try
            {
                configFileSavingThread = new System.Threading.Thread(new System.Threading.ThreadStart(SaveConfigFile));
                configFileSavingThread.Name = "configFileSavingThread";
                configFileSavingThread.Start();
            }
            catch (Exception err)
            {
                string message = "Exception in ConfigFileProgressBar_Load Method of ConfigFileProgressBar.cs due to: " + err.Message;
                ErrorLog.WriteLogLine(message);
            }
        }

        /// <summary>
        /// KeyPreview is on, so the form sees keys before its controls. Alt+F4 is marked as
        /// handled. Esc asks for confirmation with No as the default button; Yes only sets
        /// OfflineCancelSave, and the dialog stays open until the save thread closes it. The
        /// question-mark key changes the bar colour.
        /// </summary>
        private void ConfigFileProgressBar_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                if (e.Alt)
                {
                    switch (e.KeyCode)
                    {
                        case Keys.F4:
                            e.Handled = true;
                            break;
                    }
                }
                else if (e.KeyCode == Keys.Escape)
                {
                    if (MessageBox.Show("Are you sure you want to cancel saving and exit the program?", "Cancel Saving...", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    {
                        OfflineCancelSave = true;
                    }
                }
                else if (e.KeyCode == Keys.OemQuestion)
                {
                    // A new Random is created on each key press, and the number it picks selects
                    // the bar's colour from the cases below.
                    Random rnd = new Random();
                    int progressBarColor = rnd.Next(1, 10);
                    switch (progressBarColor)
                    {
                        case 1:
                            configFileSaveProgressBar.ForeColor = System.Drawing.Color.Navy;
                            break;
                        case 2:
                            configFileSaveProgressBar.ForeColor = System.Drawing.Color.DarkRed;
                            break;
                        case 3:
                            configFileSaveProgressBar.ForeColor = System.Drawing.Color.ForestGreen;
                            break;
                        case 4:
                            configFileSaveProgressBar.ForeColor = System.Drawing.Color.DarkSlateGray;
                            break;
                        case 5:
                            configFileSaveProgressBar.ForeColor = System.Drawing.Color.Yellow;
                            break;
                        case 6:
                            configFileSaveProgressBar.ForeColor = System.Drawing.Color.DarkKhaki;
                            break;
                        case 7:
                            configFileSaveProgressBar.ForeColor = System.Drawing.Color.DarkOliveGreen;
                            break;
                        case 8:
                            configFileSaveProgressBar.ForeColor = System.Drawing.Color.DarkOrange;
                            break;
                        case 9:
                            configFileSaveProgressBar.ForeColor = System.Drawing.Color.DarkTurquoise;
                            break;
                        case 10:
                            configFileSaveProgressBar.ForeColor = System.Drawing.Color.Blue;
                            break;
                    }
                }
            }
            catch (Exception err)
            {
                string message = "Exception in ConfigFileProgressBar_KeyDown Event Handler Method of ConfigFileProgressBar.cs due to: " + err.Message;
                ErrorLog.WriteLogLine(message);
            }
        }
    }
}
