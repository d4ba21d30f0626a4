/*
 * Progress dialog shown while the library reads the selected device's menu element list and
 * values. Load resets the library's progress counter and starts two threads. One thread subscribes
 * the FoundDevices failure handlers, sends the discovery request, spins until the library's done
 * flag is set, then closes the form. The other polls every 100 ms and marshals onto the UI thread
 * to copy the library's response progress counter into the bar. That polling stops once the bar
 * reaches its Maximum of 100. The form has no control box, and its KeyDown handler marks Alt+F4 as
 * handled.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR
{
	public class DiscoveringParametersProgressBar : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ProgressBar discoveringProgressBar;
		private System.ComponentModel.Container components;


		public Thread updateProgressBarThread=null;
		private delegate void UpdateDiscoveringParametersProgressBarDelegate();
		/// <summary>
		/// Static and shared by all instances; the constructor resets it to zero under the same
		/// type lock that CheckProgressCounter takes.
		/// </summary>
		public static float discoveryProgressCounter;
		

		public Thread discoveryThread;

		public DiscoveringParametersProgressBar()
		{
			InitializeComponent();

			try
			{
				string deviceName = WatbusAppLibrary.WatbusAPI.selectedDevice;

				// Drops a single trailing NUL from the device name, e.g. "PM3\0" becomes "PM3".
				// The empty-string test keeps the index from being -1.
				if(deviceName != "" && deviceName[deviceName.Length-1]== '\0' )
				{
					deviceName = deviceName.Remove(deviceName.Length-1,1);
				}

				label1.Text=label1.Text + " " +deviceName +"...";
				// The bar is set to a 0–100 range here, and that Maximum is what
				// CheckProgressCounter treats as finished.
				lock(discoveringProgressBar)
				{
					discoveringProgressBar.Minimum = 0;
					discoveringProgressBar.Maximum = 100;
					discoveringProgressBar.Value = 0;
				}
				lock(typeof(DiscoveringParametersProgressBar))
				{
					discoveryProgressCounter=0;
				}
				
			}
			catch(Exception ex)
			{
                string exStr = "Exception in Constructor Method of DiscoveringParametersProgressBar.cs due to: " + ex.Message;
				FileLibrary.ErrorLog.WriteLogLine(exStr);
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.discoveringProgressBar = new System.Windows.Forms.ProgressBar();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // discoveringProgressBar
            // 
            this.discoveringProgressBar.Location = new System.Drawing.Point(4, 106);
            this.discoveringProgressBar.Maximum = 100;
            this.discoveringProgressBar.Minimum = 0;
            this.discoveringProgressBar.Name = "discoveringProgressBar";
            this.discoveringProgressBar.ForeColor = System.Drawing.Color.Navy;
            this.discoveringProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.discoveringProgressBar.Size = new System.Drawing.Size(332, 32);
            this.discoveringProgressBar.TabIndex = 5;
            this.discoveringProgressBar.Text = "percentProgressBar1";
            this.discoveringProgressBar.Value = 0;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(4, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(331, 81);
            this.label1.TabIndex = 4;
            this.label1.Text = "Reading configuration from ";
            // 
            // DiscoveringParametersProgressBar
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(340, 140);
            this.ControlBox = false;
            this.Controls.Add(this.discoveringProgressBar);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DiscoveringParametersProgressBar";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "EZ-ZONE® CONFIGURATOR";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DiscoveringParametersProgressBar_KeyDown);
            this.Load += new System.EventHandler(this.DiscoveringParametersProgressBar_Load);
            this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// The progress counter is reset before either thread starts, so the bar cannot pick up a
		/// value left from an earlier discovery.
		/// </summary>
		private void DiscoveringParametersProgressBar_Load(object sender, System.EventArgs e)
		{
			WatbusAppLibrary.WatbusAPI.InitProgressCounter();
			discoveryThread = new Thread(new ThreadStart(DiscoveUIMenuElementListAndValue));
			discoveryThread.Name = "EditDevicesOnlineUIThread";
			discoveryThread.Start();

			
			updateProgressBarThread = new Thread(new ThreadStart(CheckProgressCounter));
			updateProgressBarThread.Name ="updateProgressBarThread";
			updateProgressBarThread.Start();
		}


		/// <summary>
		/// Loop rule: at Value &gt;= Maximum it waits 200 ms, then exits. Otherwise it runs the
		/// update on the UI thread, through Invoke when called off that thread, and sleeps 100 ms.
		/// An exception, for example from a disposed form, ends the thread after logging.
		/// </summary>
		private void CheckProgressCounter()
		{
			try
			{
				UpdateDiscoveringParametersProgressBarDelegate updateDiscoveringParametersProgressBarDelegate = new UpdateDiscoveringParametersProgressBarDelegate(UpdateDiscoveringParametersProgressBar);
				while(true)
				{
					lock(typeof(DiscoveringParametersProgressBar))
					{
						if(discoveringProgressBar.Value >= discoveringProgressBar.Maximum)
						{
							Thread.Sleep(200);
							break;
						}
						else
						{
							if(this.InvokeRequired)
							{
								this.Invoke(updateDiscoveringParametersProgressBarDelegate);
							}
							else
							{
								UpdateDiscoveringParametersProgressBar();
							}
						}
					}
					Thread.Sleep(100);
				}
			}
			catch(Exception ex)
			{
                string exStr = "Exception in CheckProgressCounter Method of DiscoveringParametersProgressBar.cs due to: " + ex.Message;
				FileLibrary.ErrorLog.WriteLogLine(exStr);
			}
		}

		/// <summary>
		/// ProgressBar.Value throws ArgumentOutOfRangeException outside Minimum..Maximum. A counter
		/// outside 0–100 is therefore logged here, and the bar keeps its previous value.
		/// </summary>
		public void UpdateDiscoveringParametersProgressBar()
		{
            try
            {
                int responseProgCounter = WatbusAppLibrary.WatbusAPI.GetResponseProgressCounter();
                lock (discoveringProgressBar)
                {
                    discoveringProgressBar.Value = responseProgCounter;
                }
            }
            catch (Exception ex)
            {
                string exStr = "Exception in UpdateDiscoveringParametersProgressBar Method of DiscoveringParametersProgressBar.cs due to: " + ex.Message;
                FileLibrary.ErrorLog.WriteLogLine(exStr);
            }
		}

		private void DiscoveUIMenuElementListAndValue()
		{
			try
			{
				// The failure and response-exception events go to FoundDevices' static handlers
				// before the request is sent, so a failure during discovery reaches them.
				WatbusAppLibrary.WatbusAPI.commFailureEvent += FoundDevices.commFailureEventHandler;
 				WatbusAppLibrary.WatbusAPI.responseExceptionEvent += FoundDevices.responseExceptionEventHandler;

				WatbusAppLibrary.WatbusAPI.SendUIRequest(WatbusAppLibrary.WatbusEnumerations.UIReqType.DiscoveryForUIMenuElementListAndValue);
				
				// Polls with no sleep until the library sets
				// isDiscoveryForUIMenuElementListAndValueDone. It reads the flag under a lock on
				// the WatbusAPI type, the same lock CommunicationsFailureDialog takes while
				// reading device details.
				while(true)
				{
                    System.Windows.Forms.Application.DoEvents();
					lock(typeof(WatbusAppLibrary.WatbusAPI))
					{
						if(WatbusAppLibrary.WatbusAPI.isDiscoveryForUIMenuElementListAndValueDone)
							break;
					}
					
				}
				this.Invoke(new MethodInvoker(this.Close));
			}
			catch(Exception ex)
			{
                string exStr = "Exception in DiscoveUIMenuElementListAndValue Method of ConfigFileProgressBar.cs due to: " + ex.Message;
				FileLibrary.ErrorLog.WriteLogLine(exStr);
			}
		}

		private void DiscoveringParametersProgressBar_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			try
			{
				if(e.Alt)
				{
					switch(e.KeyCode)
					{
						case Keys.F4:
							e.Handled = true;
							break;
					}
				}
			}
			catch(Exception ex)
			{
                string exStr = "Exception in DiscoveringParametersProgressBar_KeyDown Event Handler Method of DiscoveringProgressBar.cs due to: " + ex.Message;
				FileLibrary.ErrorLog.WriteLogLine(exStr);
			}
		}
	}
}
