/*
 * Copies the parameter settings of one menu instance to several others, working synchronously on
 * the UI thread of this wizard page. The copy button handler stops the timer and shows the
 * CopySettings dialog. If a copy was chosen, it locks the page's controls, resets the progress
 * state and calls Copy. Copy reads the source and destination instance IDs from the dialog's list
 * boxes. It has CheckForUnDiscoveredMenuInstance queue and read any instances not yet read, then
 * copies to each destination and reports the worst result code in a message box. Every stage
 * checks the shared CommunicationsFailureDialog.isExit flag and returns at once when it is set.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WizardLibrary;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;
using static BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary.FrameStructures;
using System.Runtime.InteropServices;


namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR
{
    public partial class EditSettingsOnLine : InteriorWizardPage
    {
        /// <summary>
        /// Runs the whole copy flow; the timer is stopped first and restarted at the end whether or
        /// not a copy was chosen, but an exception before StartTimer leaves it stopped.
        /// </summary>
        private void copySettingsButton_Click(object sender, EventArgs e)
        {
            try
            {
                StopTimer();

              // The dialog gets the currently selected menu ID and instance lists, and its size
              // comes from the saved user settings.
              copySettings = new CopySettings(selectedmenuID, listOfMenuInstances, listOfMenuInstanceID);
                copySettings.Size = new System.Drawing.Size(Welcome.userSettings.copySettingsKeys.width, Welcome.userSettings.copySettingsKeys.height);

                // ShowDialog is modal, so copyToBeDone is read only after the user has closed the
                // dialog.
                copySettings.ShowDialog(this);

                //..Copy and Paste the settings
              if (copySettings.copyToBeDone)
              {

                  // The tree, panel and buttons are disabled because the copy and the discovery
                  // wait pump messages with Application.DoEvents, so user input could otherwise
                  // reach this page mid-copy; Copy re-enables them when it finishes normally.
                  DisableBackNextButtons();
                  parameterMenuTreeView.Enabled = false;
                  copySettingsButton.Enabled = false;
                  parametersPanel.Enabled = false;

                  // The bar is reset to a 0–100 range; CheckForUnDiscoveredMenuInstance then moves
                  // it through the values 1 to 4 as its stages pass.
                  lock (scanDevicesProgressBar)
                  {
                      scanDevicesProgressBar.Value = 0;
                      scanDevicesProgressBar.Minimum = 0;
                      scanDevicesProgressBar.Maximum = 100;
                  }
                  // Each counter is reset under its own lock object: the page type for
                  // discoveryProgressCounter, the page instance for the copy counters.
                  lock (typeof(EditSettingsOnLine))
                  {
                      discoveryProgressCounter = 0;
                  }
                  lock (this)
                  {
                      this.progressRatioValue = 0;
                      this.copyProgressCounter = 0;
                      this.ratio = 0;
                  }
                  scanDevicesProgressBar.Visible = true;
                  rangeLabel.Visible = false;
                  label1.Visible = false;

                  // Copy returns only after every destination has been processed and the result
                  // message box has been closed.
                  Copy(); //Start the Copy

                  // isTimerExit is cleared and the timer callback is invoked once directly, with a
                  // throwaway state object, before the timer is started again.
                  lock (this)
                  {
                      isTimerExit = false;
                  }
                  Object s = new Object();
                  MethodExecutedOnTimer(s);  //Initial call to timer first associated method.
              }            

            StartTimer();
       }
            catch (Exception ex)
            {
                // Exceptions are only written to the log; the user sees no message from this
                // handler.
                string errMsgForLog = "Exception in CopySettingsButton_Click Event of EditSettingsOnLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine( errMsgForLog);
            }
        }

        // This is called right before the selected node is about to change. Method is used to cancel the event if needed.
        private void parameterMenuTreeView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {              
            // Clicking a collapsed node at level 1, 2 or 3 does not select it. For example,
            // clicking a collapsed level-2 node cancels the selection, but selecting the same node
            // with the keyboard or after it is expanded is allowed. Nodes at other levels are
            // never cancelled.
            try
            {
                //If The Current Clicked Node Has A Level of 1, 2 or 3 Then Cancel The Event.
                int levelOfNode = CalculateLevel(e.Node);

                if (levelOfNode == 1 || levelOfNode == 2 || levelOfNode == 3)
                {

                    //If The Action Is Mouse Click And The Node Is Not Expanded Then Cancel The Event.
                    if (e.Action == TreeViewAction.ByMouse && e.Node.IsExpanded == false)
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                string errMsgForLog = "Exception in ParameterMenuTree_BeforeSelect Event of EditSettingsOnLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errMsgForLog);
            }
        }

        /// <summary>
        /// Set the Active Control of the form to the first text-box or combo-box control in the parameterspanel's control collection.
        /// </summary>
        private void SelectFirstParameter()
        {
            // Control names are expected to look like "prefix#Kind|rest": "x#Txt|5" splits on '#'
            // into "x" and "Txt|5", and then on '|' into "Txt" and "5". A name without '#' throws
            // at controlName[1], which ends the search and is logged.
            try
            {
                //Get all the controls on the panel
                char[] delimiterChars = { '#' };
                char[] delimiterChars1 = { '|' };
                string[] controlName = null;
                string[] control = null;


                if (parametersPanel.Controls != null)
                {
                    if (parametersPanel.Controls.Count > 0)
                    {
                        foreach (Control parameter in parametersPanel.Controls)
                        {
                            controlName = parameter.Name.Split(delimiterChars);
                            control = controlName[1].Split(delimiterChars1);

                            // The first enabled text box or combo box in the panel's Controls
                            // order gets focus, and the loop stops there.
                            if (control[0] == "Txt" || control[0] == "Cmb") //All the combo-boxes and tetxboxes
                            {
                                if (parameter.Enabled == true) //Just to be sure that the parameter's control is enabled.
                                {
                                    this.ActiveControl = parameter; //Assign the control to a public property of the form.

                                    break;
                                }
                            }
                        }
                    }

                    // If no matching control took focus and it is still on the tree view, focus
                    // moves to the panel and Enter is mapped to the wizard's Next button.
                    if (this.ActiveControl.Name == "parameterMenuTreeView")
                    {
                        this.ActiveControl = parametersPanel;
                        ((WizardForm)this.Parent).AcceptButton = Wizard.nextButton;
                    }
                }
            }
            catch (Exception ex)
            {
                string errMsgForLog = "Exception in SelectFirstParameter Method of EditSettingsOnLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errMsgForLog);
            }
        }

        private void parameterMenuTreeView_Enter(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// It will change the status of all controls except back,and close buttons
        /// according to the "flag".
        /// </summary>
        /// <param name="flag">Indicates whether the controls will be enable or disable.</param>
        public void ChangeStatusOfControls(bool flag, ref bool statusOfCopyButton)
        {
            // The caller must pass the same variable by ref to the disabling call and to the later
            // enabling call. The disable call stores the copy button's state there, and the enable
            // call restores it. For example, if the button was disabled beforehand, false is
            // stored and the button stays disabled after re-enabling.
            try
            {
                this.parameterMenuTreeView.Enabled = flag;
                this.parametersPanel.Enabled = flag;
                if (flag == false)
                {
                    //Save the status of the CopySettings button before it is disabled.
                    statusOfCopyButton = this.copySettingsButton.Enabled;
                    this.copySettingsButton.Enabled = flag;
                }
                else //Restore the status of the CopySettings button to what ever it was before we disabled it (if it was enabled then it will be now enabled, and if it was disabled then it will again be disabled).
                {
                    this.copySettingsButton.Enabled = statusOfCopyButton;
                }
            }
            catch (Exception ex)
            {
                string errMsgForLog = "Exception in ChangeStatusOfControls Method of EditSettingsOnLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errMsgForLog);
            }
        }

        public void Copy()
        {            
            // Collects one message per failed parameter across all destinations; it is shown in
            // the final message box.
            List<string> copyErrors = new List<string>();
            
            try
            {
                int sourceIndexIntoCopyListListBox = -1;
                int destinationIndexIntoCopyToListListBox = -1;

                // SelectedIndex is -1 when no source row is chosen; the whole copy is then skipped
                // without any message.
                sourceIndexIntoCopyListListBox = copySettings.copyFromListBox.SelectedIndex;
                ArrayList selectedMenuInstanceIDs = new ArrayList();
                // Each list box's Tag holds an int array parallel to its rows, mapping a row index
                // to a menu instance ID; with Tag {3,5,7} and row 1 selected, the ID is 5.
                if (copySettings.copyFromListBox.Tag != null && copySettings.copyToListBox.Tag != null && sourceIndexIntoCopyListListBox != -1)
                {
                    int sourceMenuInstanceID = ((int[])copySettings.copyFromListBox.Tag)[sourceIndexIntoCopyListListBox];
                    // The source ID always sits at index 0 of this list, with the destinations
                    // after it, which is why the copy loop below starts at 1.
                    selectedMenuInstanceIDs.Add(sourceMenuInstanceID);

                    for (int i = 0; i < copySettings.copyToListBox.SelectedIndices.Count; i++)
                    {
                        destinationIndexIntoCopyToListListBox = copySettings.copyToListBox.SelectedIndices[i];
                        int destinationMenuInstanceID = ((int[])copySettings.copyToListBox.Tag)[destinationIndexIntoCopyToListListBox];
                        selectedMenuInstanceIDs.Add(destinationMenuInstanceID);
                    }                    

                    // Exception messages from the communication layer are turned off for the copy
                    // and turned back on only at the end of the normal path.
                    lock (typeof(WatbusAPI))
                    {
                        WatbusAPI.showExceptionMessage = false;
                    }
                    
                    if (CommunicationsFailureDialog.isExit == true)
                    { 
                        return;
                    }

                    // Any source or destination instance that has not been read yet is read from
                    // the device before copying.
                    CheckForUnDiscoveredMenuInstance(CopySettings.menuIDOFMembers, selectedMenuInstanceIDs);

                    if (CommunicationsFailureDialog.isExit == true)
                    {
                        return;
                    }

                    //Calculating Ratio For Progress Bar

                    try
                    {
                        int sourceInstanceID = 0;
                        bool result = false;
                        ArrayList listElementVlaues = new ArrayList();
                        int count = 0;
                        
                        sourceInstanceID = (int)selectedMenuInstanceIDs[0];
                        // The element count of the source instance sets the progress total: with
                        // one source, two destinations and 10 elements, CopyProgressTotal is
                        // (3-1)*10-1 = 19. If the read fails, count stays 0 and the total is -1.
                        result = WatbusAPI.GetInstanceElements(CopySettings.menuIDOFMembers, sourceInstanceID, ref listElementVlaues);
                        if (result == true)
                        {
                            count = listElementVlaues.Count;
                        }

                        CopyProgressTotal = (selectedMenuInstanceIDs.Count - 1) * count - 1;
                    }
                        
                    catch (Exception ex)
                    {
                        // A failure here is only logged, and the copy still goes on.
                        string errMsgForLog = "Exception in Calculate Ratio For Progress Bar of CopySettingsProgressBar.cs due to: " + ex.Message;
                        ErrorLog.WriteLogLine(errMsgForLog);
                    }

                    if (CommunicationsFailureDialog.isExit == true)
                    { 
                        return;
                    }

                    CopyProgressCount = 0;

                    int resultFromCopy = 0;
                    // previousResult keeps the highest result code seen across destinations. For
                    // example, results 1, 3 and 2 leave 3, so the message shown is the one for the
                    // worst outcome.
                    previousResult = 0;
                    copyErrors.Clear();

                    for (int i = 1; i < selectedMenuInstanceIDs.Count; i++)
                    {
                        int destinationInstID = (int)selectedMenuInstanceIDs[i];

                        // copyErrors is passed by ref, so errors from every destination pile up in
                        // the same list.
                        resultFromCopy = CopyInstanceSettings(CopySettings.menuIDOFMembers, sourceMenuInstanceID, destinationInstID, ref copyErrors);

                        if (resultFromCopy > previousResult)
                        {
                            previousResult = resultFromCopy;
                        }
                    }

                    if (CommunicationsFailureDialog.isExit == true)
                    {
                        return;
                    }

                    // Re-enables what the click handler disabled, using
                    // Wizard.EnableDisableAllButtons for the wizard buttons.
                    Wizard.EnableDisableAllButtons(true);
                    parameterMenuTreeView.Enabled = true;
                    copySettingsButton.Enabled = true;
                    parametersPanel.Enabled = true;

                    if (CommunicationsFailureDialog.isExit == true)
                    {
                        return;
                    }

                    string copyErrorsFlow = "";

                    // The error list is appended only to the failure messages (codes 2 to 4); the
                    // success message ignores it.
                    if (copyErrors.Count > 0)
                    {
                        copyErrorsFlow = "\r\n \r\n Errors: \r\n" ;

                        for (int i = 0; i < copyErrors.Count; i++)
                        {
                            copyErrorsFlow = copyErrorsFlow + copyErrors[i] + "\r\n";
                        }
                    }
                    
                    // A previousResult of 0 or above 4 matches no case, so no message box appears;
                    // codes 2 and 4 show the same text.
                    switch (previousResult)
                    {
                        case 1: //Copied Successfully
                            MessageBox.Show("Copy successful.", "EZ-ZONE® CONFIGURATOR", MessageBoxButtons.OK);
                            break;

                        case 2: //Copy but Not Successfull.
                            MessageBox.Show("One or more parameter settings were not successfully copied." + copyErrorsFlow, "EZ-ZONE® CONFIGURATOR", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            break;

                        case 3: //Parameter Doesn't Exist In Target
                            MessageBox.Show("One or more parameter settings were not copied because the parameter does not exist in the target menu." + copyErrorsFlow, "EZ-ZONE® CONFIGURATOR", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            break;

                        case 4: //4-Parameter Read-Only In Target
                            MessageBox.Show("One or more parameter settings were not successfully copied." + copyErrorsFlow, "EZ-ZONE® CONFIGURATOR", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            break;
                    }

                    // The progress bar is hidden again and the labels it covered are shown.
                    scanDevicesProgressBar.Visible = false;
                    rangeLabel.Visible = true;
                    label1.Visible = true;

                    lock (typeof(WatbusAPI))
                    {
                        WatbusAPI.showExceptionMessage = true;
                    }

                }
            }
            catch (Exception ex)
            {
                string errMsgForLog = "Exception in Copy Method of CopySettingsProgressBar.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errMsgForLog);
            }
        }

        /// <summary>
        /// Checks for undiscovered menu instance for 
        /// the given menu id and menu instance id list.
        /// </summary>
        /// <param name="menuID"></param>
        /// <param name="menuInstanceIdList"></param>
        private void CheckForUnDiscoveredMenuInstance(int menuID, ArrayList menuInstanceIdList)
        {
            try
            {
                // The same list is handed by ref to every GetInstanceElements call; only the
                // success flag is used here.
                ArrayList elementList = new ArrayList();
                bool flag = false;

                lock (scanDevicesProgressBar)
                {
                    // The values 1 to 4 on the 0–100 bar mark the stages of this method, not a
                    // percentage.
                    scanDevicesProgressBar.Value = 1;
                }
                // Every instance whose elements cannot be read is queued as undiscovered, with
                // menusElementListExist set to false. The queue is always touched under its
                // SyncRoot.
                foreach (int instanceId in menuInstanceIdList)
                {
                    flag = WatbusAPI.GetInstanceElements(menuID, instanceId, ref elementList);
                    if (!flag)
                    {
                        lock (WatbusAPI.unDiscoverdMenuInstanceIdQueue.SyncRoot)
                        {
                            UnDiscoverdMenuInstance unDiscoverdMenuInstance = new UnDiscoverdMenuInstance();
                            unDiscoverdMenuInstance.menuID = menuID;
                            unDiscoverdMenuInstance.menuInstanceID = instanceId;
                            unDiscoverdMenuInstance.menusElementListExist = false;
                            WatbusAPI.unDiscoverdMenuInstanceIdQueue.Enqueue(unDiscoverdMenuInstance);
                        }
                    }
                }

                int unDiscoverdActiveMenuCount = 0;

                lock (WatbusAPI.unDiscoverdMenuInstanceIdQueue.SyncRoot)
                {
                    // This is the count of the whole shared queue, not only of the entries added
                    // by the loop above.
                    unDiscoverdActiveMenuCount = WatbusAPI.unDiscoverdMenuInstanceIdQueue.Count;
                }
                if (CommunicationsFailureDialog.isExit == true)
                {
                    return;
                }
                lock (scanDevicesProgressBar)
                {
                    scanDevicesProgressBar.Value = 2;
                }
                if (unDiscoverdActiveMenuCount > 0)
                {
                    // A discovery request is sent only when something is queued; otherwise the
                    // method goes straight to stage 4.
                    WatbusAPI.SendUIRequest(WatbusEnumerations.UIReqType.DiscoveryForUnDiscoveredMenuInstance);

                    lock (typeof(WatbusAPI))
                    {
                        WatbusAPI.responseProcessed = false;
                    }
                    if (CommunicationsFailureDialog.isExit == true)
                    {
                        return;
                    }
                    lock (scanDevicesProgressBar)
                    {
                        scanDevicesProgressBar.Value = 3;
                    }
                    // Waits on the UI thread for the read of the undiscovered instances to finish.
                    // DoEvents keeps the window painting, and Sleep(5) keeps the loop from
                    // spinning flat out. The loop has no timeout: it ends only on the done flag or
                    // on the communications-failure exit flag.
                    while (true)
                    {
                        Application.DoEvents();

                        if (CommunicationsFailureDialog.isExit == true)
                        {
                            break;
                        }
                        lock (typeof(WatbusAPI))
                        {
                            if (WatbusAPI.isReadDeviceForUnDiscoveredMenuInstanceDone)
                            {
                                break;
                            }
                        }
                        Thread.Sleep(5);
                    }
                }
                if (CommunicationsFailureDialog.isExit == true)
                {
                    return;
                }
                lock (scanDevicesProgressBar)
                {
                    // Stage 4 is reached only when no communications failure was flagged; on
                    // failure the bar stays at its last stage and the caller sees isExit and
                    // stops.
                    scanDevicesProgressBar.Value = 4;
                }
            }
            catch (Exception ex)
            {
                string errMsgForLog = "Exception in CheckForUnDiscoveredMenuInstance Method of CopySettingsProgressBar.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errMsgForLog);
            }

        }
    }
}
