/*
 * Copies one menu instance's parameter values onto another and tracks progress while doing so.
 * CopyInstanceSettings gets the element lists of both instances and walks up to the shorter count.
 * It matches each source element in the target by class and member ID, then reads both members'
 * attributes and values. For each writable target member with the same representation, it builds a
 * write frame whose payload layout depends on that representation and sends it. Every problem
 * appends a line to the caller's error list and sets one of two flags, which together select the
 * returned code. Progress runs on two paths: CopyInstanceSettings sets the bar from the static
 * count and total, and CheckProgressCounter drives UpdateCopyProgressBar on a timer, scaled by the
 * ratio from CalculateRatioForProgressBar.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Collections;
using System.Threading;
using System.Drawing.Imaging;
using System.Windows.Forms.VisualStyles;
using System.Windows.Forms.Design;




using BelmeLia.GalmeLio.EZZONECONFIGURATOR;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WizardLibrary;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;
using static BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary.WatbusEnumerations;
using static BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary.FrameStructures;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR
{
    public partial class EditSettingsOnLine : InteriorWizardPage
    {
        #region global variable
        /// <summary>
        /// Static, so shared by every instance of this page; CopyInstanceSettings divides by it for
        /// each element, so it must hold a nonzero element total before a copy starts.
        /// </summary>
        private static int CopyProgressTotal = 0;
        /// <summary>
        /// Static count of elements already visited; CopyInstanceSettings reads it to set the bar
        /// and then adds one per element, so the caller must reset it before a new copy.
        /// </summary>
        private static int CopyProgressCount = 0;
        private static float FontSize = 10f;
        private static bool isTimerExit = false;
        private static bool isPreviousTimerRunning = false;
        private static int locXOfMemberName = 5;
        private static int locYOfMemberName = 5;
        private static int xSpace = 8;
        private static int ySpace = 24;
        private static int spaceForPresentationLabel = 5;
        private static int startTabIndex = 12;
        private static string currentParameterHelpFileName = "";
        public static int discoveryProgressCounter = 0;
        public static bool recreateTree = true;

        #endregion

        #region Types

        /// <summary>
        /// Value pair of a display text and an integer id; being a struct, each assignment copies
        /// both fields.
        /// </summary>
        public struct enumItems
        {
            private string text;
            private int id;

            public string Text
            {
                get
                {
                    return text;
                }
                set
                {
                    text = value;
                }
            }

            public int Id
            {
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

        /// <summary>
        /// Selects the item whose Text is the given option name; no match leaves the selection.
        /// </summary>
        private static void SelectItemByText(ComboBox comboBox, string text)
        {
            foreach (enumItems item in comboBox.Items)
            {
                if (item.Text == text)
                {
                    comboBox.SelectedItem = item;
                    return;
                }
            }
        }

        /// <summary>
        /// Signatures for calls handed to Control.Invoke, so that work started on another thread
        /// runs on the thread that owns the page's controls.
        /// </summary>
        private delegate void AddPageNodeDelegate(TreeNode node);
        private delegate void AddRootNodeDelegate(TreeNode node);
        private delegate void DisableBackNextButtonsDelegate();
        private delegate void InvokingAfterSelectDelegate();
        /// <summary>
        /// CheckProgressCounter wraps UpdateCopyProgressBar in this type when it must marshal the
        /// update to the UI thread.
        /// </summary>
        private delegate void UpdateCopyProgressBarDelegate();
        private delegate void UpdateParametersPanelDelegate();

        #endregion

        #region Copy Settings

       

        /// <summary>
        /// Returns a CopySettings.ErrorCodes value as an int and appends one line to ErrorList for
        /// each problem, never clearing entries the caller already added. Missing elements or
        /// missing values set isInstanceFailure; failed writes, representation mismatches and
        /// failures queued after sending set isOtherFailure. Only other failures gives
        /// _2ParameterNotFound, only instance failures gives _3partiallyCopied, both gives
        /// _4unableToCopy, and neither gives _1copySuccess.
        /// </summary>
        private int CopyInstanceSettings(int menuID, int sourceMenuInstanceID, int targetMenuInstanceID, ref  List<string> ErrorList)
        {
            // Passed to WatbusAPI.WriteSingleMemberValue with each write; every path in this
            // method leaves it false.
            bool isTarget64bitSupport=false;
          
            // Name shown in error messages; it starts as "[Unknown]" and is replaced each time a
            // write frame is built.
            string memberLabel = "[Unknown]";


            bool isInstanceFailure = false;
            bool isOtherFailure=false;


            try
            {

                if(WatbusAPI.isDebugging) DebugLog.WriteLogLine("Copy: CopyInstanceSettings Method: menuID = " + menuID + "  sourceMenuInstanceID = " + sourceMenuInstanceID + "  targetMenuInstanceID = " + targetMenuInstanceID);

                // Empties the shared failed-request list before any write, so the count read after
                // WaitForResponse covers only the writes sent by this call.
                lock (WatbusAPI.failedWriteSingleRequestList.SyncRoot)                   // This list is not thread safe
                {
                    WatbusAPI.failedWriteSingleRequestList.Clear();
                }

                ArrayList menuInstanceElementSourceList = new ArrayList();
                ArrayList menuInstanceElementTargetList = new ArrayList();
                              
                // Both lists are filled for the same menu, one per instance, with
                // DeviceMenuInstanceElement entries.
                bool resultSource = WatbusAPI.GetInstanceElements(menuID, sourceMenuInstanceID, ref menuInstanceElementSourceList);
                bool resultTarget = WatbusAPI.GetInstanceElements(menuID, targetMenuInstanceID, ref menuInstanceElementTargetList);

                if (WatbusAPI.isDebugging) DebugLog.WriteLogLine("Copy: sourceResult = " + resultSource + "  targetResult = " + resultTarget);

                // The second test is just resultTarget, so the copy goes ahead only when both
                // element lists were found.
                if (resultSource && resultTarget != false)
                {

                    int sourceInstanceListCount = menuInstanceElementSourceList.Count;

                    int targetInstanceListCount = menuInstanceElementTargetList.Count;

                    if (WatbusAPI.isDebugging) DebugLog.WriteLogLine("Copy: sourceInstanceListCount = " + sourceInstanceListCount + "  targetInstanceListCount = " + targetInstanceListCount);


                    // Takes the smaller of the two counts; for example, 12 source elements and 10
                    // target elements give 10, and source elements past index 9 are neither
                    // visited nor reported.
                    int numberOfMmebers = 0;

                    if (targetInstanceListCount >= sourceInstanceListCount)
                    {
                        numberOfMmebers = sourceInstanceListCount;

                    }
                    if (targetInstanceListCount < sourceInstanceListCount)
                    {

                        numberOfMmebers = targetInstanceListCount;
                    }

                    for (int i = 0; i < (numberOfMmebers); i++)
                    {

                        DeviceMenuInstanceElement sourceMenuInstanceElement = new DeviceMenuInstanceElement();
                        DeviceMenuInstanceElement targetMenuInstanceElement = new DeviceMenuInstanceElement();

                        // Walks the source list by index but finds the target element by class and
                        // member ID, so the two lists may order their members differently.
                        sourceMenuInstanceElement = (DeviceMenuInstanceElement)menuInstanceElementSourceList[i];

                        // A non-negative result is an index into the target list; -2 and -1 both
                        // count as not found and differ only in the debug text logged below.
                        int position = WatbusAPI.SearchDeviceMenuInstanceElement(menuInstanceElementTargetList, sourceMenuInstanceElement.classID, sourceMenuInstanceElement.memberID);

                        if (WatbusAPI.isDebugging) DebugLog.WriteLogLine("Copy: position = " + position);

                        if (position > -1)
                        {

                            targetMenuInstanceElement = (DeviceMenuInstanceElement)menuInstanceElementTargetList[position];

                            DeviceClassMemberValAndAttribute sourceClassMemberValAttribute = new DeviceClassMemberValAndAttribute();
                            DeviceClassMemberValAndAttribute targetClassMemberValAttribute = new DeviceClassMemberValAndAttribute();

                            // Each side is read by its own element's class, instance and member
                            // IDs, so the source value comes from the source instance.
                            resultSource = WatbusAPI.GetMemberAttributeAndValue(sourceMenuInstanceElement.classID, sourceMenuInstanceElement.instanceID, sourceMenuInstanceElement.memberID, ref sourceClassMemberValAttribute);
                            resultTarget = WatbusAPI.GetMemberAttributeAndValue(targetMenuInstanceElement.classID, targetMenuInstanceElement.instanceID, targetMenuInstanceElement.memberID, ref targetClassMemberValAttribute);


                            if (WatbusAPI.isDebugging) DebugLog.WriteLogLine("Copy: sourceResult = " + resultSource + "  targetResult = " + resultTarget);

                            if (resultSource && resultTarget != false)
                            {
                                // Only access values 1 and 3 are written; any other value skips
                                // the member with just a debug log, adding no error line and
                                // setting no flag.
                                if (targetClassMemberValAttribute.access == 1 || targetClassMemberValAttribute.access == 3)
                                {
                                    // Representations must match exactly, because the payload
                                    // below is laid out from the target's representation while its
                                    // bytes come from the source.
                                    if (sourceClassMemberValAttribute.memberRepresentation == targetClassMemberValAttribute.memberRepresentation)
                                    {
                                        writeSingleRequestResponseFrame writeSingleRequestFrame = new writeSingleRequestResponseFrame();
                                        // The frame is addressed with the target's IDs, so the
                                        // copied value lands in the target instance.
                                        writeSingleRequestFrame.classID = targetClassMemberValAttribute.classID;
                                        writeSingleRequestFrame.memberID = targetClassMemberValAttribute.memberID;
                                        writeSingleRequestFrame.instanceID = targetClassMemberValAttribute.instanceID;
                                        writeSingleRequestFrame.memberRepresentation = targetClassMemberValAttribute.memberRepresentation;



                                        memberLabel = Utilities.GetName(sourceClassMemberValAttribute.memberNameID);//here member name id is used instead of menuNameID
                                        int memberValueCount = 0;



                                        // The payload copies the source bytes in order and adds a
                                        // prefix and suffix that depend on the representation.
                                        switch (targetClassMemberValAttribute.memberRepresentation)
                                        {

                                            case (byte)DataRepresentation.RepresentationUByte:
                                            case (byte)DataRepresentation.RepresentationByte:
                                            case (byte)DataRepresentation.RepresentationUword:
                                            case (byte)DataRepresentation.RepresentationWord:
                                            case (byte)DataRepresentation.RepresentationULong:
                                            case (byte)DataRepresentation.RepresentationLong:
                                            case (byte)DataRepresentation.RepresentationFloat:

                                                #region Numeric

                                                // Numeric values are sent as their raw bytes with no
                                                // prefix; a 4-byte ULong value gives a 4-byte
                                                // payload.
                                                writeSingleRequestFrame.memberValue = new byte[sourceClassMemberValAttribute.memberValue.Count];

                                                foreach (byte memberValue in sourceClassMemberValAttribute.memberValue)
                                                {
                                                    writeSingleRequestFrame.memberValue[memberValueCount] = memberValue;
                                                    memberValueCount++;
                                                }

                                                isTarget64bitSupport = false;

                                                #endregion

                                                break;

                                            case (byte)DataRepresentation.RepresentationEnum:
                                            case (byte)DataRepresentation.RepresentationWideEnum:

                                                #region Enum

                                                // Enum payloads get one extra leading byte: 2 when
                                                // Utilities.IsWideEnum reports the target as wide,
                                                // otherwise 1. A 1-byte value of 5 would be sent as
                                                // {1, 5}.
                                                writeSingleRequestFrame.memberValue = new byte[sourceClassMemberValAttribute.memberValue.Count + 1];

                                                bool isSixtyFourBit = Utilities.IsWideEnum(targetClassMemberValAttribute.memberRepresentation);
                                                byte numberOfBytes = 0;

                                                if (isSixtyFourBit)
                                                {
                                                    numberOfBytes = 2;
                                                }
                                                else
                                                {
                                                    numberOfBytes = 1;
                                                }

                                                writeSingleRequestFrame.memberValue[memberValueCount] = numberOfBytes;
                                                memberValueCount++;

                                                foreach (byte memberValue in sourceClassMemberValAttribute.memberValue)
                                                {
                                                    writeSingleRequestFrame.memberValue[memberValueCount] = memberValue;
                                                    memberValueCount++;
                                                }

                                                #endregion

                                                break;


                                            case (byte)DataRepresentation.RepresentationString:

                                                #region string

                                                // String payload is a length byte, the source bytes,
                                                // then a zero byte. For "AB" the array is four bytes
                                                // long, {2, 'A', 'B', 0}. The cast keeps only the
                                                // low 8 bits of a count above 255.
                                                writeSingleRequestFrame.memberValue = new byte[sourceClassMemberValAttribute.memberValue.Count + 2];

                                                writeSingleRequestFrame.memberValue[memberValueCount] = (byte)sourceClassMemberValAttribute.memberValue.Count;
                                                memberValueCount++;

                                                foreach (byte memberValue in sourceClassMemberValAttribute.memberValue)
                                                {
                                                    writeSingleRequestFrame.memberValue[memberValueCount] = memberValue;
                                                    memberValueCount++;
                                                }
                                                writeSingleRequestFrame.memberValue[memberValueCount] = Convert.ToByte('\0');




                                                #endregion

                                                break;

                                            case (byte)DataRepresentation.RepresentationList:

                                                #region IEEE Float

                                                // IEEE float payload is always three bytes: a length
                                                // byte of 2, then the first two bytes returned by
                                                // Utilities.ConvertBEndianToLEndian for the 16-bit
                                                // value.
                                                writeSingleRequestFrame.memberValue = new byte[3];

                                                UInt16 val = (UInt16)((byte)sourceClassMemberValAttribute.memberValue[0] * 256 + (byte)sourceClassMemberValAttribute.memberValue[1]);

                                                writeSingleRequestFrame.memberValue[0] = (byte)2;


                                                byte[] ieeeFloatArray = Utilities.ConvertBEndianToLEndian(BitConverter.GetBytes(val));
                                                writeSingleRequestFrame.memberValue[1] = ieeeFloatArray[0];
                                                writeSingleRequestFrame.memberValue[2] = ieeeFloatArray[1];



                                                #endregion

                                                break;



                                        }

                                        // A false result adds one error line and sets
                                        // isOtherFailure, and the loop moves on to the next
                                        // element. Failures that surface after sending are
                                        // collected in failedWriteSingleRequestList instead.
                                        bool result = WatbusAPI.WriteSingleMemberValue(writeSingleRequestFrame, isTarget64bitSupport);

                                        if (!result)
                                        {
                                            ErrorList.Add(" > Failed to copy parameter (Write request error): " + memberLabel);
                                            isOtherFailure = true;

                                            if (WatbusAPI.isDebugging) DebugLog.WriteLogLine("Copy: ERROR - Failed to copy parameter (Write error).");
                                        }


                                    }
                                    else
                                    {
                                        ErrorList.Add(" > Parameter (" + memberLabel + ") Representation of both class instance must be same: " + (DataRepresentation)sourceClassMemberValAttribute.memberRepresentation + " = " + (DataRepresentation)targetClassMemberValAttribute.memberRepresentation);
                                        isOtherFailure = true;

                                        if (WatbusAPI.isDebugging) DebugLog.WriteLogLine("Copy: ERROR - Cannot copy: Member Representation of both class instance must be same. ");

                                    }
                                }
                                else
                                {

                                    if (WatbusAPI.isDebugging) DebugLog.WriteLogLine("Copy: Cannot copy: Target doesn't have write access.");
                                }
                            }
                            else
                            {

                                // The message names whichever side could not be read; all three
                                // branches then set isInstanceFailure.
                                if ((!resultSource) && (!resultTarget))
                                {
                                    ErrorList.Add(" >  Cannot find the parameter (" + memberLabel + ") values for source or target parameter: CMIs = " + sourceMenuInstanceElement.classID + ", " + sourceMenuInstanceElement.memberID + ", " + sourceMenuInstanceElement.instanceID + " CMIt = " + targetMenuInstanceElement.classID + ", " + targetMenuInstanceElement.instanceID + ", " + targetMenuInstanceElement.memberID);
                                }
                                else if(resultSource)
                                {
                                    ErrorList.Add(" >  Cannot find the parameter (" + memberLabel + ") value for target parameter: CMI = " + targetMenuInstanceElement.classID + ", " + targetMenuInstanceElement.instanceID + ", " + targetMenuInstanceElement.memberID);

                                }

                                else
                                {
                                    ErrorList.Add(" >  Cannot find the parameter (" + memberLabel + ") value for source parameter: CMI = " + sourceMenuInstanceElement.classID + ", " + sourceMenuInstanceElement.memberID + ", " + sourceMenuInstanceElement.instanceID);
                                }


                                isInstanceFailure = true;
                                string message = "Cannot find the Member Value for specified Menu Instance";

                                if (WatbusAPI.isDebugging) DebugLog.WriteLogLine("Copy: ERROR - Cannot find the Member Value for specified Menu Instance.");

                            }

                        }
                        else
                        {
                            // A source member with no match in the target is always reported and
                            // sets isInstanceFailure, whichever negative code was returned.
                            ErrorList.Add(" >  Target doesn't have parameter: CMI = " + sourceMenuInstanceElement.classID + ", " + sourceMenuInstanceElement.memberID + ", " + sourceMenuInstanceElement.instanceID);
                            isInstanceFailure = true;

                            if (position == -2)
                            {
                                string message = "Cannot copy: Class ID of both instance must be same. Source Class ID :" + sourceMenuInstanceElement.classID.ToString() + " This Class ID doesn't exist in target instance.";

                                if (WatbusAPI.isDebugging) DebugLog.WriteLogLine("Copy: ERROR - " + message);
                            }

                            if (position == -1)
                            {
                                string message = "Cannot copy: Member ID of both instance must be same. Source class ID" + sourceMenuInstanceElement.classID.ToString() + " Member id: " + sourceMenuInstanceElement.memberID.ToString() + "Target class ID: " + targetMenuInstanceElement.classID.ToString() + " member ID: " + targetMenuInstanceElement.memberID.ToString();

                                if (WatbusAPI.isDebugging) DebugLog.WriteLogLine("Copy: ERROR - " + message);
                            }
                        }

                        // Processes pending window messages between elements, so the bar change
                        // below can repaint when the copy runs on the UI thread.
                        Application.DoEvents();

                        lock (this)
                        {

                            if (WatbusAPI.isDebugging) DebugLog.WriteLogLine("Copy: copyProgressCounter = " + CopyProgressCount + "  CopyProgressTotal = " + CopyProgressTotal);
                            if (WatbusAPI.isDebugging) DebugLog.WriteLogLine("Copy: ProgressBarValue (Count * 100.0 / Total) = " + (int)((CopyProgressCount * 100.0) / CopyProgressTotal));

                            // Percentage of elements done, in double and then truncated. For
                            // example, count 3 and total 12 give 25. The result is clamped to the
                            // bar's Minimum and Maximum because ProgressBar.Value throws for
                            // values outside that range.
                            int progressBarValue = (int)((CopyProgressCount * 100.0) / CopyProgressTotal);

                            if (progressBarValue > scanDevicesProgressBar.Maximum)
                            {
                                progressBarValue = scanDevicesProgressBar.Maximum;
                            }
                            else if (progressBarValue < scanDevicesProgressBar.Minimum)
                            {
                                progressBarValue = scanDevicesProgressBar.Minimum;
                            }

                            scanDevicesProgressBar.Value = progressBarValue;

                            // The count rises only after the bar is set, so the bar shows the
                            // elements finished before the current one.
                            CopyProgressCount++;
                        }

                    }
                }
                else
                {
                    // Reached only when an element list was missing, so no element was handled and
                    // memberLabel is still "[Unknown]".
                    ErrorList.Add(" > Failed to copy parameter (Write response error): " + memberLabel);
                    isInstanceFailure = true;

                    if (WatbusAPI.isDebugging) DebugLog.WriteLogLine("Copy: ERROR - Source or destination Element list not found.");
                }

                // The failed-request list is read only after this call returns, so write failures
                // reported after sending are included.
                WatbusAPI.WaitForResponse();

                lock (WatbusAPI.failedWriteSingleRequestList.SyncRoot)
                {
                    // All queued failures are reported as one summary line with their count, not
                    // one line per parameter.
                    if (WatbusAPI.failedWriteSingleRequestList.Count > 0)
                    {
                        ErrorList.Add(" > Failed to copy " + WatbusAPI.failedWriteSingleRequestList.Count + " parameter(s). ");
                        isOtherFailure = true;

                        if (WatbusAPI.isDebugging) DebugLog.WriteLogLine("Copy: ERROR - Some requests have failed and copy was not successfull.");
                    }
                }

                if (isOtherFailure && !isInstanceFailure)
                {
                    return (int)CopySettings.ErrorCodes._2ParameterNotFound;
                }
                else if (!isOtherFailure && isInstanceFailure)
                {
                    return (int)CopySettings.ErrorCodes._3partiallyCopied;
                }
                else if (isOtherFailure && isInstanceFailure)
                {
                    return (int)CopySettings.ErrorCodes._4unableToCopy;
                }
                else if (!isOtherFailure && !isInstanceFailure)
                {
                    return (int)CopySettings.ErrorCodes._1copySuccess;
                }

            }
            catch (Exception e)
            {
                string message = "Exception in CopyInstanceSettings Method of CopySettingsProgressBar.cs due to: " + e.Message;
                ErrorLog.WriteLogLine(message);



                if (WatbusAPI.isDebugging) DebugLog.WriteLogLine("Copy: ERROR - " + message);
            }
            // Reached only after a caught exception, since the four branches above cover every
            // combination of the two flags.
            return (int)CopySettings.ErrorCodes._3partiallyCopied;
        }

        /// <summary>
        /// Sends the same frame up to three times and stops at the first success. Returns false
        /// after three failed attempts or when an exception is caught and logged.
        /// </summary>
        private bool CopyInstanceMembervalue(writeSingleRequestResponseFrame writeSingleRequestFrame, bool SendAsC)
        {

            try
            {
                if (WatbusAPI.isDebugging) DebugLog.WriteLogLine(" ~~> CopyInstanceMembervalue Method");

                bool isCopySuccess = false;


                for (int i = 0; i < 3; i++)
                {
                    isCopySuccess = WatbusAPI.WriteSingleMemberValue(writeSingleRequestFrame, SendAsC);

                    if (isCopySuccess)
                    {
                        break;
                    }
                }

                return isCopySuccess;

            }
            catch (Exception e)
            {
                string message = "Exception in CopyInstanceMemberValue Method of CopySettingsProgressBar.cs due to: " + e.Message;
                ErrorLog.WriteLogLine(message);


            }

            return false;

        }

        #endregion



        #region Update Progress Bar

        /// <summary>
        /// Sets the ratio field to the number of element copies expected across the listed
        /// instances. The first instance's element count becomes a cap, and each later instance
        /// adds the smaller of its own count and that cap. For counts 10, 12 and 8 this gives 10 +
        /// 8 = 18. An instance whose lookup fails adds nothing, and if the first lookup fails the
        /// cap stays 0, so every later instance adds 0.
        /// </summary>
        private void CalculateRatioForProgressBar(ArrayList menuInstanceIdList)
        {
            try
            {
                ratio = 0;
                int menuInstanceID = 0;
                bool result = false;
                ArrayList menuInstanceElementList = new ArrayList();
                int maximumCountMembers = 0;

                for (int i = 0; i < menuInstanceIdList.Count; i++)
                {
                    menuInstanceID = (int)menuInstanceIdList[i];

                    result = WatbusAPI.GetInstanceElements(CopySettings.menuIDOFMembers, menuInstanceID, ref menuInstanceElementList);
                    if (result)
                    {
                        //count the maximum number of items.
                        if (i == 0)
                        {
                            maximumCountMembers = menuInstanceElementList.Count;
                        }
                        else
                        {
                            if (menuInstanceElementList.Count > maximumCountMembers)
                            {
                                ratio += maximumCountMembers;
                            }
                            else
                            {
                                ratio += menuInstanceElementList.Count;
                            }
                        }
                    }
                }

                // Records the bar's value at the time of calculation; in this class it is only
                // written to the debug log.
                progressRatioValue = scanDevicesProgressBar.Value;

            }
            catch (Exception ex)
            {
                string message = "Exception in CalculateRatioForProgressBar Method of CopySettingsProgressBar.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(message);
            }


        }

        /// <summary>
        /// Steps the bar about every 50 ms until it reaches Maximum, so it advances with time
        /// rather than with writes actually finished. When called off the UI thread, Invoke runs
        /// each step on the control's thread and waits for it to finish. The loop ends only at
        /// Maximum or when an exception is caught.
        /// </summary>
        private void CheckProgressCounter()
        {
            try
            {
                while (true)
                {
                    UpdateCopyProgressBarDelegate updateCopyProgressBarDelegate = new UpdateCopyProgressBarDelegate(UpdateCopyProgressBar);

                    if (scanDevicesProgressBar.Value >= scanDevicesProgressBar.Maximum)
                    {
                        Thread.Sleep(20);
                        break;

                    }
                    if (this.InvokeRequired)
                    {
                        this.Invoke(updateCopyProgressBarDelegate);
                    }
                    else
                    {
                        UpdateCopyProgressBar();
                    }

                    Thread.Sleep(50);
                }
            }
            catch (Exception e)
            {
                string message = "Exception in CheckProgressCounter Method of CopySettingsProgressBar.cs due to: " + e.Message;
                ErrorLog.WriteLogLine(message);
            }
        }

        /// <summary>
        /// Maps the instance field copyProgressCounter, which is separate from the static
        /// CopyProgressCount, onto 30..100 by adding 70 / ratio per call. With ratio 18, the ninth
        /// call gives 30 + 35 = 65. The result is capped at the bar's Maximum, also when ratio is 0,
        /// so the bar reaches Maximum and CheckProgressCounter's loop ends.
        /// </summary>
        public void UpdateCopyProgressBar()
        {
            try
            {

                lock (scanDevicesProgressBar)
                {
                    copyProgressCounter++;

                    scanDevicesProgressBar.Value = (int)Math.Min(scanDevicesProgressBar.Maximum, 30 + copyProgressCounter * (70.0 / ratio));

                    if (WatbusAPI.isDebugging) DebugLog.WriteLogLine(" ~~~~> UpdateCopyProgressBar Method: scanDevicesProgressBar.Value = " + scanDevicesProgressBar.Value + ", progressRatioValue = " + progressRatioValue + ", copyProgressCounter = " + copyProgressCounter + "");

                }

            }
            catch (Exception e)
            {
                string message = "Exception in UpdateCopyProgressBar Method of CopySettingsProgressBar.cs due to: " + e.Message;
                ErrorLog.WriteLogLine(message);
            }
        }
        #endregion

        #region Static Functions


        /// <summary>
        /// True only for the seven integer and single-float representations; Enum, Enum64, String,
        /// IeeeFloat and any other value give false.
        /// </summary>
        public static bool IsNumeric(DataRepresentation representation)
        {
            switch (representation)
            {
                case DataRepresentation.RepresentationUByte: return true;
                case DataRepresentation.RepresentationByte: return true;
                case DataRepresentation.RepresentationUword: return true;
                case DataRepresentation.RepresentationWord: return true;
                case DataRepresentation.RepresentationULong: return true;
                case DataRepresentation.RepresentationLong: return true;
                case DataRepresentation.RepresentationFloat: return true;
                case DataRepresentation.RepresentationEnum: return false;
            }
            return false;
        }

        /// <summary>
        /// Decodes the first bytes of the array with BitConverter, which uses the machine's byte
        /// order, so on little-endian hardware a UWord {0x34, 0x12} gives 4660. Representations
        /// without a case return 0. Integers above 2^24 are rounded to float precision, for example
        /// 16777217 becomes 16777216. An array shorter than the type's size throws.
        /// </summary>
        public static float ArrayToFloat(byte[] arrayValue, DataRepresentation representation)
        {
            float value = 0;
            switch (representation)
            {
                case DataRepresentation.RepresentationUByte:
                    value = (byte)arrayValue[0];
                    break;
                case DataRepresentation.RepresentationByte:
                    value = (sbyte)arrayValue[0];
                    break;
                case DataRepresentation.RepresentationUword:
                    value = BitConverter.ToUInt16(arrayValue, 0);
                    break;
                case DataRepresentation.RepresentationWord:
                    value = BitConverter.ToInt16(arrayValue, 0);
                    break;
                case DataRepresentation.RepresentationULong:
                    value = BitConverter.ToUInt32(arrayValue, 0);
                    break;
                case DataRepresentation.RepresentationLong:
                    value = BitConverter.ToInt32(arrayValue, 0);
                    break;
                case DataRepresentation.RepresentationFloat:
                    value = BitConverter.ToSingle(arrayValue, 0);
                    break;
            }
            return value;
        }

        /// <summary>
        /// A limit as text for the range check, whole for 32-bit integers, which float text would
        /// round into an exponent form.
        /// </summary>
        private static string LimitToText(byte[] arrayValue, DataRepresentation representation)
        {
            if (representation == DataRepresentation.RepresentationULong)
                return BitConverter.ToUInt32(arrayValue, 0).ToString();
            if (representation == DataRepresentation.RepresentationLong)
                return BitConverter.ToInt32(arrayValue, 0).ToString();
            return ArrayToFloat(arrayValue, representation).ToString("R");
        }

        #endregion
    }
}
