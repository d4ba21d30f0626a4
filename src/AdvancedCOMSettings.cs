/*
 * Lets the user set the first and last device address to scan and whether remote user interfaces
 * are scanned too, and stores the result in Welcome.userSettings.advancedComSettingsKeys. On load
 * the stored addresses are shown shifted down by 15, and each box's Tag keeps the last accepted
 * text. Every keystroke, and every time focus leaves a box, re-runs that box's validator. The
 * validator checks the range from FileAPI and the rule that start is not above end, and records
 * any message in that box's ErrorProvider. The Ok button re-runs both validators and treats empty
 * ErrorProvider text as a pass; only then does it save the entered numbers plus
 * FileAPI.GetMaxMasterAddress. Every handler catches exceptions and writes them to ErrorLog
 * instead of letting them escape.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary ;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR
{
	/// <summary>
	/// Summary description for AdvancedCOMSettings.
	/// </summary>
	public class AdvancedCOMSettings : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button helpButton;
        private System.Windows.Forms.Button okButton;
        public static int startScanAddress, endScanAddress, screenUpdateRate, maxInfoFrames,
                          minRUIMasterAddress, maxRUIMasterAddress, maxMasterID, nodeAddress,
                          baudRate, minScanAddress, maxScanAddress, maxMasterAddress, minMasterAddress;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox startScanAddTextBox;
        private System.Windows.Forms.TextBox endScanAddTextBox;
        protected System.Windows.Forms.GroupBox separator;
        /// <summary>
        /// The text held by these two providers is more than a hint beside the boxes:
        /// okButton_Click reads it back as the result of validation, and an empty string means the
        /// box was accepted.
        /// </summary>
        private System.Windows.Forms.ErrorProvider startScanAddressErrorProvider;
        private System.Windows.Forms.ErrorProvider endScanAddressErrorProvider;
        private System.Windows.Forms.ErrorProvider maxMastersErrorProvider;
        private System.Windows.Forms.ErrorProvider numberOfRetrysErrorProvider;
        private System.Windows.Forms.ErrorProvider maxInfoFramesErrorProvider;
        private System.Windows.Forms.CheckBox ruiCheckBox;
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Only builds the controls; the values are filled in later by the Load handler.
		/// </summary>
		public AdvancedCOMSettings()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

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
            this.cancelButton = new System.Windows.Forms.Button();
            this.helpButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.separator = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.startScanAddTextBox = new System.Windows.Forms.TextBox();
            this.endScanAddTextBox = new System.Windows.Forms.TextBox();
            this.startScanAddressErrorProvider = new System.Windows.Forms.ErrorProvider();
            this.endScanAddressErrorProvider = new System.Windows.Forms.ErrorProvider();
            this.maxMastersErrorProvider = new System.Windows.Forms.ErrorProvider();
            this.numberOfRetrysErrorProvider = new System.Windows.Forms.ErrorProvider();
            this.maxInfoFramesErrorProvider = new System.Windows.Forms.ErrorProvider();
            this.ruiCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(16, 144);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.TabIndex = 5;
            this.cancelButton.Text = "&Cancel";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // helpButton
            // 
            this.helpButton.Location = new System.Drawing.Point(96, 144);
            this.helpButton.Name = "helpButton";
            this.helpButton.TabIndex = 6;
            this.helpButton.Text = "&Help";
            this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
            // 
            // okButton
            // 
            this.okButton.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.okButton.Location = new System.Drawing.Point(240, 144);
            this.okButton.Name = "okButton";
            this.okButton.TabIndex = 4;
            this.okButton.Text = "&Ok";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // separator
            // 
            this.separator.Location = new System.Drawing.Point(16, 128);
            this.separator.Name = "separator";
            this.separator.Size = new System.Drawing.Size(296, 8);
            this.separator.TabIndex = 8;
            this.separator.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(48, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(132, 19);
            this.label1.TabIndex = 9;
            this.label1.Text = "Start Scan Address";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(56, 64);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(126, 19);
            this.label2.TabIndex = 10;
            this.label2.Text = "End Scan Address";
            // 
            // startScanAddTextBox
            // 
            this.startScanAddTextBox.Location = new System.Drawing.Point(200, 24);
            this.startScanAddTextBox.Name = "startScanAddTextBox";
            this.startScanAddTextBox.Size = new System.Drawing.Size(64, 20);
            this.startScanAddTextBox.TabIndex = 0;
            this.startScanAddTextBox.Text = "";
            this.startScanAddTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.startScanAddTextBox_KeyDown);
            this.startScanAddTextBox.Validated += new System.EventHandler(this.startScanAddTextBox_Validated);
            this.startScanAddTextBox.TextChanged += new System.EventHandler(this.startScanAddTextBox_TextChanged);
            // 
            // endScanAddTextBox
            // 
            this.endScanAddTextBox.Location = new System.Drawing.Point(200, 64);
            this.endScanAddTextBox.Name = "endScanAddTextBox";
            this.endScanAddTextBox.Size = new System.Drawing.Size(64, 20);
            this.endScanAddTextBox.TabIndex = 1;
            this.endScanAddTextBox.Text = "";
            this.endScanAddTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.endScanAddTextBox_KeyDown);
            this.endScanAddTextBox.Validated += new System.EventHandler(this.endScanAddTextBox_Validated);
            this.endScanAddTextBox.TextChanged += new System.EventHandler(this.endScanAddTextBox_TextChanged);
            // 
            // startScanAddressErrorProvider
            // 
            this.startScanAddressErrorProvider.ContainerControl = this;
            // 
            // endScanAddressErrorProvider
            // 
            this.endScanAddressErrorProvider.ContainerControl = this;
            // 
            // maxMastersErrorProvider
            // 
            this.maxMastersErrorProvider.ContainerControl = this;
            // 
            // numberOfRetrysErrorProvider
            // 
            this.numberOfRetrysErrorProvider.ContainerControl = this;
            // 
            // maxInfoFramesErrorProvider
            // 
            this.maxInfoFramesErrorProvider.ContainerControl = this;
            // 
            // ruiCheckBox
            // 
            this.ruiCheckBox.Checked = true;
            this.ruiCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ruiCheckBox.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ruiCheckBox.Location = new System.Drawing.Point(16, 104);
            this.ruiCheckBox.Name = "ruiCheckBox";
            this.ruiCheckBox.Size = new System.Drawing.Size(272, 24);
            this.ruiCheckBox.TabIndex = 3;
            this.ruiCheckBox.Text = "Also scan for Remote User Interfaces";
            // 
            // AdvancedCOMSettings
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(330, 175);
            this.ControlBox = false;
            this.Controls.Add(this.ruiCheckBox);
            this.Controls.Add(this.endScanAddTextBox);
            this.Controls.Add(this.startScanAddTextBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.separator);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.helpButton);
            this.Controls.Add(this.cancelButton);
            this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.Name = "AdvancedCOMSettings";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Advanced Communications Settings";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.AdvancedCOMSettings_KeyDown);
            this.Load += new System.EventHandler(this.AdvancedCOMSettings_Load);
            this.ResumeLayout(false);

        }


		#endregion

		/// <summary>
		/// Closes without writing anything, so the stored settings, including the checkbox choice,
		/// keep the values they had when the dialog opened.
		/// </summary>
		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void okButton_Click(object sender, System.EventArgs e)
		{
			try
			{

                // Offset added to each typed address before it is stored.
                int  localPreValue = FileAPI.GetMaxMasterAddress();
                // The checkbox choice is saved before any validation, so it is kept even when the
                // address check below fails and the dialog stays open.
                Welcome.userSettings.advancedComSettingsKeys.scanRemoteUserInterfaces = ruiCheckBox.Checked;
                // Both boxes are checked again here because each validator updates only its own
                // provider. Editing the end box, for example, never clears an ordering error the
                // start box raised earlier.
                ValidateStartScanAddTextBox();
                ValidateEndScanAddTextBox();
                

                if (startScanAddressErrorProvider.GetError(startScanAddTextBox) == "" && endScanAddressErrorProvider.GetError(endScanAddTextBox) == "")
                {
                    // Writes only when either computed address differs from the stored one. For
                    // example, if the offset were 15, typing 1 and 20 would store 16 and 35.
                    if (Welcome.userSettings.advancedComSettingsKeys.startScanAddress != Convert.ToInt32(startScanAddTextBox.Text) + localPreValue || Welcome.userSettings.advancedComSettingsKeys.endScanAddress != Convert.ToInt32(endScanAddTextBox.Text) + localPreValue)
                    {
                        
                        Welcome.userSettings.advancedComSettingsKeys.startScanAddress = Convert.ToInt32(startScanAddTextBox.Text) + localPreValue;
                        Welcome.userSettings.advancedComSettingsKeys.endScanAddress = Convert.ToInt32(endScanAddTextBox.Text) + localPreValue;
                    }
                }
                // The message lists the start error first, then the end error. The dialog closes
                // only when both are empty, so invalid input keeps it open for correction.
                string messageBoxError1 = endScanAddressErrorProvider.GetError(endScanAddTextBox);
                string messageBoxError2 = startScanAddressErrorProvider.GetError(startScanAddTextBox);
                if (messageBoxError1 != "" || messageBoxError2 != "")
                {
                    MessageBox.Show("Error Notification: \r\n\r\n" + messageBoxError2 + "\r\n" + messageBoxError1, "EZ-ZONE® CONFIGURATOR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    this.Close();
                }
				
			}
			catch(Exception ee)
			{
				// A failed conversion or FileAPI call ends up here and is only logged, so the
				// dialog stays open with no message to the user.
				string messg = "Exception in Ok Button Click Event of AdvancedCOMSettings.cs due to: "+ee.Message;
				ErrorLog.WriteLogLine(messg);

			}
		}

        /// <summary>
        /// Sets or clears the start box's error. The ordering rule is checked only when both boxes
        /// hold valid numbers, so a range error always takes priority, and an empty or bad end box
        /// never produces an ordering message here. On success the text is copied to Tag as the
        /// last accepted value, which Escape and an emptied box fall back to.
        /// </summary>
        private void ValidateStartScanAddTextBox()
        {
            int maxLimit = FileAPI.GetMaxSlaveAddress();
            int minLimit = FileAPI.GetMinSlaveAddress();

            if (IsStartScanAddressValid() == false)
            {
                startScanAddressErrorProvider.SetError(startScanAddTextBox, "Start Scan Address must be a whole number and must fall in " + minLimit + " to " + maxLimit + " range.");
            }
            else if (IsEndScanAddressValid() && IsEndScanAddGreaterThanStartScanAdd() == false)
            {
                startScanAddressErrorProvider.SetError(startScanAddTextBox, "Start Scan Address must be less then or equal to End Scan Address.");
            }
            else
            {
                startScanAddressErrorProvider.SetError(startScanAddTextBox, "");
                startScanAddTextBox.Tag = startScanAddTextBox.Text.ToString();
            }
        }

        private void startScanAddTextBox_Validated(object sender, System.EventArgs e)
        {
            try
            {
                // Leaving the box empty brings back the last accepted value instead of leaving an
                // error on a blank box. Tag is null only if nothing was ever loaded or accepted.
                if (startScanAddTextBox.Text == "" && startScanAddTextBox.Tag != null)
                {
                    startScanAddTextBox.Text = startScanAddTextBox.Tag.ToString();
                }
                ValidateStartScanAddTextBox();
            }
            catch (Exception ee)
            {
                string messg = "Exception in startScanAddTextBox_Validated method of AdvancedCOMSettings.cs due to: " + ee.Message;
                ErrorLog.WriteLogLine(messg);
            }
        }

        /// <summary>
        /// Runs on every keystroke, and also whenever code assigns Text, as in Load, Validated and
        /// the Escape handler, so the error icon follows the text as it changes.
        /// </summary>
        private void startScanAddTextBox_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                ValidateStartScanAddTextBox();
            }
            catch (Exception ee)
            {
                string messg = "Exception in startScanAddTextBox_Validated method of AdvancedCOMSettings.cs due to: " + ee.Message;
                ErrorLog.WriteLogLine(messg);
            }
        }

        /// <summary>
        /// Mirror of ValidateStartScanAddTextBox for the end box, with the same priority of range
        /// over ordering and the same Tag update on success.
        /// </summary>
        private void ValidateEndScanAddTextBox()
        {
            int maxLimit = FileAPI.GetMaxSlaveAddress();
            int minLimit = FileAPI.GetMinSlaveAddress();

            if (IsEndScanAddressValid() == false)
            {
                endScanAddressErrorProvider.SetError(endScanAddTextBox, "End Scan Address must be a whole number and must fall in " + minLimit + " to " + maxLimit + " range.");
            }
            else if (IsStartScanAddressValid() && IsEndScanAddGreaterThanStartScanAdd() == false)
            {
                endScanAddressErrorProvider.SetError(endScanAddTextBox, "End Scan Address must be greater then or equal to Start Scan Address.");
            }
            else
            {
                endScanAddressErrorProvider.SetError(endScanAddTextBox, "");
                endScanAddTextBox.Tag = endScanAddTextBox.Text.ToString();
            }
        }

        private void endScanAddTextBox_Validated(object sender, System.EventArgs e)
        {
            try
            {
                if (endScanAddTextBox.Text == "" && endScanAddTextBox.Tag != null)
                {
                    endScanAddTextBox.Text = endScanAddTextBox.Tag.ToString();
                }
                ValidateEndScanAddTextBox();
            }
            catch (Exception ee)
            {
                string messg = "Exception in endScanAddTextBox_Validated method of AdvancedCOMSettings.cs due to: " + ee.Message;
                ErrorLog.WriteLogLine(messg);
            }
        }

        private void endScanAddTextBox_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                ValidateEndScanAddTextBox();
            }
            catch (Exception ee)
            {
                string messg = "Exception in endScanAddTextBox_Validated method of AdvancedCOMSettings.cs due to: " + ee.Message;
                ErrorLog.WriteLogLine(messg);
            }
        }

        /// <summary>
        /// Text is set before Tag, so the TextChanged validation runs first. The Tag lines then
        /// make the loaded values the fallback even if they failed validation, and the errors are
        /// cleared last so the dialog opens without icons.
        /// </summary>
        private void AdvancedCOMSettings_Load(object sender, System.EventArgs e)
        {
            try
            {
                int localStartScanAddress, localEndScanAddress;
                
                // Stored values are shown shifted down by 15, so a stored 16 appears as 1.
                localStartScanAddress = Welcome.userSettings.advancedComSettingsKeys.startScanAddress - 15;
                localEndScanAddress = Welcome.userSettings.advancedComSettingsKeys.endScanAddress - 15;

                startScanAddTextBox.Text = localStartScanAddress.ToString();
                startScanAddTextBox.Tag = localStartScanAddress.ToString();
                endScanAddTextBox.Text = localEndScanAddress.ToString();
                endScanAddTextBox.Tag = localEndScanAddress.ToString();

                ruiCheckBox.Checked = Welcome.userSettings.advancedComSettingsKeys.scanRemoteUserInterfaces;

                startScanAddressErrorProvider.SetError(startScanAddTextBox, "");
                endScanAddressErrorProvider.SetError(endScanAddTextBox, "");
                
            }
            catch (Exception ee)
            {
                string messg = "Exception in Load Event of AdvancedCOMSettings.cs due to: " + ee.Message;
                ErrorLog.WriteLogLine(messg);
            }
        }

        /// <summary>
        /// Returns true when start is at most end, so equal addresses pass: start 5 and end 5 gives
        /// true, start 6 and end 5 gives false. A conversion failure is logged and counts as false.
        /// </summary>
        private bool IsEndScanAddGreaterThanStartScanAdd()
        {
            try
            {
                if (Convert.ToInt32(startScanAddTextBox.Text) > Convert.ToInt32(endScanAddTextBox.Text))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ee)
            {
                string messg = "Exception in IsEndScanAddGreaterThanStartScanAdd Method of AdvancedCOMSettings.cs due to: " + ee.Message;
                ErrorLog.WriteLogLine(messg);
                return false;
            }
        }

        /// <summary>
        /// Here maxLimit holds FileAPI.GetMinSlaveAddress and minLimit holds GetMaxSlaveAddress, so
        /// the test accepts that range with both ends included. Empty text returns false before any
        /// conversion is tried.
        /// </summary>
        private bool IsStartScanAddressValid()
        {
            if (startScanAddTextBox.Text == "")
            {
                return false;
            }
            else
            {
                int maxLimit = FileAPI.GetMinSlaveAddress();
                int minLimit = FileAPI.GetMaxSlaveAddress();
                try
                {

                    // Convert.ToInt32 throws on text with decimals or letters, or beyond the int
                    // range. The catch turns all of these into false, which is how the
                    // whole-number rule is enforced.
                    int localStartScanAddress = Convert.ToInt32(startScanAddTextBox.Text);

                    if (localStartScanAddress < maxLimit || localStartScanAddress > minLimit)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                catch (Exception ee)
                {
                    string messg = "Exception in IsStartScanAddressValid Method of AdvancedCOMSettings.cs due to: " + ee.Message;
                    ErrorLog.WriteLogLine(messg);
                    return false;
                }
            }
        }

        /// <summary>
        /// Same inclusive range test as IsStartScanAddressValid, applied to the end box. Empty text
        /// and unparsable text both return false, the latter after logging.
        /// </summary>
        private bool IsEndScanAddressValid()
        {
            try
            {
                if (endScanAddTextBox.Text == "")
                {
                    return false;
                }
                else
                {
                    int maxLimit = FileAPI.GetMinSlaveAddress();
                    int minLimit = FileAPI.GetMaxSlaveAddress();
                    int localEndScanAddress = Convert.ToInt32(endScanAddTextBox.Text);

                    if (localEndScanAddress < maxLimit || localEndScanAddress > minLimit)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            catch (Exception ee)
            {
                string messg = "Exception in IsEndScanAddressValid Method of AdvancedCOMSettings.cs due to: " + ee.Message;
                ErrorLog.WriteLogLine(messg);
                return false;
            }
        }

        private void helpButton_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The check looks for ezc_help.chm in a Help files folder under
                // FileAPI.pathOfParentDirOfExeDir. Only if it is found is
                // FileAPI.applicationHelpFile opened at this dialog's topic page.
                string helpFilesDirectory = FileAPI.pathOfParentDirOfExeDir + "\\Help files";

                if (FileAPI.FileExist(helpFilesDirectory,"ezc_help.chm"))
                {
                    Help.ShowHelp(this, FileAPI.applicationHelpFile,"Advanced_Communications_Settings_Dialog.htm");
                }
                else
                {
                    MessageBox.Show("Error Notification: \r\n\r\nApplication Help Couldnot be Loaded: " + FileAPI.applicationHelpFile + " couldnot be found", "EZ-ZONE® CONFIGURATOR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            catch (Exception ee)
            {
                string messg = "Exception in helpBtton_Click Event of AdvancedCOMSettings.cs due to: " + ee.Message;
                ErrorLog.WriteLogLine(messg);
            }

        }

        /// <summary>
        /// KeyPreview is set on the form, so F1 reaches this handler even while a text box has
        /// focus, and opens the same help as the Help button.
        /// </summary>
        private void AdvancedCOMSettings_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                Keys keyValues = e.KeyCode;
                switch (keyValues)
                {

                    case Keys.F1:
                        helpButton_Click(this, new EventArgs());
                        break;
                }
            }
            catch (Exception ee)
            {
                string messg = "Exception in AdvancedCOMSettings_KeyDown Event of AdvancedCOMSettings.cs due to: " + ee.Message;
                ErrorLog.WriteLogLine(messg);
            }
        }

        /// <summary>
        /// Enter moves focus on by sending Tab, which fires Validated for this box. Escape puts
        /// back the Tag text, the last accepted value, which in turn fires TextChanged and
        /// re-validates.
        /// </summary>
        private void startScanAddTextBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                switch (e.KeyCode)
                {
                    case Keys.Return:
                        SendKeys.Send("{Tab}");
                        break;
                    case Keys.Escape:
                        string textBoxText = (string)((TextBox)sender).Tag;
                        if (textBoxText != null)
                        {
                            ((TextBox)sender).Text = textBoxText;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ee)
            {
                string messg = "Exception in startScanAddTextBox_KeyDown Event of AdvancedCOMSettings.cs due to: " + ee.Message;
                ErrorLog.WriteLogLine(messg);
            }
        }

        /// <summary>
        /// Same key handling as the start box: Enter tabs on, and Escape restores the last accepted
        /// end address.
        /// </summary>
        private void endScanAddTextBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                switch (e.KeyCode)
                {
                    case Keys.Return:
                        SendKeys.Send("{Tab}");
                        break;
                    case Keys.Escape:
                        string textBoxText = (string)((TextBox)sender).Tag;
                        if (textBoxText != null)
                        {
                            ((TextBox)sender).Text = textBoxText;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ee)
            {
                string messg = "Exception in endScanAddTextBox_KeyDown Event of AdvancedCOMSettings.cs due to: " + ee.Message;
                ErrorLog.WriteLogLine(messg);
            }
        }
	}
}
