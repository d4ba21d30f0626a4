/*
 * Wizard page for the first and last steps: a watermark picture docked along the left edge and a
 * bold title beside it, both direct children of the page. Derived pages set the title text and
 * the watermark image, and place their own controls to the right of the watermark.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR.WizardLibrary
{
    public class ExteriorWizardPage : WizardPage
    {
        protected System.Windows.Forms.Label titleLabel;
        protected System.Windows.Forms.PictureBox m_watermarkPicture;

        public ExteriorWizardPage()
        {
            InitializeComponent();
        }

        #region this method define the pattern of this Exterior wizzard page
        private void InitializeComponent()
        {
            this.titleLabel = new System.Windows.Forms.Label();
            this.m_watermarkPicture = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // titleLabel
            // 
            this.titleLabel.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.titleLabel.Location = new System.Drawing.Point(170, 8);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new System.Drawing.Size(320, 24);
            this.titleLabel.TabIndex = 0;
            // 
            // m_watermarkPicture
            // 
            this.m_watermarkPicture.Dock = DockStyle.Left;
            this.m_watermarkPicture.Location = new System.Drawing.Point(0, 0);
            this.m_watermarkPicture.Name = "m_watermarkPicture";
            this.m_watermarkPicture.Size = new System.Drawing.Size(164, 313);
            this.m_watermarkPicture.TabIndex = 1;
            this.m_watermarkPicture.TabStop = false;
            // 
            // ExteriorWizardPage
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.titleLabel);
            this.Controls.Add(this.m_watermarkPicture);
            this.Name = "ExteriorWizardPage";
            this.Size = new System.Drawing.Size(503, 313);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
