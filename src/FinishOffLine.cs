/*
 * Runs the last page of the offline setup wizard, where the chosen finish option decides whether
 * the configuration is written to a .wcf file before the wizard quits or returns to its start. The
 * chosen option lives in Welcome.userSettings: OnSetActive reads it to restore the radio buttons,
 * and getFinishOption writes it back on Finish or Back. On Finish, CreateCustomSaveFileDialog
 * fills configFileInfo and shows the save dialog. ValidateExtension then fixes the file name. A
 * modal ConfigFileProgressBar writes the file, and printing may follow. TerminateThreads stops
 * that progress bar's threads if the application closes while it runs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.IO; 
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WizardLibrary;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR
{
    /// <summary>
    /// The finish choices in screen order, as stored in finishOfflineOption.
    /// </summary>
    public enum FinishOffLineOption
    {
        saveExitOffLine = 0,
        saveStartOffLine = 1,
        donotSaveExitOffLine = 2
    }

    public class FinishOffLine : ExteriorWizardPage
    {
         #region Fields
   
        /// <summary>
        /// Rebuilt by CreateCustomSaveFileDialog each time Finish saves, then handed to
        /// ConfigFileProgressBar, which writes the file with it.
        /// </summary>
        public FileAPI.ConfigFileInfo configFileInfo;
       
        /// <summary>
        /// Created on first use and then reused, so its filter and initial folder are set only once
        /// and later dialogs start from the previous selection.
        /// </summary>
        SaveFileDialog saveFileDialog;
        /// <summary>
        /// Holds the most recent save run so TerminateThreads can reach its threads; it stays null
        /// until a save starts.
        /// </summary>
        ConfigFileProgressBar progressBar;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton donotSaveExitRadioButton;
        private System.Windows.Forms.RadioButton saveStartRadioButton;
        private System.Windows.Forms.RadioButton saveExitRadioButton;
        private System.Windows.Forms.CheckBox OfflinePrintConfigBox;
        private System.ComponentModel.IContainer components;

        #endregion

        #region Constructor

        public FinishOffLine()
        {           
            InitializeComponent();
           
        }

        #endregion
    
     #region Dispose
    
    protected override void Dispose(bool disposing)
        {
             if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }
    #endregion
         #region Component Designer generated code
        /// <summary>
        /// Besides layout, this makes "save and exit" the default choice. It wires
        /// donotSaveExitRadioButton to disable printing and hooks Leave to reset the option texts.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FinishOffLine));
        this.label1 = new System.Windows.Forms.Label();
        this.donotSaveExitRadioButton = new System.Windows.Forms.RadioButton();
        this.saveStartRadioButton = new System.Windows.Forms.RadioButton();
        this.saveExitRadioButton = new System.Windows.Forms.RadioButton();
        this.OfflinePrintConfigBox = new System.Windows.Forms.CheckBox();
        ((System.ComponentModel.ISupportInitialize)(this.m_watermarkPicture)).BeginInit();
        this.SuspendLayout();
        // 
        // titleLabel
        // 
        this.titleLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold);
        this.titleLabel.Size = new System.Drawing.Size(292, 24);
        this.titleLabel.Text = "Finish Configuring a Device Off-Line";
        // 
        // m_watermarkPicture
        // 
        this.m_watermarkPicture.Image = ((System.Drawing.Image)(resources.GetObject("m_watermarkPicture.Image")));
        this.m_watermarkPicture.Size = new System.Drawing.Size(164, 313);
        // 
        // label1
        // 
        this.label1.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.label1.Location = new System.Drawing.Point(170, 37);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(323, 124);
        this.label1.TabIndex = 8;
        this.label1.Text = "If you save these settings in a file on this computer, you can load the file in t" +
            "o a device or edit the file again later.              \r\n               \r\nChoose one" +
            " of the following options:";
        // 
        // donotSaveExitRadioButton
        // 
        this.donotSaveExitRadioButton.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.donotSaveExitRadioButton.Location = new System.Drawing.Point(183, 251);
        this.donotSaveExitRadioButton.Name = "donotSaveExitRadioButton";
        this.donotSaveExitRadioButton.Size = new System.Drawing.Size(336, 25);
        this.donotSaveExitRadioButton.TabIndex = 15;
        this.donotSaveExitRadioButton.Text = "Exit without Saving Changes";
        this.donotSaveExitRadioButton.CheckedChanged += new System.EventHandler(this.donotSaveExitRadioButton_CheckedChanged);
        // 
        // saveStartRadioButton
        // 
        this.saveStartRadioButton.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.saveStartRadioButton.Location = new System.Drawing.Point(183, 220);
        this.saveStartRadioButton.Name = "saveStartRadioButton";
        this.saveStartRadioButton.Size = new System.Drawing.Size(336, 25);
        this.saveStartRadioButton.TabIndex = 14;
        this.saveStartRadioButton.Text = "Save this Configuration and Start Over";
        // 
        // saveExitRadioButton
        // 
        this.saveExitRadioButton.Checked = true;
        this.saveExitRadioButton.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.saveExitRadioButton.Location = new System.Drawing.Point(183, 190);
        this.saveExitRadioButton.Name = "saveExitRadioButton";
        this.saveExitRadioButton.Size = new System.Drawing.Size(336, 25);
        this.saveExitRadioButton.TabIndex = 13;
        this.saveExitRadioButton.TabStop = true;
        this.saveExitRadioButton.Text = "S&ave this Confi&guration and Exit";
        // 
        // OfflinePrintConfigBox
        // 
        this.OfflinePrintConfigBox.AutoSize = true;
        this.OfflinePrintConfigBox.Font = new System.Drawing.Font("Arial", 10F);
        this.OfflinePrintConfigBox.Location = new System.Drawing.Point(183, 164);
        this.OfflinePrintConfigBox.Name = "OfflinePrintConfigBox";
        this.OfflinePrintConfigBox.Size = new System.Drawing.Size(145, 20);
        this.OfflinePrintConfigBox.TabIndex = 16;
        this.OfflinePrintConfigBox.Text = "Print Configuration";
        this.OfflinePrintConfigBox.UseVisualStyleBackColor = true;
        // 
        // FinishOffLine
        // 
        this.Controls.Add(this.OfflinePrintConfigBox);
        this.Controls.Add(this.donotSaveExitRadioButton);
        this.Controls.Add(this.saveStartRadioButton);
        this.Controls.Add(this.saveExitRadioButton);
        this.Controls.Add(this.label1);
        this.Name = "FinishOffLine";
        this.Leave += new System.EventHandler(this.FinishOffLine_Leave);
        this.Controls.SetChildIndex(this.titleLabel, 0);
        this.Controls.SetChildIndex(this.m_watermarkPicture, 0);
        this.Controls.SetChildIndex(this.label1, 0);
        this.Controls.SetChildIndex(this.saveExitRadioButton, 0);
        this.Controls.SetChildIndex(this.saveStartRadioButton, 0);
        this.Controls.SetChildIndex(this.donotSaveExitRadioButton, 0);
        this.Controls.SetChildIndex(this.OfflinePrintConfigBox, 0);
        ((System.ComponentModel.ISupportInitialize)(this.m_watermarkPicture)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();

        }
       #endregion

        #region OnSetActive
        /// <summary>
        /// Shows the page only if the base page agrees, then restores the last finish option and
        /// allows only Back and Finish.
        /// </summary>
        protected internal override bool OnSetActive()
        {
           
                if (!base.OnSetActive())
                {
                    return false;
                }
           
               // The stored value comes from getFinishOption. A value matching none of the cases
               // leaves the buttons as they were, which is "save and exit" the first time.
               switch (Welcome.userSettings.finishWindowKeys.finishOfflineOption)
                {
                        case (int)FinishOffLineOption.saveExitOffLine:
                        saveExitRadioButton.Checked = true;
                        break;
                        case (int)FinishOffLineOption.saveStartOffLine:
                        saveStartRadioButton.Checked = true;
                        break;
                        case (int)FinishOffLineOption.donotSaveExitOffLine:
                        donotSaveExitRadioButton.Checked = true;
                        break;
                }

               // These texts carry '&' access keys while the page is shown. FinishOffLine_Leave
               // sets the same texts without them.
               saveStartRadioButton.Text = "Sa&ve this configuration file and start over.";
               saveExitRadioButton.Text = "Save this confi&guration file and exit.";  
               donotSaveExitRadioButton.Text = "&Exit without saving changes.";
 
                Wizard.SetWizardButtons(WizardButton.Back | WizardButton.Finish);
                return true;
        }

        #endregion

        /// <summary>
        /// The three buttons share one container, so at most one is checked and only one assignment
        /// runs. If none is checked, the stored option is left unchanged.
        /// </summary>
        private void getFinishOption()
        {
            if (saveExitRadioButton.Checked)
            {
               Welcome.userSettings.finishWindowKeys.finishOfflineOption = (int)FinishOffLineOption.saveExitOffLine;
            }
            
            if (saveStartRadioButton.Checked)
            {
                 Welcome.userSettings.finishWindowKeys.finishOfflineOption = (int)FinishOffLineOption.saveStartOffLine;
            }
           
            if (donotSaveExitRadioButton.Checked)
            {
                Welcome.userSettings.finishWindowKeys.finishOfflineOption = (int)FinishOffLineOption.donotSaveExitOffLine;
                
            }
        }

        #region OnWizardFinish

        /// <summary>
        /// Returns a string that names where the wizard goes next: "Quit", "Welcome", or null when
        /// the user cancels the dialog or the file is read-only. Any exception is logged and shown
        /// to the user, and the method returns null.
        /// </summary>
        protected internal override string OnWizardFinish()
        {
            try
            {
                // The option is stored before any dialog opens, so it is remembered even if saving
                // is cancelled or fails.
                getFinishOption();
            
                // For radioButtonSaveExit
                if (saveExitRadioButton.Checked)
                {       
                    DialogResult result = CreateCustomSaveFileDialog();
                    if (result == DialogResult.OK)
                    {
                        string filePathString = saveFileDialog.FileName;
                        // Makes sure the name ends in .wcf before it is stored or checked for
                        // read-only.
                        ValidateExtension(ref filePathString);

                        // The path is remembered before the read-only check, so a rejected path is
                        // still kept.
                        Welcome.userSettings.filePathKeys.offlineFileSavePath = filePathString;
                        if (!FileAPI.FileIsReadOnly(filePathString))
                        {
                            // The shared save counter is reset so the new progress bar starts from
                            // zero.
                            GenerateConfigurationFile.progressCounterForOffLineSaving = 0;
                            progressBar = new ConfigFileProgressBar(filePathString, configFileInfo);
                            // ShowDialog blocks until the progress window closes, so the checks
                            // below see the finished or cancelled save.
                            progressBar.ShowDialog();
                            progressBar.Dispose();
                            // The cancel flag is static on ConfigFileProgressBar. When it is set,
                            // the wizard quits and skips printing.
                            if (ConfigFileProgressBar.OfflineCancelSave == true)
                            {
                                return "Quit";
                            }
                            // Printing reads the file just written at filePathString, so it runs
                            // only after a save that was not cancelled.
                            if (OfflinePrintConfigBox.Checked == true)
                                PrintConfiguration.StartPrintJob(filePathString);
                        }
                        else
                        {
                            MessageBox.Show("Error Notification: " +
                                        "\r\n\r\n"+
                                        "Error in Writing to Configuration File, Access Denied",
                                        "EZ-ZONE® CONFIGURATOR",
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return null;
                        }
                    }
                    else
                    {
                        return null;
                    }
                    //Quit the application
                    return "Quit";
                }

                else if (saveStartRadioButton.Checked)
                {
                    // Follows the same save steps as the branch above. The only difference is that
                    // success returns "Welcome" instead of "Quit".
                    DialogResult result = CreateCustomSaveFileDialog();
                    if (result == DialogResult.OK)
                    {
                        string filePathString = saveFileDialog.FileName;
                        ValidateExtension(ref filePathString);

                        Welcome.userSettings.filePathKeys.offlineFileSavePath = filePathString;
                        if (!FileAPI.FileIsReadOnly(filePathString))
                        {
                            GenerateConfigurationFile.progressCounterForOffLineSaving = 0;
                            progressBar = new ConfigFileProgressBar(filePathString, configFileInfo);
                            progressBar.ShowDialog();       
                            progressBar.Dispose();
                            if (ConfigFileProgressBar.OfflineCancelSave == true)
                            {
                                return "Quit";
                            }
                            if (OfflinePrintConfigBox.Checked == true)
                            PrintConfiguration.StartPrintJob(filePathString);           
                        }
                        else
                        {
                            MessageBox.Show("Error Notification: " +
                                        "\r\n\r\n"+
                                        "Error in Writing to Configuration File, Access Denied",
                                        "EZ-ZONE® CONFIGURATOR",
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return null;
                        }
                    }
                    else
                    {
                        return null;
                    }
                    return "Welcome";
                }
                else if (donotSaveExitRadioButton.Checked)
                {
                    return "Quit";
                }
            }
            catch (Exception ex)
            {
                string error = "Exception in  OnWizardFinish Method of FinishOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(error);
                MessageBox.Show("Error Notification: " +
                            "\r\n\r\n" +
                            "Error in Writing to Configuration File: " + ex.Message,
                            "EZ-ZONE® CONFIGURATOR",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
            return "Quit";
        }

        #endregion OnWizardFinish

        #region TerminateThreads
      
        /// <summary>
        /// This function terminates the threads responsible for updating the progress of the wizard
        /// </summary>
        /// Note: This code block is used when you close the application in the middle of the progress bar running.
        public void TerminateThreads()
        {
            // progressBar is null if no save has run, in which case nothing is stopped. Either
            // thread field may also be null and is skipped.
            try
            {
                if (progressBar != null)
                {
                    if (progressBar.configFileSavingThread != null)
                    {
                        progressBar.configFileSavingThread.Abort();
                    }

                    if (progressBar.updateProgressBarThread != null)
                    {
                        progressBar.updateProgressBarThread.Abort();
                    }
                }
            }
            catch (Exception ex)
            {
                string error = "Exception in  TerminateThreads Method of FinishOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(error);
            }
        }
        #endregion TerminateThreads

        #region CreateCustomSaveFileDialog

        /// <summary>
        /// Prepares and shows the save dialog and also fills configFileInfo with file details.
        /// Exceptions while preparing are logged and passed to the caller, and the dialog is not shown.
        /// </summary>
        private DialogResult CreateCustomSaveFileDialog()
        {
            try      
            {
                DirectoryInfo dirInfo;
                FileSystemInfo[] di;
                // When the user's configuration folder cannot be listed, the application startup
                // folder is listed instead.
                try
                {
                    dirInfo = new DirectoryInfo(FileAPI.userSavedConfigFiles);
                    di = dirInfo.GetFileSystemInfos();
                }
                catch (Exception ex)
                {
                    string error = "Exception in CreateCustomOpenFileDialog Method of FoundDevices.cs (Could not find default folder for the save config files) due to: " + ex.Message;
                    ErrorLog.WriteLogLine(error);
                    dirInfo = new DirectoryInfo(FileAPI.appStartupPath);
                    di = dirInfo.GetFileSystemInfos();
                }

                if (saveFileDialog == null)
                {
                    saveFileDialog = new SaveFileDialog();
                    saveFileDialog.Filter = "EZ-ZONE Configuration Files(*.wcf)|*.wcf";
                    saveFileDialog.InitialDirectory = FileAPI.userSavedConfigFiles;
                }

                // Suggests the name of the first .wcf entry the listing returns. If there is none,
                // the dialog keeps its previous file name.
                foreach (FileSystemInfo fi in di)
                {
                    if (fi.Extension == ".wcf")
                    {
                        saveFileDialog.FileName = fi.Name;
                        break;
                    }
                }
                GenerateConfigurationFile.configDeviceName = WatbusAPI.selectedDevice;
                configFileInfo = new FileAPI.ConfigFileInfo();
                // Starts from the details of the file in SelectDeviceType.fileToBeUsed, then
                // overwrites the date and possibly the author and part number.
                FileAPI.GetConfigFileInfo(SelectDeviceType.fileToBeUsed, ref configFileInfo);
                string day = (DateTime.Today.Day.ToString());
                string year = (DateTime.Today.Year.ToString());
                // A new DateTimeFormatInfo uses invariant culture, so month abbreviations are
                // always English. For example, day 7 of the ninth month gives "7-Sep-" followed by
                // the four-digit year, with no leading zero on the day.
                DateTimeFormatInfo mabbr = new DateTimeFormatInfo();
                String month = mabbr.GetAbbreviatedMonthName(DateTime.Today.Month);
                String date_str = day + "-" + month + "-" + year;
                configFileInfo.dateSaved = date_str;
                // Author and part number are replaced only when the displayed name is exactly
                // "configuration1.wcf". An empty user name is recorded as "UNKNOWN".
                if (SelectDeviceType.fileNameToBeDisplayed == "configuration1.wcf")
                {
                    string authorName = FileAPI.GetUserName();
                    if (authorName == String.Empty) { authorName = "UNKNOWN"; }
                    configFileInfo.authorName = authorName;
                    configFileInfo.partNumber = SelectDeviceType.activeModelNumber;
                }
                   
                
            }
            catch (Exception ex)
            {
                string error = "Exception in  CreateCustomSaveFileDialog Method of FinishOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(error);
                throw;
            }
            ((WizardForm)this.Parent).Activate();         
            Form hostForm = Form.ActiveForm;
            return saveFileDialog.ShowDialog(hostForm);
        }

        #endregion CreateCustomSaveFileDialog

        #region OnWizardBack

        /// <summary>
        /// Stores the current choice so OnSetActive can restore it when the user returns, then goes
        /// back to the EditSettingsOffLine page.
        /// </summary>
        protected internal override String OnWizardBack()
        {
            getFinishOption();
            return "EditSettingsOffLine";
        }

        #endregion OnWizardBack
 
        #region ValidateExtension Routines
       
         /// <summary>
        ///In this function, extension is added to the selected file
        /// </summary>
        private void ValidateExtension(ref string fileName)
        {
            try
            {
                String[] splitString;
                splitString = fileName.Split('.');
                if (splitString != null && splitString[splitString.Length - 1] != null && !String.Equals(splitString[splitString.Length - 1], "wcf", StringComparison.OrdinalIgnoreCase))
                {
                    fileName = fileName + ".wcf";
                }
            }
            catch(Exception ex)
            {
                string error = "Exception in ValidateExtension Method of FinishOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(error);
            }
        }
        #endregion ValidateExtension Routines

      #region OnWizardCancel

        /// <summary>
        /// Asks for confirmation only when EditSettingsOffLine reports modified contents. Answering
        /// No returns null instead of "Quit".
        /// </summary>
        protected internal override String OnWizardCancel()
        {
            
            if (EditSettingsOffLine.isFileContentsModified == true)
            {
                DialogResult result1 = MessageBox.Show(this, "Do you really want to exit without saving the configuration file? ",
                    "Confirmation", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question);

                if (result1 == DialogResult.No)
                {
                    return null;
                }

            }           
            
            return "Quit";
        }
        #endregion
       
        #region FinishOffLineEvents
        /// <summary>
        /// Sets the option texts without the '&amp;' access keys that OnSetActive adds.
        /// </summary>
        private void FinishOffLine_Leave(object sender, EventArgs e)
        {
            saveStartRadioButton.Text = "Save this configuration file and start over.";
            saveExitRadioButton.Text = "Save this configuration file and exit.";
            donotSaveExitRadioButton.Text = "Exit without saving changes.";          
        }

        
        #endregion FinishOffLineEvents

        #region Events
        /// <summary>
        /// Printing makes sense only when saving, so choosing not to save clears and disables the
        /// box. Picking another option re-enables the box but does not tick it again.
        /// </summary>
        private void donotSaveExitRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (donotSaveExitRadioButton.Checked == true)
            {
                OfflinePrintConfigBox.Checked = false;
                OfflinePrintConfigBox.Enabled = false;
            }
            else
                OfflinePrintConfigBox.Enabled = true;
        }
        #endregion Events
    }
}
