/*
 * Loads a saved controller configuration file into WatbusAPI's shared page, class and menu lists,
 * shows it as a four-level tree (device, page, menu, menu instance) and lets the user edit values
 * without a device. A worker thread started in OnSetActive builds the tree and passes each page
 * node to the UI thread through Invoke. Selecting an instance node builds one row per parameter: a
 * name label, a text box or drop-down, and a unit label. Each value control's string-array Tag
 * carries the class, instance and member IDs, the range and the last accepted value. Edits are
 * checked against that Tag, encoded by representation and written into the loaded data, and the
 * first successful write fires a one-shot event that marks the header as modified. Copy Settings
 * writes matching members from one instance to others while a second thread moves a progress bar,
 * and the layout cursor is kept in static fields that ClearParameters must reset before each
 * rebuild.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary;
using static BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary.FrameStructures;
using static BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary.WatbusEnumerations;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WizardLibrary;
using System.Threading;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;
namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR
{

    /// <summary>
    /// this class opens the binary or controlconfiguration file and displays the parameters in controls. Users can change the parameters also and save it.
    ///</summary>
    public partial class EditSettingsOffLine : InteriorWizardPage
    {

        #region Variables

        /// <summary>
        /// This variable holds the font size of the parameter names
        /// </summary>
        private static float FontSize = 10.0F;

        /// <summary>
        /// This variable holds the X location of parameter name
        /// </summary>
        private static int locXOfMemberName = 5;

        /// <summary>
        /// This variable holds the Y location of parameter name
        /// </summary>
        private static int locYOfMemberName = 5;
        
        /// <summary>
        /// This variable holds the X location of parameter value
        /// </summary>
        private static int locXOfMemberValue = 0;

        /// <summary>
        /// This variable holds the Y location of parameter value
        /// </summary>
        private static int locYOfMemberValue = 0;

        /// <summary>
        /// This variable holds the X location of Presentation label
        /// </summary>
        private static int locXOfPresentationLabel = 0;

        /// <summary>
        /// This variable holds the Y location of presentation label
        /// </summary>
        private static int locYOfPresentationLabel = 0;

        /// <summary>
        /// This variable holds the spacing between x location of two controls
        /// </summary>
        private static int xSpace = 8;

        /// <summary>
        /// This variable holds the spacing between y location of two controls
        /// </summary>
        private static int ySpace = 24;

        /// <summary>
        /// This variable holds the spacing for presentation label from parameter value control
        /// </summary>
        private static int spaceForPresentationLabel = 5;
       
        /// <summary>
        /// This variable holds the start index of tab order for controls in parameter panel
        /// </summary>
        private static int startTabIndex = 12;

        /// <summary>
        /// This variable holds currentparameterhelpfilename
        /// </summary>
        private static string currentParameterHelpFileName = "";

        /// <summary>
        /// This variable holds updateUIThread
        /// </summary>
        private Thread updateUIThread;

        /// <summary>
        /// This variable holds previousresult
        /// </summary>
        public int previousResult;

        /// <summary>
        /// This variable holds listOfMenuInstance
        /// </summary>
        private static string[] listOfMenuInstances = null;

        /// <summary>
        /// Instance IDs in the same order as listOfMenuInstances. AddParametersToPanel fills both
        /// arrays and copySettingsButton_Click passes them to the CopySettings dialog. An entry is
        /// -1 when its tree node has no Tag, and the arrays keep their old contents when the
        /// selected instance has no sibling.
        /// </summary>
        private static int[] listOfMenuInstanceID = null;

        /// <summary>
        /// This variable holds selectedmenuid
        /// </summary>
        private int selectedmenuID = -1;

        /// <summary>
        /// This variable holds eNode
        /// </summary>
        private TreeViewEventArgs eNode = null;
                
        /// <summary>
        /// Member to copy setting form
        /// </summary>
        private CopySettings copySettings;

        /// <summary>
        /// Progress bar value read at the end of CalculateRatioForProgressBar.
        /// UpdateCopyProgressBar shows this plus copyProgressCounter, so the two together must stay
        /// within the bar's 0..100 range.
        /// </summary>
        int progressRatioValue = 0;
        /// <summary>
        /// Copy progress written under lock(this). Copy sets it to 3 and then 7,
        /// CopyInstanceSettings adds ceil(90 / ratio) per compared member, and
        /// copySettingsButton_Click sets 100 at the end. Example: ratio 30 gives 3 per member, and
        /// 30 members add 90, for a total of 97 before the final 100.
        /// </summary>
        int copyProgressCounter = 0;
        /// <summary>
        /// this variable holds ratio
        /// </summary>
        public Double ratio = 0;

        /// <summary>
        /// this variable holds the thread objeects for updating progress bar
        /// </summary>
        public Thread updateCopyingProgressBarThread;

        /// <summary>
        /// this variable holds discoverprogresscounter 
        /// </summary>
        public static int discoveryProgressCounter = 0;


        /// <summary>
        /// this variable holds the value to decide whether to apply new settings from EFC file to target
        /// </summary>
        public static bool isFileContentsModified = false;

        /// <summary>
        /// Temperature unit read through Utilities.GetUserSelectedDeviceUnit right after UpdateUI
        /// has loaded the file into the shared lists, so it reflects the source file rather than a
        /// previous one. It is public and static and stays set after this page is left.
        /// </summary>
        public static TemperatureUnitType sourceFileTemperatureUnit;


        #endregion

        #region Enums
        
        /// <summary>
        /// Structure for holding the element property of enumerated controls
        /// </summary>
        public struct enumItems
        {
            /// <summary>
            /// This variable holds text
            /// </summary>
            private string text;

            /// <summary>
            /// This variable holds the name of the enum
            /// </summary>
            public string Text
            {
                // Text is the combo boxes' DisplayMember (AddCombobox sets DisplayMember to
                // "Text"). It is also the value compared with the last accepted text kept in
                // tag[6].
                get
                {
                    return text;
                }
                set
                {
                    text = value;
                }
            }
            /// <summary>
            /// This variable holds id of the enum
            /// </summary>
            private int id;

            /// <summary>
            /// This variable holds id of the enum
            /// </summary>
            public int Id
            {
                // Id is the numeric enum code that comboBox_SelectedIndexChanged writes. Because
                // enumItems is a struct, two items are equal when both Text and Id match, and
                // ComboBox relies on that equality when a selection is set.
                get
                {
                    return id;
                }
                set
                {
                    id = value;
                }
            }
        }


        #endregion

        #region Constructor

        /// <summary>
        /// Constructor of EditOffline
        /// </summary>
        public EditSettingsOffLine()
        {
            // Builds the designer controls; the panel widths read below exist only after this
            // call.
            InitializeComponent();

            // Turns off the WinForms cross-thread check for the whole process. UpdateUI runs on a
            // worker thread yet sets labels and the tree's Enabled and SelectedNode directly, and
            // CheckProgressCounter reads the progress bar from its own thread. With the check on,
            // those accesses throw InvalidOperationException when a debugger is attached.
            Control.CheckForIllegalCrossThreadCalls = false;

            // A stored width of -1 means no width has been saved. Each of the three widths is
            // seeded with the panel's designer width (144 for the tree, 152 for help, 331 for the
            // centre), the same values the resize handlers refuse to store.
            if (Welcome.userSettings.editSettingsWindowKeys.parameterTreeWidth == -1)
            {
                Welcome.userSettings.editSettingsWindowKeys.parameterTreeWidth = this.parameterTreePanel.Width;
            }

            if (Welcome.userSettings.editSettingsWindowKeys.helpPanelWidth == -1)
            {
                Welcome.userSettings.editSettingsWindowKeys.helpPanelWidth = this.parameterHelpPanel.Width;
            }

            if (Welcome.userSettings.editSettingsWindowKeys.centerPanelWidth == -1)
            {
                Welcome.userSettings.editSettingsWindowKeys.centerPanelWidth = this.parametersCopyRangePanel.Width;
            }
        }

        #endregion


        #region Drag N Drop Events

        /// <summary>
        /// This function is called from OnSetActive.  
        /// It will will the Treeview control with values read from binary or ControlConfiguration file.
        /// </summary>
        private void UpdateUI()
        {
            // UpdateUI runs on updateUIThread, so InvokeRequired is true here. This block turns
            // off the wizard buttons and the tree and clears the range, help and heading texts. It
            // then adds a placeholder root node that later code recognises only by its literal
            // text.
            try
            {
                if (this.parameterMenuTreeView.InvokeRequired)
                {
                    // Invoke blocks until the UI thread has run the delegate, so all wizard
                    // buttons are off and the texts cleared, on the controls' own thread, before
                    // the tree is touched.
                    this.Invoke(new DisableBackNextButtonsDelegate(delegate
                    {
                        this.DisableBackNextButtons();

                        //Clear Right Side Values
                        this.copySettingsButton.Enabled = false;
                        this.paramtersLabel.Text = "Parameters:";
                        this.rangeLabel.Text = "";
                        this.parameterHelpRichTextBox.Text = "";
                        currentParameterHelpFileName = "";

                        this.parameterMenuTreeView.Enabled = false;
                    }));
                    // This placeholder text is compared literally in UpdateUI, AddPageNode and
                    // parameterMenuTreeView_AfterSelect. A change here must be made in all three
                    // places, or the root keeps the placeholder text and the device rows are never
                    // shown.
                    TreeNode node1 = new TreeNode("Discovering Parameters...");
                    AddRootNodeDelegate _delegateAddRootNode = new AddRootNodeDelegate(this.AddRootNode);
                    object[] objArray = { node1 };
                    this.Invoke(_delegateAddRootNode, objArray);
                }
            }
            catch (Exception ex)
            {
                string _exMessage = "Exception in UpdateUI Method of EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(_exMessage);
            }

            // Clear device page and class list.
            lock (WatbusAPI.devicePageList.SyncRoot)
            {
                // Both shared lists are emptied under their SyncRoot before the file is parsed, so
                // the tree below shows only what PopulateDataStructures adds for the current file.
                WatbusAPI.devicePageList.Clear();
            }

            // Clear device class list.
            lock (WatbusAPI.deviceClassList.SyncRoot)
            {
                WatbusAPI.deviceClassList.Clear();
            }

            // Fills WatbusAPI's shared lists from SelectDeviceType.fileToBeUsed. From here on, the
            // tree, the parameter rows and the copy code read only those lists and never the file
            // itself.
            FileAPI.PopulateDataStructures(SelectDeviceType.fileToBeUsed);
            // Read after the file is loaded so that the unit belongs to this file and not to one
            // opened earlier.
            sourceFileTemperatureUnit = Utilities.GetUserSelectedDeviceUnit();
            

            try
            {
                // Populate device page, class, and value list.
                lock (WatbusAPI.devicePageList.SyncRoot)
                {
                    // One page node is added per DevicePage, with a menu node per DeviceMenu and
                    // an instance node per DeviceMenuInstance below it. Menu nodes carry menuID in
                    // Tag and instance nodes carry instanceID, and AddInstanceParameters and
                    // AddParametersToPanel cast both Tags back to int. Example: menu "M" with
                    // instances 1 and 2 gives children "M 1" and "M 2", tagged 1 and 2.
                    if (WatbusAPI.devicePageList.Count > 0)
                    {
                        foreach (DevicePage devPage in WatbusAPI.devicePageList)
                        {
                            // Page and menu captions are resolved from name IDs by
                            // Utilities.GetName. Only the instance captions are built locally.
                            string pageName = Utilities.GetName(devPage.pageNameID);
                            TreeNode pageNode = new TreeNode(pageName);

                            // Attach menu to the parent node.
                            lock (devPage.menuList.SyncRoot)
                            {
                                foreach (DeviceMenu devMenu in devPage.menuList)
                                {
                                    string menuName = Utilities.GetName(devMenu.menuNameID);
                                    TreeNode menuNode = new TreeNode(menuName);
                                    // The boxed menuID is what AddInstanceParameters and
                                    // CopySettings later receive as the menu to read elements
                                    // from.
                                    menuNode.Tag = devMenu.menuID;

                                    // Attach menu instance to the menu.
                                    lock (devMenu.menuInstanceList.SyncRoot)
                                    {
                                        foreach (DeviceMenuInstance devMenuInstance in devMenu.menuInstanceList)
                                        {
                                            string instanceName = menuName + " " + devMenuInstance.instanceID;
                                            TreeNode instanceNode = new TreeNode(instanceName);
                                            int instanceTag = devMenuInstance.instanceID;
                                            instanceNode.Tag = instanceTag;
                                            menuNode.Nodes.Add(instanceNode);
                                        }
                                    }

                                    pageNode.Nodes.Add(menuNode);
                                    System.Threading.Thread.Sleep(10);
                                }
                            }


                            // Each finished page, with all its menus and instances, is handed to
                            // the UI thread in one Invoke. The tree therefore grows a page at a
                            // time, and the first page also replaces the placeholder root text.
                            if (this.parameterMenuTreeView.InvokeRequired)
                            {
                                AddPageNodeDelegate _delegateAddPageNode = new AddPageNodeDelegate(this.AddPageNode);
                                object[] objArray = { pageNode };
                                this.Invoke(_delegateAddPageNode, objArray);
                            }
                            else
                            {
                                AddPageNode(pageNode);
                            }
                            System.Threading.Thread.Sleep(20);
                        }
                    }
                    else
                    {
                        // When the file has no pages, the placeholder root is still renamed to the
                        // device name and tagged with targetAddress. The tree then shows a root
                        // without children, which OnWizardNext and OnWizardBack treat as a signal
                        // to leave the page.
                        if (this.parameterMenuTreeView.Nodes[0].Text == "Discovering Parameters...")
                        {
                            // WatbusAPI's static state is guarded throughout this page by locking
                            // its Type object, the same lock taken in OnSetActive, AddPageNode,
                            // the read loops and TerminateThreads.
                            lock (typeof(WatbusAPI))
                            {
                                this.parameterMenuTreeView.Nodes[0].Text = WatbusAPI.selectedDevice;
                                this.parameterMenuTreeView.Nodes[0].Tag = WatbusAPI.targetAddress;
                            }
                        }
                    }
                }

                // Expanding the root before selecting it lets parameterMenuTreeView_BeforeSelect
                // accept this programmatic selection. AfterSelect then runs at level 1 and fills
                // the panel with the device name, temperature unit and firmware rows. This runs on
                // the UI thread, so the rows are created there and the tree is not redrawn from
                // this worker thread.
                if (this.parameterMenuTreeView.Nodes.Count > 0)
                {
                    this.Invoke(new InvokingAfterSelectDelegate(delegate
                    {
                        Wizard.EnableDisableAllButtons(true);
                        this.parameterMenuTreeView.Enabled = true;
                        this.parameterMenuTreeView.Nodes[0].Expand();
                        this.parameterMenuTreeView.SelectedNode = this.parameterMenuTreeView.Nodes[0];
                    }));
                }
                else
                {
                    // With no tree at all, Back plus Cancel and Help are the only ways off the
                    // page.
                    Wizard.SetWizardButtons(WizardButton.Back);
                    Wizard.EnableDisableCancelHelpButtons(true);
                }
            }
            catch (Exception excep)
            {
                string exMsg = "Exception in UpdateUI Method of EditSettingsOffLine.cs due to: " + excep.Message;
                ErrorLog.WriteLogLine(exMsg);

                // Any failure while building the tree leaves only Back enabled.
                Wizard.SetWizardButtons(WizardButton.Back);                
            }
        }
        
        #endregion

        #region Events



        #region PageSet Functions

        /// <summary>
        /// This function is called when the page becomes active.
        /// It rebuilds the parameter tree from the selected file when required.
        /// </summary>
        /// <returns>true if the page could be activated</returns>
        protected internal override bool OnSetActive()
        {
            try
            {
                pictureBox1.Visible = false;
                headerPicture.Visible = true;
                headerPicture.BringToFront();

                // The tree is rebuilt only while SelectDeviceType.recreateTree is true, and the
                // flag is cleared at the end of this block. Re-entering the page without the flag
                // set keeps the current tree, the selection and any edits.
                lock (typeof(SelectDeviceType))
                {
                    if (SelectDeviceType.recreateTree)
                    {
                        // A newly loaded file starts unmodified, and the header text below is
                        // rebuilt without the "{Modified}" mark.
                        isFileContentsModified = false;
                        lock (typeof(WatbusAPI))
                        {
                            // The device name is read from the file before the worker thread
                            // starts, because AddPageNode and the device-name row both use
                            // WatbusAPI.selectedDevice.
                            WatbusAPI.selectedDevice = GetDeviceName();
                        }

                        // The handler is created once and kept in a static field. It is subscribed
                        // only when the event has no subscribers, and both write paths remove it
                        // right after raising it. So each loaded file marks the header once, and
                        // adding it again here arms the mark for the new file.
                        if (fileContentsModifiedEventHandler == null)
                        {
                            fileContentsModifiedEventHandler = new FileContentsModifiedEventHandler(FileContentsModifiedEvent);
                        }
                        if (fileContentsModifiedEvent == null)
                        {
                            fileContentsModifiedEvent += fileContentsModifiedEventHandler;
                        }

                        FileInfo fileInfo = new FileInfo(SelectDeviceType.fileNameToBeDisplayed);
                        modelNumberLabel.Text = fileInfo.Name + " for " + SelectDeviceType.activeModelNumber;

                        // The old tree and rows are cleared on the UI thread before the worker
                        // thread adds the placeholder root to an empty tree.
                        parameterMenuTreeView.Nodes.Clear();
                        if (parametersPanel.Controls != null)
                        {
                            parametersPanel.Controls.Clear();
                        }

                        // Starts UpdateUI on a separate thread and clears recreateTree, so the
                        // rebuild happens only once per file selection.
                        updateUIThread = new Thread(new ThreadStart(UpdateUI));
                        updateUIThread.Name = "EditDevicesOnlineUIThread";
                        updateUIThread.Start();
                        Thread.Sleep(20);
                        SelectDeviceType.recreateTree = false;
                    }
                }

                if (!base.OnSetActive())
                {
                    return false;
                }

                // Back, Next and Finish are offered here. The worker thread turns all buttons off
                // while it builds the tree and turns them back on when it is done.
                Wizard.SetWizardButtons(WizardButton.Back | WizardButton.Next | WizardButton.Finish);
                return true;
            }
            catch (Exception ex)
            {
                string exMsg = "Exception in OnSetActive Method of EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exMsg);
                return false;
            }
        }

        /// <summary>
        /// This function selects the next menu instance in the tree.
        /// When there is none, the wizard moves to the finish page.
        /// </summary>
        /// <returns>name of the next page or null to stay on this page</returns>
        protected internal override string OnWizardNext()
        {
            string nextPage = "FinishOffLine";
            try
            {
                // Next walks the tree instead of leaving the page. It moves the selection to the
                // next visible level-4 node and returns null to stay. It returns "FinishOffLine"
                // only when the root has no page children, nothing visible follows, or no instance
                // node is visible below. Example: with "M 1" selected and "M 2" visible below,
                // Next selects "M 2"; from the last instance, Next goes to the finish page.
                if (parameterMenuTreeView.Nodes != null && parameterMenuTreeView.Nodes.Count > 0)
                {
                    if (parameterMenuTreeView.Nodes[0].Nodes.Count == 0)
                    {
                        return nextPage;
                    }

                    if (parameterMenuTreeView.SelectedNode != null)
                    {
                        if (parameterMenuTreeView.SelectedNode.NextVisibleNode != null)
                        {
                            TreeNode node = parameterMenuTreeView.SelectedNode.NextVisibleNode;
                            // Skips page and menu nodes, and stops on the last visible node when
                            // no instance follows it.
                            while (CalculateLevel(node) != 4)
                            {
                                if (node.NextVisibleNode == null)
                                {
                                    break;
                                }
                                node = node.NextVisibleNode;
                            }

                            if (CalculateLevel(node) == 4)
                            {
                                // Setting SelectedNode raises AfterSelect, which rebuilds the
                                // parameter panel for the new instance.
                                parameterMenuTreeView.SelectedNode = node;
                            }
                            else
                            {
                                return nextPage;
                            }
                        }
                        else
                        {
                            return nextPage;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string exMsg = "Exception in OnWizardNext Method of EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exMsg);
            }
            // Null keeps the wizard on this page. That is also the result after an exception, and
            // when no node is selected.
            return null;
        }

        /// <summary>
        /// This function selects the previous menu instance in the tree.
        /// When the root node is selected, the wizard moves back to the device type page.
        /// </summary>
        /// <returns>name of the previous page or null to stay on this page</returns>
        protected internal override string OnWizardBack()
        {
            string previousPage = "SelectDeviceType";
            try
            {
                if (parameterMenuTreeView.Nodes != null && parameterMenuTreeView.Nodes.Count > 0)
                {
                    // A root without page children means the file had nothing to show, so Back
                    // leaves the page at once.
                    if (parameterMenuTreeView.Nodes[0].Nodes.Count == 0)
                    {
                        return previousPage;
                    }

                    // Before stepping back, a neighbour is expanded so that PrevVisibleNode can
                    // reach the instance nodes inside it. From a page node the previous page is
                    // fully expanded; from a menu node its own page is expanded.
                    int level = CalculateLevel(parameterMenuTreeView.SelectedNode);
                    switch (level)
                    {
                        case 2:
                            if (parameterMenuTreeView.SelectedNode.Index > 0 && parameterMenuTreeView.Nodes[0].Nodes[parameterMenuTreeView.SelectedNode.Index - 1] != null)
                            {
                                parameterMenuTreeView.Nodes[0].Nodes[parameterMenuTreeView.SelectedNode.Index - 1].ExpandAll();
                            }
                            break;
                        case 3:
                            if (parameterMenuTreeView.SelectedNode.Parent != null)
                            {
                                parameterMenuTreeView.SelectedNode.Parent.Expand();
                            }
                            break;
                    }

                    // Back from the root node leaves the page for SelectDeviceType.
                    if (parameterMenuTreeView.SelectedNode == parameterMenuTreeView.Nodes[0])
                    {
                        return previousPage;
                    }

                    // Walks up through visible nodes to the previous instance node. If none is
                    // found before the top, the walk stops on the root, which is selected and
                    // shows the device rows; a further Back from there leaves the page.
                    TreeNode node = parameterMenuTreeView.SelectedNode.PrevVisibleNode;
                    while (CalculateLevel(node) != 4)
                    {
                        if (node.PrevVisibleNode == null)
                        {
                            break;
                        }
                        node = node.PrevVisibleNode;
                    }

                    // CalculateLevel returns 1 for the root, so the root counts as a valid stop
                    // alongside instance nodes.
                    if (CalculateLevel(node) == 4 || CalculateLevel(node) == 1)
                    {
                        parameterMenuTreeView.SelectedNode = node;
                    }
                    else
                    {
                        return previousPage;
                    }
                }
            }
            catch (Exception ex)
            {
                string exMsg = "Exception in OnWizardBack Method of EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exMsg);
            }
            return null;
        }

        /// <summary>
        /// This function moves the wizard to the finish page.
        /// </summary>
        /// <returns>name of the finish page</returns>
        protected internal override string OnWizardFinish()
        {
            // Finish goes straight to the finish page from any selection, skipping the instances
            // that have not been visited.
            return "FinishOffLine";
        }

        /// <summary>
        /// This function asks the user to confirm leaving the wizard.
        /// </summary>
        /// <returns>"Quit" when confirmed, otherwise null</returns>
        protected internal override string OnWizardCancel()
        {
            // "Quit" is returned only when the user answers Yes; No keeps the wizard on this page.
            DialogResult result = MessageBox.Show(this, "Do you really want to exit?", "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result == DialogResult.No)
            {
                return null;
            }
            return "Quit";
        }

        /// <summary>
        /// This function is called from the AfterSelect event of the tree.
        /// It will add parameters to the parameter panel.
        /// </summary>
        private void AddParametersToPanel()
        {
            try
            {
                // Builds the rows first, then prepares the source and target data that the Copy
                // Settings dialog needs.
                ChangeParameterSettings();
                if (eNode != null)
                {
                    // The copy arrays are rebuilt only when the selected instance has at least one
                    // sibling. Otherwise the static arrays keep the values from an earlier
                    // selection, and the copy button stays disabled.
                    bool result = EnableCopySettings(eNode.Node);
                    if (result)
                    {
                        // Both arrays get one slot more than the number of instances under the
                        // menu. Slots 0..n-1 hold every instance, including the selected one, and
                        // slot n repeats the selected instance. Example: instances "M 1", "M 2",
                        // "M 3" with "M 2" selected give names {"M 1","M 2","M 3","M 2"} and IDs
                        // {1,2,3,2}.
                        listOfMenuInstances = new string[eNode.Node.Parent.Nodes.Count + 1];
                        listOfMenuInstanceID = new int[eNode.Node.Parent.Nodes.Count + 1];
                        if (eNode.Node.Parent.Tag != null)
                        {
                            // The menu ID comes from the menu node's Tag, which UpdateUI set to
                            // devMenu.menuID; -1 marks a menu node without a Tag.
                            selectedmenuID = (int)eNode.Node.Parent.Tag;
                        }
                        else
                        {
                            selectedmenuID = -1;
                        }
                        int i = 0;
                        for (i = 0; i < eNode.Node.Parent.Nodes.Count; i++)
                        {
                            if (eNode.Node.Parent.Nodes[i] != null)
                            {
                                listOfMenuInstances[i] = eNode.Node.Parent.Nodes[i].Text;
                                if (eNode.Node.Parent.Nodes[i].Tag != null)
                                {
                                    listOfMenuInstanceID[i] = (int)eNode.Node.Parent.Nodes[i].Tag;
                                }
                                else
                                {
                                    listOfMenuInstanceID[i] = -1;
                                }
                            }
                        }
                        // After the loop i equals the number of siblings, which is the extra last
                        // slot.
                        listOfMenuInstances[i] = eNode.Node.Text;
                        if (eNode.Node.Tag != null)
                        {
                            listOfMenuInstanceID[i] = (int)eNode.Node.Tag;
                        }
                        else
                        {
                            listOfMenuInstanceID[i] = -1;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string exMsg = "Exception in AddParametersToPanel Method of EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exMsg);
            }
        }

        /// <summary>
        /// This function is called from within AddParametersToPanel method.
        /// It will change the label which will explain which page and which menu the parameter belongs to
        /// It will also call other functions to display the parameters.
        /// </summary>
        private void ChangeParameterSettings()
        {
            try
            {
                // The heading reads "Parameters: <page>: <instance>", because eNode.Node is an
                // instance node and its grandparent is the page. Example: "Parameters: P: M 2".
                paramtersLabel.Text = "Parameters: " + eNode.Node.Parent.Parent.Text + ": " + eNode.Node.Text;
                // The panel is hidden while rows are added and moved, and shown only after
                // AlignControls has placed them.
                this.parametersPanel.Visible = false;
                AddInstanceParameters();

                AlignControls();
                this.parametersPanel.Visible = true;

                // Enables Copy Settings only when the menu has at least two instances.
                bool result = EnableCopySettings(eNode.Node);
                this.copySettingsButton.Enabled = result;
            }
            catch (Exception ex)
            {
                string exMsg = "Exception in ChangeParameterSetings Method of EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exMsg);
            }
        }


        /// <summary>
        /// This function will invoke the parameterMenuTreeView_AfterSelect event for the root node.
        /// </summary>
        private void InvokingAfterSelect()
        {
            // Runs the level-1 branch of AfterSelect for the root as if it had been selected.
            // Because the handler is called directly, BeforeSelect is not consulted and the tree's
            // selection does not change.
            parameterMenuTreeView_AfterSelect(this, new TreeViewEventArgs(parameterMenuTreeView.Nodes[0]));
        }

        /// <summary>
        /// This delegate is used to invoke the after select event
        /// </summary>
        private delegate void InvokingAfterSelectDelegate();

        /// <summary>
        /// This delegate is used to disable the next button
        /// </summary>
        private delegate void DisableBackNextButtonsDelegate();

        /// <summary>
        /// This function will disable the back and next buttons
        /// </summary>
        private void DisableBackNextButtons()
        {
            // Used as the Invoke target from UpdateUI and called directly before panel rebuilds
            // and copies. Each of those paths calls EnableDisableAllButtons(true) again when it
            // finishes normally.
            Wizard.EnableDisableAllButtons(false);
        }
        
        /// <summary>
        /// This delegate is used to add root node
        /// </summary>
        /// <param name="node">node </param>
        private delegate void AddRootNodeDelegate(TreeNode node);

        /// <summary>
        /// This function is called from within UpdateUI method.
        /// It will add the root node to the tree.
        /// </summary>
        /// <param name="node">tree node to be added</param>
        private void AddRootNode(TreeNode node)
        {
            try
            {
                // Invoke target from UpdateUI. It adds the placeholder root so that AddPageNode
                // and the empty-file branch can always address Nodes[0].
                this.parameterMenuTreeView.Nodes.Add(node);
            }
            catch (Exception ex)
            {
                string exMsg = "Exception in AddRootNode Method of EditSettingsOffLine.cs due to: " + ex.Message; 
                ErrorLog.WriteLogLine(exMsg);
            }
        }

        /// <summary>
        /// This delegate is used to add page node
        /// </summary>
        /// <param name="pageNode">page node object </param>
        private delegate void AddPageNodeDelegate(System.Windows.Forms.TreeNode pageNode);
        
        /// <summary>
        /// This function is called from within UpdateUI method.
        /// It will add the page node to the root node of the tree.
        /// </summary>
        /// <param name="pageNode">tree node to be added</param>
        private void AddPageNode(TreeNode pageNode)
        {
            try
            {
                // The first page to arrive replaces the placeholder text with
                // WatbusAPI.selectedDevice, which OnSetActive read from the file, and tags the
                // root with targetAddress. Later pages find the renamed root and only append.
                if (this.parameterMenuTreeView.Nodes[0].Text == "Discovering Parameters...")
                {
                    lock (typeof(WatbusAPI))
                    {
                        this.parameterMenuTreeView.Nodes[0].Text = WatbusAPI.selectedDevice;
                        this.parameterMenuTreeView.Nodes[0].Tag = WatbusAPI.targetAddress;
                    }
                }
                // Pages become children of the single root node, so page nodes are always level 2.
                this.parameterMenuTreeView.Nodes[0].Nodes.Add(pageNode);
            }
            catch (Exception ex)
            {
                string exMsg = "Exception in AddPageNode Method of EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exMsg);
            }
        }

        /// <summary>
        /// This function is called when the wizard is finished.  
        /// It will terminate all the threads.
        /// </summary>
        public void TerminateThreads()
        {
            try
            {
                lock (typeof(WatbusAPI))
                {
                    // Setting both done flags ends the wait loops in
                    // ReadDeviceForSelectedMenuInstance and ReadDeviceOnUpdateTimer. Those loops
                    // poll every 5 ms, so 100 ms is enough time for them to see the flags before
                    // the threads are aborted.
                    WatbusAPI.isDiscoveryForSelectedMenuInstanceDone = true;
                    WatbusAPI.isDiscoveryOnUpdateTimerDone = true;
                }
                Thread.Sleep(100);
                // Either thread may never have been created, for example when the tree was never
                // rebuilt or no copy was started, so each is checked for null first.
                if (updateUIThread != null)
                {
                    updateUIThread.Abort();
                }
                if (updateCopyingProgressBarThread != null)
                {
                    updateCopyingProgressBarThread.Abort();
                }
            }
            catch (Exception ex)
            {
                string exMsg = "Exception in TerminateThreads Method of EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exMsg);
            }
        }
        #endregion

        #endregion

        #region Helper Functions
        /// <summary>
        /// This is after select event of tree
        /// </summary>
        /// <param name="sender">sender object is passed</param>
        /// <param name="e">TreeViewEventArgs object that holds selected item</param>
        void parameterMenuTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                // Dispatches on depth: 1 is the root, 2 a page, 3 a menu and 4 a menu instance, as
                // computed by CalculateLevel.
                int level = CalculateLevel(e.Node);
                switch (level)
                {
                    case 1 :
                        // Root: rebuilds the panel with the fixed device rows, but not while the
                        // placeholder is still shown. The form's AcceptButton is cleared so that
                        // Enter in a row reaches the KeyDown handlers, which turn it into Tab.
                        if (this.parameterMenuTreeView.Nodes[0] != null)
                        {
                            if (parameterMenuTreeView.Nodes[0].Text != "Discovering Parameters...")
                            {
                                ClearParameters(false);
                                this.parametersPanel.Visible = false;
                                AddDeviceParameters();
                                AlignControls();
                                this.parametersPanel.Visible = true;
                                ((WizardForm)this.Parent).AcceptButton = null;
                            }
                            // Copying is never offered at the root, because the root has no
                            // sibling to copy from.
                            this.copySettingsButton.Enabled = false;
                        }
                        break;

                    case 2 :
                        // Page: selection jumps to the first instance of its first menu, which
                        // re-enters this handler at level 4. A page with no menus, or whose first
                        // menu has no instances, stays selected and the panel is left as it was.
                        if (e.Node.Nodes != null && e.Node.Nodes.Count > 0)
                        {
                            if (e.Node.Nodes[0] != null)
                            {
                                if (e.Node.Nodes[0].Nodes != null && e.Node.Nodes[0].Nodes.Count > 0)
                                {
                                    parameterMenuTreeView.SelectedNode = e.Node.Nodes[0].Nodes[0];
                                }
                            }
                        }
                        break;

                    // Menu: selection jumps to its first instance, which re-enters this handler at
                    // level 4.
                    case 3 :
                        if (e.Node.Nodes != null && e.Node.Nodes.Count > 0)
                        {
                            this.parameterMenuTreeView.SelectedNode = e.Node.Nodes[0];
                        }
                        break;
                    case 4 :
                        // Instance: the wizard buttons, the tree and the copy button are turned
                        // off while the rows are rebuilt, and turned back on at the end of this
                        // case.
                        DisableBackNextButtons();
                        parameterMenuTreeView.Enabled = false;
                        copySettingsButton.Enabled = false;
                        
                        ClearParameters(false);
                        
                        // eNode holds the event so that AddParametersToPanel and
                        // ChangeParameterSettings can read the selected node. They take no
                        // parameter and depend on this assignment happening first.
                        eNode = e;
                        AddParametersToPanel();

                        this.parametersPanel.Visible = true;
                        Wizard.EnableDisableAllButtons(true);
                        parameterMenuTreeView.Enabled = true;
                        // Re-evaluated after the rebuild: the copy button is enabled only when the
                        // instance's menu has two or more instances.
                        copySettingsButton.Enabled = EnableCopySettings(e.Node);
                        ((WizardForm)this.Parent).AcceptButton = null;
                        break;
                }
            }
            catch (Exception excep)
            {
                string exMsg = "Exception in After Select Event of EditSettingsOffLine.cs due to: " + excep.Message;
                ErrorLog.WriteLogLine(exMsg);
            }
        }

        /// <summary>
        /// This function requests the device parameters corresponding to the selected menu item
        /// and waits until the discovery for the selected menu instance is done.
        /// </summary>
        private void ReadDeviceForSelectedMenuInstance()
        {
            try
            {
                // Needs an instance node selected: the instance ID comes from its Tag and the menu
                // ID from its parent's Tag. A root selection has no parent, and the method then
                // ends in its catch.
                int instanceID = (int)parameterMenuTreeView.SelectedNode.Tag;
                int menuID = (int)parameterMenuTreeView.SelectedNode.Parent.Tag;
                ArrayList menuList = new ArrayList();
                // The element list is only used for its success flag, which is passed on through
                // WatbusAPI.menusElementListExist together with the menu and instance IDs.
                bool OK = WatbusAPI.GetInstanceElements(menuID, instanceID, ref menuList);
                WatbusAPI.updateDeviceNameAndUnit = false;
                WatbusAPI.menusElementListExist = OK;
                WatbusAPI.menuInstanceIDOfSelectedNode = instanceID;
                WatbusAPI.menuIdOfSelectedMenuInstance = menuID;
                WatbusAPI.SendUIRequest(UIReqType.DiscoveryForSelectedMenuInstance);
                lock (typeof(EditSettingsOffLine))
                {
                    // discoveryProgressCounter starts at 30 and grows by 3 per poll while it is
                    // below 50. The sequence is 30, 33, … 48, 51, and then it stops.
                    // AddInstanceParameters carries it on in steps of 3 while it is below 80, so
                    // it ends at 81.
                    discoveryProgressCounter = 30;
                }
                lock (typeof(WatbusAPI))
                {
                    WatbusAPI.responseProcessed = false;
                }

                // Waits on the calling thread, pumping window messages with DoEvents every 5 ms,
                // until isDiscoveryForSelectedMenuInstanceDone is true. TerminateThreads sets that
                // flag to end the wait.
                while (true)
                {
                    System.Windows.Forms.Application.DoEvents();
                    lock (typeof(WatbusAPI))
                    {
                        if (WatbusAPI.isDiscoveryForSelectedMenuInstanceDone)
                            break;
                    }
                    Thread.Sleep(5);
                    
                    lock (typeof(EditSettingsOffLine))
                    {
                        if (discoveryProgressCounter < 50)
                        {
                            discoveryProgressCounter = discoveryProgressCounter + 3;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string exMsg = "Exception in ReadDeviceForSelectedMenuInstance Method of EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exMsg);
            }
        }

        /// <summary>
        /// This function requests an update of the values of the selected node
        /// and waits until the update is done.
        /// </summary>
        private void ReadDeviceOnUpdateTimer()
        {
            try
            {
                if (parameterMenuTreeView != null)
                {
                    bool rootNodeSelected = false;

                    // A root selection has no parent. In that case only the device name and unit
                    // are requested, and no instance IDs are published.
                    if (parameterMenuTreeView.SelectedNode.Parent == null)
                    {
                        rootNodeSelected = true;
                    }
                    
                    WatbusAPI.updateDeviceNameAndUnit = false;
                    if (rootNodeSelected)
                    {
                        WatbusAPI.updateDeviceNameAndUnit = true;
                    }
                    else
                    {
                        lock (typeof(WatbusAPI))
                        {
                            WatbusAPI.updateDeviceNameAndUnit = false;
                        }
                        // Same instance and menu lookup as ReadDeviceForSelectedMenuInstance, so a
                        // selected node that is a page or menu would take the wrong Tag.
                        int instanceID = (int)parameterMenuTreeView.SelectedNode.Tag;
                        int menuID = (int)parameterMenuTreeView.SelectedNode.Parent.Tag;
                        ArrayList menuList = new ArrayList();
                        bool OK = WatbusAPI.GetInstanceElements(menuID, instanceID, ref menuList);
                        WatbusAPI.menusElementListExist = OK;
                        WatbusAPI.menuInstanceIDOfSelectedNode = instanceID;
                        WatbusAPI.menuIdOfSelectedMenuInstance = menuID;
                    }
                    WatbusAPI.SendUIRequest(UIReqType.DiscoveryOnUpdateTimer);
                    lock (typeof(WatbusAPI))
                    {
                        WatbusAPI.responseProcessed = false;
                    }

                    // Waits with DoEvents every 5 ms for isDiscoveryOnUpdateTimerDone. The
                    // name-and-unit flag is cleared again afterwards, so the next request starts
                    // without it.
                    while (true)
                    {
                        System.Windows.Forms.Application.DoEvents();
                        lock (typeof(WatbusAPI))
                        {
                            if (WatbusAPI.isDiscoveryOnUpdateTimerDone)
                            {
                                break;
                            }
                        }
                        Thread.Sleep(5);
                    }
                    lock (typeof(WatbusAPI))
                    {
                        WatbusAPI.updateDeviceNameAndUnit = false;
                    }
                }
            }
            catch (Exception ex)
            {
                string exMsg = "Exception in ReadDeviceOnUpdateTimer Method of EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exMsg);
            }
        }


        /// <summary>
        /// This function is used to create a label for the parameters which will be displayed on the screen
        /// </summary>
        /// <param name="name">Name of the label</param>
        /// <param name="text">Label text</param>
        /// <param name="locX">Locaton of the X-cordinate</param>
        /// <param name="locY">Locaiton of the Y-cordinate</param>
        /// <param name="active">Active/Inactive state of the parameter</param>
        private void AddLabel(string name, string text, int locX, int locY, bool active)
        {
            try
            {
                //create label
                Label memberNameLabel = new Label();
                // Row controls are named "<key>#<kind>|<row>", with kinds LblParam and LblUnit for
                // labels. AlignControls and SelectFirstParameter split each name on '#' and '|',
                // so every control in parametersPanel must keep that form. One name without '#'
                // ends AlignControls in its catch, and the rows after it are left unaligned.
                memberNameLabel.Name = name;

                memberNameLabel.Location = new Point(locX, locY);
                memberNameLabel.Text = text;
                memberNameLabel.AutoSize = true;
                memberNameLabel.TextAlign = ContentAlignment.MiddleRight;

                // An inactive label is disabled and drawn in regular weight; an active one is
                // drawn bold.
                memberNameLabel.Enabled = active;
                if (active)
                {
                    memberNameLabel.Font = new Font("Microsoft Sans Serif", FontSize, FontStyle.Bold);
                }
                else
                {
                    memberNameLabel.Font = new Font("Microsoft Sans Serif", FontSize);
                }

                //add label to tabpage
                parametersPanel.Controls.Add(memberNameLabel);
            }
            catch (Exception ex)
            {
                string exMsg = "Exception in AddLabel  Method of EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exMsg);
            }
        }
        /// <summary>
        /// This function is used to create a textbox for the parameters which will be displayed on the screen
        /// </summary>
        /// <param name="name">Name of the text box</param>
        /// <param name="text">text present in the textbox</param>
        /// <param name="locX">Locaton of the X-cordinate</param>
        /// <param name="locY">Locaiton of the Y-cordinate</param>
        /// <param name="access">Read only or RW</param>
        /// <param name="tag">Tag which has details of the parameter</param>
        /// <param name="tabIndex">Control tab index</param>
        private void AddTextBox(string name, string text, int locX, int locY, bool access, Object tag, int tabIndex)
        {
            try
            {
                // The access argument becomes ReadOnly directly: true gives a read-only box that
                // has no Validated handler, so only writable boxes can change the loaded file.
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
                textBox.ReadOnly = access;
                textBox.TabIndex = tabIndex;
                textBox.TabStop = true;

                // Enter shows the parameter help, GotFocus shows its range, and KeyDown turns
                // Return into Tab and Escape into an undo to tag[8].
                textBox.Enter += new EventHandler(textBox_Enter);
                textBox.KeyDown += new KeyEventHandler(this.textBox_KeyDown);
                textBox.GotFocus += new EventHandler(this.textBox_GotFocus);
                if (!access)
                {
                    textBox.Validated += new EventHandler(textBox_Validated);
                }
                int maxTextboxWidth;
                // The width grows to the text width plus 20 px but never drops below the default
                // TextBox width.
                maxTextboxWidth = GetMaximumWidth(textBox);
                textBox.Width = maxTextboxWidth;

                parametersPanel.Controls.Add(textBox);
            }
            catch (Exception ex)
            {
                string exMsg = "Exception in AddTextBox Method of EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exMsg);
            }
        }


        /// <summary>
        /// This function is used to create a combobox for the parameters which are enumerated
        /// </summary>
        /// <param name="name">The name of the combobox</param>
        /// <param name="items">The items that has to be added to the combobox</param>
        /// <param name="locX">Locaton of the X-cordinate</param>
        /// <param name="locY">Locaiton of the Y-cordinate</param>
        /// <param name="selectedItem">The selected item in the combo box</param>
        /// <param name="access">Read only or RW</param>
        /// <param name="tag">Tag which has details of the parameter</param>
        /// <param name="tabIndex">Control tab index</param>
        private void AddCombobox(string name, ArrayList items, int locX, int locY, enumItems selectedItem, bool access, Object tag, int tabIndex)
        {
            ComboBox comboBox;
            try
            {            
                comboBox = new ComboBox();
                comboBox.Name = name;
                comboBox.TabIndex = tabIndex;
                comboBox.TabStop = true;
                comboBox.Location = new Point(locX, locY);
                // Items show Text and carry Id. The items list must hold enumItems values, because
                // the loop below casts each entry.
                comboBox.DisplayMember = "Text";
                comboBox.ValueMember = "Id";

                foreach (enumItems item in items)
                {
                    // Entries whose name is "UNKNOWN" are left out of the list, so they cannot be
                    // chosen.
                    if (item.Text.CompareTo("UNKNOWN") != 0)
                    {
                        comboBox.Items.Add(item);
                    }
                }
                comboBox.Enabled = true;
                // SelectedItem is matched by struct equality, meaning the same Text and Id. A
                // selectedItem that is not in the list, such as the default struct callers pass
                // when the stored text matched no entry, leaves SelectedItem null.
                comboBox.SelectedItem = selectedItem;
                comboBox.Tag = tag;
                comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                
                // A read-only member gets a disabled box and no SelectedIndexChanged handler, so
                // it cannot be written from here.
                if (access)
                {
                    comboBox.Enabled = false;
                }
                                
                // When no item matches, tag[6], the last accepted text, is cleared. Any later
                // choice then differs from tag[6], so comboBox_SelectedIndexChanged writes it.
                if (comboBox.SelectedItem == null)
                {
                    string[] tagArr = (string[])tag;
                    if (tag != null)
                    {
                        tagArr[6] = "";
                        comboBox.Tag = tagArr;
                    }
                }
                comboBox.Font = new Font("Microsoft Sans Serif", EditSettingsOffLine.FontSize);
                comboBox.Enter += new EventHandler(comboBox_Enter);
                comboBox.GotFocus += new EventHandler(comboBox_GotFocus);
                if (!access)
                {
                    comboBox.SelectedIndexChanged += new EventHandler(comboBox_SelectedIndexChanged);
                }
                comboBox.KeyDown += new KeyEventHandler(comboBox_KeyDown);

                // The drop-down and the box both take the widest item text plus either the system
                // scroll-bar width (when there are more items than MaxDropDownItems) or a fixed 40
                // px, but never less than the starting DropDownWidth. Example: widest text 90 px
                // and 5 items with MaxDropDownItems 8 give 130 px.
                int maxDropDownWidth = comboBox.DropDownWidth;                
                Graphics graphics = comboBox.CreateGraphics();
                Font font = comboBox.Font;

                int vertScrollBar = (comboBox.Items.Count > comboBox.MaxDropDownItems)
                              ? System.Windows.Forms.SystemInformation.VerticalScrollBarWidth : 40;
                for (int i = 0; i < comboBox.Items.Count; i++)
                {
                    string s = ((enumItems)comboBox.Items[i]).Text;
                    int newWidth = (int)graphics.MeasureString(s, font).Width
                                     + vertScrollBar;
                    if (newWidth > maxDropDownWidth)
                        maxDropDownWidth = newWidth;
                }
                comboBox.DropDownWidth = maxDropDownWidth;
                comboBox.Width = maxDropDownWidth;

                parametersPanel.Controls.Add(comboBox);
            }
            catch (Exception ex)
            {
                string exMsg = "Exception in AddCombobox Method of EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exMsg);
            }
        }

        /// <summary>
        /// This function is used to find the width of the largest text in the combo box
        /// </summary>
        /// <param name="c">Combo box with text are populated to it</param>
        /// <returns>Width of the largest text in the combobox</returns>
        public int GetMaximumWidth(ComboBox c)
        {
            // Returns the widest item text plus 20 px of padding, never narrower than the box's
            // current width. Example: width 121 and widest item 150 px give 170.
            int w = c.Width;
            Font f = c.Font;
            string txt = "";
            int tmpw = 0;
            for (int i = 0; i <= c.Items.Count - 1; i++)
            {
                txt = c.Items[i].ToString();
                tmpw = TextRenderer.MeasureText(txt, f).Width + 20;
                if (tmpw > w)
                    w = tmpw;
            }

            return w;
        }

        /// <summary>
        /// This function is used to find the width of the largest text in the text box
        /// </summary>
        /// <param name="t">Textbox control with the textbox</param>
        /// <returns>Width of the largest text in the combobox</returns> 
        public int GetMaximumWidth(TextBox t)
        {
            // Same rule for one text: width 100 with text measuring 95 px gives 115, and text
            // measuring 60 px keeps 100.
            int w = t.Width;
            Font f = t.Font;
            string txt = t.Text;
            int tmpw = TextRenderer.MeasureText(txt, f).Width + 20;
            if (tmpw > w)
            {
                w = tmpw;
            }
            return w;
        }

        /// <summary>
        /// This function will return the next X and Y cordinates based on the parameters control location that it is passed
        /// </summary>
        /// <param name="nameOfControl"></param>
        private void CalculateNextControlsLoc(string nameOfControl)
        {
            try
            {
                // Finds the label just added and derives the next row from it. The next name label
                // goes ySpace (24) px lower, and the value control goes on the same Y at label
                // width + xSpace (8). Example: a label at (5,5) that is 80 px wide gives a next
                // name Y of 29 and a value at (88,5). If the name is not found, the cursor is left
                // unchanged.
                foreach (Control tmpLbl in this.parametersPanel.Controls)
                {
                    if (tmpLbl.Name == nameOfControl)
                    {
                        locYOfMemberName = tmpLbl.Location.Y + EditSettingsOffLine.ySpace;
                        locXOfMemberValue = tmpLbl.Size.Width + EditSettingsOffLine.xSpace;
                        locYOfMemberValue = tmpLbl.Location.Y;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                string exMsg = "Exception in CalculateNextcontrolsLoc Method of EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exMsg);
            }
        }

        /// <summary>
        /// This function is used to calculate the presentation label position
        /// </summary>
        /// <param name="nameOfControl">Name of the control whose location is checked </param>
        private void CalculatePresentationLabelPos(string nameOfControl)
        {
            try
            {
                foreach (Control tmpLbl in this.parametersPanel.Controls)
                {
                    if (tmpLbl.Name == nameOfControl)
                    {
                        // The unit label goes right of the value control at control X + width + 8,
                        // on the same Y. Example: a combo at (88,5) that is 120 px wide puts the
                        // unit at (216,5). AlignControls later moves it again, 5 px from the
                        // control's final position.
                        locXOfPresentationLabel = tmpLbl.Location.X + tmpLbl.Size.Width + EditSettingsOffLine.xSpace;
                        locYOfPresentationLabel = tmpLbl.Location.Y;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                string exMsg = "Exception in CalculatePresentationLabelPos Method of EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exMsg);
            }
        }

        /// <summary>
        /// This function will align the controls.
        /// it will shift the controls annd make them uniformly aligned in a grid pattern
        /// </summary>
        private void AlignControls()
        {
            try
            {
                // Makes three passes over the rows. The first finds the widest LblParam label. The
                // second right-aligns every LblParam label to that width and moves every text box
                // and combo box to one column. The third places each LblUnit label right of the
                // value control with the same row number.
                int maxLabelWidth = 0;
                int maxXLocOfLabels = 0;
                char[] splitDelegates = { '#' };
                char[] splitSecondary = { '|' };                    

                string[] nameArr = null;
                string[] nameArr1 = null;
                string[] nameArr2 = null;
                string[] nameArr3 = null;

                foreach (Control cntrl in this.parametersPanel.Controls)
                {
                    nameArr = cntrl.Name.Split(splitDelegates);
                    nameArr1 = nameArr[1].Split(splitSecondary);

                    if (cntrl.GetType() == (typeof(System.Windows.Forms.Label)))
                    {
                        if (nameArr1[0] == "LblParam")
                        {
                            if (cntrl.Size.Width > maxLabelWidth)
                            {
                                maxLabelWidth = cntrl.Size.Width;
                                // All name labels start at locXOfMemberName (5), so the widest
                                // label's right edge is 5 + its width, and every label is moved to
                                // end there.
                                maxXLocOfLabels = cntrl.Location.X + cntrl.Size.Width;
                            }
                        }
                    }
                }
                foreach (Control cntrl in this.parametersPanel.Controls)
                {
                    nameArr = cntrl.Name.Split(splitDelegates);
                    nameArr1 = nameArr[1].Split(splitSecondary);
                    if (cntrl.GetType() == (typeof(System.Windows.Forms.Label)))
                    {
                        if (nameArr1[0] == "LblParam")
                        {
                            // Example: with the widest label at 120 px ending at 125, a 70 px
                            // label at X 5 gets a gap of 50 and moves to X 55, so it also ends at
                            // 125. Value controls then go to X 128.
                            int gap = maxLabelWidth - cntrl.Size.Width;
                            if (cntrl.Location.X + cntrl.Size.Width < maxXLocOfLabels)
                            {
                                cntrl.Location = new Point(cntrl.Location.X + gap, cntrl.Location.Y);
                            }
                        }
                    }
                    else if (cntrl.GetType() == (typeof(System.Windows.Forms.TextBox)) || cntrl.GetType() == (typeof(System.Windows.Forms.ComboBox)))
                    {
                        cntrl.Location = new Point(maxLabelWidth + EditSettingsOffLine.xSpace, cntrl.Location.Y);
                    }
                }

                foreach (Control cntrl in this.parametersPanel.Controls)
                {
                    nameArr = cntrl.Name.Split(splitDelegates);
                    nameArr1 = nameArr[1].Split(splitSecondary);

                    if (nameArr1[0] == "Txt" || nameArr1[0] == "Cmb")
                    {

                        foreach (Control cntrlLbl in this.parametersPanel.Controls)
                        {
                            nameArr2 = cntrlLbl.Name.Split(splitDelegates);
                            nameArr3 = nameArr2[1].Split(splitSecondary);

                            // Unit labels are paired with value controls by the row number after
                            // '|'. Example: "Cmb|3" at X 128 and 100 px wide moves "LblUnit|3" to
                            // X 233.
                            if ((nameArr3[0] == "LblUnit") && (nameArr3[1] == nameArr1[1]))
                            {
                                cntrlLbl.Location = new Point(cntrl.Location.X + cntrl.Size.Width + EditSettingsOffLine.spaceForPresentationLabel, cntrlLbl.Location.Y);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string exMsg = "Exception in AlignControls Method of EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exMsg);
            }
        }
        /// <summary>
        /// This function will add all parameters for a device.  
        /// This is a hard coded menu.
        /// </summary>
        private void AddDeviceParameters()
        {            
            try
            {
                // The device rows are fixed rather than read from the menu structure. Row 1 is the
                // device name from WatbusAPI.selectedDevice, row 2 the "Temperature Unit" member
                // and row 3 "Firmware Revision". Rows 2 and 3 are found by name through
                // FileAPI.GetClassMemberInstanceIDFromXML and are skipped silently when the lookup
                // or the value read fails.
                this.paramtersLabel.Text = "Parameters: Device";
                
                //General Section
                string memberName = FileAPI.GetName(1208);
                AddLabel("deviceName" + '#' + "LblParam" + '|' + "1" , memberName + " ", locXOfMemberName, locYOfMemberName, true);
                CalculateNextControlsLoc("deviceName" + '#' + "LblParam" + '|' + "1");
                string memberValue = WatbusAPI.selectedDevice;
                // The device-name Tag uses the nine-slot text-box layout, with the accepted text
                // in tag[8], so the Validated, KeyDown and GotFocus handlers treat it like other
                // rows. Validated recognises this box by its name and renames the device instead
                // of writing a member.
                string[] tag = new string[9];
                tag[0] = "0";
                tag[1] = "True";
                tag[2] = "1";
                tag[3] = "1";
                tag[4] = "11";
                tag[5] = "9";
                tag[6] = "32";
                tag[7] = "0";
                tag[8] = memberValue;
                AddTextBox("deviceName" + '#' + "Txt" + '|' + "1", memberValue, locXOfMemberValue, locYOfMemberValue, false, tag, EditSettingsOffLine.startTabIndex);

                //General Section------------------Start--------------------------------------------
            ArrayList arrList = new ArrayList();
                // Filled by the lookup in the order class, instance, member, which is the order
                // passed to GetMemberAttributeAndValue and copied into tag[2..4].
                int[] classMemberInstance = new int[3];
                DeviceClassMemberValAndAttribute deviceClassMemberValAttribute = new DeviceClassMemberValAndAttribute();
                tag = new string[7];


                //Temp unit ---------------------------------


                bool NameResult = FileAPI.GetClassMemberInstanceIDFromXML("Temperature Unit", ref classMemberInstance);
                                        
                    if (NameResult)
                    {
                        bool memberAttrValResult = WatbusAPI.GetMemberAttributeAndValue(classMemberInstance[0], classMemberInstance[1], classMemberInstance[2], ref deviceClassMemberValAttribute);
                        if (memberAttrValResult)
                        {
                            // Built with isOfflineSaving true. For enum members this makes no
                            // difference, because the enum branch of GetPresentationValue ignores
                            // the flag.
                            GUIMemberValue guiMemberValue = GetPresentationValue(deviceClassMemberValAttribute, true);
                            AddLabel("temperatureUnits" + '#' + "LblParam" + '|' + "2", guiMemberValue.memberName + " ", locXOfMemberName, locYOfMemberName, true);
                            CalculateNextControlsLoc("temperatureUnits" + '#' + "LblParam" + '|' + "2");
                            memberValue = Convert.ToString(guiMemberValue.memberValue[0]);
                            
                            tag[0] = Convert.ToString(guiMemberValue.presentation);
                            tag[1] = Convert.ToString(guiMemberValue.readAccess);
                            tag[2] = Convert.ToString(classMemberInstance[0]);
                            tag[3] = Convert.ToString(classMemberInstance[1]);
                            tag[4] = Convert.ToString(classMemberInstance[2]);
                            tag[5] = Convert.ToString(guiMemberValue.representation);

                            // The combo items are copied into a fresh list, so the row's list does
                            // not share storage with guiMemberValue.
                            for (int k = 0; k < guiMemberValue.enumlist.Count; k++)
                            {
                               arrList.Add(guiMemberValue.enumlist[k]);
                            }

                            if (memberValue == "")
                            {
                                tag[6] = "";
                                memberValue = "";
                            }
                            else
                            {
                                // tag[6] keeps the current text, so reselecting the same entry
                                // does not write it again.
                                tag[6] = memberValue;
                            }

                            // If the stored text matches no entry, the default struct is passed
                            // on. AddCombobox then finds no matching item and clears tag[6].
                            enumItems enumItems = new EditSettingsOffLine.enumItems();
                            enumItems prevEnum = enumItems;
                            for (int k = 0; k < guiMemberValue.enumlist.Count; k++)
                            {
                               enumItems = (enumItems)guiMemberValue.enumlist[k];
                                if (enumItems.Text == memberValue)
                                {
                                    prevEnum = enumItems;
                                    break;
                                }

                            }
                            // The combo uses row 2 and the next tab index after the device-name
                            // box. Its key differs from the label's key, but AlignControls pairs
                            // rows only by the number after '|'.
                            AddCombobox("temperature" + '#' + "Cmb" + '|' + "2", arrList, locXOfMemberValue, locYOfMemberValue, prevEnum, guiMemberValue.access, tag, EditSettingsOffLine.startTabIndex + 1);
                        }
                    }


                //Firmware Revision ---------------------------------

                    int[] fwRevision = new int[3];
                    deviceClassMemberValAttribute = new DeviceClassMemberValAndAttribute();
                    NameResult = FileAPI.GetClassMemberInstanceIDFromXML("Firmware Revision", ref fwRevision);

                    if (NameResult)
                    {
                        bool memberAttrValResult = WatbusAPI.GetMemberAttributeAndValue(fwRevision[0], fwRevision[1], fwRevision[2], ref deviceClassMemberValAttribute);
                        if (memberAttrValResult)
                        {
                            GUIMemberValue guiMemberValue = new GUIMemberValue();
                            // The firmware row is built with EditSettingsOnLine's
                            // GetPresentationValue and a ten-slot Tag whose tag[9] holds the
                            // access flag as text. The same flag decides whether the box is
                            // read-only.
                            guiMemberValue = EditSettingsOnLine.GetPresentationValue(deviceClassMemberValAttribute);
                            AddLabel("firmwareVersion" + '#' + "LblParam" + '|' + "3", guiMemberValue.memberName + " ", locXOfMemberName, locYOfMemberName, true);
                            tag = new string[10];
                            tag[0] = Convert.ToString(guiMemberValue.presentation);
                            tag[1] = Convert.ToString(guiMemberValue.readAccess);
                            tag[2] = Convert.ToString(fwRevision[0]);
                            tag[3] = Convert.ToString(fwRevision[1]);
                            tag[4] = Convert.ToString(fwRevision[2]);
                            tag[5] = Convert.ToString(guiMemberValue.representation);
                            tag[6] = guiMemberValue.maxValue[0].ToString();
                            tag[7] = guiMemberValue.minValue[0].ToString();
                            tag[8] = guiMemberValue.memberValue[0].ToString();
                            tag[9] = guiMemberValue.access.ToString();
                            
                            CalculateNextControlsLoc("firmwareVersion" + '#' + "LblParam" + '|' + "3");
                            AddTextBox("firmwareVersion" + '#' + "Txt" + '|' + "3", guiMemberValue.memberValue[0].ToString(), locXOfMemberValue, locYOfMemberValue, guiMemberValue.access, tag, EditSettingsOffLine.startTabIndex + 2);
                        }
                    }

                //General Section------------------End--------------------------------------------
            }
            catch (Exception ex)
            {
                string exMsg = "Exception in AddDeviceParameters Method of EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exMsg);
            }
        }


        /// <summary>
        /// This function will calculate the level of the menu in the parameter menu tree
        /// </summary>
        /// <param name="node">menu tree nodde</param>
        /// <returns>returns the level of the menu</returns>
        private int CalculateLevel(TreeNode node)
        {
            try
            {
                // Depth is read from the parent chain: the root is 1, a page 2, a menu 3 and an
                // instance 4. A null node also reports 1, and any node deeper than four levels
                // still reports 4.
                int level = 1;
                if (node != null)
                {
                    if (node.Parent != null)
                    {
                        if (node.Parent.Parent != null)
                        {
                            if (node.Parent.Parent.Parent != null)
                            {
                                level = 4;
                            }
                            else
                            {
                                level = 3;
                            }
                        }
                        else
                        {
                            level = 2;
                        }
                    }
                }
                return level;
            }
            catch (Exception ex)
            {
                string exMsg = "Exception in CalculateLevel Method of EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exMsg);
                return -1;
            }
        }



        /// <summary>
        /// This function is called when a menu instance node is selected in the tree.  
        /// It will add a text box or combo box for each parameter within the instance
        /// </summary>
        private void AddInstanceParameters()
        {
            try
            {

                // Needs a menu instance selected: the instance ID comes from its Tag and the menu
                // ID from its parent's Tag.
                int instanceID = (int)parameterMenuTreeView.SelectedNode.Tag;
                int menuID = (int)parameterMenuTreeView.SelectedNode.Parent.Tag;
                ArrayList menuList = new ArrayList();
                bool result = WatbusAPI.GetInstanceElements(menuID, instanceID, ref menuList);
                if (result)
                {
                    // instance is the 1-based row number placed after '|' in control names.
                    // tabIndex starts at startTabIndex (12) and advances only for rows that get a
                    // value control.
                    int instance = 1;
                    int tabIndex = EditSettingsOffLine.startTabIndex;
                    foreach (DeviceMenuInstanceElement element in menuList)
                    {
                        DeviceClassMemberValAndAttribute deviceInstanceMemberValue = new DeviceClassMemberValAndAttribute();
                        
                        // Elements whose attribute and value cannot be read get no row and do not
                        // advance the row number, so row numbers stay consecutive.
                        bool result1 = WatbusAPI.GetMemberAttributeAndValue(element.classID, element.instanceID, (ushort)element.memberID, ref deviceInstanceMemberValue);
                        
                        if (result1)
                        {
                            GUIMemberValue guiMemberValue = GetPresentationValue(deviceInstanceMemberValue, false);

                            // Both flags are always true, so every readable element gets an
                            // enabled, bold name label and an enabled unit label.
                            bool addToTree = true;
                            bool addComponent = true;
                            if (addComponent)
                            {
                                AddLabel(guiMemberValue.memberName + '#' + "LblParam" + '|' + instance, guiMemberValue.memberName + " ", locXOfMemberName, locYOfMemberName, addToTree);
                                CalculateNextControlsLoc(guiMemberValue.memberName + '#' + "LblParam" + '|' + instance);
                                string memberValue = "";
                                // The control type decides the row. EnumListCombo and IdListCombo
                                // build a combo of the enum list's names, TextBoxOnly a text box with a range, and
                                // any other type only the name label. GetPresentationValue turns
                                // read-only EnumListCombo members into TextBoxOnly.
                                switch (guiMemberValue.controlType)
                                {
                                    case ControlType.EnumListCombo:
                                        // Combo Tag layout: [0] presentation, [1] read access, [2]
                                        // class, [3] instance, [4] member, [5] representation, [6]
                                        // last accepted text. Text boxes use nine slots, with [6]
                                        // max, [7] min and [8] last accepted value.
                                        string[] tag = new string[7];
                                        tag[0] = Convert.ToString(guiMemberValue.presentation);
                                        tag[1] = Convert.ToString(guiMemberValue.readAccess);
                                        tag[2] = Convert.ToString(element.classID);
                                        tag[3] = Convert.ToString(element.instanceID);
                                        tag[4] = Convert.ToString(element.memberID);
                                        tag[5] = Convert.ToString(guiMemberValue.representation);

                                        memberValue = Convert.ToString(guiMemberValue.memberValue[0]);
                                        if (memberValue == "")
                                        {
                                            tag[6] = "";
                                            memberValue = "";
                                        }
                                        else
                                        {
                                            tag[6] = memberValue;
                                        }

                                        enumItems enumName = new EditSettingsOffLine.enumItems();
                                        enumItems prevEnum = enumName;
                                        // Looks for the enum entry whose display name equals the
                                        // stored text, so that AddCombobox can preselect it.
                                        for (int k = 0; k < guiMemberValue.enumlist.Count; k++)
                                        {
                                            enumName = (enumItems)guiMemberValue.enumlist[k];
                                            if (enumName.Text == memberValue)
                                            {
                                                prevEnum = enumName;
                                                break;
                                            }

                                        }


                                        AddCombobox(guiMemberValue.memberName + '#' +"Cmb" + '|' + instance, guiMemberValue.enumlist, locXOfMemberValue, locYOfMemberValue, prevEnum, guiMemberValue.access, tag, tabIndex);
                                        tabIndex++;
                                        // The unit label is placed only after the combo exists,
                                        // because its position is measured from the added control.
                                        CalculatePresentationLabelPos(guiMemberValue.memberName + '#' + "Cmb" + '|' + instance);
                                        AddLabel(guiMemberValue.presentationUnit + '#' + "LblUnit" + '|' + instance, guiMemberValue.presentationUnit, locXOfPresentationLabel, locYOfPresentationLabel, addToTree);
                                        break;
                                    case ControlType.IdListCombo:
                                        tag = new string[7];
                                        tag[0] = Convert.ToString(guiMemberValue.presentation);
                                        tag[1] = Convert.ToString(guiMemberValue.readAccess);
                                        tag[2] = Convert.ToString(element.classID);
                                        tag[3] = Convert.ToString(element.instanceID);
                                        tag[4] = Convert.ToString(element.memberID);
                                        tag[5] = Convert.ToString(guiMemberValue.representation);
                                        memberValue = Convert.ToString(guiMemberValue.memberValue[0]);
                                        if (memberValue == "")
                                        {
                                            tag[6] = "";
                                            memberValue = "";
                                        }
                                        else
                                        {
                                            tag[6] = memberValue;
                                        }
                                        enumName = new EditSettingsOffLine.enumItems();
                                        enumName.Text = "junk";
                                        enumName.Id = 999;
                                        prevEnum = enumName;
                                        for (int k = 0; k < guiMemberValue.enumlist.Count; k++)
                                        {
                                            enumName = (enumItems)guiMemberValue.enumlist[k];
                                            if (enumName.Text == memberValue)
                                            {
                                                prevEnum = enumName;
                                                break;
                                            }

                                        }




                                        AddCombobox(guiMemberValue.memberName + '#' + "Cmb" + '|' + instance, guiMemberValue.enumlist, locXOfMemberValue, locYOfMemberValue, prevEnum, guiMemberValue.access, tag, tabIndex);
                                        tabIndex++;
                                        CalculatePresentationLabelPos(guiMemberValue.memberName + '#' + "Cmb" + '|' + instance);
                                        AddLabel(guiMemberValue.presentationUnit + '#' + "LblUnit" + '|' + instance, guiMemberValue.presentationUnit, locXOfPresentationLabel, locYOfPresentationLabel, addToTree);
                                        break;
                                    case ControlType.TextBoxOnly:
                                        // Text-box rows take max, min and the current value as
                                        // text from GetPresentationValue. A member with no stored
                                        // bytes shows "NoValue".
                                        tag = new string[9];
                                        tag[0] = Convert.ToString(guiMemberValue.presentation);
                                        tag[1] = Convert.ToString(guiMemberValue.readAccess);
                                        tag[2] = Convert.ToString(element.classID);
                                        tag[3] = Convert.ToString(element.instanceID);
                                        tag[4] = Convert.ToString(element.memberID);
                                        tag[5] = Convert.ToString(guiMemberValue.representation);
                                        tag[6] = guiMemberValue.maxValue[0].ToString();
                                        tag[7] = guiMemberValue.minValue[0].ToString();
                                        tag[8] = guiMemberValue.memberValue[0].ToString();

                                        AddTextBox(guiMemberValue.memberName + '#' + "Txt" + '|' + instance, (string)guiMemberValue.memberValue[0], locXOfMemberValue, locYOfMemberValue, guiMemberValue.access, tag, tabIndex);
                                        tabIndex++;
                                        // Same placement as the combo rows, measured from the text
                                        // box just added.
                                        CalculatePresentationLabelPos(guiMemberValue.memberName + '#' + "Txt" + '|' + instance);
                                        AddLabel(guiMemberValue.presentationUnit + '#' + "LblUnit" + '|' + instance, guiMemberValue.presentationUnit, locXOfPresentationLabel, locYOfPresentationLabel, addToTree);
                                        break;
                                    default:
                                        break;
                                }                               
                                instance++;
                                lock (typeof(EditSettingsOffLine))
                                {
                                    // Advances the shared discovery counter by 3 per row while it
                                    // is below 80, so it stops at 81 at most.
                                    if (discoveryProgressCounter < 80)
                                    {
                                        discoveryProgressCounter = discoveryProgressCounter + 3;
                                    }
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string exMsg = "Exception in AddInstanceParameters Method of EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exMsg);
            }
        }


        /// <summary>
        /// Method to get the device name
        /// </summary>
        /// <returns>device name</returns>
        public static string GetDeviceName()
        {
            // Starts from "Not Available" and passes it by ref to FileAPI.GetConfigDeviceName. If
            // that call throws, the default is returned.
            string deviceName = "Not Available";

            try
            {               
                FileAPI.GetConfigDeviceName(SelectDeviceType.fileToBeUsed, ref deviceName);
            }
            catch (Exception ex)
            {
                string exMsg = "Exception in GetDeviceName Method of EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exMsg);
            }

            return deviceName;
        }

        /// <summary>
        /// This function is called once per parameter.  
        /// It will return a GUIMemberValue from a DeviceClassMemberValAndAttribute.  
        /// The GUIMemberValue is used to build each text box or combo box.  
        /// Each text box or combo box represents a parameter.
        /// </summary>
        /// <param name="deviceClassMemberValAttribute">object of DeviceClassMemberValAndAttribute which has all the parameters of the device</param>
        /// <param name="isOfflineSaving">For Offline saving special conventions are followed</param>
        /// <returns>object containing GUI member values</returns>
        public static GUIMemberValue GetPresentationValue(DeviceClassMemberValAndAttribute deviceClassMemberValAttribute, bool isOfflineSaving)
        {
            GUIMemberValue guiMemberValue = new GUIMemberValue();
            try
            {

                // Maps raw attribute codes to display fields through Utilities. The control type
                // comes from memberRepresentation, while representation, which is used to decode
                // and to write the value, comes from valueRepresentation.
                guiMemberValue.memberName = Utilities.GetName(deviceClassMemberValAttribute.memberNameID);
                guiMemberValue.controlType = Utilities.GetControlType(deviceClassMemberValAttribute.memberRepresentation);
                guiMemberValue.access = Utilities.GetAccess(deviceClassMemberValAttribute.access);
                guiMemberValue.writeAccess = Utilities.IsWriteable(deviceClassMemberValAttribute.access);
                guiMemberValue.readAccess = Utilities.IsReadable(deviceClassMemberValAttribute.access);
                guiMemberValue.active = Utilities.GetActive(deviceClassMemberValAttribute.active);
                guiMemberValue.representation = deviceClassMemberValAttribute.valueRepresentation; // this is the memberRepresentation
                // When access is true (the flag later used as ReadOnly or to disable a combo), an
                // EnumListCombo member is shown as a name label only.
                if ((guiMemberValue.controlType == ControlType.EnumListCombo || guiMemberValue.controlType == ControlType.EnumListCombo) && guiMemberValue.access == true)
                {
                    guiMemberValue.controlType = ControlType.TextBoxOnly;
                }
                
                // Each list starts empty, so the result always has non-null lists even if a later
                // step fails.
                guiMemberValue.maxValue = new ArrayList();
                guiMemberValue.minValue = new ArrayList();
                guiMemberValue.memberValue = new ArrayList();

                guiMemberValue.presentation = deviceClassMemberValAttribute.presentation;
                guiMemberValue.presentationUnit = GetPresentationUnit(deviceClassMemberValAttribute.presentation);
                
                guiMemberValue.enumlist = new ArrayList();

                // For Enum8 and Enum16, both the current value and the choices are byte codes
                // turned into display names by FileAPI.GetName. A wide enum reads two bytes, high
                // byte first: 0x01, 0x2C gives 1*256+44 = 300. memberValue[0] holds the name, not
                // the number, or "NoValue" when there are no bytes.
                if(deviceClassMemberValAttribute.valueRepresentation == (int)BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary.WatbusEnumerations.DataRepresentation.RepresentationEnum || 
                    deviceClassMemberValAttribute.valueRepresentation == (int)BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary.WatbusEnumerations.DataRepresentation.RepresentationWideEnum)
                {
                    bool isWideEnum = false;
                    int lengthToBeIncremented = 1;
                    int value = 0;
                    isWideEnum = Utilities.IsWideEnum(deviceClassMemberValAttribute.valueRepresentation);

                    // For enums only the first stored byte of max and min is kept, as text, and
                    // "0" is used when none is stored.
                    if (deviceClassMemberValAttribute.maxValue.Count != 0)
                    {                        
                        guiMemberValue.maxValue.Add(deviceClassMemberValAttribute.maxValue[0].ToString());                        
                    }
                    else
                    {
                        guiMemberValue.maxValue.Add("0");
                    }

                    if (deviceClassMemberValAttribute.minValue.Count != 0)
                    {                        
                        guiMemberValue.minValue.Add(deviceClassMemberValAttribute.minValue[0].ToString());                        
                    }
                    else
                    {
                        guiMemberValue.minValue.Add("0");
                    }

                    if (deviceClassMemberValAttribute.memberValue.Count != 0)
                    {
                        
                        if (isWideEnum)
                        {
                            value = ((byte)deviceClassMemberValAttribute.memberValue[0]) * 256 + ((byte)deviceClassMemberValAttribute.memberValue[1]);
                            lengthToBeIncremented = 2;
                        }
                        else
                        {
                            value = (byte)deviceClassMemberValAttribute.memberValue[0];
                            lengthToBeIncremented = 1;
                        }

                        string tmpvalue = FileAPI.GetName(value);
                        guiMemberValue.memberValue.Add(tmpvalue);                       
                    }
                    else
                    {
                        guiMemberValue.memberValue.Add("NoValue");
                    }

                    // The choice list is walked in steps of lengthToBeIncremented. Each code
                    // becomes an enumItems with Id set to the code and Text set to its name, so
                    // combos show names and write codes. Example: an Enum8 list 5, 7 gives items
                    // with Id 5 and Id 7.
                    int count = deviceClassMemberValAttribute.enumList.Count;

                    int i = 0;
                    value = 0;
                    for(i = 0; i < count;)
                    {
                        if (isWideEnum)
                        {
                            value = ((byte)deviceClassMemberValAttribute.enumList[i]) * 256 + ((byte)deviceClassMemberValAttribute.enumList[i + 1]);                            
                        }
                        else
                        {
                            value = (byte)deviceClassMemberValAttribute.enumList[i];
                        }

                        string name = FileAPI.GetName(value);
                        enumItems enumItems = new enumItems();
                        enumItems.Text = name;
                        enumItems.Id = value;
                        guiMemberValue.enumlist.Add(enumItems);

                        i += lengthToBeIncremented;
                    }
                }
                else
                {
                    // For non-enum members with isOfflineSaving, the limits are decoded from the
                    // stored min and max bytes. Otherwise they are the full range of the
                    // representation from GetMinMaxValue; for 0x04 that is -32768 to 32767.
                    if (isOfflineSaving)
                    {
                        guiMemberValue.maxValue = GetValue(deviceClassMemberValAttribute.maxValueRepresentation, deviceClassMemberValAttribute.presentation, deviceClassMemberValAttribute.maxValue);
                        guiMemberValue.minValue = GetValue(deviceClassMemberValAttribute.minValuePreresentation, deviceClassMemberValAttribute.presentation, deviceClassMemberValAttribute.minValue);
                    }
                    else
                    {
                        guiMemberValue.maxValue = GetMinMaxValue(deviceClassMemberValAttribute.maxValueRepresentation, deviceClassMemberValAttribute.presentation, true);
                        guiMemberValue.minValue = GetMinMaxValue(deviceClassMemberValAttribute.minValuePreresentation, deviceClassMemberValAttribute.presentation, false);
                    }

                    // The current value is decoded with the same rules as the limits, so all three
                    // share one format.
                    guiMemberValue.memberValue = GetValue(deviceClassMemberValAttribute.valueRepresentation, deviceClassMemberValAttribute.presentation, deviceClassMemberValAttribute.memberValue);
                }
            }
            catch (Exception ex)
            {
                string exMsg = "Exception in GetPresentationValue Method of EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exMsg);
            }

            return guiMemberValue;
        }



        /// <summary>
        /// This method is used to return the presesntation unit
        /// 
        /// </summary>
        /// <param name="presentation">The presentation format</param>
        /// <returns>Returns the presentation unit</returns>
        private static string GetPresentationUnit(byte presentation)
        {
            string presentationUnit = "";
            try
            {
                // Only the high nibble of presentation decides the unit. Nibbles 0x10 to 0x40 and
                // 0x80 show "C or Process" or "F or Process" according to the user's selected
                // unit, 0x60 shows "%", and every other nibble gives an empty string. Example:
                // 0x63 & 0xF0 = 0x60 gives "%".
                byte unit = (byte)(presentation & 0xF0);
                switch (unit)
                {
                    case 0x10:
                    case 0x20:
                    case 0x30:
                    case 0x40:
                    case 0x80:
                        BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary.WatbusEnumerations.TemperatureUnitType selectedUnit = Utilities.GetUserSelectedDeviceUnit();
                        if (selectedUnit == BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary.WatbusEnumerations.TemperatureUnitType.Celsius)
                        {
                            presentationUnit = "C or Process";
                        }
                        else
                        {
                            presentationUnit = "F or Process";
                        }
                        break;
                    case 0x60:
                        presentationUnit = "%";
                        break;
                    case 0x00:
                    case 0x50:
                    case 0x70:
                    case 0x90:
                    case 0xA0:
                    case 0xB0:
                        presentationUnit = "";
                        break;
                }
            }
            catch (Exception ex)
            {
                string exMsg = "Exception in GetPresentationUnit Method of EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exMsg);
            }
            return presentationUnit;
        }        

        /// <summary>
        /// This method is used to return minimum and maximum values for a parameter
        /// </summary>
        /// <param name="representation">The representation</param>
        /// <param name="presentation">The presentation</param>
        /// <param name="isMaxValue">The boolean value to check whether its maxmimum or minimum</param>
        /// <returns>Returns th eminimum and maximum values based on the specified criteria</returns>
        private static ArrayList GetMinMaxValue(byte representation, byte presentation, bool isMaxValue)
        {
            // Returns a one-item list holding, as text, the limit of the numeric type chosen by
            // the representation code: byte for 0x01, sbyte for 0x02, ushort for 0x03, short for
            // 0x04, uint for 0x05, int for 0x06 and float for 0x08. Any other code returns an
            // empty list.
            ArrayList value = new ArrayList();
            try
            {
                bool isPresentationFormat = false;
                string format = Utilities.GetPresentationFormat(presentation);
                // A presentation format of "NativeOrWhole" prints float limits with plain
                // ToString. Any other format string is applied to them as a .NET numeric format.
                if (format == "NativeOrWhole")
                {
                    isPresentationFormat = false;
                }
                else
                {
                    isPresentationFormat = true;
                }

                switch (representation)
                {
                    //0x01                  
                    case 0x01:
                        if (isMaxValue)
                        {
                            value.Add(Byte.MaxValue.ToString());
                        }
                        else
                        {
                            value.Add(Byte.MinValue.ToString());
                        }
                        break;
                    //0x02
                    case 0x02:
                        if (isMaxValue)
                        {
                            value.Add(SByte.MaxValue.ToString());
                        }
                        else
                        {
                            value.Add(SByte.MinValue.ToString());
                        }
                        break;
                    //0x03
                    case 0x03:
                        if (isMaxValue)
                        {
                            value.Add(UInt16.MaxValue.ToString());
                        }
                        else
                        {
                            value.Add(UInt16.MinValue.ToString());
                        }
                        break;
                    //0x04
                    case 0x04:
                        if (isMaxValue)
                        {
                            value.Add(Int16.MaxValue.ToString());
                        }
                        else
                        {
                            value.Add(Int16.MinValue.ToString());
                        }
                        break;
                    //0x05
                    case 0x05:
                        if (isMaxValue)
                        {
                            value.Add(UInt32.MaxValue.ToString());
                        }
                        else
                        {
                            value.Add(UInt32.MinValue.ToString());
                        }
                        break;
                    //0x06
                    case 0x06:
                        if (isMaxValue)
                        {
                            value.Add(Int32.MaxValue.ToString());
                        }
                        else
                        {
                            value.Add(Int32.MinValue.ToString());
                        }
                        break;
                    //0x08
                    case 0x08:
                        float _value = 0;
                        if (isMaxValue)
                        {
                            _value = Single.MaxValue;
                        }
                        else
                        {
                            _value = Single.MinValue;
                        }
                        string tmpVal;
                        
                        if (isPresentationFormat)
                        {
                            // Formatted with G17, the float limits come out in exponent notation
                            // containing "E", so that exponent text is kept instead of being
                            // formatted with the presentation format.
                            tmpVal = String.Format("{0:G17}", _value);
                            int index = tmpVal.IndexOf("E");
                            if (index > -1)
                            {
                                value.Add(tmpVal);
                            }
                            else
                            {
                                value.Add(_value.ToString(format));
                            }                            
                        }
                        else
                        {
                            value.Add(_value.ToString());
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                string exMsg = "Exception in GetMinMaxValue Method of EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exMsg);
            }
            return value;
        }

        /// <summary>
        /// This function converts the list of bytes into display values based on the data representation.
        /// </summary>
        /// <param name="representation">The data representation</param>        
        /// <param name="presentation">The presentation format</param>
        /// <param name="valueList">The list of byte values that represents the actual value to be returned</param>
        /// <returns>returns the value based on the data representation</returns>
        private static ArrayList GetValue(byte representation, byte presentation, ArrayList valueList)
        {
            ArrayList value = new ArrayList();
            try
            {
                int listCount = valueList.Count;
                // No stored bytes yields a single "NoValue" entry.
                if (listCount == 0)
                {
                    value.Add("NoValue");
                    return value;
                }

                byte[] arr = new byte[valueList.Count];
                byte[] arrLEndian = new byte[valueList.Count];
                int count = 0;
                
                foreach (byte val in valueList)
                {
                    arr[count] = val;
                    count++;
                }
                
                // The stored bytes are treated as high byte first and reversed, so that
                // BitConverter reads them correctly on a little-endian machine. Example for 0x03:
                // bytes 0x01, 0x2C are reversed to 0x2C, 0x01, which reads as 300.
                arrLEndian = Utilities.ConvertBEndianToLEndian(arr);
                bool isPresentationFormat = false;
                string format = Utilities.GetPresentationFormat(presentation);
                // Floats are printed plainly only when the format is "Native"; every other format
                // is applied to the value.
                if (format == "Native")
                {
                    isPresentationFormat = false;
                }
                else
                {
                    isPresentationFormat = true;
                }
                

                switch (representation)
                {

                    //0x01                  
                    case 0x01:
                        byte val1_1 = arrLEndian[0];
                        value.Add(val1_1.ToString());
                        break;
                    //0x02
                    case 0x02:
                        sbyte val1_2 = (sbyte)arrLEndian[0];
                        value.Add(val1_2.ToString());
                        break;
                    //0x03
                    case 0x03:
                        ushort val1_3 = BitConverter.ToUInt16(arrLEndian, 0);
                        value.Add(val1_3.ToString());
                        break;
                    //0x04
                    case 0x04:
                        Int16 val1_4 = BitConverter.ToInt16(arrLEndian, 0);
                        value.Add(val1_4.ToString());
                        break;
                    //0x05
                    case 0x05:
                        uint val1_5 = BitConverter.ToUInt32(arrLEndian, 0);
                        value.Add(val1_5.ToString());
                        break;
                    //0x06
                    case 0x06:
                        int val1_6 = BitConverter.ToInt32(arrLEndian, 0);
                        value.Add(val1_6.ToString());
                        break;
                    //0x08
                    case 0x08:
                        float val1_8 = BitConverter.ToSingle(arrLEndian, 0);
                        if (isPresentationFormat)
                        {
                            // Values that print with an exponent under G17 keep that text. "Whole"
                            // rounds with Math.Round, which sends halves to even, so 12.6 becomes
                            // "13" and 12.5 becomes "12". Other formats go through
                            // ToString(format).
                            string tmpVal = String.Format("{0:G17}", val1_8);
                            int index = tmpVal.IndexOf("E");
                            if (index > -1)
                            {
                                value.Add(tmpVal);
                            }
                            else if (format == "Whole")
                                value.Add(Math.Round(val1_8).ToString());
                            else
                                value.Add(val1_8.ToString(format));
                        }
                        else
                        {
                            value.Add(val1_8.ToString());
                        }
                        break;
                    //0x09
                    case 0x09:
                        // Every stored byte becomes one character with the same code: 0x41, 0x42
                        // gives "AB".
                        string val1_9 = "";
                        foreach (byte ch in valueList)
                        {
                            val1_9 += Convert.ToChar(ch).ToString();
                        }
                        value.Add(val1_9);
                                         
                        break;
                    //0x0A
                    case 0x0A:
                        // Gives one value per byte pair, high byte first: 0x00, 0x05, 0x01, 0x00
                        // yields "5" and "256". A trailing odd byte is ignored.
                        int size = valueList.Count;
                         uint val1_10 = 0;
                         for (int i = 0; i + 1 < size; i += 2)
                         {
                             val1_10 = (byte)valueList[i] * 256u + (byte)valueList[i + 1];
                            
                             value.Add(val1_10.ToString());
                         }
                        break;
                }
            }
            catch (Exception ex)
            {
                string exMsg = "Exception in GetValue Method of EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exMsg);
            }
            return value;
        }

        /// <summary>
        /// This method will clear the parameters tabPage
        /// </summary>
        private void ClearParameters(bool callFromTimer)
        {
            try
            {
                // callFromTimer true keeps the heading label. UpdateParametersPanel uses it when
                // the same instance is rebuilt after a copy.
                if (!callFromTimer)
                {
                    paramtersLabel.Text = "";
                }
                currentParameterHelpFileName = "";
                parameterHelpRichTextBox.Text = "";
                rangeLabel.Text = "Not Applicable";
                if (parametersPanel.Controls != null)
                {
                    // The removed rows are disposed, so their handles and fonts are released.
                    Control[] removedControls = new Control[parametersPanel.Controls.Count];
                    parametersPanel.Controls.CopyTo(removedControls, 0);
                    parametersPanel.Controls.Clear();
                    foreach (Control removedControl in removedControls)
                    {
                        removedControl.Dispose();
                    }
                }
                // Resets the static layout cursor to (5,5) for names and (0,0) for values. Without
                // this reset, the next build would start below the last row of the previous one.
                locXOfMemberName = 5;
                locYOfMemberName = 5;
                locXOfMemberValue = 0;
                locYOfMemberValue = 0;

            }
            catch (Exception ex)
            {
                string exMsg = "Exception in ClearParameters Method of EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exMsg);
            }
        }
        #endregion

        #region Event Handlers


        /// <summary>
        /// This functions are used to handle the events of the mouse hover for displaying the parameter help
        /// </summary>
        /// <param name="sender">sender object is passed</param>
        /// <param name="e">EventArgs will be given</param>
        private void comboBox_MouseHover(object sender, EventArgs e)
        {
            DisplayParameterHelp(((ComboBox)sender).Tag);
        }
        /// <summary>
        /// The Enter handlers are attached in AddTextBox and AddCombobox. All four handlers pass
        /// the control's string-array Tag to DisplayParameterHelp.
        /// </summary>
        private void comboBox_Enter(object sender, EventArgs e)
        {
            DisplayParameterHelp(((ComboBox)sender).Tag);
        }
        private void textBox_MouseHover(object sender, EventArgs e)
        {
            DisplayParameterHelp(((TextBox)sender).Tag);
        }
        private void textBox_Enter(object sender, EventArgs e)
        {
            DisplayParameterHelp(((TextBox)sender).Tag);
        }

        private void parameterHelpRichTextBox_SizeChanged(object sender, EventArgs e)
        {
            int RightMargin;
            Size tmpSize = this.parameterHelpRichTextBox.Size;
            // Keeps the wrap margin 20 px inside the box width, with a floor of 1 when the box is
            // 20 px wide or less. Example: width 152 gives margin 132.
            RightMargin = tmpSize.Width - 20;
            if (RightMargin > 0)
            {
                this.parameterHelpRichTextBox.RightMargin = this.parameterHelpRichTextBox.Size.Width - 20;
            }
            else
            {
                this.parameterHelpRichTextBox.RightMargin = 1;
            }
        }

        /// <summary>
        /// This function stores the panel widths in the user settings when the parameter tree panel is resized
        /// </summary>
        /// <param name="sender">sender object is passed</param>
        /// <param name="e">EventArgs object</param>
        private void parameterTreePanel_Resize(object sender, EventArgs e)
        {
            // Stores all three panel widths, but not while the wizard is activating or resizing
            // the page. A width equal to the designer value (144, 331 or 152) is not written, so a
            // custom width already stored is not replaced by the default layout.
            if (!WizardForm.inActivatePage && !WizardForm.inResizePage)
            {
                if (parameterTreePanel.Width != 144)
                {
                    Welcome.userSettings.editSettingsWindowKeys.parameterTreeWidth = parameterTreePanel.Width;
                }
                if (parametersCopyRangePanel.Width != 331)
                {
                    Welcome.userSettings.editSettingsWindowKeys.centerPanelWidth = parametersCopyRangePanel.Width;
                }
                if (parameterHelpPanel.Width != 152)
                {
                    Welcome.userSettings.editSettingsWindowKeys.helpPanelWidth = parameterHelpPanel.Width;
                }
            }
        }

        /// <summary>
        /// This function stores the panel widths in the user settings when the parameter help panel is resized
        /// </summary>
        /// <param name="sender">sender object is passed</param>
        /// <param name="e">EventArgs object</param>
        private void parameterHelpPanel_Resize(object sender, EventArgs e)
        {
            // Same rule as parameterTreePanel_Resize: all three widths are stored whenever this
            // panel's size changes outside activation and page resizing.
            if (!WizardForm.inActivatePage && !WizardForm.inResizePage)
            {
                if (parameterTreePanel.Width != 144)
                {
                    Welcome.userSettings.editSettingsWindowKeys.parameterTreeWidth = parameterTreePanel.Width;
                }
                if (parametersCopyRangePanel.Width != 331)
                {
                    Welcome.userSettings.editSettingsWindowKeys.centerPanelWidth = parametersCopyRangePanel.Width;
                }
                if (parameterHelpPanel.Width != 152)
                {
                    Welcome.userSettings.editSettingsWindowKeys.helpPanelWidth = parameterHelpPanel.Width;
                }
            }
        }

        /// <summary>
        /// This function is used to display the parameter help of the parameter currently selected
        /// </summary>
        /// <param name="tag">tag that has details of the parameter</param>
        private void DisplayParameterHelp(object tag)
        {
            try
            {
                string[] tagArr = null;
                // A control without a Tag falls through to the message about a help file that
                // could not be loaded.
                if (tag != null)
                {
                    tagArr = (string[])tag;
                }

                string tmpHelpId = "";
                if (tagArr != null)
                {
                    
                    // The help ID is looked up from the class ID in tag[2] and the member ID in
                    // tag[4]. When the lookup fails, the box shows a message naming both IDs.
                    bool result = FileAPI.GetHelpID(Convert.ToInt32(tagArr[2]), Convert.ToInt32(tagArr[4]), ref tmpHelpId);
                    if (result)
                    {
                        // A found but empty help ID leaves the help text exactly as it was.
                        if (tmpHelpId != "")
                        {
                            string tmpFileName = "";
                            result = GetFileName(tmpHelpId, ref tmpFileName);
                            if (result)
                            {
                                // The file is loaded only when it differs from
                                // currentParameterHelpFileName, so moving between rows that share
                                // a help file does not reload it. ClearParameters empties the
                                // name, so a rebuilt panel loads the file again.
                                if (currentParameterHelpFileName.CompareTo(tmpFileName) != 0)
                                {
                                    string tmpFilePath = FileAPI.rtfHelpFiles + "\\" + tmpFileName;
                                    parameterHelpRichTextBox.LoadFile(tmpFilePath, RichTextBoxStreamType.RichText);
                                    currentParameterHelpFileName = tmpFileName;
                                }
                            }
                            else
                            {
                                // When no .rtf file exists for the help ID, Error.rtf is shown
                                // with the ID appended.
                                string tmpFilePath = FileAPI.rtfHelpFiles + "\\" + "Error.rtf";
                                parameterHelpRichTextBox.LoadFile(tmpFilePath, RichTextBoxStreamType.RichText);
                                parameterHelpRichTextBox.Text = parameterHelpRichTextBox.Text + tmpHelpId + " ."; 
                                currentParameterHelpFileName = "Error.rtf";
                            }
                        }
                    }
                    else
                    {
                        parameterHelpRichTextBox.Text = "HelpId couldnot be found for Class " + tagArr[2] + "and  Member " + tagArr[4] + " .";
                        currentParameterHelpFileName = "";
                    }

                }
                else
                {
                    parameterHelpRichTextBox.Text = "Parameter Help File couldnot be loaded for unknown reason.";
                    currentParameterHelpFileName = "";
                }
            }
            catch (Exception ex)
            {
                string exMsg = "Exception in DisplayParameterHelp Method of EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exMsg);
                // After any failure the cached name is cleared, so the next request loads its file
                // again.
                currentParameterHelpFileName = "";
            }
        }

        /// <summary>
        /// Returns the file name for the given help id
        /// </summary>
        /// <param name="helpId">The help id of the parameter</param>
        /// <returns>The rtf file name corresponding to the help id</returns>
        private bool GetFileName(string helpId, ref string fileName)
        {
            try
            {
                DirectoryInfo dirInfo = new DirectoryInfo(FileAPI.rtfHelpFiles);
                // Looks for an .rtf file whose name, up to the first '_', equals the help ID.
                // Example: "123" matches "123_Setpoint.rtf" but not "1234_x.rtf" or "123.rtf". The
                // first match in directory order wins, and a missing folder returns false through
                // the catch.
                FileInfo[] fileInfoArr = dirInfo.GetFiles("*.rtf");

                char[] splitDelegates = { '_' };
                string[] name;

                foreach (FileInfo fileInfo in fileInfoArr)
                {
                    name = fileInfo.Name.Split(splitDelegates);
                    if (name[0] != null)
                    {
                        if (name[0].CompareTo(helpId) == 0)
                        {
                            fileName = fileInfo.Name;
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string exMsg = "Exception in GetFileName Method of EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exMsg);
            }
            return false;
        }

        /// <summary>
        /// This function will handle the mouse click event of the parameters tabpage
        /// </summary>
        /// <param name="sender">sender object is passed</param>
        /// <param name="e">EventArgs object</param>
        private void parametersPanel_Click(object sender, EventArgs e)
        {
            parametersPanel.Focus();
        }

        /// <summary>
        /// This function will handle the validated event of the text boxes.
        /// EFC entry will be changed here when validated event happens
        /// </summary>
        /// <param name="sender">sender object is passed</param>
        /// <param name="e">EventArgs object</param>
        private void textBox_Validated(object sender, EventArgs e)
        {
            try
            {
                // tag[8] is the last accepted text. Empty input is put back to it, and unchanged
                // input does nothing. Changed input is range-checked by
                // Utilities.CompareMaxMinValue, with tag[6] as max and tag[7] as min.
                string[] tag = (string[])((TextBox)sender).Tag;
                string currentText = ((TextBox)sender).Text;
                if (tag != null)
                {
                    if (tag[8] != null)
                    {
                        if (currentText != "")
                        {
                            if (currentText.CompareTo(tag[8].ToString()) != 0)
                            {
                                byte tmpPresentation = Convert.ToByte(tag[0]);
                                int tmpRepresentation = Convert.ToInt32(tag[5]);
                                if (Utilities.CompareMaxMinValue(tmpPresentation, tmpRepresentation, currentText, tag[6].ToString(), tag[7].ToString()))
                                {
                                    // The device-name box is not written as a member. It renames
                                    // WatbusAPI.selectedDevice and the tree root, and it compares
                                    // trimmed text so that added spaces alone do not count as a
                                    // change.
                                    if (((TextBox)sender).Name == "deviceName" + '#' + "Txt" + '|' + "1")
                                    {
                                        lock (typeof(WatbusAPI))
                                        {
                                            if (WatbusAPI.selectedDevice.Trim() != ((TextBox)sender).Text.Trim())
                                            {
                                                WatbusAPI.selectedDevice = ((TextBox)sender).Text.Trim();
                                                tag[8] = currentText;
                                                ((TextBox)sender).Tag = tag;
                                                if (parameterMenuTreeView.Nodes != null)
                                                {
                                                    if (parameterMenuTreeView.Nodes.Count > 0)
                                                    {
                                                        parameterMenuTreeView.Nodes[0].Text = WatbusAPI.selectedDevice;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Other rows are encoded and written by
                                        // UIWriteSingleMemberValue. On success the new text
                                        // becomes tag[8]; on failure the box is set back to the
                                        // previous value.
                                        bool _OK = UIWriteSingleMemberValue(Convert.ToInt32(tag[2]), Convert.ToInt32(tag[3]), Convert.ToInt32(tag[4]), Convert.ToByte(tag[0]), Convert.ToInt32(tag[5]), currentText);

                                        if (_OK)
                                        {
                                            tag[8] = currentText;
                                            ((TextBox)sender).Tag = tag;
                                        }
                                        else
                                        {
                                            ((TextBox)sender).Text = tag[8].ToString();
                                        }
                                    }
                                }
                                else
                                {
                                    // Out-of-range input shows min to max plus the unit when there
                                    // is one, for example "Enter a value between 0 and 100 % .".
                                    // The old value is then restored and focus returns to the box.
                                    string Unit = GetPresentationUnit(Convert.ToByte(tag[0]));
                                    string message = "";
                                    if (Unit == "")
                                    {
                                        message = "Enter a value between " + tag[7].ToString() + " and " + tag[6].ToString() + " .";
                                    }
                                    else
                                    {
                                        message = "Enter a value between " + tag[7].ToString() + " and " + tag[6].ToString() + " " + Unit + " .";
                                    }
                                    MessageBox.Show(message, "EZ-ZONE® CONFIGURATOR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    ((TextBox)sender).Text = tag[8].ToString();
                                    this.ActiveControl = ((TextBox)sender);
                                }
                            }
                        }
                        else
                        {
                            ((TextBox)sender).Text = tag[8].ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string exMsg = "Exception in textBox_Validated Event Handler Method of EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exMsg);
            }
        }

        /// <summary>
        /// This function will handle the selected index changed event of enumerated combo controls.
        /// EFC entry will be changed here when selectedindexchanged event happens
        /// </summary>
        /// <param name="sender">sender object is passed</param>
        /// <param name="e">EventArgs object</param>
        private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The default seven-slot array is used only when the combo has no Tag, so tag[6]
                // starts null and nothing is written.
                string[] tag = new string[7];
                if (((ComboBox)sender).Tag != null)
                {
                    tag = (string[])((ComboBox)sender).Tag;
                }

                enumItems enumItem = new enumItems();
                enumItem = (enumItems)((ComboBox)sender).SelectedItem;

                string tmpText = "";
                int enumValue = -1;

                // An item with empty Text leaves tmpText empty, which skips the write below.
                if (enumItem.Text != "")
                {
                    tmpText = enumItem.Text;
                }




                if (tag[6] != null)
                {
                    if (tmpText != "")
                    {
                        // The chosen item's Id is written only when its Text differs from tag[6],
                        // so selecting the current entry again does nothing.
                        if (tmpText.CompareTo(tag[6].ToString()) != 0)
                        {
                            enumValue = enumItem.Id;                            
                            
                            if (enumValue != -1)
                            {
                                if (tag[0] != null && tag[2] != null && tag[3] != null && tag[4] != null && tag[5] != null)
                                {
                                    // Enum codes are written as text and parsed again by
                                    // UIWriteSingleMemberValue according to tag[5].
                                    bool _OK = UIWriteSingleMemberValue(Convert.ToInt32(tag[2]), Convert.ToInt32(tag[3]), Convert.ToInt32(tag[4]), Convert.ToByte(tag[0]), Convert.ToInt32(tag[5]), enumValue.ToString());
                                    if (_OK)
                                    {
                                        // On success the new name becomes tag[6], the reference
                                        // for the next change.
                                        tag[6] = tmpText;
                                        ((ComboBox)sender).Tag = tag;
                                        
                                    }
                                    else
                                    {
                                        ((ComboBox)sender).SelectedItem = null;
                                        ((ComboBox)sender).SelectedItem = tag[6].ToString();
                                    }
                                }
                                else
                                {
                                    MessageBox.Show("Error Notification: \r\n\r\nValue could not be updated because this ID couldnot be found in WatbusText.xml", "EZ-ZONE® CONFIGURATOR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    ((ComboBox)sender).SelectedItem = null;
                                    ((ComboBox)sender).SelectedItem = tag[6].ToString();
                                }
                            }
                            else
                            {
                                MessageBox.Show("Error Notification: \r\n\r\nValue could not be updated because this ID couldnot be found in WatbusText.xml", "EZ-ZONE® CONFIGURATOR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                ((ComboBox)sender).SelectedItem = null;
                                ((ComboBox)sender).SelectedItem = tag[6].ToString();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string exMsg = "Exception in combobox_selectedIndexChanged Event Handler Method of EditSettingsOffLine.cs due to: " + ex.Message; 
                ErrorLog.WriteLogLine(exMsg);
            }
        } 

        /// <summary>
        /// This function will handle the keydown events of enumerated combo controls
        /// </summary>
        /// <param name="sender">sender object is passed</param>
        /// <param name="e">Key handler object</param>
        private void comboBox_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                switch (e.KeyCode)
                {
                    // Return becomes Tab, moving focus to the next row. AfterSelect clears the
                    // form's AcceptButton so that a wizard button does not take Enter first.
                    case Keys.Return:
                        SendKeys.Send("{Tab}");
                        break;
                    case Keys.Escape:
                        string[] tag = (string[])((ComboBox)sender).Tag;
                        if (tag != null)
                        {
                            ((ComboBox)sender).SelectedIndex = ((ComboBox)sender).FindStringExact(tag[6].ToString());
                        }
                        break;
                }
            }

            catch (Exception ex)
            {
                string exMsg = "Exception in comboBox_KeyDown Event Handler of EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exMsg);
            }
        }

        /// <summary>
        /// This function will handle the keydown events of text box controls
        /// </summary>
        /// <param name="sender">sender object is passed</param>
        /// <param name="e">Key handler object</param>
        private void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {                
                switch (e.KeyCode)
                {
                    case Keys.Return:                        
                        // Sending Tab moves focus away, which raises the box's Validated handler
                        // and so writes or rejects the value.
                        SendKeys.Send("{Tab}");
                        break;
                    case Keys.Escape:
                        // Escape is marked handled and restores tag[8], the last accepted text,
                        // before any validation runs.
                        e.Handled = true;
                        string[] tag = (string[])((TextBox)sender).Tag;
                        if(tag != null)
                        {
                            if(tag[8] != null)
                            {
                                ((TextBox)sender).Text = tag[8].ToString();
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                string exMsg = "Exception in textbox_KeyDown Event Handler Method of EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exMsg);
            }
        }

        /// <summary>
        /// This function will handle the got focus events of text box controls
        /// </summary>
        /// <param name="sender">sender object is passed</param>
        /// <param name="e">EventArgs object</param>
        private void textBox_GotFocus(object sender, EventArgs e)
        {
            try
            {
                string readWrite = "";
                if (((TextBox)sender).ReadOnly)
                {
                    readWrite = "R";
                }
                else
                {
                    readWrite = "RW";
                }

                // Writable rows show "min to max" from tag[7] and tag[6], for example "0 to 100".
                // Read-only rows and the device-name box show "Not Applicable".
                if (((TextBox)sender).Name != "deviceName" + '#' + "Txt" + '|' + "1")
                {
                    string[] tag = (string[])((TextBox)sender).Tag;
                    string memberValue = ((TextBox)sender).Text;
                    
                    if (readWrite == "RW")
                    {
                        rangeLabel.Text = tag[7].ToString() + " to " + tag[6].ToString();
                    }
                    else
                    {
                        rangeLabel.Text = "Not Applicable";
                    }
                }
                else if (((TextBox)sender).Name == "deviceName" + '#' + "Txt" + '|' + "1")
                {
                    rangeLabel.Text = "Not Applicable";
                }
            }
            catch (Exception ex)
            {
                string exMsg = "Exception in textBox_GotFocus Event Handler Method of EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exMsg);
            }
        }

        /// <summary>
        /// This function will handle the got focus events of combo box controls
        /// </summary>
        /// <param name="sender">sender object is passed</param>
        /// <param name="e">EventArgs object</param>
        private void comboBox_GotFocus(object sender, EventArgs e)
        {
            // Enum rows have no numeric range to show.
            rangeLabel.Text = "Not Applicable";
        }


        #region UI Functions

        /// <summary>
        /// This delegate is used to update the parameters panel
        /// </summary>
        private delegate void UpdateParametersPanelDelegate();

        /// <summary>
        /// This function is called when parameters panel has to be refreshed.
        /// This function is called after the settings are copied.
        /// </summary>
        private void UpdateParametersPanel()
        {
            // Rebuilds the current instance's rows after a copy so the panel shows the written
            // values. The heading is kept, and focus goes to the first enabled row.
            ClearParameters(true);
            AddInstanceParameters();
            AlignControls();
            SelectFirstParameter();
        }       

        /// <summary>
        /// This variable holds the handler that marks the file as modified
        /// </summary>
        private static FileContentsModifiedEventHandler fileContentsModifiedEventHandler = null;
        
        /// <summary>
        /// Static event with one handler at most: OnSetActive adds the handler only when the event
        /// is empty, and the first successful write raises it and removes it. The header therefore
        /// gets "{Modified}" once per loaded file.
        /// </summary>
        private static event FileContentsModifiedEventHandler fileContentsModifiedEvent;
        private delegate void FileContentsModifiedEventHandler();

        /// <summary>
        /// This function is used to update the member value in the selected EFC file for a particular parameter
        /// </summary>
        /// <param name="classID">ClassID of the parameter</param>
        /// <param name="instanceID">Instance of the parameter</param>
        /// <param name="memberID">Member of the parameter</param>
        /// <param name="presentation">presentation of the parameter</param>
        /// <param name="memberRepresentation">Representation of the parameter</param>
        /// <param name="memberValue">Value of the parameter that has to be entered in the EFC file</param>
        /// <returns>returns the value to indicate whether its success or not</returns>
        public static bool UIWriteSingleMemberValue(int classID, int instanceID, int memberID, byte presentation, int memberRepresentation, string memberValue)
        {
            // Encodes the text in the member's representation and writes it into the loaded data
            // through WatbusAPI.WriteSingleMemberValueOffline. Returns false for an unlisted
            // representation, a failed write, or text that does not parse, because the Convert
            // call then throws into the catch.
            bool _OK = true;
            try
            {
                writeSingleRequestResponseFrame tmpWSReqResFrame = new writeSingleRequestResponseFrame();
                tmpWSReqResFrame.classID = (int)classID;
                tmpWSReqResFrame.memberID = (int)memberID;
                tmpWSReqResFrame.instanceID = (int)instanceID;
                tmpWSReqResFrame.memberRepresentation = (byte)memberRepresentation;
                switch (memberRepresentation)
                {
                    //0x01                  
                    case 0x01:
                        tmpWSReqResFrame.memberValue = new byte[1];
                        tmpWSReqResFrame.memberValue[0] = (byte)Convert.ToByte(memberValue);
                        break;
                    // 0x07 is written as two bytes: a leading 1, then the value byte.
                    case 0x07:
                        tmpWSReqResFrame.memberValue = new byte[2];
                        tmpWSReqResFrame.memberValue[0] = (byte)1;
                        tmpWSReqResFrame.memberValue[1] = (byte)Convert.ToByte(memberValue);
                        break;
                    //0x02
                    case 0x02:
                        tmpWSReqResFrame.memberValue = new byte[1];
                        tmpWSReqResFrame.memberValue[0] = (byte)Convert.ToSByte(memberValue);
                        break;
                    //0x03
                    case 0x03:
                        tmpWSReqResFrame.memberValue = new byte[2];
                        ushort value3 = Convert.ToUInt16(memberValue);
                        // Multi-byte numbers are converted by BitConverter and then reversed to
                        // high byte first. Example for 0x03 with "300": GetBytes gives 0x2C, 0x01,
                        // which is reversed to 0x01, 0x2C.
                        tmpWSReqResFrame.memberValue = Utilities.ConvertBEndianToLEndian(BitConverter.GetBytes(value3));
                        break;
                    //0x04
                    case 0x04:
                        tmpWSReqResFrame.memberValue = new byte[2];
                        Int16 value4 = Convert.ToInt16(memberValue);
                        tmpWSReqResFrame.memberValue = Utilities.ConvertBEndianToLEndian(BitConverter.GetBytes(value4));
                        break;
                    //0x05
                    case 0x05:
                        tmpWSReqResFrame.memberValue = new byte[4];
                        uint value5 = Convert.ToUInt32(memberValue);
                        tmpWSReqResFrame.memberValue = Utilities.ConvertBEndianToLEndian(BitConverter.GetBytes(value5));
                        break;
                    //0x06
                    case 0x06:
                        tmpWSReqResFrame.memberValue = new byte[4];
                        int value6 = Convert.ToInt32(memberValue);
                        tmpWSReqResFrame.memberValue = Utilities.ConvertBEndianToLEndian(BitConverter.GetBytes(value6));
                        break;
                    //0x08
                    case 0x08:
                        tmpWSReqResFrame.memberValue = new byte[4];
                        float value8 = Convert.ToSingle(memberValue);
                        tmpWSReqResFrame.memberValue = Utilities.ConvertBEndianToLEndian(BitConverter.GetBytes(value8));
                        break;
                    //0x09
                    case 0x09:
                        // Strings are stored as a length byte, one byte per character and a
                        // closing zero byte: "AB" becomes 2, 0x41, 0x42, 0.
                        tmpWSReqResFrame.memberValue = new byte[memberValue.Length + 2];
                        int count = 0;
                        tmpWSReqResFrame.memberValue[count] = (byte)memberValue.Length;
                        count++;
                        foreach (char ch in memberValue)
                        {
                            byte val = ((byte)ch);
                            tmpWSReqResFrame.memberValue[count] = val;
                            count++;
                        }
                        tmpWSReqResFrame.memberValue[count] = Convert.ToByte('\0');
                        break;
                    //0x0A
                    case 0x0A:
                        // 0x0A and 0x0F store a leading 2 and then the two reversed bytes of a
                        // ushort: "5" becomes 2, 0x00, 0x05.
                        tmpWSReqResFrame.memberValue = new byte[3];
                        ushort value10 = Convert.ToUInt16(memberValue);
                        tmpWSReqResFrame.memberValue[0] = 2;
                        byte[] arr = Utilities.ConvertBEndianToLEndian(BitConverter.GetBytes(value10));
                        tmpWSReqResFrame.memberValue[1] = arr[0];
                        tmpWSReqResFrame.memberValue[2] = arr[1];
                        break;
                    case 0x0F:
                        tmpWSReqResFrame.memberValue = new byte[3];
                        ushort value15 = Convert.ToUInt16(memberValue);
                        tmpWSReqResFrame.memberValue[0] = 2;
                        byte[] arr1 = Utilities.ConvertBEndianToLEndian(BitConverter.GetBytes(value15));
                        tmpWSReqResFrame.memberValue[1] = arr1[0];
                        tmpWSReqResFrame.memberValue[2] = arr1[1];
                        break;
                    default:
                        _OK = false;
                        break;
                }
                // The modified event fires only after a successful write, and its handler is
                // removed at once so later writes do not repeat the mark.
                if (_OK)
                {
                    bool result = WatbusAPI.WriteSingleMemberValueOffline(tmpWSReqResFrame);
                    if (result)
                    {
                        if (fileContentsModifiedEvent != null)
                        {
                            fileContentsModifiedEvent();
                            fileContentsModifiedEvent -= fileContentsModifiedEventHandler;
                        }
                    }
                    return result;
                }
            }
            catch (Exception ex)
            {
                string exMsg = "Exception in UIWriteSingleMemberValue Method of EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exMsg);
            }
            return false;
        }
               
        #endregion

        #region Copy Settings
        /// <summary>
        /// This function will check whether to enable or disable the copy settings button
        /// </summary>
        /// <param name="selectedTreeNode">This is selecteed tree node object</param>
        /// <returns></returns>
        private bool EnableCopySettings(TreeNode selectedTreeNode)
        {
            try
            {
                // Copying needs a source and at least one other target, so only a node whose
                // parent has two or more children qualifies. For an instance node that means a
                // menu with at least two instances; the root, which has no parent, always gives
                // false.
                if (selectedTreeNode.Parent != null)
                {
                    if (selectedTreeNode.Parent.Nodes != null)
                    {
                        if (selectedTreeNode.Parent.Nodes.Count >= 2)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                string exMsg = "Exception in EnableCopySettings Method of EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exMsg);
            }
            return false;
        }

        /// <summary>
        /// This function will handle the click events of copysettings button
        /// </summary>       
        /// <param name="sender">object sender</param>
        /// <param name="e">eventargs object</param>
        private void copySettingsButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The dialog receives the menu ID and the name and ID arrays built in
                // AddParametersToPanel, and its size comes from the user settings.
                copySettings = new CopySettings(selectedmenuID, listOfMenuInstances, listOfMenuInstanceID);
                copySettings.Size = new Size(Welcome.userSettings.copySettingsKeys.width, Welcome.userSettings.copySettingsKeys.height);
                copySettings.ShowDialog(this);
                // Only a confirmed dialog copies. The tree, the buttons and the panel are locked,
                // and the bar is reset to 0..100 and shown in place of the range label. The
                // polling thread then starts before Copy runs.
                if (copySettings.copyToBeDone)
                {
                    DisableBackNextButtons();
                    parameterMenuTreeView.Enabled = false;
                    copySettingsButton.Enabled = false;
                    parametersPanel.Enabled = false;
                    lock (scanDevicesProgressBar)
                    {
                        scanDevicesProgressBar.Value = 0;
                        scanDevicesProgressBar.Minimum = 0;
                        scanDevicesProgressBar.Maximum = 100;
                    }
                    lock (typeof(EditSettingsOffLine))
                    {
                        discoveryProgressCounter = 0;
                    }
                    lock (this)
                    {
                        progressRatioValue = 0;
                        copyProgressCounter = 0;
                        ratio = 0;
                    }
                    scanDevicesProgressBar.Visible = true;
                    rangeLabel.Visible = false;
                    label1.Visible = false;

                    updateCopyingProgressBarThread = new Thread(new ThreadStart(this.CheckProgressCounter));
                    updateCopyingProgressBarThread.Name = "updateCopyingProgressBarThread";
                    updateCopyingProgressBarThread.Priority = ThreadPriority.Highest;
                    updateCopyingProgressBarThread.Start();
                    // Copy runs on the UI thread and pumps messages with DoEvents. This lets the
                    // polling thread's Invoke calls update the bar between members.
                    Copy();
                    lock (this)
                    {
                        // The counter tops progressRatioValue up to 100, which puts the bar at
                        // its maximum and ends CheckProgressCounter's loop.
                        copyProgressCounter = 100 - progressRatioValue;
                    }
                    UpdateParametersPanel();
                }
            }
            catch (Exception ex)
            {
                string exMsg = "Exception in CopySettingsButton_Click Event of EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exMsg);
            }
        }

        /// <summary>
        /// This function will handle the events of the parameter menu tree before select event
        /// </summary>
        /// <param name="sender">sender object is passed</param>
        /// <param name="e">TreeViewCancelEventArgs which has event details</param>
        private void parameterMenuTreeView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            try
            {
                // Programmatic selections (Action Unknown) of a collapsed root, page or menu node
                // are cancelled, while clicks and key moves pass through. UpdateUI expands the
                // root before selecting it, so that selection is allowed.
                int _level = CalculateLevel(e.Node);
                if (_level == 1 || _level == 2 || _level == 3)
                {
                    if (e.Action == TreeViewAction.Unknown)
                    {
                        if (!e.Node.IsExpanded)
                        {
                            e.Cancel = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string exMsg = "Exception in ParameterMenuTree_BeforeSelect Event of EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exMsg);
            }
        }

        /// <summary>
        /// This function will select the first parameter
        /// </summary>
        private void SelectFirstParameter()
        {
            try
            {
                char[] splitDelegates = { '#' };
                char[] splitSecondary = { '|' };
                string[] nameArr = null;
                string[] nameArr1 = null;
                if (parametersPanel.Controls != null)
                {
                    if (parametersPanel.Controls.Count > 0)
                    {
                        foreach (Control cntrl in parametersPanel.Controls)
                        {
                            nameArr = cntrl.Name.Split(splitDelegates);
                            nameArr1 = nameArr[1].Split(splitSecondary);
                            if (nameArr1[0] == "Txt" || nameArr1[0] == "Cmb")
                            {
                                // Focuses the first enabled value control in row 1. A read-only
                                // combo is disabled by AddCombobox and is skipped, while a
                                // read-only text box stays enabled and can take focus.
                                if (cntrl.Enabled && nameArr1[1] == "1")
                                {
                                    this.ActiveControl = cntrl;
                                    break;
                                }
                            }
                        }
                    }

                    // If focus is still on the tree, it moves to the panel and Next becomes the
                    // default button, so Enter advances the wizard.
                    if (this.ActiveControl.Name == "parameterMenuTreeView")
                    {
                        this.ActiveControl = parametersPanel;
                        ((WizardForm)this.Parent).AcceptButton = Wizard.nextButton;
                        Wizard.nextButton.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                string exMsg = "Exception in SelectFirstParameter Method of EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exMsg);
            }
        }

        /// <summary>
        /// This function will handle the enter event of parameter menu tree view
        /// </summary>
        /// <param name="sender">sender object is passed</param>
        /// <param name="e">eventargs object</param>
        private void parameterMenuTreeView_Enter(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// This is a public method that can be called from outside to copy the setting
        /// </summary>
        public void Copy()
        {
            List<string> ErrorList = new List<string>();
            try
            {
                int sourceListBoxSelectedIndex = -1;
                int targetListBoxSelectedIndex = -1;

                // The source is the selected entry of copyFromListBox and the targets are the
                // selected entries of copyToListBox. Each list box's Tag is an int[] of instance
                // IDs in item order. Nothing is copied without a source selection or when either
                // Tag is null.
                sourceListBoxSelectedIndex = copySettings.copyFromListBox.SelectedIndex;

                ArrayList listBoxSelectedInstancesIndexes = new ArrayList();

                if (copySettings.copyFromListBox.Tag != null && copySettings.copyToListBox.Tag != null && sourceListBoxSelectedIndex != -1)
                {
                    int sourceMenuInstanceID = ((int[])copySettings.copyFromListBox.Tag)[sourceListBoxSelectedIndex];
                    // The list holds instance IDs with the source first. Source 2 with targets 1
                    // and 3 gives {2, 1, 3}.
                    listBoxSelectedInstancesIndexes.Add(sourceMenuInstanceID);
                    for (int i = 0; i < copySettings.copyToListBox.SelectedIndices.Count; i++)
                    {
                        targetListBoxSelectedIndex = copySettings.copyToListBox.SelectedIndices[i];
                        int targetMenuInstanceID = ((int[])copySettings.copyToListBox.Tag)[targetListBoxSelectedIndex];
                        listBoxSelectedInstancesIndexes.Add(targetMenuInstanceID);
                    }



                    // CommunicationsFailureDialog.isExit is checked between stages. When it is
                    // set, Copy returns at once, before the controls are enabled again.
                    if (CommunicationsFailureDialog.isExit)
                    {
                        return;
                    }
                    lock (this)
                    {
                        copyProgressCounter = 3;
                    }
                    Application.DoEvents();

                    // The progress step depends on ratio, so the ratio is computed before any
                    // member is copied.
                    CalculateRatioForProgressBar(listBoxSelectedInstancesIndexes);
                    lock (this)
                    {
                        copyProgressCounter = 7;
                    }
                    Application.DoEvents();


                    if (CommunicationsFailureDialog.isExit)
                    {
                        return;
                    }

                    ErrorList.Clear();
                    // previousResult keeps the highest result code over all targets, so the worst
                    // target decides the message. With no targets it stays 0 and no message is
                    // shown.
                    previousResult = 0;
                    // The loop starts at 1 because index 0 is the source.
                    for (int i = 1; i < listBoxSelectedInstancesIndexes.Count; i++)
                    {
                        int targetMenuInstanceID = (int)listBoxSelectedInstancesIndexes[i];
                        int result = CopyInstanceSettings(CopySettings.menuIDOFMembers, sourceMenuInstanceID, targetMenuInstanceID, ref ErrorList);
                        if (WatbusAPI.isDebugging)
                        {
                            DebugLog.WriteLogLine("Copy: Result = " + result);
                        }

                        if (result > previousResult)
                        {
                            previousResult = result;
                        }
                        System.Windows.Forms.Application.DoEvents();
                    }

                    if (CommunicationsFailureDialog.isExit)
                    {
                        return;
                    }

                    Wizard.EnableDisableAllButtons(true);
                    parameterMenuTreeView.Enabled = true;
                    copySettingsButton.Enabled = true;
                    parametersPanel.Enabled = true;

                    if (CommunicationsFailureDialog.isExit)
                    {
                        return;
                    }

                    // Code 1 reports success, codes 2 and 4 report write failures, and code 3
                    // reports members missing in the target. Any other code shows nothing.
                    switch (previousResult)
                    {
                        case 1:
                            MessageBox.Show("Copy successful.", "EZ-ZONE® CONFIGURATOR", MessageBoxButtons.OK);
                            break;
                        case 2:
                            MessageBox.Show("One or more parameter settings were not successfully copied.", "EZ-ZONE® CONFIGURATOR", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            break;
                        case 3:
                            MessageBox.Show("One or more parameter settings were not copied because the parameter does not exist in the target menu.", "EZ-ZONE® CONFIGURATOR", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            break;
                        case 4:
                            MessageBox.Show("One or more parameter settings were not successfully copied.", "EZ-ZONE® CONFIGURATOR", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            break;
                    }

                    // The bar is hidden and the range label returns only on this normal path; the
                    // early returns above leave the bar showing.
                    scanDevicesProgressBar.Visible = false;
                    rangeLabel.Visible = true;
                    label1.Visible = true;
                }
            }
            catch (Exception ex)
            {
                string _exMsg = "Exception in Copy Method EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(_exMsg);
            }
        }

        /// <summary>
        /// This funtion is used to copy the setting from one menu to the other
        /// </summary>
        /// <param name="menuID">The menuID whose setting has to be copied</param>
        /// <param name="sourceMenuInstanceID">Source menu Instance from which the setting has to be copied</param>
        /// <param name="targetMenuInstanceID">Target menu instances to which the setting has to be pasted</param>
        /// <param name="ErrorList">Error list that will hold any failed copy details</param>
        /// <returns>Returns the copy result code</returns>
        private int CopyInstanceSettings(int menuID, int sourceMenuInstanceID, int targetMenuInstanceID, ref List<string> ErrorList)
        {
            if (WatbusAPI.isDebugging)
            {
                DebugLog.WriteLogLine("Copy: CopyInstanceSettings Method: menuID = " + menuID + "  sourceMenuInstanceID = " + sourceMenuInstanceID + "  targetMenuInstanceID = " + targetMenuInstanceID);
            }

            bool isWriteFailed = false;
            bool isSkipParameter = false;
            try
            {
                System.Windows.Forms.Application.DoEvents();                
                int writeFailureCount = 0;
                ArrayList sourceInstanceMemberIdList = new ArrayList();
                ArrayList targetInstanceMemberIdList = new ArrayList();

                // Both element lists are read for the same menu. If either cannot be read, nothing
                // is written and the result counts as a skip.
                bool sourceResult = WatbusAPI.GetInstanceElements(menuID, sourceMenuInstanceID, ref sourceInstanceMemberIdList);
                bool targetResult = WatbusAPI.GetInstanceElements(menuID, targetMenuInstanceID, ref targetInstanceMemberIdList);

                if (WatbusAPI.isDebugging)
                {
                    DebugLog.WriteLogLine("Copy: sourceResult = " + sourceResult + "  targetResult = " + targetResult);
                }

                if (sourceResult && targetResult)
                {
                    int sourceInstanceListCount = sourceInstanceMemberIdList.Count;
                    int targetInstanceListCount = targetInstanceMemberIdList.Count;

                    if (WatbusAPI.isDebugging)
                    {
                        DebugLog.WriteLogLine("Copy: sourceInstanceListCount = " + sourceInstanceListCount + "  targetInstanceListCount = " + targetInstanceListCount);
                    }

                    int totCount = 0;
                    // Only the first min(source, target) source elements are tried, and each is
                    // looked up in the target list by class and member ID, so order does not have
                    // to match. Example: 12 source and 10 target elements try source elements
                    // 0..9.
                    if (targetInstanceListCount >= sourceInstanceListCount)
                    {
                        totCount = sourceInstanceListCount;
                    }
                    else
                    {
                        totCount = targetInstanceListCount;
                    }

                    for (int i = 0; i < totCount; i++)
                    {
                        lock (this)
                        {
                            // The progress step per member is ceil(90 / ratio), where ratio is the
                            // total number of compared elements over all targets. Example: ratio
                            // 45 gives 2 per member.
                            copyProgressCounter = copyProgressCounter + (int)Math.Ceiling((double)(90 / ratio));
                        }
                        System.Windows.Forms.Application.DoEvents();
                        DeviceMenuInstanceElement tmpDeviceInstanceMemberValue = new DeviceMenuInstanceElement();
                        DeviceMenuInstanceElement tmpDeviceInstanceMemberValue1 = new DeviceMenuInstanceElement();
                        tmpDeviceInstanceMemberValue = (DeviceMenuInstanceElement)sourceInstanceMemberIdList[i];


                        {
                            int position = WatbusAPI.SearchDeviceMenuInstanceElement(targetInstanceMemberIdList, tmpDeviceInstanceMemberValue.classID, tmpDeviceInstanceMemberValue.memberID);
                            if (WatbusAPI.isDebugging)
                            {
                                DebugLog.WriteLogLine("Copy: position = " + position);
                            }

                            if (position > -1)
                            {
                                tmpDeviceInstanceMemberValue1 = (DeviceMenuInstanceElement)targetInstanceMemberIdList[position];

                                DeviceClassMemberValAndAttribute sourceInstanceMemberValue = new DeviceClassMemberValAndAttribute();
                                DeviceClassMemberValAndAttribute targetInstanceMemberValue = new DeviceClassMemberValAndAttribute();
                                // Each side is read from its own element's class, instance and
                                // member, so the source and target instances may differ in
                                // instance ID.
                                sourceResult = WatbusAPI.GetMemberAttributeAndValue(tmpDeviceInstanceMemberValue.classID, tmpDeviceInstanceMemberValue.instanceID, (ushort)tmpDeviceInstanceMemberValue.memberID, ref sourceInstanceMemberValue);
                                targetResult = WatbusAPI.GetMemberAttributeAndValue(tmpDeviceInstanceMemberValue1.classID, tmpDeviceInstanceMemberValue1.instanceID, (ushort)tmpDeviceInstanceMemberValue1.memberID, ref targetInstanceMemberValue);
                                if (WatbusAPI.isDebugging)
                                {
                                    DebugLog.WriteLogLine("Copy: sourceResult = " + sourceResult + "  targetResult = " + targetResult);
                                }
                                if (sourceResult && targetResult)
                                {
                                    // Find whether the target member is writable
                                    if (targetInstanceMemberValue.access == (int)AccessAttribute.AccessW || targetInstanceMemberValue.access == (int)AccessAttribute.AccessRw)
                                    {
                                        // Find whether the representation of the member in both instances is the same
                                        if (sourceInstanceMemberValue.memberRepresentation == targetInstanceMemberValue.memberRepresentation)
                                        {
                                            // A write is built only for a writable target member
                                            // with the same representation as the source. The
                                            // stored bytes are copied without re-encoding: numbers
                                            // as they are, enums behind a leading 0x01, and
                                            // strings behind a length byte and followed by a zero
                                            // byte, the same shape UIWriteSingleMemberValue gives
                                            // strings.
                                            writeSingleRequestResponseFrame tmpWSReqResFrame = new writeSingleRequestResponseFrame();
                                            tmpWSReqResFrame.classID = (int)targetInstanceMemberValue.classID;
                                            tmpWSReqResFrame.memberID = (int)targetInstanceMemberValue.memberID;
                                            tmpWSReqResFrame.instanceID = (int)targetInstanceMemberValue.instanceID;
                                            tmpWSReqResFrame.memberRepresentation = (byte)targetInstanceMemberValue.memberRepresentation;
                                            int count = 0;
                                            switch (targetInstanceMemberValue.memberRepresentation)
                                            {
                                                case (byte)DataRepresentation.RepresentationUByte:
                                                case (byte)DataRepresentation.RepresentationByte:
                                                case (byte)DataRepresentation.RepresentationUword:
                                                case (byte)DataRepresentation.RepresentationWord:
                                                case (byte)DataRepresentation.RepresentationULong:
                                                case (byte)DataRepresentation.RepresentationLong:
                                                case (byte)DataRepresentation.RepresentationFloat:
                                                    tmpWSReqResFrame.memberValue = new byte[sourceInstanceMemberValue.memberValue.Count];
                                                    foreach (byte val in sourceInstanceMemberValue.memberValue)
                                                    {
                                                        tmpWSReqResFrame.memberValue[count] = (byte)val;
                                                        count++;
                                                    }
                                                    break;
                                                case (byte)DataRepresentation.RepresentationEnum:
                                                case (byte)DataRepresentation.RepresentationWideEnum:
                                                    tmpWSReqResFrame.memberValue = new byte[sourceInstanceMemberValue.memberValue.Count + 1];
                                                    bool isWideEnum;
                                                    isWideEnum = Utilities.IsWideEnum(targetInstanceMemberValue.memberRepresentation);
                                                    tmpWSReqResFrame.memberValue[count] = (byte)0x01;
                                                    count++;
                                                    foreach (byte val in sourceInstanceMemberValue.memberValue)
                                                    {
                                                        tmpWSReqResFrame.memberValue[count] = (byte)val;
                                                        count++;
                                                    }
                                                    break;
                                                case (byte)DataRepresentation.RepresentationString:
                                                    tmpWSReqResFrame.memberValue = new byte[sourceInstanceMemberValue.memberValue.Count + 2];
                                                    tmpWSReqResFrame.memberValue[count] = (byte)sourceInstanceMemberValue.memberValue.Count;
                                                    count++;
                                                    foreach (byte val in sourceInstanceMemberValue.memberValue)
                                                    {
                                                        tmpWSReqResFrame.memberValue[count] = (byte)val;
                                                        count++;
                                                    }
                                                    tmpWSReqResFrame.memberValue[count] = Convert.ToByte('\x0');
                                                    break;
                                                case (byte)DataRepresentation.RepresentationList:
                                                    tmpWSReqResFrame.memberValue = new byte[3];
                                                    ushort value10 = (ushort)((byte)sourceInstanceMemberValue.memberValue[0] * 256 + (byte)sourceInstanceMemberValue.memberValue[1]);
                                                    tmpWSReqResFrame.memberValue[0] = 2;
                                                    byte[] arr = Utilities.ConvertBEndianToLEndian(BitConverter.GetBytes(value10));
                                                    tmpWSReqResFrame.memberValue[1] = arr[0];
                                                    tmpWSReqResFrame.memberValue[2] = arr[1];
                                                    break;


                                            }
                                            // A failed write is counted and adds a line to
                                            // ErrorList. A successful one raises the modified
                                            // event once, as UIWriteSingleMemberValue does.
                                            bool writeResult = WatbusAPI.WriteSingleMemberValueOffline(tmpWSReqResFrame);
                                            if (!writeResult)
                                            {
                                                writeFailureCount++;
                                                ErrorList.Add(" > " + "Failed to copy parameter (" + "Write error" + "): " + Utilities.GetName(sourceInstanceMemberValue.memberNameID));
                                            }
                                            else
                                            {
                                                if (fileContentsModifiedEvent != null)
                                                {
                                                    fileContentsModifiedEvent();
                                                    fileContentsModifiedEvent -= fileContentsModifiedEventHandler;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // A representation mismatch is logged and sets the
                                            // skip flag, so the result reports missing or
                                            // unreadable parameters.
                                            ErrorList.Add(" > " + "Parameter (" + Utilities.GetName(sourceInstanceMemberValue.memberNameID) + ") Representation of both class instance must be same: " + (DataRepresentation)sourceInstanceMemberValue.memberRepresentation + " = " + (DataRepresentation)targetInstanceMemberValue.memberRepresentation);
                                            isSkipParameter = true;
                                            if (WatbusAPI.isDebugging)
                                            {
                                                DebugLog.WriteLogLine("Copy: presentation mismatch.");
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Target members that are not writable are passed over
                                        // without an error line or flag, so they do not change the
                                        // result code.
                                        if (WatbusAPI.isDebugging)
                                        {
                                            DebugLog.WriteLogLine("Copy: access mismatch.");
                                        }
                                    }
                                }
                                else
                                {
                                    // When a member's values cannot be read, the error line names
                                    // the side or sides that failed, and the skip flag is set.
                                    if ((!sourceResult) && (!targetResult))
                                    {
                                        ErrorList.Add(" >  Cannot find the parameter (" + Utilities.GetName(sourceInstanceMemberValue.memberNameID) + ") values for source or target parameter: CMIs = " + tmpDeviceInstanceMemberValue.classID + ", " + tmpDeviceInstanceMemberValue.memberID + ", " + tmpDeviceInstanceMemberValue.instanceID + " CMIt = " + tmpDeviceInstanceMemberValue1.classID + ", " + tmpDeviceInstanceMemberValue1.instanceID + ", " + tmpDeviceInstanceMemberValue1.memberID);
                                    }
                                    else if (!targetResult)
                                    {
                                        ErrorList.Add(" >  Cannot find the parameter (" + Utilities.GetName(sourceInstanceMemberValue.memberNameID) + ") value for target parameter: CMI = " + tmpDeviceInstanceMemberValue1.classID + ", " + tmpDeviceInstanceMemberValue1.instanceID + ", " + tmpDeviceInstanceMemberValue1.memberID);
                                    }
                                    else 
                                    {
                                        ErrorList.Add(" >  Cannot find the parameter (" + Utilities.GetName(sourceInstanceMemberValue.memberNameID) + ") value for source parameter: CMI = " + tmpDeviceInstanceMemberValue.classID + ", " + tmpDeviceInstanceMemberValue.memberID + ", " + tmpDeviceInstanceMemberValue.instanceID );
                                    }

                                    isSkipParameter = true;
                                    if (WatbusAPI.isDebugging)
                                    {
                                        DebugLog.WriteLogLine("Copy: Parameter does not exist in the target menu.");
                                    }
                                }
                            }
                            else
                            {
                                // A source member with no counterpart in the target is logged and
                                // sets the skip flag.
                                ErrorList.Add(" >  Target doesn't have parameter: CMI = " + tmpDeviceInstanceMemberValue.classID + ", " + tmpDeviceInstanceMemberValue.memberID + ", " + tmpDeviceInstanceMemberValue.instanceID);
                                if (WatbusAPI.isDebugging)
                                {
                                    DebugLog.WriteLogLine("Copy: Parameter does not exist in the target menu.");
                                }
                                isSkipParameter = true;
                            }
                        }
                    }
                }
                else
                {
                    // The error line here counts WatbusAPI.failedWriteSingleRequestList, not the
                    // elements of this instance.
                    ErrorList.Add(" > " + "Failed to copy " + WatbusAPI.failedWriteSingleRequestList.Count + " parameter(s). ");
                    isSkipParameter = true;
                    if (WatbusAPI.isDebugging)
                    {
                        DebugLog.WriteLogLine("Copy: Parameter does not exist in the target menu.");
                    }
                }
                if (writeFailureCount > 0)
                {
                    isWriteFailed = true;
                }
                // The two flags select one of four CopySettings.ErrorCodes values: write failure only, skip
                // only, both, or neither. An exception returns the skip value.
                if (isWriteFailed && !isSkipParameter)
                    return (int)CopySettings.ErrorCodes._2ParameterNotFound;
                else if (!isWriteFailed && isSkipParameter)
                    return (int)CopySettings.ErrorCodes._3partiallyCopied;
                else if (isWriteFailed && isSkipParameter)
                    return (int)CopySettings.ErrorCodes._4unableToCopy;
                else if (!isWriteFailed && !isSkipParameter)
                    return (int)CopySettings.ErrorCodes._1copySuccess;


            }
            catch (Exception ex)
            {
                string exMsg = "Exception in CopyInstanceSettings EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exMsg);
                if (WatbusAPI.isDebugging)
                {
                    DebugLog.WriteLogLine("Copy: " + exMsg);
                }
            }
            return (int)CopySettings.ErrorCodes._3partiallyCopied;
        }

        private void CalculateRatioForProgressBar(ArrayList menuInstanceIdList)
        {
            try
            {
                // ratio is the sum over the targets of min(target element count, source element
                // count). Index 0 is the source and only sets the cap. Example: source 10 and
                // targets with 8 and 12 elements give 8 + 10 = 18.
                ratio = 0;
                int menuInstanceId = 0;
                bool result = false;
                ArrayList listOfListBoxSrcOnly = new ArrayList();
                int maximumNumber = 0;

                for (int selectedIndex = 0; selectedIndex < menuInstanceIdList.Count; selectedIndex++)
                {
                    menuInstanceId = (int)menuInstanceIdList[selectedIndex];
                    result = WatbusAPI.GetInstanceElements(CopySettings.menuIDOFMembers, menuInstanceId, ref listOfListBoxSrcOnly);
                    if (result)
                    {
                        if (selectedIndex == 0)
                        {
                            maximumNumber = listOfListBoxSrcOnly.Count;
                        }
                        else
                        {
                            if (listOfListBoxSrcOnly.Count > maximumNumber)
                            {
                                ratio += maximumNumber;
                            }
                            else
                            {
                                ratio += listOfListBoxSrcOnly.Count;
                            }
                        }
                    }
                }
                
                // The bar value at this point becomes the base that UpdateCopyProgressBar adds
                // copyProgressCounter to.
                progressRatioValue = scanDevicesProgressBar.Value;
            }
            catch (Exception ex)
            {
                string exMsg = "Exception in CalculateRatioForProgressBar EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exMsg);
            }
        }

        private void CheckProgressCounter()
        {
            try
            {
                // Runs on updateCopyingProgressBarThread. Every 50 ms it pushes progressRatioValue
                // + copyProgressCounter into the bar through Invoke, and it exits 20 ms after
                // seeing the bar at its maximum. Invoke only completes while the UI thread pumps
                // messages, which Copy does with DoEvents.
                while (true)
                {
                    UpdateCopyProgressBarDelegate _updateParameterPanel = new UpdateCopyProgressBarDelegate(UpdateCopyProgressBar);
                    if(scanDevicesProgressBar.Value >= scanDevicesProgressBar.Maximum)
                    {
                        System.Threading.Thread.Sleep(20);
                        break;                        
                    }
                    if (this.InvokeRequired)
                    {
                        this.Invoke(_updateParameterPanel);
                    }
                    else
                    {
                        UpdateCopyProgressBar();
                    }

                    System.Threading.Thread.Sleep(50);
                }
            }
            catch (Exception ex)
            {
                string exMsg = "Exception in CheckProgressCounter EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exMsg);
            }
        }

        private delegate void UpdateCopyProgressBarDelegate();
        /// <summary>
        /// This function is used to update the progress bar
        /// </summary>
        public void UpdateCopyProgressBar()
        {
            try
            {
                lock (scanDevicesProgressBar)
                {
                    // ProgressBar.Value accepts only Minimum..Maximum (0..100 here). A sum outside
                    // that range throws, is logged, and leaves the bar as it was.
                    scanDevicesProgressBar.Value = progressRatioValue + copyProgressCounter;
                }
            }
            catch (Exception ex)
            {
                string exMsg = "Exception in UpdateCopyProgressBar EditSettingsOffLine.cs due to: " + ex.Message; ErrorLog.WriteLogLine(exMsg);
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// During EFC Modified Events the File Modified should be displayed.
        /// </summary>
        public void FileContentsModifiedEvent()
        {            
            // Inserts "{Modified}" just before the last " for ". Example: "a.cfg for M" gives
            // "a.cfg{Modified} for M", also when the file name itself holds "for".
            int index = modelNumberLabel.Text.LastIndexOf(" for ");
            modelNumberLabel.Text = modelNumberLabel.Text.Insert(index, "{Modified}");
            // The flag stays true until OnSetActive loads a file again; it records that the loaded
            // data has changed.
            isFileContentsModified = true;
        }
    }
}
