namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR
{
    partial class FinishOnLine
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        public FileLibrary.FileAPI.ConfigFileInfo configFileInfo;
        public OnlineConfigFileProgressBar progressBar;
        public DiscoveringParametersProgressBar discoveryProgressBar;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton donotSaveExitRadioButton;
        private System.Windows.Forms.RadioButton saveStartRadioButton;
        private System.Windows.Forms.RadioButton saveExitRadioButton;
        private System.Windows.Forms.CheckBox OnlinePrintConfigBox;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FinishOnLine));
            this.donotSaveExitRadioButton = new System.Windows.Forms.RadioButton();
            this.saveStartRadioButton = new System.Windows.Forms.RadioButton();
            this.saveExitRadioButton = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.OnlinePrintConfigBox = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_watermarkPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // titleLabel
            // 
            this.titleLabel.AutoSize = true;
            this.titleLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.titleLabel.Size = new System.Drawing.Size(237, 16);
            this.titleLabel.Text = "Finish Configuring a Device On-Line";
            // 
            // m_watermarkPicture
            // 
            this.m_watermarkPicture.Image = ((System.Drawing.Image)(resources.GetObject("m_watermarkPicture.Image")));
            this.m_watermarkPicture.Size = new System.Drawing.Size(164, 313);
            // 
            // donotSaveExitRadioButton
            // 
            this.donotSaveExitRadioButton.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.donotSaveExitRadioButton.Location = new System.Drawing.Point(183, 251);
            this.donotSaveExitRadioButton.Name = "donotSaveExitRadioButton";
            this.donotSaveExitRadioButton.Size = new System.Drawing.Size(310, 25);
            this.donotSaveExitRadioButton.TabIndex = 13;
            this.donotSaveExitRadioButton.Text = "Exit without Saving Changes\r\n";
            this.donotSaveExitRadioButton.CheckedChanged += new System.EventHandler(this.donotSaveExitRadioButton_CheckedChanged);
            // 
            // saveStartRadioButton
            // 
            this.saveStartRadioButton.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.saveStartRadioButton.Location = new System.Drawing.Point(183, 220);
            this.saveStartRadioButton.Name = "saveStartRadioButton";
            this.saveStartRadioButton.Size = new System.Drawing.Size(321, 25);
            this.saveStartRadioButton.TabIndex = 12;
            this.saveStartRadioButton.Text = "Save the Configuration and Start Over";
            // 
            // saveExitRadioButton
            // 
            this.saveExitRadioButton.Checked = true;
            this.saveExitRadioButton.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.saveExitRadioButton.Location = new System.Drawing.Point(183, 190);
            this.saveExitRadioButton.Name = "saveExitRadioButton";
            this.saveExitRadioButton.Size = new System.Drawing.Size(291, 25);
            this.saveExitRadioButton.TabIndex = 11;
            this.saveExitRadioButton.TabStop = true;
            this.saveExitRadioButton.Text = "Save the Confi&guration and Exit";
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(170, 37);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(322, 118);
            this.label1.TabIndex = 7;
            this.label1.Text = "If you save these settings in a file on this computer, you can load the file in to" +
    " a device or edit the file again later.              \r\n               \r\nChoose o" +
    "ne of the following options:";
            // 
            // OnlinePrintConfigBox
            // 
            this.OnlinePrintConfigBox.AutoSize = true;
            this.OnlinePrintConfigBox.Font = new System.Drawing.Font("Arial", 10F);
            this.OnlinePrintConfigBox.Location = new System.Drawing.Point(183, 164);
            this.OnlinePrintConfigBox.Name = "OnlinePrintConfigBox";
            this.OnlinePrintConfigBox.Size = new System.Drawing.Size(145, 20);
            this.OnlinePrintConfigBox.TabIndex = 19;
            this.OnlinePrintConfigBox.Text = "Print Configuration";
            this.OnlinePrintConfigBox.UseVisualStyleBackColor = true;
            // 
            // FinishOnLine
            // 
            this.Controls.Add(this.OnlinePrintConfigBox);
            this.Controls.Add(this.donotSaveExitRadioButton);
            this.Controls.Add(this.saveStartRadioButton);
            this.Controls.Add(this.saveExitRadioButton);
            this.Controls.Add(this.label1);
            this.Name = "FinishOnLine";
            this.Size = new System.Drawing.Size(503, 385);
            this.Leave += new System.EventHandler(this.FinishOnLine_Leave);
            this.Controls.SetChildIndex(this.titleLabel, 0);
            this.Controls.SetChildIndex(this.m_watermarkPicture, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.saveExitRadioButton, 0);
            this.Controls.SetChildIndex(this.saveStartRadioButton, 0);
            this.Controls.SetChildIndex(this.donotSaveExitRadioButton, 0);
            this.Controls.SetChildIndex(this.OnlinePrintConfigBox, 0);
            ((System.ComponentModel.ISupportInitialize)(this.m_watermarkPicture)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
