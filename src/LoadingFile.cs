/*
 * Loads a saved .wcf configuration file into the selected device from one wizard page. OnSetActive
 * lets the user pick a file, checks the file's first model number against the device, and starts
 * UpdateUI on a background thread. UpdateUI rebuilds WatbusAPI's page and class lists from the
 * file, sizes the progress bar and calls StartDownLoad. StartDownLoad writes members in
 * class-and-instance batches, reads each batch back and records every mismatch in the static
 * downloadRetryList. The results and the device details become RTF in the alerts box plus a
 * plain-text copy for saving, and OnWizardBack aborts the thread and empties the shared request
 * queues.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary;
using static BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary.FrameStructures;
using System.Text;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WizardLibrary;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR
{
    /// <summary>
    /// Part of its state outlives a single instance: the static fields keep the last file path, its
    /// timestamp, the element count and the retry list. The instance fields hold the worker thread,
    /// the dialogs, the alert text and the flags that one download run sets and later reads.
    /// </summary>
    public class LoadingFile : InteriorWizardPage
    {
        #region Private Members
        /// <summary>
        /// Incremented by MemberValueToBeDownloaded for each member that is neither WriteOnly nor
        /// ReadWrite, and set back to 0 by UpdateUI before each download.
        /// </summary>
        int numberOfReadOnlyMember;
        /// <summary>
        /// Footer page counter for printing. printDocument_BeginPrint sets it to 1 and
        /// printDocument_PrintPage adds one for each further page it asks for.
        /// </summary>
        int pageNumber = 1;
        /// <summary>
        /// Set by OnWizardBack and cleared by OnSetActive. StartDownLoad_Single returns as soon as
        /// it sees it, and UpdateUI empties the retry list when it is set so an abandoned run
        /// reports no rejections.
        /// </summary>
        bool abortDownload = false;
        /// <summary>
        /// Character index in alertsTextbox at which the next printed page starts. It is reset to 0
        /// at BeginPrint and advanced by each PrintPage call.
        /// </summary>
        int checkPrint;
        PrintDocument printDocument;
        PrintDialog printDialog;
        /// <summary>
        /// Rejected-parameter table built by PopulateAlertsTextbox. ClearControls sets it to null,
        /// and a null value tells the text save that there are no table rows to write.
        /// </summary>
        RTFtable downLoadedResultsTableInRtfFormat;
        /// <summary>
        /// Plain-text twin of the RTF shown in alertsTextbox. Every fragment that ends a line ends
        /// in '\n', which is what saveAlertsButton_Click splits on when it writes a .txt file.
        /// </summary>
        string textToBeSavedInTextFile = "";
        SaveFileDialog saveFileDialog;
        /// <summary>
        /// Static, so the path chosen at the last activation survives a new page instance and can
        /// be compared with the file chosen now.
        /// </summary>
        static string storedConfigurationFile = "";
        /// <summary>
        /// Exception text taken from the first failed write-single entry after the device name
        /// write. It is shown in the table row for the device name.
        /// </summary>
        string deviceNameDownloadFailureReason = "";
        /// <summary>
        /// Static list of DownloadFailedRequest entries shared by UpdateUI, the download methods
        /// and PopulateAlertsTextbox. OnSetActive replaces it before starting the worker thread,
        /// and a communication failure empties it.
        /// </summary>
        static ArrayList downloadRetryList;
        /// <summary>
        /// Worker thread that runs UpdateUI. TerminateThreads aborts it when the user goes back.
        /// </summary>
        Thread updateUIThread;
        /// <summary>
        /// Set to true whenever a file is chosen in OnSetActive; when true, the controls are
        /// cleared and a new download thread is started.
        /// </summary>
        bool reloadFile = true;
        /// <summary>
        /// Holds the outcome of the last compatibility check. When false, OnSetActive shows an
        /// error instead of starting a download.
        /// </summary>
        bool compatibilityResult = true;

        /// <summary>
        /// Starts as Compatible and is overwritten by WatbusAPI.CheckCompatibility each time a
        /// file's model numbers can be read.
        /// </summary>
        BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary.WatbusEnumerations.Compatiblity compatibility =
         BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary.WatbusEnumerations.Compatiblity.Compatible;
        /// <summary>
        /// Total number of menu-instance elements counted by InitializeProgressBar. UpdateUI treats
        /// 0 as "nothing to download" and simply fills the bar.
        /// </summary>
        static int numberOfElements = 0;

        /// <summary>
        /// The file's LastWriteTime stored as a FileTime string, so a later activation on the same
        /// path can tell whether the file changed on disk.
        /// </summary>
        static string lastWriteTimeOfStoredConfigurationFile = "";

        public static int dowloadingFileProgressCounter = 0;

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ProgressBar downloadingProgressBar;
        private RichTextBoxPrintCtrl alertsTextbox;
        private System.Windows.Forms.Button printAlertsButton;
        private System.Windows.Forms.Button saveAlertsButton;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.Label lblProgress;

        /// <summary>
        /// Set to true by UpdateUI when WatbusAPI reports a communication failure during the
        /// download. It adds the "download is incomplete" line in DisplayDeviceDetailsInTextBox and
        /// suppresses the rejected-parameter table.
        /// </summary>
        public bool downloadingFailed;
        /// <summary>
        /// Running id for write-single requests. It starts at WatbusAPI.GetRequestId + 1 and is
        /// incremented once per request sent, so each SentWriteSingleRquest carries a distinct
        /// number.
        /// </summary>
        private ulong requestID;

        /// <summary>
        /// Initialised once, when the type is initialised, from WatbusAPI.isDebugging. The download
        /// methods test this copy, while OnSetActive and UpdateUI read WatbusAPI.isDebugging
        /// directly.
        /// </summary>
        public static bool isDebugging = WatbusAPI.isDebugging;
        /// <summary>
        /// Diagnostic writers opened in append mode by StartDownLoad_Class when debugging is on: a
        /// general trace, a list of sent parameters and a list of received parameters, all under
        /// FileAPI.logFile.
        /// </summary>
        public static FileInfo TextFile = null;
        public static StreamWriter DebugFile = null;
        public static FileInfo TextFile_Send = null;
        public static StreamWriter DebugFile_Send = null;
        public static FileInfo TextFile_Receive = null;
        public static StreamWriter DebugFile_Receive = null;
        #endregion

        /// <summary>
        /// Only builds the controls; nothing is loaded or downloaded until the wizard activates the
        /// page.
        /// </summary>
        public LoadingFile()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs each time the page is shown. It asks for a file and rejects missing or unreadable
        /// files, then checks compatibility. When a reload is needed, it either starts the UpdateUI
        /// thread or shows an incompatibility report. Every early exit returns false without
        /// calling base.OnSetActive.
        /// </summary>
        protected internal override bool OnSetActive()
        {
            try
            {
                // Shows pictureBox1 in the header, in place of headerPicture, while this page is
                // active.
                pictureBox1.Visible = true;
                headerPicture.Visible = false;
                pictureBox1.BringToFront();
                // The list is cleared under the WatbusAPI type lock, the same lock that guards
                // WatbusAPI's shared download flags elsewhere in this class.
                lock (typeof(WatbusAPI)) {
                    WatbusAPI.failedElementList.Clear();
                }
               
                // Flags from an earlier run are reset before a new file is chosen, so stale
                // failure or abort states cannot leak into this download.
                downloadingFailed = false;
                abortDownload = false;
                // Shows the reused open-file dialog. A cancel returns false below, and the page
                // does not become active.
                DialogResult result = CreateCustomOpenFileDialog();
                if (result == DialogResult.OK)
                {
                    // The chosen path becomes FileAPI.activeConfigurationFile before the existence
                    // check. UpdateUI and DisplayDeviceDetailsInTextBox later read the file from
                    // this shared field.
                    FileAPI.activeConfigurationFile = openFileDialog.FileName;
                    if (!File.Exists(openFileDialog.FileName))
                    {
                        MessageBox.Show("File not found, please verify the correct file name was given.", "EZ-ZONE® CONFIGURATOR", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                    else
                    {
                        reloadFile = true;                        
                    }
                }
                else
                {
                    return false;
                }

                // Change detection: either a different path, or the same path with a different
                // LastWriteTime, marks the file for reloading.
                FileInfo activeFileInfo = new FileInfo(FileAPI.activeConfigurationFile);
                if (storedConfigurationFile != FileAPI.activeConfigurationFile)
                {
                    reloadFile = true;
                    storedConfigurationFile = FileAPI.activeConfigurationFile;
                }
                else if (lastWriteTimeOfStoredConfigurationFile != activeFileInfo.LastWriteTime.ToFileTime().ToString())
                {
                    reloadFile = true;                   
                }
                // Recorded after the comparison, so the next activation compares against the file
                // as it is now.
                lastWriteTimeOfStoredConfigurationFile = activeFileInfo.LastWriteTime.ToFileTime().ToString();

                ArrayList arrModelNumbers = new ArrayList();

                //------------------------Check Compatibility -------------------------------------------//
                if (FileAPI.GetModelNumbers(FileAPI.activeConfigurationFile, ref arrModelNumbers))
                {

                    // Only the first model number read from the file is checked, against
                    // WatbusAPI's current model number and mask for the selected device.
                    compatibility = WatbusAPI.CheckCompatibility(WatbusAPI.modelNumberMask, WatbusAPI.modelNumber, arrModelNumbers[0].ToString());

                    // Only Compatible and FullCompatible allow a download; any other Compatiblity
                    // value sets compatibilityResult to false.
                    if (compatibility == WatbusEnumerations.Compatiblity.Compatible ||
                         compatibility == WatbusEnumerations.Compatiblity.FullCompatible)
                    {
                        compatibilityResult = true;
                    }
                    else
                    {
                        compatibilityResult = false;
                    }
                    if (WatbusAPI.isDebugging)
                    {
                        ErrorLog.WriteLogLine("CheckCompatibility: " + compatibility + ", Result = " + compatibilityResult);
                        ErrorLog.WriteLogLine("    deviceModelMaskMap = " + WatbusAPI.modelNumberMask + ", WatbusAPI.modelNumber = " + WatbusAPI.modelNumber);
                    }
                }
                else
                {
                    // GetModelNumbers returning false is treated as a corrupt file. The message is
                    // logged and shown, and the page refuses activation.
                    activeFileInfo = new FileInfo(FileAPI.activeConfigurationFile);
                    string err = "";
                    if (activeFileInfo != null)
                    {
                        err = "The file " + activeFileInfo.Name + " is corrupt and cannot be used. Choose or create another file.";
                    }
                    else
                    {
                        err = "This file is corrupt and cannot be used. Choose or create another file.";
                    }

                    ErrorLog.WriteLogLine(err);
                    MessageBox.Show(err, "EZ-ZONE® CONFIGURATOR", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }
                //-----------------------------------------------------------------------------------------//
                
                if (reloadFile)
                {
                    // Clears the alert text, the plain-text copy and the table, shows the wait
                    // message, and disables print and save until results exist.
                    ClearControls();
                    if (compatibilityResult)
                    {                        

                        // The bar is locked on its own object, as InitializeProgressBar, UpdateUI
                        // and ShowProgress also do. The temporary maximum of 105 is replaced once
                        // InitializeProgressBar counts the file's elements.
                        lock (downloadingProgressBar)
                        {
                            downloadingProgressBar.Minimum = 0;
                            downloadingProgressBar.Maximum = 105;
                            downloadingProgressBar.Value = 0;
                            lblProgress.Text = "";
                        }

                        // A fresh list is created before the thread starts, because UpdateUI and
                        // the download methods running on that thread read and fill this static
                        // list.
                        downloadRetryList = new ArrayList();
                        if (WatbusAPI.isDebugging)
                        {
                            ErrorLog.WriteLogLine("Starting UpdateUI Thread...");
                        }

                        // UpdateUI does the file parsing and the bus traffic on this thread, so
                        // OnSetActive returns while the download is still running.
                        updateUIThread = new Thread(UpdateUI);
                        updateUIThread.Name = "LoadingFileUIThread";
                        updateUIThread.Start();

                        lock (typeof(FoundDevices))
                        {
                            // Cleared once the thread is launched.
                            reloadFile = false;
                        }
                        
                        // Next and Finish are withheld during the download; UpdateUI enables them
                        // when it has written the results.
                        Wizard.SetWizardButtons(WizardButton.Back | WizardButton.Help);
                    }
                    else
                    {
                        // Incompatible file: nothing is downloaded. An RTF error plus the device
                        // details are written straight into the alerts box, and the plain-text
                        // copy gets the same sentence for saving.
                        string errorMsg = "";

                        string err = "This file is not compatible with the selected device: " + WatbusAPI.selectedDevice + ".";
                        err += "\\par Please select a different device or a file that is compatible.";
                        errorMsg += "{\\rtf1\\cf0\\fs18 " + err + "\\par\\par";
                        textToBeSavedInTextFile += err.Replace("\\par ", "\n") + '\n';

                        errorMsg = DisplayDeviceDetailsInTextBox(errorMsg);

                        // Assigning Rtf replaces the wait message that ClearControls put in the
                        // box.
                        alertsTextbox.Rtf = errorMsg;

                        lock (downloadingProgressBar)
                        {
                            downloadingProgressBar.Value = 0;
                            lblProgress.Text = "";
                        }
                        // Print and save are enabled so the incompatibility report can be kept,
                        // and Next and Finish let the user leave the page.
                        printAlertsButton.Enabled = true;
                        saveAlertsButton.Enabled = true;
                        Wizard.SetWizardButtons(WizardButton.Back | WizardButton.Next | WizardButton.Finish);
                    }                   
                }
                else
                {
                    // Without a reload, the earlier results stay in the box and the user may move
                    // on at once.
                    Wizard.SetWizardButtons(WizardButton.Back | WizardButton.Next | WizardButton.Finish);
                }

                // Called last, so the base page activates only after a file has been accepted.
                if (!base.OnSetActive())
                {
                    return false;
                }

                return true;

            }
            catch (Exception ex)
            {
                // Any exception is logged and shown to the user, and the page stays inactive.
                string errorMessage = "Exception in  OnSetActive Method of FoundDevices.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errorMessage);
                MessageBox.Show(errorMessage);
                return false;                
            }
        }


        /// <summary>
        /// Prepares and shows the open dialog. It is owned by the active form after the wizard form
        /// has been activated, and it returns the user's choice.
        /// </summary>
        private DialogResult CreateCustomOpenFileDialog()
        {

            DirectoryInfo dir;
            FileSystemInfo[] files;
            try
            {
                try
                {
                    // Listing the user's saved-configuration folder provides a default .wcf name
                    // to preselect.
                    dir = new DirectoryInfo(FileAPI.userSavedConfigFiles);
                    files = dir.GetFileSystemInfos();
                }
                catch (Exception ex)
                {
                    string errMsg = "Exception in CreateCustomOpenFileDialog Method of FoundDevices.cs (Could not find default folder for the save config files) due to: " + ex.Message;
                    ErrorLog.WriteLogLine(errMsg);

                    // If that folder cannot be listed, the application startup folder is listed
                    // instead; the dialog's InitialDirectory still points at the
                    // saved-configuration folder.
                    dir = new DirectoryInfo(FileAPI.appStartupPath);
                    files = dir.GetFileSystemInfos();
                }

                // The dialog is created once per page instance and then reused, so the previously
                // chosen file name stays selected on later activations.
                if (openFileDialog == null)
                {
                    openFileDialog = new OpenFileDialog();
                    // Set the file filter
                    openFileDialog.Filter = "EZ-ZONE Configuration Files(*.wcf)|*.wcf";
                    openFileDialog.InitialDirectory = FileAPI.userSavedConfigFiles;
                    // Preselects the first entry with a .wcf extension, in whatever order
                    // GetFileSystemInfos returned them.
                    foreach (FileSystemInfo file in files)
                    {
                        if (file.Extension == ".wcf")
                        {
                            openFileDialog.FileName = file.Name;
                            break;
                        }
                    }
                }

                // If the reused dialog's FileName is empty, a .wcf name from the listing is
                // preselected again.
                if (openFileDialog.FileName == "")
                {
                    foreach (FileSystemInfo file in files)
                    {
                        if (file.Extension == ".wcf")
                        {
                            openFileDialog.FileName = file.Name;
                            break;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                string errorMessage = "Exception in  CreateCustomOpenFileDialog Method of FoundDevices.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errorMessage);
            }
            ((WizardForm)this.Parent).Activate();
            Form owner = Form.ActiveForm;
            return openFileDialog.ShowDialog(owner);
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

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {

            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoadingFile));
            this.alertsTextbox = new RichTextBoxPrintCtrl();
            this.label1 = new System.Windows.Forms.Label();
            this.downloadingProgressBar = new System.Windows.Forms.ProgressBar();
            this.printAlertsButton = new System.Windows.Forms.Button();
            this.saveAlertsButton = new System.Windows.Forms.Button();
            this.lblProgress = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.headerPicture)).BeginInit();
            this.headerPanelDocked.SuspendLayout();
            this.centerPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.headerPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // titleLabel
            // 
            this.titleLabel.Text = "Loading File in to EZ-ZONE® Device";
            // 
            // subtitleLabel
            // 
            this.subtitleLabel.Size = new System.Drawing.Size(395, 38);
            this.subtitleLabel.Text = "Once the file is loaded print or save any alerts and click Finish.";
            // 
            // headerPicture
            // 
            this.headerPicture.Image = ((System.Drawing.Image)(resources.GetObject("headerPicture.Image")));
            this.headerPicture.Location = new System.Drawing.Point(431, 2);
            // 
            // centerPanel
            // 
            this.centerPanel.Controls.Add(this.lblProgress);
            this.centerPanel.Controls.Add(this.saveAlertsButton);
            this.centerPanel.Controls.Add(this.printAlertsButton);
            this.centerPanel.Controls.Add(this.downloadingProgressBar);
            this.centerPanel.Controls.Add(this.label1);
            this.centerPanel.Controls.Add(this.alertsTextbox);
            this.centerPanel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.centerPanel.Size = new System.Drawing.Size(504, 231);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(431, 2);
            this.pictureBox1.Visible = false;
            // 
            // alertsTextbox
            // 

            this.alertsTextbox.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.alertsTextbox.ForeColor = System.Drawing.SystemColors.ControlText;
            this.alertsTextbox.Location = new System.Drawing.Point(15, 19);
            this.alertsTextbox.Name = "alertsTextbox";
            this.alertsTextbox.ReadOnly = true;
            this.alertsTextbox.Size = new System.Drawing.Size(372, 170);
            this.alertsTextbox.TabIndex = 11;
            this.alertsTextbox.Text = "";
            this.alertsTextbox.WordWrap = false;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(15, 2);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 16);
            this.label1.TabIndex = 1;
            this.label1.Text = "Alerts:";
            // 
            // downloadingProgressBar
            // 
            this.downloadingProgressBar.ForeColor = System.Drawing.Color.Navy;
            this.downloadingProgressBar.Location = new System.Drawing.Point(15, 192);
            this.downloadingProgressBar.Name = "downloadingProgressBar";
            this.downloadingProgressBar.Size = new System.Drawing.Size(476, 32);
            this.downloadingProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.downloadingProgressBar.TabIndex = 14;
            this.downloadingProgressBar.TabStop = false;
            // 
            // printAlertsButton
            // 
            this.printAlertsButton.Location = new System.Drawing.Point(398, 19);
            this.printAlertsButton.Name = "printAlertsButton";
            this.printAlertsButton.Size = new System.Drawing.Size(94, 23);
            this.printAlertsButton.TabIndex = 12;
            this.printAlertsButton.Text = "Pr&int Alerts...";
            this.printAlertsButton.Click += new System.EventHandler(this.printAlertsButton_Click);
            // 
            // saveAlertsButton
            // 
            this.saveAlertsButton.Location = new System.Drawing.Point(398, 51);
            this.saveAlertsButton.Name = "saveAlertsButton";
            this.saveAlertsButton.Size = new System.Drawing.Size(94, 23);
            this.saveAlertsButton.TabIndex = 13;
            this.saveAlertsButton.Text = "&Save Alerts...";
            this.saveAlertsButton.Click += new System.EventHandler(this.saveAlertsButton_Click);
            // 
            // lblProgress
            // 
            this.lblProgress.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.lblProgress.Location = new System.Drawing.Point(417, 165);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new System.Drawing.Size(74, 24);
            this.lblProgress.TabIndex = 15;
            this.lblProgress.Text = "";
            this.lblProgress.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // LoadingFile
            // 
            this.Name = "LoadingFile";
            this.Size = new System.Drawing.Size(504, 313);
            ((System.ComponentModel.ISupportInitialize)(this.headerPicture)).EndInit();
            this.headerPanelDocked.ResumeLayout(false);
            this.centerPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.headerPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion



        /// <summary>
        /// Entry point called by UpdateUI on the worker thread. It first loads the communication
        /// parameters stored in the file, so that both download paths can leave them out.
        /// </summary>
        public void StartDownLoad()
        {
            // With this constant false, the batched write-class path runs; setting it to true
            // selects the one-member-per-request path in StartDownLoad_Single.
            bool SINGLE_DOWNLOAD = false;
            

            // Get comm parameters in the archive file, and if they exist, pass that list to the downloader.
            // If they don't exist, pass null to the downloader.
            CommParameters = null;
            // CommParameters is reset to null before FileAPI.GetCommParameters fills it.
            // CommParametersExists records whether the file had any, and both download paths test
            // it before calling Parameter.FindParameter.
            this.CommParametersExists = FileAPI.GetCommParameters(ref this.CommParameters);


            if (SINGLE_DOWNLOAD)
            {
                StartDownLoad_Single();
            }
            else
            {
                StartDownLoad_Class();
            }

        }

        // Parameter tracker for communications parameters download so we don't download that stuff
        Parameter[] CommParameters;
        /// <summary>
        /// When true, every element whose class, instance and member match an entry in
        /// CommParameters is left out of the download.
        /// </summary>
        bool CommParametersExists;

        /// <summary>
        /// Result of DownloadDeviceName: true means the device rejected the name. UpdateUI and
        /// PopulateAlertsTextbox count it as one extra rejected row.
        /// </summary>
        bool deviceNameDownloadFailed = false;
       
        /// <summary>
        /// Reset by UpdateUI and read by DisplayDeviceDetailsInTextBox to add the display-unit
        /// failure message.
        /// </summary>
        bool deviceUnitDownloadingFailed = false;

        /// <summary>
        /// Numeric file version set by UpdateUI: 2.0 or 3.0 for files in those formats, otherwise
        /// 0.1. MemberValueToBeDownloaded allows Celsius conversion only from 2.0 up.
        /// </summary>
        double configurationFileVersion = 0;

        /// <summary>
        /// Three phases. It builds one write-class frame per run of elements sharing a class and
        /// instance, sends the frames while moving the bar to 40%, reads back each distinct class,
        /// instance and Celsius combination while moving it towards 99%, then compares every sent
        /// Parameter with the read-back values and puts the misses in downloadRetryList.
        /// </summary>
        public void StartDownLoad_Class()
        {

            // In debug mode, three log files are appended to, and a message box reports where the
            // main trace goes.
            if (isDebugging) {
                TextFile = new FileInfo(FileAPI.logFile + "\\_StartDownLoadClassDebugging.txt");
                DebugFile = TextFile.AppendText();
                MessageBox.Show("Log File being saved to: " + TextFile.FullName);

                if (DebugFile_Send != null) {
                    DebugFile_Send.Close();
                }
                if (DebugFile_Receive != null) {
                    DebugFile_Receive.Close();
                }

                TextFile_Send = new FileInfo(FileAPI.logFile + "\\_StartDownLoadClassDebugging.send.txt");
                DebugFile_Send = TextFile_Send.AppendText();

                TextFile_Receive = new FileInfo(FileAPI.logFile + "\\_StartDownLoadClassDebugging.receive.txt");
                DebugFile_Receive = TextFile_Receive.AppendText();
            }


            //------------------------------- Timing vars ---------------------------------//
            int numberOfParameters = 0;
            // Counts of frames planned and sent, and the size of the sent queue, used in the
            // progress bar and in the debug summary.
            int numberOfRequestsToBeSent = 0;
            int numberOfRequestsSent = 0;
            int numberOfResponsesReceived = 0;
            int requestQueueSize = 0;

            // Start time of the download, used for the millisecond offsets in the debug trace and
            // for the total time in the summary.
            DateTime startDownLoadTime = DateTime.Now;

            DateTime t1 = DateTime.Now;
            DateTime t2 = DateTime.Now;
            double totalDownloadingTime = 0;
            double timeToCreateFrames = 0;
            double timeToSendFrames = 0;
            //-----------------------------------------------------------------------------//
            
            // List of sent write class requests
            ArrayList arrSentMessages = new ArrayList();            

            // Both shared queues are emptied first, so the comparison phase sees only this run's
            // sent arrays and responses.
            WatbusAPI.writeClassSentRequests.Clear();
            WatbusAPI.writeClassRecievedResponses.Clear();

            // count is the number of frames sent so far; send_interval is the next count at which
            // the bar is advanced and the sender pauses for the queue to drain.
            long count = 0;
            int send_interval;
            int itrationCount = 0;


            // Set when the build-and-send phase ends with an exception or a thread abort, so that
            // the read-back and comparison phases are skipped.
            bool stopDownload = false;

            if (isDebugging) {                
                DebugFile.WriteLine("Start Downloading... ");
                DebugFile.WriteLine("    Start Time = " + startDownLoadTime);
                DebugFile.WriteLine();
            }

            string errStr;

            try {

            // The page list is held locked through the whole build and send phase, so other
            // threads that lock the same SyncRoot cannot change it while frames are being built.
            lock (WatbusAPI.devicePageList.SyncRoot) 
            {

            if (WatbusAPI.devicePageList.Count > 0)
            {
                // requestID is refreshed from WatbusAPI.GetRequestId, although the batched path
                // itself does not number its frames.
                requestID = 0;
                requestID = WatbusAPI.GetRequestId + 1;
                //-----------------------------Create Write Request Frames----------------------------------//
                //----------------------------------------------------------------------------------------------//

                byte[] pageId = null;
                byte[] menuId = null;
                int classId = 0;
                int memberId = 0;
                int instanceId = 0;

                // 0 acts as "no batch open yet". The first writable element of each menu instance
                // adopts its class and instance without closing a frame.
                int currentClassID = 0;
                int currentInstanceID = 0;

                // Walks pages, then menus, then menu instances, then elements. Each menu instance
                // yields one or more frames, and every frame carries that page's and menu's name
                // ids for the failure report.
                foreach (DevicePage page in WatbusAPI.devicePageList)
                {

                    //Get Menu data
                    pageId = page.pageNameID;
                    foreach (DeviceMenu menu in page.menuList)
                    {
                        //Get Menu instance data
                        menuId = menu.menuNameID;
                        foreach (DeviceMenuInstance menuInstance in menu.menuInstanceList)
                        {
                            // The member arrays are sized to the element count of the menu
                            // instance, so a batch can never hold more members than it has
                            // elements.
                            int numberOfMembers = menuInstance.menuInstElementList.Count;
                            int mc = 0;
                            int[] p_MemberId = new int[numberOfMembers];
                            byte[][] p_Value = new byte[numberOfMembers][];                            

                            int[] p_DataType = new int[numberOfMembers];
                            byte[][] p_DataTypeName = new byte[numberOfMembers][];
                            // Becomes true for the whole frame as soon as any numeric member in
                            // the batch has a Celsius presentation, per Utilities.IsCelsius; the
                            // frame is then sent with SendAsC set.
                            bool p_ConvertToCelsius = false;

                            // Get Member data
                            foreach (DeviceMenuInstanceElement menuEle in menuInstance.menuInstElementList)
                            {
                                classId = menuEle.classID;
                                instanceId = menuEle.instanceID;
                                memberId = menuEle.memberID;

                                #region Skipped Communications Parameters Downloading...

                                // Communication parameters found in the file are skipped here and
                                // only noted in the debug trace.
                                if(CommParametersExists && Parameter.FindParameter((byte) classId, (byte) instanceId, (byte) memberId, this.CommParameters) != -1)
                                {
                                    // Do not download communications parameters            
                                    if(isDebugging)
                                    {
                                        DebugFile.WriteLine((DateTime.Now.Subtract(startDownLoadTime)).TotalMilliseconds + " Milliseconds");
                                        DebugFile.WriteLine("Communication parameter, skip sending this parameter: ");
                                        DebugFile.WriteLine("    Class: " + classId);
                                        DebugFile.WriteLine("    Instance: " + instanceId);
                                        DebugFile.WriteLine("    Member: " + memberId);
                                        DebugFile.WriteLine();
                                    }                                    
                                }
                                #endregion
                                else
                                {

                                    // Get Value for Class, memberId and instance Id here
                                    DeviceClassMemberValAndAttribute deviceClassPGMMemberValAndAttribute = new DeviceClassMemberValAndAttribute();
                                    // Looks up the member's stored value, access and
                                    // representation in WatbusAPI's class data. A false result
                                    // falls through to the "cannot find" message below.
                                    bool memberValue = WatbusAPI.GetMemberAttributeAndValue(classId, instanceId, memberId, ref deviceClassPGMMemberValAndAttribute);

                                    if (memberValue)
                                    {
                                        // Only WriteOnly and ReadWrite members are written;
                                        // read-only members fall through to the message below and
                                        // are not sent.
                                        if (deviceClassPGMMemberValAndAttribute.access == (int)WatbusEnumerations.AccessAttribute.AccessW ||
                                            deviceClassPGMMemberValAndAttribute.access == (int)WatbusEnumerations.AccessAttribute.AccessRw)
                                        {
                                            //Create the write request frame(s) here
                                            if (classId == currentClassID || currentClassID == 0)
                                            {
                                                if (instanceId == currentInstanceID || currentInstanceID == 0)
                                                {
                                                    currentClassID = classId;
                                                    currentInstanceID = instanceId;

                                                    // Fills slot mc of the parallel arrays; mc becomes
                                                    // the frame's memberCount.
                                                    p_MemberId[mc] = deviceClassPGMMemberValAndAttribute.memberID;
                                                    p_DataType[mc] = deviceClassPGMMemberValAndAttribute.memberRepresentation;
                                                    p_DataTypeName[mc] = deviceClassPGMMemberValAndAttribute.memberNameID;

                                                    int k = 0;
                                                    // Value encodings: numeric types are copied byte for
                                                    // byte; enums get a leading 1; ASCII gets a length
                                                    // byte and a trailing 0; Date and NullTerminatedData
                                                    // get a length byte; Time and RgbColor keep three
                                                    // bytes; Byte and undefined send no value.
                                                    switch (deviceClassPGMMemberValAndAttribute.memberRepresentation)
                                                    {
                                                        #region case 1,2,3,4,5,6,8
                                                        case (int)WatbusEnumerations.DataRepresentation.RepresentationUByte:
                                                        case (int)WatbusEnumerations.DataRepresentation.RepresentationByte:
                                                        case (int)WatbusEnumerations.DataRepresentation.RepresentationUword:
                                                        case (int)WatbusEnumerations.DataRepresentation.RepresentationWord:
                                                        case (int)WatbusEnumerations.DataRepresentation.RepresentationULong:
                                                        case (int)WatbusEnumerations.DataRepresentation.RepresentationLong:
                                                        case (int)WatbusEnumerations.DataRepresentation.RepresentationFloat:
                                                            {

                                                                // Numeric members are copied as stored, in
                                                                // memberValue's order; for example, a four-byte
                                                                // value stays four bytes with no prefix.
                                                                p_Value[mc] = new byte[deviceClassPGMMemberValAndAttribute.memberValue.Count];

                                                                foreach (byte val in deviceClassPGMMemberValAndAttribute.memberValue)
                                                                {
                                                                    p_Value[mc][k] = val;
                                                                    k++;
                                                                }

                                                                // ORed into the batch flag, so one Celsius member
                                                                // sets SendAsC for every member of the frame.
                                                                p_ConvertToCelsius = (p_ConvertToCelsius || Utilities.IsCelsius(deviceClassPGMMemberValAndAttribute.presentation));

                                                                break;
                                                            }
                                                        #endregion                                                        

                                                        #region case 7,15
                                                        case (int)WatbusEnumerations.DataRepresentation.RepresentationWideEnum:
                                                        case (int)WatbusEnumerations.DataRepresentation.RepresentationEnum:
                                                            {
                                                                // One extra leading byte holding 1 is written before
                                                                // the enum value; for example, stored bytes [0x00,
                                                                // 0x3F] become [1, 0x00, 0x3F].
                                                                p_Value[mc] = new byte[(deviceClassPGMMemberValAndAttribute.memberValue.Count + 1)];

                                                                p_Value[mc][k] = Convert.ToByte(1);

                                                                k++;
                                                                foreach (byte val in deviceClassPGMMemberValAndAttribute.memberValue)
                                                                {
                                                                    p_Value[mc][k] = val;
                                                                    k++;
                                                                }
                                                                break;
                                                            }

                                                        #endregion

                                                        #region case 9
                                                        case (int)WatbusEnumerations.DataRepresentation.RepresentationString:
                                                            {
                                                                // Count + 1 bytes: a length byte, then the stored
                                                                // characters with their zero terminator; for example,
                                                                // "AB" (stored as 'A', 'B', 0) becomes [3, 'A', 'B', 0].
                                                                p_Value[mc] = new byte[(deviceClassPGMMemberValAndAttribute.memberValue.Count + 1)];

                                                                p_Value[mc][k] = (byte)deviceClassPGMMemberValAndAttribute.memberValue.Count;

                                                                k++;
                                                                foreach (byte val in deviceClassPGMMemberValAndAttribute.memberValue)
                                                                {
                                                                    p_Value[mc][k] = val;
                                                                    k++;
                                                                }
                                                                break;
                                                            }
                                                        #endregion

                                                        #region case 10
                                                        case (int)WatbusEnumerations.DataRepresentation.RepresentationList:
                                                            {
                                                                // Count + 1 bytes: the first byte holds the stored
                                                                // byte count and the stored bytes follow, with no
                                                                // terminator.
                                                                int c = deviceClassPGMMemberValAndAttribute.memberValue.Count;
                                                                p_Value[mc] = new byte[(c + 1)];
                                                                p_Value[mc][0] = (byte)c;

                                                                k++;
                                                                for (int i = 0; i < c; i++)
                                                                {
                                                                    p_Value[mc][k] = (byte)deviceClassPGMMemberValAndAttribute.memberValue[i];
                                                                    k++;
                                                                }
                                                                break;
                                                            }
                                                        #endregion

                                                        #region case 11
                                                        // Byte members carry an empty value array.
                                                        case (int)WatbusEnumerations.DataRepresentation.RepresentationEvent:
                                                            {
                                                                p_Value[mc] = new byte[0];
                                                                break;
                                                            }
                                                        #endregion

                                                        #region case 12,13
                                                        case (int)WatbusEnumerations.DataRepresentation.RepresentationParameter:
                                                        case (int)WatbusEnumerations.DataRepresentation.RepresentationIpParameter:
                                                            {

                                                                // Only the first three stored bytes are sent, so the
                                                                // stored value must hold at least three entries.
                                                                p_Value[mc] = new byte[3];

                                                                p_Value[mc][k] = (byte)deviceClassPGMMemberValAndAttribute.memberValue[0];
                                                                k++;

                                                                p_Value[mc][k] = (byte)deviceClassPGMMemberValAndAttribute.memberValue[1];
                                                                k++;

                                                                p_Value[mc][k] = (byte)deviceClassPGMMemberValAndAttribute.memberValue[2];
                                                                k++;

                                                                break;
                                                            }
                                                        #endregion

                                                        #region case 14
                                                        case (int)WatbusEnumerations.DataRepresentation.RepresentationL2SupplyList:
                                                            {
                                                                // Encoded like Date: a leading count byte followed
                                                                // by the bytes, with no zero appended.
                                                                int c = deviceClassPGMMemberValAndAttribute.memberValue.Count;
                                                                p_Value[mc] = new byte[(c + 1)];
                                                                p_Value[mc][0] = (byte)c;

                                                                k++;
                                                                for (int i = 0; i < c; i++)
                                                                {
                                                                    p_Value[mc][k] = (byte)deviceClassPGMMemberValAndAttribute.memberValue[i];
                                                                    k++;
                                                                }

                                                                break;
                                                            }
                                                        #endregion

                                                        #region case 255
                                                        case (int)WatbusEnumerations.DataRepresentation.RepresentationUnknown:
                                                        default:
                                                            {
                                                                p_Value[mc] = new byte[0];
                                                                break;
                                                            }
                                                        #endregion
                                                    }

                                                    // The element has been added to the open batch;
                                                    // continue moves on to the next element without
                                                    // closing the frame.
                                                    mc++;
                                                    continue;
                                                }
                                            }

                                            // Reached when the element's class or instance differs
                                            // from the open batch: the batch collected so far
                                            // becomes a frame and is queued in arrSentMessages.
                                            writeClassRequestResponseFrame requestframe = new writeClassRequestResponseFrame();

                                            requestframe.SendAsC = p_ConvertToCelsius;
                                            requestframe.targetAddress = WatbusAPI.targetAddress;
                                            requestframe.classID = currentClassID;
                                            requestframe.instanceID = currentInstanceID;
                                            requestframe.memberCount = mc;
                                            requestframe.memberID = p_MemberId;

                                            requestframe.memberRepresentation = p_DataType;
                                            requestframe.memberValue = p_Value;

                                            requestframe.pageName = pageId;
                                            requestframe.menuName = menuId;
                                            requestframe.memberName = p_DataTypeName;

                                            arrSentMessages.Add(requestframe);
                                            
                                            #region Create Timer Var
                                            // Planning totals: parameters across all frames and
                                            // the number of frames. The frame count later becomes
                                            // the bar's maximum during sending.
                                            numberOfParameters += requestframe.memberCount;
                                            numberOfRequestsToBeSent++;
                                            #endregion

                                            if (isDebugging) {
                                                DebugFile.WriteLine((DateTime.Now.Subtract(startDownLoadTime)).TotalMilliseconds + " Milliseconds");
                                                DebugFile.WriteLine("Add the current request to the list of requests to be sent (Different Class ID or Instance ID): ");
                                                DebugFile.WriteLine("    NumberOfRequestsToBeSent (up to now): " + numberOfRequestsToBeSent);
                                                DebugFile.WriteLine("    Request Size (up to now): " + numberOfParameters);
                                                DebugFile.WriteLine("    Number Of Parameters Added: " + requestframe.memberCount);
                                                DebugFile.WriteLine("    TargetAddress = " + WatbusAPI.targetAddress);
                                                DebugFile.WriteLine("    SendAsC = " + p_ConvertToCelsius);
                                                DebugFile.WriteLine("    ClassID = " + currentClassID);
                                                DebugFile.WriteLine("    InstanceID = " + currentInstanceID);
                                                for (int count1 = 0; count1 < requestframe.memberCount; count1++) {
                                                    DebugFile.WriteLine("        MemberID (" + count1 + ") = " + p_MemberId[count1]);
                                                    DebugFile.WriteLine("        MemberRepresentation (" + count1 + ") = " + p_DataType[count1]);
                                                    DebugFile.Write("        MemberValue (" + count1 + ") =");
                                                    for (int count2 = 0; count2 < p_Value[count1].Length; count2++) {
                                                        DebugFile.Write(" " + p_Value[count1][count2].ToString());
                                                    }
                                                    DebugFile.WriteLine();
                                                }
                                                DebugFile.WriteLine();
                                            }
                                            //---------------------------------------------------------------------------------


                                            //--------------------------- Reset the loop Vars -----------------------------------
                                            currentClassID = classId;
                                            currentInstanceID = instanceId;

                                            // New arrays, again sized to the menu instance's
                                            // element count, start the next batch with the element
                                            // that closed the previous one, so that element is not
                                            // lost.
                                            numberOfMembers = menuInstance.menuInstElementList.Count;
                                            mc = 0;
                                            p_MemberId = new int[numberOfMembers];
                                            p_Value = new byte[numberOfMembers][];

                                            p_DataType = new int[numberOfMembers];
                                            p_DataTypeName = new byte[numberOfMembers][];
                                            p_ConvertToCelsius = false;

                                            p_MemberId[mc] = deviceClassPGMMemberValAndAttribute.memberID;
                                            p_DataType[mc] = deviceClassPGMMemberValAndAttribute.memberRepresentation;
                                            p_DataTypeName[mc] = deviceClassPGMMemberValAndAttribute.memberNameID;
                                            //----------------------------------------------------------------------------------
                                            int j = 0;
                                            // The same encoding table as the switch above, applied
                                            // to the element that opens the new batch; j plays the
                                            // role of k.
                                            switch (deviceClassPGMMemberValAndAttribute.memberRepresentation)
                                            {
                                                #region case 1,2,3,4,5,6,8
                                                case (int)WatbusEnumerations.DataRepresentation.RepresentationUByte:
                                                case (int)WatbusEnumerations.DataRepresentation.RepresentationByte:
                                                case (int)WatbusEnumerations.DataRepresentation.RepresentationUword:
                                                case (int)WatbusEnumerations.DataRepresentation.RepresentationWord:
                                                case (int)WatbusEnumerations.DataRepresentation.RepresentationULong:
                                                case (int)WatbusEnumerations.DataRepresentation.RepresentationLong:
                                                case (int)WatbusEnumerations.DataRepresentation.RepresentationFloat:
                                                    {

                                                        p_Value[mc] = new byte[deviceClassPGMMemberValAndAttribute.memberValue.Count];

                                                        foreach (byte val in deviceClassPGMMemberValAndAttribute.memberValue)
                                                        {
                                                            p_Value[mc][j] = val;
                                                            j++;
                                                        }
                                                        p_ConvertToCelsius = (p_ConvertToCelsius || Utilities.IsCelsius(deviceClassPGMMemberValAndAttribute.presentation));
                                                        break;
                                                    }
                                                #endregion

                                                #region case 7,15
                                                case (int)WatbusEnumerations.DataRepresentation.RepresentationWideEnum:
                                                case (int)WatbusEnumerations.DataRepresentation.RepresentationEnum:
                                                    {
                                                        p_Value[mc] = new byte[(deviceClassPGMMemberValAndAttribute.memberValue.Count + 1)];

                                                        p_Value[mc][j] = Convert.ToByte(1);

                                                        j++;
                                                        foreach (byte val in deviceClassPGMMemberValAndAttribute.memberValue)
                                                        {
                                                            p_Value[mc][j] = val;
                                                            j++;
                                                        }

                                                        break;
                                                    }
                                                #endregion

                                                #region case 9
                                                case (int)WatbusEnumerations.DataRepresentation.RepresentationString:
                                                    {
                                                        p_Value[mc] = new byte[(deviceClassPGMMemberValAndAttribute.memberValue.Count + 1)];

                                                        p_Value[mc][j] = (byte)deviceClassPGMMemberValAndAttribute.memberValue.Count;

                                                        j++;
                                                        foreach (byte val in deviceClassPGMMemberValAndAttribute.memberValue)
                                                        {
                                                            p_Value[mc][j] = val;
                                                            j++;
                                                        }

                                                        break;
                                                    }
                                                #endregion

                                                #region case 10
                                                case (int)WatbusEnumerations.DataRepresentation.RepresentationList:
                                                    {
                                                        int c = deviceClassPGMMemberValAndAttribute.memberValue.Count;
                                                        p_Value[mc] = new byte[(c + 1)];
                                                        p_Value[mc][0] = (byte)c;

                                                        j++;
                                                        for (int i = 0; i < c; i++)
                                                        {
                                                            p_Value[mc][j] = (byte)deviceClassPGMMemberValAndAttribute.memberValue[i];
                                                            j++;
                                                        }
                                                        break;
                                                    }
                                                #endregion

                                                #region case 11
                                                case (int)WatbusEnumerations.DataRepresentation.RepresentationEvent:
                                                    {
                                                        p_Value[mc] = new byte[0];
                                                        break;
                                                    }
                                                #endregion

                                                #region case 12,13
                                                case (int)WatbusEnumerations.DataRepresentation.RepresentationParameter:
                                                case (int)WatbusEnumerations.DataRepresentation.RepresentationIpParameter:
                                                    {
                                                        p_Value[mc] = new byte[3];

                                                        p_Value[mc][j] = (byte)deviceClassPGMMemberValAndAttribute.memberValue[0];
                                                        j++;

                                                        p_Value[mc][j] = (byte)deviceClassPGMMemberValAndAttribute.memberValue[1];
                                                        j++;

                                                        p_Value[mc][j] = (byte)deviceClassPGMMemberValAndAttribute.memberValue[2];
                                                        j++;

                                                        break;
                                                    }
                                                #endregion

                                                #region case 14
                                                case (int)WatbusEnumerations.DataRepresentation.RepresentationL2SupplyList:
                                                    {

                                                        int c = deviceClassPGMMemberValAndAttribute.memberValue.Count;
                                                        p_Value[mc] = new byte[(c + 1)];
                                                        p_Value[mc][0] = (byte)c;

                                                        j++;
                                                        for (int i = 0; i < c; i++)
                                                        {
                                                            p_Value[mc][j] = (byte)deviceClassPGMMemberValAndAttribute.memberValue[i];
                                                            j++;
                                                        }

                                                        break;
                                                    }
                                                #endregion

                                                #region case 255
                                                case (int)WatbusEnumerations.DataRepresentation.RepresentationUnknown:
                                                default:
                                                    {
                                                        p_Value[mc] = new byte[0];
                                                        break;
                                                    }
                                                #endregion

                                            }

                                            mc++;
                                            continue;
                                        }
                                    }
                                    // Reached for members whose value lookup failed or whose
                                    // access is not writable; they are only reported on the
                                    // console.
                                    string errorMsgStr = "Cannot find the Member Value for specified MenuInstance or access is read only";
                                    Console.WriteLine(errorMsgStr);
                                }
                            }

                            // End of a menu instance: whatever batch is open is closed into a
                            // frame. If the instance had no writable elements, this frame has
                            // memberCount 0 and is skipped when sending.
                            writeClassRequestResponseFrame messageFrame = new writeClassRequestResponseFrame();

                            messageFrame.SendAsC = p_ConvertToCelsius;
                            messageFrame.targetAddress = WatbusAPI.targetAddress;
                            messageFrame.classID = currentClassID;
                            messageFrame.instanceID = currentInstanceID;
                            messageFrame.memberCount = mc;
                            messageFrame.memberID = p_MemberId;

                            messageFrame.memberRepresentation = p_DataType;
                            messageFrame.memberValue = p_Value;

                            messageFrame.pageName = pageId;
                            messageFrame.menuName = menuId;
                            messageFrame.memberName = p_DataTypeName;

                            arrSentMessages.Add(messageFrame);

                           

                            //------------------------Create Time counter -------------------------------------
                            numberOfParameters += messageFrame.memberCount;
                            // Empty frames are counted here too, so the sending maximum can exceed
                            // the number of frames actually sent.
                            numberOfRequestsToBeSent++;
                            //---------------------------------------------------------------------------------


                            if (isDebugging) {
                                DebugFile.WriteLine((DateTime.Now.Subtract(startDownLoadTime)).TotalMilliseconds + " Milliseconds");
                                DebugFile.WriteLine("Add the current request to the list of requests to be sent (Different Class ID or Instance ID): ");
                                DebugFile.WriteLine("    NumberOfRequestsToBeSent (up to now): " + numberOfRequestsToBeSent);
                                DebugFile.WriteLine("    Request Size (up to now): " + numberOfParameters);
                                DebugFile.WriteLine("    Number Of Parameters Added: " + messageFrame.memberCount);
                                DebugFile.WriteLine("    TargetAddress = " + WatbusAPI.targetAddress);
                                DebugFile.WriteLine("    SendAsC = " + p_ConvertToCelsius);
                                DebugFile.WriteLine("    ClassID = " + currentClassID);
                                DebugFile.WriteLine("    InstanceID = " + currentInstanceID);
                                for (int count1 = 0; count1 < messageFrame.memberCount; count1++) {
                                    DebugFile.WriteLine("        MemberID (" + count1 + ") = " + p_MemberId[count1]);
                                    DebugFile.WriteLine("        MemberRepresentation (" + count1 + ") = " + p_DataType[count1]);
                                    DebugFile.Write("        MemberValue (" + count1 + ") =");
                                    for (int count2 = 0; count2 < p_Value[count1].Length; count2++) {
                                        DebugFile.Write(" " + p_Value[count1][count2].ToString());
                                    }
                                    DebugFile.WriteLine();
                                }
                                DebugFile.WriteLine();
                            }
                            //---------------------------------------------------------------------------------

                            //--------------------------- Reset the loop Vars -----------------------------------
                            currentClassID = 0;
                            // Both ids return to the 0 sentinel, so the next menu instance never
                            // continues a batch from this one, even when the class and instance
                            // ids repeat.
                            currentInstanceID = 0;
                        }
                    }
                }

                //------------------------ Finish Time counter ------------------------------
                if (isDebugging)
                {
                    // Debug timing: the first interval, measured from the start, is recorded as
                    // the time taken to build the frames.
                    t2 = DateTime.Now;
                    totalDownloadingTime = (t2.Subtract(t1)).TotalMilliseconds / 1000;
                    timeToCreateFrames = totalDownloadingTime;
                    t1 = DateTime.Now;
                }
                //---------------------------------------------------------------------------

                downloadingProgressBar.Maximum = numberOfRequestsToBeSent;

                if (isDebugging) {
                    DebugFile.WriteLine((DateTime.Now.Subtract(startDownLoadTime)).TotalMilliseconds + " Milliseconds");
                    DebugFile.WriteLine("Number of requests to be sent: " + numberOfRequestsToBeSent);
                }

                // send_interval steps by Maximum / 100 in integer arithmetic. With 250 frames it
                // is 2, 4, 6 and so on; with fewer than 100 frames it is 0, so the check below
                // fires after every send.
                itrationCount = 1;
                send_interval = ((downloadingProgressBar.Maximum / 100) * itrationCount);

                // Frames are sent in build order, which is the page, menu, instance and element
                // order of devicePageList.
                object[] write_frame = arrSentMessages.ToArray();
                // SentQueue is emptied here and refilled with the distinct class, instance and
                // Celsius combinations that the read-back phase will request.
                SentQueue.Clear();
                for (int counter = 0; counter < write_frame.Length; counter++)
                {
                    writeClassRequestResponseFrame p_WriteClassRequestFrame = (writeClassRequestResponseFrame)write_frame[counter];

                    // Frames that collected no writable members are not sent.
                    if (p_WriteClassRequestFrame.memberCount > 0)
                    {
                        // SendRequest hands the frame to WatbusRequestAPI; any exception is logged
                        // there and the loop carries on.
                        SendRequest(p_WriteClassRequestFrame.SendAsC,
                                    p_WriteClassRequestFrame.targetAddress,
                                    p_WriteClassRequestFrame.classID,
                                    p_WriteClassRequestFrame.instanceID,
                                    p_WriteClassRequestFrame.memberCount,
                                    p_WriteClassRequestFrame.memberID,
                                    p_WriteClassRequestFrame.memberRepresentation,
                                    p_WriteClassRequestFrame.memberValue);

                        numberOfRequestsSent++;

                        #region Time Counter
                        //----------------------- DEBUGGING -------------------------
                        if (isDebugging) {
                            DebugFile.WriteLine((DateTime.Now.Subtract(startDownLoadTime)).TotalMilliseconds + " Milliseconds");
                            DebugFile.WriteLine("Send Request: ");
                            DebugFile.WriteLine("    NumberOfRequestsToBeSent(up to now): " + numberOfRequestsSent);
                            DebugFile.WriteLine("    TargetAddress = " + p_WriteClassRequestFrame.targetAddress);
                            DebugFile.WriteLine("    SendAsC: " + p_WriteClassRequestFrame.SendAsC);
                            DebugFile.WriteLine("    ClassID = " + p_WriteClassRequestFrame.classID);
                            DebugFile.WriteLine("    InstanceID = " + p_WriteClassRequestFrame.instanceID);
                            DebugFile.WriteLine("    MemberCount = " + p_WriteClassRequestFrame.memberCount);
                            for (int count1 = 0; count1 < p_WriteClassRequestFrame.memberCount; count1++) 
                            {
                                DebugFile.WriteLine("        MemberID (" + count1 + ") = " + p_WriteClassRequestFrame.memberID[count1]);
                                DebugFile.WriteLine("        DataType (" + count1 + ") = " + p_WriteClassRequestFrame.memberRepresentation[count1]);
                                DebugFile.Write("        MemberValue (" + count1 + ") =");
                                for (int count2 = 0; count2 < p_WriteClassRequestFrame.memberValue[count1].Length; count2++)
                                {
                                    DebugFile.Write(" " + p_WriteClassRequestFrame.memberValue[count1][count2].ToString());
                                }
                                DebugFile.WriteLine();
                            }
                            DebugFile.WriteLine();
                        }
                        //-----------------------------------------------------------
                        #endregion

                        //Keep track of the sent ClassID, InstanceID and requestFor_C_orF
                        WriteClassRequest item = new WriteClassRequest(p_WriteClassRequestFrame.classID, p_WriteClassRequestFrame.instanceID, p_WriteClassRequestFrame.SendAsC);
                        // Queue.Contains relies on WriteClassRequest.Equals, so several frames for
                        // the same class, instance and Celsius flag cause only one read-back.
                        if (!SentQueue.Contains(item)) {
                            SentQueue.Enqueue(item);
                        }

                        #region Time Counter
                        //----------------------- DEBUGGING -------------------------
                        if (isDebugging) {
                            DebugFile.WriteLine((DateTime.Now.Subtract(startDownLoadTime)).TotalMilliseconds + " Milliseconds");
                            DebugFile.WriteLine("Enqueuing Sent: ClassID = " + item.ClassID + ", InstanceID = " + item.InstanceID + ", SentAsC = " + item.SentAsC);
                            DebugFile.WriteLine();
                        }
                        //-----------------------------------------------------------
                        #endregion

                        if (WatbusAPI.communicationFail)
                        {
                            // A communication failure stops sending at once; the read-back and
                            // comparison still run on what was sent.
                            break;
                        }

                        //-------------------- update Progress -------------------

                        count += 1;                        
                        // When the sent count reaches the next step, the bar is moved and the
                        // sender waits; the value is 40% of send_interval. For example, 500 frames
                        // give steps 5, 10, …, and the value reaches 200, which is 40% of the 500
                        // maximum.
                        if (count >= send_interval)
                        {
                            if (send_interval <= downloadingProgressBar.Maximum)
                            {
                                int Value = (int)(send_interval * 0.40);
                                // The value is capped at Maximum so that the assignment stays
                                // within the bar's range.
                                downloadingProgressBar.Value = (Value >= downloadingProgressBar.Maximum) ? downloadingProgressBar.Maximum : Value;
                                lblProgress.Text = "";
                            }

                            itrationCount = itrationCount + 1;
                            send_interval = ((downloadingProgressBar.Maximum / 100) * itrationCount);
                            // Throttles sending: after each step, WatbusAPI.WaitFor5RequestsLeft
                            // is called before more frames are queued.
                            WatbusAPI.WaitFor5RequestsLeft();
                        }
                        //-------------------- END --------------------------------
                    }
                }

                // Waits for the outstanding write responses before switching the bar to a 0–100
                // scale.
                WatbusAPI.WaitForResponse();

                // The bar now uses a 0–100 scale and shows 40, marking the end of the sending
                // phase.
                downloadingProgressBar.Maximum = 100;

                int TempValue = (int)(downloadingProgressBar.Maximum * 0.40);
                if (TempValue > downloadingProgressBar.Maximum) {
                    downloadingProgressBar.Value = downloadingProgressBar.Maximum;
                } else {
                    downloadingProgressBar.Value = TempValue;
                }
                lblProgress.Text = "";

                #region Time Counter
                //----------------------- DEBUGGING -------------------------
                if (isDebugging)
                {
                    DebugFile.WriteLine((DateTime.Now.Subtract(startDownLoadTime)).TotalMilliseconds + " Milliseconds");
                    t2 = DateTime.Now;
                    timeToSendFrames = (t2.Subtract(t1)).TotalMilliseconds / 1000;
                    DebugFile.WriteLine("Number of requests writen to the queue: " + numberOfRequestsSent);
                }                
                //-----------------------------------------------------------
                #endregion

            }
            else
            {
                // With no pages in devicePageList there is nothing to write; the user is told, and
                // the read-back below finds SentQueue empty.
                errStr = "No device page found: Download fail.";
                ErrorLog.WriteLogLine(errStr);
                MessageBox.Show(errStr);
            }

            } // end of object lock

            } catch (System.Threading.ThreadAbortException) {

                #region DEBUGGING: Write diagnostic info.
                if (isDebugging) {
                    DebugFile.WriteLine((DateTime.Now.Subtract(startDownLoadTime)).TotalMilliseconds + " Milliseconds");
                    DebugFile.WriteLine("StartDownload_Class:");
                    DebugFile.WriteLine("    ThreadAbortException: User closed the window.");
                    DebugFile.WriteLine();
                }
                #endregion

                // Set when OnWizardBack aborts the thread. The .NET Framework raises
                // ThreadAbortException again at the end of this catch block, so the comparison
                // phase is not reached in that case anyway.
                stopDownload = true;

            } catch (Exception exp) {

                errStr = "Exception in StartDownLoad Method (Downloading Part) of LoadingFile.cs due to: " + exp.Message;
                ErrorLog.WriteLogLine(errStr);

                #region DEBUGGING: Write diagnostic info.
                if (isDebugging) {
                    DebugFile.WriteLine((DateTime.Now.Subtract(startDownLoadTime)).TotalMilliseconds + " Milliseconds");
                    DebugFile.WriteLine("Exception in StartDownLoad Method (Downloading Part):");
                    DebugFile.WriteLine("    Type: " + exp.GetType());
                    DebugFile.WriteLine("    Message: " + exp.Message);
                    DebugFile.WriteLine();
                }
                #endregion

                // Any other exception while building or sending is logged, and the read-back and
                // comparison are skipped.
                stopDownload = true;
            }            

            if (!stopDownload) {

                //------------------------------COMPARING PART---------------------------------//

                downloadingProgressBar.Maximum = 100;

                int Value = (int)(downloadingProgressBar.Maximum * 0.40);
                if (Value > downloadingProgressBar.Maximum)
                {
                    downloadingProgressBar.Value = downloadingProgressBar.Maximum;
                }
                else
                {
                    downloadingProgressBar.Value = Value;
                }
                lblProgress.Text = "";

                // checkingDownload is set only while the read requests are outstanding, and the
                // received list is emptied first, so writeClassRecievedResponses fills only with
                // this read-back's values.
                WatbusAPI.checkingDownload = true;
                WatbusAPI.writeClassRecievedResponses.Clear();

                // Request Devices to read the Values
                int total = SentQueue.Count;
                // readCount drives the bar from 40 towards 99 during the read-back.
                int readCount = 0;
                // Each distinct class, instance and Celsius combination is read back one at a
                // time, waiting for its response before the next request.
                while (SentQueue.Count > 0) {
                    WriteClassRequest entry = SentQueue.Dequeue();

                    #region Time Counter
                    //----------------------- DEBUGGING --------------------------
                    if (isDebugging) {
                        DebugFile.WriteLine((DateTime.Now.Subtract(startDownLoadTime)).TotalMilliseconds + " Milliseconds");
                        DebugFile.WriteLine("Dequeuing Sent: ClassID = " + entry.ClassID + ", InstanceID = " + entry.InstanceID + ", SentAsC = " + entry.SentAsC);
                        DebugFile.WriteLine();
                    }
                    //-------------------------------------------------------
                    #endregion

                    // Request the write class request's class and instance
                    // The responses are placed in WatbusAPI.writeClassRecievedResponses
                    WatbusRequestAPI.WatBusReadClassReq(WatbusAPI.targetAddress, entry.ClassID, entry.InstanceID, entry.SentAsC);

                    #region ---- progress bar visual update -----------
                    // Progress is 40 + readCount × 59 / (total + 1) in integer arithmetic. With
                    // total 9, readCount 0 gives 40 and readCount 8 gives 40 + 472 / 10 = 87, so
                    // the phase stays below 99.
                    int visualProgress = (int)(40 + (readCount*59)/((total+1)));
                    if (visualProgress > downloadingProgressBar.Maximum)
                    {
                        downloadingProgressBar.Value = downloadingProgressBar.Maximum;
                    }
                    else
                    {
                        downloadingProgressBar.Value = visualProgress;
                    }
                    lblProgress.Text = "";
                    readCount++;
                    #endregion

                    WatbusAPI.WaitForResponse();
                }
                // The flag is cleared once all reads have been answered or have timed out in
                // WaitForResponse.
                WatbusAPI.checkingDownload = false;


                //------------------------Handle failed list--------------------------//

                Parameter[] downloadedArray = null;

                // A snapshot of the responses; every sent Parameter is checked against this array.
                Parameter[] ReceivedParameters = WatbusAPI.writeClassRecievedResponses.ToArray();

                // The number of sent Parameter arrays in WatbusAPI.writeClassSentRequests; each is
                // dequeued once in the loop below.
                int NumberOfElements = WatbusAPI.writeClassSentRequests.Count;
                requestQueueSize = NumberOfElements;

                bool successfullComparison = false;
                // Meant to stay true only while every compared parameter matched; it is ANDed
                // after each parameter that is not skipped with continue.
                bool downloadedSuccessfullyFlag = true;

                errStr = "";

                try {

                    // The retry list is emptied here, so after this run it holds only the
                    // mismatches this comparison finds.
                    downloadRetryList.Clear();

                    #region DEBUGGING: Write diagnostic info.                    
                    if (isDebugging) {
                        DebugFile.WriteLine();
                        DebugFile.WriteLine((DateTime.Now.Subtract(startDownLoadTime)).TotalMilliseconds + " Milliseconds");
                        DebugFile.WriteLine("Compare sent and recieved:");
                        DebugFile.WriteLine();
                    }
                    #endregion

                    #region DEBUGGING: sent and receieved packets
                    if (isDebugging) {
                        DebugFile_Receive.WriteLine("~~~~ Recieved:");
                        for (int j=0; j<ReceivedParameters.Length; j++) {
                            string s = j + "/" + ReceivedParameters.Length + ": " + 
                                    ReceivedParameters[j].getClassID() + ", " + 
                                    ReceivedParameters[j].getMemberID() + ", " +
                                    ReceivedParameters[j].getInstanceID()+ ", " + 
                                    ReceivedParameters[j].getValueString();
                            DebugFile_Receive.WriteLine(System.DateTime.Now + " " + s);
                        }
                        DebugFile_Receive.Flush();
                    }
                    #endregion

                    // loop through sent packets and compare them against the received packets
                    for (int i = 0; i < NumberOfElements; i++)
                    {
                        // A communication failure ends the comparison; parameters not yet compared
                        // are not reported.
                        if (WatbusAPI.communicationFail)
                        {
                            break;
                        }

                        // Integer division keeps the bar at 99 here. For example, with
                        // NumberOfElements 5, i of 0 to 3 gives 0, and i of 4 gives 1 × 0.01,
                        // which truncates back to 99.
                        int val = (int)(99 + (NumberOfElements > 1 ? i / (NumberOfElements - 1) : 0) * 0.01);
                        if (val > downloadingProgressBar.Maximum)
                        {
                            downloadingProgressBar.Value = downloadingProgressBar.Maximum;
                        }
                        else
                        {
                            downloadingProgressBar.Value = val;
                        }
                        lblProgress.Text = "";


                        // Each entry in writeClassSentRequests is a Parameter array, and each of
                        // its parameters is compared separately below.
                        downloadedArray = (Parameter[])WatbusAPI.writeClassSentRequests.Dequeue();

                        #region DEBUGGING: Write diagnostic info.
                        if (isDebugging) {
                            DebugFile_Send.WriteLine("~~~~ Sent:");
                            for (int j=0; j<downloadedArray.Length; j++) {
                                string s = j + "/" + downloadedArray.Length + " of " + NumberOfElements + ": " +
                                        downloadedArray[j].getClassID() + ", " +
                                        downloadedArray[j].getMemberID() + ", " +
                                        downloadedArray[j].getInstanceID() + ", " +
                                        downloadedArray[j].getValueString();
                                DebugFile_Send.WriteLine(System.DateTime.Now + " " + s);
                            }
                            DebugFile_Send.WriteLine();
                            DebugFile_Send.Flush();
                        }
                        #endregion

                        foreach (Parameter sentParam in downloadedArray)
                        {
                            if (WatbusAPI.communicationFail)
                            {
                                break;
                            }

                            try
                            {
                                // Parameter.IsIn decides a match against the whole received array.
                                // A match needs no diagnosis and moves on to the next parameter.
                                successfullComparison = sentParam.IsIn(ReceivedParameters);
                                if (successfullComparison)
                                {
                                    if (isDebugging)
                                    {
                                        DebugFile.WriteLine((DateTime.Now.Subtract(startDownLoadTime)).TotalMilliseconds + " Milliseconds");
                                        DebugFile.WriteLine("Sent Parameter is in Recieved Parameters:");
                                        DebugFile.WriteLine("    Sent Parameter: " + sentParam.ToString());
                                        DebugFile.WriteLine("    Continue");
                                        DebugFile.WriteLine();
                                    }
                                    continue;
                                }
                                else
                                {
                                    // A miss is sent into the catch block below by throwing, so
                                    // misses and any exception from IsIn share the same diagnosis
                                    // code.
                                    if (isDebugging)
                                    {
                                        DebugFile.WriteLine((DateTime.Now.Subtract(startDownLoadTime)).TotalMilliseconds + " Milliseconds");
                                        DebugFile.WriteLine("Sent Parameter is NOT in Recieved Parameters:");
                                    }
                                    // Jump to catch
                                    throw new Exception();
                                }
                            }
                            catch
                            {
                                // Builds the failure entry from the sent parameter's ids. The
                                // checks below may still find the value acceptable and skip adding
                                // it.
                                DownloadFailedRequest dlFailReq = new DownloadFailedRequest();

                                byte classId = sentParam.getClassID();
                                byte instanceId = sentParam.getInstanceID();
                                byte memberId = sentParam.getMemberID();
                                byte dataType = sentParam.getDataType();
                                string value = sentParam.getValueString();
                                dlFailReq.classID = classId;
                                dlFailReq.memberID = memberId;
                                dlFailReq.instanceID = instanceId;


                                string theMenuInstanceName = null;
                                // Searches the built frames for the first one with this class and
                                // instance, and takes the page and menu names from the member that
                                // matches there.
                                foreach (writeClassRequestResponseFrame sent in arrSentMessages)
                                {
                                    // Look for matching instanceID and classID
                                    if (sent.classID == sentParam.getClassID() && sent.instanceID == sentParam.getInstanceID()) {

                                        // then look for matching memberID
                                        for (int j=0; j<sent.memberID.Length; j++) {
                                            if (sent.memberID[j] == sentParam.getMemberID()) {
                                                // build a string composed of the page and menu names    
                                                theMenuInstanceName = FileAPI.GetName((int)BitConverter.ToUInt16(Utilities.ConvertBEndianToLEndian((sent.pageName)), 0)) + ": " +
                                                FileAPI.GetName((int)BitConverter.ToUInt16(Utilities.ConvertBEndianToLEndian((sent.menuName)), 0));
                                            
                                                break;
                                            }
                                        }


                                        // The search stops at the first frame with the same class
                                        // and instance, even if the member id was not found in it;
                                        // the name then stays null.
                                        break;
                                    }
                                }
                                // If no frame gave a name, "Unknown" is shown in the report.
                                if (theMenuInstanceName != null)
                                {
                                    dlFailReq.menuInstanceName = theMenuInstanceName;
                                }
                                else
                                {
                                    dlFailReq.menuInstanceName = "Unknown";
                                }

                                #region DEBUGGING: Write diagnostic info.
                                if (isDebugging) {
                                    DebugFile.WriteLine("    Class: " + classId);
                                    DebugFile.WriteLine("    Member: " + memberId);
                                    DebugFile.WriteLine("    Instance: " + instanceId);
                                }
                                #endregion

                                if (ReceivedParameters == null) {
                                    errStr = "Cound not find parameter. C: " + classId + ", M: " + memberId + ", I: " + instanceId;
                                    if (isDebugging) {
                                        DebugFile.WriteLine("    Recieved Parameters is Null.");
                                    }

                                } else {
                                    // Locates the received parameter with the same class, instance
                                    // and member. -1 means the device returned no such parameter,
                                    // which is reported as a rejection.
                                    int index = Parameter.FindParameter(classId, instanceId, memberId, ReceivedParameters);
                                    if (index == -1) {
                                        errStr = "Device does not have a matching parameter.";
                                        if (isDebugging) {
                                            DebugFile.WriteLine("    No matching parameter.");
                                        }
                                    } else {
                                        Parameter p = ReceivedParameters[index];
                                        byte rdataType = p.getDataType();
                                        string rvalue = p.getValueString();

                                        // When the sent and received data types differ, the
                                        // parameter is skipped with continue: it is not reported
                                        // and not added to the retry list.
                                        if (dataType != rdataType) {
                                            #region DEBUGGING: Write diagnostic info.
                                            if (isDebugging) {
                                                DebugFile.WriteLine("    Data Types don't match:");
                                                DebugFile.WriteLine("        Sent: " + dataType);
                                                DebugFile.WriteLine("        Recieved: " + rdataType);
                                                DebugFile.WriteLine("        Continue");
                                                DebugFile.WriteLine();
                                            }
                                            #endregion
                                            continue;
                                        } else {

                                            // Float values pass if they are close, since a
                                            // read-back float can differ slightly from the value
                                            // written; all other types must match as strings
                                            // exactly.
                                            if (dataType == (byte)WatbusEnumerations.DataRepresentation.RepresentationFloat) {
                                                try {
                                                    #region data is float

                                                    // Both values are parsed from their value strings
                                                    // and compared by magnitude; the sign is checked separately.
                                                    double sentPercent = Math.Abs(Double.Parse(value));
                                                    double receivedPercent = Math.Abs(Double.Parse(rvalue));


                                                    bool NotInPercentRange = false;
                                                    bool NotInUnitRange = false;


                                                    double min = Math.Min(sentPercent, receivedPercent);
                                                    double max = Math.Max(sentPercent, receivedPercent);

                                                    // The ratio of smaller to larger magnitude. For
                                                    // example, sent 10 and received 9.7 give 0.97, which
                                                    // is below 0.98 and so flagged.
                                                    double percentDifference = min / max;

                                                    const double twoPercent = 0.98;
                                                    if (percentDifference < twoPercent)  // check for 2 percent range
                                                    {
                                                        NotInPercentRange = true;
                                                    }
                                                    if (Math.Sign(Double.Parse(value)) != Math.Sign(Double.Parse(rvalue)))
                                                    {
                                                        NotInPercentRange = true;
                                                    }

                                                    const double inches = 1.0;      // units is inches
                                                    // The absolute gap must also stay within 1.0. For
                                                    // example, sent 100 and received 98.9 give a ratio
                                                    // of 0.989 but a gap of 1.1, which is flagged.
                                                    double inchDifference = Math.Abs(sentPercent - receivedPercent);

                                                    if (inchDifference > inches) 	//check for one inch difference
                                                    {
                                                        NotInUnitRange = true;
                                                    }

                                                    // Either test alone causes a mismatch. For example,
                                                    // sent 100 and received 99 give a ratio of 0.99 and
                                                    // a gap of 1.0; both pass and the parameter is
                                                    // accepted.
                                                    if (NotInPercentRange || NotInUnitRange)
                                                    {
                                                        #region DEBUGGING: Write diagnostic info.
                                                        errStr = "Values don't match (Sent: " + value + ", Recieved: " + rvalue + ")";
                                                        if (isDebugging) {
                                                            DebugFile.WriteLine("    Values(float) don't match.");
                                                            DebugFile.WriteLine("        NotInPercentRange: " + NotInPercentRange);
                                                            DebugFile.WriteLine("        NotInUnitRange: " + NotInUnitRange);
                                                            DebugFile.WriteLine("        Sent: " + value);
                                                            DebugFile.WriteLine("        Recieved: " + rvalue);
                                                        }
                                                        #endregion
                                                    } else {
                                                        #region DEBUGGING: Write diagnostic info.
                                                        if (isDebugging) {
                                                            DebugFile.WriteLine("    Float values are close enough together.");
                                                            DebugFile.WriteLine("        Sent: " + value);
                                                            DebugFile.WriteLine("        Recieved: " + rvalue);
                                                            DebugFile.WriteLine("        Continue");
                                                            DebugFile.WriteLine();
                                                        }
                                                        #endregion
                                                        continue;
                                                    }
                                                    #endregion

                                                } catch {
                                                    // If either value string fails to parse as a double,
                                                    // the parameter is reported as a value mismatch.
                                                    errStr = "Values don't match (Sent: " + value + ", Recieved: " + rvalue + ")";
                                                    #region DEBUGGING: Write diagnostic info.
                                                    if (isDebugging) {
                                                        DebugFile.WriteLine("    Values(float) don't match.");
                                                        DebugFile.WriteLine("        Sent: " + value);
                                                        DebugFile.WriteLine("        Recieved: " + rvalue);
                                                    }
                                                    #endregion
                                                }
                                            }
                                            else if (!value.Equals(rvalue)) {
                                                // For non-float types, the value strings are
                                                // compared ordinally; any difference is a mismatch.
                                                errStr = "Values don't match (Sent: " + value + ", Recieved: " + rvalue + ")";
                                                #region DEBUGGING: Write diagnostic info.
                                                if (isDebugging) {
                                                    DebugFile.WriteLine("    Values(non-float) don't match.");
                                                    DebugFile.WriteLine("        Sent: " + value);
                                                    DebugFile.WriteLine("        Recieved: " + rvalue);
                                                }
                                                #endregion
                                            }
                                            else {
                                                #region DEBUGGING: Write diagnostic info.
                                                if (isDebugging) {
                                                    DebugFile.WriteLine("    Data Types match and Values match:");
                                                    DebugFile.WriteLine("        Parameter should have matched: ");
                                                    DebugFile.WriteLine("        Continue");
                                                }
                                                #endregion
                                                // Equal type and value means the parameter matched
                                                // after all, and it is not reported.
                                                continue;
                                            }
                                        }
                                    }

                                }

                                // errStr holds the reason set by whichever check above failed.
                                dlFailReq.reasonRejected = errStr;
                                // Entries equal to one already listed are not added again, so a
                                // parameter sent in several frames is reported once.
                                if (!downloadRetryList.Contains(dlFailReq))
                                {
                                    downloadRetryList.Add(dlFailReq);
                                    if (isDebugging) {
                                        DebugFile.WriteLine("    Added it to retry list:");
                                        DebugFile.WriteLine("    ErrorMessage: " + errStr);
                                        DebugFile.WriteLine("***********************************************");
                                        DebugFile.WriteLine();
                                    }
                                }
                            }

                            // Updated only for parameters that reach the end of the loop body;
                            // parameters skipped with continue in the catch block leave the flag
                            // as it was.
                            downloadedSuccessfullyFlag = downloadedSuccessfullyFlag && successfullComparison;
                        }                        
                    }

                    // All three collections are emptied, so the next download starts from empty
                    // queues.
                    arrSentMessages.Clear();
                    WatbusAPI.writeClassSentRequests.Clear();
                    WatbusAPI.writeClassRecievedResponses.Clear();
                } catch (Exception ex)  {
                    // Exceptions while comparing are logged; entries already added to
                    // downloadRetryList stay there and are reported.
                    string errMessage = "Exception in StartDownLoad Method (Comparing Part) of LoadingFile.cs due to: " + ex.Message;
                    ErrorLog.WriteLogLine(errMessage);

                    #region DEBUGGING: Write diagnostic info.
                    if (isDebugging) {
                        DebugFile.WriteLine((DateTime.Now.Subtract(startDownLoadTime)).TotalMilliseconds + " Milliseconds");
                        DebugFile.WriteLine("Exception in StartDownLoad Method (Comparing Part):");
                        DebugFile.WriteLine("    Type: " + ex.GetType());
                        DebugFile.WriteLine("    Message: " + ex.Message);
                        DebugFile.WriteLine();
                    }
                    #endregion
                }
            }
            //-----------------------------END COMPARING PART-----------------------//

            downloadingProgressBar.Value = downloadingProgressBar.Maximum;
            lblProgress.Text = "";


            #region DEBUGGING: Write diagnostic info.
            // The debug summary reports counts and timings; all three writers are closed
            // here.
            if (isDebugging) {
                DebugFile.WriteLine((DateTime.Now.Subtract(startDownLoadTime)).TotalMilliseconds + " Milliseconds");
                t2 = DateTime.Now;
                totalDownloadingTime = (t2.Subtract(startDownLoadTime)).TotalMilliseconds / 1000;
                DebugFile.WriteLine("NumberOfParameters = " + numberOfParameters);
                DebugFile.WriteLine("NumberOfRequestsToBeSent = " + numberOfRequestsSent);
                DebugFile.WriteLine("Queue Sizes (Request/Response) = " + requestQueueSize + "/" + numberOfResponsesReceived);
                DebugFile.WriteLine("Total downloading time = " + totalDownloadingTime);
                DebugFile.WriteLine("Time to create the frames = " + timeToCreateFrames);
                DebugFile.WriteLine("Time to send the frames = " + timeToSendFrames);

                DebugFile.WriteLine();
                DebugFile.Close();
                DebugFile_Send.Close();
                DebugFile_Receive.Close();
            }
            #endregion
        }


        /// <summary>
        /// Distinct class, instance and Celsius combinations written during the send phase,
        /// consumed one by one by the read-back loop.
        /// </summary>
        private Queue<WriteClassRequest> SentQueue = new Queue<WriteClassRequest>();
        /// <summary>
        /// Key of a read-back request. Queue.Contains compares keys with the Equals override below,
        /// using the class id, the instance id and the Celsius flag.
        /// </summary>
        private class WriteClassRequest {
            public int ClassID = -1;
            public int InstanceID = -1;
            public bool SentAsC = false;

            public WriteClassRequest(int ClassID, int InstanceID, bool SentAsC) {
                this.ClassID = ClassID;
                this.InstanceID = InstanceID;
                this.SentAsC = SentAsC;
            }

            /// <summary>
            /// Two keys are equal when class, instance and SentAsC all match; for example, (4, 1,
            /// true) and (4, 1, false) are both read back.
            /// </summary>
            public override bool Equals(object obj)
            {
                WriteClassRequest item = (WriteClassRequest) obj;
                return ClassID == item.ClassID && InstanceID == item.InstanceID && SentAsC == item.SentAsC;
            }
        };


        /// <summary>
        /// Alternative download path, selected by SINGLE_DOWNLOAD, that sends one write-single
        /// request per writable member. The device's rejections come back through
        /// WatbusAPI.failedWriteSingleRequestList and are turned into downloadRetryList entries.
        /// </summary>
        public void StartDownLoad_Single()
        {
            // Celsius flag passed with each write-single request; it is recomputed for every
            // request.
            bool StatusReturnFlag = false;
            // TRACKERS
            int l2 = 0;

            // Holds every request actually sent, each with its requestId, so that GetParameterName
            // can map a failure's responseId back to an instance name.
            ArrayList tempMessageQueue = new ArrayList();
            ArrayList arrSentMessages = new ArrayList();
            DevicePage devicePage;
            DeviceMenu deviceMenus;
            DeviceMenuInstance deviceMenuInstances;

            try
            {
                lock (WatbusAPI.devicePageList.SyncRoot)
                {

                    if (WatbusAPI.devicePageList.Count > 0)
                    {
                        // Ids continue from WatbusAPI.GetRequestId + 1 and are assigned in send
                        // order below.
                        requestID = 0;
                        // assign the request id. After assigning if value is 0 restart with 1.
                        requestID = WatbusAPI.GetRequestId + 1;
                        // Old write-single failures are cleared first, so after the sends the list
                        // holds only this run's rejections.
                        lock (WatbusAPI.failedWriteSingleRequestList.SyncRoot)
                        {
                            WatbusAPI.failedWriteSingleRequestList.Clear();
                        }
                        //-----------------------------Create Write Request Frames----------------------------------//
                        //----------------------------------------------------------------------------------------------//
                        int pageCount = WatbusAPI.devicePageList.Count;
                        for (int i = 0; i < pageCount; i++)
                        {
                            //Get Devie Page
                            devicePage = (DevicePage)WatbusAPI.devicePageList[i];
                            // Page and menu names are resolved once per page and per menu and
                            // reused in every instance name built below.
                            string pageName = Utilities.GetName(devicePage.pageNameID);
                            //Get Menu count                            
                            int menuCount = devicePage.menuList.Count;
                            if (menuCount > 0)
                            {
                                for (int j = 0; j < menuCount; j++)
                                {
                                    //Get Menu
                                    deviceMenus = (DeviceMenu)devicePage.menuList[j];
                                    string menuName = Utilities.GetName(deviceMenus.menuNameID);
                                    //Get MenuInstance Count                                    
                                    int menuInstanceCount = deviceMenus.menuInstanceList.Count;
                                    if (menuInstanceCount > 0)
                                    {
                                        //Get MenuInstance     
                                        for (int k = 0; k < menuInstanceCount; k++)
                                        {
                                            //Get MenuInstance    
                                            deviceMenuInstances = (DeviceMenuInstance)deviceMenus.menuInstanceList[k];
                                            // Get Menu InstElement Count                                            
                                            int menuInstanceElementCount = deviceMenuInstances.menuInstElementList.Count;
                                            // The display name is "page: menu instanceId", for
                                            // example "Page: Menu 2"; it is copied into each
                                            // request for the failure report.
                                            int instanceId = deviceMenuInstances.instanceID;
                                            //Create Write Instance name
                                            string InstanceName = pageName + ": " + menuName + " " + instanceId;
                                            if (menuInstanceElementCount > 0)
                                            {


                                                for (int l = 0; l < menuInstanceElementCount; l++)
                                                {

                                                    // Polled once per element while the requests are
                                                    // being built, so going back stops the build
                                                    // quickly.
                                                    if (this.abortDownload)
                                                    {
                                                        return;
                                                    }

                                                    //Get Element Values for the Request
                                                    int classId = ((DeviceMenuInstanceElement)deviceMenuInstances.menuInstElementList[l]).classID;
                                                    int memberId = ((DeviceMenuInstanceElement)deviceMenuInstances.menuInstElementList[l]).memberID;
                                                    int instId = ((DeviceMenuInstanceElement)deviceMenuInstances.menuInstElementList[l]).instanceID;

                                                    #region Skipped Communications Parameters Downloading...
                                                    // Communication parameters are skipped silently in
                                                    // this path.
                                                    if (this.CommParametersExists && Parameter.FindParameter((byte)classId, (byte)instId, (byte)memberId, CommParameters) != -1)
                                                    {
                                                        // Do not download communications parameters                                                                                                               
                                                    }
                                                    #endregion
                                                    else
                                                    {
                                                        bool convertToC = false;
                                                        byte presentation = (byte)WatbusEnumerations.Presentation.undefined;
                                                        writeSingleRequestResponseFrame wsReq = new writeSingleRequestResponseFrame();
                                                        // Returns true only for writable members whose frame
                                                        // was filled. It also reports whether the value
                                                        // needs Celsius conversion and which presentation it
                                                        // has.
                                                        bool retVal = MemberValueToBeDownloaded(classId, memberId, instId, ref wsReq, ref convertToC, ref presentation);
                                                        if (retVal)
                                                        {
                                                            //Create SentWriteSingleRequest   
                                                            SentWriteSingleRquest impWScomparison = new SentWriteSingleRquest();
                                                            // add necessary details
                                                            impWScomparison.classID = classId;
                                                            impWScomparison.memberID = memberId;
                                                            impWScomparison.instanceID = instId;
                                                            impWScomparison.MenuName = menuName;
                                                            impWScomparison.InstanceName = InstanceName;
                                                            impWScomparison.isConversionRequired = convertToC;
                                                            impWScomparison.presentation = presentation;
                                                            impWScomparison.writeRequestFrame = wsReq;
                                                            //add it to Queue
                                                            arrSentMessages.Add(impWScomparison);
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                    }
                                }
                            }
                        }

                        //--------------------------------------Download Requests---------------------------------//
                        //----------------------------------------------------------------------------------------//                        

                        downloadingProgressBar.Maximum = arrSentMessages.Count;

                        //Declaring of the pb_Interval and iterationCount              
                        int interval = 1;                        
                        // The bar is advanced every Maximum / 100 requests in integer arithmetic;
                        // with fewer than 100 requests the step is 0, so every send moves the bar
                        // and waits.
                        int pb_Interval = downloadingProgressBar.Maximum / 100 * interval;

                        foreach (SentWriteSingleRquest impWriteRequest in arrSentMessages)
                        {
                            lock (typeof(WatbusAPI))
                            {
                                // A communication failure reported by WatbusAPI ends the download,
                                // and the retry list is emptied so that no rejection table is
                                // shown.
                                if (WatbusAPI.communicationFailureForDownloading)
                                {
                                    downloadRetryList.Clear();
                                    return;
                                }
                            }

                            if (this.abortDownload)
                            {
                                return;
                            }
                            //Create Write Request frame            
                            writeSingleRequestResponseFrame p_WriteSingleRequestFrame = new writeSingleRequestResponseFrame();
                            // The frame built earlier is sent as is. Celsius is requested only
                            // when conversion was flagged and the presentation is Celsius
                            // according to Utilities.IsCelsius.
                            p_WriteSingleRequestFrame = impWriteRequest.writeRequestFrame;

                            //Check for Celcius Conversion
                            if (impWriteRequest.isConversionRequired)
                            {
                                if (Utilities.IsCelsius(impWriteRequest.presentation))
                                {
                                    StatusReturnFlag = true;
                                }
                                else
                                {
                                    StatusReturnFlag = false;
                                }
                            }
                            else
                            {
                                StatusReturnFlag = false;
                            }

                            //Request For Calsss
                            WatbusRequestAPI.WatBusWriteSingleReq(WatbusAPI.targetAddress,
                                                                      p_WriteSingleRequestFrame.classID,
                                                                      p_WriteSingleRequestFrame.memberID,
                                                                      p_WriteSingleRequestFrame.instanceID,
                                                                      p_WriteSingleRequestFrame.memberRepresentation,
                                                                      p_WriteSingleRequestFrame.memberValue, StatusReturnFlag);
                            //Set responeProcessed flag for false.
                            lock (typeof(WatbusAPI))
                            {
                                // responseProcessed is cleared under the WatbusAPI type lock after
                                // each send.
                                WatbusAPI.responseProcessed = false;
                            }
                            //Create sent Request List to compare responses
                            SentWriteSingleRquest wsComparison = new SentWriteSingleRquest();
                            // add necessary details
                            wsComparison.classID = impWriteRequest.classID;
                            wsComparison.memberID = impWriteRequest.memberID;
                            wsComparison.instanceID = impWriteRequest.instanceID;
                            wsComparison.MenuName = impWriteRequest.MenuName;
                            // InstanceName is what a failure report shows; the next line stamps
                            // the entry with requestID, which GetParameterName matches against a
                            // failure's responseId.
                            wsComparison.InstanceName = impWriteRequest.InstanceName;
                            // assign unique request id to differentiat each sent request.
                            wsComparison.requestId = this.requestID++;

                            //add it to Queue
                            tempMessageQueue.Add(wsComparison);
                            // l2 counts the requests sent and drives the bar steps below.
                            l2++;

                            // At each step the bar is set to the step value, and
                            // WaitFor5RequestsLeft throttles the sender before it continues.
                            if (l2 >= pb_Interval)
                            {
                                if (pb_Interval <= downloadingProgressBar.Maximum)
                                {
                                    downloadingProgressBar.Value = pb_Interval;
                                    if (downloadingProgressBar.Value < 99)
                                    {
                                        lblProgress.Text = "";
                                    }
                                }

                                interval = interval + 1;
                                pb_Interval = downloadingProgressBar.Maximum / 100 * interval;
                                WatbusAPI.WaitFor5RequestsLeft();
                            }
                            //-----------------------------------
                        }

                        // After the last send, the method waits for the responses, fills the bar,
                        // and checks once more for a communication failure before reading the
                        // rejections.
                        WatbusAPI.WaitForResponse();
                        downloadingProgressBar.Value = downloadingProgressBar.Maximum;
                        lblProgress.Text = "";

                        lock (typeof(WatbusAPI))
                        {
                            if (WatbusAPI.communicationFailureForDownloading)
                            {
                                downloadRetryList.Clear();
                                return;
                            }
                        }


                        //Finding the Parameters which responses are not recieved and processing them.
                        lock (WatbusAPI.failedWriteSingleRequestList.SyncRoot)
                        {
                            if (WatbusAPI.failedWriteSingleRequestList.Count > 0)
                            {
                                // Each write rejected by the device becomes a retry entry whose
                                // reason is the failure's exceptionType and whose name is found by
                                // its responseId.
                                foreach (FailedWriteSingleRquest impMessage in WatbusAPI.failedWriteSingleRequestList)
                                {

                                    DownloadFailedRequest dlFailReq = new DownloadFailedRequest();
                                    dlFailReq.classID = impMessage.classID;
                                    dlFailReq.memberID = impMessage.memberID;
                                    dlFailReq.instanceID = impMessage.instanceID;

                                    // Get the menu instance name for display
                                    dlFailReq.menuInstanceName = GetParameterName(impMessage.responseId, tempMessageQueue);

                                    dlFailReq.reasonRejected = impMessage.exceptionType; // reason rejected
                                    if (!downloadRetryList.Contains(dlFailReq))
                                    {
                                        downloadRetryList.Add(dlFailReq);
                                    }
                                }
                            }
                        }


                        tempMessageQueue.Clear();
                        arrSentMessages.Clear();
                        //--------------------------------------------END----------------------------------------//
                    }
                }
            }
            catch (Exception ex)
            {
                string errMessage = "Exception in StartDownLoad Method of LoadingFile.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errMessage);
            }
            // The outcome is only written to the console here; UpdateUI builds the visible report
            // from downloadRetryList.
            if (downloadRetryList.Count > 0)
            {                
                Console.WriteLine("Download fail");
            }
            else
            {                
                Console.WriteLine("Downloading Completed.");
            }
        }

        /// <summary>
        /// Hands one batched frame to WatbusRequestAPI.WatBusWriteClassReq with its class,
        /// instance, member ids, representations, encoded values and Celsius flag. Any exception is
        /// logged and swallowed, so StartDownLoad_Class carries on with the next frame.
        /// </summary>
        private void SendRequest(bool SendAsCelsius, int targetAddress, int classID, int instanceID, int numberOfMembers, int[] memberID, int[] memberRepresentation, byte[][] memberValue)
        {
            try
            {
                int maxRequestSize = 200;
                int messageSize = 0;

                // Get overall size of the request in bytes.
                for (int i = 0; i < numberOfMembers; i++)
                {
                    messageSize++;
                    messageSize++;
                    for (int j = 0; j < memberValue.Length; j++)
                    {
                        messageSize += memberValue[i].Length;
                    }
                }

                messageSize = maxRequestSize;

                #region Single Reqeust to download

                if (messageSize <= maxRequestSize)
                {
                    WatbusRequestAPI.WatBusWriteClassReq(targetAddress, classID, instanceID, numberOfMembers, memberID, memberRepresentation, memberValue, SendAsCelsius);

                }
                #endregion
                #region Mutliple Requests to download
                else
                {
                    System.Windows.Forms.MessageBox.Show("Send the parts...");

                    int partSize = (messageSize / maxRequestSize);
                    int tempMessageSize = 0;
                    int p_requestCount = 0;
                    int p_start = 0;
                    int p_sent = 0;

                    for (int p = 1; p <= partSize; p++)
                    {
                        int[] p_MemberIDs = new int[numberOfMembers];
                        int[] p_datatypes = new int[numberOfMembers];
                        byte[][] p_MemberValues = new byte[numberOfMembers][];

                        while (true)
                        {
                            if (p_start > numberOfMembers)
                            {
                                break;
                            }
                            tempMessageSize = 0;
                            tempMessageSize++;
                            tempMessageSize++;
                            for (int j = 0; j < memberValue.Length; j++)
                            {
                                tempMessageSize += memberValue[p_start].Length;
                            }

                            if ((p_sent + tempMessageSize) > maxRequestSize)
                            {
                                break;
                            }

                            p_MemberIDs[p_requestCount] = memberID[p_start];
                            p_datatypes[p_requestCount] = memberRepresentation[p_start];
                            p_MemberValues[p_requestCount] = memberValue[p_start];
                            p_start++;
                            p_requestCount++;
                            p_sent = p_sent + tempMessageSize;

                            WatbusRequestAPI.WatBusWriteClassReq(targetAddress, classID, instanceID, numberOfMembers, p_MemberIDs, p_datatypes, p_MemberValues, SendAsCelsius);
                            p_requestCount = 0;
                            p_sent = 0;

                            System.Threading.Thread.Sleep(50);
                        }
                    }
                }
                #endregion

            }
            catch (Exception ex)
            {
                string errMessage = "Exception while calling WatbusRequestAPI.WatBusWriteClassReq Method due to: " + ex.Message;
                ErrorLog.WriteLogLine(errMessage);
            }
        }

        /// <summary>
        /// 	Retrieves the instance name of the parameter that was written
        /// 	to. The list of sent requests must be passed to this method in
        /// 	order to locate the identity of the parameter.</summary>
        /// <param name="responseId">	The unique response id assigned by the data interface when receiving messages.</param>
        /// <param name="sentRequestList">	the list containing the sent requests.</param>
        private string GetParameterName(ulong responseId, ArrayList sentRequestList)
        {
            try
            {
                // Linear search: the first sent request whose requestId equals the responseId
                // gives the name. No match, or an exception, yields "".
                foreach (SentWriteSingleRquest impTemp in sentRequestList)
                {
                    if (impTemp.requestId == responseId)
                    {
                        return impTemp.InstanceName;
                    }
                }
            }
            catch (Exception ex)
            {
                string errMessage = "Exception in GetMenuInstancename Method of LoadingFile.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errMessage);
            }
            return "";
        }

        /// <summary>
        /// 	Will help to construct the write request
        /// 	for the Class MemberID and Instance ID</summary>
        /// <param name="classID">		- the Class Id.</param>
        /// <param name="memberID">		- the member Id.</param>
        /// <param name="instanceID">	- the instance Id.</param>
        public bool MemberValueToBeDownloaded(int classID, int memberID, int instanceID,
                                    ref writeSingleRequestResponseFrame writeSingleRequestFrame, ref bool isConversionRequired,
                                    ref byte memberPresentation)
        {
            // The result and the isConversionRequired output both start as false; the presentation
            // output is written only for writable members.
            bool returnValFlag = false;
            isConversionRequired = false;            
            byte presentation = (byte)WatbusEnumerations.Presentation.undefined;

            try
            {
                presentation = (byte)WatbusEnumerations.Presentation.undefined;
                DeviceClassMemberValAndAttribute deviceClassPGMMemberValAndAttribute = new DeviceClassMemberValAndAttribute();
                bool memberValue = WatbusAPI.GetMemberAttributeAndValue(classID, instanceID, memberID, ref deviceClassPGMMemberValAndAttribute);

                if (memberValue)
                {
                    if (deviceClassPGMMemberValAndAttribute.access == (int)WatbusEnumerations.AccessAttribute.AccessW ||
                        deviceClassPGMMemberValAndAttribute.access == (int)WatbusEnumerations.AccessAttribute.AccessRw)
                    {
                        // The frame takes its class, member and instance ids from the stored
                        // attribute record, not from the arguments.
                        writeSingleRequestFrame.classID = deviceClassPGMMemberValAndAttribute.classID;
                        writeSingleRequestFrame.memberID = deviceClassPGMMemberValAndAttribute.memberID;
                        writeSingleRequestFrame.instanceID = deviceClassPGMMemberValAndAttribute.instanceID;
                        writeSingleRequestFrame.memberRepresentation = deviceClassPGMMemberValAndAttribute.memberRepresentation;
                        presentation = deviceClassPGMMemberValAndAttribute.presentation;
                        memberPresentation = presentation;
                        int l = 0;
                        byte[] p_Value;
                        // The numeric types are copied byte for byte into a new array, which
                        // becomes the frame's value.
                        switch (deviceClassPGMMemberValAndAttribute.memberRepresentation)
                        {                            
                            #region case 1,2,3,4,5,6
                            case (int)WatbusEnumerations.DataRepresentation.RepresentationUByte:
                            case (int)WatbusEnumerations.DataRepresentation.RepresentationByte:
                            case (int)WatbusEnumerations.DataRepresentation.RepresentationUword:
                            case (int)WatbusEnumerations.DataRepresentation.RepresentationWord:
                            case (int)WatbusEnumerations.DataRepresentation.RepresentationULong:
                            case (int)WatbusEnumerations.DataRepresentation.RepresentationLong:
                                {                                    
                                    writeSingleRequestFrame.memberValue = new byte[deviceClassPGMMemberValAndAttribute.memberValue.Count];
                                    p_Value = new byte[deviceClassPGMMemberValAndAttribute.memberValue.Count];
                                    //using foreach method to get the Values from the memberValue

                                    foreach (byte val in deviceClassPGMMemberValAndAttribute.memberValue)
                                    {
                                        p_Value[l] = val;
                                        l++;
                                    }
                                    //Check for configuration file version 2.0 or higher for the Celsius conversion
                                    #region Check for Celcius/Fahrenheit Conversion Required
                                    if (configurationFileVersion >= 2.0)
                                    {
                                        // Conversion is flagged only for files of version 2.0 or
                                        // higher, and only for temperature or process
                                        // presentations.
                                        if (Utilities.IsTemperature(presentation) ||
                                            Utilities.IsProcess(presentation))
                                        {
                                            isConversionRequired = true;
                                        }
                                        writeSingleRequestFrame.memberValue = p_Value;
                                    }
                                    else
                                    {
                                        writeSingleRequestFrame.memberValue = p_Value;
                                    }
                                    #endregion
                                    break;
                                }
                            #endregion

                            #region case 8
                            // Float is handled like the integer types: copied byte for byte, and
                            // flagged for conversion under the same version and presentation rule.
                            case (int)WatbusEnumerations.DataRepresentation.RepresentationFloat:
                                {
                                    int j = 0;
                                    int count = deviceClassPGMMemberValAndAttribute.memberValue.Count;
                                    p_Value = new byte[count];
                                    writeSingleRequestFrame.memberValue = new byte[count];

                                    //getting values using foreach loop
                                    foreach (byte val in deviceClassPGMMemberValAndAttribute.memberValue)
                                    {
                                        p_Value[j] = val;
                                        j++;
                                    }
                                    #region Check for Celcius/Fahrenheit Conversion
                                    //checking for version greater than 2.0 for converting 
                                    if (configurationFileVersion >= 2.0)
                                    {
                                        if (Utilities.IsTemperature(presentation) || Utilities.IsProcess(presentation))
                                        {
                                            isConversionRequired = true;
                                        }
                                        writeSingleRequestFrame.memberValue = p_Value;
                                    }
                                    else
                                    {
                                        writeSingleRequestFrame.memberValue = p_Value;
                                    }
                                    #endregion
                                    break;
                                }
                            #endregion 
                            
                            #region case 7, 15
                            case (int)WatbusEnumerations.DataRepresentation.RepresentationWideEnum:
                            case (int)WatbusEnumerations.DataRepresentation.RepresentationEnum:
                                {
                                    writeSingleRequestFrame.memberValue = new byte[(deviceClassPGMMemberValAndAttribute.memberValue.Count + 1)];

                                    // Choose 1 or 2 based on the data type.
                                    bool isWideEnum = Utilities.IsWideEnum(deviceClassPGMMemberValAndAttribute.memberRepresentation);
                                    byte value = 0;

                                    // The leading byte gives the enum width: 2 if
                                    // Utilities.IsWideEnum says the representation is wide,
                                    // otherwise 1. For example, a one-byte enum value 5 becomes
                                    // [1, 5].
                                    if (isWideEnum)
                                    {
                                        value = 2;
                                    }
                                    else
                                    {
                                        value = 1;
                                    }
                                    // Setting the first element of write request as the no. of bytes 
                                    // used for Enum write.
                                    writeSingleRequestFrame.memberValue[l] = value;
                                    l++;                                                          
                                    foreach (byte val in deviceClassPGMMemberValAndAttribute.memberValue)
                                    {
                                        writeSingleRequestFrame.memberValue[l] = val;
                                        l++;
                                    }
                                    break;
                                }
                            #endregion 

                            #region case 9
                            case (int)WatbusEnumerations.DataRepresentation.RepresentationString:
                                {
                                    // Length byte, then the characters, then a zero terminator;
                                    // for example, "AB" becomes [2, 'A', 'B', 0].
                                    writeSingleRequestFrame.memberValue = new byte[(deviceClassPGMMemberValAndAttribute.memberValue.Count + 2)];
                                    // the length comes first
                                    writeSingleRequestFrame.memberValue[l] = (byte)deviceClassPGMMemberValAndAttribute.memberValue.Count;
                                    l++;
                                    foreach (byte val in deviceClassPGMMemberValAndAttribute.memberValue)
                                    {
                                        writeSingleRequestFrame.memberValue[l] = val;
                                        l++;
                                    }
                                    writeSingleRequestFrame.memberValue[l] = Convert.ToByte('\0');
                                    break;
                                }
                            #endregion

                            #region case 10
                            case (int)WatbusEnumerations.DataRepresentation.RepresentationList:
                                {
                                    // The value is three bytes: a width byte of 2, then the two
                                    // bytes of the 16-bit date after
                                    // Utilities.ConvertBEndianToLEndian.
                                    writeSingleRequestFrame.memberValue = new byte[3];
                                    UInt16 date = Convert.ToUInt16(deviceClassPGMMemberValAndAttribute.memberValue);
                                    writeSingleRequestFrame.memberValue[0] = 2;
                                    byte[] p_cloudDate = Utilities.ConvertBEndianToLEndian(BitConverter.GetBytes(date));
                                     
                                    writeSingleRequestFrame.memberValue[1] = p_cloudDate[0];
                                    writeSingleRequestFrame.memberValue[2] = p_cloudDate[1];
                                    break;
                                }
                            #endregion
                        }
                        // Writable members return true once the switch has run.
                        returnValFlag = true;
                    }
                    else
                    {
                        string errMessage = "Cannot write member to device, access is read only.";
                        // Read-only members are counted and not downloaded.
                        numberOfReadOnlyMember++;
                        Console.WriteLine(errMessage);
                        returnValFlag = false;
                    }
                }
                else
                {
                    // A member that cannot be found in the stored class data is not downloaded.
                    string errMessage = "Cannot find the Member Value for specified MenuInstance";
                    Console.WriteLine(errMessage);
                    returnValFlag = false;
                }
            }
            catch (Exception ex)
            {
                string errMessage = "Exception in MemberValueToBeDownloaded Method of LoadingFile.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errMessage);
                returnValFlag = false;
            }
            return returnValFlag;
        }
        /// <summary>
        ///Updating the progress bar indication for downloading
        /// </summary>
        private void ShowProgress()
        {            
            string errMessage;
            try
            {
                // Adds one step if the bar is not yet full; DownloadDeviceName uses it to account
                // for the extra step UpdateUI reserved for the device name.
                lock (downloadingProgressBar)
                {
                    if (downloadingProgressBar.Value < downloadingProgressBar.Maximum)
                    {
                        downloadingProgressBar.Value = downloadingProgressBar.Value + 1;
                        if (downloadingProgressBar.Value < 99)
                        {
                            lblProgress.Text = "";
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                errMessage = "Exception in ShowProgress Method of LoadingFile.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errMessage);
            }
        }

        /// <summary>
        /// Method to Update UI
        /// </summary>
        private void UpdateUI()
        {
            // Body of the worker thread. It rebuilds WatbusAPI's data from the active file,
            // downloads it (device unit, parameters, then device name for 2.0 and 3.0 files), and
            // writes the results or a corrupt-file message into the alerts box, enabling the
            // wizard buttons that match.
            bool dataStructureStatus;
            string err;

            try
            {
                if (WatbusAPI.isDebugging) {
                    ErrorLog.WriteLogLine("UpdateUI Thread: Started");
                }

                dataStructureStatus = false;

                // Both shared lists are emptied under their own SyncRoot locks, so
                // PopulateDataStructures fills them from this file only.
                lock (WatbusAPI.devicePageList.SyncRoot)
                {
                    //----------------clearing the devicePageList-------------                
                    WatbusAPI.devicePageList.Clear();
                }
                lock (WatbusAPI.deviceClassList.SyncRoot)
                {
                    //------------------clearing the deviceClassList ------------------
                    WatbusAPI.deviceClassList.Clear();
                }
                // ------------Read the File & PopulateDataStructures so that connection is not forced---------//
                dataStructureStatus = FileAPI.PopulateDataStructures(FileAPI.activeConfigurationFile);
                
                if (WatbusAPI.isDebugging) {
                    ErrorLog.WriteLogLine("UpdateUI Thread: PopulateDataStructures = " + dataStructureStatus);
                }
                
                // PopulateDataStructures returning false is treated as a corrupt file, and the
                // else branch at the end reports it.
                if (dataStructureStatus)// if result is true then it is a valid file
                {

                    // Sets numberOfElements and sizes the bar to it before any download step runs.
                    InitializeProgressBar();

                    // showExceptionMessage is turned off and isDownLoadingStarted on for the whole
                    // download, under the WatbusAPI type lock; both are restored after the
                    // download.
                    lock (typeof(WatbusAPI))
                    {
                        WatbusAPI.showExceptionMessage = false;
                        WatbusAPI.isDownLoadingStarted = true;
                    }

                    // Per-run results are reset, so the report reflects only this download.
                    downloadingFailed = false;
                    deviceUnitDownloadingFailed = false;
                    deviceNameDownloadFailed = false;
                    numberOfReadOnlyMember = 0;
                    configurationFileVersion = 0;

                    if (WatbusAPI.isDebugging) {
                        ErrorLog.WriteLogLine("UpdateUI Thread: numberOfElements = " + numberOfElements);
                    }

                    //---------------------Downloading Data-------------------------//                    

                    if (numberOfElements > 0)
                    {
                        // configFileVersion is the string value of the version loaded from the file.
                        string configFileVersion = FileAPI.GetConfigurationFileVersion(FileAPI.activeConfigurationFile);

                        // For download of the device name later
                        string configDeviceName = "";
                        // A non-empty device name in the file reserves one extra bar step, even
                        // for older file versions that do not download it.
                        FileAPI.GetConfigDeviceName(FileAPI.activeConfigurationFile, ref configDeviceName);
                        if (configDeviceName != "")
                        {
                            //Increase progress bar for device name
                            downloadingProgressBar.Maximum = downloadingProgressBar.Maximum + 1;
                        }

                        // Downloading of the DCM's and parameters
                        if (configFileVersion == "2.0" || configFileVersion == "3.0")
                        {
                            // set configurationFileVersion
                            configurationFileVersion = Convert.ToDouble(configFileVersion);

                            // For 2.0 and 3.0 files, the numeric version is stored for
                            // MemberValueToBeDownloaded, and WatbusAPI.DownloadDeviceUnit runs
                            // before the parameters.
                            WatbusAPI.DownloadDeviceUnit();

                            if (WatbusAPI.isDebugging) {
                                ErrorLog.WriteLogLine("UpdateUI Thread: Download started...");
                            }
                            StartDownLoad();

                            // download device name                            
                            if (configDeviceName != "")
                            {
                                // The name is written after the parameters; a true result counts
                                // as one more rejection in the report.
                                deviceNameDownloadFailed = DownloadDeviceName(configDeviceName);
                            }
                            else
                            {
                                deviceNameDownloadFailed = false;
                            }
                           
                        }
                        else
                        {
                            // no support for DCMs in earlier configuration file versions, so don't download them.
                            configurationFileVersion = 0.1F;
                            // Other versions get 0.1, which disables Celsius conversion in
                            // MemberValueToBeDownloaded; neither the device unit nor the device
                            // name is downloaded.
                            if (WatbusAPI.isDebugging) {
                                ErrorLog.WriteLogLine("UpdateUI Thread: Download started...");
                            }
                            StartDownLoad();
                        } 
                    }
                    else
                    { 
                        // With no elements in the file, the bar is simply filled.
                        lock (downloadingProgressBar)
                        {
                            downloadingProgressBar.Value = downloadingProgressBar.Maximum;
                            lblProgress.Text = "";
                        }
                    }


                    // After going back, the run's rejections are discarded.
                    if (this.abortDownload)
                    {
                        downloadRetryList.Clear();
                    }

                    lock (typeof(WatbusAPI))
                    {
                        // The failure flag is consumed here: it is reset for the next run and
                        // turned into downloadingFailed, which selects the "download is
                        // incomplete" report.
                        if (WatbusAPI.communicationFailureForDownloading)
                        {
                            WatbusAPI.communicationFailureForDownloading = false;
                            downloadingFailed = true;
                            deviceUnitDownloadingFailed = false;
                        }
                        WatbusAPI.showExceptionMessage = true;
                        WatbusAPI.isDownLoadingStarted = false;
                    }

                    //-------------START @ Display of the device details in the ListBox------------//

                    if (WatbusAPI.isDebugging) {
                        ErrorLog.WriteLogLine("UpdateUI Thread: Display the details of the device in the textbox.");
                    }

                    // The box and the plain-text copy are cleared before the results header is
                    // written to both. Like PopulateAlertsTextbox, every change to the page's
                    // controls from here on runs on the page's thread through Invoke.
                    this.Invoke(new UpdatePageControlsDelegate(delegate
                    {
                        alertsTextbox.Text = "";
                        alertsTextbox.Rtf = "";
                    }));
                    textToBeSavedInTextFile = "";

                    // The RTF results header; DisplayDeviceDetailsInTextBox or
                    // PopulateAlertsTextbox appends the rest of the document.
                    string rtf = "{\\rtf1\\cf0\\b\\f1\\fs18 Download Results:\\par\\b0\\f0\\fs20";
                    textToBeSavedInTextFile += "Download Results:" + '\n';

                    //Checking the download status of the device
                    if (!downloadingFailed)
                    {
                        // Rejections are the retry entries plus one if the device name was
                        // rejected.
                        int failureCount = downloadRetryList.Count;
                        if (deviceNameDownloadFailed)
                        {
                            failureCount++;
                        }

                        if (failureCount > 0)
                        {
                            // PopulateAlertsTextbox is marshalled to the control's thread with
                            // Invoke when called from this worker thread.
                            if (this.InvokeRequired)
                            {
                                PopulateAlertsTextboxDelegate refUpdate = new PopulateAlertsTextboxDelegate(PopulateAlertsTextbox);
                                object[] args1 = { (object)rtf };
                                this.Invoke(refUpdate, args1);
                            }
                            else
                            {
                                PopulateAlertsTextbox(rtf);
                            }
                        }
                        else
                        {
                            // The success line is written only if the display unit download did
                            // not fail; the device details follow either way.
                            if (deviceUnitDownloadingFailed == false)
                            {
                                rtf += "{   All parameters were successfully downloaded.";
                                textToBeSavedInTextFile += "All parameters were successfully downloaded." + '\n';
                            }
                            rtf = DisplayDeviceDetailsInTextBox(rtf + "{\\par}{\\par}");
                            this.Invoke(new UpdatePageControlsDelegate(delegate
                            {
                                alertsTextbox.Rtf = rtf;
                            }));
                        }
                    }
                    else
                    {
                        // After a communication failure, only the device details and the failure
                        // line are shown, not the rejection table.
                        rtf = DisplayDeviceDetailsInTextBox(rtf);
                        this.Invoke(new UpdatePageControlsDelegate(delegate
                        {
                            alertsTextbox.Rtf = rtf;
                        }));
                    }

                    if (WatbusAPI.isDebugging) {
                        ErrorLog.WriteLogLine("UpdateUI Thread: Done.");
                    }

                    //----- Set Wizard to Next only after reading file and updating device details in textbox -----//
                    this.Invoke(new UpdatePageControlsDelegate(delegate
                    {
                        Wizard.SetWizardButtons(WizardButton.Back | WizardButton.Next | WizardButton.Finish);
                    }));
                }
                else
                {
                    // For a corrupt file, the message and the device details replace the wait
                    // text, and only Back stays enabled.
                    FileInfo fileInfo;
                    fileInfo = new FileInfo(FileAPI.activeConfigurationFile);
                    string satus = "";
                    if (fileInfo != null)
                    {
                        satus = "{\\par The file " + fileInfo.Name + " is corrupt and cannot be used. Choose or create another file.";
                    }
                    else
                    {
                        satus = "{\\par This file is corrupt and cannot be used. Choose or create another file.";
                    }
                    string rtf = DisplayDeviceDetailsInTextBox(satus + "{\\par}{\\par}");
                    this.Invoke(new UpdatePageControlsDelegate(delegate
                    {
                        alertsTextbox.Rtf = rtf;
                        Wizard.SetWizardButtons(WizardButton.Back);
                    }));
                }

                // Print and save are enabled however the thread ends normally, so any result can
                // be kept.
                this.Invoke(new UpdatePageControlsDelegate(delegate
                {
                    printAlertsButton.Enabled = true;
                    saveAlertsButton.Enabled = true;
                }));
            }
            catch (Exception ex)
            {
                // Exceptions on the thread are logged and end the thread without changing the
                // wizard buttons.
                err = "Exception in UpdateUI Method of LoadingFile.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(err);
            }
            finally
            {
                // Back (which aborts this thread) or an exception must not leave the download
                // flags set, or the next scan's replies are taken for a download check.
                lock (typeof(WatbusAPI))
                {
                    WatbusAPI.checkingDownload = false;
                    WatbusAPI.showExceptionMessage = true;
                    WatbusAPI.isDownLoadingStarted = false;
                }
            }
        }

        private delegate void CreateTableForDataGridDelegate();

        /// <summary>
        /// Signature used to call PopulateAlertsTextbox through Invoke with the RTF prefix built so
        /// far.
        /// </summary>
        private delegate void PopulateAlertsTextboxDelegate(string addLine);

        /// <summary>
        /// Runs UpdateUI's end-of-load changes to the page's controls on the page's thread.
        /// </summary>
        private delegate void UpdatePageControlsDelegate();

        /// <summary>
        /// Populating the alerts text box with the parameters that were rejected during download.
        /// </summary>
        private void PopulateAlertsTextbox(string addLine)
        {
            try
            {
                // The row count is the retry entries plus one row for a rejected device name.
                int NumberOfDevicesFailedDownloading = downloadRetryList.Count;
                if (deviceNameDownloadFailed)
                {
                    NumberOfDevicesFailedDownloading += 1;
                }

                if (NumberOfDevicesFailedDownloading > 0)
                {
                    // The caller's RTF prefix gets the rejection heading, and the table is
                    // inserted after it.
                    addLine += "{\\par These Parameters were rejected during download:{\\par";

                    //We will use table for displaying rejecteded items.
                    //Table has number of rows equal to number of rejected items +2. One row is for header row
                    //and one extra row is for empty row (which is first row in the table)
                    downLoadedResultsTableInRtfFormat = new RTFtable(NumberOfDevicesFailedDownloading + 1, NumberOfDevicesFailedDownloading + 2);
                    // Two columns: the parameter description and the rejection reason; the rows
                    // are the header plus one per rejection.
                    downLoadedResultsTableInRtfFormat.Columns = 2;
                    downLoadedResultsTableInRtfFormat.Rows = NumberOfDevicesFailedDownloading + 1;

                    //Set the table's row header cell
                    Cell c1 = new Cell();
                    // Row 0 holds the column headers, which also count when the column widths are
                    // measured.
                    c1.Contents = " Parameter";
                    downLoadedResultsTableInRtfFormat.SetCell(0, 0, c1);

                    Cell c2 = new Cell();
                    c2.Contents = " Reason Rejected";
                    downLoadedResultsTableInRtfFormat.SetCell(0, 1, c2);

                    int row = 1;
                    // Rows are filled in retry-list order, starting at row 1.
                    foreach (DownloadFailedRequest dlFaiedRequest in downloadRetryList)
                    {
                        // Get the menu instance name
                        string menuInstName = dlFaiedRequest.menuInstanceName;
                        // Get the class, member, and instance id for display
                        int classId = dlFaiedRequest.classID;
                        int memberId = dlFaiedRequest.memberID;
                        int instanceId = dlFaiedRequest.instanceID;

                        // Get the memberValue for the failed download.
                        DeviceClassMemberValAndAttribute elem = new DeviceClassMemberValAndAttribute();
                        // A rejection whose member cannot be found in WatbusAPI's class data gets
                        // no row, and row is not advanced for it.
                        bool success = WatbusAPI.GetMemberAttributeAndValue(classId, instanceId, memberId, ref elem);
                        if (success)
                        {
                            // Get the presentation for text representation.
                            GUIMemberValue gui = EditSettingsOnLine.GetPresentationValue(elem);

                            Cell c3 = new Cell();
                            // The cell reads "instance name (class-member-instance): member name",
                            // for example "Page: Menu 2 (4-5-2): Name".
                            c3.Contents = menuInstName + " (" + classId + "-" + memberId + "-" + instanceId + "): " + gui.memberName;

                            downLoadedResultsTableInRtfFormat.SetCell(row, 0, c3);

                            Cell c4 = new Cell();

                            c4.Contents = " " + dlFaiedRequest.reasonRejected;
                            downLoadedResultsTableInRtfFormat.SetCell(row, 1, c4);
                            row += 1;
                        }
                    }


                    #region Populating the device name Information

                    // A rejected device name takes the next free row, with the reason saved by
                    // DownloadDeviceName.
                    if (deviceNameDownloadFailed)
                    {
                        // Parameter Column
                        Cell c3 = new Cell();
                        c3.Contents = " Device Name";
                        downLoadedResultsTableInRtfFormat.SetCell(row, 0, c3);

                        // Reason Rejected Column
                        Cell c4 = new Cell();
                        c4.Contents = " " + deviceNameDownloadFailureReason;
                        downLoadedResultsTableInRtfFormat.SetCell(row, 1, c4);
                    }
                    #endregion


                    #region Calculate columns width and update RTF
                    // Both columns are measured, and the wider result, times 15, is assigned to
                    // Column.xWidth before the table is inserted.
                    int longestCellLength1 = GetLongestField(alertsTextbox, 0);
                    int longestCellLength2 = GetLongestField(alertsTextbox, 1);

                    int longestCellLength;
                    if (longestCellLength1 > longestCellLength2)
                    {
                        longestCellLength = longestCellLength1;
                    }
                    else
                    {
                        longestCellLength = longestCellLength2;
                    }

                    //Setting the width of the column in the table.
                    Column.xWidth = longestCellLength * 15;
                    // The table is inserted into alertsTextbox between the heading prefix and an
                    // RTF suffix holding the device details.
                    downLoadedResultsTableInRtfFormat.InsertTable(alertsTextbox, addLine, DisplayDeviceDetailsInTextBox("{\\par}"));
                    #endregion

                }
            }
            catch (Exception ex)
            {
                string errMessage = "Exception in PopulateDataGrid Method of LoadingFile.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errMessage);
            }
        }

        /// <summary>
        /// Counts the menu instance elements and sets the progress bar maximum accordingly
        /// </summary>
        private void InitializeProgressBar()
        {
            try
            {
                //--------------------initializing the progress bar-------------
                numberOfElements = 0;
                // Locks the bar, then the page list, and sums the element counts of every menu
                // instance; for example, two instances with 12 and 8 elements give 20.
                lock (downloadingProgressBar)
                {
                    lock (WatbusAPI.devicePageList.SyncRoot)
                    {
                        if (WatbusAPI.devicePageList.Count > 0)
                        {
                            int pageCount = WatbusAPI.devicePageList.Count;
                            for (int i = 0; i < pageCount; i++)
                            {
                                DevicePage devicePage = (DevicePage)WatbusAPI.devicePageList[i];
                                int menuCount = devicePage.menuList.Count;
                                if (menuCount > 0)
                                {
                                    for (int j = 0; j < menuCount; j++)
                                    {
                                        DeviceMenu deviceMenu = (DeviceMenu)devicePage.menuList[j];
                                        int menuInstanceCount = deviceMenu.menuInstanceList.Count;
                                        if (menuInstanceCount > 0)
                                        {
                                            for (int k = 0; k < menuInstanceCount; k++)
                                            {
                                                DeviceMenuInstance deviceMenuInstance = (DeviceMenuInstance)deviceMenu.menuInstanceList[k];
                                                numberOfElements += deviceMenuInstance.menuInstElementList.Count;
                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }
                    // The bar's maximum changes only when elements were found; with none, the
                    // earlier maximum stays.
                    if (numberOfElements > 0)
                    {
                        downloadingProgressBar.Maximum = numberOfElements;
                    }
                }
            }
            catch (Exception ex)
            {
                string errMessage = "Exception in InitializeProgressBar Method of LoadingFile.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errMessage);
            }
        }

        /// <summary>
        /// Display device related details
        /// </summary>
        /// <returns>returns the device related details</returns>
        private string DisplayDeviceDetailsInTextBox(string addLine)
        {
            try
            {
                // Failure lines come first, then labelled device details. Each piece is appended
                // to the RTF string and to the plain-text copy, so the saved text matches the box.
                if (downloadingFailed)
                {
                    addLine += "{\\par Communications has failed with the device. The download is incomplete.{\\par}{\\par}";
                    textToBeSavedInTextFile += "Communications has failed with the device. The download is incomplete." + '\n';
                }
                if (deviceUnitDownloadingFailed)
                {
                    addLine += "{\\par Downloading failed because of exception occurred while writing Display Unit. Try downloading again. If problem persists, contact product vendor.{\\par}{\\par}";
                    textToBeSavedInTextFile += "Downloading failed because of exception occurred while writing Display Unit. Try downloading again. If problem persists, contact product vendor." + '\n';
                }

                // The current local time is written as the report time.
                string strDate = "{\\cf0\\b\\f1\\fs18 Date and Time        : \\b0\\f0\\fs20}";
                textToBeSavedInTextFile += "Date and Time      :";

                strDate = strDate + DateTime.Now.ToString();
                addLine += strDate;
                textToBeSavedInTextFile += DateTime.Now.ToString() + '\n';
                addLine += "{\\par\\cf0\\b\\f1\\fs18 File\t\t   : \\b0\\f0\\fs20}";
                textToBeSavedInTextFile += "File\t\t   :";

                // Only the part after the last backslash is shown; for example, "C:\Configs\a.wcf"
                // is shown as "a.wcf".
                string[] activeFile = FileAPI.activeConfigurationFile.Split('\\');
                addLine += activeFile[activeFile.Length - 1];
                textToBeSavedInTextFile += activeFile[activeFile.Length - 1] + '\n';

                addLine += "{\\par\\cf0\\b\\f1\\fs18 Device Name\t   : \\b0\\f0\\fs20}";
                textToBeSavedInTextFile += "Device Name\t   :";

                // The device's name entry is refreshed first, then read back from WatbusAPI's
                // device info list for this port and address.
                WatbusAPI.DiscoverUpdatedDeviceName(WatbusAPI.comportSelected, WatbusAPI.targetAddress);
                string devName = WatbusAPI.GetDeviceNameFromDeviceInfoList(WatbusAPI.comportSelected, WatbusAPI.targetAddress);

                // An empty, "ERROR" or null name falls back to the device name selected earlier in
                // the wizard.
                if (devName == "" || devName == "ERROR" || devName == null)
                {
                    addLine += WatbusAPI.selectedDevice;
                    textToBeSavedInTextFile += WatbusAPI.selectedDevice + '\n';
                }
                else
                {
                    addLine += devName;
                    textToBeSavedInTextFile += devName + '\n';
                }

                addLine += "{\\par\\cf0\\b\\f1\\fs18 Model Number\t   : \\b0\\f0\\fs20}";
                textToBeSavedInTextFile += "Model Number\t   :";
                addLine += WatbusAPI.modelNumber;
                textToBeSavedInTextFile += WatbusAPI.modelNumber + '\n';

                addLine += "{\\par\\cf0\\b\\f1\\fs18 Firmware Version : \\b0\\f0\\fs20}";
                textToBeSavedInTextFile += "Firmware Version   :";

                string firmwareVersion = WatbusAPI.currentFirmwareVersion;
                // An empty, ".." or null firmware version is shown as "UNKNOWN"; any other value
                // has its null characters removed first.
                if (firmwareVersion == "" || firmwareVersion == ".." || firmwareVersion == null)
                {
                    firmwareVersion = "UNKNOWN";
                }
                else
                {
                    firmwareVersion = FileAPI.RemoveNullChar(firmwareVersion);
                }
                addLine += firmwareVersion;
                textToBeSavedInTextFile += firmwareVersion + '\n';

                addLine += "{\\par\\cf0\\b\\f1\\fs18 Serial Number\t   : \\b0\\f0\\fs20}";
                textToBeSavedInTextFile += "Serial Number\t   :";
                addLine += WatbusAPI.serialNumber;
                textToBeSavedInTextFile += WatbusAPI.serialNumber + '\n';

                int deviceId;
                // The address shown is the device id derived from the target address.
                deviceId = WatbusAPI.GetDeviceIdFromAddress(WatbusAPI.targetAddress);

                addLine += "{\\par\\cf0\\b\\f1\\fs18 Address\t   : \\b0\\f0\\fs20}";
                textToBeSavedInTextFile += "Address\t           :";
                addLine += deviceId.ToString();
                textToBeSavedInTextFile += deviceId.ToString() + '\n';
                


            }
            catch (Exception ex)
            {
                string errMessage = "Exception in  DisplayDeviceDetailsInTextBox Method of LoadingFile.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errMessage);
                // On an exception the caller receives "", so the RTF it assigns is empty rather
                // than partial.
                return "";
            }
            return addLine;
        }

        /// <summary>
        /// Find the total width of all columns of a table
        /// </summary>
        /// <returns>the total width of all columns of a table</returns>
        private int GetTotalWidthOfColumns()
        {
            // Adds the measured widths of both columns; a failed measurement contributes -1.
            int width = 0;

            for (int i = 0; i < 2; i++)
            {
                width += GetLongestField(alertsTextbox, i);
            }
            return width;
        }

        /// <summary>
        /// Find the longest field width of a column of a table
        /// </summary>
        /// <param name="alertsTextbox">The rich text box used for measuring</param>
        /// <param name="columnIndex">The index of the column</param>
        /// <returns>the longest field width of a column of a table</returns>
        public int GetLongestField(RichTextBox alertsTextbox, int columnIndex)
        {
            try
            {

                int result = 0;
                System.Drawing.Graphics g;

                // Measures with the text box's own graphics and font, so the widths fit what the
                // box will display.
                g = alertsTextbox.CreateGraphics();

                //Can set margin with this
                int tempResult = Convert.ToInt32(Math.Ceiling((double)g.MeasureString("                   ", alertsTextbox.Font).Width));

                // Finds the widest cell in the column over all table rows; the loop's first
                // measurement replaces the initial measurement of a blank string.
                for (int rowIndex = 0, count = downLoadedResultsTableInRtfFormat.Rows; rowIndex <= count - 1; rowIndex++)
                {
                    string tempStr = downLoadedResultsTableInRtfFormat.GetCell(rowIndex, columnIndex).Contents.ToString();
                    tempResult = Convert.ToInt32(Math.Ceiling((double)g.MeasureString(tempStr, alertsTextbox.Font).Width));
                    if (tempResult > result)
                        result = tempResult;
                }

                // The header cell is measured once more, with a wrap width given by the RTF
                // length, and may still widen the result.
                string str = downLoadedResultsTableInRtfFormat.GetCell(0, columnIndex).Contents.ToString();
                tempResult = Convert.ToInt32(Math.Ceiling((double)g.MeasureString(str, alertsTextbox.Font, alertsTextbox.Rtf.Length).Width));
                if (tempResult > result)
                    result = tempResult;

                g.Dispose();
                // Ten units of padding are added to the widest measurement; -1 is returned on
                // failure.
                return result + 10;
            }
            catch (Exception ex)
            {
                string errMessage = "Exception in  GetLongestField Method of LoadingFile.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errMessage);
                return -1;
            }
        }

        /// <summary>
        /// 	Terminates the update UI thread if it is running.</summary>
        public void TerminateThreads()
        {
            try
            {
                // Aborting raises ThreadAbortException inside UpdateUI; StartDownLoad_Class
                // catches it and skips the read-back and the comparison.
                if (updateUIThread != null)
                {
                    updateUIThread.Abort();
                }
            }
            catch (Exception ex)
            {
                string errMessage = "Exception in  TerminateThreads Method of LoadingFile.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errMessage);
            }
        }

        #region Events
        /// <summary>
        /// 	Handles the Next button of the loading file page</summary>
        protected internal override string OnWizardNext()
        {
            // Leaving forward marks the download as over and moves to the "FinishDownload" page.
            lock (typeof(WatbusAPI))
            {
                WatbusAPI.isDownLoadingStarted = false;
            }
            return "FinishDownload";
        }

        protected internal override string OnWizardFinish()
        {
            lock (typeof(WatbusAPI))
            {
                WatbusAPI.isDownLoadingStarted = false;
            }
            return "FinishDownload";
        }

        protected internal override string OnWizardBack()
        {
            // Going back sets abortDownload first, so StartDownLoad_Single stops at its next check
            // and UpdateUI discards the rejections.
            abortDownload = true;
            lock (typeof(WatbusAPI))
            {
                WatbusAPI.isDownLoadingStarted = false;
            }

            // Pending requests and responses are removed from WatbusAPI's shared queues under
            // their own locks, so nothing from this download goes out after leaving.
            lock (WatbusAPI.watbusRequestQueue.SyncRoot) {
                WatbusAPI.watbusRequestQueue.Clear();
            }

            lock (WatbusAPI.watbusResponseQueue.SyncRoot) {
                WatbusAPI.watbusResponseQueue.Clear();
            }

            lock (WatbusAPI.failedWriteSingleRequestList.SyncRoot)
            {
                WatbusAPI.failedWriteSingleRequestList.Clear();
            }

            // The worker thread is aborted last, after the queues are empty, and the wizard
            // returns to "FoundDevices".
            TerminateThreads();
            return "FoundDevices";
        }

        private void ClearControls()
        {

            // The wait message is shown, and print and save stay disabled until UpdateUI or
            // OnSetActive re-enables them.
            alertsTextbox.Rtf = "";
            textToBeSavedInTextFile = "";
            downLoadedResultsTableInRtfFormat = null;
            alertsTextbox.Text = "Loading file.  Please wait...";
            printAlertsButton.Enabled = false;
            saveAlertsButton.Enabled = false;
        }
        #endregion

        #region Alerts Text Box Related Stuff

        private void saveAlertsButton_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The dialog offers a time-stamped .txt name; a .rtf extension saves the box's
                // RTF, and a .txt extension saves the plain-text copy plus the table.
                DialogResult result = CreateSaveFileDialog();
                if (result == DialogResult.OK)
                {
                    FileInfo fileInfo = new FileInfo(saveFileDialog.FileName);
                    StreamWriter SW = fileInfo.CreateText();
                    // An .rtf file receives the control's RTF as is.
                    if (fileInfo.Extension == ".rtf")
                    {
                        SW.WriteLine(alertsTextbox.Rtf);
                    }
                    else if (fileInfo.Extension == ".txt")
                    {
                        string writeLine = "";
                        // The plain-text copy is split on '\n', and each line is written with the
                        // platform newline.
                        for (int index = 0; index < textToBeSavedInTextFile.Length; index++)
                        {
                            if (textToBeSavedInTextFile[index] != '\n')
                            {
                                writeLine += textToBeSavedInTextFile[index].ToString();
                            }
                            else
                            {
                                SW.WriteLine(writeLine);
                                writeLine = "";
                            }
                        }
                        // The table is appended as plain text, row by row, header row included.
                        if (downLoadedResultsTableInRtfFormat != null)
                        {
                            SW.Write(SW.NewLine);

                            //Setting the width.
                            string data = "Parameter                                                            ";
                            // Each cell is padded on the right to the length of the template
                            // string, so the reason column starts at the same place on every line.
                            int dataLength = data.Length;
                            SW.WriteLine("");
                            for (int rowLoop = 0; rowLoop <= downLoadedResultsTableInRtfFormat.Rows - 1; rowLoop++)
                            {
                                for (int colLoop = 0; colLoop < 2; colLoop++)
                                {
                                    string temp = downLoadedResultsTableInRtfFormat.GetCell(rowLoop, colLoop).Contents.ToString();
                                    temp = temp.PadRight(dataLength, ' ');
                                    SW.Write(temp);
                                }
                                SW.WriteLine("");
                            }
                        }
                    }
                    SW.Close();
                }
            }
            catch (Exception ex)
            {
                string errMessage = "Exception in  SaveAlertsButton Click Event of LoadingFile.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errMessage);
            }
        }

        private void printDocument_BeginPrint(object sender, PrintEventArgs e)
        {
            // The print position and the page number are reset, so each print job starts at the
            // first character.
            checkPrint = 0;
            pageNumber = 1;
        }

        private void printDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            try
            {
                // The footer uses the printer's default paper size and margins, not the page
                // bounds in the event arguments.
                RichTextBoxPrintCtrl.ScaleToHundredths(e);
                Graphics g = e.Graphics;

                int width, height, marginTop, marginBottom;
                width = printDocument.DefaultPageSettings.PaperSize.Width;
                height = printDocument.DefaultPageSettings.PaperSize.Height;
                marginTop = printDocument.DefaultPageSettings.Margins.Top;
                marginBottom = printDocument.DefaultPageSettings.Margins.Bottom;

                string date = DateTime.Now.ToString();
                string line = "Page " + pageNumber.ToString() + date.ToString();

                Font printFont;
                printFont = new Font("Microsoft Sans Serif", 8, FontStyle.Bold);

                float MidPoint;
                // The footer is centred on the measured width of "Page N" plus the time stamp,
                // plus 50; the time stamp is drawn 50 units right of the page label.
                MidPoint = g.MeasureString(line, printFont).Width + 50;

                float calcMidPoint = (width - MidPoint) / 2;

                float yPrint;
                // The footer's top edge lies at the bottom margin line.
                yPrint = (float)((height - marginBottom));

                System.Drawing.SolidBrush textBrush = new System.Drawing.SolidBrush(alertsTextbox.ForeColor);
                g.DrawString("Page " + pageNumber.ToString(), printFont, textBrush, calcMidPoint, yPrint, new StringFormat());
                g.DrawString(date, printFont, textBrush, (float)(calcMidPoint + 50), yPrint, new StringFormat());
                textBrush.Dispose();
                printFont.Dispose();

                // The value returned by Print is kept as the start of the next page; more pages
                // are requested while it is below the text length.
                checkPrint = alertsTextbox.Print(checkPrint, alertsTextbox.TextLength, e);

                if (checkPrint < alertsTextbox.TextLength)
                {
                    e.HasMorePages = true;
                    pageNumber += 1;
                }
                else
                {
                    e.HasMorePages = false;
                }
            }
            catch (Exception ex)
            {
                string errMessage = "Exception in  printDocument_PrintPage Event of LoadingFile.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errMessage);
            }
        }

        private void printAlertsButton_Click(object sender, System.EventArgs e)
        {
            try
            {
                // A new PrintDocument is built for each click, with its handlers attached;
                // printing starts only if the dialog returns OK.
                printDocument = new PrintDocument();
                printDocument.BeginPrint += new System.Drawing.Printing.PrintEventHandler(printDocument_BeginPrint);
                printDocument.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(printDocument_PrintPage);
                printDialog = new PrintDialog();
                printDialog.Document = printDocument;

                DialogResult result;
                result = printDialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    printDocument.Print();
                }
            }
            catch (Exception ex)
            {
                string errMessage = "Exception in PrintAlertsButton Click Event of LoadingFile.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errMessage);
            }
        }

        /// <summary>
        /// 	Builds the save file dialog's default settings and invokes it.</summary>
        /// 	<returns>
        /// 	Save file dialog's result. (OK, Cancel)</returns>
        private DialogResult CreateSaveFileDialog()
        {
            try
            {
                // Builds a default name in the form year-MM-dd HH.mm.ss Download Alerts.txt,
                // padding each part to two digits; for example, a month of 3 becomes "03".
                string month, date, year, hours, minutes, seconds;
                month = DateTime.Now.Month.ToString();
                if (month.Length == 1)
                {
                    month = "0" + month;
                }
                date = DateTime.Now.Day.ToString();
                if (date.Length == 1)
                {
                    date = "0" + date;
                }
                year = DateTime.Now.Year.ToString();
                hours = DateTime.Now.Hour.ToString();
                if (hours.Length == 1)
                {
                    hours = "0" + hours;
                }
                minutes = DateTime.Now.Minute.ToString();
                if (minutes.Length == 1)
                {
                    minutes = "0" + minutes;
                }
                seconds = DateTime.Now.Second.ToString();
                if (seconds.Length == 1)
                {
                    seconds = "0" + seconds;
                }

                // The time in the name uses dots instead of colons, since Windows file names
                // cannot contain colons.
                string sDate = year + "-" + month + "-" + date + " " + hours + "." + minutes + "." + seconds + " Download Alerts.txt";
                saveFileDialog = new SaveFileDialog();
                saveFileDialog.Title = "Save As";
                saveFileDialog.Filter = "EZ-ZONE Configuration Files(*.txt)|*.txt";
                saveFileDialog.InitialDirectory = FileAPI.userSavedConfigFiles;
                saveFileDialog.FilterIndex = 1;
                saveFileDialog.DefaultExt = "txt";
                saveFileDialog.InitialDirectory = FileAPI.userSavedConfigFiles;
                saveFileDialog.FileName = sDate;
                saveFileDialog.AddExtension = true;
                saveFileDialog.ValidateNames = true;
            }
            catch (Exception ex)
            {
                string errMessage = "Exception in  CreateSaveFileDialog Method of LoadingFile.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errMessage);
            }
            // The dialog is shown on every call; it has no owner.
            return saveFileDialog.ShowDialog();
        }


        /// <summary>
        /// 	Downloads the device name if needed.</summary>
        /// 	<param name="deviceName">	The name of the device.</param>
        /// 	<returns>
        /// 	True if the device rejected the name, otherwise false.</returns>
        private bool DownloadDeviceName(string deviceName)
        {
            try
            {
                // The device name's class, instance and member come from
                // FileAPI.GetClassMemberInstanceIDFromXML; if that lookup fails, nothing is sent
                // and false is returned.
                int[] btr = new int[3];
                bool status = FileAPI.GetClassMemberInstanceIDFromXML("Device Name", ref btr);

                int deviceNameClassId = 0;
                int deviceNameInstanceId = 0;
                int deviceNameMemberId = 0;
                int j = 0;

                if (status)
                {
                    deviceNameClassId = btr[0];
                    deviceNameInstanceId = btr[1];
                    deviceNameMemberId = btr[2];

                    // Old write-single failures are cleared, so a failure found after the write
                    // belongs to this request.
                    lock (WatbusAPI.failedWriteSingleRequestList.SyncRoot)
                    {
                        WatbusAPI.failedWriteSingleRequestList.Clear();
                    }

                    writeSingleRequestResponseFrame writeSingleRequestFrame = new writeSingleRequestResponseFrame();
                    writeSingleRequestFrame.classID = deviceNameClassId;
                    writeSingleRequestFrame.memberID = deviceNameMemberId;
                    writeSingleRequestFrame.instanceID = deviceNameInstanceId;
                    writeSingleRequestFrame.memberRepresentation = (int)WatbusEnumerations.DataRepresentation.RepresentationString;
                    // ASCII encoding: a length byte, the characters, then a zero terminator; for
                    // example, "Oven" becomes [4, 'O', 'v', 'e', 'n', 0].
                    writeSingleRequestFrame.memberValue = new byte[(deviceName.Length + 2)];

                    //Count of name first
                    writeSingleRequestFrame.memberValue[j] = (byte)deviceName.Length;
                    j++;
                    foreach (char c in deviceName)
                    {
                        // Each char is cast to byte, keeping only its low 8 bits.
                        byte val = (byte)c;
                        writeSingleRequestFrame.memberValue[j] = val;
                        j++;
                    }

                    writeSingleRequestFrame.memberValue[j] = Convert.ToByte('\0');

                    bool conversionRequired = false;

                    WatbusRequestAPI.WatBusWriteSingleReq(WatbusAPI.targetAddress, writeSingleRequestFrame.classID, writeSingleRequestFrame.memberID,
                                                                                   writeSingleRequestFrame.instanceID, writeSingleRequestFrame.memberRepresentation,
                                                                                   writeSingleRequestFrame.memberValue, conversionRequired);

                    lock (typeof(WatbusAPI))
                    {
                        // responseProcessed is cleared under the WatbusAPI type lock, as in
                        // StartDownLoad_Single.
                        WatbusAPI.responseProcessed = false;
                    }

                    // ShowProgress fills the step UpdateUI reserved for the name; the method then
                    // waits for the response.
                    ShowProgress();
                    WatbusAPI.WaitForResponse();

                    // Check for downloading failure because of failure caused by communication failure
                    lock (typeof(WatbusAPI))
                    {
                        // On a communication failure, the retry list is emptied and false is
                        // returned, so the name is not reported as rejected.
                        if (WatbusAPI.communicationFailureForDownloading)
                        {
                            downloadRetryList.Clear();
                            return false;
                        }
                    }

                    // Check whether the device rejected the write.
                    lock (WatbusAPI.failedWriteSingleRequestList.SyncRoot)
                    {
                        // Any failure entry means the device rejected the name; the first entry's
                        // exception text becomes the rejection reason.
                        if (WatbusAPI.failedWriteSingleRequestList.Count > 0)
                        {
                            deviceNameDownloadFailureReason = ((FailedWriteSingleRquest)WatbusAPI.failedWriteSingleRequestList[0]).exceptionType;
                            return true;
                        }
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                string errMsg = "Exception in DownloadDeviceName Method of LoadingFile.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errMsg);
            }
            // Lookup failures and exceptions also return false, which UpdateUI treats as the name
            // not being rejected.
            return false;
        }
        #endregion
    }
}
