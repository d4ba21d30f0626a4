/*
 * Scans for devices and lets the user pick one. repeatScanButton_Click, or OnSetActive when
 * ExecuteNewScan is set, calls PrepareForScanning, which clears the shared result lists, shows a
 * placeholder row, sends a Sniffer request to WatbusAPI and starts UpdateUI on its own thread.
 * UpdateUI polls WatbusAPI's queues every 50 ms, passes each newly read address to the static
 * AddDevice, which fills both devicesListView and availableDeviceList, and moves the progress bar
 * until isSniffing is cleared by stopScanButton_Click. Once the loop ends, UpdateUI either enables
 * Next and selects the row at selectedIndex or shows troubleshooting text. OnWizardNext copies the
 * chosen row into WatbusAPI, reopening the port if needed, and returns the next page name. Most
 * fields are static, so the scan state, the chosen index and the event handlers are shared across
 * page instances and with other pages.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WizardLibrary;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;
using System.Drawing;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR
{
    public class FoundDevices : BelmeLia.GalmeLio.EZZONECONFIGURATOR.WizardLibrary.InteriorWizardPage
    {
        #region ConstantsAndEnums
        /// <summary>
        /// Public static; the only write here is in OnWizardNext, which sets it to empty, under a
        /// lock on the FoundDevices type, when reopening the port fails.
        /// </summary>
        public static string storedComport = "";
        /// <summary>
        /// Row index that is selected again when the page is reactivated or a scan ends.
        /// OnWizardNext sets it to the chosen row, repeatScanButton_Click resets it to 0, and
        /// stopScanButton_Click sets it to the focused row or the last row. It is static, so it
        /// survives new page instances.
        /// </summary>
        private static int selectedIndex = 0;
        # endregion
        #region INSTANCE_VARIABLES
        /// <summary>
        /// OnSetActive reads and clears this flag under a lock on the SelectPort type. When it is
        /// true, showing the page starts a fresh scan by itself.
        /// </summary>
        public static bool ExecuteNewScan = false;
        /// <summary>
        /// Loop flag for UpdateUI. PrepareForScanning and UpdateUI set it to true, and
        /// stopScanButton_Click clears it on the UI thread; the UpdateUI thread reads it once per
        /// pass.
        /// </summary>
        public static bool isSniffing = false; 
        /// <summary>
        /// Runs UpdateUI. Each new scan replaces it, and TerminateThreads aborts it.
        /// </summary>
        private Thread updateUIThread;
        private Thread updateListThread;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private ColumnHeader columnHeader5;
        private Label label1;
        /// <summary>
        /// Static so that the static AddDevice can add rows. The same object is also used as the
        /// lock around every change to its items, columns and view.
        /// </summary>
        public static ListView devicesListView;
        private ProgressBar scanDevicesProgressBar;
        private System.ComponentModel.IContainer components;
        # endregion
        #region STATIC_VARIABLES
        public static bool compatibilityResult = false;
        /// <summary>
        /// Public copy of the progress bar Maximum that OnSetActive computes.
        /// </summary>
        public static int progressBarMaximum = 0;
        private Button repeatScanButton;
        private Button stopScanButton;
        # endregion
        #region Constructors
        /// <summary>
        /// recreateTree and reloadFile are both set to true on every new scan, and again by
        /// OnWizardNext for the welcome option that was changed. Nothing in this class reads them.
        /// </summary>
        public static bool recreateTree = true;
        public static bool reloadFile = true;
        public static WatbusEnumerations.Compatiblity compatibility = WatbusEnumerations.Compatiblity.DifferInLength;
        private delegate void SelectDeviceDelegate();
        /// <summary>
        /// The handlers are created once from the parent WizardForm's methods and kept static, so
        /// every later -= or invocation uses the same delegate instance. OnWizardNext also calls
        /// mstpInitializationEventHandler directly when reopening a port fails.
        /// </summary>
        public static WatbusAppLibrary.CommFailureEventHandler commFailureEventHandler;
        public static WatbusAppLibrary.ResponseExceptionEventHandler responseExceptionEventHandler;
        public static WatbusAppLibrary.MSTPInitializationEventHandler mstpInitializationEventHandler;
        public FoundDevices()
        {
            InitializeComponent();
        }
        # endregion
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows_Form_Designer_generated_code
        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FoundDevices));
            this.label1 = new System.Windows.Forms.Label();
            this.stopScanButton = new System.Windows.Forms.Button();
            devicesListView = new System.Windows.Forms.ListView();
            scanDevicesProgressBar = new System.Windows.Forms.ProgressBar();
            this.repeatScanButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.headerPicture)).BeginInit();
            this.headerPanelDocked.SuspendLayout();
            this.centerPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.headerPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // titleLabel
            // 
            this.titleLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.titleLabel.Text = "Scan Network for EZ-ZONE device";
            // 
            // subtitleLabel
            // 
            this.subtitleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.subtitleLabel.Size = new System.Drawing.Size(403, 38);
            this.subtitleLabel.Text = "When the EZ-ZONE device that you want to configure appears in the list select it, a" +
                "nd click Next.";
            // 
            // headerPicture
            // 
            this.headerPicture.Image = ((System.Drawing.Image)(resources.GetObject("headerPicture.Image")));
            // 
            // centerPanel
            // 
            this.centerPanel.Controls.Add(this.repeatScanButton);
            this.centerPanel.Location = new System.Drawing.Point(0, 0);
            this.centerPanel.Size = new System.Drawing.Size(504, 313);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(427, 2);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(15, 86);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(352, 23);
            this.label1.TabIndex = 11;
            this.label1.Text = "Available E&Z-ZONE Devices:";
            // 
            // stopScanButton
            // 
            this.stopScanButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.stopScanButton.Location = new System.Drawing.Point(288, 248);
            this.stopScanButton.Name = "stopScanButton";
            this.stopScanButton.Size = new System.Drawing.Size(96, 23);
            this.stopScanButton.TabIndex = 13;
            this.stopScanButton.Text = "Sto&p Scan";
            this.stopScanButton.Click += new System.EventHandler(this.stopScanButton_Click);
            // 
            // devicesListView
            // 
            devicesListView.FullRowSelect = true;
            devicesListView.GridLines = true;
            devicesListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            devicesListView.HideSelection = false;
            devicesListView.Location = new System.Drawing.Point(15, 108);
            devicesListView.MultiSelect = false;
            devicesListView.Name = "devicesListView";
            devicesListView.Size = new System.Drawing.Size(470, 136);
            devicesListView.TabIndex = 12;
            devicesListView.UseCompatibleStateImageBehavior = false;
            devicesListView.View = System.Windows.Forms.View.List;
            devicesListView.KeyUp += new System.Windows.Forms.KeyEventHandler(this.devicesListView_KeyUp);
            devicesListView.Click += new System.EventHandler(this.devicesListView_Click);
            // 
            // scanDevicesProgressBar
            // 
            scanDevicesProgressBar.ForeColor = System.Drawing.Color.Navy;
            scanDevicesProgressBar.Location = new System.Drawing.Point(15, 274);
            scanDevicesProgressBar.Name = "scanDevicesProgressBar";
            scanDevicesProgressBar.Size = new System.Drawing.Size(470, 32);
            scanDevicesProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            scanDevicesProgressBar.TabIndex = 13;
            scanDevicesProgressBar.TabStop = false;
            // 
            // repeatScanButton
            // 
            this.repeatScanButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.repeatScanButton.Location = new System.Drawing.Point(390, 248);
            this.repeatScanButton.Name = "repeatScanButton";
            this.repeatScanButton.Size = new System.Drawing.Size(96, 23);
            this.repeatScanButton.TabIndex = 14;
            this.repeatScanButton.Text = "&Repeat Scan";
            this.repeatScanButton.Click += new System.EventHandler(this.repeatScanButton_Click);
            // 
            // FoundDevices
            // 
            this.Controls.Add(scanDevicesProgressBar);
            this.Controls.Add(devicesListView);
            this.Controls.Add(this.stopScanButton);
            this.Controls.Add(this.label1);
            this.Name = "FoundDevices";
            this.Size = new System.Drawing.Size(504, 313);
            this.Load += new System.EventHandler(this.FoundDevices_Load);
            this.Controls.SetChildIndex(this.centerPanel, 0);
            this.Controls.SetChildIndex(this.headerPanelDocked, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.stopScanButton, 0);
            this.Controls.SetChildIndex(devicesListView, 0);
            this.Controls.SetChildIndex(scanDevicesProgressBar, 0);
            ((System.ComponentModel.ISupportInitialize)(this.headerPicture)).EndInit();
            this.headerPanelDocked.ResumeLayout(false);
            this.centerPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.headerPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #region Events
        /// <summary>
        /// Turning this off stops WinForms from throwing InvalidOperationException when UpdateUI,
        /// running on its own thread, changes the list view, progress bar, buttons and wizard
        /// buttons directly. The property is static on Control, so it applies to every control in
        /// the process.
        /// </summary>
        private void FoundDevices_Load(object sender, EventArgs e)
        {
            FoundDevices.CheckForIllegalCrossThreadCalls = false;
        }
        # endregion
        # region IMPLEMENTATION
        # region OVERRIDES_INTERIOR_PAGE
        /// <summary>
        /// Runs each time the wizard shows this page. It resets a partly filled progress bar,
        /// detaches the comm-failure and response-exception handlers from WatbusAPI, and shows the
        /// header picture for the welcome option. It then restores the selection and the wizard
        /// buttons, sizes the progress bar for the configured address range, and starts a scan if
        /// ExecuteNewScan is set. Any exception is logged and false is returned.
        /// </summary>
        protected internal override bool OnSetActive()
        {
            try
            {
                // A bar left at Maximum by a finished scan keeps showing as full; any partial
                // value is set back to 0.
                if (scanDevicesProgressBar.Value != scanDevicesProgressBar.Maximum)
                {
                    scanDevicesProgressBar.Value = 0;
                }

                // The handlers are built only on the first activation. The cast needs Parent to be
                // a WizardForm; if it is not, the InvalidCastException is caught and logged below.
                if (commFailureEventHandler == null)
                {
                    commFailureEventHandler = new WatbusAppLibrary.CommFailureEventHandler(((WizardForm)Parent).WatbusAPI_commFailureEvent);
                }

                if (responseExceptionEventHandler == null)
                {
                    responseExceptionEventHandler = new WatbusAppLibrary.ResponseExceptionEventHandler(((WizardForm)Parent).WatbusAPI_responseExceptionEvent);
                }

                // Both events are unsubscribed under the WatbusAPI type lock, which is the same
                // lock used for the other WatbusAPI flags in this class.
                lock (typeof(WatbusAppLibrary.WatbusAPI))
                {
                    WatbusAppLibrary.WatbusAPI.commFailureEvent -= commFailureEventHandler;
                }

                lock (typeof(WatbusAppLibrary.WatbusAPI))
                {
                    WatbusAppLibrary.WatbusAPI.responseExceptionEvent -= responseExceptionEventHandler;
                }

                // Option 0 leads OnWizardNext to EditSettingsOnLine and option 2 to LoadingFile.
                // Each option shows its own header picture, and any other value leaves both
                // pictures as they are.
                if (Welcome.optionSelected == 0)
                {
                    headerPicture.Visible = true;
                    pictureBox1.Visible = false;
                    headerPicture.BringToFront();
                }
                else if (Welcome.optionSelected == 2)
                {
                    pictureBox1.Visible = true;
                    headerPicture.Visible = false;
                    pictureBox1.BringToFront();
                }

                // Next is offered only when both the list view and availableDeviceList are
                // non-empty. The list view on its own can hold placeholder or troubleshooting rows
                // that are not devices.
                lock (WatbusAppLibrary.WatbusAPI.availableDeviceList.SyncRoot)
                {
                    if (devicesListView.Items.Count > 0 && WatbusAppLibrary.WatbusAPI.availableDeviceList.Count > 0)
                    {
                        lock (devicesListView)
                        {
                            // Selects the row chosen earlier, for example when the user comes back
                            // to this page with Back from a later page.
                            devicesListView.Items[selectedIndex].Selected = true;
                            devicesListView.Select();
                        }
                        Wizard.SetWizardButtons(BelmeLia.GalmeLio.EZZONECONFIGURATOR.WizardLibrary.WizardButton.Back | BelmeLia.GalmeLio.EZZONECONFIGURATOR.WizardLibrary.WizardButton.Next);
                    }
                    else
                    {
                        Wizard.SetWizardButtons(BelmeLia.GalmeLio.EZZONECONFIGURATOR.WizardLibrary.WizardButton.Back);
                    }
                }   // unlock availableDeviceList
                
                // When remote user interfaces are scanned too, their inclusive master-address
                // range adds extra progress steps; for example, min 1 and max 4 add 4.
                int modbusAdjustValue = 0;

                if (Welcome.userSettings.advancedComSettingsKeys.scanRemoteUserInterfaces)
                {
                    modbusAdjustValue = AdvancedCOMSettings.maxRUIMasterAddress - AdvancedCOMSettings.minRUIMasterAddress + 1;
                }

                scanDevicesProgressBar.Minimum = 0;
                // Both branches compute the same Maximum; the first one holds the
                // availableComPorts lock while doing it. Example: startScanAddress 1 and
                // endScanAddress 17 with no extra range give 17 - 1 + 1 + 0 = 17 steps.
                if (SelectPort.dontKnowRadioSelected)
                {
                    lock (WatbusAPI.availableComPorts.SyncRoot)
                    {
                        scanDevicesProgressBar.Maximum = Welcome.userSettings.advancedComSettingsKeys.endScanAddress -
                                                         Welcome.userSettings.advancedComSettingsKeys.startScanAddress +
                                                         1 + modbusAdjustValue;
                        progressBarMaximum = scanDevicesProgressBar.Maximum;
                    }
                }
                else
                {
                    scanDevicesProgressBar.Maximum = Welcome.userSettings.advancedComSettingsKeys.endScanAddress - Welcome.userSettings.advancedComSettingsKeys.startScanAddress + 1 + modbusAdjustValue;
                    progressBarMaximum = scanDevicesProgressBar.Maximum;
                }


                // The scan starts before base.OnSetActive runs. repeatScanButton_Click returns as
                // soon as the UpdateUI thread is started, and only then is the flag cleared.
                lock (typeof(SelectPort))
                {
                    if (ExecuteNewScan == true)
                    {
                        repeatScanButton_Click(this, new EventArgs());
                        ExecuteNewScan = false;
                    }
                }

                // If the base page refuses activation, false is passed on.
                if (!base.OnSetActive())
                {
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                string logMessage = "Exception in  OnSetActive Method of FoundDevices.cs due to: " + e.Message;
                ErrorLog.WriteLogLine(logMessage);
            }

            // Reached only after an exception has been logged.
            return false;
        }
        
        /// <summary>
        /// Back always returns "SelectPort", whatever page order the wizard has.
        /// </summary>
        protected internal override string OnWizardBack()
        {
            return "SelectPort";
        }
        # endregion  // OVERRIDES_INTERIOR_PAGE

        # region PRIVATE_METHODS

        /// <summary>
        /// Resets the shared results, shows one placeholder row in List view, disables every wizard
        /// button except Help, sends a Sniffer request to WatbusAPI and starts UpdateUI. It is
        /// called only from repeatScanButton_Click, after abortSniffing has been cleared.
        /// </summary>
        private void PrepareForScanning()
        {
            try
            {
                lock (devicesListView)
                {
                    devicesListView.Items.Clear();
                }

                // availableDeviceList is emptied together with the list view, so that AddDevice
                // can keep row i and entry i in step for the new scan.
                lock (WatbusAppLibrary.WatbusAPI.availableDeviceList.SyncRoot)
                {
                    if (WatbusAppLibrary.WatbusAPI.availableDeviceList.Count > 0)
                    {
                        WatbusAppLibrary.WatbusAPI.availableDeviceList.Clear();
                    }
                } // unlock availableDeviceList

                // With no columns and List view, the placeholder shows as one plain line. UpdateUI
                // checks for zero columns, builds the real headers and then removes this row at
                // index 0.
                lock (devicesListView)
                {
                    if (devicesListView.Columns.Count > 0)
                    {
                        devicesListView.Columns.Clear();
                    }
                    devicesListView.View = View.List;
                    devicesListView.Items.Add("Scanning for EZ-ZONE devices...");
                }

                // Help on its own keeps Back and Next off until UpdateUI settles the buttons at
                // the end of the scan.
                Wizard.SetWizardButtons(WizardButton.Help);

                // The MSTP handler is subscribed only the first time, because the static field
                // stays set afterwards; repeated scans therefore do not add the same handler
                // again.
                if (mstpInitializationEventHandler == null)
                {
                    mstpInitializationEventHandler = new WatbusAppLibrary.MSTPInitializationEventHandler(((WizardForm)Parent).WatbusAPI_MSTPInitializationErrorEvent);
                    WatbusAppLibrary.WatbusAPI.mstpInitializationEvent += mstpInitializationEventHandler;
                }

                WatbusAPI.SendUIRequest(WatbusEnumerations.UIReqType.Sniffer);

                lock (typeof(WatbusAppLibrary.WatbusAPI))
                {
                    WatbusAppLibrary.WatbusAPI.responseProcessed = false;
                }

                // A fixed 40 ms pause. Nothing here waits for a signal from WatbusAPI, so only
                // this timing orders the request against the progress reset that follows.
                Thread.Sleep(40);
                
                lock (typeof(WatbusAppLibrary.WatbusAPI))
                {
                    // progressCounter is reset together with isSniffing under the WatbusAPI type
                    // lock, so UpdateUI's first pass starts counting from 0.
                    isSniffing = true;
                    WatbusAppLibrary.WatbusAPI.progressCounter = 0;
                }

                scanDevicesProgressBar.Value = 0;

                //
                // CREATE UPDATEUIThread
                //
                updateUIThread = new Thread(new ThreadStart(UpdateUI));
                // A new Thread is a foreground thread by default, so it keeps running until
                // isSniffing is cleared or TerminateThreads aborts it.
                updateUIThread.Name = "UpdateUIThread";
                updateUIThread.Start();
                Thread.Sleep(10);

                // Both flags are set again on every new scan.
                recreateTree = true;
                reloadFile = true;
            }
            catch (Exception e)
            {
                string logMessage = "Exception in  PrepareScanning Method of FoundDevices.cs due to: " + e.Message;
                ErrorLog.WriteLogLine(logMessage);
            }
        }

        /// <summary>
        /// Runs on updateUIThread and polls every 50 ms while isSniffing is true. On its first pass
        /// it switches the list to Details view. Each pass works out progress from the WatbusAPI
        /// queue sizes, adds at most one newly read device and updates the bar. After the loop it
        /// sets the buttons and selection, or calls DevicesNotFound when no device was found.
        /// </summary>
        private void UpdateUI()
        {
            try
            {
                isSniffing = true;

                // Update UI until we're (sniffing ends) done
                while (isSniffing == true)
                {
                    Application.DoEvents();

                    // Zero columns marks the placeholder state that PrepareForScanning sets, so
                    // this branch runs once per scan. Because it runs before the dequeue below in
                    // the same pass, the placeholder at index 0 is gone before the first device
                    // row is added.
                    if (devicesListView.Columns.Count == 0)
                    {
                        CreateColumnHeaders();

                        lock (devicesListView)
                        {
                            devicesListView.Columns.Add(columnHeader1);
                            devicesListView.Columns.Add(columnHeader2);
                            devicesListView.Columns.Add(columnHeader3);
                            devicesListView.Columns.Add(columnHeader4);
                            devicesListView.Columns.Add(columnHeader5);
                            devicesListView.View = View.Details;
                            devicesListView.GridLines = true;
                            devicesListView.Items.RemoveAt(0);
                        }
                    }
                    // Each count is read under its own queue's lock, and each lock is released
                    // straight away, so the three numbers can come from slightly different
                    // moments.
                    int watbusRequestQueueCount;
                    lock (WatbusAPI.watbusRequestQueue.SyncRoot)
                    {
                        watbusRequestQueueCount = WatbusAPI.watbusRequestQueue.Count;
                    }
                    int watbusResponseQueueCount;
                    lock (WatbusAPI.watbusResponseQueue.SyncRoot)
                    {
                        watbusResponseQueueCount = WatbusAPI.watbusResponseQueue.Count;
                    }

                    int deviceInfoListCount;
                    lock (WatbusAppLibrary.WatbusAPI.deviceInfoList.SyncRoot)
                    {
                        deviceInfoListCount = WatbusAppLibrary.WatbusAPI.deviceInfoList.Count;
                    }

                    // Progress is deviceInfoList entries minus requests still queued; for example,
                    // 20 entries with 5 pending give 15. watbusResponseQueueCount is used only in
                    // the debug log.
                    WatbusAppLibrary.WatbusAPI.progressCounter = deviceInfoListCount - watbusRequestQueueCount;

                    if (WatbusAppLibrary.WatbusAPI.isDebugging)
                    {
                        DebugLog.WriteLogLine("UpdateUI...(1)");
                        DebugLog.WriteLogLine("    watbusRequestQueueCount = " + watbusRequestQueueCount);
                        DebugLog.WriteLogLine("    watbusResponseQueueCount = " + watbusResponseQueueCount);
                        DebugLog.WriteLogLine("    deviceInfoListCount = " + deviceInfoListCount);
                        DebugLog.WriteLogLine();
                    }

                    lock (typeof(WatbusAppLibrary.WatbusAPI))
                    {
                        if (WatbusAppLibrary.WatbusAPI.isDebugging)
                        {
                            DebugLog.WriteLogLine(" ~~> WatbusAPI.readDeviceInfoList = " + WatbusAppLibrary.WatbusAPI.readDeviceInfoList.Count);
                        }

                        // Results are taken one per pass under the WatbusAPI type lock. The
                        // dequeued value is passed as the source address, and the current
                        // comportSelected as its port.
                        if (WatbusAppLibrary.WatbusAPI.readDeviceInfoList.Count > 0)
                        {
                            if (WatbusAppLibrary.WatbusAPI.isDebugging)
                            {
                                DebugLog.WriteLogLine(" ~~> AddDevice");
                            }

                            AddDevice(WatbusAppLibrary.WatbusAPI.comportSelected, (byte)WatbusAppLibrary.WatbusAPI.readDeviceInfoList.Dequeue());
                        }
                    }

                    lock (typeof(WatbusAppLibrary.WatbusAPI))
                    {
                        // The counter is kept between Minimum and Maximum before it is assigned to
                        // Value, because ProgressBar rejects other values with
                        // ArgumentOutOfRangeException. For example, 30 with Maximum 17 becomes 17,
                        // and the bar shows full.
                        if (WatbusAppLibrary.WatbusAPI.progressCounter > scanDevicesProgressBar.Maximum)
                        {
                            WatbusAppLibrary.WatbusAPI.progressCounter = scanDevicesProgressBar.Maximum;
                        }
                        else if (WatbusAppLibrary.WatbusAPI.progressCounter < scanDevicesProgressBar.Minimum)
                        {
                            WatbusAppLibrary.WatbusAPI.progressCounter = scanDevicesProgressBar.Minimum;
                        }

                        scanDevicesProgressBar.Value = WatbusAppLibrary.WatbusAPI.progressCounter;
                    }

                    Thread.Sleep(50);
                } // while (isSniffing)

                // Reached once isSniffing is cleared. Both outcomes leave Stop disabled and Repeat
                // enabled.
                if (WatbusAppLibrary.WatbusAPI.availableDeviceList.Count > 0)
                {
                    stopScanButton.Enabled = false;
                    repeatScanButton.Enabled = true;

                    Wizard.SetWizardButtons(BelmeLia.GalmeLio.EZZONECONFIGURATOR.WizardLibrary.WizardButton.Back | BelmeLia.GalmeLio.EZZONECONFIGURATOR.WizardLibrary.WizardButton.Next);
                    lock (devicesListView)
                    {
                        // selectedIndex is 0 after a repeat scan, or the value
                        // stopScanButton_Click stored: the focused row or the last row.
                        devicesListView.Items[selectedIndex].Selected = true;
                        devicesListView.Select();
                    }
                }
                else
                {
                    stopScanButton.Enabled = false;
                    repeatScanButton.Enabled = true;
                    Wizard.SetWizardButtons(BelmeLia.GalmeLio.EZZONECONFIGURATOR.WizardLibrary.WizardButton.Back);
                    DevicesNotFound();
                }
            }
            catch (Exception e)
            {
                string logMessage = "Exception in  UpdateUI Method of FoundDevices.cs due to: " + e.Message;
                ErrorLog.WriteLogLine(logMessage);
            }
}
        
        # endregion  // PRIVATE_METHODS

        /// <summary>
        /// Checks the selected row, copies its columns and tags into WatbusAPI, reopens the library
        /// if the row's port differs from comportSelected, stores selectedIndex and returns the
        /// next page name. It returns null when nothing is selected and "NoPageChange" for a
        /// rejected device. It returns "" when reopening fails, when optionSelected is neither 0
        /// nor 2, or after a caught exception.
        /// </summary>
        protected internal override string OnWizardNext()
        {
            try
            {
                ListView.SelectedListViewItemCollection itemCollection = devicesListView.SelectedItems;

                if (itemCollection.Count <= 0)
                {
                    MessageBox.Show("Error Notification: \r\n\r\nPlease Select required device.", "EZ-ZONE® CONFIGURATOR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return null;
                }

                // second element is the port no., third element is the address no. fourth element is the device name, fifth element is model number, sixth element is device's serial number
                bool foundErrorDevice = false;

                // A row is accepted when the model column is not "ERROR" and at least one of the
                // serial and name columns is not "ERROR". AddDevice turns empty values into
                // "UNKNOWN", so any "ERROR" text is the string the WatbusAPI lookups returned.
                if (itemCollection[0].SubItems[3].Text != "ERROR")
                {
                        if (itemCollection[0].SubItems[4].Text != "ERROR" || itemCollection[0].SubItems[2].Text != "ERROR")    // device name
                        {
                            lock (typeof(WatbusAppLibrary.WatbusAPI))
                            {
                                WatbusAppLibrary.WatbusAPI.selectedDevice = itemCollection[0].SubItems[2].Text;
                                // targetAddress comes from the row's Tag, which holds the raw
                                // source address, not the device id shown in the Address column.
                                // The model mask and firmware version come from the Tags of
                                // sub-items 3 and 4.
                                WatbusAppLibrary.WatbusAPI.targetAddress = Convert.ToInt32(itemCollection[0].Tag.ToString());
                                WatbusAppLibrary.WatbusAPI.modelNumber = itemCollection[0].SubItems[3].Text;
                                WatbusAppLibrary.WatbusAPI.modelNumberMask = itemCollection[0].SubItems[3].Tag.ToString();
                                WatbusAppLibrary.WatbusAPI.serialNumber = itemCollection[0].SubItems[4].Text;
                                WatbusAppLibrary.WatbusAPI.currentFirmwareVersion = itemCollection[0].SubItems[4].Tag.ToString();

                                // The row's port is the comportSelected that was in use when
                                // AddDevice ran. If it differs from the current one, the library
                                // is shut down and reopened on that port with the configured retry
                                // count.
                                if (WatbusAppLibrary.WatbusAPI.comportSelected != itemCollection[0].Text)
                                {
                                    WatbusAppLibrary.WatbusAPI.WatbusApp_UnInit();
                                    int watbusInitReturnCode = WatbusAppLibrary.WatbusAPI.InitWatbusApp(itemCollection[0].Text, Welcome.userSettings.advancedComSettingsKeys.numberOfRetrys);
                                    // A return code of -11 gets the node-ID message, and any other
                                    // nonzero code is reported as an unavailable port. In both
                                    // cases SelectPort.LibraryLoaded is set to false,
                                    // storedComport is cleared and "" is returned, so
                                    // comportSelected is not updated.
                                    if (watbusInitReturnCode != 0)
                                    {
                                        if (watbusInitReturnCode == -11)
                                        {
                                            mstpInitializationEventHandler(
                                                "EZC failed to find spare node ID in given range of Master Node IDs, resulting MSTP initialization failure. Check for available master node IDs on the network & retry MSTP initialization.");
                                        }
                                        else
                                        {
                                            mstpInitializationEventHandler(
                                                "The selected communications port is currently not available. Make sure the port is not used by another program and try again, or select another port.");
                                        }

                                        lock (typeof (SelectPort))
                                        {
                                            SelectPort.LibraryLoaded = false;
                                        }

                                        lock (typeof (FoundDevices))
                                        {
                                            storedComport = "";
                                        }

                                        return "";
                                    }
                                }

                                // Reached only when the port was unchanged or was reopened with
                                // code 0.
                                WatbusAppLibrary.WatbusAPI.comportSelected = itemCollection[0].Text;
                            } // unlock WatbusAPI

                            // Stored so that OnSetActive and the end of a later scan select this
                            // row again.
                            selectedIndex = itemCollection[0].Index;

                            // When the welcome option has changed, only the flag for the new
                            // option is set to true, and optionChanged is then cleared so this
                            // happens once per change.
                            if (Welcome.optionChanged)
                            {
                                if (Welcome.optionSelected == 0)
                                {
                                    recreateTree = true;
                                }
                                else if (Welcome.optionSelected == 2)
                                {
                                    reloadFile = true;
                                }
                                Welcome.optionChanged = false;
                            }

                            if (Welcome.optionSelected == 0)
                            {
                                return "EditSettingsOnLine";
                            }
                            if (Welcome.optionSelected == 2)
                            {
                                return "LoadingFile";
                            }
                            else
                            {
                                return "";
                            }
                        }
                        else
                        {
                            foundErrorDevice = true;
                        }
                }
                else
                {
                    foundErrorDevice = true;
                }
                
                if (foundErrorDevice)
                {
                    foundErrorDevice = true;
                    // The message quotes the device id from the Address column; the method then
                    // returns "NoPageChange".
                    MessageBox.Show("The device detected at address " + itemCollection[0].SubItems[1].Text + " is not currently supported. Contact your vendor.", "EZ-ZONE® CONFIGURATOR", 
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                return "NoPageChange";
            }
            catch (Exception e)
            {
                string logMessage = "Exception in  OnWizardNext Method of FoundDevices.cs due to: " + e.Message;
                ErrorLog.WriteLogLine(logMessage);
                return "";
            }
        }

        /// <summary>
        /// Asks for confirmation only when at least one device was found. Answering No returns
        /// null. In every other case, including after a logged exception, it returns "Quit".
        /// </summary>
        protected internal override string OnWizardCancel()
        {
            try
            {
                int availableDevCount;
                lock (WatbusAppLibrary.WatbusAPI.availableDeviceList.SyncRoot)
                {
                    availableDevCount = WatbusAppLibrary.WatbusAPI.availableDeviceList.Count;
                }
                if (availableDevCount > 0)
                {
                    DialogResult result = MessageBox.Show(this, "Do you really want to exit?", "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (result == DialogResult.No)
                    {
                        return null;
                    }
                }
            }
            catch (Exception e)
            {
                string logMessage = "Exception in  OnWizardCancel Method of FoundDevices.cs due to: " + e.Message;
                ErrorLog.WriteLogLine(logMessage);
            }

            return "Quit";
        }

        /// <summary>
        /// Creates five new header objects on every call; UpdateUI adds them after
        /// PrepareForScanning has cleared the old columns. The widths add up to 66 + 66 + 99 + 129
        /// + 106 = 466 pixels, which fits in the 470-pixel list. Address and Serial Number are
        /// right-aligned.
        /// </summary>
        private void CreateColumnHeaders()
        {
            try
            {
                this.columnHeader1 = new ColumnHeader();
                this.columnHeader2 = new ColumnHeader();
                this.columnHeader3 = new ColumnHeader();
                this.columnHeader4 = new ColumnHeader();
                this.columnHeader5 = new ColumnHeader();
                this.columnHeader1.Text = "Port";
                this.columnHeader1.Width = 66;
                this.columnHeader2.Text = "Address";
                this.columnHeader2.Width = 66;
                this.columnHeader2.TextAlign = HorizontalAlignment.Right;
                this.columnHeader3.Text = "Device Name";
                this.columnHeader3.Width = 99;
                this.columnHeader4.Text = "Model Number";
                this.columnHeader4.Width = 129;
                this.columnHeader5.Text = "Serial Number";
                this.columnHeader5.Width = 106;
                this.columnHeader5.TextAlign = HorizontalAlignment.Right;
            }
            catch (Exception e)
            {
                string logMessage = "Exception in  CreateColumnHeaders Method of FoundDevices.cs due to: " + e.Message;
                ErrorLog.WriteLogLine(logMessage);
            }
        }
        
        /// <summary>
        /// Replaces the list with numbered troubleshooting lines under one header. Long sentences
        /// are split over two rows, and the second row is indented with spaces. If the first
        /// attempt throws, the catch block runs the same steps once more and logs only if that
        /// second attempt also fails.
        /// </summary>
        private void DevicesNotFound()
        {
            try
            {
                lock (devicesListView)
                {
                    // ListView.Clear removes both items and columns, so the column check below
                    // finds none.
                    devicesListView.Clear();
                    devicesListView.Items.Add("1.Make sure the devices are correctly connected to the communications cables and ");
                    devicesListView.Items.Add("  powered up. ");
                    devicesListView.Items.Add("2.Make sure the cable is correctly connected to your computer’s communications port.");
                    devicesListView.Items.Add("3.Make sure the protocol and address switches are set correctly on devices.");
                    devicesListView.Items.Add("4.Be sure to close any other programs that may use the communications port such as ");
                    devicesListView.Items.Add("  digital camera or PDA programs.");
                    devicesListView.Items.Add("5.Compare the device’s address with the range of addresses that are automatically scanned");
                    devicesListView.Items.Add("  (click Advanced on the previous screen.)");
                    devicesListView.Items.Add("6.Click Back to check or change communications settings.");
                    devicesListView.Items.Add("7.Click Repeat Scan to try again.");
                    devicesListView.Items.Add("8.Click Cancel to close this program.");
                    if (devicesListView.Columns.Count > 0)
                    {
                        devicesListView.Columns.Clear();
                    }

                    columnHeader1 = new ColumnHeader();
                    columnHeader1.Text = "No devices were found: ";
                    // A single column as wide as the list, with Scrollable on, so that lines
                    // longer than the list can be scrolled into view.
                    columnHeader1.Width = devicesListView.Width;

                    devicesListView.Columns.Add(columnHeader1);
                    devicesListView.View = View.Details;
                    devicesListView.GridLines = false;
                    devicesListView.Scrollable = true;
                }
            }
            catch
            {
                try
                {
                    lock (devicesListView)
                    {
                        devicesListView.Clear();
                        devicesListView.Items.Add("1.Make sure the devices are correctly connected to the communications cables and ");
                        devicesListView.Items.Add("  powered up. ");
                        devicesListView.Items.Add("2.Make sure the cable is correctly connected to your computer’s communications port.");
                        devicesListView.Items.Add("3.Make sure the protocol and address switches are set correctly on devices.");
                        devicesListView.Items.Add("4.Be sure to close any other programs that may use the communications port such as ");
                        devicesListView.Items.Add("  digital camera or PDA programs.");
                        devicesListView.Items.Add("5.Compare the device’s address with the range of addresses that are automatically scanned");
                        devicesListView.Items.Add("  (click Advanced on the previous screen.)");
                        devicesListView.Items.Add("6.Click Back to check or change communications settings.");
                        devicesListView.Items.Add("7.Click Repeat Scan to try again.");
                        devicesListView.Items.Add("8.Click Cancel to close this program.");
                        if (devicesListView.Columns.Count > 0)
                        {
                            devicesListView.Columns.Clear();
                        }

                        columnHeader1 = new ColumnHeader();
                        columnHeader1.Text = "No devices were found: ";
                        columnHeader1.Width = devicesListView.Width;

                        devicesListView.Columns.Add(columnHeader1);
                        devicesListView.View = View.Details;
                        devicesListView.GridLines = false;
                        devicesListView.Scrollable = true;
                    }
                }
                catch (Exception e)
                {
                    string logMessage = "Exception in  DevicesNotFound Method of FoundDevices.cs due to: " + e.Message;
                    ErrorLog.WriteLogLine(logMessage);
                }
            }
        }

        /// <summary>
        /// A click, or an arrow key through devicesListView_KeyUp, stops the scan, waits and then
        /// presses Next, so choosing a row moves on at once. The wizard form is reached as the
        /// list's grandparent: the list's parent is this page, and the page's parent is the
        /// WizardForm.
        /// </summary>
        private void devicesListView_Click(object sender, System.EventArgs e)
        {
            try
            {
                stopScanButton_Click(sender, e);
                // 200 ms is longer than one 50 ms UpdateUI pass, so a loop stopped by the call
                // above has had time to see isSniffing false before Next runs.
                Thread.Sleep(200);
                ((WizardForm)((ListView)sender).Parent.Parent).OnClickNext(sender, e);
            }
            catch (Exception exc)
            {
                string logMessage = "Exception in  deviceListView_Click Event of FoundDevices.cs due to: " + exc.Message;
                ErrorLog.WriteLogLine(logMessage);
            }
        }

        /// <summary>
        /// Thread.Abort raises ThreadAbortException inside each running thread. UpdateUI's catch
        /// block logs it, and the exception is raised again when that block ends.
        /// </summary>
        public void TerminateThreads()
        {
            try
            {
                if (updateUIThread != null)
                {
                    updateUIThread.Abort();
                }

                if (updateListThread != null)
                {
                    updateListThread.Abort();
                }
            }
            catch (Exception e)
            {
                string logMessage = "Exception in  TerminateThreads Method of FoundDevices.cs due to: " + e.Message;
                ErrorLog.WriteLogLine(logMessage);
            }
        }

        /// <summary>
        /// Static, so it can be called without a page instance. It looks up the device fields from
        /// WatbusAPI by port and source address and replaces any empty or null value with
        /// "UNKNOWN". It then adds one five-column row to devicesListView and the matching
        /// five-string array to availableDeviceList, so that row i and entry i describe the same
        /// device during a scan.
        /// </summary>
        public static void AddDevice(string comPort, int sourceAddress)
        {
            try
            {
                if (WatbusAPI.isDebugging)
                {
                    DebugLog.WriteLogLine("AddDevice...(1)");
                }

                string device = "";
                string serialNumber = "";
                string ordinal = "";
                string modelNumberMask = "";
                string firmwareVersion = "";
                // devInfo order: port, device id, name, model, serial. The model mask and the
                // firmware version are kept only as sub-item Tags.
                string[] devInfo = {"", "", "", "", ""};

                ListViewItem item = new ListViewItem(comPort);
                devInfo[0] = comPort;

                // The Address column shows the id that GetDeviceIdFromAddress derives, while the
                // raw sourceAddress is kept in item.Tag for OnWizardNext.
                int devId = WatbusAppLibrary.WatbusAPI.GetDeviceIdFromAddress(sourceAddress);
                item.SubItems.Add(devId.ToString());
                devInfo[1] = devId.ToString();
                item.Tag = sourceAddress;

                if (WatbusAppLibrary.WatbusAPI.isDebugging)
                {
                    DebugLog.WriteLogLine("GetDeviceIdFromAddress...(2)");
                }

                serialNumber = WatbusAppLibrary.WatbusAPI.GetSerialNumberFromDeviceInfoList(comPort, sourceAddress);
                device = WatbusAppLibrary.WatbusAPI.GetDeviceNameFromDeviceInfoList(comPort, sourceAddress);
                ordinal = WatbusAppLibrary.WatbusAPI.GetModelNumberFromDeviceInfoList(comPort, sourceAddress);
                modelNumberMask = WatbusAppLibrary.WatbusAPI.GetModelMaskMapFromDeviceInfoList(comPort, sourceAddress);
                firmwareVersion = WatbusAppLibrary.WatbusAPI.GetFirmwareVersionFromDeviceInfoList(comPort, sourceAddress);

                // Replacing empty or null values means OnWizardNext's text checks and its
                // Tag.ToString calls always find a string.
                if (device == "" || device == null)
                {
                    device = "UNKNOWN";
                }
                if (serialNumber == "" || serialNumber == null)
                {
                    serialNumber = "UNKNOWN";
                }
                if (ordinal == "" || ordinal == null)
                {
                    ordinal = "UNKNOWN";
                }
                if (modelNumberMask == "" || modelNumberMask == null)
                {
                    modelNumberMask = "UNKNOWN";
                }
                if (firmwareVersion == "" || firmwareVersion == null)
                {
                    firmwareVersion = "UNKNOWN";
                }

                devInfo[0] = comPort;
                devInfo[1] = devId.ToString();
                devInfo[2] = device;
                devInfo[3] = ordinal;
                devInfo[4] = serialNumber;

                if (WatbusAppLibrary.WatbusAPI.isDebugging)
                {
                    DebugLog.WriteLogLine("Populate the ListView and the Device List...(3)");
                }

                item.SubItems.Add(device);
                item.SubItems[2].Text = device;
                item.SubItems.Add(ordinal);
                item.SubItems[3].Text = ordinal;
                item.SubItems[3].Tag = modelNumberMask;
                item.SubItems.Add(serialNumber);
                item.SubItems[4].Text = serialNumber;
                item.SubItems[4].Tag = firmwareVersion;

                // The row is added under the list view lock, and the Details view and grid lines
                // are set again in case the list was still in its placeholder layout.
                lock (devicesListView)
                {
                    devicesListView.View = View.Details;
                    devicesListView.GridLines = true;
                    devicesListView.Items.Add(item);
                } // unlock devicesListView

                // The array is added under the list's SyncRoot, the same lock that OnSetActive,
                // OnWizardCancel and stopScanButton_Click use to read the count.
                lock (WatbusAppLibrary.WatbusAPI.availableDeviceList.SyncRoot)
                {
                    WatbusAppLibrary.WatbusAPI.availableDeviceList.Add(devInfo);
                    if (WatbusAppLibrary.WatbusAPI.isDebugging)
                    {
                        DebugLog.WriteLogLine("availableDeviceList...(4)");
                    }
                } // unlock WatbusAppLibrary.WatbusAPI.availableDeviceList

                if (WatbusAppLibrary.WatbusAPI.isDebugging)
                {
                    DebugLog.WriteLogLine("AddDevice...(5)Done");
                    DebugLog.WriteLogLine();
                }


            }
            catch (Exception e)
            {
                string logMessage = "Exception in  AddDevice Method of FoundDevices.cs due to: " + e.Message;
                ErrorLog.WriteLogLine(logMessage);
            }
        }

        /// <summary>
        /// abortSniffing, which Stop sets, is cleared before the new scan starts. Disabling Repeat
        /// also marks a scan as running for stopScanButton_Click. OnSetActive calls this method too
        /// when ExecuteNewScan is set, and selectedIndex goes back to 0 so the first device found
        /// is selected.
        /// </summary>
        private void repeatScanButton_Click(object sender, EventArgs e)
        {
            try
            {
                lock (typeof(WatbusAppLibrary.WatbusAPI))
                {
                    WatbusAppLibrary.WatbusAPI.abortSniffing = false;
                }

                repeatScanButton.Enabled = false;
                stopScanButton.Enabled = true;
                PrepareForScanning();
                selectedIndex = 0;
            }
            catch (Exception exc)
            {
                string logMessage = "Exception in  repeatScanButton Click Event of FoundDevices.cs due to: " + exc.Message;
                ErrorLog.WriteLogLine(logMessage);
            }
        }

        /// <summary>
        /// With no devices found, it stops the scan outright: it sets abortSniffing, empties the
        /// version-response, request and UI-request queues, clears isSniffing and shows
        /// troubleshooting text. With devices found, it first stores selectedIndex, then runs the
        /// same abort only while Repeat is disabled, meaning a scan is running.
        /// </summary>
        private void stopScanButton_Click(object sender, EventArgs e)
        {
            try
            {
                stopScanButton.Enabled = false;
                int count = 0;

                lock (WatbusAppLibrary.WatbusAPI.availableDeviceList.SyncRoot)
                {
                    count = WatbusAppLibrary.WatbusAPI.availableDeviceList.Count;
                }
                if (count <= 0)
                {
                    lock (typeof(WatbusAppLibrary.WatbusAPI))
                    {
                        WatbusAppLibrary.WatbusAPI.abortSniffing = true;
                    }
                    lock (WatbusAppLibrary.WatbusAPI.watbusVersionResponseQueue.SyncRoot)
                    {
                        WatbusAppLibrary.WatbusAPI.watbusVersionResponseQueue.Clear();
                    }
                    lock (WatbusAppLibrary.WatbusAPI.watbusRequestQueue.SyncRoot)
                    {
                        WatbusAppLibrary.WatbusAPI.watbusRequestQueue.Clear();
                    }
                    lock (WatbusAppLibrary.WatbusAPI.uiRequestQueue.SyncRoot)
                    {
                        WatbusAppLibrary.WatbusAPI.uiRequestQueue.Clear();
                    }
                    Thread.Sleep(40);
                    isSniffing = false;
                    Wizard.SetWizardButtons(BelmeLia.GalmeLio.EZZONECONFIGURATOR.WizardLibrary.WizardButton.Back);
                    devicesListView.Clear();
                    DevicesNotFound();
                }
                else
                {
                    if (count > 0)
                    {
                        if (devicesListView.SelectedItems.Count > 0)
                        {
                            // The focused row's index is stored. With no selection the last row is
                            // used; for example, 3 rows give index 2.
                            selectedIndex = devicesListView.FocusedItem.Index;
                        }
                        else
                        {
                            selectedIndex = devicesListView.Items.Count - 1;
                        }
                    }

                    // Repeat stays disabled from a Repeat click until UpdateUI ends its loop. A
                    // row click after the scan has finished therefore comes here without aborting
                    // anything.
                    if (repeatScanButton.Enabled == false && count > 0)
                    {
                        lock (typeof(WatbusAppLibrary.WatbusAPI))
                        {
                            WatbusAppLibrary.WatbusAPI.abortSniffing = true;
                        }
                        lock (WatbusAppLibrary.WatbusAPI.watbusVersionResponseQueue.SyncRoot)
                        {
                            WatbusAppLibrary.WatbusAPI.watbusVersionResponseQueue.Clear();
                        }
                        lock (WatbusAppLibrary.WatbusAPI.watbusRequestQueue.SyncRoot)
                        {
                            WatbusAppLibrary.WatbusAPI.watbusRequestQueue.Clear();
                        }
                        lock (WatbusAppLibrary.WatbusAPI.uiRequestQueue.SyncRoot)
                        {
                            WatbusAppLibrary.WatbusAPI.uiRequestQueue.Clear();
                        }
                        Thread.Sleep(50);
                        // Clearing the flag ends UpdateUI's loop on its next check, after which it
                        // sets the buttons and the selection.
                        isSniffing = false;
                    }
                }
            }
            catch (Exception exc)
            {
                string logMessage = "Exception in  stopScanButton_click Event of FoundDevices.cs due to: " + exc.Message;
                ErrorLog.WriteLogLine(logMessage);
            }
        }

        /// <summary>
        /// With flag false, saves the current Stop and Repeat states into the ref arguments, then
        /// disables both buttons and the list. With flag true, restores the saved states and
        /// enables the list. Callers must pass the same variables to both calls, with false first,
        /// or the restore uses whatever values those variables held.
        /// </summary>
        public void EnableDisableButtons(bool flag, ref bool statusOfStopScan, ref bool statusOfRepeatScanButton)
        {
            try
            {
                if (flag == false)
                {
                    statusOfStopScan = stopScanButton.Enabled;
                    statusOfRepeatScanButton = repeatScanButton.Enabled;

                    stopScanButton.Enabled = flag;
                    repeatScanButton.Enabled = flag;
                    devicesListView.Enabled = flag;
                }
                else
                {
                    stopScanButton.Enabled = statusOfStopScan;
                    repeatScanButton.Enabled = statusOfRepeatScanButton;
                    devicesListView.Enabled = flag;
                }
                
            }
            catch (Exception e)
            {
                string logMessage = "Exception in  EnableDisableButtons Method of FoundDevices.cs due to: " + e.Message;
                ErrorLog.WriteLogLine(logMessage);
            }
        }

        /// <summary>
        /// The four arrow keys act like a click: they stop the scan and press Next, so moving the
        /// selection with the keyboard moves on at once. Other keys are ignored.
        /// </summary>
        private void devicesListView_KeyUp(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case System.Windows.Forms.Keys.Left:
                case System.Windows.Forms.Keys.Up:
                case System.Windows.Forms.Keys.Right:
                case System.Windows.Forms.Keys.Down:
                    devicesListView_Click(sender, e);
                    break;
            }
        }
        # endregion

    }
}
