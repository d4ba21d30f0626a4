/*
 * Runs the last page of the on-line wizard. On activation it restores the last chosen finish
 * option and detaches the device-search communication handlers. On Finish it records the choice,
 * asks for a file name, fills configFileInfo with counts and details read from the connected
 * device, and hands the file name and that structure to a progress dialog that does the saving.
 * The strings returned by OnWizardFinish and OnWizardBack name the next page, or "Quit", for the
 * wizard. Going Back reattaches the handlers removed on activation, so the two must stay paired.
 */
using System;
using System.Windows.Forms;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WizardLibrary;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;
using System.Threading;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary;
using System.IO;
using System.Globalization;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR
{
    public partial class FinishOnLine : ExteriorWizardPage
    {
        public FinishOnLine()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs each time the page is shown. The labels get accelerator ampersands here, and
        /// FinishOnLine_Leave takes them away again.
        /// </summary>
        protected internal override bool OnSetActive()
        {
            saveStartRadioButton.Text = "Sa&ve the configuration in a file and start over.";
            saveExitRadioButton.Text = "Save the confi&guration in a file and exit.";
            donotSaveExitRadioButton.Text = "&Exit and do not save the changes in a file.";

            // Unsubscribes before the base call so the device-search failure handlers do not fire
            // while this page is shown, and OnWizardBack subscribes them again. Removing a handler
            // that is not attached does nothing, so repeated activation is harmless.
            WatbusAppLibrary.WatbusAPI.commFailureEvent -= FoundDevices.commFailureEventHandler;
            WatbusAppLibrary.WatbusAPI.responseExceptionEvent -= FoundDevices.responseExceptionEventHandler;

            // If the base page refuses activation, the handlers stay detached and no option is
            // restored.
            if (!base.OnSetActive()) return false;
            // Stored codes are 0 for save and exit, 1 for save and start over, and 2 for exit
            // without saving, the same codes getFinishOption writes. Any other value leaves the
            // current selection unchanged.
            switch (Welcome.userSettings.finishWindowKeys.finishOnlineOption)
            {
                case 0:
                    saveExitRadioButton.Checked = true;
                    break;
                case 1:
                    saveStartRadioButton.Checked = true;
                    break;
                case 2:
                    donotSaveExitRadioButton.Checked = true;
                    break;
            }

            // Only Back and Finish are offered, because there is no page after this one.
            Wizard.SetWizardButtons((WizardButton.Back) | (WizardButton.Finish));

            return true;
        }

        /// <summary>
        /// Turns the checked radio button back into the 0/1/2 code read by OnSetActive. The buttons
        /// are mutually exclusive, so only one assignment takes effect.
        /// </summary>
        private void getFinishOption()
        {
            if (saveExitRadioButton.Checked == true)
            {
                Welcome.userSettings.finishWindowKeys.finishOnlineOption = 0;
            }
            if (saveStartRadioButton.Checked == true)
            {
                Welcome.userSettings.finishWindowKeys.finishOnlineOption = 1;
            }
            if (donotSaveExitRadioButton.Checked == true)
            {
                Welcome.userSettings.finishWindowKeys.finishOnlineOption = 2;
            }
        }

        /// <summary>
        /// Returns the next page name. Null keeps the wizard on this page (save dialog cancelled or
        /// target read-only). "Welcome" restarts the wizard after save and start over. "Quit" ends
        /// it. An exception is logged and shown, and also keeps the wizard on this page.
        /// </summary>
        protected internal override string OnWizardFinish()
        {
            try
            {
                getFinishOption();

                // Activates the hosting wizard form so that Form.ActiveForm, used below as the
                // owner of the save dialog, is that form.
                WizardForm wizardForm = (WizardForm)Parent; wizardForm.Activate();

                Form activeForm = Form.ActiveForm;

                if (saveExitRadioButton.Checked == true)
                {
                    // When CommunicationsFailureDialog.isExit is set, no file is offered and the
                    // wizard quits without saving.
                    if (CommunicationsFailureDialog.isExit == false)
                    {
                        DialogResult result = CreateCustomSaveFileDialog(activeForm);
                        if (result == DialogResult.OK)
                        {
                            string fileName = saveFileDialog.FileName;
                            // Adds .wcf when it is missing before the path is stored and checked,
                            // so a typed name "plant" is saved as "plant.wcf".
                            ValidateExtension(ref fileName);
                            Welcome.userSettings.filePathKeys.onlineFileSavePath = fileName;
                            // A read-only target shows an error and returns null, leaving the user
                            // on this page to choose another file.
                            if (FileLibrary.FileAPI.FileIsReadOnly(fileName) == false)
                            {
                                // The progress dialog writes the file using configFileInfo, which
                                // CreateCustomSaveFileDialog refilled just before the dialog
                                // opened. ShowDialog blocks until it closes.
                                progressBar = new OnlineConfigFileProgressBar(fileName, configFileInfo);
                                progressBar.ShowDialog();
                                progressBar.Dispose();
                                // A cancelled save still ends the wizard, and printing is skipped.
                                if (OnlineConfigFileProgressBar.OnlineCancelSave == true)
                                {
                                    return "Quit";
                                }
                                if (OnlinePrintConfigBox.Checked == true)
                                {
                                    // Prints from the file just written, so it runs only after the
                                    // progress dialog has closed.
                                    PrintConfiguration.StartPrintJob(fileName);
                                }
                            }
                            else
                            {
                                MessageBox.Show("Error Notification: \r\n\r\nError in Writing to Configuration File, Access Denied", "EZ-ZONE® CONFIGURATOR",
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return null;
                            }
                        }
                        else
                        {
                            return null;
                        }
                    }
                    return "Quit";
                }
                else if (saveStartRadioButton.Checked == true)
                {
                    // If isExit is set, this branch returns nothing and control falls through to
                    // the final return of "Quit".
                    if (CommunicationsFailureDialog.isExit == false)
                    {
                        DialogResult result = CreateCustomSaveFileDialog(activeForm);
                        if (result == DialogResult.OK)
                        {
                            string fileName = saveFileDialog.FileName;
                            ValidateExtension(ref fileName);
                            Welcome.userSettings.filePathKeys.onlineFileSavePath = fileName;
                            if (FileLibrary.FileAPI.FileIsReadOnly(fileName) == false)
                            {
                                progressBar = new OnlineConfigFileProgressBar(fileName, configFileInfo);
                                progressBar.ShowDialog();
                                progressBar.Dispose();
                                if (OnlineConfigFileProgressBar.OnlineCancelSave == true)
                                {
                                    return "Quit";
                                }
                                if (OnlinePrintConfigBox.Checked == true)
                                {
                                    PrintConfiguration.StartPrintJob(fileName);
                                }
                            }
                            else
                            {
                                MessageBox.Show("Error Notification: \r\n\r\nError in Writing to Configuration File, Access Denied", "EZ-ZONE® CONFIGURATOR",
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return null;
                            }
                        }
                        else
                        {
                            return null;
                        }
                        // Sends the wizard back to its first page to start a new configuration.
                        return "Welcome";
                    }
                }
                else if (donotSaveExitRadioButton.Checked == true)
                {
                    // Never opens a dialog and never prints, because the print box is disabled
                    // while this option is chosen.
                    return "Quit";
                }
            }

            catch (Exception ex)
            {
                string errorMessage = ("Exception in  OnWizardFinish Method of FinishOnLine.cs due to: " + ex.Message);
                ErrorLog.WriteLogLine(errorMessage);
                MessageBox.Show("Error Notification: \r\n\r\nError in Writing to Configuration File: " + ex.Message, "EZ-ZONE® CONFIGURATOR",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }

            // Reached when save and start over is skipped because isExit is set.
            return "Quit";
        }
       
        /// <summary>
        /// Prepares and shows the save dialog and returns its result. On every call, before the
        /// dialog opens, it refills configFileInfo and sets configDeviceName, and the save that
        /// follows relies on both.
        /// </summary>
        private DialogResult CreateCustomSaveFileDialog(Form activeForm)
        {
            DirectoryInfo directory;
            FileSystemInfo[] fileSystemInfos;

            try
            {
                try
                {
                    // Lists the saved-configuration folder. If that folder cannot be read, the
                    // error is logged and the application startup folder is listed instead. A
                    // failure there as well goes to the outer catch.
                    directory = new DirectoryInfo(FileLibrary.FileAPI.userSavedConfigFiles);
                    fileSystemInfos = directory.GetFileSystemInfos();
                }

                catch (Exception ex)
                {
                    string errorMessage = ("Exception in CreateCustomOpenFileDialog Method of FoundDevices.cs (Could not find default folder for the save config files) due to: " + ex.Message);
                    ErrorLog.WriteLogLine(errorMessage);

                    directory = new DirectoryInfo(FileLibrary.FileAPI.appStartupPath);
                    fileSystemInfos = directory.GetFileSystemInfos();
                }

                // The dialog is built once and then reused. The filter, initial folder and
                // suggested name are set only on the first call, and later calls keep the user's
                // last choice.
                if (saveFileDialog == null)
                {
                    saveFileDialog = new SaveFileDialog();
                    saveFileDialog.Filter = "EZ-ZONE Configuration Files(*.wcf)|*.wcf";
                    // Suggests the first .wcf entry in the listing. The comparison is
                    // case-sensitive, so an extension of ".WCF" does not match.
                    foreach (FileSystemInfo fsi in fileSystemInfos)
                    {
                        if (fsi.Extension == ".wcf")
                        {
                            saveFileDialog.FileName = fsi.Name;
                            break;
                        }
                    }
                    // The initial folder is always the saved-configuration folder, even when the
                    // listing above used the startup folder.
                    saveFileDialog.InitialDirectory = FileLibrary.FileAPI.userSavedConfigFiles;
                }

                PopulateConfigFileInfoStructure();

                // Stores the device name, with null characters removed, for the configuration file
                // generator.
                FileLibrary.GenerateConfigurationFile.configDeviceName = FileLibrary.FileAPI.RemoveNullChar(EditSettingsOnLine.GetDeviceName());
            }

            catch (Exception ex)
            {
                // The error is logged and passed to the caller, and the dialog is not shown.
                string errorMessage = ("Exception in CreateCustomSaveFileDialog Method of FinishOnLine.cs due to: " + ex.Message);
                ErrorLog.WriteLogLine(errorMessage);
                throw;
            }

            StartUpWindow.DetectIfAppIsRunning();
            // The active form owns the dialog, so the dialog stays modal over the wizard.
            return saveFileDialog.ShowDialog(activeForm);
        }

        /// <summary>
        /// Stops background work in the progress dialogs. It first raises the discovery-done flag
        /// under a lock on the WatbusAPI type so that loops checking the flag can exit, then aborts
        /// any threads that still exist. Null dialogs and null threads are skipped, and any
        /// exception is logged.
        /// </summary>
        public void TerminateThreads()
        {
            try
            {
                // abort threads to avoid zombie processes
                lock (typeof(WatbusAPI))
                {
                    WatbusAPI.isDiscoveryForUIMenuElementListAndValueDone = true;
                }
                // wait ~ 100ms to allow threads to gracefully close
                Thread.Sleep(100);
                // progressBar is set only once OnWizardFinish has started a save.
                if (progressBar != null)
                {
                    if (progressBar.updateDiscoveryProgressBarThread != null)
                    {
                        progressBar.updateDiscoveryProgressBarThread.Abort();
                    }

                    if (progressBar.updateSavingProgressBarThread != null)
                    {
                        progressBar.updateSavingProgressBarThread.Abort();
                    }

                    if (progressBar.configFileSavingThread != null)
                    {
                        progressBar.configFileSavingThread.Abort();
                    }
                }

                // discoveryProgressBar is never assigned in this class, so it holds only what
                // other code puts there.
                if (discoveryProgressBar != null)
                {
                    if (discoveryProgressBar.discoveryThread != null)
                    {
                        discoveryProgressBar.discoveryThread.Abort();
                    }

                    if (discoveryProgressBar.updateProgressBarThread != null)
                    {
                        discoveryProgressBar.updateProgressBarThread.Abort();
                    }
                }
            }

            catch (Exception ex)
            {
                string errorMessage = ("Exception in  TerminateThreads Method of FinishOnLine.cs due to: " + ex.Message);
                ErrorLog.WriteLogLine(errorMessage);
            }
        }

        /// <summary>
        /// Splits on every dot and tests only the last piece. "plant.v2" becomes "plant.v2.wcf",
        /// and "plant.wcf" and "plant.WCF" are unchanged because the test ignores case. Split always
        /// returns at least one element, so the index is in range. An error is logged and leaves
        /// the name unchanged.
        /// </summary>
        private void ValidateExtension(ref string fileName)
        {
            try
            {
                string[] splitFileName = fileName.Split(new char[] { '.' });
                if((splitFileName != null) && (splitFileName[splitFileName.Length - 1] != null) && !String.Equals(splitFileName[splitFileName.Length - 1], "wcf", StringComparison.OrdinalIgnoreCase))
                {
                    fileName = fileName + ".wcf";
                }
            }

            catch (Exception ex)
            {
                string errorMessage = ("Exception in ValidateExtension Method of FinishOnLine.cs due to: " + ex.Message);
                ErrorLog.WriteLogLine(errorMessage);
            }
        }

        /// <summary>
        /// This method populates the struct of configuration file information for the saved configuration files
        /// </summary>
        private void PopulateConfigFileInfoStructure()
        {
            try
            {
                // One-element buffer reused by each lookup below. A successful
                // GetClassMemberInstanceIDFromXML call leaves the class id at index 0.
                int[] instanceId = new int[1];

                // Initialize all counts to zero
                configFileInfo.analogInput = "0";
                configFileInfo.controlLoop = "0";
                configFileInfo.digitalIO = "0";
                configFileInfo.limits = "0";
                configFileInfo.profileCount = "0";

                // Setting DateTime
                string day = DateTime.Today.Day.ToString();
                string year = DateTime.Today.Year.ToString();
                DateTimeFormatInfo mfi = new DateTimeFormatInfo();
                // new DateTimeFormatInfo() is culture-independent, so the month abbreviation is in
                // English whatever the user's locale. The day has no leading zero and the year has
                // four digits.
                string month = mfi.GetAbbreviatedMonthName(DateTime.Today.Month);
                string savingDate = (day + '-' + month + '-' + year);
                configFileInfo.dateSaved = savingDate;

                // Setting User Name
                string userName = FileLibrary.FileAPI.GetUserName();
                if (userName == string.Empty)
                    userName = "UNKNOWN";
                configFileInfo.authorName = userName;

                // Setting Firmware Version
                string fwv = "";
                // GetFirmwareVersion receives an empty buffer by reference. The string it returns
                // is stored with null characters removed.
                configFileInfo.firmwareVersion = FileLibrary.FileAPI.RemoveNullChar(FileLibrary.GenerateConfigurationFile.GetFirmwareVersion(ref fwv));

                // Each count replaces the "0" set above only when its class is found. The
                // structure is refilled on every dialog opening, so stale counts from an earlier
                // save never remain.
                if (FileLibrary.FileAPI.GetClassMemberInstanceIDFromXML("Analog Input", ref instanceId))
                {
                    configFileInfo.analogInput = WatbusAPI.GetClassInstanceCount(instanceId[0]).ToString();
                }

                if (FileLibrary.FileAPI.GetClassMemberInstanceIDFromXML("Digital IO", ref instanceId))
                {
                    configFileInfo.digitalIO = WatbusAPI.GetClassInstanceCount(instanceId[0]).ToString();
                }

                if (FileLibrary.FileAPI.GetClassMemberInstanceIDFromXML("Control Loop", ref instanceId))
                {
                    configFileInfo.controlLoop = WatbusAPI.GetClassInstanceCount(instanceId[0]).ToString();
                }

                if (FileLibrary.FileAPI.GetClassMemberInstanceIDFromXML("Limit", ref instanceId))
                {
                    configFileInfo.limits = WatbusAPI.GetClassInstanceCount(instanceId[0]).ToString();
                }

                if (FileLibrary.FileAPI.GetClassMemberInstanceIDFromXML("Profile Count", ref instanceId))
                {
                    configFileInfo.profileCount = WatbusAPI.GetClassInstanceCount(instanceId[0]).ToString();
                }

                // The connected device's model number is stored as the part number and also
                // selects the device type. A part number that is not recognised gives "UNKNOWN".
                configFileInfo.partNumber = WatbusAPI.modelNumber;

                string deviceType = "";
                if (FileLibrary.FileAPI.GetDeviceType(configFileInfo.partNumber, ref deviceType))
                {
                    configFileInfo.deviceType = deviceType;
                }
                else
                {
                    configFileInfo.deviceType = "UNKNOWN";
                }

                // Default comment for the file. The embedded line breaks are stored as part of the
                // text.
                configFileInfo.commentText = "Enter a comment here that will help you \r\nrecognize when this configuration file \r\nshould be used."; 
            }

            catch (Exception ex)
            {
                // A failure part way through leaves the fields already set, and later fields keep
                // whatever they held before.
                string errorMessage = ("Exception in PopulateConfigFileInfoStructure Method of FinishOnLine.cs due to: " + ex.Message);
                ErrorLog.WriteLogLine(errorMessage);
            }
        }

        /// <summary>
        /// Saves the current choice so it is restored when the page is shown again. It also
        /// reattaches the handlers removed in OnSetActive before returning to the edit page.
        /// </summary>
        protected internal override string OnWizardBack()
        {
            getFinishOption();
            WatbusAppLibrary.WatbusAPI.commFailureEvent += FoundDevices.commFailureEventHandler;
            WatbusAppLibrary.WatbusAPI.responseExceptionEvent += FoundDevices.responseExceptionEventHandler;
            return "EditSettingsOnLine";
        }

        /// <summary>
        /// Removes the accelerator ampersands added in OnSetActive when focus leaves the page.
        /// </summary>
        private void FinishOnLine_Leave(object sender, EventArgs e)
        {
            saveStartRadioButton.Text = "Save the configuration in a file and start over.";
            saveExitRadioButton.Text = "Save the configuration in a file and exit.";
            donotSaveExitRadioButton.Text = "Exit and do not save the changes in a file.";
        }

        /// <summary>
        /// Printing applies only to saved files, so the box is cleared and disabled while
        /// exit-without-saving is checked. It is enabled again for the other options, but an
        /// earlier tick is not restored.
        /// </summary>
        private void donotSaveExitRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (donotSaveExitRadioButton.Checked)
            {
                OnlinePrintConfigBox.Checked = false;
                OnlinePrintConfigBox.Enabled = false;
            }
            else
            {
                OnlinePrintConfigBox.Enabled = true;
            }
        }

    }
}
