namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR
{
    partial class EditSettingsOffLine
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditSettingsOffLine));
            this.modelNumberLabel = new System.Windows.Forms.Label();
            this.parameterTreePanel = new System.Windows.Forms.Panel();
            this.parameterMenuTreeView = new System.Windows.Forms.TreeView();
            this.parameterMenuTreeLabel = new System.Windows.Forms.Label();
            this.parameterTreeSplitter = new System.Windows.Forms.Splitter();
            this.parameterHelpPanel = new System.Windows.Forms.Panel();
            this.parameterHelpRichTextBox = new System.Windows.Forms.RichTextBox();
            this.parametersHelpLabel = new System.Windows.Forms.Label();
            this.parameterHelpSplitter = new System.Windows.Forms.Splitter();
            this.parametersCopyRangePanel = new System.Windows.Forms.Panel();
            this.parametersPanelAndRangeLabelPanel = new System.Windows.Forms.Panel();
            this.parametersPanel = new System.Windows.Forms.Panel();
            this.rangePanel = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.rangeLabel = new System.Windows.Forms.Label();
            this.scanDevicesProgressBar = new System.Windows.Forms.ProgressBar();
            this.copySettingsPanel = new System.Windows.Forms.Panel();
            this.copySettingsButton = new System.Windows.Forms.Button();
            this.parametersLabelPanel = new System.Windows.Forms.Panel();
            this.paramtersLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.headerPicture)).BeginInit();
            this.headerPanelDocked.SuspendLayout();
            this.centerPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.headerPanel.SuspendLayout();
            this.parameterTreePanel.SuspendLayout();
            this.parameterHelpPanel.SuspendLayout();
            this.parametersCopyRangePanel.SuspendLayout();
            this.parametersPanelAndRangeLabelPanel.SuspendLayout();
            this.rangePanel.SuspendLayout();
            this.copySettingsPanel.SuspendLayout();
            this.parametersLabelPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // headerSeparator
            // 
            this.headerSeparator.Location = new System.Drawing.Point(0, 70);
            this.headerSeparator.Size = new System.Drawing.Size(2181, 12);
            // 
            // titleLabel
            // 
            this.titleLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.titleLabel.Size = new System.Drawing.Size(147, 24);
            this.titleLabel.Text = "Edit File Off-Line: ";
            // 
            // subtitleLabel
            // 
            this.subtitleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.subtitleLabel.Location = new System.Drawing.Point(14, 32);
            this.subtitleLabel.Size = new System.Drawing.Size(540, 33);
            this.subtitleLabel.Text = "Click a Menu in the tree to view and edit its settings.  Click Finish to save and exit.";
            // 
            // headerPicture
            // 
            this.headerPicture.Image = ((System.Drawing.Image)(resources.GetObject("headerPicture.Image")));
            this.headerPicture.Location = new System.Drawing.Point(562, 3);
            // 
            // headerPanelDocked
            // 
            this.headerPanelDocked.Size = new System.Drawing.Size(633, 88);
            // 
            // centerPanel
            // 
            this.centerPanel.Controls.Add(this.parametersCopyRangePanel);
            this.centerPanel.Controls.Add(this.parameterHelpSplitter);
            this.centerPanel.Controls.Add(this.parameterHelpPanel);
            this.centerPanel.Controls.Add(this.parameterTreeSplitter);
            this.centerPanel.Controls.Add(this.parameterTreePanel);
            this.centerPanel.Location = new System.Drawing.Point(0, 88);
            this.centerPanel.Size = new System.Drawing.Size(633, 312);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(562, 3);
            // 
            // headerPanel
            // 
            this.headerPanel.Controls.Add(this.modelNumberLabel);
            this.headerPanel.Size = new System.Drawing.Size(633, 72);
            this.headerPanel.Controls.SetChildIndex(this.headerPicture, 0);
            this.headerPanel.Controls.SetChildIndex(this.pictureBox1, 0);
            this.headerPanel.Controls.SetChildIndex(this.subtitleLabel, 0);
            this.headerPanel.Controls.SetChildIndex(this.modelNumberLabel, 0);
            this.headerPanel.Controls.SetChildIndex(this.titleLabel, 0);
            // 
            // modelNumberLabel
            // 
            this.modelNumberLabel.Font = new System.Drawing.Font("Arial", 10F);
            this.modelNumberLabel.Location = new System.Drawing.Point(158, 7);
            this.modelNumberLabel.Name = "modelNumberLabel";
            this.modelNumberLabel.Size = new System.Drawing.Size(369, 24);
            this.modelNumberLabel.TabIndex = 0;
            // 
            // parameterTreePanel
            // 
            this.parameterTreePanel.Controls.Add(this.parameterMenuTreeView);
            this.parameterTreePanel.Controls.Add(this.parameterMenuTreeLabel);
            this.parameterTreePanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.parameterTreePanel.Location = new System.Drawing.Point(0, 0);
            this.parameterTreePanel.Name = "parameterTreePanel";
            this.parameterTreePanel.Size = new System.Drawing.Size(144, 312);
            this.parameterTreePanel.TabIndex = 8;
            this.parameterTreePanel.Resize += new System.EventHandler(this.parameterTreePanel_Resize);
            // 
            // parameterMenuTreeView
            // 
            this.parameterMenuTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.parameterMenuTreeView.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.parameterMenuTreeView.HideSelection = false;
            this.parameterMenuTreeView.Location = new System.Drawing.Point(0, 16);
            this.parameterMenuTreeView.Name = "parameterMenuTreeView";
            this.parameterMenuTreeView.Size = new System.Drawing.Size(144, 296);
            this.parameterMenuTreeView.TabIndex = 11;
            this.parameterMenuTreeView.Enter += new System.EventHandler(this.parameterMenuTreeView_Enter);
            this.parameterMenuTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.parameterMenuTreeView_AfterSelect);
            this.parameterMenuTreeView.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.parameterMenuTreeView_BeforeSelect);
            // 
            // parameterMenuTreeLabel
            // 
            this.parameterMenuTreeLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.parameterMenuTreeLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.parameterMenuTreeLabel.Location = new System.Drawing.Point(0, 0);
            this.parameterMenuTreeLabel.Name = "parameterMenuTreeLabel";
            this.parameterMenuTreeLabel.Size = new System.Drawing.Size(144, 16);
            this.parameterMenuTreeLabel.TabIndex = 5;
            this.parameterMenuTreeLabel.Text = "Parameter Menus";
            // 
            // parameterTreeSplitter
            // 
            this.parameterTreeSplitter.Location = new System.Drawing.Point(144, 0);
            this.parameterTreeSplitter.MinSize = 50;
            this.parameterTreeSplitter.Name = "parameterTreeSplitter";
            this.parameterTreeSplitter.Size = new System.Drawing.Size(3, 312);
            this.parameterTreeSplitter.TabIndex = 9;
            this.parameterTreeSplitter.TabStop = false;
            // 
            // parameterHelpPanel
            // 
            this.parameterHelpPanel.Controls.Add(this.parameterHelpRichTextBox);
            this.parameterHelpPanel.Controls.Add(this.parametersHelpLabel);
            this.parameterHelpPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.parameterHelpPanel.Location = new System.Drawing.Point(481, 0);
            this.parameterHelpPanel.Name = "parameterHelpPanel";
            this.parameterHelpPanel.Size = new System.Drawing.Size(152, 312);
            this.parameterHelpPanel.TabIndex = 10;
            this.parameterHelpPanel.Resize += new System.EventHandler(this.parameterHelpPanel_Resize);
            // 
            // parameterHelpRichTextBox
            // 
            this.parameterHelpRichTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.parameterHelpRichTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.parameterHelpRichTextBox.Location = new System.Drawing.Point(0, 16);
            this.parameterHelpRichTextBox.Margin = new System.Windows.Forms.Padding(10);
            this.parameterHelpRichTextBox.Name = "parameterHelpRichTextBox";
            this.parameterHelpRichTextBox.ReadOnly = true;
            this.parameterHelpRichTextBox.RightMargin = 100;
            this.parameterHelpRichTextBox.Size = new System.Drawing.Size(152, 296);
            this.parameterHelpRichTextBox.TabIndex = 51;
            this.parameterHelpRichTextBox.TabStop = false;
            this.parameterHelpRichTextBox.Text = "";
            this.parameterHelpRichTextBox.WordWrap = false;
            this.parameterHelpRichTextBox.SizeChanged += new System.EventHandler(this.parameterHelpRichTextBox_SizeChanged);
            // 
            // parametersHelpLabel
            // 
            this.parametersHelpLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.parametersHelpLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.parametersHelpLabel.Location = new System.Drawing.Point(0, 0);
            this.parametersHelpLabel.Name = "parametersHelpLabel";
            this.parametersHelpLabel.Size = new System.Drawing.Size(152, 16);
            this.parametersHelpLabel.TabIndex = 7;
            this.parametersHelpLabel.Text = "Parameter Help";
            // 
            // parameterHelpSplitter
            // 
            this.parameterHelpSplitter.Dock = System.Windows.Forms.DockStyle.Right;
            this.parameterHelpSplitter.Location = new System.Drawing.Point(478, 0);
            this.parameterHelpSplitter.MinSize = 50;
            this.parameterHelpSplitter.Name = "parameterHelpSplitter";
            this.parameterHelpSplitter.Size = new System.Drawing.Size(3, 312);
            this.parameterHelpSplitter.TabIndex = 11;
            this.parameterHelpSplitter.TabStop = false;
            // 
            // parametersCopyRangePanel
            // 
            this.parametersCopyRangePanel.Controls.Add(this.parametersPanelAndRangeLabelPanel);
            this.parametersCopyRangePanel.Controls.Add(this.copySettingsPanel);
            this.parametersCopyRangePanel.Controls.Add(this.parametersLabelPanel);
            this.parametersCopyRangePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.parametersCopyRangePanel.Location = new System.Drawing.Point(147, 0);
            this.parametersCopyRangePanel.Name = "parametersCopyRangePanel";
            this.parametersCopyRangePanel.Size = new System.Drawing.Size(331, 312);
            this.parametersCopyRangePanel.TabIndex = 12;
            // 
            // parametersPanelAndRangeLabelPanel
            // 
            this.parametersPanelAndRangeLabelPanel.Controls.Add(this.parametersPanel);
            this.parametersPanelAndRangeLabelPanel.Controls.Add(this.rangePanel);
            this.parametersPanelAndRangeLabelPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.parametersPanelAndRangeLabelPanel.Location = new System.Drawing.Point(0, 16);
            this.parametersPanelAndRangeLabelPanel.Name = "parametersPanelAndRangeLabelPanel";
            this.parametersPanelAndRangeLabelPanel.Size = new System.Drawing.Size(331, 264);
            this.parametersPanelAndRangeLabelPanel.TabIndex = 12;
            // 
            // parametersPanel
            // 
            this.parametersPanel.AutoScroll = true;
            this.parametersPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.parametersPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.parametersPanel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.parametersPanel.Location = new System.Drawing.Point(0, 0);
            this.parametersPanel.Name = "parametersPanel";
            this.parametersPanel.Size = new System.Drawing.Size(331, 241);
            this.parametersPanel.TabIndex = 12;
            this.parametersPanel.Click += new System.EventHandler(this.parametersPanel_Click);
            // 
            // rangePanel
            // 
            this.rangePanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.rangePanel.Controls.Add(this.label1);
            this.rangePanel.Controls.Add(this.rangeLabel);
            this.rangePanel.Controls.Add(this.scanDevicesProgressBar);
            this.rangePanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.rangePanel.Location = new System.Drawing.Point(0, 241);
            this.rangePanel.Name = "rangePanel";
            this.rangePanel.Size = new System.Drawing.Size(331, 23);
            this.rangePanel.TabIndex = 12;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(6, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(46, 15);
            this.label1.TabIndex = 13;
            this.label1.Text = "Range:";
            // 
            // rangeLabel
            // 
            this.rangeLabel.AutoSize = true;
            this.rangeLabel.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rangeLabel.Location = new System.Drawing.Point(53, 0);
            this.rangeLabel.Name = "rangeLabel";
            this.rangeLabel.Size = new System.Drawing.Size(85, 15);
            this.rangeLabel.TabIndex = 14;
            this.rangeLabel.Text = "Not Applicable";
            this.rangeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // scanDevicesProgressBar
            // 
            this.scanDevicesProgressBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scanDevicesProgressBar.Location = new System.Drawing.Point(0, 0);
            this.scanDevicesProgressBar.Maximum = 100;
            this.scanDevicesProgressBar.Minimum = 0;
            this.scanDevicesProgressBar.Name = "scanDevicesProgressBar";
            this.scanDevicesProgressBar.ForeColor = System.Drawing.Color.Navy;
            this.scanDevicesProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.scanDevicesProgressBar.Size = new System.Drawing.Size(327, 19);
            this.scanDevicesProgressBar.TabIndex = 15;
            this.scanDevicesProgressBar.TabStop = false;
            this.scanDevicesProgressBar.Value = 0;
            // 
            // copySettingsPanel
            // 
            this.copySettingsPanel.Controls.Add(this.copySettingsButton);
            this.copySettingsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.copySettingsPanel.Location = new System.Drawing.Point(0, 280);
            this.copySettingsPanel.Name = "copySettingsPanel";
            this.copySettingsPanel.Size = new System.Drawing.Size(331, 32);
            this.copySettingsPanel.TabIndex = 12;
            // 
            // copySettingsButton
            // 
            this.copySettingsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.copySettingsButton.Enabled = false;
            this.copySettingsButton.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.copySettingsButton.Location = new System.Drawing.Point(6, 5);
            this.copySettingsButton.Name = "copySettingsButton";
            this.copySettingsButton.Size = new System.Drawing.Size(136, 24);
            this.copySettingsButton.TabIndex = 52;
            this.copySettingsButton.Text = "Cop&y  Settings...";
            this.copySettingsButton.Click += new System.EventHandler(this.copySettingsButton_Click);
            // 
            // parametersLabelPanel
            // 
            this.parametersLabelPanel.Controls.Add(this.paramtersLabel);
            this.parametersLabelPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.parametersLabelPanel.Location = new System.Drawing.Point(0, 0);
            this.parametersLabelPanel.Name = "parametersLabelPanel";
            this.parametersLabelPanel.Size = new System.Drawing.Size(331, 16);
            this.parametersLabelPanel.TabIndex = 19;
            // 
            // paramtersLabel
            // 
            this.paramtersLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.paramtersLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.paramtersLabel.Location = new System.Drawing.Point(0, 0);
            this.paramtersLabel.Name = "paramtersLabel";
            this.paramtersLabel.Size = new System.Drawing.Size(331, 16);
            this.paramtersLabel.TabIndex = 12;
            this.paramtersLabel.Text = "Parameters:";
            // 
            // EditSettingsOffLine
            // 
            this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "EditSettingsOffLine";
            this.Size = new System.Drawing.Size(633, 400);
            ((System.ComponentModel.ISupportInitialize)(this.headerPicture)).EndInit();
            this.headerPanelDocked.ResumeLayout(false);
            this.centerPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.headerPanel.ResumeLayout(false);
            this.parameterTreePanel.ResumeLayout(false);
            this.parameterHelpPanel.ResumeLayout(false);
            this.parametersCopyRangePanel.ResumeLayout(false);
            this.parametersPanelAndRangeLabelPanel.ResumeLayout(false);
            this.rangePanel.ResumeLayout(false);
            this.rangePanel.PerformLayout();
            this.copySettingsPanel.ResumeLayout(false);
            this.parametersLabelPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label modelNumberLabel;
        public System.Windows.Forms.Panel parameterTreePanel;
        public System.Windows.Forms.TreeView parameterMenuTreeView;
        private System.Windows.Forms.Label parameterMenuTreeLabel;
        public System.Windows.Forms.Panel parameterHelpPanel;
        public System.Windows.Forms.RichTextBox parameterHelpRichTextBox;
        private System.Windows.Forms.Splitter parameterTreeSplitter;
        private System.Windows.Forms.Splitter parameterHelpSplitter;
        public System.Windows.Forms.Panel rangePanel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label rangeLabel;
        public System.Windows.Forms.Panel parametersPanel;
        private System.Windows.Forms.Panel copySettingsPanel;
        public System.Windows.Forms.Button copySettingsButton;
        private System.Windows.Forms.Panel parametersLabelPanel;
        private System.Windows.Forms.Label paramtersLabel;
        private System.Windows.Forms.Label parametersHelpLabel;
        private System.Windows.Forms.Panel parametersPanelAndRangeLabelPanel;
        public System.Windows.Forms.Panel parametersCopyRangePanel;
        public System.Windows.Forms.ProgressBar scanDevicesProgressBar;
    }
}
