/*
 * Wizard page where the user picks the serial port used to reach the devices. On Load it fills a
 * drop-down list from the library's available ports and preselects the port saved in user
 * settings. Each selection is copied into the library's shared comportSelected and the saved
 * settings. A change of port tells FoundDevices to scan again. OnSetActive shows one of two header
 * pictures according to Welcome.optionSelected, and Next leads to "FoundDevices".
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR
{
	public class SelectPort : BelmeLia.GalmeLio.EZZONECONFIGURATOR.WizardLibrary.InteriorWizardPage
	{
		private AdvancedCOMSettings advanceComSettings;
		private System.Windows.Forms.Button advanceButton;
		private System.Windows.Forms.ComboBox comportCombobox;
		/// <summary>
		/// Static, so every page instance shares it; OnSetActive loads it from the saved
		/// comPortOption and SelectPort_Load clears it.
		/// </summary>
		public static bool dontKnowRadioSelected=true;
        public static bool LibraryLoaded = false;
		private System.ComponentModel.IContainer components;
		public SelectPort()
		{
			InitializeComponent();
		}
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
		#region Component Designer generated code
		/// <summary>
		/// The drop-down starts disabled and in DropDownList style, so only listed ports can be
		/// chosen; SelectPort_Load enables it after filling it.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectPort));
            this.advanceButton = new System.Windows.Forms.Button();
            this.comportCombobox = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.headerPicture)).BeginInit();
            this.headerPanelDocked.SuspendLayout();
            this.centerPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.headerPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // headerSeparator
            // 
            this.headerSeparator.Size = new System.Drawing.Size(669, 8);
            // 
            // titleLabel
            // 
            this.titleLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.titleLabel.Location = new System.Drawing.Point(8, 7);
            this.titleLabel.Size = new System.Drawing.Size(410, 21);
            this.titleLabel.TabIndex = 2;
            this.titleLabel.Text = "Select a Communications Port";
            // 
            // subtitleLabel
            // 
            this.subtitleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.subtitleLabel.Location = new System.Drawing.Point(9, 32);
            this.subtitleLabel.Size = new System.Drawing.Size(473, 41);
            this.subtitleLabel.TabIndex = 3;
            this.subtitleLabel.Text = "With which Communications Port do you want to communicate?";
            // 
            // headerPicture
            // 
            this.headerPicture.Image = ((System.Drawing.Image)(resources.GetObject("headerPicture.Image")));
            this.headerPicture.Location = new System.Drawing.Point(443, 4);
            // 
            // headerPanelDocked
            // 
            this.headerPanelDocked.Size = new System.Drawing.Size(519, 82);
            // 
            // centerPanel
            // 
            this.centerPanel.Controls.Add(this.advanceButton);
            this.centerPanel.Controls.Add(this.comportCombobox);
            this.centerPanel.Size = new System.Drawing.Size(519, 241);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(488, 3);
            // 
            // headerPanel
            // 
            this.headerPanel.Size = new System.Drawing.Size(561, 74);
            this.headerPanel.TabIndex = 4;
            // 
            // advanceButton
            // 
            this.advanceButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.advanceButton.Location = new System.Drawing.Point(92, 136);
            this.advanceButton.Name = "advanceButton";
            this.advanceButton.Size = new System.Drawing.Size(91, 23);
            this.advanceButton.TabIndex = 14;
            this.advanceButton.Text = "&Advanced...";
            this.advanceButton.Click += new System.EventHandler(this.advanceButton_Click);
            // 
            // comportCombobox
            // 
            this.comportCombobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comportCombobox.Enabled = false;
            this.comportCombobox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comportCombobox.Location = new System.Drawing.Point(92, 71);
            this.comportCombobox.Name = "comportCombobox";
            this.comportCombobox.Size = new System.Drawing.Size(88, 24);
            this.comportCombobox.TabIndex = 13;
            this.comportCombobox.SelectedIndexChanged += new System.EventHandler(this.comportCombobox_SelectedIndexChanged);
            // 
            // SelectPort
            // 
            this.AutoSize = true;
            this.Name = "SelectPort";
            this.Size = new System.Drawing.Size(519, 323);
            this.Load += new System.EventHandler(this.SelectPort_Load);
            ((System.ComponentModel.ISupportInitialize)(this.headerPicture)).EndInit();
            this.headerPanelDocked.ResumeLayout(false);
            this.centerPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.headerPanel.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// advanceComSettings is created in SelectPort_Load, so this relies on Load having reached
		/// that line.
		/// </summary>
		private void advanceButton_Click(object sender, System.EventArgs e)
		{
			advanceComSettings.ShowDialog(this);
		}
		/// <summary>
		/// Returns false when the base page refuses activation or any step throws; the exception is
		/// only logged.
		/// </summary>
		protected internal override bool OnSetActive()
		{
			if(!base.OnSetActive())
			{
				return false;
			}
			try
			{
				dontKnowRadioSelected = Welcome.userSettings.advancedComSettingsKeys.comPortOption ;
				// Option 0 shows headerPicture and option 2 shows pictureBox1; any other option
				// leaves both pictures as they were.
				if(Welcome.optionSelected == 0)
				{
					this.headerPicture.Visible = true;
					this.pictureBox1.Visible = false;
					this.headerPicture.BringToFront();
				}
				else if (Welcome.optionSelected == 2)
				{
					this.pictureBox1.Visible =true;
					this.headerPicture.Visible = false;
					this.pictureBox1.BringToFront();
				}
			
				Wizard.SetWizardButtons(WizardLibrary.WizardButton.Back | WizardLibrary.WizardButton.Next);

				return true;
			}
			catch(Exception ex)
			{
				string exStr = "Exception in the OnSetActive Method  of the SelectPort.cs File due to "+ex.Message;
				FileLibrary.ErrorLog.WriteLogLine(exStr);
				return false;
			}
		}
		protected internal override string OnWizardBack()
		{
			return "Welcome";
		}

		protected internal override string OnWizardNext()
		{
			try
			{
				// Only options 0 and 2 have a next page; any other option, or an exception,
				// returns the empty string.
				if(Welcome.optionSelected == 0  ||  Welcome.optionSelected == 2)
				{
					return "FoundDevices";
				}
			}
			catch(Exception ex)
			{
				string exStr = "Exception in the OnWizardNext Method  of the SelectPort.cs File due to "+ex.Message;
				FileLibrary.ErrorLog.WriteLogLine(exStr);
			}
			return "";
		}
		/// <summary>
		/// Static, so it outlives the page and holds the last port chosen; starting as "" makes the
		/// first selection always request a rescan.
		/// </summary>
		private static string comportSelected = "";
		private void comportCombobox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
				// A null SelectedItem throws here; the catch logs it and nothing is updated.
				if(comportSelected != comportCombobox.SelectedItem.ToString())
					FoundDevices.ExecuteNewScan = true;  //new port (must scan again)

				WatbusAppLibrary.WatbusAPI.comportSelected = comportCombobox.SelectedItem.ToString();
				comportSelected = comportCombobox.SelectedItem.ToString();
				Welcome.userSettings.advancedComSettingsKeys.comPortName =comportSelected;
			}
			catch(Exception ex)
			{
				string exStr = "Exception in the comportCombobox_SelectedIndexChanged  of the SelectPort.cs File due to "+ex.Message;
				FileLibrary.ErrorLog.WriteLogLine(exStr);
			}
		}

		private void SelectPort_Load(object sender, System.EventArgs e)
		{
			try
			{
				// Filling the list sets SelectedIndex, which already runs
				// comportCombobox_SelectedIndexChanged and publishes the port before the box is
				// enabled.
				PopulateCOMPortList();
				advanceComSettings = new AdvancedCOMSettings();			
				
				comportCombobox.Enabled = true;
				dontKnowRadioSelected = false;
				if(comportCombobox.SelectedItem != null)
				{
					WatbusAppLibrary.WatbusAPI.comportSelected = comportCombobox.SelectedItem.ToString();
				}
				// A rescan is forced on every load, whether or not the port changed.
				FoundDevices.ExecuteNewScan = true;
			}
			catch(Exception ex)
			{
				string exStr = "Exception in the SelectPort_Load  of the SelectPort.cs File due to "+ex.Message;
				FileLibrary.ErrorLog.WriteLogLine(exStr);
			}
		}
		/// <summary>
		/// Example: available COM1, COM3, COM4 with saved COM3 gives retIndex 1. An unmatched saved
		/// name leaves index 0, so the first port is picked. With duplicate names the last match
		/// wins. An empty list selects nothing.
		/// </summary>
		private void PopulateCOMPortList()
		{
			try
			{
                int n = 0;
                int retIndex = 0;
                foreach (string str in WatbusAppLibrary.WatbusAPI.availableComPorts)
                {
                    comportCombobox.Items.Add(str);
                    if (str == Welcome.userSettings.advancedComSettingsKeys.comPortName)
                        retIndex = n;
                    n++;
                }

				if(comportCombobox.Items.Count > 0)
				{
					comportCombobox.SelectedIndex = retIndex;
				}
			}
			catch(Exception ex)
			{
				string exStr = "Exception in the PopulateCOMPortList  of the SelectPort.cs File due to "+ex.Message;
				FileLibrary.ErrorLog.WriteLogLine(exStr);
			}
		}

	}
}
