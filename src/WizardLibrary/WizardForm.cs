/*
 * Hosts WizardPage controls in one window, shows one at a time, and routes the navigation and Help
 * buttons to the page on show. Pages enter the static m_pages list through OnControlAdded. A
 * button asks the current page for a target name, GoToPage finds the page with that name, and
 * ActivatePage shows it. The two edit-settings pages get a resizable window whose size, place and
 * panel widths flow to and from Welcome.userSettings through the Move and Resize handlers; other
 * pages get a fixed dialog. WatbusAPI callbacks save button states, show errors, and start a
 * thread that restores the buttons once communicationFail clears.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Threading;
using System.Diagnostics;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR.WizardLibrary
{
    /// <summary>
    /// The page list, newPageIndex and the two activation flags are static, so every instance of
    /// this form shares one page list and one record of the page being activated, while the
    /// selected index, saved button states and dialog location belong to each instance.
    /// </summary>
    public class WizardForm : System.Windows.Forms.Form
	{
	
        /// <summary>
        /// Pages in the order they were added. A page's position here is the index used by
        /// ActivatePage, m_selectedIndex and newPageIndex. Since the list is static it is never
        /// cleared by this class, and pages added by any WizardForm instance end up in the same
        /// list.
        /// </summary>
        public static ArrayList	m_pages = new ArrayList();
        /// <summary>
        /// Raised only while ActivatePage applies the saved edit-settings size and position. The
        /// Move and Resize events fired by those changes then skip their work, so the values being
        /// restored are not written back or used to rescale panels halfway through.
        /// </summary>
        public static bool inActivatePage = false;
        /// <summary>
        /// Raised while WizardForm_Resize rescales the edit-settings panels and lowered once the
        /// new widths are stored. It is public and static, so code outside this form can read it;
        /// nothing in this class reads it.
        /// </summary>
        public static bool inResizePage = false;
        /// <summary>
        /// Page handlers return one of these names to GoToPage. NextPage, BackPage and NoPageChange
        /// are empty or null, so unless a page carries that exact Name no page matches and the
        /// current page stays on screen.
        /// </summary>
        public const string NextPage = "";
        public const string BackPage = "";
        public const string NoPageChange = null;
        /// <summary>
        /// The only value GoToPage treats specially: it shuts down the whole application through
        /// Terminate instead of changing page.
        /// </summary>
        public const string QuitWizard = "Quit";
        /// <summary>
        /// Page that was active when WatbusAPI_commFailureEvent last ran. EnableControls reads it
        /// later on its own thread to decide which buttons to restore, so it must stay a field
        /// rather than a local.
        /// </summary>
        private WizardPage currentPage;
        /// <summary>
        /// Index into m_pages of the page now shown, or -1 while no page exists. Every button
        /// handler does nothing at -1. The index moves only after a page's OnSetActive accepts
        /// activation.
        /// </summary>
        private int m_selectedIndex = -1;
        /// <summary>
        /// Last position of the fixed-size dialog. The value (0,0) means no position has been
        /// recorded yet, so ActivatePage takes the window's current location as the first value
        /// instead of moving the window.
        /// </summary>
        private System.Drawing.Point dialogLocation = new System.Drawing.Point(0,0);
        /// <summary>
        /// The statusOf* fields hold the button states captured when a communication failure is
        /// first reported, so EnableControls can put them back after the link returns.
        /// </summary>
        private bool statusOfBackButton;
        private bool statusOfNextButton;
        private bool statusOfCancelButton;
        private bool statusOfFinishButton;
        private bool statusOfHelpButton;
        /// <summary>
        /// Passed by ref to EditSettingsOnLine.ChangeStatusOfControls on the disable call in the
        /// failure handler and again on the enable call in EnableControls.
        /// </summary>
        private bool statusOfCopyButton;
        /// <summary>
        /// Index of the page most recently passed to ActivatePage. It is set before OnSetActive
        /// runs, so it can point at a page that refused activation. The Move and Resize handlers
        /// read it to decide whether the edit-settings layout rules apply.
        /// </summary>
        private static int newPageIndex = -1;
        /// <summary>
        /// Watcher thread running EnableControls. A non-null value means a failure is still being
        /// waited out and the saved button states must not be overwritten. EnableControls sets it
        /// back to null when communication returns.
        /// </summary>
        private System.Threading.Thread isCommunicationEstablishedThread;

        /// <summary>
        /// Navigation buttons along the bottom edge, below the separator. Back and Next are public,
        /// so code outside the form can reach them directly.
        /// </summary>
        protected System.Windows.Forms.Button finishButton;
		public System.Windows.Forms.Button nextButton;
		public System.Windows.Forms.Button backButton;
		protected System.Windows.Forms.Button cancelButton;
		protected System.Windows.Forms.Button helpButton;

        /// <summary>
        /// Its top edge, 313 pixels in the designer layout, sets every page's height, because pages
        /// are always sized to separator.Location.Y.
        /// </summary>
        protected System.Windows.Forms.GroupBox separator;

        #region Constructor

        /// <summary>
        /// Builds the buttons only. Pages arrive later as child controls and are picked up by
        /// OnControlAdded.
        /// </summary>
        public WizardForm()
		{
			// Sets the fixed layout, makes nextButton the AcceptButton, and turns on KeyPreview so
			// WizardForm_KeyUp sees keys typed into page controls. It also hooks the Closed,
			// KeyUp, Move and Resize handlers.
			InitializeComponent();
		}

		#endregion

		#region Code generated by the Forms Designer
		/// <summary>
		/// This method initializes the form's layout and its wizard
		/// navigation buttons.
		/// </summary>
		private void InitializeComponent()
		{
            this.backButton = new System.Windows.Forms.Button();
            this.nextButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.finishButton = new System.Windows.Forms.Button();
            this.separator = new System.Windows.Forms.GroupBox();
            this.helpButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // backButton
            // 
            this.backButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.backButton.Location = new System.Drawing.Point(269, 328);
            this.backButton.Name = "backButton";
            this.backButton.Size = new System.Drawing.Size(75, 23);
            this.backButton.TabIndex = 4;
            this.backButton.Text = "< &Back";
            this.backButton.Click += new System.EventHandler(this.OnClickBack);
            // 
            // nextButton
            // 
            this.nextButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.nextButton.Location = new System.Drawing.Point(344, 328);
            this.nextButton.Name = "nextButton";
            this.nextButton.Size = new System.Drawing.Size(75, 23);
            this.nextButton.TabIndex = 0;
            this.nextButton.Text = "&Next >";
            this.nextButton.Click += new System.EventHandler(this.OnClickNext);
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(8, 328);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "&Cancel";
            this.cancelButton.Click += new System.EventHandler(this.OnClickCancel);
            // 
            // finishButton
            // 
            this.finishButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.finishButton.Location = new System.Drawing.Point(429, 328);
            this.finishButton.Name = "finishButton";
            this.finishButton.Size = new System.Drawing.Size(75, 23);
            this.finishButton.TabIndex = 1;
            this.finishButton.Text = "&Finish";
            this.finishButton.Click += new System.EventHandler(this.OnClickFinish);
            // 
            // separator
            // 
            this.separator.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.separator.Location = new System.Drawing.Point(0, 313);
            this.separator.Name = "separator";
            this.separator.Size = new System.Drawing.Size(520, 8);
            this.separator.TabIndex = 53;
            this.separator.TabStop = false;
            // 
            // helpButton
            // 
            this.helpButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.helpButton.Location = new System.Drawing.Point(96, 328);
            this.helpButton.Name = "helpButton";
            this.helpButton.Size = new System.Drawing.Size(64, 23);
            this.helpButton.TabIndex = 3;
            this.helpButton.Text = "&Help";
            this.helpButton.Click += new System.EventHandler(this.helpButton_Click);
            // 
            // WizardForm
            // 
            this.AcceptButton = this.nextButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(514, 359);
            this.Controls.Add(this.helpButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.separator);
            this.Controls.Add(this.finishButton);
            this.Controls.Add(this.nextButton);
            this.Controls.Add(this.backButton);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.Name = "WizardForm";
            this.Closed += new System.EventHandler(this.WizardForm_Closed);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.WizardForm_KeyUp);
            this.Move += new System.EventHandler(this.WizardForm_Move);
            this.Resize += new System.EventHandler(this.WizardForm_Resize);
            this.ResumeLayout(false);

        }

		#endregion

		/// <summary>
		/// This method activates the wizard page to show.
		/// </summary>
		/// <param name="newIndex"></param>
		private void ActivatePage(int newIndex)
		{
            // Any failure, including an out-of-range index, is only written to ErrorLog. The
            // caller never sees an exception, and the page switch stops at the step that failed.
            try
            {
                // Rejects an index outside m_pages. For example, 3 is rejected when only three
                // pages exist (valid range 0 to 2); the throw lands in the catch below.
                if (newIndex < 0 || newIndex >= m_pages.Count)
                    throw new ArgumentOutOfRangeException();

                // The page is fetched by position, so m_pages order must match the indexes used by
                // callers.
                WizardPage pageToShow = (WizardPage)m_pages[newIndex];
                // When no page has ever been selected there is nothing to hide.
                WizardPage pageToClose = null;
                if (m_selectedIndex != -1)
                    pageToClose = (WizardPage)m_pages[m_selectedIndex];
                // Recorded before any resizing, so the Move and Resize events raised below already
                // see the target page.
                newPageIndex = newIndex;
                // Edit-settings pages get a resizable window restored from Welcome.userSettings.
                if (pageToShow.Name == "EditSettingsOnLine" || pageToShow.Name == "EditSettingsOffLine")
                {
                    // Raising the flag keeps the Size and SetBounds calls below from being saved
                    // back through WizardForm_Resize and WizardForm_Move while they are applied.
                    inActivatePage = true;
                    this.MinimumSize = new System.Drawing.Size(600, 427);
                    // A stored width of -1 means no width has been saved, and the tree panel keeps
                    // its designer width.
                    if (Welcome.userSettings.editSettingsWindowKeys.parameterTreeWidth != -1)
                    {
                        if (pageToShow.Name == "EditSettingsOnLine")
                            ((EditSettingsOnLine)pageToShow).parameterTreePanel.Width = Welcome.userSettings.editSettingsWindowKeys.parameterTreeWidth;
                        else
                            ((EditSettingsOffLine)pageToShow).parameterTreePanel.Width = Welcome.userSettings.editSettingsWindowKeys.parameterTreeWidth;
                    }
                    // Same rule for the help panel: the saved width is applied only when it is not
                    // -1.
                    if (Welcome.userSettings.editSettingsWindowKeys.helpPanelWidth != -1)
                    {
                        if (pageToShow.Name == "EditSettingsOnLine")
                            ((EditSettingsOnLine)pageToShow).parameterHelpPanel.Width = Welcome.userSettings.editSettingsWindowKeys.helpPanelWidth;
                        else
                            ((EditSettingsOffLine)pageToShow).parameterHelpPanel.Width = Welcome.userSettings.editSettingsWindowKeys.helpPanelWidth;
                    }
                    // The saved window size is applied first. The page is then made 8 pixels
                    // narrower than the window and as tall as the separator's top edge.
                    this.Size = new Size(Welcome.userSettings.editSettingsWindowKeys.width,Welcome.userSettings.editSettingsWindowKeys.height);
                    pageToShow.Size = new Size((this.Width - 8),separator.Location.Y);
                    // A saved location counts only when both coordinates are non-zero. Otherwise
                    // the window is centred on its screen, and that centre point is stored as the
                    // new saved location.
                    if (Welcome.userSettings.editSettingsWindowKeys.locX!=0 && Welcome.userSettings.editSettingsWindowKeys.locY!=0)
                        this.SetBounds(Welcome.userSettings.editSettingsWindowKeys.locX, Welcome.userSettings.editSettingsWindowKeys.locY, this.Width, this.Height, BoundsSpecified.Location);
                    else
                    {
                        // Example: a 1920x1080 screen and an 800x600 window give x = 960 - 400 =
                        // 560 and y = 540 - 300 = 240.
                        this.SetBounds(Screen.GetBounds(this).Width / 2 - this.Width / 2, Screen.GetBounds(this).Height / 2 - this.Height / 2, this.Width, this.Height, BoundsSpecified.Location);
                        Welcome.userSettings.editSettingsWindowKeys.locX = Location.X;
                        Welcome.userSettings.editSettingsWindowKeys.locY = Location.Y;
                    }
                    // The resizable border and size grip are turned on. AcceptButton is cleared,
                    // so pressing Enter while editing values does not click a wizard button.
                    this.FormBorderStyle =  System.Windows.Forms.FormBorderStyle.Sizable;
                    this.SizeGripStyle=System.Windows.Forms.SizeGripStyle.Show;
                    this.AcceptButton =null;
                    inActivatePage = false;
                }
                else
                {
                    // Other pages use a fixed dialog border with no size grip. The style is set
                    // only when it differs from FixedDialog.
                    if (this.FormBorderStyle != System.Windows.Forms.FormBorderStyle.FixedDialog)
                    {
                        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
                        this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
                    }
                    // The minimum size goes down first. The larger minimum left by an
                    // edit-settings page would otherwise clamp the window and stop it from
                    // shrinking to 503x385.
                    this.MinimumSize = new System.Drawing.Size(503,385);
                    //Adjust the main windows size to suit the small dialogs.
                    this.Size = new Size(503, 385);

                    //Adjust the dialog to appear at the last location set by the user.
                    if (dialogLocation != new Point(0, 0))
                        Location = dialogLocation;
                    else
                        dialogLocation = Location;
                    // Fixed pages take the full window width, unlike the 8-pixel inset used for
                    // edit-settings pages.
                    pageToShow.Size = new Size(this.Width, separator.Location.Y);
                    // On the three finish pages Enter presses Finish; on every other fixed page it
                    // presses Next.
                    if (pageToShow.Name == "FinishOnLine" ||
                        pageToShow.Name == "FinishDownload" ||
                        pageToShow.Name == "FinishOffLine")
                    {
                        this.AcceptButton = finishButton;
                    }
                    else
                    {
                        this.AcceptButton = nextButton;
                    }
                }

                // Processes pending messages so the size and border changes are painted before the
                // page's OnSetActive runs.
                Application.DoEvents();
                // A page can refuse activation by returning false. Then m_selectedIndex and page
                // visibility stay as they were, though the window size, border and AcceptButton
                // chosen above remain.
                if (!pageToShow.OnSetActive())
                return;

			    // When the page already selected is activated again, as OnLoad does for index 0,
			    // pageToClose is that same page. It is hidden here and made visible again on the
			    // next step.
			    m_selectedIndex = newIndex;
                if (pageToClose != null)
                    pageToClose.Visible = false;
                
                pageToShow.Visible = true;
                // Focus goes to the page so keyboard input reaches it. The second DoEvents then
                // lets the swap paint before control returns.
                pageToShow.Focus();
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                // Every handler in this form catches its own exceptions and writes them to
                // ErrorLog instead of letting them reach the message loop.
                string error = "Exception in the ActivatePage Method of the Wizard Form due to " + ex.Message;
                ErrorLog.WriteLogLine(error);
            }
		}

		/// <summary>
		/// This is a public method to change wizard pages.
		/// </summary>
		/// <param name="pageName"></param>
		public void GoToPage(string pageName)
		{
            try
            {
                // QuitWizard ends the application. Any other value, including null or empty, is
                // looked up by page Name.
                switch (pageName)
                {
                    case WizardForm.QuitWizard:
                        Terminate();
                        break;
                    default:
                        // Every page is checked, so if two pages shared a name each would be
                        // activated in turn and the last would stay shown. A name that matches
                        // nothing changes nothing.
                        foreach (WizardPage wizPage in m_pages)
                        {
                            //Look for a page with the given name.
                            if (wizPage.Name == pageName)
                            {
                                // ActivatePage runs first. The maximize box is then set for the
                                // requested page, even if that page refused activation.
                                ActivatePage(m_pages.IndexOf(wizPage));
                                //Make the wizard window expandable for eesetting.
                                if (wizPage.Name == "EditSettingsOnLine" || wizPage.Name == "EditSettingsOffLine")
                                    this.MaximizeBox = true;
                                else
                                {
                                    // A maximized window is restored to normal before leaving an
                                    // edit-settings page, because the fixed pages hide the
                                    // maximize box and are sized to 503x385.
                                    this.WindowState = FormWindowState.Normal;
                                    this.MaximizeBox = false;
                                }
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // GoToPage logs its failures itself, so the button handlers that call it never see
                // them.
                string error = "Exception in the GoToPage Method of the Wizard Form due to " + ex.Message;
                ErrorLog.WriteLogLine(error);
            }
		}

		/// <summary>
		/// When the Back button is pressed this method goes to the previous page.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnClickBack(object sender, System.EventArgs e)
		{
            try
            {
                //If the currently active wizard page exists, inform it that the "Back" button was pressed.
                if (m_selectedIndex != -1)
                {
                    // The page decides where Back leads by returning a page name or one of the
                    // constants above, and GoToPage acts on that name.
                    WizardPage wizPageCurrent = (WizardPage)m_pages[m_selectedIndex];
                    string newPage = wizPageCurrent.OnWizardBack();
                    GoToPage(newPage);
                }
            }
            catch (Exception ex)
            {
                string error = "Exception in the OnClickBack Method of the Wizard Form due to " + ex.Message;
                ErrorLog.WriteLogLine(error);
            }
		}

        /// <summary>
        /// This is called when the Cancel button is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void OnClickCancel(object sender, System.EventArgs e)
		{
            try
            {
                //If the currently active wizard page exists, inform it that the "Cancel" button was pressed.
                if (m_selectedIndex != -1)
                {
                    // Whether Cancel quits or moves to another page is decided by OnWizardCancel.
                    // Returning QuitWizard sends control into Terminate.
                    WizardPage wizPageCurrent = (WizardPage)m_pages[m_selectedIndex];
                    string newPage = wizPageCurrent.OnWizardCancel();
                    GoToPage(newPage);
                }
            }
            catch (Exception ex)
            {
                string error = "Exception in the OnClickCancel Method of the Wizard Form due to " + ex.Message;
                ErrorLog.WriteLogLine(error);
            }
		}

        /// <summary>
        /// This is called when the Finish button is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void OnClickFinish(object sender, System.EventArgs e)
		{
            try
            {
                //If the currently active wizard page exists, inform it that the "Finish" button was pressed.
                if (m_selectedIndex != -1)
                {
                    // OnWizardFinish returns the follow-up page name. Returning QuitWizard ends
                    // the application through GoToPage.
                    WizardPage wizPageCurrent = (WizardPage)m_pages[m_selectedIndex];
                    string newPage = wizPageCurrent.OnWizardFinish();
                    GoToPage(newPage);
                }
            }
            catch (Exception ex)
            {
                string error = "Exception in the OnClickFinish Method of the Wizard Form due to " + ex.Message;
                ErrorLog.WriteLogLine(error);
            }
		}

        /// <summary>
        /// This is called when the Next button is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnClickNext(object sender, System.EventArgs e)
		{
            try
            {
                //If the currently active wizard page exists, inform it that the "Next" button was pressed.
                if (m_selectedIndex != -1)
                {
                    // OnClickNext is public, so other code can advance the wizard exactly as a
                    // click would. With no pages, when the index is -1, it does nothing.
                    WizardPage wizPageCurrent = (WizardPage)m_pages[m_selectedIndex];
                    string newPage = wizPageCurrent.OnWizardNext();
                    GoToPage(newPage);
                }
            }
            catch (Exception ex)
            {
                string error = "Exception in the OnCLickNext Method of the Wizard Form due to " + ex.Message;
                ErrorLog.WriteLogLine(error);
            }
		}
		
		/// <summary>
		/// Displays help based on the context of the parent form.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void helpButton_Click(object sender, System.EventArgs e)
		{
            try
            {
                // No help is shown until a page has been selected.
                if (m_selectedIndex != -1)
                {
                    WizardPage wizPageActive = (WizardPage)m_pages[m_selectedIndex];
                    // Looks for the help file in a "Help files" folder under the parent of the
                    // executable's folder. The topic is opened only if the file is found there.
                    string helpFilePath = FileAPI.pathOfParentDirOfExeDir + "\\Help files";
                    //Check if the helpfile is present in the specified path
                    if (FileAPI.FileExist(helpFilePath, "ezc_help.chm"))
                    {
                        // Each page Name maps to one topic inside the compiled help file. Both
                        // edit-settings pages share a topic, and unknown names fall back to the
                        // welcome topic.
                        string helpPageName = "";
                        //Find the appropriate html page to show for a particular wizard form.
                        switch (wizPageActive.Name)
                        {
                            case "Welcome":
                                helpPageName = "Welcome_Window.htm";
                                break;
                            case "SelectPort":
                                helpPageName = "Select_a_Communications_Port_Window.htm";
                                break;
                            case "FoundDevices":
                                helpPageName = "Scan_Netwok_Window.htm";
                                break;
                            case "EditSettingsOnLine":
                                helpPageName = "Edit_Device_Settings_Window.htm";
                                break;
                            case "FinishOnLine":
                                helpPageName = "Finish_Configuring_a_Device_On_Line_Window.htm";
                                break;
                            case "LoadingFile":
                                helpPageName = "Loading_File_Window.htm";
                                break;
                            case "FinishDownload":
                                helpPageName = "Finish_Downloading_Window.htm";
                                break;
                            case "EditSettingsOffLine":
                                helpPageName = "Edit_Device_Settings_Window.htm";
                                break;
                            case "SelectDeviceType":
                                helpPageName = "Select_File_Type_Window.htm";
                                break;
                            case "FinishOffLine":
                                helpPageName = "Finish_Configuring_a_Device_Off_Line_Window.htm";
                                break;
                            default:
                                helpPageName = "Welcome_Window.htm";
                                break;
                        }
                        // Help.ShowHelp opens FileAPI.applicationHelpFile at the chosen topic,
                        // with this form as parent.
                        Help.ShowHelp(this, FileAPI.applicationHelpFile, helpPageName);
                    }
                    else
                    {
                        // A missing file only produces an error box; nothing is written to
                        // ErrorLog.
                        MessageBox.Show("Error Notification: \r\n\r\nApplication help could not be loaded: " + 
                                        FileAPI.applicationHelpFile + " couldnot be found", "EZ-ZONE® CONFIGURATOR", 
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                string error = "Exception in the helpButton_Click Event of the Wizard Form due to " + ex.Message;
                ErrorLog.WriteLogLine(error);
            }
		}

        /// <summary>
        /// This is the call when the wizard form is closed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WizardForm_Closed(object sender, EventArgs e)
        {
            //Instruct the debug thread to finish draining its queue and then kill the thread
            DebugLog.close = true;
            //stops all threads and exits the application
            Terminate();
        }

        /// <summary>
        /// This is called when a key is released
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WizardForm_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                switch (e.KeyCode)
                {
                    //Enter key should not trigger anything.
                    case Keys.Enter:
                        // Marking Enter as handled at key release keeps it from reaching further
                        // KeyUp processing.
                        e.Handled = true;
                        break;

                    //F1 key should bring up help.
                    case Keys.F1:
                        // Calls the help handler directly, so F1 opens help even while helpButton
                        // is disabled. A page must still be selected.
                        helpButton_Click(this, new EventArgs());
                        break;

                    // F12 only shows an informational message box and changes no state.
                    case Keys.F12:
                        MessageBox.Show("What's the worst that could happen?", "Famous Last Words...", MessageBoxButtons.OK, MessageBoxIcon.Question);
                        break;
                }
            }
            catch (Exception ex)
            {
                string error = "Exception in the WizardForm_KeyDown Event of the Wizard Form due to " + ex.Message;
                ErrorLog.WriteLogLine(error);
            }
        }

        /// <summary>
        /// Changes the location of the user dialogs, when this form is moved.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WizardForm_Move(object sender, EventArgs e)
        {
            // Only moves not caused by ActivatePage's own positioning of an edit-settings window
            // are handled. On fixed pages the flag is not raised, so the Location assignment in
            // ActivatePage also passes through here.
            try
            {
                //Update the cooridinates to be used for other user dialogs only if they are moved by the
                //user.
                if (!inActivatePage)
                {
                    // Centre position for the current window size. A fixed dialog sitting exactly
                    // there is not recorded as a user choice.
                    int locX = Screen.GetBounds(this).Width / 2 - this.Width / 2;
                    int locY = Screen.GetBounds(this).Height / 2 - this.Height / 2;
                    
                    WizardPage pageToShow = null;

                    // Nothing is saved until some page has been passed to ActivatePage.
                    if (newPageIndex != -1)
                    {
                        pageToShow = (WizardPage)m_pages[newPageIndex];
                        // Edit-settings window positions are written straight into
                        // Welcome.userSettings on every move.
                        if (pageToShow.Name == "EditSettingsOnLine" || pageToShow.Name == "EditSettingsOffLine")
                        {
                            Welcome.userSettings.editSettingsWindowKeys.locX = this.Location.X;
                            Welcome.userSettings.editSettingsWindowKeys.locY = this.Location.Y;
                        }
                        else//Don't set any thing, if the form is located in the center.
                        {
                            // dialogLocation is updated only when both X and Y differ from the
                            // centre. Example: on a 1920x1080 screen a 503x385 window centres at
                            // (709, 348). A move to (709, 100) is not kept; a move to (700, 100)
                            // is.
                            if (this.Location.X != locX)
                            {
                                if (this.Location.Y != locY)
                                    dialogLocation = Location;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string error = "Exception in the WizardForm_Move Event of the Wizard Form due to " + ex.Message;
                ErrorLog.WriteLogLine(error);
            }
        }

        /// <summary>
        /// Updates the page positions and sizes after this form is resized.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WizardForm_Resize(object sender, EventArgs e)
        {
            //Don't update anything till the call to resize all the pages is over.
            if (!inActivatePage)
            {
                // Only edit-settings pages are rescaled here. The fixed pages have a non-sizable
                // border and keep the size ActivatePage gave them.
                WizardPage pageToShow = null;
                try
                {
                    if (newPageIndex != -1)
                    {
                        // newPageIndex is used rather than m_selectedIndex, so a resize during
                        // ActivatePage already follows the target page.
                        pageToShow = (WizardPage)m_pages[newPageIndex];
                        
                        //Resize and adjust elements of the EditSttings dialog.
                        if (pageToShow.Name == "EditSettingsOnLine" || pageToShow.Name == "EditSettingsOffLine")
                        {
                            // Raised for the duration of the rescale and save below.
                            inResizePage = true;
                            
                            // Width before the page is resized to the new window width.
                            float oldWidth = pageToShow.Size.Width;
                            pageToShow.Size = new Size(this.Width - 8, separator.Location.Y);
                            // ratio is the new width divided by the old width. Example: the page
                            // grows from 592 to 792 pixels, so ratio = 200 / 592 + 1 ≈ 1.338, and
                            // a 200-pixel tree panel becomes Convert.ToInt32(267.6) = 268. A zero
                            // old width makes ratio infinite or NaN, and Convert.ToInt32 then
                            // throws OverflowException into the catch.
                            float ratio = ((float)pageToShow.Size.Width - oldWidth) / oldWidth + 1;

                            if (pageToShow.Name == "EditSettingsOnLine")
                            {
                                ((EditSettingsOnLine)pageToShow).parameterTreePanel.Width = Convert.ToInt32(((EditSettingsOnLine)pageToShow).parameterTreePanel.Width * ratio);
                                ((EditSettingsOnLine)pageToShow).parameterHelpPanel.Width = Convert.ToInt32(((EditSettingsOnLine)pageToShow).parameterHelpPanel.Width * ratio);
                                ((EditSettingsOnLine)pageToShow).parameterHelpRichTextBox.Width = Convert.ToInt32(((EditSettingsOnLine)pageToShow).parameterHelpPanel.Width * ratio) - 5;
                                ((EditSettingsOnLine)pageToShow).parametersCopyRangePanel.Width = Convert.ToInt32(((EditSettingsOnLine)pageToShow).parametersCopyRangePanel.Width * ratio);
                            }
                            else
                            {
                                ((EditSettingsOffLine)pageToShow).parameterTreePanel.Width = Convert.ToInt32(((EditSettingsOffLine)pageToShow).parameterTreePanel.Width * ratio);
                                ((EditSettingsOffLine)pageToShow).parameterHelpPanel.Width = Convert.ToInt32(((EditSettingsOffLine)pageToShow).parameterHelpPanel.Width * ratio);
                                ((EditSettingsOffLine)pageToShow).parameterHelpRichTextBox.Width = Convert.ToInt32(((EditSettingsOffLine)pageToShow).parameterHelpPanel.Width * ratio) - 5;
                                ((EditSettingsOffLine)pageToShow).parametersCopyRangePanel.Width = Convert.ToInt32(((EditSettingsOffLine)pageToShow).parametersCopyRangePanel.Width * ratio);
                            }
                            
                            // The window size and the three resulting panel widths are stored
                            // after every resize, so the next ActivatePage restores them.
                            Welcome.userSettings.editSettingsWindowKeys.width = this.Width;
                            Welcome.userSettings.editSettingsWindowKeys.height = this.Height;
                            if (pageToShow.Name == "EditSettingsOnLine")
                            {
                                Welcome.userSettings.editSettingsWindowKeys.parameterTreeWidth = Convert.ToInt32(((EditSettingsOnLine)pageToShow).parameterTreePanel.Width);
                                Welcome.userSettings.editSettingsWindowKeys.centerPanelWidth = Convert.ToInt32(((EditSettingsOnLine)pageToShow).parametersCopyRangePanel.Width);
                                Welcome.userSettings.editSettingsWindowKeys.helpPanelWidth = Convert.ToInt32(((EditSettingsOnLine)pageToShow).parameterHelpPanel.Width);
                            }
                            else
                            {
                                Welcome.userSettings.editSettingsWindowKeys.parameterTreeWidth = Convert.ToInt32(((EditSettingsOffLine)pageToShow).parameterTreePanel.Width);
                                Welcome.userSettings.editSettingsWindowKeys.centerPanelWidth = Convert.ToInt32(((EditSettingsOffLine)pageToShow).parametersCopyRangePanel.Width);
                                Welcome.userSettings.editSettingsWindowKeys.helpPanelWidth = Convert.ToInt32(((EditSettingsOffLine)pageToShow).parameterHelpPanel.Width);
                            }
                            inResizePage = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    string error = "Exception in the Resize Event of the Wizard Form due to " + ex.Message;
                    ErrorLog.WriteLogLine(error);
                }
            }
        }

        /// <summary>
        /// This method enables all the controls when communication is established.
        /// </summary>
        private void EnableControls()
        {
            // Runs on isCommunicationEstablishedThread, not on the thread that handles the form's
            // events. The failure flag is read under the typeof(WatbusAPI) lock, the same lock
            // Terminate uses to clear it.
            bool status;
            try
            {
                lock (typeof(WatbusAPI))
                {
                    status = WatbusAPI.communicationFail;
                }
                // Polls every 100 ms until WatbusAPI.communicationFail becomes false. Terminate
                // clears the flag, which also ends this loop.
                while (status)
                {
                    lock (typeof(WatbusAPI))
                    {
                        status = WatbusAPI.communicationFail;
                    }
                    //Sleep long enough for the communication fail event to take place.
                    Thread.Sleep(100);
                }
                //If communication is esablished do the following.
                if (!status)
                {
                    // The buttons belong to the form's thread, so they are restored there through
                    // Invoke.
                    this.Invoke((MethodInvoker)delegate
                    {
                        // Buttons are restored only on the two pages whose states the failure handler
                        // captured. On FinishOnLine or any other page nothing is restored here.
                        if (currentPage.Name == "EditSettingsOnLine")
                        {
                            // Mirrors the capture condition in WatbusAPI_commFailureEvent: while the
                            // scan progress bar is visible no states were saved there.
                            if (!((EditSettingsOnLine)currentPage).scanDevicesProgressBar.Visible)
                            {
                                //Wont allow you to disable these buttons if you are scanning, else allow you to disable them
                                this.backButton.Enabled = statusOfBackButton;
                                this.nextButton.Enabled = statusOfNextButton;
                                this.helpButton.Enabled = statusOfHelpButton;
                                this.cancelButton.Enabled = statusOfCancelButton;
                                this.finishButton.Enabled = statusOfFinishButton;
                                ((EditSettingsOnLine)currentPage).ChangeStatusOfControls(true, ref statusOfCopyButton);
                            }
                        }
                        else if (currentPage.Name == "FoundDevices")
                        {
                            this.backButton.Enabled = statusOfBackButton;
                            this.nextButton.Enabled = statusOfNextButton;
                            this.helpButton.Enabled = statusOfHelpButton;
                            this.cancelButton.Enabled = statusOfCancelButton;
                            this.finishButton.Enabled = statusOfFinishButton;
                        }
                    });
                    // Clearing the reference lets the next failure capture fresh button states and
                    // start a new watcher.
                    isCommunicationEstablishedThread = null;
                }
            }
            catch (Exception ex)
            {
                string error = "Exception in the EnableControls Method of the WizardForm.cs due to " + ex.Message;
                ErrorLog.WriteLogLine(error);
            }
        }

        #region ControlAdded event handler

        /// <summary>
        /// Add the control to arraylist as a page.
        /// </summary>
        /// <param name="e"></param>
		protected override void OnControlAdded(ControlEventArgs e)
		{
            try
            {
                // The base call runs first so ControlAdded subscribers still fire. Non-page
                // controls such as the buttons pass through untouched.
                base.OnControlAdded(e);

                //Only pages are allowed to be added.
                WizardPage wizPageToBeAdded = e.Control as WizardPage;
                // separator must already exist when a page arrives, so pages have to be added
                // after InitializeComponent. Otherwise the sizing throws, the error is logged, and
                // the page never reaches m_pages.
                if (wizPageToBeAdded != null)
                {
                    //Hide the page and place it to cover the form.
                    wizPageToBeAdded.Visible = false;
                    
                    //Adjust the size of all the pages to suit the container.
                    wizPageToBeAdded.Location = new Point(0, 0);
                    // Pages cover the full form width and stop at the separator's top edge, 313
                    // pixels tall in the designer layout. ActivatePage resizes them again when
                    // they are shown.
                    wizPageToBeAdded.Size = new System.Drawing.Size(this.Width, separator.Location.Y);

                    //Set the newly added page as a default.This is set as the default 
                    //page so that the wizard form can be opened with no apparent flicker.
                    m_pages.Add(wizPageToBeAdded);
                    // The first page added becomes selected at once, so the button handlers have a
                    // page before OnLoad calls ActivatePage(0).
                    if (m_selectedIndex == -1)
                        m_selectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                string error = "Exception in the OnControlAdded Method of the Wizard Form due to " + ex.Message;
                ErrorLog.WriteLogLine(error);
            }
		}

		#endregion

		#region Load event handler

        /// <summary>
        /// On Loading the arraylist access the pages from the list instead of calling controls.
        /// </summary>
        /// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			// Shows the first page added when the form loads. With no pages the form shows only
			// its buttons.
			base.OnLoad (e);

			//If there are any pages then activate the first one
			if(m_pages.Count > 0)
				ActivatePage(0);
		}

		#endregion

		#region Wizard Navigation Buttons

		/// <summary>
		/// Each flag enables its button and a missing flag disables it. For example,
		/// WizardButton.Back | WizardButton.Next enables Back and Next and disables Finish. Cancel
		/// and Help are left as they are.
		/// </summary>
		public void SetWizardButtons(WizardButton flags)
		{
			backButton.Enabled   = (flags & WizardButton.Back)   == WizardButton.Back;
			nextButton.Enabled   = (flags & WizardButton.Next)   == WizardButton.Next;
			finishButton.Enabled = (flags & WizardButton.Finish) == WizardButton.Finish;
        }

        /// <summary>
        /// Toggles status of all navigation buttons except for the close button
        /// </summary>
        /// <param name="enableDisable"></param>
        public void EnableDisableAllButtons(bool enableDisable)
        {
            // Cancel is always enabled, even when false is passed, so a way out of the wizard
            // stays open.
            cancelButton.Enabled = true;
            backButton.Enabled = enableDisable;
            helpButton.Enabled = enableDisable;
            nextButton.Enabled = enableDisable;
            finishButton.Enabled = enableDisable;
        }

        /// <summary>
        /// Toggles status of close and help buttons
        /// </summary>
        /// <param name="enableDisable"></param>
        public void EnableDisableCancelHelpButtons(bool enableDisable)
        {
            // Unlike EnableDisableAllButtons, this method can disable Cancel. The navigation
            // buttons are left alone.
            cancelButton.Enabled = enableDisable;
            helpButton.Enabled = enableDisable;
        }


        /// <summary>
        /// Terminates all threads in the application and exits the application
        /// </summary>
		public void Terminate()
		{
            // All shutdown steps share one try block. A failure at any step is logged, and the
            // later steps, including Application.Exit, are skipped.
            try
            {
                //Define local variables
                int noOfThreadsDisposed;
                string currProcessName;
                Process[] processes;
                ProcessThreadCollection currProcessThreads;
                
                //Set the registry settings with the current setting of the application, if the registry isn't 
                //broken
                RegistryFunctions.SetRegistrySettings();

                //Stop listening to incoming requests. Also, free up memory in the associated unmanaged dlls
                WatbusAPI.TerminateThreads();

                //Unload the dll; this would just work if SelectPort window has been visited 
                //at least once since the START of the application
                lock (typeof(SelectPort))
                {
                    // Uninit is attempted only if the library is marked loaded, and the mark is
                    // cleared only when WatbusApp_UnInit returns 0. The lock makes this
                    // check-and-clear atomic with other code locking typeof(SelectPort).
                    if (SelectPort.LibraryLoaded)
                    {
                        if (WatbusAPI.WatbusApp_UnInit() == 0)
                        {
                            SelectPort.LibraryLoaded = false;
                        }
                    }
                }
                
                //Wait for the dll unloading to take effect, before killing the thread that was listening to the port
                Thread.Sleep(500);
                //Terminate threads associated with all wizard pages except FoundDevices, SelectPort and Welcome
                foreach (WizardPage wizPage in m_pages)
                {
                    // FoundDevices is skipped. TerminateThreads is called only on
                    // EditSettingsOnLine, FinishOnLine and LoadingFile.
                    if (wizPage.Name != "FoundDevices")
                    {
                        //Terminate threads in EditSettings
                        if (wizPage.Name == "EditSettingsOnLine")
                        {
                            ((EditSettingsOnLine)wizPage).TerminateThreads();
                        }
                        //Terminate threads in the FinishOnLine page
                        else if (wizPage.Name == "FinishOnLine")
                        {
                            ((FinishOnLine)wizPage).TerminateThreads();
                        }
                        //Terminate threads in the LoadingFile page
                        else if (wizPage.Name == "LoadingFile")
                        {
                            ((LoadingFile)wizPage).TerminateThreads();
                        }
                    }
                }
                
                // Free up any memory buffers that could have been left untouched.
                if (WatbusAPI.gcHandleReceived.IsAllocated)
                {
                    // IsAllocated guards each Free, because GCHandle.Free throws
                    // InvalidOperationException on a handle that is not allocated.
                    WatbusAPI.gcHandleReceived.Free();
                }
                if (WatbusAPI.gcHandleRequest.IsAllocated)
                {
                    WatbusAPI.gcHandleRequest.Free();
                }

                //Free up the lock preventing multiple threads from accessing the sleep() variable
                lock (typeof(WatbusAPI))
                {
                    // Clearing the failure flag ends the polling loop in EnableControls if that
                    // thread is still running.
                    WatbusAPI.communicationFail = false;
                }

                //Terminate the thread waiting for communication to get established
                if (isCommunicationEstablishedThread != null)
                {
                    // Abort raises ThreadAbortException in the watcher if it is still running.
                    isCommunicationEstablishedThread.Abort();
                }

                //Terminath threads that weren't killed normally during the whole lifetime of 
                //the application.
                //Catching exceptions around Thread methods, is a very bad idea,
                //but the application is exiting automatically and the menace that 
                //dangles around alwasy threatens us with ugly exceptions, before the user 
                //is allowed to exit.
                try
                {
                    // Counts every ProcessThread object disposed across all processes sharing this
                    // process name, then logs the total. A failure in this block is logged and
                    // shutdown continues.
                    noOfThreadsDisposed = 0;
                    //Get the name of the current process.
                    currProcessName = Process.GetCurrentProcess().ProcessName;
                    //Get all the processes that match the given process name.
                    processes = Process.GetProcessesByName(currProcessName);

                    //Loop through all the given process (only one) and kills all threads associated 
                    //with them. GetProcessesByName method, might return more than one process, if
                    //two or more EZConfiguratorsV1.0.exe are running at the same time
                    foreach (Process currProcess in processes)
                    {
                        currProcessThreads = currProcess.Threads;
                        foreach (ProcessThread currThread in currProcessThreads)
                        {
                            currThread.Dispose();
                            noOfThreadsDisposed++;
                        }
                    }
                    ErrorLog.WriteLogLine("Disposed " + noOfThreadsDisposed + " threads.");
                }
                catch (Exception exception)
                {
                    string error = "Exception in the Terminate Method of the Wizard Form while disposing threads due to " + exception.Message;
                    ErrorLog.WriteLogLine(error);
                }
                // The end marker is followed by a 500 ms pause before ErrorLog.KillThread, which
                // gives the log thread time to write queued lines.
                ErrorLog.WriteLogLine("###############Session Ended###############");
                //Sleep briefly to ensure that error log messages can get written to the log file
                Thread.Sleep(500);

                //Terminate the thread associated with errorlog
                ErrorLog.KillThread();

                //If we are in debug mode, close that thread too.
                if (WatbusAPI.isDebugging)
                    DebugLog.KillThread();

                //Quit the application now
                Application.Exit();
            }
            catch (Exception ex)
            {
                string error = "Exception in the Terminate Method of the Wizard Form due to " + ex.Message;
                ErrorLog.WriteLogLine(error);
            }
		}
        #endregion

        #region Taking care of communication failure

        /// <summary>
        /// Function that pops up the communication failure dialog box.
        /// This is called only by the main thread. Other threads will block till the main thread
        /// has handled the exception thrown.
        /// This function is called off the thread in WatbusAPI.
        /// </summary>
        public void WatbusAPI_commFailureEvent()
        {
            // Owner window for the failure dialog: a visible progress bar on FinishOnLine,
            // otherwise the current page itself.
            IWin32Window progressBar = null;
            try
            {
                CommunicationsFailureDialog comFailDlog = new CommunicationsFailureDialog();

                // Stored in the field, not a local, because EnableControls reads the same page
                // later on its own thread.
                currentPage = null;
                if (this.m_selectedIndex != -1)
                {
                    currentPage = ((WizardPage)WizardForm.m_pages[this.m_selectedIndex]);
                }

                // With no page selected nothing happens at all: no dialog, no snapshot and no
                // watcher. Otherwise a watcher running EnableControls is started after the dialog
                // unless one already runs, and this also happens after the Exit choice.
                if (currentPage != null)
                {
                    //if we get another communication failure, while another window is already up
                    //don't do anything. Simply ignore the event.
                    //Also disable all the buttons in the older dialog box to ensure that the user
                    //doesn't come in between
                    if (currentPage.Name == "EditSettingsOnLine")
                    {
                        // Button states are captured only when no watcher thread exists. A second
                        // failure while the first is pending therefore cannot overwrite the saved
                        // states with the all-disabled ones set here. During a device scan nothing
                        // is captured or disabled.
                        if (isCommunicationEstablishedThread == null && !((EditSettingsOnLine)currentPage).scanDevicesProgressBar.Visible)
                        {
                            ((EditSettingsOnLine)currentPage).ChangeStatusOfControls(false, ref statusOfCopyButton);
                            statusOfBackButton   = this.backButton.Enabled;
                            statusOfNextButton   = this.nextButton.Enabled;
                            statusOfCancelButton = this.cancelButton.Enabled;
                            statusOfFinishButton = this.finishButton.Enabled;
                            statusOfHelpButton   = this.helpButton.Enabled;
                            //this should be the last snippet
                            this.EnableDisableAllButtons(false);
                        }
                    }
                    else if (currentPage.Name == "FoundDevices")
                    {
                        //if we get another communication failure, while another window is already up
                        //don't do anything. Simply ignore the event.
                        //Also disable all the buttons in the older dialog box to ensure that the user
                        //doesn't come in between
                        if (isCommunicationEstablishedThread==null)
                        {
                            // FoundDevices follows the same rule, but has no scan condition and no
                            // page controls to switch.
                            statusOfBackButton   = this.backButton.Enabled;
                            statusOfNextButton   = this.nextButton.Enabled;
                            statusOfCancelButton = this.cancelButton.Enabled;
                            statusOfFinishButton = this.finishButton.Enabled;
                            statusOfHelpButton   = this.helpButton.Enabled;
                            //this should be the last snippet
                            this.EnableDisableAllButtons(false);
                        }
                    }
                    else if (currentPage.Name == "FinishOnLine")
                    {
                        // discoveryProgressBar is checked first. progressBar is looked at only
                        // when discoveryProgressBar is null, and either one is used only while
                        // visible.
                        if (((FinishOnLine)currentPage).discoveryProgressBar != null)
                        {
                            if (((FinishOnLine)currentPage).discoveryProgressBar.Visible)
                            {
                                progressBar = ((FinishOnLine)currentPage).discoveryProgressBar;
                            }
                        }
                        else if (((FinishOnLine)currentPage).progressBar != null)
                        {
                            if (((FinishOnLine)currentPage).progressBar.Visible)
                            {
                                progressBar = ((FinishOnLine)currentPage).progressBar;
                            }
                        }
                    }
                    // Without a visible bar, the page owns the failure dialog.
                    if (progressBar == null)
                    {
                        progressBar = currentPage;
                    }

                    //Pop dialog window
                    comFailDlog.ShowDialog(progressBar);

                    //After the dialog is closed, if exit button has been pressed, kill all pages.
                    //Otherwise restore them.
                    if (CommunicationsFailureDialog.isExit)
                    {
                        // The exit choice ends the whole application through Terminate. Its
                        // Application.Exit runs on this thread, which cannot end the form's
                        // message loop while the form's thread waits for a reply that will not
                        // come, so the process is ended here.
                        this.Terminate();
                        Environment.Exit(0);
                    }
                    else
                    {
                        // On retry the page is looked up again. On FinishOnLine, Back, Cancel,
                        // Help and Finish are all enabled whatever their earlier state, while Next
                        // is left unchanged.
                        currentPage = null;
                        if (this.m_selectedIndex != -1)
                        {
                            currentPage = ((WizardPage)WizardForm.m_pages[this.m_selectedIndex]);
                        }
                        if (currentPage != null)
                        {
                            if (currentPage.Name == "FinishOnLine")
                            {
                                this.backButton.Enabled = true;
                                this.cancelButton.Enabled = true;
                                this.helpButton.Enabled = true;
                                this.finishButton.Enabled = true;
                            }
                        }
                        //restore the retry on failure variable to its default status no stop.
                        lock (typeof(WatbusAPI))
                        {
                            // retryOnCommunicationFailure is set back to true under the
                            // typeof(WatbusAPI) lock, the same lock used for communicationFail.
                            WatbusAPI.retryOnCommunicationFailure = true;
                        }
                    }

                    //set the thread only if it is not initialized
                    if (isCommunicationEstablishedThread == null)
                    {
                        //Start a thread that will check if communication has been restored and then enable all the buttons
                        isCommunicationEstablishedThread = new Thread(new ThreadStart(this.EnableControls));
                        //Name the thread
                        isCommunicationEstablishedThread.Name = "IsCommunicationEstablishedThread";
                        //Start checking for communication to get established
                        isCommunicationEstablishedThread.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                string error = "Exception in the WatbusAPI_commFailureEvent of the Wizard Form due to " + ex.Message;
                ErrorLog.WriteLogLine(error);
            }
        }

        /// <summary>
        /// Delegate that handles exceptions thrown while parsing 
        /// received messages, transmitting responses, reading from or writing to the file stream.
        ///This function is called off a thread in the WatbusAPI.
        /// </summary>
        /// <param name="errorMessage"></param>
        public void WatbusAPI_responseExceptionEvent(string errorMessage)
        {
            // Unlike the failure handler, this one keeps the saved button states in locals and
            // restores them itself once the message boxes close. It starts no thread and leaves
            // the statusOf* fields alone.
            try
            {
                IWin32Window finishOnLineErrMesWin = null;
                bool backButtonEnabled = false;
                bool nextButtonEnabled = false;
                bool cancelButtonEnabled = false;
                bool finishButtonEnabled = false;
                bool helpButtonEnabled = false;
                // This local hides the currentPage field, so the page EnableControls works from is
                // not changed here.
                WizardPage currentPage = null;
                //if there is page associated with this event, show a message box.
                if (this.m_selectedIndex != -1)
                {
                    currentPage = ((WizardPage)WizardForm.m_pages[this.m_selectedIndex]);
                }
                if (currentPage != null)
                {
                    // A local copy-button state keeps this disable-and-restore round trip from
                    // overwriting statusOfCopyButton, which the failure handler saved.
                    bool statusOfCopyButtonTemp = false;
                    if (currentPage.Name == "EditSettingsOnLine")
                    {
                        // During a device scan the controls and buttons are left as they are, but
                        // the message is still shown.
                        if (!((EditSettingsOnLine)currentPage).scanDevicesProgressBar.Visible)
                        {
                            ((EditSettingsOnLine)currentPage).ChangeStatusOfControls(false, ref statusOfCopyButtonTemp);
                            backButtonEnabled = this.backButton.Enabled;
                            nextButtonEnabled = this.nextButton.Enabled;
                            cancelButtonEnabled = this.cancelButton.Enabled;
                            finishButtonEnabled = this.finishButton.Enabled;
                            helpButtonEnabled = this.helpButton.Enabled;
                            this.EnableDisableAllButtons(false);
                        }
                        // MessageBox.Show is modal, so the restore further down runs only after
                        // the user dismisses the box.
                        MessageBox.Show(currentPage, errorMessage, "EZ-ZONE® CONFIGURATOR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else if (currentPage.Name == "FoundDevices")
                    {
                        // FoundDevices has no scan condition: its buttons are always captured and
                        // disabled before the message.
                        backButtonEnabled = this.backButton.Enabled;
                        nextButtonEnabled = this.nextButton.Enabled;
                        cancelButtonEnabled = this.cancelButton.Enabled;
                        finishButtonEnabled = this.finishButton.Enabled;
                        helpButtonEnabled = this.helpButton.Enabled;
                        this.EnableDisableAllButtons(false);
                        MessageBox.Show(currentPage, errorMessage, "EZ-ZONE® CONFIGURATOR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else if (currentPage.Name == "FinishOnLine")
                    {
                        if (((FinishOnLine)currentPage).progressBar != null)
                        {
                            if (((FinishOnLine)currentPage).progressBar.Visible)
                            {
                                finishOnLineErrMesWin = ((FinishOnLine)currentPage).progressBar;
                            }
                        }
                        // discoveryProgressBar is checked after progressBar, so when both are
                        // visible the discovery bar is the chosen window. With neither visible,
                        // the page is chosen.
                        if (((FinishOnLine)currentPage).discoveryProgressBar != null)
                        {
                            if (((FinishOnLine)currentPage).discoveryProgressBar.Visible)
                            {
                                finishOnLineErrMesWin = ((FinishOnLine)currentPage).discoveryProgressBar;
                            }
                        }
                        if (finishOnLineErrMesWin == null)
                        {
                            finishOnLineErrMesWin = currentPage;
                        }
                        MessageBox.Show(finishOnLineErrMesWin, errorMessage, "EZ-ZONE® CONFIGURATOR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    // The restore mirrors the capture above: same pages and same scan condition.
                    // FinishOnLine buttons are never changed by this method.
                    if (currentPage.Name == "EditSettingsOnLine")
                    {
                        if (!((EditSettingsOnLine)currentPage).scanDevicesProgressBar.Visible)
                        {
                            //Wont allow you to disable these buttons if you are scanning, else allow you to disable them
                            this.backButton.Enabled = backButtonEnabled;
                            this.nextButton.Enabled = nextButtonEnabled;
                            this.helpButton.Enabled = helpButtonEnabled;
                            this.cancelButton.Enabled = cancelButtonEnabled;
                            this.finishButton.Enabled = finishButtonEnabled;
                            ((EditSettingsOnLine)currentPage).ChangeStatusOfControls(true, ref statusOfCopyButtonTemp);
                        }
                    }
                    else if (currentPage.Name == "FoundDevices")
                    {
                        this.backButton.Enabled = backButtonEnabled;
                        this.nextButton.Enabled = nextButtonEnabled;
                        this.helpButton.Enabled = helpButtonEnabled;
                        this.cancelButton.Enabled = cancelButtonEnabled;
                        this.finishButton.Enabled = finishButtonEnabled;
                    } 
                }
            }
            catch (Exception ex)
            {
                string error = "Exception in the WatbusAPI_responseExceptionEvent of the Wizard Form due to " + ex.Message;
                ErrorLog.WriteLogLine(error);
            }
        }

        /// <summary>
        /// Delegate that handles exceptions thrown while initializing the port
        /// for MSTP protocol
        /// </summary>
        /// <param name="errorMessage"></param>
        public void WatbusAPI_MSTPInitializationErrorEvent(string errorMessage)
        {
            try
            {
                bool backButtonEnabled = false;
                bool nextButtonEnabled = false;
                bool cancelButtonEnabled = false;
                bool finishButtonEnabled = false;
                bool helpButtonEnabled = false;
                WizardPage currentPage = null;

                //if there is page associated with this event, show a message box.
                if (this.m_selectedIndex != -1)
                {
                    currentPage = ((WizardPage)WizardForm.m_pages[this.m_selectedIndex]);
                }
                // With no page selected nothing is shown. Only FoundDevices has its buttons
                // disabled around the message box and restored afterwards; on any other page the
                // message appears with the buttons unchanged.
                if (currentPage != null)
                {
                    if (currentPage.Name == "FoundDevices")
                    {
                        backButtonEnabled   = this.backButton.Enabled;
                        nextButtonEnabled   = this.nextButton.Enabled;
                        cancelButtonEnabled = this.cancelButton.Enabled;
                        finishButtonEnabled = this.finishButton.Enabled;
                        helpButtonEnabled   = this.helpButton.Enabled;
                        this.EnableDisableAllButtons(false);
                    }
                    // The message box is modal, so the restore below runs only after the user
                    // dismisses it.
                    MessageBox.Show(errorMessage, "EZ-ZONE® CONFIGURATOR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    if (currentPage.Name == "FoundDevices")
                    {
                        this.backButton.Enabled   = backButtonEnabled;
                        this.nextButton.Enabled   = nextButtonEnabled;
                        this.helpButton.Enabled   = helpButtonEnabled;
                        this.cancelButton.Enabled = cancelButtonEnabled;
                        this.finishButton.Enabled = finishButtonEnabled;
                    }               
                }
            }
            catch (Exception ex)
            {
                string error = "Exception in the WatbusAPI_MSTPInitializationErrorEvent of the Wizard Form due to " + ex.Message;
                ErrorLog.WriteLogLine(error);
            }
        }
        #endregion

        /// <summary>
        /// Start the device Updater for the EZ-ZONE® CONFIGURATOR.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClickUpdates(object sender, System.EventArgs e)
        {
            try
            {
                //If the currently active wizard page exists, inform it that updates were requested.
                if (m_selectedIndex != -1)
                {
                    // Same pattern as the other navigation handlers: OnWizardUpdates returns the
                    // name of the page to show, and GoToPage acts on it.
                    WizardPage wizPageCurrent = ((WizardPage)m_pages[m_selectedIndex]);
                    string newPage = wizPageCurrent.OnWizardUpdates();
                    GoToPage(newPage);
                }
            }
            catch (Exception ex)
            {
                string error = "Exception in the OnClickFinish Method of the Wizard Form due to " + ex.Message;
                ErrorLog.WriteLogLine(error);
            }
        }
    }
}
