/*
 * Dialog shown when a device stops answering; its result is left in the static isExit for the
 * caller to read after the dialog closes. The constructor names the device and its address in the
 * message. It does this by trimming the library's shared selectedDevice in place, removing one
 * trailing NUL and shortening names over 15 characters. It also turns the library's targetAddress
 * into a device id. Retry and Exit set isExit and close. Help and F1 open a topic in the help file
 * when it is found.
 */
using System;
using System.Resources;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR
{
	public class CommunicationsFailureDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox pictureBox1;
		protected System.Windows.Forms.GroupBox separator;
		private System.Windows.Forms.Button exitButton;
		private System.Windows.Forms.Button helpButton;
		private System.Windows.Forms.Label errorLabel;
		private System.Windows.Forms.Button retryButton;
		private System.ComponentModel.Container components;

		//do not modify if (isExit ==false) execute retry else execute exit
		public static bool isExit;

		public CommunicationsFailureDialog()
		{
			InitializeComponent();
			try
			{
				isExit =false;
				// Locks the WatbusAPI type while it rewrites selectedDevice, so the trimmed value
				// is stored back for every other reader, not just this label.
				lock(typeof(WatbusAppLibrary.WatbusAPI))
				{
					WatbusAppLibrary.WatbusAPI.selectedDevice= WatbusAppLibrary.WatbusAPI.selectedDevice.Trim();
					if(WatbusAppLibrary.WatbusAPI.selectedDevice != "" && WatbusAppLibrary.WatbusAPI.selectedDevice[WatbusAppLibrary.WatbusAPI.selectedDevice.Length - 1] == '\0')
					{
						WatbusAppLibrary.WatbusAPI.selectedDevice = WatbusAppLibrary.WatbusAPI.selectedDevice.Remove(WatbusAppLibrary.WatbusAPI.selectedDevice.Length - 1,1);
					}

					int targetAddressToBeSent = WatbusAppLibrary.WatbusAPI.GetDeviceIdFromAddress(WatbusAppLibrary.WatbusAPI.targetAddress);
					string deviceName ="";
					// Example: an 18-character name keeps its first 15 characters followed by
					// "..."; a name of exactly 15 characters is shown whole.
					if(WatbusAppLibrary.WatbusAPI.selectedDevice.Length > 15)
					{
						for(int i=0;i<15;i++)
						{
							deviceName = deviceName + WatbusAppLibrary.WatbusAPI.selectedDevice[i];
						}

						deviceName=deviceName+ "...";
					}
					else
					{
						deviceName = WatbusAppLibrary.WatbusAPI.selectedDevice;
					}

					errorLabel.Text = "Communications has failed with Device " + deviceName +" at address "
						+ targetAddressToBeSent+ ". Check the power and cables to the device and click Retry or click Exit to close EZ-ZONE CONFIGURATOR.";
				}
			}
			catch(Exception ex)
			{
				string exStr = "Exception in constructor Method of CommunicationFailureDialog.cs due to: "+ex.Message;
				FileLibrary.ErrorLog.WriteLogLine(exStr);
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CommunicationsFailureDialog));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.exitButton = new System.Windows.Forms.Button();
            this.helpButton = new System.Windows.Forms.Button();
            this.retryButton = new System.Windows.Forms.Button();
            this.separator = new System.Windows.Forms.GroupBox();
            this.errorLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(32, 8);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(32, 32);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // exitButton
            // 
            this.exitButton.Location = new System.Drawing.Point(8, 144);
            this.exitButton.Name = "exitButton";
            this.exitButton.TabIndex = 2;
            this.exitButton.Text = "&Exit";
            this.exitButton.Click += new System.EventHandler(this.exitButton_Click);
            // 
            // helpButton
            // 
            this.helpButton.Location = new System.Drawing.Point(96, 144);
            this.helpButton.Name = "helpButton";
            this.helpButton.TabIndex = 3;
            this.helpButton.Text = "&Help";
            this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
            // 
            // retryButton
            // 
            this.retryButton.Location = new System.Drawing.Point(200, 144);
            this.retryButton.Name = "retryButton";
            this.retryButton.TabIndex = 1;
            this.retryButton.Text = "&Retry";
            this.retryButton.Click += new System.EventHandler(this.retryButton_Click);
            // 
            // separator
            // 
            this.separator.Location = new System.Drawing.Point(8, 128);
            this.separator.Name = "separator";
            this.separator.Size = new System.Drawing.Size(288, 8);
            this.separator.TabIndex = 8;
            this.separator.TabStop = false;
            // 
            // errorLabel
            // 
            this.errorLabel.Font = new System.Drawing.Font("Arial", 10F);
            this.errorLabel.Location = new System.Drawing.Point(32, 40);
            this.errorLabel.Name = "errorLabel";
            this.errorLabel.Size = new System.Drawing.Size(248, 80);
            this.errorLabel.TabIndex = 9;
            // 
            // CommunicationsFailureDialog
            // 
            this.AcceptButton = this.retryButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(297, 176);
            this.ControlBox = false;
            this.Controls.Add(this.errorLabel);
            this.Controls.Add(this.separator);
            this.Controls.Add(this.retryButton);
            this.Controls.Add(this.helpButton);
            this.Controls.Add(this.exitButton);
            this.Controls.Add(this.pictureBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CommunicationsFailureDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Communications Failure";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CommunicationsFailureDialog_KeyDown);
            this.ResumeLayout(false);

		}
		#endregion
		private void helpButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Shows the topic only if "ezc_help.chm" exists in the "Help files" folder beside
				// the executable's directory. Otherwise a message box names applicationHelpFile.
				string helpFileTravel = FileLibrary.FileAPI.pathOfParentDirOfExeDir + @"\Help files"; 
				if(FileLibrary.FileAPI.FileExist(helpFileTravel , "ezc_help.chm"))
				{
					Help.ShowHelp(this, FileLibrary.FileAPI.applicationHelpFile, "Communications_Failure_Dialog.htm");
				}
				else
				{
					MessageBox.Show("Error Notification: \r\n\r\nApplication Help Couldnot be Loaded: "+FileLibrary.FileAPI.applicationHelpFile+ " couldnot be found.",  "EZ-ZONE® CONFIGURATOR", MessageBoxButtons.OK , MessageBoxIcon.Hand);
				}
			}
			catch(Exception ex)
			{
				string exStr = "Exception in helpButton_Click Event of CommunicationFailureDialog.cs due to: "+ ex.Message;
				FileLibrary.ErrorLog.WriteLogLine(exStr);
			}
		}

		private void exitButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				isExit = true; //exit
				this.Close();
			}
			catch(Exception ex)
			{
				string exStr = "Exception in exitButton_Click Event of CommunicationFailureDialog.cs due to: "+ ex.Message;
				FileLibrary.ErrorLog.WriteLogLine(exStr);
			}
		}

		private void retryButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Enter also lands here, because retryButton is the form's AcceptButton.
				isExit = false; //retry
				this.Close();
			}
			catch(Exception ex)
			{
				string exStr = "Exception in retryButton_Click Event of CommunicationFailureDialog.cs due to: "+ ex.Message;
				FileLibrary.ErrorLog.WriteLogLine(exStr);
			}
		}

		private void CommunicationsFailureDialog_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			try
			{
				// KeyPreview lets the form see F1 before the focused button does, so F1 opens help
				// whichever control has focus.
				switch(e.KeyCode)
				{
					case Keys.F1:
						helpButton_Click(this, new EventArgs());
						break;
				}
			}
			catch(Exception ex)
			{
				string exStr = "Exception in CommunicationsFailureDialog_KeyDown Event of CommunicationFailureDialog.cs due to: "+ ex.Message;
				FileLibrary.ErrorLog.WriteLogLine(exStr);
			}
		}
		

	}
}
