/*
 * Hosts the wizard page on which a connected device's parameter menus are shown and edited live.
 * When recreateTree is set, OnSetActive clears the tree and parameter controls, resets the
 * progress bar and starts the ShowProgress and UpdateUI threads. Otherwise it only calls
 * StartTimer again. Next and Back move the tree selection across visible nodes and leave the page
 * once no suitable node remains; leaving also sets recreateTree and calls StopTimer. Finish and a
 * confirmed Cancel also set recreateTree, so the next activation rebuilds everything. Splitter
 * drags write the three column widths into Welcome.userSettings.editSettingsWindowKeys.
 */
namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR {
	using System;
	using System.Drawing;
	using System.Collections;
	using System.Threading;  
	using System.ComponentModel;
	using System.Windows.Forms;
	using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WizardLibrary;
	using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;
	using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary;

	/// <summary>
	/// Summary description for EditSettingsOnLine.
	/// </summary>
	public partial class EditSettingsOnLine : InteriorWizardPage
	{
		public bool UIThreadIsAlive = true;
		/// <summary>
		/// OnSetActive replaces this reference with a new thread running UpdateUI on each rebuild
		/// of the tree, and starts it under the name EditDevicesOnlineUIThread.
		/// </summary>
		public Thread updateUIThread;

		//Thread started during discovery when ProgressBar advances
		private Thread discoveryProgressThread;	

		//To handle online timer calls
		ArrayList currentControlList;
		/// <summary>
		/// creates timer callback delegate
		/// type of the delegate is System.Threading.TimerCallback
		/// signature of the associated method is defined in System.Threading.TimerCallback class
		/// </summary>
		System.Threading.TimerCallback timerDelegate;
		/// <summary>
		/// creates an instance of the autoResetEvent
		/// type of the variable is System.Threading.AutoResetEvent
		/// this object maintains state variable in a boolean variable 
		/// indirection indicates thread is waiting and signal thread		
		/// </summary>
		private AutoResetEvent autoEvent;
		/// <summary>
		/// /// create an instance of timer
		/// type of the varible is the System.Threading.Timer
		/// passes a                    
		///     
		///         callback TimerDelegate
		///                 a variable of type object that contains information associated with this timer
		///                 a variable of type integer specifing how timer call is delayed to start
		///                 a variable of type integer specifing  periodic timer calls
		///                    
		///         to the constructer
		///         
		/// </summary>
		private System.Threading.Timer stateTimer; 

		//Instantiate Static Variables
		static int locXOfMemberValue;
		static int locYOfMemberValue;
		static int locXOfPresentationLabel;
		static int locYOfPresentationLabel;
		/// <summary>
		/// These are static, so every instance of the page shares one set of menu names, menu IDs
		/// and label positions.
		/// </summary>
		static string[] listOfMenuInstances;
		static int[] listOfMenuInstanceID;

		//Instantiate Local Variables
		private int selectedmenuID = -1;

		//Instantiate Referenced Objects	
		System.Windows.Forms.TreeViewEventArgs    eNode;
		private CopySettings copySettings;

		//To handle proper copying of parametervalues
		public Thread updateCopyingProgressBarThread;
		private int  progressRatioValue = 0;
		private int copyProgressCounter = 0;
		public int previousResult = 0;
		public double ratio = 0;

		//Declare Class Objects 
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
		/// <summary>
		/// This bar is docked Fill inside rangePanel, so it covers the same strip as the Range
		/// labels. OnSetActive resets it to 0 of 0..100 on every rebuild, inside a lock on the bar
		/// itself.
		/// </summary>
		public System.Windows.Forms.ProgressBar scanDevicesProgressBar;  
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// A stored width of -1 means no width has been saved yet. Each -1 is replaced by the width
		/// the designer gives the matching panel, so afterwards all three keys hold real pixel
		/// widths.
		/// </summary>
		public EditSettingsOnLine()
		{
			//This call is required by the Windows.Forms Designer.
			InitializeComponent();
          
			// This must run after InitializeComponent, which creates the panels read here. For
			// example, a tree width of -1 becomes 144, and a center width of -1 becomes 345.
			if(Welcome.userSettings.editSettingsWindowKeys.parameterTreeWidth == -1)
				//Set parameterTreeWidth window value to default widths 
				Welcome.userSettings.editSettingsWindowKeys.parameterTreeWidth = parameterTreePanel.Width;

			if(Welcome.userSettings.editSettingsWindowKeys.helpPanelWidth == -1)		
				//Set helpPanelWidth window value to default widths 
				Welcome.userSettings.editSettingsWindowKeys.helpPanelWidth = parameterHelpPanel.Width;

			if(Welcome.userSettings.editSettingsWindowKeys.centerPanelWidth == -1)
				//Set centerPanelWidth window value to default widths 
				Welcome.userSettings.editSettingsWindowKeys.centerPanelWidth = parametersCopyRangePanel.Width;

		}

		#region Dispose and InitializeComponent methods
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Child components are released only on an explicit dispose, not when called from a
			// finalizer.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			// The base call always runs, so the inherited header and center panels are released in
			// both cases.
			base.Dispose( disposing );
		}
		/// <summary>
		/// Lays out three columns inside centerPanel: the tree docked left, help docked right, and
		/// the parameters column filling the rest, with 3-pixel splitters between them (MinSize
		/// 50). The fill panel is added first, so it is docked last and takes what is left over:
		/// 144 + 3 + 345 + 3 + 155 = 650. Both side panels get Resize handlers, which save the
		/// widths.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditSettingsOnLine));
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
			this.headerSeparator.Size = new System.Drawing.Size(2110, 8);
			// 
			// titleLabel
			// 
			this.titleLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.titleLabel.Size = new System.Drawing.Size(372, 24);
			this.titleLabel.Text = "Edit Device Settings On-Line - Model Number:";
			// 
			// subtitleLabel
			// 
			this.subtitleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.subtitleLabel.Location = new System.Drawing.Point(14, 32);
			this.subtitleLabel.Size = new System.Drawing.Size(548, 37);
			this.subtitleLabel.Text = "Click a Menu in the tree to view and edit its settings.  Click Finish to save and exit.";
			// 
			// headerPicture
			// 
			this.headerPicture.Image = ((System.Drawing.Image)(resources.GetObject("headerPicture.Image")));
			this.headerPicture.Location = new System.Drawing.Point(580, 3);
			// 
			// headerPanelDocked
			// 
			this.headerPanelDocked.Size = new System.Drawing.Size(650, 83);
			// 
			// centerPanel
			// 
			this.centerPanel.Controls.Add(this.parametersCopyRangePanel);
			this.centerPanel.Controls.Add(this.parameterHelpSplitter);
			this.centerPanel.Controls.Add(this.parameterHelpPanel);
			this.centerPanel.Controls.Add(this.parameterTreeSplitter);
			this.centerPanel.Controls.Add(this.parameterTreePanel);
			this.centerPanel.Location = new System.Drawing.Point(0, 83);
			this.centerPanel.Size = new System.Drawing.Size(650, 319);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Location = new System.Drawing.Point(579, 3);
			// 
			// headerPanel
			// 
			this.headerPanel.Controls.Add(this.modelNumberLabel);
			this.headerPanel.Size = new System.Drawing.Size(650, 72);
			this.headerPanel.Controls.SetChildIndex(this.headerPicture, 0);
			this.headerPanel.Controls.SetChildIndex(this.subtitleLabel, 0);
			this.headerPanel.Controls.SetChildIndex(this.titleLabel, 0);
			this.headerPanel.Controls.SetChildIndex(this.pictureBox1, 0);
			this.headerPanel.Controls.SetChildIndex(this.modelNumberLabel, 0);
			// 
			// modelNumberLabel
			// 
			this.modelNumberLabel.Font = new System.Drawing.Font("Arial", 10F);
			this.modelNumberLabel.Location = new System.Drawing.Point(379, 10);
			this.modelNumberLabel.Name = "modelNumberLabel";
			this.modelNumberLabel.Size = new System.Drawing.Size(183, 19);
			this.modelNumberLabel.TabIndex = 0;
			// 
			// parameterTreePanel
			// 
			this.parameterTreePanel.Controls.Add(this.parameterMenuTreeView);
			this.parameterTreePanel.Controls.Add(this.parameterMenuTreeLabel);
			this.parameterTreePanel.Dock = System.Windows.Forms.DockStyle.Left;
			this.parameterTreePanel.Location = new System.Drawing.Point(0, 0);
			this.parameterTreePanel.Name = "parameterTreePanel";
			this.parameterTreePanel.Size = new System.Drawing.Size(144, 319);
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
			this.parameterMenuTreeView.Size = new System.Drawing.Size(144, 303);
			this.parameterMenuTreeView.TabIndex = 11;
			this.parameterMenuTreeView.Enter += new System.EventHandler(this.parameterMenuTreeView_Enter);
			this.parameterMenuTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.parameterMenuTreeView_AfterSelect);
			this.parameterMenuTreeView.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.parameterMenuTreeView_BeforeSelect);
			// 
			// parameterMenuTreeLabel
			// 
			this.parameterMenuTreeLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.parameterMenuTreeLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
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
			this.parameterTreeSplitter.Size = new System.Drawing.Size(3, 319);
			this.parameterTreeSplitter.TabIndex = 9;
			this.parameterTreeSplitter.TabStop = false;
			// 
			// parameterHelpPanel
			// 
			this.parameterHelpPanel.Controls.Add(this.parameterHelpRichTextBox);
			this.parameterHelpPanel.Controls.Add(this.parametersHelpLabel);
			this.parameterHelpPanel.Dock = System.Windows.Forms.DockStyle.Right;
			this.parameterHelpPanel.Location = new System.Drawing.Point(495, 0);
			this.parameterHelpPanel.Name = "parameterHelpPanel";
			this.parameterHelpPanel.Size = new System.Drawing.Size(155, 319);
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
			this.parameterHelpRichTextBox.Size = new System.Drawing.Size(155, 303);
			this.parameterHelpRichTextBox.TabIndex = 51;
			this.parameterHelpRichTextBox.TabStop = false;
			this.parameterHelpRichTextBox.Text = "";
			this.parameterHelpRichTextBox.WordWrap = false;
			this.parameterHelpRichTextBox.SizeChanged += new System.EventHandler(this.parameterHelpRichTextBox_SizeChanged);
			// 
			// parametersHelpLabel
			// 
			this.parametersHelpLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.parametersHelpLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.parametersHelpLabel.Location = new System.Drawing.Point(0, 0);
			this.parametersHelpLabel.Name = "parametersHelpLabel";
			this.parametersHelpLabel.Size = new System.Drawing.Size(155, 16);
			this.parametersHelpLabel.TabIndex = 7;
			this.parametersHelpLabel.Text = "Parameter Help";
			// 
			// parameterHelpSplitter
			// 
			this.parameterHelpSplitter.Dock = System.Windows.Forms.DockStyle.Right;
			this.parameterHelpSplitter.Location = new System.Drawing.Point(492, 0);
			this.parameterHelpSplitter.MinSize = 50;
			this.parameterHelpSplitter.Name = "parameterHelpSplitter";
			this.parameterHelpSplitter.Size = new System.Drawing.Size(3, 319);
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
			this.parametersCopyRangePanel.Size = new System.Drawing.Size(345, 319);
			this.parametersCopyRangePanel.TabIndex = 12;
			// 
			// parametersPanelAndRangeLabelPanel
			// 
			this.parametersPanelAndRangeLabelPanel.Controls.Add(this.parametersPanel);
			this.parametersPanelAndRangeLabelPanel.Controls.Add(this.rangePanel);
			this.parametersPanelAndRangeLabelPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.parametersPanelAndRangeLabelPanel.Location = new System.Drawing.Point(0, 16);
			this.parametersPanelAndRangeLabelPanel.Name = "parametersPanelAndRangeLabelPanel";
			this.parametersPanelAndRangeLabelPanel.Size = new System.Drawing.Size(345, 271);
			this.parametersPanelAndRangeLabelPanel.TabIndex = 12;
			// 
			// parametersPanel
			// 
			this.parametersPanel.AutoScroll = true;
			this.parametersPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.parametersPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.parametersPanel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.parametersPanel.Location = new System.Drawing.Point(0, 0);
			this.parametersPanel.Name = "parametersPanel";
			this.parametersPanel.Size = new System.Drawing.Size(345, 248);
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
			this.rangePanel.Location = new System.Drawing.Point(0, 248);
			this.rangePanel.Name = "rangePanel";
			this.rangePanel.Size = new System.Drawing.Size(345, 23);
			this.rangePanel.TabIndex = 12;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(6, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(46, 15);
			this.label1.TabIndex = 13;
			this.label1.Text = "Range:";
			// 
			// rangeLabel
			// 
			this.rangeLabel.AutoSize = true;
			this.rangeLabel.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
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
			this.scanDevicesProgressBar.ForeColor=System.Drawing.Color.Navy;
			this.scanDevicesProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
			this.scanDevicesProgressBar.Size = new System.Drawing.Size(341, 19);
			this.scanDevicesProgressBar.TabIndex = 15;
			this.scanDevicesProgressBar.TabStop = false;
			this.scanDevicesProgressBar.Value = 0;
			// 
			// copySettingsPanel
			// 
			this.copySettingsPanel.Controls.Add(this.copySettingsButton);
			this.copySettingsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.copySettingsPanel.Location = new System.Drawing.Point(0, 287);
			this.copySettingsPanel.Name = "copySettingsPanel";
			this.copySettingsPanel.Size = new System.Drawing.Size(345, 32);
			this.copySettingsPanel.TabIndex = 12;
			// 
			// copySettingsButton
			// 
			this.copySettingsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.copySettingsButton.Enabled = false;
			this.copySettingsButton.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.copySettingsButton.Location = new System.Drawing.Point(11, 5);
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
			this.parametersLabelPanel.Size = new System.Drawing.Size(345, 16);
			this.parametersLabelPanel.TabIndex = 19;
			// 
			// paramtersLabel
			// 
			this.paramtersLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.paramtersLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.paramtersLabel.Location = new System.Drawing.Point(0, 0);
			this.paramtersLabel.Name = "paramtersLabel";
			this.paramtersLabel.Size = new System.Drawing.Size(345, 16);
			this.paramtersLabel.TabIndex = 12;
			this.paramtersLabel.Text = "Parameters:";
			// 
			// EditSettingsOnLine
			// 
			this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "EditSettingsOnLine";
			this.Size = new System.Drawing.Size(650, 402);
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

		#region Wizard Event Handler Methods

		/// <summary>
		/// Clears WatbusAPI.failedElementList under a lock on the WatbusAPI type on every
		/// activation. The rebuild branch starts both threads, sleeps 20 ms, clears recreateTree
		/// and creates currentControlList. After either branch, base.OnSetActive must succeed
		/// before Back, Next and Finish are enabled.
		/// </summary>
		protected  internal override bool OnSetActive()
		{
			try
			{
				// This swaps the header images: pictureBox1 is hidden, and headerPicture is shown
				// and raised above the other header controls.
				pictureBox1.Visible  = false;
				headerPicture.Visible = true;
				headerPicture.BringToFront();
        
				//Lock Failed ElementList
				lock(typeof(WatbusAPI))
					//Clearing failedElementList
					WatbusAPI.failedElementList.Clear();

				// FoundDevices detached these handlers for the scan; the edit page reports
				// failures and exception replies through them again.
				WatbusAPI.commFailureEvent -= FoundDevices.commFailureEventHandler;
				WatbusAPI.responseExceptionEvent -= FoundDevices.responseExceptionEventHandler;
				WatbusAPI.commFailureEvent += FoundDevices.commFailureEventHandler;
				WatbusAPI.responseExceptionEvent += FoundDevices.responseExceptionEventHandler;

				//when parameterMenuTreeView needs to be recreated
				if(recreateTree == true)
				{
					//Set the Model Number
					modelNumberLabel.Text = WatbusAPI.modelNumber;

					//Clear any previous nodes on tree 
					parameterMenuTreeView.Nodes.Clear();

					//Clear any previous controls on ui 
					if(parametersPanel.Controls != null)
						parametersPanel.Controls.Clear();

					//Lock EditSettingsOnLine
					lock(typeof(EditSettingsOnLine))
						// Reset the discovery progress counter
						discoveryProgressCounter = 0;              

					//Lock ProgressBar
					lock(scanDevicesProgressBar)
					{
						// Set the initial value for the progress bar.
						scanDevicesProgressBar.Value = 0;

						// Set the minimum value of the progress bar.
						scanDevicesProgressBar.Minimum = 0;

						// Set the maximum value of the progress bar.
						scanDevicesProgressBar.Maximum = 100;
					}

					//Create thread for displaying discovery progress
					discoveryProgressThread = new Thread(new ThreadStart(this.ShowProgress));

					//Give a name to the thread 
					discoveryProgressThread.Name = "DiscoveryProgressThread";

					//Start discovery Progress Thread
					discoveryProgressThread.Start();

					//Create ui updation thread
					updateUIThread = new Thread(new ThreadStart(this.UpdateUI));

					//Give a name to the thread
					updateUIThread.Name = "EditDevicesOnlineUIThread";

					//Start the thread
					updateUIThread.Start();

					//Sleep for 20 mills
					System.Threading.Thread.Sleep(20);

					//No Need to recreate tree hereafter --untill configure device menu list pressed
					recreateTree = false;

					//Create ArrayList to keep track of current controls
					currentControlList = new ArrayList();

				}//End of recreateTree = true; ie., recreation of tree if from Connect Existing Device
				else if(recreateTree == false)
				{
					//Start the Periodic Timer again
					StartTimer();
				}    
            
				//Call base class OnSetActive for the settings
				if(base.OnSetActive() == false)
					//Return false if onsetactive fails
					return false;

				//Update Wizard Buttons
				Wizard.SetWizardButtons(WizardLibrary.WizardButton.Back | WizardLibrary.WizardButton.Next | WizardLibrary.WizardButton.Finish);

				//Return true on Successful Set Active
				return true;

			}//End of Try
			//Catch any exception return false
			catch(Exception e)
			{
				// Any exception, including one from the threads' creation or the base call, is
				// logged and reported as false, the same result a base failure gives.
				string error = "Exception in OnSetActive Method of EditSettingsOnLine.cs due to: "+e.Message;
				ErrorLog.WriteLogLine(error);
				//Return false -- On OnSetActive failure
				return false;
			}//End of Try Catch
		}
		//End of OnSetActive()


		/// <summary>
		/// In this method final settings of monitoring device are saved to eeprom
		/// </summary>
		protected internal override string OnWizardNext()
		{
			//Set return to FinishOnLine
			string returnString = "FinishOnLine";
			//Selected TreeNode Enumerator
			TreeNode selctedTreeNode;

			// Next walks forward from the selected node through visible nodes until CalculateLevel
			// reports 4, then selects that node. It returns null so the page stays. With an empty
			// tree or no selection it also returns null and does nothing.
			try
			{
				//If tree view has some nodes to navigate
				if(parameterMenuTreeView.Nodes != null && parameterMenuTreeView.Nodes.Count > 0 && parameterMenuTreeView.SelectedNode != null )
				{
					//If there are visibile nodes in the tree
					if(parameterMenuTreeView.SelectedNode.NextVisibleNode != null)
					{	
						//Set the selected node to next visibile node
						selctedTreeNode = parameterMenuTreeView.SelectedNode.NextVisibleNode;
                    
						//While all the visibile nodes have not been traversed
						while(CalculateLevel(selctedTreeNode) != 4)
						{
							//If there are no visibile nodes then break
							if(selctedTreeNode.NextVisibleNode == null)
								//Break the while loop
								break;

							//Get the visibility of the next node
							selctedTreeNode = selctedTreeNode.NextVisibleNode;                        
						}//End of While

						//If the corresponding level is a menu level which satisfy safety option 
						if(CalculateLevel(selctedTreeNode) == 4)
							//Set the selected node tree node
							parameterMenuTreeView.SelectedNode = selctedTreeNode;
						else
						{
							//Recreate the tree on next timecall
							recreateTree = true;

							//Stop the timerevent so that the current edited page is no longer updated
							StopTimer();

							// The walk reached the last visible node without finding level 4. The
							// page is left for FinishOnLine, and the tree is rebuilt on the next
							// activation.
							return returnString;
						}//End of if there is not any more menu levels

					}//End of if there nodes exists in the TreeView
					else
					{
						//Recreate the tree on next timecall
						recreateTree = true;

						//Stop the timerevent so that the current edited page is no longer updated
						StopTimer();


						// The selection is already the last visible node, so there is nothing left
						// to step to.
						return returnString;
					}//End of if there are no more nodes in the TreeView

				}//End of if there no more nodes in the tree to navigate

				//Default return
				return null;
			}//End of Try
			catch(Exception e)
			{
				// A failure is logged and treated like a normal stay on this page.
				string error = "Exception in OnWizardNext Method of EditSettingsOnLine.cs due to: "+e.Message;
				ErrorLog.WriteLogLine(error);
				//Default return
				return null;
			}//End of Try Catch
		}

        
		/// <summary>
		/// Back sets recreateTree before anything else, so the flag is true even when the selection
		/// only moves within the tree. The backward walk accepts a level-4 node, or a level-1 node,
		/// which Next never stops at. With at most one root node it returns FoundDevices at once.
		/// </summary>
		protected internal override string OnWizardBack() 
		{
			//Recreate the tree on next timecall
			recreateTree = true;
			//Set Return String to FoundDevices
			string returnString = "FoundDevices";
			//Local Variables used inside this function
			int discoveryLevel;
			//Selected TreeNode Enumerator
			TreeNode selctedTreeNode;

			// If the tree has no selection, CalculateLevel or SelectedNode.Index can throw here.
			// The catch then logs the error and returns null.
			try
			{
				//If tree view has some nodes to navigate
				if(parameterMenuTreeView.Nodes != null)
				{
					//If there are more than one Nodes in tree
					if(parameterMenuTreeView.Nodes.Count > 1)
					{
						//Get the level of the currently selected tree node
						discoveryLevel = CalculateLevel(parameterMenuTreeView.SelectedNode);     
            
						//Evaluate the level in the tree
						switch(discoveryLevel)
						{
							// For a level-2 selection at index i > 0, this fully expands child i-1
							// of the first root node, so its nodes become visible to the backward
							// walk. For example, index 3 expands Nodes[0].Nodes[2].
							case 2:
								//For opening up the Device Under Settings  
								if(parameterMenuTreeView.SelectedNode.Index > 0 && parameterMenuTreeView.Nodes[0].Nodes[parameterMenuTreeView.SelectedNode.Index-1] != null)
									//Make the Device Under Settings visible
									parameterMenuTreeView.Nodes[0].Nodes[parameterMenuTreeView.SelectedNode.Index-1].ExpandAll();
								break;
							// A level-3 selection has its parent expanded, so the walk can step
							// back into that menu.
							case 3:
								//For opening up the Parent of Menu ON the tree
								if(parameterMenuTreeView.SelectedNode.Parent != null)
									//Expand the parent menu on the tree
									parameterMenuTreeView.SelectedNode.Parent.Expand();
								break;
						}//End of Switch

						//Not to disturb the first item in the tree
						if(parameterMenuTreeView.SelectedNode == parameterMenuTreeView.Nodes[0])
						{
							//Stop the timer
							StopTimer();

							// Stepping back from the first root node always leaves the page for
							// FoundDevices.
							return returnString;
						}//End of if on parameterMenuTreeView.SelectedNode == parameterMenuTreeView.Nodes[0


						else
						{
							//Set the selected node to previous visibile node
							selctedTreeNode = parameterMenuTreeView.SelectedNode.PrevVisibleNode;
                    
							//While all the visibile nodes have not been traversed
							while(CalculateLevel(selctedTreeNode) != 4)
							{
								//Break if previous visibile node has not existed already
								if(selctedTreeNode.PrevVisibleNode == null)
									//Break the while loop
									break;
                        
								//Get the visibility of the prev node
								selctedTreeNode = selctedTreeNode.PrevVisibleNode;
							}//End of While
                    
							//If the corresponding level is a menu level which satisfy safety option or its the TRMI (Device Configuration Options) level
							if(CalculateLevel(selctedTreeNode) == 4 || CalculateLevel(selctedTreeNode) == 1)
							{
								//Set the selected node tree node
								parameterMenuTreeView.SelectedNode = selctedTreeNode;
							}//End of CalculateLevel(selctedTreeNode) == 4
							else
							{
								//Stop the timerevent so that the current edited page is no longer updated 
								StopTimer();

								// No level-4 or level-1 node lies before the selection, so the
								// page returns to FoundDevices.
								return returnString;
							}//End of else not a menu level

						}//End of else not on parameterMenuTreeView.SelectedNode == parameterMenuTreeView.Nodes[0]

					}//End of on parameterMenuTreeView has minimum nodes
					else
					{
						StopTimer();
						//Return the returnString
						return returnString; 
					}//End of what if there is just one node in the TreeView

				}//End of on condition where parameterMenuTreeView.Nodes != null

				//Default return
				return null;
			}//End of Try
			catch(Exception e)
			{
				// The error is logged, and null keeps the wizard on this page.
				string error = "Exception in OnWizardBack Method of EditSettingsOnLine.cs due to: "+e.Message;
				ErrorLog.WriteLogLine(error);
				//Default return
				return null;
			}//End of Try Catch
		}//End of OnWizardBack()
    
		/// <summary>
		/// Always returns FinishOnLine. If StopTimer throws, the error is only logged, and
		/// recreateTree has already been set by then.
		/// </summary>
		protected internal override string OnWizardFinish() 
		{  
			try
			{  
				//Recreate the tree on next timecall
				recreateTree = true;

				//Stop the timer
				StopTimer();
			}
			catch(Exception e)
			{
				string error = "Exception in OnWizardFinish Method of EditSettingsOnLine.cs due to: "+e.Message;
				ErrorLog.WriteLogLine(error);
			}
        
			return  "FinishOnLine";
		}//End of OnWizardFinish()

		#endregion

		#region Other Event Handler
		/// <summary>
		/// Skipped while WizardForm.inActivatePage or inResizePage is set, so layout changes made
		/// during activation or resizing are not saved. Because a drag changes the center width
		/// too, all three widths are stored. For example, dragging the tree to 200 pixels stores
		/// 200, and it stores the center width as 289 (650 - 200 - 3 - 3 - 155). A width of exactly
		/// 144, 331 or 152 is not written, so the previously stored value stays.
		/// </summary>
		private void parameterTreePanel_Resize(object sender, System.EventArgs e)
		{
			//If not in Init and Creation operation
			if(!WizardForm.inActivatePage && !WizardForm.inResizePage)
			{
				//Set settings parameter only if the size has a deviation from default settings
				if(parameterTreePanel.Width != 144)
					Welcome.userSettings.editSettingsWindowKeys.parameterTreeWidth = parameterTreePanel.Width;

				//Setting center panel width
				if(parametersCopyRangePanel.Width != 331)
					Welcome.userSettings.editSettingsWindowKeys.centerPanelWidth = parametersCopyRangePanel.Width;

				//Setting helpe panel width
				if(parameterHelpPanel.Width != 152)
					Welcome.userSettings.editSettingsWindowKeys.helpPanelWidth = parameterHelpPanel.Width;
			}//End of Init and Creation operation
		}//End of parameterTreePanel_Resize() Event Handler

		/// <summary>
		/// Same rules as parameterTreePanel_Resize, applied when the help splitter is dragged.
		/// Widths equal to 144, 331 or 152 leave their stored keys unchanged.
		/// </summary>
		private void parameterHelpPanel_Resize(object sender, System.EventArgs e)
		{
			//If not in Init and Creation operation
			if(!WizardForm.inActivatePage && !WizardForm.inResizePage)
			{
				//Set settings parameter only if the size has a deviation from default settings
				if(parameterTreePanel.Width != 144)
					Welcome.userSettings.editSettingsWindowKeys.parameterTreeWidth = parameterTreePanel.Width;

				//Setting center panel width
				if(parametersCopyRangePanel.Width != 331)
					Welcome.userSettings.editSettingsWindowKeys.centerPanelWidth = parametersCopyRangePanel.Width;

				//Setting helpe panel width
				if(parameterHelpPanel.Width != 152)
				{
					//Setting panel width
					Welcome.userSettings.editSettingsWindowKeys.helpPanelWidth = parameterHelpPanel.Width;
				}
			}//End of Init and Creation operation
		}//End of parameterHelpPanel_Resize() Event Handler

		//This method brings up messagebox, asking to confirm exit
		protected internal override string OnWizardCancel()
		{   
			//Variable to hold the dialog result value
			DialogResult result;

			//Get the user Result
			result = MessageBox.Show(this, "Do you really want to exit?", "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			
			//if user press No
			if(result == DialogResult.No)
			{
				//Return on dialogResult = No
				return null;
			}//On Cancel Event

			//On DialogResult = Yes
			
			//Recreate the tree on next timecall
			recreateTree = true;

			//Return Quit
			return "Quit";
		}//End o OnWizardCancel()
		#endregion
	}//End of Class
}//End of Namespace
