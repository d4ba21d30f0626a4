/*
 * Fills two list boxes with the same menu instance names, preselects a source in From and a
 * different target in To, and keeps at least one target selected while the user edits. Copy
 * rejects any target that equals the source; otherwise it sets copyToBeDone and closes the form.
 * Cancel clears copyToBeDone and closes. After the form closes, callers read copyToBeDone and the
 * public list boxes. Resizing splits the width between the two lists and stores the form size in
 * Welcome.userSettings. Several selection indices and menuIDOFMembers are static, so they carry
 * over from one instance of the form to the next.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;
namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR
{
	/// <summary>
	/// Copy Menu settings From one instance to others
	/// </summary>
	public class CopySettings : System.Windows.Forms.Form
	{
		/// <summary>
		/// Result of copying one instance to a target; the highest code over all targets is
		/// reported.
		/// </summary>
		public enum ErrorCodes
		{
			_1copySuccess = 1,
			_2ParameterNotFound = 2,
			_3partiallyCopied = 3,
			_4unableToCopy = 4
		}
		#region Data Members
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		/// <summary>
		/// Public so the code that opened the form can read the chosen source and targets, together
		/// with the ID array kept in each list's Tag.
		/// </summary>
		public System.Windows.Forms.ListBox copyFromListBox;
		public System.Windows.Forms.ListBox copyToListBox;
		private System.Windows.Forms.Panel listBoxPanel;
		private System.Windows.Forms.Panel copyFromPanel;
		private System.Windows.Forms.Panel copyToPanel;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button helpButton;
		private System.Windows.Forms.Button copyButton;
		private System.ComponentModel.Container components;
		/// <summary>
		/// Set to true only by copyButton_Click after a valid selection; every other way out of the
		/// form leaves it false.
		/// </summary>
		public bool copyToBeDone;
		private static int selectedIndexOfCopyToListView = 0;
		private static int selectedIndexOfCopyFromListView = 0;
		/// <summary>
		/// The last To index that was the only selection, restored when the user deselects every
		/// target; being static, it survives between instances.
		/// </summary>
		private static int indexOfCopyToListBoxNeededForAtleastOneSelection = 0;//this variable is used only if a copy to selection is missing or return
		/// <summary>
		/// Overwritten by every constructor call, so it always holds the menuID of the most
		/// recently created form.
		/// </summary>
		public static int menuIDOFMembers = -1;
		#endregion
		/// <summary>
		/// Initializes a new instance of the CopySettings form.
		/// </summary>
		/// <param name="menuID">To know to which to which value range does this menu belong ie whether Setpoint or alarm etc</param>
		/// <param name="listOfMenuInstances">String of type "Setpoint1" etc</param>
		/// <param name="listOfMenuInstancesID">IDs of the menu instances, stored in the Tag of both list boxes</param>
		public CopySettings(int menuID, string[] listOfMenuInstances, int[] listOfMenuInstancesID)
		{
			InitializeComponent();
			this.MinimumSize = new System.Drawing.Size(378,145);
			try
			{
				this.copyToBeDone = false;
				CopySettings.menuIDOFMembers = menuID;
				// Both lists reference the same ID array, and items are added to both in the same
				// order, so an index means the same instance in either list.
				this.copyFromListBox.Tag = this.copyToListBox.Tag = listOfMenuInstancesID;
				if(listOfMenuInstances != null)
				{
					// The last entry is not an item; it names the instance to preselect in From.
					// For {"Setpoint1","Setpoint2","Setpoint3","Setpoint2"}, three items are added
					// and From index 1 is selected. For an empty array nothing is added, and the
					// checks below select nothing because Items.Count-1 is -1.
					for (int index = 0; index < (listOfMenuInstances.Length - 1); index++)
					{
						this.copyFromListBox.Items.Add(listOfMenuInstances[index]);
						this.copyToListBox.Items.Add(listOfMenuInstances[index]);
						if(listOfMenuInstances[listOfMenuInstances.Length-1].CompareTo(listOfMenuInstances[index])==0)
						{
							this.copyFromListBox.SelectedIndex = index;
							CopySettings.selectedIndexOfCopyFromListView = index; 
						}
					}
					// The next item becomes the target, wrapping to 0 when the source is last:
					// source 1 of 3 gives target 2, and source 2 gives target 0. Setting
					// SelectedIndex raises copyToListBox_SelectedIndexChanged, which records this
					// index as the fallback.
					if(CopySettings.selectedIndexOfCopyFromListView<(copyToListBox.Items.Count-1))
					{
						this.copyToListBox.SelectedIndex = CopySettings.selectedIndexOfCopyFromListView + 1;
						CopySettings.selectedIndexOfCopyToListView = CopySettings.selectedIndexOfCopyFromListView + 1;
					}
					else if(CopySettings.selectedIndexOfCopyFromListView==(copyToListBox.Items.Count-1))
					{
						this.copyToListBox.SelectedIndex = 0;
						CopySettings.selectedIndexOfCopyToListView = 0;
					}
				}

			}
			catch(Exception exceptionObj)
			{
				string debugInfo = "Exception in Constructor Method of CopySettings.cs due to: "+exceptionObj.Message;
				ErrorLog.WriteLogLine(debugInfo);
			}
		}
		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion
		#region Windows Form Designer generated code
		// Required method for Designer support - do not modify
		// the contents of this method with the code editor.
		private void InitializeComponent()
		{
			this.copyFromListBox = new System.Windows.Forms.ListBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.copyToListBox = new System.Windows.Forms.ListBox();
			this.listBoxPanel = new System.Windows.Forms.Panel();
			this.copyToPanel = new System.Windows.Forms.Panel();
			this.copyFromPanel = new System.Windows.Forms.Panel();
			this.cancelButton = new System.Windows.Forms.Button();
			this.helpButton = new System.Windows.Forms.Button();
			this.copyButton = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.listBoxPanel.SuspendLayout();
			this.copyToPanel.SuspendLayout();
			this.copyFromPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// copyFromListBox
			// 
			this.copyFromListBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.copyFromListBox.ItemHeight = 16;
			this.copyFromListBox.Location = new System.Drawing.Point(3, 19);
			this.copyFromListBox.Name = "copyFromListBox";
			this.copyFromListBox.Size = new System.Drawing.Size(179, 260);
			this.copyFromListBox.TabIndex = 1;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.copyFromListBox);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox1.Font = new System.Drawing.Font("Arial", 10F);
			this.groupBox1.Location = new System.Drawing.Point(0, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(185, 284);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "&From";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.copyToListBox);
			this.groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox2.Font = new System.Drawing.Font("Arial", 10F);
			this.groupBox2.Location = new System.Drawing.Point(0, 0);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(185, 284);
			this.groupBox2.TabIndex = 2;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "&To";
			// 
			// copyToListBox
			// 
			this.copyToListBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.copyToListBox.ItemHeight = 16;
			this.copyToListBox.Location = new System.Drawing.Point(3, 19);
			this.copyToListBox.Name = "copyToListBox";
			this.copyToListBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.copyToListBox.Size = new System.Drawing.Size(179, 260);
			this.copyToListBox.TabIndex = 2;
			this.copyToListBox.SelectedIndexChanged += new System.EventHandler(this.copyToListBox_SelectedIndexChanged);
			// 
			// listBoxPanel
			// 
			this.listBoxPanel.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.listBoxPanel.Controls.Add(this.copyToPanel);
			this.listBoxPanel.Controls.Add(this.copyFromPanel);
			this.listBoxPanel.Location = new System.Drawing.Point(0, 0);
			this.listBoxPanel.Name = "listBoxPanel";
			this.listBoxPanel.Size = new System.Drawing.Size(370, 284);
			this.listBoxPanel.TabIndex = 6;
			// 
			// copyToPanel
			// 
			this.copyToPanel.Controls.Add(this.groupBox2);
			this.copyToPanel.Dock = System.Windows.Forms.DockStyle.Right;
			this.copyToPanel.Location = new System.Drawing.Point(185, 0);
			this.copyToPanel.Name = "copyToPanel";
			this.copyToPanel.Size = new System.Drawing.Size(185, 284);
			this.copyToPanel.TabIndex = 4;
			// 
			// copyFromPanel
			// 
			this.copyFromPanel.Controls.Add(this.groupBox1);
			this.copyFromPanel.Dock = System.Windows.Forms.DockStyle.Left;
			this.copyFromPanel.Location = new System.Drawing.Point(0, 0);
			this.copyFromPanel.Name = "copyFromPanel";
			this.copyFromPanel.Size = new System.Drawing.Size(185, 284);
			this.copyFromPanel.TabIndex = 3;
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.cancelButton.Location = new System.Drawing.Point(9, 290);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(80, 23);
			this.cancelButton.TabIndex = 3;
			this.cancelButton.Text = "C&ancel";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// helpButton
			// 
			this.helpButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.helpButton.Location = new System.Drawing.Point(96, 290);
			this.helpButton.Name = "helpButton";
			this.helpButton.Size = new System.Drawing.Size(80, 23);
			this.helpButton.TabIndex = 4;
			this.helpButton.Text = "&Help";
			this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
			// 
			// copyButton
			// 
			this.copyButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.copyButton.Location = new System.Drawing.Point(232, 290);
			this.copyButton.Name = "copyButton";
			this.copyButton.Size = new System.Drawing.Size(80, 23);
			this.copyButton.TabIndex = 0;
			this.copyButton.Text = "&Copy";
			this.copyButton.Click += new System.EventHandler(this.copyButton_Click);
			// 
			// CopySettings
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(370, 316);
			this.ControlBox = false;
			this.Controls.Add(this.copyButton);
			this.Controls.Add(this.helpButton);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.listBoxPanel);
			this.KeyPreview = true;
			this.MinimizeBox = false;
			this.Name = "CopySettings";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Copy Parameter Settings";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CopySettings_KeyDown);
			this.Resize += new System.EventHandler(this.CopySettings_Resize);
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.listBoxPanel.ResumeLayout(false);
			this.copyToPanel.ResumeLayout(false);
			this.copyFromPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region EventHandling
		private void copyButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.copyToBeDone = false;
				bool errorInCopyToSelection = false;// true, if an index in from selected in copy to selections
				// copyToListBox allows MultiExtended selection, so every chosen target is checked;
				// a single clash rejects the whole request and leaves the form open.
				for (int iterator = 0; iterator < this.copyToListBox.SelectedIndices.Count; iterator++)
				{
					if (this.copyFromListBox.SelectedIndex == this.copyToListBox.SelectedIndices[iterator])
					{
						MessageBox.Show("An item cannot be copied over itself. Select one item in the From list and one or more other items in the To list.", "EZ-ZONE® CONFIGURATOR", MessageBoxButtons.OK, MessageBoxIcon.Error);
						errorInCopyToSelection = true;
						break;
					}
				}
				if(!errorInCopyToSelection)
				{
					this.copyToBeDone = true;
					this.Close();
				}
			}
			catch(Exception exceptionObj)
			{
				string debugInfo = "Exception in copyButton_Click Method of CopySettings.cs due to: "+exceptionObj.Message;
				ErrorLog.WriteLogLine(debugInfo);
			}
		}

		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			this.copyToBeDone = false;
			this.Close();
		}

		private void helpButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Existence is checked in the Help files folder under
				// FileAPI.pathOfParentDirOfExeDir, then ShowHelp opens FileAPI.applicationHelpFile
				// at the Copy Parameter Settings topic.
				string _sFile1 = FileAPI.pathOfParentDirOfExeDir+@"\Help files";
				if( FileAPI.FileExist( _sFile1, @"ezc_help.chm" ) )
				{ Help.ShowHelp(this, FileAPI.applicationHelpFile, "Copy_Parameter_Settings_Dialog.htm"); }
				else{ MessageBox.Show( "Error Notification: \r\n\r\nApplication Help Couldnot be Loaded: " + FileAPI.applicationHelpFile + " couldnot be found.", "EZ-ZONE® CONFIGURATOR", MessageBoxButtons.OK, MessageBoxIcon.Error ); }
			}
			catch(Exception exceptionObj)
			{
				string debugInfo = "Exception in helpButton_Click Method of CopySettings.cs due to: "+exceptionObj.Message;
				ErrorLog.WriteLogLine(debugInfo);
			}
		}

		private void CopySettings_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			try
			{
				// KeyPreview is on, so F1 reaches the form even when a list box or button has
				// focus.
				Keys keyEventArg = e.KeyCode;
				if(keyEventArg == Keys.F1)
				{
					this.helpButton_Click(this, new EventArgs());
				}
			}
			catch(Exception exceptionObj)
			{
				string debugInfo = "Exception in CopySettings_KeyDown Method of CopySettings.cs due to: "+exceptionObj.Message;
				ErrorLog.WriteLogLine(debugInfo);
			}
		}
		private void CopySettings_Resize(object sender, System.EventArgs e)
		{
			try
			{
				// Each docked panel gets half of the anchored listBoxPanel; integer division drops
				// an odd pixel, e.g. width 371 gives 185 and 185.
				this.copyToPanel.Width = Convert.ToInt32(this.listBoxPanel.Width/2);
				this.copyFromPanel.Width = Convert.ToInt32(this.listBoxPanel.Width/2);
				// The outer form size, not the client size, is what gets stored.
				Welcome.userSettings.copySettingsKeys.width = this.Width;
				Welcome.userSettings.copySettingsKeys.height = this.Height;
			}
			catch(Exception exceptionObj)
			{
				string debugInfo = "Exception in CopySettings_Resize Method of CopySettings.cs due to: "+exceptionObj.Message;
				ErrorLog.WriteLogLine(debugInfo);
			}
		}

		private void copyToListBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
				if(this.copyToListBox.SelectedIndices.Count==1)
				{
					CopySettings.indexOfCopyToListBoxNeededForAtleastOneSelection = this.copyToListBox.SelectedIndex;
				}
				else if(this.copyToListBox.SelectedIndices.Count<1)
				{
					// The user cleared every target, so the remembered one is restored, or index 0
					// when the source is the last item, by the same rule as the constructor. The
					// assignment raises this event again with one selection, which records the
					// index anew.
					if(CopySettings.selectedIndexOfCopyFromListView<(copyToListBox.Items.Count-1))
					{
						this.copyToListBox.SelectedIndex = CopySettings.indexOfCopyToListBoxNeededForAtleastOneSelection;
						CopySettings.selectedIndexOfCopyToListView = CopySettings.indexOfCopyToListBoxNeededForAtleastOneSelection;
					}
					else if(CopySettings.selectedIndexOfCopyFromListView==(copyToListBox.Items.Count-1))
					{
						this.copyToListBox.SelectedIndex = 0;
						CopySettings.selectedIndexOfCopyToListView = 0;
					}
				}
			}
			catch(Exception exceptionObj)
			{
				string debugInfo = "Exception in copyToListBox_SelectedIndexChanged Method of CopySettings.cs due to: "+exceptionObj.Message;
				ErrorLog.WriteLogLine(debugInfo);
			}
		}
		#endregion
	}
}
