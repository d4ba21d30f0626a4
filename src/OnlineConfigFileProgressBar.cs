/*
 * Runs a two-phase progress dialog. On load it starts a discovery thread that asks the device for
 * every menu element and value. It also starts a monitor thread that copies the device's response
 * counter into the bar, from 0 to 95 percent. When discovery ends, the discovery thread starts a
 * saving thread that serializes the configuration to the file, plus a second monitor that maps the
 * saving counter onto 95 to 100 percent. Both monitors poll every 100 ms and run their updates on
 * the UI thread through Invoke. The static OnlineCancelSave flag, raised by Escape, ends discovery
 * early and closes the dialog; otherwise the saving thread closes it once the file is written.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary;
using System.Threading;
using System.IO;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR
{
    /// <summary>
    /// The threads it starts do all the work, and the dialog is closed from whichever worker
    /// finishes: the discovery thread on cancel, or the saving thread after the file is written.
    /// </summary>
    public class OnlineConfigFileProgressBar : System.Windows.Forms.Form
    {
        #region Initialization

        private FileAPI.ConfigFileInfo configFileInfo;
        /// <summary>
        /// Set once in the constructor and never reset, so both phases estimate remaining time from
        /// the start of discovery, not from the start of saving.
        /// </summary>
        private DateTime StartTime;
        /// <summary>
        /// Elapsed milliseconds at the last time-remaining refresh. Starting at 0 means the label
        /// first changes only after a full second, and after that at most once per second.
        /// </summary>
        private double ProgressTime = 0;
        private string MessageBoxText = "";
       
        /// <summary>
        /// Parameterless delegates for Control.Invoke, so the monitor threads can run the update
        /// methods on the UI thread.
        /// </summary>
        private delegate void UpdateConfigFileSaveProgressBarDelegate();
        private delegate void UpdateDiscoveringParametersProgressBarDelegate();
        /// <summary>
        /// Static so the discovery thread can poll it. The constructor clears it, so a cancel from
        /// an earlier dialog does not carry over.
        /// </summary>
        public static Boolean OnlineCancelSave;
       
        /// <summary>
        /// Each phase has a worker thread and a monitor thread; SaveConfigFile reads
        /// updateSavingProgressBarThread to abort the saving monitor.
        /// </summary>
        public Thread discoveryThread = null;
        public Thread configFileSavingThread = null;
        public Thread updateSavingProgressBarThread = null;
        public Thread updateDiscoveryProgressBarThread = null;
        
        private string fileName = "";
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ProgressBar discoveryAndFileSaveProgressBar;
        private System.Windows.Forms.Label OnlineTimeRemaining;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblPercent;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public OnlineConfigFileProgressBar(string fileName,FileAPI.ConfigFileInfo configFileInfo)
        {
			
            InitializeComponent();
            try
            {

                OnlineCancelSave = false;

                string selectedDevice = "";
                // Null characters are stripped from the device name held by WatbusAPI before it is
                // shown in the heading.
                selectedDevice = FileAPI.RemoveNullChar(WatbusAPI.selectedDevice);
                label1.Text = "Reading configuration from " + selectedDevice + "...";
                discoveryAndFileSaveProgressBar.Minimum = 0;
                discoveryAndFileSaveProgressBar.Maximum = 100;
                discoveryAndFileSaveProgressBar.Value = 0;
                MessageBoxText = label1.Text;
                StartTime = DateTime.Now;
                this.fileName = fileName;
                this.configFileInfo = configFileInfo;
                
            }
            catch (Exception e)
            {
                string data = "Exception in Constructor Method of ConfigFileProgressBar.cs due to: " + e.Message;
                ErrorLog.WriteLogLine(data);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.discoveryAndFileSaveProgressBar = new System.Windows.Forms.ProgressBar();
            this.OnlineTimeRemaining = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lblPercent = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(4, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(331, 65);
            this.label1.TabIndex = 1;
            this.label1.Text = "Reading configuration from";
            // 
            // discoveryAndFileSaveProgressBar
            // 
            this.discoveryAndFileSaveProgressBar.ForeColor = System.Drawing.Color.Navy;
            this.discoveryAndFileSaveProgressBar.Location = new System.Drawing.Point(5, 104);
            this.discoveryAndFileSaveProgressBar.Name = "discoveryAndFileSaveProgressBar";
            this.discoveryAndFileSaveProgressBar.Size = new System.Drawing.Size(332, 32);
            this.discoveryAndFileSaveProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.discoveryAndFileSaveProgressBar.TabIndex = 3;
            this.discoveryAndFileSaveProgressBar.Text = "percentProgressBar1";
            // 
            // OnlineTimeRemaining
            // 
            this.OnlineTimeRemaining.AutoSize = true;
            this.OnlineTimeRemaining.Location = new System.Drawing.Point(50, 85);
            this.OnlineTimeRemaining.Name = "OnlineTimeRemaining";
            this.OnlineTimeRemaining.Size = new System.Drawing.Size(0, 13);
            this.OnlineTimeRemaining.TabIndex = 5;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(232, 85);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(105, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "Press \'Esc\' to cancel";
            // 
            // lblPercent
            // 
            this.lblPercent.AutoSize = true;
            this.lblPercent.ForeColor = System.Drawing.Color.Black;
            this.lblPercent.Location = new System.Drawing.Point(11, 85);
            this.lblPercent.Name = "lblPercent";
            this.lblPercent.Size = new System.Drawing.Size(21, 13);
            this.lblPercent.TabIndex = 7;
            this.lblPercent.Text = "0%";
            // 
            // OnlineConfigFileProgressBar
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(340, 140);
            this.ControlBox = false;
            this.Controls.Add(this.lblPercent);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.OnlineTimeRemaining);
            this.Controls.Add(this.discoveryAndFileSaveProgressBar);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OnlineConfigFileProgressBar";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "EZ-ZONE® CONFIGURATOR";
            this.Load += new System.EventHandler(this.DiscoveryAndSavingFileProgressBar_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DiscoveryAndSavingFileProgressBar_KeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion


        #endregion


        #region Class Methods


        /// <summary>
        /// Saving-phase update, run on the UI thread. The saving counter is offset by 95 so the bar
        /// continues where discovery stopped, and clamped to the maximum: when SaveConfigFile sets
        /// the counter to 100, temp is 195 and the bar shows 100%.
        /// </summary>
        public void UpdateConfigFileSaveProgressBar()
        {
            try
            {
                int temp = (int)(95 + GenerateConfigurationFile.progressCounterForOnLineSaving);
                if (temp > discoveryAndFileSaveProgressBar.Maximum)
                    temp = discoveryAndFileSaveProgressBar.Maximum;

                discoveryAndFileSaveProgressBar.Value = temp;
                lblPercent.Text = discoveryAndFileSaveProgressBar.Value + "%";
               

                // Get Time remaining
                double currentTime = DateTime.Now.Subtract(StartTime).TotalMilliseconds;
                // Linear extrapolation from elapsed time: at 30,000 ms elapsed and 25%, total =
                // 30,000 × 100 / 25 = 120,000 ms, leaving 90,000 ms, rounded to 90 seconds.
                double totalTime = (currentTime * discoveryAndFileSaveProgressBar.Maximum) / discoveryAndFileSaveProgressBar.Value;
                double timeRemaining = totalTime - currentTime;
                timeRemaining = Math.Round(timeRemaining / 1000, 0);

                string message = "";
                // Under a minute prints seconds. Otherwise 90 seconds gives m = 1, s = 30, shown
                // as "1:30 minutes remaining...", and 65 seconds shows as "1:05" because of the
                // zero pad. Estimates of 120 minutes or more leave the message empty.
                if (timeRemaining < 60)
                {
                    message = timeRemaining + " seconds remaining...";
                }
                else
                {
                    int m = (int)(timeRemaining / 60);
                    int s = (int)(timeRemaining - (60 * m));

                    if (m > 0 && m < 120)
                    {
                        if (s < 10) message = m + ":0" + s + " minutes remaining...";
                        else message = m + ":" + s + " minutes remaining...";
                    }
                }
                // Throttles the label to one refresh per second; during saving, a zero or negative
                // estimate leaves the previous text in place.
                if ((ProgressTime + 1000) <= currentTime)
                {
                    ProgressTime = currentTime;
                    if (timeRemaining > 0)
                    {
                        OnlineTimeRemaining.Text = message;
                    }
                }

            }
            catch (Exception e)
            {
                string data = "Exception in UpdateConfigFileSaveProgressBar Method of DiscoveryAndSavingFileProgressBar.cs due to: " + e.Message;
                ErrorLog.WriteLogLine(data);
            }
        }

        /// <summary>
        /// Saving-phase monitor on its own thread: every 100 ms it has the UI thread refresh the
        /// bar until the bar reaches its maximum, then pauses 200 ms and exits.
        /// </summary>
        private void CheckProgressCounterForSavingFile()
        {
            UpdateConfigFileSaveProgressBarDelegate ud;
            try
            {
                while (true)
                {
                    ud = new UpdateConfigFileSaveProgressBarDelegate(UpdateConfigFileSaveProgressBar);
                    // Locks on the GenerateConfigurationFile type object, so other code locking
                    // that same object waits while the bar is refreshed.
                    lock (typeof(FileLibrary.GenerateConfigurationFile))
                    {
                        if (discoveryAndFileSaveProgressBar.Value >= discoveryAndFileSaveProgressBar.Maximum)
                        {
                            Thread.Sleep(200);
                            break;
                        }
                        else
                        {
                            // Invoke blocks until the UI thread has run the update, so refresh
                            // requests never queue up ahead of the UI.
                            if (this.InvokeRequired)
                            {
                                this.Invoke(ud);
                            }
                            else
                            {
                                UpdateConfigFileSaveProgressBar();
                            }
                        }
                    }
                    Thread.Sleep(100);
                }

            }
            catch (ThreadAbortException)
            {
                // The abort comes from SaveConfigFile after it closes the dialog. It is logged
                // only when WatbusAPI.isDebugging is set.
                if (WatbusAPI.isDebugging)
                {
                    DebugLog.WriteLogLine("Exception in CheckProgressCounter Method of DiscoveryAndSavingFileProgressBar.cs:");
                    DebugLog.WriteLogLine("    ThreadAbortException: User closed the window.");
                    DebugLog.WriteLogLine();
                }
            }
            catch (Exception e)
            {                
                string data = "Exception in CheckProgressCounterForSavingFile Method of DiscoveryAndSavingFileProgressBar.cs due to: " + e.Message;
                ErrorLog.WriteLogLine(data);
            }
        }

        /// <summary>
        /// Saving worker: detaches the FoundDevices failure and exception handlers that
        /// DiscoveUIMenuElementListAndValue attached, then serializes configFileInfo to fileName.
        /// </summary>
        private void SaveConfigFile()
        {
            try
            {
                WatbusAPI.commFailureEvent -= FoundDevices.commFailureEventHandler;
                WatbusAPI.responseExceptionEvent -= FoundDevices.responseExceptionEventHandler;

                // Resetting to 0 makes the monitor start at 95%. Forcing the counter to 100 after
                // SerializeCollection returns makes the next refresh clamp to 100%, which ends the
                // monitor loop.
                GenerateConfigurationFile.progressCounterForOnLineSaving = 0;
                GenerateConfigurationFile.SerializeCollection(fileName, configFileInfo);
                GenerateConfigurationFile.progressCounterForOnLineSaving = 100;
                // The short pause gives the monitor a chance to show 100% before the dialog
                // closes; the monitor is then aborted if it is still alive.
                Thread.Sleep(50);
                this.Invoke(new MethodInvoker(this.Close));
                if (updateSavingProgressBarThread.IsAlive)
                {
                    updateSavingProgressBarThread.Abort();
                }
            }
            catch (Exception e)
            {
                string data = "Exception in SaveConfigFile Method of ConfigFileProgressBar.cs due to: " + e.Message;
                ErrorLog.WriteLogLine(data);
                GenerateConfigurationFile.progressCounterForOnLineSaving = 100;
                if (this.IsHandleCreated)
                {
                    this.BeginInvoke(new MethodInvoker(this.Close));
                }
            }

        }

        #endregion


        #region Events Handlers

        /// <summary>
        /// WatbusAPI.InitProgressCounter is called before either thread starts, so the counter is
        /// initialized before the monitor first reads it.
        /// </summary>
        private void DiscoveryAndSavingFileProgressBar_Load(object sender, System.EventArgs e)
        {
            try
            {
                WatbusAPI.InitProgressCounter();
                discoveryThread = new Thread(new ThreadStart(DiscoveUIMenuElementListAndValue));
                discoveryThread.Name = "DiscoveryThread";
                discoveryThread.Start();

                updateDiscoveryProgressBarThread = new Thread(new ThreadStart(CheckProgressCounterForDiscovery));
                updateDiscoveryProgressBarThread.Name = "UpdateDiscoveryProgressBarThread";
                updateDiscoveryProgressBarThread.Start();

            }
            catch (Exception ex)
            {
                string data = "Exception in DiscoveryAndSavingFileProgressBar_Load Method of DiscoveryAndSavingFileProgressBar.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(data);
            }

        }

        /// <summary>
        /// KeyPreview is set, so the form sees these keys before its child controls.
        /// </summary>
        private void DiscoveryAndSavingFileProgressBar_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {

            try
            {
                // Alt+F4 is marked handled; with the control box hidden, Escape is the cancel path
                // the dialog offers.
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
                    // No is the default button, so pressing Enter keeps the save running. Yes only
                    // raises the flag; the discovery loop notices it and closes the dialog. Within
                    // this form the flag is read only during discovery.
                    if (MessageBox.Show("Are you sure you want to cancel saving and exit the program?",
                        "Cancel Saving...", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2)
                        == DialogResult.Yes)
                    {
                        OnlineCancelSave = true;
                    }
                }
                else if (e.KeyCode == Keys.OemQuestion)
                {
                    // The slash/question key picks one of ten bar colours; Next(1, 11) returns 1
                    // to 10, so every case can be reached.
                    Random rNum = new Random();
                    int num = rNum.Next(1, 11);

                    switch (num)
                    {
                        case 1: discoveryAndFileSaveProgressBar.ForeColor = Color.Navy; break;
                        case 2: discoveryAndFileSaveProgressBar.ForeColor = Color.DarkRed; break;
                        case 3: discoveryAndFileSaveProgressBar.ForeColor = Color.ForestGreen; break;
                        case 4: discoveryAndFileSaveProgressBar.ForeColor = Color.DarkSlateGray; break;
                        case 5: discoveryAndFileSaveProgressBar.ForeColor = Color.Yellow; break;
                        case 6: discoveryAndFileSaveProgressBar.ForeColor = Color.DarkKhaki; break;
                        case 7: discoveryAndFileSaveProgressBar.ForeColor = Color.DarkOliveGreen; break;
                        case 8: discoveryAndFileSaveProgressBar.ForeColor = Color.DarkOrange; break;
                        case 9: discoveryAndFileSaveProgressBar.ForeColor = Color.DarkTurquoise; break;
                        case 10: discoveryAndFileSaveProgressBar.ForeColor = Color.Blue; break;
                    }
                }
            }
            catch (Exception ex)
            {
                string data = "Exception in DiscoveryAndSavingFileProgressBar_KeyDown Event Handler Method of DiscoveryAndSavingFileProgressBar.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(data);
            }
        }

        #endregion

        /// <summary>
        /// Discovery worker: attaches the FoundDevices handlers, sends the discovery request, then
        /// polls WatbusAPI's done flag under a lock on the WatbusAPI type, with no sleep between
        /// checks.
        /// </summary>
        private void DiscoveUIMenuElementListAndValue()
        {
            try
            {
                WatbusAPI.commFailureEvent += FoundDevices.commFailureEventHandler;
                WatbusAPI.responseExceptionEvent += FoundDevices.responseExceptionEventHandler;
                WatbusAPI.SendUIRequest(WatbusEnumerations.UIReqType.DiscoveryForUIMenuElementListAndValue);

                while (true)
                {
                    Application.DoEvents();
                    lock (typeof(WatbusAPI))
                    {
                        if (WatbusAPI.isDiscoveryForUIMenuElementListAndValueDone)
                            break;

                        // A cancel is turned into a finished discovery by setting the shared done
                        // flag, so both exits leave the loop the same way.
                        if (OnlineCancelSave)
                        {
                            WatbusAPI.isDiscoveryForUIMenuElementListAndValueDone = true;
                            break;
                        }
                    }
                }
                // On cancel no file is written and the dialog closes from this thread. Otherwise
                // the saving worker and its monitor start here, only after discovery has finished.
                if (OnlineCancelSave)
                {
                    WatbusAPI.commFailureEvent -= FoundDevices.commFailureEventHandler;
                    WatbusAPI.responseExceptionEvent -= FoundDevices.responseExceptionEventHandler;
                    GenerateConfigurationFile.progressCounterForOnLineSaving = 100;
                    Thread.Sleep(50);
                    this.Invoke(new MethodInvoker(this.Close));
                }
                else
                {
                    // FileInfo is used only to take the file name, without its folder, for the
                    // heading.
                    FileInfo fileInfo = new FileInfo(fileName);
                    this.Invoke(new MethodInvoker(delegate { label1.Text = "Saving configuration in " + fileInfo.Name; }));
                    GenerateConfigurationFile.progressCounterForOnLineSaving = 0;
                    updateSavingProgressBarThread = new Thread(new ThreadStart(CheckProgressCounterForSavingFile));
                    updateSavingProgressBarThread.Name = "UpdateSavingProgressBarThread";
                    updateSavingProgressBarThread.Start();

                    configFileSavingThread = new Thread(new ThreadStart(SaveConfigFile));
                    configFileSavingThread.Name = "configFileSavingThread";
                    configFileSavingThread.Start();
                }
            }
            catch (Exception e)
            {
                string data = "Exception in DiscoveUIMenuElementListAndValue Method of ConfigFileProgressBar.cs due to: " + e.Message;
                ErrorLog.WriteLogLine(data);
                WatbusAPI.commFailureEvent -= FoundDevices.commFailureEventHandler;
                WatbusAPI.responseExceptionEvent -= FoundDevices.responseExceptionEventHandler;
            }
        }

        /// <summary>
        /// Discovery-phase monitor: like the saving monitor it polls every 100 ms through Invoke,
        /// but stops once the bar reaches 95, on cancel, or once the saving phase takes over the bar.
        /// </summary>
        private void CheckProgressCounterForDiscovery()
        {
            UpdateDiscoveringParametersProgressBarDelegate ud;
            try
            {
                ud = new UpdateDiscoveringParametersProgressBarDelegate(UpdateDiscoveringParametersProgressBar);
                while (true)
                {
                    lock (typeof(DiscoveringParametersProgressBar))
                    {
                        if (discoveryAndFileSaveProgressBar.Value >= 95 || OnlineCancelSave || updateSavingProgressBarThread != null)
                        {
                            Thread.Sleep(200);
                            break;
                        }
                        else
                        {
                            if (this.InvokeRequired)
                            {
                                this.Invoke(ud);
                            }
                            else
                            {
                                UpdateDiscoveringParametersProgressBar();
                            }
                        }
                    }
                    Thread.Sleep(100);
                }
            }
            // handle exceptions thrown from thread
            catch (Exception e)
            {
                string data = "Exception in CheckProgressCounter Method of DiscoveringParametersProgressBar.cs due to: " + e.Message;
                ErrorLog.WriteLogLine(data);
            }

        }

        /// <summary>
        /// Reads the device response counter and applies it only while it is 95 or less, so a
        /// counter past 95 never moves the bar into the saving range.
        /// </summary>
        public void UpdateDiscoveringParametersProgressBar()
        {
            try
            {
                int temp = WatbusAPI.GetResponseProgressCounter();
                if (temp <= 95)
                {
                    lock(discoveryAndFileSaveProgressBar)
                    {
                        discoveryAndFileSaveProgressBar.Value = temp;
                        lblPercent.Text = discoveryAndFileSaveProgressBar.Value + "%";

                        // Get Time remaining
                        double currentTime = DateTime.Now.Subtract(StartTime).TotalMilliseconds;
                        // Same extrapolation as the saving phase. Here the message is written on
                        // each one-second tick even when empty, which blanks the label for
                        // estimates of 120 minutes or more.
                        double totalTime = (currentTime * discoveryAndFileSaveProgressBar.Maximum) / discoveryAndFileSaveProgressBar.Value;
                        double timeRemaining = totalTime - currentTime;
                        timeRemaining = Math.Round(timeRemaining / 1000, 0);

                        string message = "";
                        if (timeRemaining < 60)
                        {
                            message = timeRemaining + " seconds remaining...";
                        }
                        else
                        {
                            int m = (int)(timeRemaining / 60);
                            int s = (int)(timeRemaining - (60 * m));

                            if (m > 0 && m < 120)
                            {
                                if (s < 10) message = m + ":0" + s + " minutes remaining...";
                                else message = m + ":" + s + " minutes remaining...";
                            }
                        }
                        if ((ProgressTime + 1000) <= currentTime)
                        {
                            ProgressTime = currentTime;
                            OnlineTimeRemaining.Text = message;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                string data = "Exception in UpdateDiscoveringParametersProgressBar Method of DiscoveringParametersProgressBar.cs due to: " + e.Message;
                ErrorLog.WriteLogLine(data);
			}
        }
    }
}
