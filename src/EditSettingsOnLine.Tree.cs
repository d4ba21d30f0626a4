/*
 * Discovers the connected device's pages, menus and menu instances and shows them as a tree, then
 * shows the selected instance's parameters as generated labels, text boxes and combo boxes.
 * Discovery and reads work by sending a request through WatbusAPI and then polling a static
 * completion flag under lock(typeof(WatbusAPI)), calling Application.DoEvents between checks.
 * Selecting a node walks down the tree to the first menu instance. An instance node triggers a
 * read whose stages move the progress bar to 10, 20, 50, 80 and 100. TerminateThreads sets the
 * completion flags so any pending wait ends, then stops the timer and aborts the worker threads.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WizardLibrary;
using System.Threading;
using System.Collections;
using System.Xml.XPath;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary;
using static BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary.FrameStructures;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR
{
	/// <summary>
	/// This wizard page will be displayed when ezzone configurator is in connected condition.
	/// User can copy id's settings to the another id's settings.
	/// </summary>
	public partial class EditSettingsOnLine : InteriorWizardPage
	{
		/// <summary>
		/// To Update the User Interface
		/// </summary>
		private void UpdateUI()
		{
            // This block runs only when called off the control's thread. Through Invoke, it disables
            // the wizard buttons, clears the help and range text, and adds a placeholder root
            // node whose text AddPageNode later looks for and replaces.
            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new DisableBackNextButtonsDelegate(delegate
                    {
                        DisableBackNextButtons();
                        copySettingsButton.Enabled = false;
                        paramtersLabel.Text = "Parameters:";
                        rangeLabel.Text = "";
                        parameterHelpRichTextBox.Text = "";
                        currentParameterHelpFileName = "";
                        parameterMenuTreeView.Enabled = false;
                    }));

                    TreeNode rootNode = new TreeNode("Discovering Parameters...");
                    AddRootNodeDelegate addRootNodeDelegate = new AddRootNodeDelegate(AddRootNode);
                    object[] parameters = new object[1];
                    parameters[0] = rootNode;
                    this.Invoke(addRootNodeDelegate, parameters);
                }
            }
            catch (Exception e)
            {
                string str = "Exception in UpdateUI Method of EditSettingsOnLine.cs due to: " + e.Message;
                ErrorLog.WriteLogLine(str);
            }

			// Waits for the UI structure by checking isUIstructureDone every 400 ms while pumping
			// messages. There is no other exit, so the method stays here until the flag is set.
			WatbusAPI.SendUIRequest(WatbusEnumerations.UIReqType.UIStructure);
			while (true)
			{
                lock (typeof(WatbusAPI))
                {
					if (WatbusAPI.isUIstructureDone)
						break;
                }
				Application.DoEvents();
				Thread.Sleep(400);
			}

            // Both flags are cleared so the next structure or discovery request starts from false,
            // rather than finding the previous true and passing its wait at once.
            lock (typeof(WatbusAPI))
            {
				WatbusAPI.isDiscoveryAllDone = false;
				WatbusAPI.isUIstructureDone = false;
            }
			
			try
			{

                // Each list's SyncRoot is held while it is enumerated, so code that locks the same
                // SyncRoot cannot change an ArrayList mid-foreach, which would throw.
                lock (WatbusAPI.devicePageList.SyncRoot)
                {
					foreach (DevicePage page in WatbusAPI.devicePageList)
					{
						string pageName = Utilities.GetName(page.pageNameID);
						TreeNode pageNode = new TreeNode(pageName);

                        lock (page.menuList.SyncRoot)
                        {
							foreach (DeviceMenu menu in page.menuList)
							{
								string menuName = Utilities.GetName(menu.menuNameID);
								TreeNode menuNode = new TreeNode(menuName);
								// Menu nodes carry the int menuID and instance nodes the int
								// instanceID in Tag. ReadDeviceForSelectedMenuInstance and
								// AddParametersToPanel cast these back with (int), so they must
								// stay boxed ints.
								menuNode.Tag = menu.menuID;

                                lock (menu.menuInstanceList.SyncRoot)
                                {
									foreach (DeviceMenuInstance menuInstance in menu.menuInstanceList)
									{
										// The instance label is the menu name plus its id; for
										// example, menu "Limit" with instance 2 gives "Limit 2".
										string menuInstanceName = menuName + " " + menuInstance.instanceID.ToString();
										TreeNode instanceNode = new TreeNode(menuInstanceName);
										int instanceID = menuInstance.instanceID;
										instanceNode.Tag = instanceID;
										menuNode.Nodes.Add(instanceNode);
									}
                                }
								pageNode.Nodes.Add(menuNode);
								Thread.Sleep(10);
							}
                        }
                        // A whole page subtree is built first and then attached in one call,
                        // marshalled through Invoke when this runs off the control's thread.
                        if (this.InvokeRequired)
                        {
                            AddPageNodeDelegate addPageNodeDelegate = new AddPageNodeDelegate(AddPageNode);
                            object[] parameters = new object[1];
                            parameters[0] = pageNode;
                            this.Invoke(addPageNodeDelegate, parameters);
                        }
						else
						{
							AddPageNode(pageNode);
						}
						Thread.Sleep(20);
                    }
                }

				// Setting SelectedNode to the root raises the tree's AfterSelect event, so the
				// device-level parameters are shown once discovery ends. The block runs through Invoke
				// on the controls' thread, so that AfterSelect creates the device rows there and the
				// tree is expanded and painted from there.
				this.Invoke(new InvokingAfterSelectDelegate(delegate
				{
					if (parameterMenuTreeView.Nodes.Count > 0)
					{
						scanDevicesProgressBar.Visible = false;
						rangeLabel.Visible = true;
						label1.Visible = true;
						Wizard.EnableDisableAllButtons(true);
						parameterMenuTreeView.Enabled = true;
						parameterMenuTreeView.Nodes[0].Expand();
						parameterMenuTreeView.SelectedNode = parameterMenuTreeView.Nodes[0];
					}
					else
					{
						// If no node was added, only Back, Cancel and Help are offered, because there
						// is nothing to edit.
						Wizard.SetWizardButtons(WizardButton.Back);
						Wizard.EnableDisableCancelHelpButtons(true);
					}
				}));
			}
			catch (Exception e)
			{
				string str = "Exception in UpdateUI Method of EditSettingsOnLine.cs due to: " + e.Message;
				ErrorLog.WriteLogLine(str);
				// On failure the progress bar is hidden and the range labels are restored, leaving
				// only Back available.
				scanDevicesProgressBar.Visible = false;
				rangeLabel.Visible = true;
				label1.Visible = true;
				Wizard.SetWizardButtons(WizardButton.Back);
			}
		}

		/// <summary>
		/// Drives one instance read, setting the bar to 10 and then running
		/// ChangeParameterSettings. For an instance node it then records every sibling instance's
		/// text and id plus one extra final slot holding the selected node again. For example, with
		/// 3 instances under the menu, the arrays get length 4: indices 0–2 hold the siblings and
		/// index 3 holds the selection. A missing Tag is stored as -1.
		/// </summary>
		private void AddParametersToPanel()
		{
			try
			{
				lock (scanDevicesProgressBar) 
				{
					scanDevicesProgressBar.Value = 10;
				}
				// Processes pending messages so the new bar value is painted before the long read
				// starts.
				Application.DoEvents();

				ChangeParameterSettings();

				if (eNode != null)
				{
					bool isChildNode = EnableCopySettings(eNode.Node);
					if (isChildNode)
					{
						listOfMenuInstances = new string[(eNode.Node.Parent.Nodes.Count) + 1];
						listOfMenuInstanceID = new int[(eNode.Node.Parent.Nodes.Count) + 1];
						if (eNode.Node.Parent.Tag != null)
							selectedmenuID = (int)eNode.Node.Parent.Tag;
						else
							selectedmenuID = -1;
						// i is declared outside the loop so that afterwards it equals the sibling
						// count, which is the extra last index used below.
						int i = 0;
						for (i = 0; i < eNode.Node.Parent.Nodes.Count; i++)
						{
							if (eNode.Node.Parent.Nodes[i] != null)
							{
								listOfMenuInstances[i] = eNode.Node.Parent.Nodes[i].Text;
								if (eNode.Node.Parent.Nodes[i].Tag != null)
									listOfMenuInstanceID[i] = (int)eNode.Node.Parent.Nodes[i].Tag;
								else
									listOfMenuInstanceID[i] = -1;
							}
						}
						listOfMenuInstances[i] = eNode.Node.Text;
						if (eNode.Node.Tag != null)
							listOfMenuInstanceID[i] = (int)eNode.Node.Tag;
						else
							listOfMenuInstanceID[i] = -1;
					}
				}
			}
			catch (Exception e)
			{
                string str = "Exception in AddParametersToPanel Method of EditSettingsOnLine.cs due to: " + e.Message;
				ErrorLog.WriteLogLine(str);
			}
		}

		/// <summary>
		/// Change the parameters settings
		/// </summary>
		private void ChangeParameterSettings()
		{
			try
			{
				// Expects eNode to be a menu instance node. Its grandparent is the page, so the
				// label reads page name, then instance name.
				paramtersLabel.Text = "Parameters: " + eNode.Node.Parent.Parent.Text + ": " + eNode.Node.Text;

				lock (scanDevicesProgressBar)
				{
					scanDevicesProgressBar.Value = 20;
				}
				Application.DoEvents();

				ReadDeviceForSelectedMenuInstance();

				lock (scanDevicesProgressBar)
				{
					scanDevicesProgressBar.Value = 50;
				}
				Application.DoEvents();

				// The panel is hidden while controls are added and aligned, so it appears only
				// once in its final layout.
				parametersPanel.Visible = false;
				AddInstanceParameters();

				lock (scanDevicesProgressBar)
				{
					scanDevicesProgressBar.Value = 80;
				}
				Application.DoEvents();
				AlignControls();
				parametersPanel.Visible = true;

				lock (scanDevicesProgressBar)
				{
					scanDevicesProgressBar.Value = 100;
				}
				Application.DoEvents();

				// The full bar stays visible for 200 ms before the copy button state is set from
				// the node.
				Thread.Sleep(200);
				bool isChildNode = EnableCopySettings(eNode.Node);
				copySettingsButton.Enabled = isChildNode;
			}
			catch (Exception e)
			{
				string str = "Exception in ChangeParameterSetings Method of EditSettingsOnLine.cs due to: " + e.Message;
				ErrorLog.WriteLogLine(str);
			}
		}

		/// <summary>
		/// Resets the bar and WatbusAPI's progress counter, then copies the counter into the bar
		/// every 30 ms until the bar reaches Maximum. Values above Maximum are clamped; for
		/// example, with Maximum 100, a counter of 130 sets 100 and ends the loop. The loop has no
		/// other exit.
		/// </summary>
		private void ShowProgress()
		{
			rangeLabel.Visible = false;
			label1.Visible = false;
			scanDevicesProgressBar.Visible = true;

			scanDevicesProgressBar.Value = 0;

			WatbusAPI.InitProgressCounter();

			int progress;
			while (scanDevicesProgressBar.Value < scanDevicesProgressBar.Maximum)
			{
				Application.DoEvents();
				Thread.Sleep(30);

				lock (scanDevicesProgressBar)
				{
					progress = WatbusAPI.GetResponseProgressCounter();
					scanDevicesProgressBar.Value = progress > scanDevicesProgressBar.Maximum ? scanDevicesProgressBar.Maximum : progress;
				}
			}
		}

		private void InvokingAfterSelect()
		{
			// Runs the selection handler for the first root node directly, without changing
			// SelectedNode, so no AfterSelect event is raised.
			parameterMenuTreeView_AfterSelect(this,
				new System.Windows.Forms.TreeViewEventArgs(parameterMenuTreeView.Nodes[0]));
		}

		/// <summary>
		/// Disable Back and Next buttons delegate
		/// </summary>
		private void DisableBackNextButtons()
		{
			Wizard.EnableDisableAllButtons(false);
		}

		/// <summary>
		/// Add root node delegate
		/// </summary>
		private void AddRootNode(TreeNode node)
		{
			try
			{
				parameterMenuTreeView.Nodes.Add(node);
			}
			catch (Exception e)
			{
                string str = "Exception in AddRootNode Method of EditSettingsOnLine.cs due to: " + e.Message;
				ErrorLog.WriteLogLine(str);
			}
		}

		/// <summary>
		/// Add Page node delegate
		/// </summary>
		private void AddPageNode(TreeNode pageNode)
		{
			try
			{
				// Only the first page added still finds the placeholder text. It renames the root
				// to the selected device and tags it with the target address, both read under the
				// WatbusAPI lock. Later pages skip this because the text has changed.
				if (parameterMenuTreeView.Nodes[0].Text == "Discovering Parameters...")
				{
                    lock (typeof(WatbusAPI))
                    {
                        parameterMenuTreeView.Nodes[0].Text = WatbusAPI.selectedDevice;
                        parameterMenuTreeView.Nodes[0].Tag = WatbusAPI.targetAddress;
                    }
				}
				parameterMenuTreeView.Nodes[0].Nodes.Add(pageNode);
			}
			catch (Exception e)
			{
                string str = "Exception in AddPageNode Method of EditSettingsOnLine.cs due to: " + e.Message;
				ErrorLog.WriteLogLine(str);
			}
		}

		/// <summary>
		/// To terminate all the threads when exit
		/// </summary>
		public void TerminateThreads()
		{
			try
			{
                // Setting both completion flags makes any wait loop in the two read methods break
                // at its next 5 ms check. The 100 ms sleep gives those loops time to see the flags
                // before the timer stops and the threads are aborted.
                lock (typeof(WatbusAPI))
                {
                    WatbusAPI.isDiscoveryForSelectedMenuInstanceDone = true;
                    WatbusAPI.isDiscoveryOnUpdateTimerDone = true;
                }

				Thread.Sleep(100);
				StopTimer();
				if (updateUIThread != null)
				{
					updateUIThread.Abort();
				}
				if (discoveryProgressThread != null)
				{
					discoveryProgressThread.Abort();
				}
				if (updateCopyingProgressBarThread != null)
				{
					updateCopyingProgressBarThread.Abort();
				}

                lock (typeof(CommunicationsFailureDialog))
                {
					// isExit is set under the dialog type's lock, the same lock pattern used for
					// the WatbusAPI flags.
					CommunicationsFailureDialog.isExit = true;
                }
			}
			catch (Exception e)
			{
                string str = "Exception in TerminateThreads Method of EditSettingsOnLine.cs due to: " + e.Message;
				ErrorLog.WriteLogLine(str);
			}
		}

		#region Controls
		/// <summary>
		/// Method triggered after node selection
		/// </summary>
		private void parameterMenuTreeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
            try
            {
                // The tree depth chooses the action: device, page, menu or menu instance, numbered
                // 1 to 4.
                int level = CalculateLevel(e.Node);
                switch (level)
                {
                    case 1: //Device Node
                        if (parameterMenuTreeView.Nodes[0] != null)
                        {
                            // The device node is acted on only after discovery has replaced the
                            // placeholder text. Before that, selecting it just keeps the copy
                            // button disabled.
                            if (parameterMenuTreeView.Nodes[0].Text != "Discovering Parameters...")
                            {
                                StopTimer();
                                ClearParameters(false);
                                parametersPanel.Visible = false;
                                AddDeviceParameters();
                                AlignControls();
                                parametersPanel.Visible = true;

                                ((WizardForm)this.Parent).AcceptButton = null;

                                StartTimer();
                            }

                            copySettingsButton.Enabled = false;
                        }
                        break;

                    case 2: //Page Node
                        // A page node forwards the selection to the first instance of its first
                        // menu, which raises AfterSelect again at depth 4. If the page has no
                        // menus, or its first menu has no instances, nothing happens.
                        if (e.Node.Nodes != null
                            && e.Node.Nodes.Count > 0
                            && e.Node.Nodes[0] != null
                            && e.Node.Nodes[0].Nodes != null
                            && e.Node.Nodes[0].Nodes.Count > 0)
                        {
                            parameterMenuTreeView.SelectedNode = e.Node.Nodes[0].Nodes[0];
                        }
                        break;

                    case 3: //Menu Node
                        if (e.Node.Nodes != null && e.Node.Nodes.Count > 0)
                        {
                            parameterMenuTreeView.SelectedNode = e.Node.Nodes[0];
                        }
                        break;

                    // The tree and buttons are locked and the timer stopped for the whole read,
                    // then everything is re-enabled and the timer restarted afterwards.
                    case 4: //Menu instance Node
                        DisableBackNextButtons();
                        parameterMenuTreeView.Enabled = false;
                        copySettingsButton.Enabled = false;

                        StopTimer();

                        ClearParameters(false);
                        // eNode is stored before AddParametersToPanel because that method and
                        // ChangeParameterSettings read the selection from it.
                        eNode = e;

                        lock (scanDevicesProgressBar)
                        {
                            scanDevicesProgressBar.Value = 0;
                            scanDevicesProgressBar.Minimum = 0;
                            // A range of 0–100 matches the fixed stage values of 10, 20, 50, 80
                            // and 100 set during the read.
                            scanDevicesProgressBar.Maximum = 100;
                        }

                        rangeLabel.Visible = false;
                        label1.Visible = false;
                        scanDevicesProgressBar.Visible = true;

                        AddParametersToPanel();

                        scanDevicesProgressBar.Visible = false;

                        rangeLabel.Visible = true;
                        label1.Visible = true;
                        parametersPanel.Visible = true;

                        Wizard.EnableDisableAllButtons(true);
                        parameterMenuTreeView.Enabled = true;

                        copySettingsButton.Enabled = EnableCopySettings(e.Node);

                        StartTimer();

                        ((WizardForm)this.Parent).AcceptButton = null;
                        break;
                }
            }
            catch (Exception ex)
            {
                string str = "Exception in After Select Event of EditSettingsOnLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(str);
            }
		}
		#endregion

		/// <summary>
		/// Function to read Device 
		/// </summary>
		private void ReadDeviceForSelectedMenuInstance()
		{
			try
			{
				// Both casts require an instance node whose Tag, and whose parent menu's Tag, are
				// ints. Otherwise the exception is logged and no request is sent.
				int menuInstanceIDOfSelectedNode = (int)parameterMenuTreeView.SelectedNode.Tag;
				int menuIDOfSelectedMenuInstance = (int)parameterMenuTreeView.SelectedNode.Parent.Tag;

                // The selected ids are stored in WatbusAPI's static fields before the discovery
                // request is sent.
                WatbusAPI.updateDeviceNameAndUnit = false;
                WatbusAPI.menusElementListExist = false;
                WatbusAPI.menuInstanceIDOfSelectedNode = menuInstanceIDOfSelectedNode;
                WatbusAPI.menuIdOfSelectedMenuInstance = menuIDOfSelectedMenuInstance;

				///Get the Elements of selected menu instance
				WatbusAPI.SendUIRequest(WatbusEnumerations.UIReqType.DiscoveryForSelectedMenuInstance);

                lock (typeof(EditSettingsOnLine))
                {
					// discoveryProgressCounter starts at 30 and grows by 3 per 5 ms pass while
					// below 50: 30, 33, … 48, then 51, where it stays.
					discoveryProgressCounter = 30;
                }

                lock (typeof(WatbusAPI))
                {
					WatbusAPI.responseProcessed = false;
                }

				// This loop ends only when isDiscoveryForSelectedMenuInstanceDone is set, either
				// by the discovery response or by TerminateThreads.
				while (true)
				{
					Application.DoEvents();

                    lock (typeof(WatbusAPI))
                    {
                        if (WatbusAPI.isDiscoveryForSelectedMenuInstanceDone)
                            break;
                    }
                    
                    Thread.Sleep(5);

                    lock (typeof(EditSettingsOnLine))
                    {
                        if (discoveryProgressCounter < 50)
                        {
                            discoveryProgressCounter += 3;
                        }
                    }
				}
			}
			catch (Exception e)
			{
                string str = "Exception in ReadDeviceForSelectedMenuInstance Method of EditSettingsOnLine.cs due to: " + e.Message;
				ErrorLog.WriteLogLine(str);
			}
		}

		private void ReadDeviceOnUpdateTimer()
		{
			try
			{
				if (parameterMenuTreeView != null && parameterMenuTreeView.SelectedNode != null)
				{
					bool updateDeviceInfo = false;
					// A node with no parent is the device root. Only that case asks WatbusAPI to
					// refresh the device name and unit.
					if (parameterMenuTreeView.SelectedNode.Parent == null)
					{
						updateDeviceInfo = true;
					}

					WatbusAPI.updateDeviceNameAndUnit = false;

					///UpdateDeviceInfo will execute the while iteration of 
					///every page everymenu and every menu instance and every element. 
					///so to save the time the following problem
					////is avoided.
					if (updateDeviceInfo)
					{
						WatbusAPI.updateDeviceNameAndUnit = true;
					}
					else
					{
                        lock (typeof(WatbusAPI))
                        {
							WatbusAPI.updateDeviceNameAndUnit = false;
                        }
						// This branch expects a menu instance node, whose Tag and whose parent's
						// Tag are both ints.
						int menuInstanceIDOfSelectedNode = (int)parameterMenuTreeView.SelectedNode.Tag;
						int menuIDOfSelectedMenuInstance = (int)parameterMenuTreeView.SelectedNode.Parent.Tag;

						///Get the Elements of selected menu instance
						ArrayList elementList = new ArrayList();
						// Whether the element list exists, together with the ids, is stored in
						// WatbusAPI before the timer request is sent.
						bool menusElementListExist = WatbusAPI.GetInstanceElements(menuIDOfSelectedMenuInstance,
							menuInstanceIDOfSelectedNode, ref elementList);
						WatbusAPI.menusElementListExist = menusElementListExist;
						WatbusAPI.menuInstanceIDOfSelectedNode = menuInstanceIDOfSelectedNode;
						WatbusAPI.menuIdOfSelectedMenuInstance = menuIDOfSelectedMenuInstance;
					}

					WatbusAPI.SendUIRequest(WatbusEnumerations.UIReqType.DiscoveryOnUpdateTimer);

                    lock (typeof(WatbusAPI))
                    {
						WatbusAPI.responseProcessed = false;
                    }
					// Waits, pumping messages every 5 ms, until isDiscoveryOnUpdateTimerDone is
					// set by the response or by TerminateThreads.
					while (true)
					{
						Application.DoEvents();
                        lock (typeof(WatbusAPI))
                        {
                            if (WatbusAPI.isDiscoveryOnUpdateTimerDone)
                                break;
                        }
						Thread.Sleep(5);
					}

                    lock (typeof(WatbusAPI))
                    {
						// The device-name refresh is switched off again so later requests do not
						// repeat it.
						WatbusAPI.updateDeviceNameAndUnit = false;
                    }
				}
			}
			catch (Exception e)
			{
                string str = "Exception in ReadDeviceOnUpdateTimer Method of EditSettingsOnLine.cs due to: " + e.Message;
				ErrorLog.WriteLogLine(str);
			}
		}

		#region Add Controls
		/// <summary>
		/// To add label control
		/// </summary>
		private void AddLabel(string name, string text, int locX, int locY, bool active)
		{
			// Active labels are enabled and bold, and inactive ones are disabled and regular, both
			// at FontSize. AutoSize makes the width follow the text.
			try
			{
				Label label = new Label();
				label.Name = name;
				label.Location = new Point(locX, locY);
				label.Text = text;
				label.AutoSize = true;
				label.TextAlign = ContentAlignment.MiddleRight;
				label.Enabled = active;
				if (active)
				{
					label.Font = new Font("Microsoft Sans Serif", FontSize, FontStyle.Bold);
				}
				else
				{
					label.Font = new Font("Microsoft Sans Serif", FontSize);
				}
				parametersPanel.Controls.Add(label);
			}
			catch (Exception e)
			{
                string str = "Exception in AddLabel  Method of EditSettingsOnLine.cs due to: " + e.Message;
				ErrorLog.WriteLogLine(str);
			}
		}

		/// <summary>
		/// To add text box control
		/// </summary>
		private void AddTextBox(string name, string text, int locX, int locY, bool access, object tag, int tabIndex)
		{
			try
			{
				TextBox textBox = new TextBox();
				textBox.Name = name;

				if (tag != null)
				{
					textBox.Tag = tag;
				}

				textBox.Location = new Point(locX, locY);
				textBox.Text = text;
				textBox.AutoSize = true;
				textBox.Font = new Font("Microsoft Sans Serif", FontSize);
				// When access is true the box is read-only, and only editable boxes get the
				// Validated handler.
				textBox.ReadOnly = access;
				textBox.TabIndex = tabIndex;
				textBox.TabStop = true;
				textBox.Enter += new System.EventHandler(textBox_Enter);
				textBox.KeyDown += new System.Windows.Forms.KeyEventHandler(textBox_KeyDown);
				textBox.GotFocus += new EventHandler(textBox_GotFocus);
				if (!access)
				{
					textBox.Validated += new System.EventHandler(textBox_Validated);
				}

				///get a new width for the textbox
				int nWidth = GetMaximumWidth(textBox);
				textBox.Width = nWidth;

				parametersPanel.Controls.Add(textBox);
			}
			catch (Exception e)
			{
                string str = "Exception in AddTextBox Method of EditSettingsOnLine.cs due to: " + e.Message;
				ErrorLog.WriteLogLine(str);
			}
		}

		/// <summary>
		/// To add combo box control
		/// </summary>
		private void AddCombobox(string name, ArrayList items, int locX, int locY, enumItems selectedItem,
								bool access, object tag, int tabIndex)
		{
			try
			{
				ComboBox combobox = new ComboBox();
				combobox.Name = name;
				combobox.TabIndex = tabIndex;
				combobox.TabStop = true;
				combobox.Location = new Point(locX, locY);
				combobox.DisplayMember = "Text";
				combobox.ValueMember = "Id";
				// Items whose Text is exactly "UNKNOWN" are left out of the list.
				foreach (enumItems item in items)
				{
					if (item.Text.CompareTo("UNKNOWN") != 0)
						combobox.Items.Add(item);
				}

				combobox.Enabled = true;
				if (access)
				{
					combobox.Enabled = false;
				}
				// The initial selection is made before SelectedIndexChanged is wired, so it does
				// not run the change handler.
				combobox.SelectedItem = selectedItem;
				combobox.DropDownStyle = ComboBoxStyle.DropDownList;
				combobox.Tag = tag;

				// If selectedItem is not among the added items, for example an "UNKNOWN" entry, no
				// item is selected. Element 6 of the tag's string array is then blanked, so a
				// non-null tag must be a string[] of at least 7 entries.
				if (combobox.SelectedItem == null)
				{
					string[] parameterDetails = (string[])tag;
					if (tag != null)
					{
						parameterDetails[6] = "";
						combobox.Tag = parameterDetails;
					}
				}

				combobox.Font = new Font("Microsoft Sans Serif", FontSize);
				combobox.Enter += new System.EventHandler(comboBox_Enter);
				combobox.GotFocus += new EventHandler(comboBox_GotFocus);
				if (!access)
				{
					combobox.SelectedIndexChanged += new System.EventHandler(comboBox_SelectedIndexChanged);
				}
				combobox.KeyDown += new System.Windows.Forms.KeyEventHandler(comboBox_KeyDown);

				///get a new width for the combobox
				int tempWidth = combobox.DropDownWidth;
				Graphics g = combobox.CreateGraphics();
				Font font = combobox.Font;

				// The width is the widest item text plus padding: the system scroll bar width when
				// there are more items than MaxDropDownItems, otherwise 40. For example, 5 items
				// with a widest text of 120 px give 160, unless DropDownWidth is already larger.
				int vertScrollBarWidth =
					(combobox.Items.Count > combobox.MaxDropDownItems) ?
					SystemInformation.VerticalScrollBarWidth : 40;

				string s;
				for (int i = 0; i < combobox.Items.Count; i++)
				{
					s = ((enumItems)combobox.Items[i]).Text;

					int newWidth = (int)g.MeasureString(s, font).Width + vertScrollBarWidth;

					if (newWidth > tempWidth)
						tempWidth = newWidth;
				}

				combobox.DropDownWidth = tempWidth;
				// The box itself is made as wide as its drop-down list.
				combobox.Width = tempWidth;

				parametersPanel.Controls.Add(combobox);
			}
			catch (Exception e)
			{
                string str = "Exception in AddCombobox Method of EditSettingsOnLine.cs due to: " + e.Message;
				ErrorLog.WriteLogLine(str);
			}
		}
		#endregion
	}
}
