/*
 * Fixed-size dialog, centered on its parent, that shows an icon and the message that an item
 * cannot be copied over itself; with no control box, the Ok button is its only visible way to
 * close.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR
{
	/// <summary>
	/// Error dialog modal window to indicate user.
	/// </summary>
	public class CopyErrorDialog : Form
	{
		protected System.Windows.Forms.GroupBox separator;
		private System.Windows.Forms.Label errorLabel;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.ComponentModel.Container components = null;

		public CopyErrorDialog()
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


		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CopyErrorDialog));
			this.separator = new System.Windows.Forms.GroupBox();
			this.errorLabel = new System.Windows.Forms.Label();
			this.okButton = new System.Windows.Forms.Button();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// separator
			// 
			this.separator.Location = new System.Drawing.Point(3, 128);
			this.separator.Name = "separator";
			this.separator.Size = new System.Drawing.Size(288, 8);
			this.separator.TabIndex = 19;
			this.separator.TabStop = false;
			// 
			// errorLabel
			// 
			this.errorLabel.Font = new System.Drawing.Font("Arial", 10F);
			this.errorLabel.Location = new System.Drawing.Point(30, 39);
			this.errorLabel.Name = "errorLabel";
			this.errorLabel.Size = new System.Drawing.Size(248, 81);
			this.errorLabel.TabIndex = 18;
			this.errorLabel.Text = "An item cannot be copied over itself. Select one item in the From list and one o" +
				"r more other items in the To list.";
			// 
			// okButton
			// 
			this.okButton.Location = new System.Drawing.Point(117, 144);
			this.okButton.Name = "okButton";
			this.okButton.TabIndex = 0;
			this.okButton.Text = "&Ok";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(30, 8);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(32, 32);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox1.TabIndex = 16;
			this.pictureBox1.TabStop = false;
			// 
			// CopyErrorDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(295, 174);
			this.ControlBox = false;
			this.Controls.Add(this.separator);
			this.Controls.Add(this.errorLabel);																				  
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.pictureBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CopyErrorDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "EZ-ZONE® CONFIGURATOR";
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// On a form shown with ShowDialog, Close ends the modal loop; the button sets no
		/// DialogResult of its own.
		/// </summary>
		private void okButton_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
