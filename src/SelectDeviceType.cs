/*
 * A wizard page where the user either opens a saved .wcf configuration file or starts a new one
 * from the first template whose model numbers are compatible with the typed model number.
 * OnWizardNext returns the name of the page to go to, and "NoPageChange" keeps this page. It
 * leaves its results in public static fields rather than returning them: the model number, the
 * file to read, the name to show and the recreateTree flag. OnSetActive restores the radio choice
 * saved in Welcome.userSettings, and the CheckedChanged handler saves it back whenever it changes.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.IO;
using System.Xml.XPath;
using System.Xml.Schema;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WizardLibrary;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR
{
	/// <summary>
	/// Summary description for SelectDeviceType.
	/// </summary>
	public class SelectDeviceType : WizardLibrary.InteriorWizardPage
	{
		private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.RadioButton openEditRadioButton;
        public System.Windows.Forms.RadioButton newFileRadioButton;
        private System.Windows.Forms.TextBox modelNumberTextBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		///   <summary>
		///   This variable recongnizes if the FoundDevice page is used for the first time
		///   </summary>
		///   
		static public bool recreateTree = true;
		/// <summary>
		/// Reset to false at the start of every new-file attempt and set true only when a template
		/// matched in that attempt.
		/// </summary>
		public static bool compatibilityResult = false;
        /// <summary>
        /// Written from the text box on every ValidateModelNumberTextbox call, then replaced by the
        /// first model number read from an opened file, if that file lists any.
        /// </summary>
        public static string activeModelNumber = "";
        /// <summary>
        /// For an opened file this is the same path as the display name. For a new file it is the
        /// template path, while the display name becomes "configuration1.wcf", so the template's
        /// own name is never shown as the user's file. Both are cleared to "" when the dialog is
        /// cancelled or the file is rejected.
        /// </summary>
        public static string fileToBeUsed = "";
        public static string fileNameToBeDisplayed = "";

		///   <summary>
		///   This constructor opens up the Device type(Offline or Online), File type(open or Create file window
		///   </summary>
		public SelectDeviceType()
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
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}


		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectDeviceType));
            this.openEditRadioButton = new System.Windows.Forms.RadioButton();
            this.newFileRadioButton = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.modelNumberTextBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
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
            this.titleLabel.Size = new System.Drawing.Size(410, 24);
            this.titleLabel.Text = "Select Device Type.";
            // 
            // subtitleLabel
            // 
            this.subtitleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.subtitleLabel.Size = new System.Drawing.Size(401, 38);
            this.subtitleLabel.Text = "Choose whether to open a file or create a new file based on your model number and" +
                " click Next.";
            // 
            // headerPicture
            // 
            this.headerPicture.Image = ((System.Drawing.Image)(resources.GetObject("headerPicture.Image")));
            // 
            // centerPanel
            // 
            this.centerPanel.Controls.Add(this.label4);
            this.centerPanel.Controls.Add(this.label1);
            this.centerPanel.Controls.Add(this.label3);
            this.centerPanel.Controls.Add(this.label2);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(427, 2);
            // 
            // openEditRadioButton
            // 
            this.openEditRadioButton.Checked = true;
            this.openEditRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.openEditRadioButton.Location = new System.Drawing.Point(15, 97);
            this.openEditRadioButton.Name = "openEditRadioButton";
            this.openEditRadioButton.Size = new System.Drawing.Size(471, 24);
            this.openEditRadioButton.TabIndex = 11;
            this.openEditRadioButton.TabStop = true;
            this.openEditRadioButton.Text = "Open and edit a sa&ved configuration file.";
            this.openEditRadioButton.CheckedChanged += new System.EventHandler(this.openEditRadioButton_CheckedChanged);
            // 
            // newFileRadioButton
            // 
            this.newFileRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.newFileRadioButton.Location = new System.Drawing.Point(15, 129);
            this.newFileRadioButton.Name = "newFileRadioButton";
            this.newFileRadioButton.Size = new System.Drawing.Size(471, 24);
            this.newFileRadioButton.TabIndex = 12;
            this.newFileRadioButton.Text = "Cr&eate a new file starting from defaults";
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(32, 74);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(436, 18);
            this.label1.TabIndex = 7;
            this.label1.Text = "for this model number EZ-ZONE® device....";
            // 
            // modelNumberTextBox
            // 
            this.modelNumberTextBox.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.modelNumberTextBox.Enabled = false;
            this.modelNumberTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.modelNumberTextBox.Location = new System.Drawing.Point(32, 185);
            this.modelNumberTextBox.Name = "modelNumberTextBox";
            this.modelNumberTextBox.Size = new System.Drawing.Size(198, 22);
            this.modelNumberTextBox.TabIndex = 14;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(41, 133);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(152, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Example: PM6R2EH-1LCJAZZ";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(70, 150);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(114, 13);
            this.label3.TabIndex = 1;
            this.label3.Text = "Or: STCL-F2MD-CAAA";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(70, 168);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(116, 13);
            this.label4.TabIndex = 2;
            this.label4.Text = "Or: RMAH-11CC-AAAA";
            // 
            // SelectDeviceType
            // 
            this.Controls.Add(this.modelNumberTextBox);
            this.Controls.Add(this.newFileRadioButton);
            this.Controls.Add(this.openEditRadioButton);
            this.Name = "SelectDeviceType";
            this.Leave += new System.EventHandler(this.SelectDeviceType_Leave);
            this.Controls.SetChildIndex(this.headerPanelDocked, 0);
            this.Controls.SetChildIndex(this.centerPanel, 0);
            this.Controls.SetChildIndex(this.openEditRadioButton, 0);
            this.Controls.SetChildIndex(this.newFileRadioButton, 0);
            this.Controls.SetChildIndex(this.modelNumberTextBox, 0);
            ((System.ComponentModel.ISupportInitialize)(this.headerPicture)).EndInit();
            this.headerPanelDocked.ResumeLayout(false);
            this.centerPanel.ResumeLayout(false);
            this.centerPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.headerPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion

		#region Methods
		
		///   <summary>
		///   Decides where to go next based on whether model number is valid or not.
		///   This checks all template files with the given model number for acceptance.
		///   </summary>
		///   
		protected internal override string OnWizardNext()
		{
			// Any exception is logged and control falls through to the final "NoPageChange", so
			// the page stays put.
			try
			{

				// Captures the text box into activeModelNumber before branching; the open-file
				// branch may then overwrite it with the file's own number.
				ValidateModelNumberTextbox();
				if(openEditRadioButton.Checked)
				{
					// The dialog object is built only on the first call and reused afterwards,
					// keeping the last chosen file name.
					DialogResult result = CreateCustomOpenFileDialog();
					if(result == DialogResult.OK)
					{
						if(!File.Exists(openFileDialog.FileName))
						{
							MessageBox.Show("File not found, please verify the correct file name was given.", "EZ-ZONE® CONFIGURATOR",
											MessageBoxButtons.OK, MessageBoxIcon.Warning);
							// Returns null here rather than "NoPageChange", unlike the other paths
							// that stay on this page.
							return null;
						}
						ArrayList modelNumbers = new ArrayList();
						// A false result from GetModelNumbers is treated as a corrupt file. A true
						// result with an empty list still opens the file but keeps the typed model
						// number.
						if(FileAPI.GetModelNumbers(openFileDialog.FileName, ref modelNumbers))
						{
							if(modelNumbers.Count > 0)
								activeModelNumber = modelNumbers[0].ToString();
							fileToBeUsed = openFileDialog.FileName;
                            fileNameToBeDisplayed = openFileDialog.FileName;
                            // Remembers the opened path in the user settings.
                            Welcome.userSettings.filePathKeys.offlineFileOpenPath = openFileDialog.FileName;

							recreateTree = true;
							return "EditSettingsOffLine";
						}
						else
						{
							FileInfo fileInfo = new FileInfo(openFileDialog.FileName);
							string strMsg = "";
							if(fileInfo != null)
								strMsg = "The file " + fileInfo.Name + " is corrupt and cannot be used. Choose or create another file.";
							else
								strMsg = "This file is corrupt and cannot be used. Choose or create another file.";
							MessageBox.Show(strMsg, "EZ-ZONE® CONFIGURATOR", MessageBoxButtons.OK, MessageBoxIcon.Error);
							fileNameToBeDisplayed = "";
							fileToBeUsed = "";
							return "NoPageChange";						
						}
					}
					else
					{
						fileNameToBeDisplayed = "";
						fileToBeUsed = "";
						return "NoPageChange";
				
					}

				}
				else if(newFileRadioButton.Checked)
				{
					// Searches the templates in the order GetTemplateFiles returns them. Within
					// each template it walks its model numbers, and the first compatible pair
					// wins, breaking both loops. Templates whose model numbers cannot be read are
					// skipped without a message.
					ArrayList propFiles = FileAPI.GetTemplateFiles();
					// No template folder gives null; that is the same as no matching template.
					if(propFiles == null)
						propFiles = new ArrayList();
					compatibilityResult = false;
					string fileName = "";
					string modelNo = "";

					foreach(object file in propFiles)
					{
						fileName = (string)file;
						ArrayList modelNumbers = new ArrayList();
						if(FileAPI.GetModelNumbers(fileName, ref modelNumbers))
						{
							foreach(object modelName in modelNumbers)
							{
								modelNo = (string)modelName;

								// The typed text is already upper case because the text box uses
								// CharacterCasing.Upper; only surrounding spaces are trimmed here.
								if(FileAPI.CheckCompatibility(modelNumberTextBox.Text.Trim(), modelNo))
								{
									compatibilityResult = true;                                                                        
                                    fileToBeUsed = fileName;
                                    fileNameToBeDisplayed = "configuration1.wcf";
									break;
								}
							}
							if(compatibilityResult)
								break;
						}
					}
					if(compatibilityResult)
					{
						recreateTree = true;
						return "EditSettingsOffLine";
					}
					else
					{
						MessageBox.Show("No Matching Template:\r\n\r\nThe model number you have entered is not supported. Check the model number and reenter it or contact your vendor.", "EZ-ZONE® CONFIGURATOR", 
									MessageBoxButtons.OK, MessageBoxIcon.Error);
						// No page change follows: execution drops to the final "NoPageChange"
						// return.
						recreateTree = false;
					}
				}
			}
			catch(Exception ex)
			{
            string strMsg = "Exception in OnWizardNext SelectDeviceType.cs due to: " + 
                              ex.Message;
                ErrorLog.WriteLogLine(strMsg);
			}

			// Reached after the no-match message, when neither radio button is checked, or after
			// an exception.
			return "NoPageChange";

		}

		///   <summary>
		///   Moves to the previous page.
		///   </summary>
		///   
		protected internal override string OnWizardBack()
		{
			return "Welcome"; 
		}


		///   <summary>
		///   Sets the wizard buttons based to be displayed and hides or displays controls based
		///   on which option is selected.
		///   </summary>
		///   
		protected internal override bool OnSetActive()
		{
            try
            {            
                // Stops without touching the controls when the base page refuses activation.
                if (!base.OnSetActive())
                    return false;

                // Checking either button changes openEditRadioButton's state, because both sit in
                // the same container. Its CheckedChanged handler therefore runs and sets the text
                // box and buttons to match.
                if (Welcome.userSettings.editSettingsWindowKeys.offlineDeviceTypeOption)
                    openEditRadioButton.Checked = true;
                else
                    newFileRadioButton.Checked = true;

                // Puts back the "&" access keys that the Leave handler strips, so the mnemonics
                // work only while this page is active.
                openEditRadioButton.Text = "Open and edit a sa&ved configuration file.";
                newFileRadioButton.Text = "Cr&eate a new file starting from defaults";

                // Shows the header picture and hides pictureBox1, both inherited from the base
                // page.
                headerPicture.Visible = true;
                headerPicture.BringToFront();
                pictureBox1.Visible = false;

                // In new-file mode the text box gets focus and the wizard buttons are set through
                // ValidateModelNumberTextbox.
                if (newFileRadioButton.Checked)
                {
                    ActiveControl = modelNumberTextBox;
                    ValidateModelNumberTextbox();

                }
                else
                {
                    Wizard.SetWizardButtons(WizardButton.Back | WizardButton.Next);
                }
            }
            catch (Exception ex)
            { 
                    string strMsg = "Exception in OnSetActive SelectDeviceType.cs due to: " +
                        ex.Message;
                    ErrorLog.WriteLogLine(strMsg);
            }	
			// Returns true even when an exception was logged, so the page is still shown.
			return true;			

		}

    
		///   <summary>
		///   Changes details of the page when " in openEditRadioButton" is checked
		///   </summary>
		///   

		private void openEditRadioButton_CheckedChanged(object sender, System.EventArgs e)
		{
            // This handler runs both when openEditRadioButton becomes checked and when it becomes
            // unchecked. Because the two buttons are exclusive, the unchecked case means
            // newFileRadioButton is now checked.
            try
            {
			    if(openEditRadioButton.Checked)
			    {
				    modelNumberTextBox.Enabled = false;
					Wizard.SetWizardButtons(WizardButton.Back | WizardButton.Next);
			    }
                else if (newFileRadioButton.Checked)
                {
                    modelNumberTextBox.Enabled = true;
                    ActiveControl = modelNumberTextBox;
                    ValidateModelNumberTextbox();
                }
                // Saves the choice so OnSetActive restores it on the next visit.
                Welcome.userSettings.editSettingsWindowKeys.offlineDeviceTypeOption = openEditRadioButton.Checked;
            }
            catch (Exception ex)
            {
                string strMsg = "Exception in openEditRadioButton_CheckedChanged SelectDeviceType.cs due to: " +
                    ex.Message;
                ErrorLog.WriteLogLine(strMsg);
            }
		}

		///   <summary>
		///   Checks to make sure model  number entered is valid or not, used in older version.
		///   </summary>
		///   
		private bool IsModelNumberValid(string modelNumber)
		{

		    // Accepts exactly 14 characters in three upper-case alphanumeric groups, with dashes
		    // at positions 4 and 9. For example, "STCL-F2MD-CAAA" has 14 characters, dashes at
		    // indexes 4 and 9, and groups of 4, 4 and 4, so it passes. "PM6R2EH-1LCJAZZ" has 15
		    // characters and fails.
		    try
		    {
			    if(modelNumber.Length == 14)
			    {
				    string[] modelNo = modelNumber.Split('-');
				    if(modelNo.Length == 3)
				    {
					    if(modelNumber[4] == '-' && modelNumber[9] == '-' && IsAlphaNumeric(modelNo[0]) &&
						    IsAlphaNumeric(modelNo[1]) && IsAlphaNumeric(modelNo[2]))
						    return true;
				    }
			    }
		    }
		    catch(Exception ex)
		    { 
                    string strMsg = "Exception in IsModelNumberValid SelectDeviceType.cs due to: " +
                    ex.Message;
                ErrorLog.WriteLogLine(strMsg);
		    }
		    return false;

		}

		///   <summary>
		///   Verifies that the given string holds only uppercase letters and digits.
		///   </summary>
		///   
		public bool IsAlphaNumeric(string strToCheck)
		{
			try
			{
				// The pattern matches any character outside A-Z and 0-9. No match means every
				// character is allowed, so an empty string returns true and any lower-case letter
				// returns false.
				Regex objAlphaNumericPattern = new Regex("[^A-Z0-9]");
				return !objAlphaNumericPattern.IsMatch(strToCheck);
			}
			catch(Exception ex)
			{
                string strMsg = "Exception in IsAlphaNumeric SelectDeviceType.cs due to: " +
                    ex.Message;
                ErrorLog.WriteLogLine(strMsg);
				return false;
			}
		}

		///   <summary>
		///   This method defines the properties of the OpenFileDialog used in this page
		///   </summary>
		///   
		private DialogResult CreateCustomOpenFileDialog()
		{
			// The saved-configuration folder is listed first. If that fails, the application
			// startup folder is listed instead, but the dialog's InitialDirectory still points at
			// the saved-configuration folder.
			DirectoryInfo dirInfo;
			FileSystemInfo[] fileSystemInfo;
			try
			{
				try
				{
					dirInfo = new DirectoryInfo(FileAPI.userSavedConfigFiles);
					fileSystemInfo = dirInfo.GetFileSystemInfos();
				}
				catch(Exception ex)
				{
                    string strMsg = "Exception in CreateCustomOpenFileDialog Method of FoundDevices.cs (Could not find default folder for the save config files) due to: " +
                        ex.Message;
                    ErrorLog.WriteLogLine(strMsg);

					dirInfo = new DirectoryInfo(FileAPI.appStartupPath);
					fileSystemInfo = dirInfo.GetFileSystemInfos();
				}
            
				if(openFileDialog == null)
				{
					openFileDialog = new OpenFileDialog();
					openFileDialog.Filter = "EZ-ZONE Configuration Files(*.wcf)|*.wcf" ;
					openFileDialog.InitialDirectory = FileAPI.userSavedConfigFiles;
					foreach(FileSystemInfo fInfo in fileSystemInfo)
					{
						// Preselects the first .wcf entry in the listing; the extension comparison
						// is case-sensitive.
						if(fInfo.Extension == ".wcf")
						{
							openFileDialog.FileName = fInfo.Name;
							break;
						}
					}
				}
			}
			catch(Exception ex)
			{
				string strMsg = "Exception in  CreateCustomOpenFileDialog SelectDeviceType.cs due to: " +
                    ex.Message;
                ErrorLog.WriteLogLine(strMsg);

			}

			((WizardForm)this.Parent).Activate();
			// Activating the parent wizard window first makes Form.ActiveForm that window, so the
			// dialog opens owned by it. This requires Parent to be a WizardForm.
			return openFileDialog.ShowDialog(Form.ActiveForm);
		}

		///   <summary>
		///   This method stores the entered model number and enables the Back and Next buttons
		///   </summary>
		private void ValidateModelNumberTextbox()
		{
            // Stores the trimmed text and enables Back and Next whatever the text holds. An empty
            // or unknown model number is only rejected later, when OnWizardNext finds no matching
            // template.
            try
            {
                activeModelNumber = modelNumberTextBox.Text.Trim();
                Wizard.SetWizardButtons(WizardButton.Back | WizardButton.Next);
            }

			catch(Exception ex)
            { 
                string strMsg = "Exception in ValidateModelNumberTextbox SelectDeviceType.cs due to: "
                    + ex.Message;
                ErrorLog.WriteLogLine(strMsg);
                return;
            }

		}


        /// <summary>
        /// Removes the "&amp;" from both button texts when focus leaves the page, so their access
        /// keys stop working elsewhere.
        /// </summary>
        private void SelectDeviceType_Leave(object sender, EventArgs e)
        {
                openEditRadioButton.Text = "Open and edit a saved configuration file.";
                newFileRadioButton.Text = "Create a new file starting from defaults";
        }	

		#endregion

    }
}
