/*
 * Backs an online settings page: it handles keyboard and focus behaviour for the parameter
 * controls, polls the device on a background timer and writes single member values back to the
 * device. StartTimer creates a System.Threading.Timer whose callback, MethodExecutedOnTimer, runs
 * on a worker thread. The callback either rebuilds the whole panel on the UI thread or refreshes
 * each unfocused TextBox and ComboBox from the device. Each control carries a string array in its
 * Tag that holds class, instance and member IDs, the range limits, the last value read and a
 * Boolean flag. UIWriteSingleMemberValue checks the entered text against the device limits, fills
 * tag[6] and tag[7] for the range label, encodes the text by representation and sends one write
 * frame. StopTimer sets the exit flag that the running callback checks and clears the shared
 * request and response queues.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WizardLibrary;
using static BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary.FrameStructures;
using static BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary.WatbusEnumerations;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR
{
    public partial class EditSettingsOnLine : InteriorWizardPage
    {
        /// <summary>
        /// Returns true only when the focused control is an enabled "Txt" or "Cmb" parameter whose
        /// index is 1. Names follow "prefix#Kind|Index", so "deviceName#Txt|1" splits on '#' into
        /// ["deviceName", "Txt|1"] and then on '|' into ["Txt", "1"]. A panel control whose name
        /// has no '#' makes strSplitNameArray[1] throw. The catch logs that and returns false,
        /// which stops the scan at that control.
        /// </summary>
        private bool IsFirstPannelParameter()
        {
            try
            {
                char[] hash = { '#' };
                char[] pipe = { '|' };
                string[] strSplitNameArray = null;
                string[] strSplitIDArray = null;

                if (parametersPanel.Controls != null && parametersPanel.Controls.Count > 0)
                {
                    foreach (Control parameterControl in parametersPanel.Controls)
                    {
                        strSplitNameArray = parameterControl.Name.Split(hash);
                        strSplitIDArray = strSplitNameArray[1].Split(pipe);

                        // Other kinds of panel controls are skipped, so only editable parameter
                        // fields can count as the first one.
                        if (strSplitIDArray[0] == "Txt" || strSplitIDArray[0] == "Cmb")
                        {
                            if (parameterControl.Enabled == true && strSplitIDArray[1] == "1" && this.ActiveControl == parameterControl)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                string strErrorMessage = "Exception in IsFirstPannelParameter Method of EditSettingsOffLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(strErrorMessage);
            }

            return false;
        }

        #region ALL KEY PRESS EVENTS

        private const int WM_KEYDOWN = 0x0100;
        private const int WM_SYSKEYDOWN = 0x0104;

        /// <summary>
        /// Catches Shift+Tab before normal focus handling so that leaving the first parameter
        /// backwards moves focus to the wizard's back button instead of wrapping inside the panel.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (msg.Msg == WM_KEYDOWN || msg.Msg == WM_SYSKEYDOWN)
            {
                if (keyData == (Keys.Shift | Keys.Tab))
                {
                    bool status = IsFirstPannelParameter();

                    // Returning true consumes the key, so the base class does not also move focus;
                    // every other key combination falls through to the default handling.
                    if (status == true)
                    {
                        Wizard.backButton.Focus();
                        return true;
                    }
                }
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Enter and Escape are given editing meanings here, and all other keys pass through
        /// unchanged.
        /// </summary>
        private void textBox_KeyDown(System.Object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                switch (e.KeyCode)
                {

                    case Keys.Return:
                        // Enter is turned into a Tab keystroke, so it commits the field the same
                        // way Tab does (focus leaves and validation runs) and moves on to the next
                        // control.
                        SendKeys.Send("{Tab}");
                        break;
                    // Escape marks the key handled and discards the user's edit by restoring the
                    // text from Tag[8], the last value the polling timer read from the device.
                    case Keys.Escape:
                        e.Handled = true;

                        string[] strTagArray = (String[])((TextBox)sender).Tag;

                        if (strTagArray != null)
                        {
                            // Tag[8] is only written by the timer when it is already non-null, so
                            // a field whose Tag has no stored value keeps its current text on
                            // Escape.
                            if (strTagArray[8] != null)
                            {
                                ((TextBox)sender).Text = strTagArray[8].ToString();
                            }
                        }

                        break;
                }
            }
            catch (System.Exception ex)
            {
                string strErrorMessage = "Exception in textbox_KeyDown Event Handler Method of EditSettingsOnLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(strErrorMessage);
            }
        }

        #endregion

        #region GOT FOCUS EVENTS

        /// <summary>
        /// Fills the shared range label for the focused text box: writable fields show "min to max"
        /// from Tag[7] and Tag[6], read-only fields show "Not Applicable". If Tag is null or too
        /// short, the resulting exception is logged and the label keeps its previous text.
        /// </summary>
        private void textBox_GotFocus(System.Object sender, EventArgs e)
        {
            try
            {
                String strAccessryType = "";

                if (((TextBox)sender).ReadOnly)
                {
                    strAccessryType = "R";
                }
                else
                {
                    strAccessryType = "RW";
                }

                // The device name field is editable but has no numeric range, so it always shows
                // "Not Applicable" and its Tag is never read.
                if (((TextBox)sender).Name != "deviceName#Txt|1")
                {

                    String[] strTag = (String[])((TextBox)sender).Tag;
                    String strText = ((TextBox)sender).Text;

                    if (strAccessryType == "RW")
                    {
                        // Tag[7] is the minimum and Tag[6] the maximum. UIWriteSingleMemberValue
                        // rewrites both for float-limited members, so the label reflects the last
                        // computed range.
                        rangeLabel.Text = strTag[7].ToString() + " to " + strTag[6].ToString();
                    }
                    else
                    {
                        rangeLabel.Text = "Not Applicable";
                    }
                }
                else if (((TextBox)sender).Name == "deviceName#Txt|1")
                {
                    rangeLabel.Text = "Not Applicable";
                }
            }
            catch (System.Exception ex)
            {
                string strErrorMessage = "Exception in textBox_GotFocus Event Handler Method of EditSettingsOnLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(strErrorMessage);
            }
        }

        /// <summary>
        /// Combo boxes choose from a fixed list of items, so no numeric range is shown for them.
        /// </summary>
        private void comboBox_GotFocus(System.Object sender, EventArgs e)
        {
            rangeLabel.Text = "Not Applicable";
        }

        #endregion

        #region TIMER METHODS

        /// <summary>
        /// Creates the polling timer only when no timer state exists, so repeated calls do not
        /// stack extra timers until StopTimer has cleared autoEvent and timerDelegate.
        /// </summary>
        private void StartTimer()
        {
            string strErrorMessage;
            try
            {
                if (autoEvent == null && timerDelegate == null)
                {
                    autoEvent = new AutoResetEvent(false);
                    timerDelegate = new TimerCallback(MethodExecutedOnTimer);
                    // Both due time and period are 5000 ms: the first poll happens five seconds
                    // after start and then every five seconds. autoEvent is passed as the state
                    // argument, which MethodExecutedOnTimer does not read.
                    stateTimer = new System.Threading.Timer(timerDelegate, autoEvent, 5000, 5000);

                    // isTimerExit is cleared under the same lock that StopTimer uses to set it, so
                    // a start and a stop cannot interleave on the flag.
                    lock (this)
                    {
                        isTimerExit = false;
                    }
                }
            }
            catch (System.Exception ex)
            {
                strErrorMessage = "Exception in StartTimer Method of EditSettingsOnLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(strErrorMessage);
            }
        }

        /// <summary>
        /// Stops polling in a fixed order. The exit flag is set first, so a tick already running
        /// leaves its control loop at the next check. Then the pending device traffic is dropped,
        /// and only after that is the timer disposed.
        /// </summary>
        private void StopTimer()
        {
            string strErrorMessage;
            try
            {
                lock (this)
                {
                    isTimerExit = true;
                }

                // Each shared queue is cleared under its own SyncRoot, the same lock object used
                // for that queue elsewhere, so no other thread is enqueuing or dequeuing during
                // the clear.
                lock (WatbusAPI.watbusRequestQueue.SyncRoot)
                {
                    WatbusAPI.watbusRequestQueue.Clear();
                }

                lock (WatbusAPI.watbusResponseQueue.SyncRoot)
                {
                    WatbusAPI.watbusResponseQueue.Clear();
                }

                lock (WatbusAPI.uiRequestQueue.SyncRoot)
                {
                    WatbusAPI.uiRequestQueue.Clear();
                    // A refresh request cleared here is never answered, so the refresh waiting
                    // for it is released, as TerminateThreads does.
                    lock (typeof(WatbusAPI))
                    {
                        WatbusAPI.isDiscoveryOnUpdateTimerDone = true;
                    }
                }

                // Clearing autoEvent and timerDelegate is what lets a later StartTimer pass its
                // null check and create a fresh timer. stateTimer itself is only disposed and is
                // replaced on the next start.
                if (stateTimer != null && autoEvent != null && timerDelegate != null)
                {
                    autoEvent = null;
                    timerDelegate = null;
                    stateTimer.Dispose();
                }
            }
            catch (System.Exception ex)
            {
                strErrorMessage = "Exception in StopTimer Method of EditSettingsOnLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(strErrorMessage);
            }
        }

        /// <summary>
        /// Timer callback, run on a thread-pool thread. isPreviousTimerRunning makes a tick that
        /// fires while an earlier one is still working do nothing, so device reads never overlap.
        /// </summary>
        private void MethodExecutedOnTimer(Object stateInfo)
        {
            try
            {
                if (isPreviousTimerRunning == false)
                {
                    isPreviousTimerRunning = true;
                    ReadDeviceOnUpdateTimer();
                    // Reads the device first and then asks whether its attributes changed. A
                    // change means the set of parameters may differ, so the panel is rebuilt
                    // instead of refreshed value by value.
                    bool isDeviceAttributesChanged = GetAttributeChangeStatus();

                    if (isDeviceAttributesChanged == true)
                    {
                        if (isTimerExit == false)
                        {
                            // The rebuild touches controls, so it is marshalled to the UI thread
                            // with Invoke, which blocks this tick until the rebuild finishes. It
                            // is skipped if StopTimer has already been called.
                            if (this.InvokeRequired)
                            {
                                UpdateParametersPanelDelegate UpdateParametersPanelRef = new UpdateParametersPanelDelegate(UpdateParametersPanel);
                                this.Invoke(UpdateParametersPanelRef);
                            }
                            else
                            {
                                UpdateParametersPanel();
                            }
                        }
                    }
                    else
                    {
                        // No structural change was reported, so each parameter control is
                        // refreshed in place with a fresh read of its member value.
                        if (parametersPanel.Controls.Count > 0)
                        {
                            foreach (Control control in parametersPanel.Controls)
                            {
                                // Checked on every control so that StopTimer can end a refresh
                                // pass partway through instead of waiting for all controls to be
                                // read.
                                if (isTimerExit == true)
                                {
                                    break;
                                }

                                lock (control)
                                {
                                    // Exact type comparison: only plain TextBox and ComboBox
                                    // instances are refreshed, and labels and classes derived from
                                    // them are skipped.
                                    if (control.GetType() == typeof(TextBox) || control.GetType() == typeof(ComboBox))
                                    {
                                        string strActiveControlName = "";
                                        if (this.ActiveControl != null)
                                        {
                                            strActiveControlName = this.ActiveControl.Name;
                                        }
                                        else
                                        {
                                            strActiveControlName = "";
                                        }

                                        // The focused control is never overwritten, so a value the
                                        // user is typing is not replaced by the device value in
                                        // the middle of an edit.
                                        if (control.Name != strActiveControlName)
                                        {
                                            String[] Tag = (String[])control.Tag;

                                            if (Tag != null)
                                            {
                                                if (Tag[1] != null && Tag[2] != null && Tag[3] != null && Tag[4] != null)
                                                {
                                                    // Tag[2], Tag[3] and Tag[4] hold the class, instance
                                                    // and member IDs used to address the member on the
                                                    // device. Text that is not a number throws here, and
                                                    // the catch then ends the whole tick.
                                                    int iClassID = Convert.ToInt32(Tag[2]);
                                                    int iMemberID = Convert.ToInt32(Tag[4]);
                                                    int iInstanceID = Convert.ToInt32(Tag[3]);
                                                    bool flag = true;

                                                    if (flag == true)
                                                    {
                                                        DeviceClassMemberValAndAttribute deviceClassMemberValAndAttribute = new DeviceClassMemberValAndAttribute();
                                                        flag = WatbusAPI.GetMemberAttributeAndValue(iClassID, iInstanceID, iMemberID, ref deviceClassMemberValAndAttribute);

                                                        if (flag == true)
                                                        {
                                                            // Checked again after the device read, because the
                                                            // read can take long enough for StopTimer to have
                                                            // run in the meantime.
                                                            if (isTimerExit == true)
                                                            {
                                                                break;
                                                            }

                                                            // Converts the raw device value into the text form
                                                            // shown on screen, and memberValue[0] is what goes
                                                            // into the control.
                                                            GUIMemberValue guiMemberValue = GetPresentationValue(deviceClassMemberValAndAttribute);

                                                            if (control.GetType() == typeof(TextBox))
                                                            {
                                                                if (Convert.ToBoolean(Tag[9]) == false)
                                                                {
                                                                    ((TextBox)control).Validated -= new EventHandler(textBox_Validated);
                                                                }

                                                                ((TextBox)control).Text = Convert.ToString(guiMemberValue.memberValue[0]);

                                                                // When the device name changes on the device, the
                                                                // shared selected-device name and the root tree node
                                                                // caption are updated to match. The lock on the
                                                                // WatbusAPI type guards selectedDevice.
                                                                if (((TextBox)control).Name == "deviceName#Txt|1")
                                                                {
                                                                    lock (typeof(WatbusAPI))
                                                                    {
                                                                        if (WatbusAPI.selectedDevice.Trim() != ((TextBox)control).Text.Trim())
                                                                        {
                                                                            WatbusAPI.selectedDevice = ((TextBox)control).Text.Trim();
                                                                            if (parameterMenuTreeView.Nodes != null && parameterMenuTreeView.Nodes.Count > 0)
                                                                            {
                                                                                parameterMenuTreeView.Nodes[0].Text = WatbusAPI.selectedDevice;
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                                // Stores the value just shown as the baseline that
                                                                // Escape restores in textBox_KeyDown.
                                                                if (Tag[8] != null)
                                                                {
                                                                    Tag[8] = ((TextBox)control).Text;
                                                                }

                                                                if (Convert.ToBoolean(Tag[9]) == false)
                                                                {
                                                                    ((TextBox)control).Validated += new EventHandler(textBox_Validated);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                if (Convert.ToBoolean(Tag[7]) == false)
                                                                {
                                                                    ((ComboBox)control).SelectedIndexChanged -= new EventHandler(comboBox_SelectedIndexChanged);
                                                                }

                                                                SelectItemByText((ComboBox)control, Convert.ToString(guiMemberValue.memberValue[0]));
                                                                // For combo boxes Tag[6] holds the last selected
                                                                // item text. It is only updated when the device
                                                                // value matched an item, so SelectedItem is
                                                                // non-null.
                                                                if (Tag[6] != null)
                                                                {
                                                                    if (((ComboBox)control).SelectedItem != null)
                                                                    {
                                                                        Tag[6] = ((enumItems)((ComboBox)control).SelectedItem).Text;
                                                                    }
                                                                }

                                                                if (Convert.ToBoolean(Tag[7]) == false)
                                                                {
                                                                    ((ComboBox)control).SelectedIndexChanged += new EventHandler(comboBox_SelectedIndexChanged);
                                                                }
                                                            }// Else End

                                                        }// IF End - DeviceClassMemberValAndAttribute End
                                                    }// IF End - IN DB Flag Check
                                                }
                                            }// IF End - Tag NOT NULL CHECK
                                        }// IF End - COntrol Name Condition
                                    }
                                }
                            }
                        }
                    }
                    // Releases the re-entry guard so the next tick can run. It is reached after a
                    // rebuild, after a refresh pass and after an early break on exit.
                    isPreviousTimerRunning = false;
                }// IF End - IF isPreviousTimerRunning == FALSE
            }
            catch (System.Exception ex)
            {
                string strErrorMessage = "Exception in MethodExecutedOnTimer Method of EditSettingsOnLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(strErrorMessage);
                // Also released after an exception; otherwise every later tick would see the flag
                // still set and polling would stop for good.
                isPreviousTimerRunning = false;
            }
        }

        /// <summary>
        /// Rebuilds the panel from scratch. The old controls are cleared before the instance
        /// parameters are added again so no duplicates remain. Controls are aligned before the
        /// first one is selected so focus lands on a laid-out field.
        /// </summary>
        private void UpdateParametersPanel()
        {
            ClearParameters(true);
            AddInstanceParameters();
            AlignControls();
            SelectFirstParameter();
        }

        #endregion

        #region WATBUS IMPLEMENTATION

        /// <summary>
        /// Writes one member value and returns WriteSuccess, WriteFailed or MinMaxError. It first
        /// reads the member's limits and, when they are floats, writes display-unit versions of
        /// them into tag[6] (max) and tag[7] (min) and sets updateLabel so the caller can refresh
        /// the range label. It then rejects out-of-range text without writing, encodes memberValue
        /// according to memberRepresentation and sends one write frame. Exceptions, such as text
        /// that cannot be converted, are logged and reported as WriteFailed.
        /// </summary>
        public static WatbusEnumerations.WriteResultType UIWriteSingleMemberValue(Int32 classID, Int32 instanceID, Int32 memberID, Byte presentation, Int32 memberRepresentation, String memberValue, ref String[] tag, out bool updateLabel)
        {
            bool isTemperature = false;
            updateLabel = false;
            bool isInDB = true;

            try
            {
                if (WatbusAPI.isDebugging == true)
                {
                    DebugLog.WriteLogLine(" ~~> UIWriteSingleMemberValue Method");
                }

                DeviceClassMemberValAndAttribute deviceClassMemberValAndAttribute = new DeviceClassMemberValAndAttribute();

                WatbusAPI.GetMemberAttributeAndValue(classID, instanceID, memberID, ref deviceClassMemberValAndAttribute);
                // The limits come back as byte lists. They are turned into arrays and passed
                // through ConvertBEndianToLEndian before ArrayToFloat reads them with their own
                // representation codes.
                byte[] maxValue = Utilities.ConvertBEndianToLEndian(Utilities.ConvertListToByteArray(deviceClassMemberValAndAttribute.maxValue));
                byte[] minValue = Utilities.ConvertBEndianToLEndian(Utilities.ConvertListToByteArray(deviceClassMemberValAndAttribute.minValue));

                float floatMaxValue = ArrayToFloat(maxValue, (DataRepresentation)deviceClassMemberValAndAttribute.maxValueRepresentation);
                float floatMinValue = ArrayToFloat(minValue, (DataRepresentation)deviceClassMemberValAndAttribute.minValuePreresentation);

                // Only float-represented limits are converted for display, and tag[6] and tag[7]
                // are left untouched for other representations.
                if (deviceClassMemberValAndAttribute.maxValueRepresentation == (Byte)DataRepresentation.RepresentationFloat)
                {
                    float celsiusMin = 0;
                    float celsiusMax = 0;

                    float floatCelsiusMinValue = Convert.ToSingle(floatMinValue);
                    float floatCelsiusMaxValue = Convert.ToSingle(floatMaxValue);

                    // For Celsius-flagged presentations both limits go through
                    // GetTemperatureInCelsius; otherwise the raw limits are shown unchanged.
                    if (Utilities.IsCelsius(deviceClassMemberValAndAttribute.presentation) == true)
                    {
                        celsiusMin = GetTemperatureInCelsius(deviceClassMemberValAndAttribute.presentation, floatCelsiusMinValue);
                        celsiusMax = GetTemperatureInCelsius(deviceClassMemberValAndAttribute.presentation, floatCelsiusMaxValue);
                    }
                    else
                    {
                        celsiusMin = floatMinValue;
                        celsiusMax = floatMaxValue;
                    }

                    String strFormat = Utilities.GetPresentationFormat(presentation);

                    // Presentations formatted as "Whole" round the maximum and minimum with their
                    // own MaxValue and MinValue rounding types. Any other format string is passed
                    // directly to float.ToString, so a format such as "0.0" would show a limit of
                    // 12.345 as "12.3".
                    if (strFormat == "Whole")
                    {
                        WatbusEnumerations.MemberValueType roundMaxMemberValueType = 0;
                        WatbusEnumerations.MemberValueType roundMinMemberValueType = 0;

                        roundMaxMemberValueType = WatbusEnumerations.MemberValueType.MaxValue;
                        roundMinMemberValueType = WatbusEnumerations.MemberValueType.MinValue;

                        tag[6] = Utilities.RoundMemberValue(celsiusMax, roundMaxMemberValueType).ToString();
                        tag[7] = Utilities.RoundMemberValue(celsiusMin, roundMinMemberValueType).ToString();
                    }
                    else
                    {
                        tag[6] = celsiusMax.ToString(strFormat);
                        tag[7] = celsiusMin.ToString(strFormat);
                    }
                    // Set only in the float branch, so the caller updates its label only when
                    // tag[6] and tag[7] were just rewritten.
                    updateLabel = true;
                }

                // The range check uses the raw float limits, not the display values stored in the
                // tag, together with the member's presentation and value representation.
                if (Utilities.CompareMaxMinValue(deviceClassMemberValAndAttribute.presentation, deviceClassMemberValAndAttribute.valueRepresentation, memberValue, LimitToText(maxValue, (DataRepresentation)deviceClassMemberValAndAttribute.maxValueRepresentation), LimitToText(minValue, (DataRepresentation)deviceClassMemberValAndAttribute.minValuePreresentation)) == false)
                {
                    if (WatbusAPI.isDebugging == true)
                    {
                        DebugLog.WriteLogLine(" ~~> IsNumeric = true : MinMaxError");
                        DebugLog.WriteLogLine(" ~~>    rawValue = " + memberValue);
                        DebugLog.WriteLogLine(" ~~>    rawValue = " + floatMinValue.ToString());
                        DebugLog.WriteLogLine(" ~~>    rawValue = " + floatMaxValue.ToString());
                        DebugLog.WriteLogLine(" ~~>    valueRepresentation = " + ((DataRepresentation)deviceClassMemberValAndAttribute.valueRepresentation).ToString());
                    }

                    // Returns before any frame is built, so a value outside the limits is never
                    // sent to the device.
                    return WatbusEnumerations.WriteResultType.MinMaxError;
                }

                // The frame carries the member address and the representation code the caller
                // supplied. memberValue is filled in below in the byte layout that representation
                // needs.
                writeSingleRequestResponseFrame writeSingleRequestFrame = new writeSingleRequestResponseFrame();
                writeSingleRequestFrame.classID = (Int32)classID;
                writeSingleRequestFrame.memberID = (Int32)memberID;
                writeSingleRequestFrame.instanceID = (Int32)instanceID;
                writeSingleRequestFrame.memberRepresentation = (Byte)memberRepresentation;

                switch ((DataRepresentation)memberRepresentation)
                {
                    // Numeric text is parsed as a float and then cast, so the fraction is dropped:
                    // "12.7" is sent as the single byte 12.
                    case DataRepresentation.RepresentationUByte:
                    case DataRepresentation.RepresentationByte:
                        writeSingleRequestFrame.memberValue = new Byte[1];
                        writeSingleRequestFrame.memberValue[0] = (Byte)Convert.ToSingle(memberValue);
                        isTemperature = Utilities.IsCelsius((Byte)(deviceClassMemberValAndAttribute.presentation));
                        break;

                    // Enumerations are sent as two bytes, a leading 1 and then the value byte, so
                    // "3" becomes [1, 3].
                    case DataRepresentation.RepresentationEnum:
                        writeSingleRequestFrame.memberValue = new Byte[2];
                        writeSingleRequestFrame.memberValue[0] = 1;
                        writeSingleRequestFrame.memberValue[1] = (Byte)Convert.ToSingle(memberValue);
                        isTemperature = Utilities.IsCelsius((Byte)(deviceClassMemberValAndAttribute.presentation));
                        break;

                    // The word, long and float cases all take BitConverter bytes and pass them
                    // through ConvertBEndianToLEndian, the same helper that was used on the
                    // limits.
                    case DataRepresentation.RepresentationUword:
                        writeSingleRequestFrame.memberValue = Utilities.ConvertBEndianToLEndian(BitConverter.GetBytes((UInt16)Convert.ToSingle(memberValue)));
                        isTemperature = Utilities.IsCelsius((Byte)(deviceClassMemberValAndAttribute.presentation));
                        break;

                    case DataRepresentation.RepresentationWord:
                        writeSingleRequestFrame.memberValue = Utilities.ConvertBEndianToLEndian(BitConverter.GetBytes((Int16)Convert.ToSingle(memberValue)));
                        isTemperature = Utilities.IsCelsius((Byte)(deviceClassMemberValAndAttribute.presentation));
                        break;

                    case DataRepresentation.RepresentationULong:
                        writeSingleRequestFrame.memberValue = Utilities.ConvertBEndianToLEndian(BitConverter.GetBytes((UInt32)Convert.ToSingle(memberValue)));
                        isTemperature = Utilities.IsCelsius((Byte)(deviceClassMemberValAndAttribute.presentation));
                        break;

                    case DataRepresentation.RepresentationLong:
                        writeSingleRequestFrame.memberValue = Utilities.ConvertBEndianToLEndian(BitConverter.GetBytes((Int32)Convert.ToSingle(memberValue)));
                        isTemperature = Utilities.IsCelsius((Byte)(deviceClassMemberValAndAttribute.presentation));
                        break;

                    case DataRepresentation.RepresentationFloat:
                        writeSingleRequestFrame.memberValue = Utilities.ConvertBEndianToLEndian(BitConverter.GetBytes(Convert.ToSingle(memberValue)));
                        isTemperature = Utilities.IsCelsius((Byte)(deviceClassMemberValAndAttribute.presentation));
                        break;

                    // Strings are framed as a length byte, one byte per character and a closing
                    // zero, so "AB" becomes [2, 'A', 'B', 0], which is Length + 2 bytes.
                    case DataRepresentation.RepresentationString:
                        writeSingleRequestFrame.memberValue = new Byte[memberValue.Length + 2];

                        int index = 0;
                        // The length prefix is a single byte, so it records the character count as
                        // a byte value.
                        writeSingleRequestFrame.memberValue[index] = (byte)(memberValue.Length);
                        index++;

                        string b = memberValue;
                        foreach (char c in b)
                        {
                            Byte temp = (Byte)(c);
                            writeSingleRequestFrame.memberValue[index] = temp;
                            index++;
                        }

                        // The terminating zero fills the last slot, which index reaches after the
                        // length byte and every character.
                        writeSingleRequestFrame.memberValue[index] = Convert.ToByte('\0');
                        break;

                    // List values use Convert.ToUInt16 directly instead of going through a float,
                    // so "5" becomes [2, low, high] as reordered by the helper, while text such as
                    // "5.0" throws and ends as WriteFailed.
                    case DataRepresentation.RepresentationList:
                        writeSingleRequestFrame.memberValue = new Byte[3];
                        UInt16 memberValueValueWord = Convert.ToUInt16(memberValue);
                        writeSingleRequestFrame.memberValue[0] = 2;

                        byte[] memberValueValueByte = Utilities.ConvertBEndianToLEndian(BitConverter.GetBytes(memberValueValueWord));

                        writeSingleRequestFrame.memberValue[1] = memberValueValueByte[0];
                        writeSingleRequestFrame.memberValue[2] = memberValueValueByte[1];
                        break;

                    // Wide enumerations follow the enum layout with a leading 1 but carry a
                    // two-byte value: [1, b0, b1].
                    case DataRepresentation.RepresentationWideEnum:
                        writeSingleRequestFrame.memberValue = new Byte[3];
                        writeSingleRequestFrame.memberValue[0] = 1;
                        byte[] tempbytes = Utilities.ConvertBEndianToLEndian(BitConverter.GetBytes((UInt16)Convert.ToSingle(memberValue)));
                        writeSingleRequestFrame.memberValue[1] = tempbytes[0];
                        writeSingleRequestFrame.memberValue[2] = tempbytes[1];
                        break;

                    // An unlisted representation leaves isInDB false, so nothing is sent and the
                    // method ends with WriteFailed.
                    default:
                        isInDB = false;
                        break;
                }

                // isTemperature is passed along with the frame. It stays false for strings, lists
                // and wide enumerations because those cases never set it.
                if (isInDB == true)
                {
                    Boolean writeStatus = WatbusAPI.WriteSingleMemberValue(writeSingleRequestFrame, isTemperature);
                    if (writeStatus == true)
                    {
                        return WatbusEnumerations.WriteResultType.WriteSuccess;
                    }
                    else
                    {
                        return WatbusEnumerations.WriteResultType.WriteFailed;
                    }
                }
            }
            catch (System.Exception ex)
            {
                string strErrorMessage = "Exception in UIWriteSingleMemberValue Method of EditSettingsOnLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(strErrorMessage);
            }

            // Reached for unknown representations and after any exception, so every path that does
            // not send a write reports WriteFailed.
            return WatbusEnumerations.WriteResultType.WriteFailed;
        }

        #endregion

        #region OTHER WATBUS METHODS

        #region GET SET TEMPERATURE

        /// <summary>
        /// Converts a value to Fahrenheit only when the presentation marks it as both a temperature
        /// and Celsius, and returns any other value unchanged. A failure in the conversion is
        /// logged and the input is returned.
        /// </summary>
        public static float GetTemperatureValue(Byte presentation, float memberValue)
        {
            try
            {
                if (Utilities.IsTemperature(presentation) && Utilities.IsCelsius(presentation))
                {
                    float temp = 0;
                    // A relative temperature (a difference) and an absolute temperature are
                    // converted by separate helpers, because a difference needs no offset.
                    if (Utilities.IsRelativeTemperature(presentation))
                    {
                        temp = Utilities.ToRelativeFahrenheit(memberValue);
                    }
                    else
                    {
                        temp = Utilities.ToAbsoluteFahrenheit(memberValue);
                    }

                    memberValue = temp;
                }
            }
            catch (System.Exception ex)
            {
                string strErrorMessage = "Exception in GetTemperatureValue Method of EditSettingsOnLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(strErrorMessage);
            }

            return memberValue;
        }

        /// <summary>
        /// The counterpart of GetTemperatureValue: for Celsius-flagged temperature presentations it
        /// converts with the relative or absolute helper, and in every other case it returns
        /// memberValue unchanged.
        /// </summary>
        public static float GetTemperatureInCelsius(Byte presentation, float memberValue)
        {
            try
            {
                float temp = 0;
                // Requires IsTemperature as well as IsCelsius, so the caller at the range display,
                // which checks only IsCelsius, still gets an unchanged value for a presentation
                // that is not a temperature.
                if (Utilities.IsTemperature(presentation) && Utilities.IsCelsius(presentation))
                {
                    if (Utilities.IsRelativeTemperature(presentation))
                    {
                        temp = Utilities.ToRelativeCelcius(memberValue);
                    }
                    else
                    {
                        temp = Utilities.ToAbsoluteCelcius(memberValue);
                    }

                    memberValue = temp;
                }
            }
            catch (System.Exception ex)
            {
                string strErrorMessage = "Exception in GetTemperatureInCelsius Method of EditSettingsOnLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(strErrorMessage);
            }

            return memberValue;
        }

        /// <summary>
        /// Returns true only when the node has a parent with at least two children, meaning the
        /// selected node has at least one sibling. A null node throws inside the try and the method
        /// returns false.
        /// </summary>
        private Boolean EnableCopySettings(TreeNode selectedTreeNode)
        {
            string strErrorMessage;

            try
            {
                if (selectedTreeNode.Parent != null)
                {
                    // The count includes the selected node itself, so 2 means one other node of
                    // the same parent exists.
                    if (selectedTreeNode.Parent.Nodes != null && selectedTreeNode.Parent.Nodes.Count >= 2)
                    {
                        return true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                strErrorMessage = "Exception in EnableCopySettings Method of EditSettingsOnLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(strErrorMessage);
            }

            return false;
        }

        #endregion

        #endregion
    }
}
