/*
 * Wizard page with a white header docked at the top above a separator: a bold title, a subtitle
 * and two 70 by 70 resource images. A fill panel sits below it. The fields are protected so
 * derived pages can set the header text and place their controls in centerPanel.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR.WizardLibrary
{
    public class InteriorWizardPage : WizardPage
    {
        protected System.Windows.Forms.GroupBox headerSeparator;
        protected System.Windows.Forms.Label titleLabel;
        protected System.Windows.Forms.Label subtitleLabel;
        protected System.Windows.Forms.PictureBox headerPicture;
        protected System.Windows.Forms.Panel headerPanelDocked;
        protected System.Windows.Forms.Panel centerPanel;
        protected System.Windows.Forms.PictureBox pictureBox1;
        protected System.Windows.Forms.Panel headerPanel;

        public InteriorWizardPage()
        {
            InitializeComponent();
        }

        #region this method define the pattern of this Interior wizzard page
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(InteriorWizardPage));
            this.headerSeparator = new System.Windows.Forms.GroupBox();
            this.headerPanel = new System.Windows.Forms.Panel();
            this.titleLabel = new System.Windows.Forms.Label();
            this.subtitleLabel = new System.Windows.Forms.Label();
            this.headerPicture = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.headerPanelDocked = new System.Windows.Forms.Panel();
            this.centerPanel = new System.Windows.Forms.Panel();
            this.headerPanel.SuspendLayout();
            this.headerPanelDocked.SuspendLayout();
            this.SuspendLayout();
            // 
            // headerSeparator
            // 
            this.headerSeparator.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.headerSeparator.Location = new System.Drawing.Point(0,73);

            this.headerSeparator.Name = "headerSeparator";
            this.headerSeparator.Size = new System.Drawing.Size(504, 8);
            this.headerSeparator.TabIndex = 3;
            this.headerSeparator.TabStop = false;

            // 
            // headerPanel
            // 
            this.headerPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.headerPanel.BackColor = System.Drawing.Color.White;
            this.headerPanel.Controls.Add(this.titleLabel);
            this.headerPanel.Controls.Add(this.subtitleLabel);
            this.headerPanel.Controls.Add(this.headerPicture);
            this.headerPanel.Controls.Add(this.pictureBox1);
            this.headerPanel.Location = new System.Drawing.Point(0,0);
            this.headerPanel.Name = "headerPanel";
            this.headerPanel.Size = new System.Drawing.Size(504, 74);
            this.headerPanel.TabIndex = 0;

            // 
            // titleLabel
            // 
            this.titleLabel.BackColor = System.Drawing.Color.White;
            this.titleLabel.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.titleLabel.Location = new System.Drawing.Point(8, 8);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new System.Drawing.Size(410, 16);
            this.titleLabel.TabIndex = 1;
            this.titleLabel.Text = "Sample Header Title";
            
            // 
            // subtitleLabel
            // 
            this.subtitleLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.subtitleLabel.BackColor = System.Drawing.Color.White;
            this.subtitleLabel.Location = new System.Drawing.Point(15, 32);
            this.subtitleLabel.Name = "subtitleLabel";
            this.subtitleLabel.Size = new System.Drawing.Size(395, 26);
            this.subtitleLabel.TabIndex = 2;
            this.subtitleLabel.Text = "Sample header subtitle will help a user complete a certain task in the Sample wiza" +
                "rd by clarifying the task in some way.";
            // 
            // headerPicture
            // 
            this.headerPicture.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.headerPicture.BackColor = System.Drawing.Color.White;
            this.headerPicture.Image = ((System.Drawing.Image)(resources.GetObject("headerPicture.Image")));
            this.headerPicture.Location = new System.Drawing.Point(426, 2);
            this.headerPicture.Name = "headerPicture";
            this.headerPicture.Size = new System.Drawing.Size(70, 70);
            this.headerPicture.TabIndex = 4;
            this.headerPicture.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.pictureBox1.BackColor = System.Drawing.Color.White;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(430, 2);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(70, 70);
            this.pictureBox1.TabIndex = 5;
            this.pictureBox1.TabStop = false;
            // 
            // headerPanelDocked
            // 
            this.headerPanelDocked.Controls.Add(this.headerPanel);
            this.headerPanelDocked.Controls.Add(this.headerSeparator);
            this.headerPanelDocked.Dock = DockStyle.Top;
            this.headerPanelDocked.Location = new System.Drawing.Point(0, 0);
            this.headerPanelDocked.Name = "headerPanelDocked";
            this.headerPanelDocked.Size = new System.Drawing.Size(504, 82);
            this.headerPanelDocked.TabIndex = 4;
            //
            // centerPanel
            //            
            this.centerPanel.Dock = DockStyle.Fill;
            this.centerPanel.Location = new System.Drawing.Point(0,82);
            this.centerPanel.Name = "centerPanel";
            this.centerPanel.Size = new System.Drawing.Size(504, 270);
            this.centerPanel.TabIndex = 5;
            
            // 
            // InteriorWizardPage
            //            
            this.Controls.Add(this.centerPanel);
            this.Controls.Add(this.headerPanelDocked);
            this.Name = "InteriorWizardPage";
            this.Size = new System.Drawing.Size(504, 352);
            this.headerPanel.ResumeLayout(false);
            this.headerPanelDocked.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
