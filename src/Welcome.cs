/*
 * The first wizard page. It offers three choices: configure a connected device, edit a
 * configuration file off-line, or load a configuration file into a device. The choice is kept in
 * optionSelected for every other page, and in Welcome.userSettings.welcomeWindowsKeys so that the
 * next start shows it again. The first time it becomes active it lists the serial ports from the
 * registry and adds the other wizard pages to the wizard, once.
 */
using System.Drawing;
using System.Windows.Forms;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WizardLibrary;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR
{
    /// <summary>
    /// Values of Welcome.optionSelected that other code names.
    /// </summary>
    public enum SelectOption
    {
        SelectParameterFile = 1
    }

    public class Welcome : ExteriorWizardPage
    {
        /// <summary>
        /// The user's saved settings, read from the registry at start and written back on exit.
        /// A field, so that callers can pass it by ref and assign its members.
        /// </summary>
        public static UserSettings userSettings;
        /// <summary>
        /// 0 = configure a device on-line, 1 = edit a file off-line, 2 = load a file into a device.
        /// </summary>
        public static int optionSelected;
        /// <summary>
        /// Set when the user picks another option than the last one; FoundDevices clears it.
        /// </summary>
        public static bool optionChanged;
        private static bool pagesAdded = false;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton onlineRadioButton;
        private System.Windows.Forms.RadioButton offlineRadioButton;
        private System.Windows.Forms.RadioButton loadFileRadioButton;

        public Welcome()
        {
            InitializeComponent();
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Welcome));
            this.label1 = new System.Windows.Forms.Label();
            this.onlineRadioButton = new System.Windows.Forms.RadioButton();
            this.offlineRadioButton = new System.Windows.Forms.RadioButton();
            this.loadFileRadioButton = new System.Windows.Forms.RadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.m_watermarkPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // titleLabel
            // 
            this.titleLabel.Text = "Welcome";
            // 
            // m_watermarkPicture
            // 
            this.m_watermarkPicture.Image = ((System.Drawing.Image)(resources.GetObject("m_watermarkPicture.Image")));
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(170, 37);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(320, 61);
            this.label1.TabIndex = 10;
            this.label1.Text = "This wizard configures EZ-ZONE devices.\r\n  \r\nChoose one of these options:";
            // 
            // onlineRadioButton
            // 
            this.onlineRadioButton.Checked = true;
            this.onlineRadioButton.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.onlineRadioButton.Location = new System.Drawing.Point(183, 107);
            this.onlineRadioButton.Name = "onlineRadioButton";
            this.onlineRadioButton.Size = new System.Drawing.Size(310, 25);
            this.onlineRadioButton.TabIndex = 11;
            this.onlineRadioButton.TabStop = true;
            this.onlineRadioButton.Text = "Configure a connected device";
            // 
            // offlineRadioButton
            // 
            this.offlineRadioButton.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.offlineRadioButton.Location = new System.Drawing.Point(183, 138);
            this.offlineRadioButton.Name = "offlineRadioButton";
            this.offlineRadioButton.Size = new System.Drawing.Size(310, 25);
            this.offlineRadioButton.TabIndex = 12;
            this.offlineRadioButton.Text = "Edit a configuration file off-line";
            // 
            // loadFileRadioButton
            // 
            this.loadFileRadioButton.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.loadFileRadioButton.Location = new System.Drawing.Point(183, 168);
            this.loadFileRadioButton.Name = "loadFileRadioButton";
            this.loadFileRadioButton.Size = new System.Drawing.Size(310, 25);
            this.loadFileRadioButton.TabIndex = 13;
            this.loadFileRadioButton.Text = "Load a configuration file into a device";
            // 
            // Welcome
            // 
            this.Controls.Add(this.loadFileRadioButton);
            this.Controls.Add(this.offlineRadioButton);
            this.Controls.Add(this.onlineRadioButton);
            this.Controls.Add(this.label1);
            this.Name = "Welcome";
            this.Size = new System.Drawing.Size(503, 385);
            ((System.ComponentModel.ISupportInitialize)(this.m_watermarkPicture)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Lists the ports and adds the other pages on the first call, then shows the stored
        /// option (Welcome.cs)
        /// </summary>
        protected internal override bool OnSetActive()
        {
            if (!base.OnSetActive())
                return false;

            if (!pagesAdded)
            {
                // The ports are set before the pages are added, since SelectPort fills its list
                // from them when it is loaded.
                string[] portEntries = RegistryFunctions.GetComPorts();
                if (portEntries == null)
                    portEntries = new string[0];
                WatbusAPI.availableComPorts = new string[portEntries.Length];
                for (int i = 0; i < portEntries.Length; i++)
                    WatbusAPI.availableComPorts[i] = RegistryFunctions.GetComValue(portEntries[i]);

                Wizard.Controls.AddRange(new Control[] { new SelectPort(), new FoundDevices(), new EditSettingsOnLine(), new FinishOnLine(), new SelectDeviceType(), new EditSettingsOffLine(), new FinishOffLine(), new LoadingFile(), new FinishDownload() });
                pagesAdded = true;
            }

            switch (userSettings.welcomeWindowsKeys.welcomeConfigurationOption)
            {
                case 0:
                    onlineRadioButton.Checked = true;
                    break;
                case (int)SelectOption.SelectParameterFile:
                    offlineRadioButton.Checked = true;
                    break;
                case 2:
                    loadFileRadioButton.Checked = true;
                    break;
            }

            Wizard.SetWizardButtons(WizardButton.Next);
            return true;
        }

        /// <summary>
        /// Stores the chosen option and moves to the port selection or, off-line, to the device
        /// type page (Welcome.cs)
        /// </summary>
        protected internal override string OnWizardNext()
        {
            int chosen = 0;
            if (offlineRadioButton.Checked)
                chosen = (int)SelectOption.SelectParameterFile;
            if (loadFileRadioButton.Checked)
                chosen = 2;

            optionChanged = (chosen != optionSelected);
            optionSelected = chosen;
            userSettings.welcomeWindowsKeys.welcomeConfigurationOption = chosen;

            if (chosen == (int)SelectOption.SelectParameterFile)
                return "SelectDeviceType";
            return "SelectPort";
        }
        #endregion
    }
}
