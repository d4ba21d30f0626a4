/*
 * The last wizard page after a file has been loaded into a device. It offers three choices: exit,
 * load another file or start over. The choice is kept as a byte in
 * Welcome.userSettings.finishWindowKeys.finishDownloadOption. OnSetActive checks the matching
 * radio button, and getFinishOption writes the current choice back on both Finish and Back.
 * OnWizardFinish turns the choice into a page name: "Welcome", "FoundDevices" or "Quit". For the
 * two choices that stay in the wizard, it first detaches FoundDevices' handlers from the WatbusAPI
 * events.
 */
using System.Drawing;
using System.Windows.Forms;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;
using System.ComponentModel;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WizardLibrary;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR
{
    /// <summary>
    /// The finish choices in screen order, as stored in finishDownloadOption.
    /// </summary>
    public enum FinishDownloadOption
    {
        Exit = 0,
        LoadFile = 1,
        StartOver = 2
    }

    public class FinishDownload : WizardLibrary.ExteriorWizardPage
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton startOverRadioButton;
        private System.Windows.Forms.RadioButton loadAnotherFileRadioButton;
        private System.Windows.Forms.RadioButton exitRadioButton;
        /// <summary>
        /// Required designer variable
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// This constructor initializes the components of the page (FinishDownload.cs)
        /// </summary>
        public FinishDownload()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Closes all the forms, pages or components used in the page (FinishDownload.cs)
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
        /// Required method for Designer support - do not modify the contents of this method 
        /// with the code editor
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FinishDownload));
            this.startOverRadioButton = new System.Windows.Forms.RadioButton();
            this.loadAnotherFileRadioButton = new System.Windows.Forms.RadioButton();
            this.exitRadioButton = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.m_watermarkPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // titleLabel
            // 
            this.titleLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold);
            this.titleLabel.Size = new System.Drawing.Size(292, 16);
            this.titleLabel.Text = "Finish Downloading a File into a  device";
            // 
            // m_watermarkPicture
            // 
            this.m_watermarkPicture.Image = ((System.Drawing.Image)(resources.GetObject("m_watermarkPicture.Image")));
            this.m_watermarkPicture.Size = new System.Drawing.Size(164, 313);
            // 
            // startOverRadioButton
            // 
            this.startOverRadioButton.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.startOverRadioButton.Location = new System.Drawing.Point(183, 168);
            this.startOverRadioButton.Name = "startOverRadioButton";
            this.startOverRadioButton.Size = new System.Drawing.Size(336, 25);
            this.startOverRadioButton.TabIndex = 13;
            this.startOverRadioButton.Text = "Start Over";
            // 
            // loadAnotherFileRadioButton
            // 
            this.loadAnotherFileRadioButton.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.loadAnotherFileRadioButton.Location = new System.Drawing.Point(183, 138);
            this.loadAnotherFileRadioButton.Name = "loadAnotherFileRadioButton";
            this.loadAnotherFileRadioButton.Size = new System.Drawing.Size(336, 25);
            this.loadAnotherFileRadioButton.TabIndex = 12;
            this.loadAnotherFileRadioButton.Text = "Load another file";
            // 
            // exitRadioButton
            // 
            this.exitRadioButton.Checked = true;
            this.exitRadioButton.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.exitRadioButton.Location = new System.Drawing.Point(183, 107);
            this.exitRadioButton.Name = "exitRadioButton";
            this.exitRadioButton.Size = new System.Drawing.Size(336, 25);
            this.exitRadioButton.TabIndex = 11;
            this.exitRadioButton.TabStop = true;
            this.exitRadioButton.Text = "Exit";
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(170, 37);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(292, 61);
            this.label1.TabIndex = 12;
            this.label1.Text = "You have loaded a file into a device.\r\n  \r\nChoose one of these options:";
            // 
            // FinishDownload
            // 
            this.Controls.Add(this.startOverRadioButton);
            this.Controls.Add(this.loadAnotherFileRadioButton);
            this.Controls.Add(this.exitRadioButton);
            this.Controls.Add(this.label1);
            this.Name = "FinishDownload";
            this.Size = new System.Drawing.Size(503, 385);
            this.Controls.SetChildIndex(this.titleLabel, 0);
            this.Controls.SetChildIndex(this.m_watermarkPicture, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.exitRadioButton, 0);
            this.Controls.SetChildIndex(this.loadAnotherFileRadioButton, 0);
            this.Controls.SetChildIndex(this.startOverRadioButton, 0);
            ((System.ComponentModel.ISupportInitialize)(this.m_watermarkPicture)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region Methods

        /// <summary>
        /// This method sets the finish button for this page and decides weather to go 
        /// to previous page (Back) and finishes the look of the page (FinishDownload.cs)
        /// </summary>
        protected internal override bool OnSetActive()
        {
            if (!base.OnSetActive())
                return false;

            // A stored value that matches no case leaves the radio buttons as they were; on the
            // first display that means Exit, as set by the designer.
            switch (Welcome.userSettings.finishWindowKeys.finishDownloadOption)
            {
                case (byte)FinishDownloadOption.Exit:
                    exitRadioButton.Checked = true;
                    break;
                case (byte)FinishDownloadOption.LoadFile:
                    loadAnotherFileRadioButton.Checked = true;
                    break;
                case (byte)FinishDownloadOption.StartOver:
                    startOverRadioButton.Checked = true;
                    break;
            }

            // Only Back and Finish are offered, since this page has no following page.
            Wizard.SetWizardButtons(WizardButton.Back | WizardButton.Finish);
            return true;
        }

        /// <summary>
        /// This sets the integer that keeps track of the radiobutton checked weather Exit, 
        /// Load a File or Start over every time the screen changes (FinishDownload.cs)
        /// </summary>
        private void getFinishOption()
        {
            // The three checks are independent, but the buttons are exclusive, so at most one
            // writes. If none is checked, the previously stored value stays.
            if (exitRadioButton.Checked)
                Welcome.userSettings.finishWindowKeys.finishDownloadOption = (byte)FinishDownloadOption.Exit;
            if (loadAnotherFileRadioButton.Checked)
                Welcome.userSettings.finishWindowKeys.finishDownloadOption = (byte)FinishDownloadOption.LoadFile;
            if (startOverRadioButton.Checked)
                Welcome.userSettings.finishWindowKeys.finishDownloadOption = (byte)FinishDownloadOption.StartOver;
        }

        /// <summary>
        /// Moves the wizard to the next page in the order and finishes the look of the page 
        /// based on the radio button the user checked - Options are Exit, Load File and Start 
        /// over (FinishDownload.cs)
        /// </summary>
        protected internal override string OnWizardFinish()
        {
            // The choice is stored before navigating, so the next visit shows the same option.
            getFinishOption();

            if (startOverRadioButton.Checked)
            {
                // Detaches the communication-failure and response-exception handlers before
                // returning to "Welcome". Removing a handler that is not attached has no effect.
                WatbusAPI.commFailureEvent -= FoundDevices.commFailureEventHandler;
                WatbusAPI.responseExceptionEvent -= FoundDevices.responseExceptionEventHandler;
                return "Welcome";
            }

            if (loadAnotherFileRadioButton.Checked)
            {
                // The same handlers are detached before going back to "FoundDevices"; the Exit
                // path leaves them attached.
                WatbusAPI.commFailureEvent -= FoundDevices.commFailureEventHandler;
                WatbusAPI.responseExceptionEvent -= FoundDevices.responseExceptionEventHandler;
                return "FoundDevices";
            }

            // Reached when Exit is checked, and also when no button is checked.
            return "Quit";
        }

        /// <summary>
        /// Stores the selected finish option and moves back to the file loading page.
        /// </summary>
        /// 
        protected internal override string OnWizardBack()
        {
            // Stores the choice before going back, so it is restored when the user returns to this
            // page.
            getFinishOption();
            return "LoadingFile";
        }
        #endregion
    }
}
