/*
 * Runs the background consumer that drains device responses queued by the bus layer, one per pass,
 * and routes each by its function-code byte. Identity reads fill the per-port device info list,
 * discovery and UI-structure replies feed the builders for classes, pages, menus, menu instances
 * and their elements, and single reads and writes go to their own handlers. Any other function
 * code is treated as an exception reply: the request that caused it is copied out of unmanaged
 * memory, described in words, and then reported through h, logged, or recorded in the
 * failed-element or failed-write lists. State is shared through static queues and lists guarded by
 * their SyncRoot or by a lock on the WatbusAPI type. The loop signals waitHandle when every sent
 * request has been answered and waitHandle5Requests when the request queue is short.
 */
using System; using System.IO; using System.Xml; using System.Threading; using System.Diagnostics; using System.Collections; using System.Collections.Generic; using System.Runtime.CompilerServices; using System.Runtime.InteropServices; using System.Windows.Forms; using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary
{
	public partial class WatbusAPI
	{
        /// <summary>
        /// Function to continuously proccess responses in the queue
        /// </summary>
        private static void ProcessResponseThread()
		{
			// Holds a description of the last step taken; it is logged at the end of each pass and
			// in the outer catch, to show where the thread was when it stopped.
			string thdPctProcess = "Starting...";
			bool responseQueueHasResponse = false;
			int functionCode2 = 0;
			byte functionCode = 0;
			Parameter[] pars = null;
			// One frame variable is reused across passes; size and sourceAddress are reset at the
			// top of each pass, but the other fields keep the previous response until the next
			// dequeue overwrites them.
			FrameStructures.ResponseAduFrame responseFrame = new FrameStructures.ResponseAduFrame();
			
			try
			{
				// The loop has no exit condition. It ends only through ThreadAbortException or an
				// exception that escapes the inner handlers, and because both catches sit outside
				// the loop, any such exception stops response processing for good.
				while(true)
				{
                    // No message pumping here: this thread owns no window, and pumping from it
                    // takes events that the form's thread may be waiting for.
					responseQueueHasResponse = false;
					responseFrame.size = 0;
					responseFrame.sourceAddress = 0;

                    // At most one response is taken per pass under the queue's SyncRoot. All
                    // parsing happens after the lock is released, so the producer is not blocked
                    // while a response is handled.
                    lock (watbusResponseQueue.SyncRoot)
                    {
                        if (watbusResponseQueue.Count > 0)
                        {
                            thdPctProcess = "Dequeuing available response in response queue.";
                            responseFrame = (FrameStructures.ResponseAduFrame)watbusResponseQueue.Dequeue();
                            responseQueueHasResponse = true;
                        }
                    }

					if (responseQueueHasResponse == true)
					{
						if (WatbusAPI.isDebugging == true)
						{
							DebugLog.WriteLogLine("ProcessResponseThread: ");
							DebugLog.WriteLogLine("    sourceAddress: " + responseFrame.sourceAddress);
							DebugLog.WriteLogLine("    functionCode: " + responseFrame.aduFrame[1]);
							DebugLog.WriteLogLine("    size: " + responseFrame.size);
							DebugLog.WriteLogLine();
						}

                        lock (typeof(WatbusAPI))
                        {
                            // Cleared while a response is in hand, so the idle branch below starts
                            // from false and only it can set the completion signal.
                            responseProcessed = false;
                        }

                        // The response's function-code byte alone picks the route; exception
                        // replies are recognised only by not matching any of the known codes.
                        functionCode = responseFrame.aduFrame[(int)FrameStructures.MasterFunction.FunctionCode];

                        switch (functionCode)
                        {
                            case (byte)WatbusEnumerations.WatbusFunction.WatbusFunctionReadClass:
                            case (byte)WatbusEnumerations.WatbusFunction.WatbusFunctionReadClassC:
                                thdPctProcess = "Response has functionCode of ReadClass.";

                                try
                                {
                                    // While a download is being checked, every parameter from the
                                    // read goes into writeClassRecievedResponses, and none of it
                                    // is treated as device identity.
                                    if (checkingDownload == true)
                                    {
                                        Parameter[] pars2 = Parameter.ParseFrameOfBytes(responseFrame.aduFrame);
                                        foreach (Parameter p in pars2)
                                        {
                                            writeClassRecievedResponses.Enqueue(p);
                                            if (LoadingFile.isDebugging == true)
                                            {
                                                LoadingFile.DebugFile.WriteLine("Received Download Check: ");
                                                LoadingFile.DebugFile.WriteLine("    TargetAddress = " + p.getTargetAddress().ToString());
                                                LoadingFile.DebugFile.WriteLine("    SendAsC = " + p.getSendAsC().ToString());
                                                LoadingFile.DebugFile.WriteLine("    ClassID = " + p.getClassID().ToString());
                                                LoadingFile.DebugFile.WriteLine("    MemberID = " + p.getMemberID().ToString());
                                                LoadingFile.DebugFile.WriteLine("    InstanceID = " + p.getInstanceID().ToString());
                                                LoadingFile.DebugFile.WriteLine("    DataType = " + p.getDataType().ToString());
                                                LoadingFile.DebugFile.WriteLine("    MemberValue = " + p.getValueString());
                                                LoadingFile.DebugFile.WriteLine("    MemberName = " + p.getMemberName());
                                            }
                                        }
                                    } else
                                    {
                                        pars = Parameter.ParseFrameOfBytes(responseFrame.aduFrame);

                                        int dummy;
                                        // Each lookup passes the CMI entries in the order 0, 2, 1
                                        // to FindParameter, and the returned index is used
                                        // directly into pars. Keep this argument order in step
                                        // with FindParameter's parameter order when changing
                                        // either.
                                        dummy = Parameter.FindParameter((byte)DeviceNameCMI[0], (byte)DeviceNameCMI[2], (byte)DeviceNameCMI[1], pars);
                                        Parameter paramDeviceName = pars[dummy];
                                        dummy = Parameter.FindParameter((byte)SerialNumberCMI[0], (byte)SerialNumberCMI[2], (byte)SerialNumberCMI[1], pars);
                                        Parameter paramSerialNumber = pars[dummy];
                                        dummy = Parameter.FindParameter((byte)ModelNumberCMI[0], (byte)ModelNumberCMI[2], (byte)ModelNumberCMI[1], pars);
                                        Parameter paramModelNumber = pars[dummy];
                                        dummy = Parameter.FindParameter((byte)ModelMaskCMI[0], (byte)ModelMaskCMI[2], (byte)ModelMaskCMI[1], pars);
                                        Parameter paramModelmask = pars[dummy];
                                        dummy = Parameter.FindParameter((byte)FirmwareVersionCMI[0], (byte)FirmwareVersionCMI[2], (byte)FirmwareVersionCMI[1], pars);
                                        Parameter paramFirmwareVersionNumber = pars[dummy];

                                        // All five values are stored per selected COM port and per
                                        // responding bus address, so replies from several devices
                                        // on one port stay separate.
                                        SetDeviceNameInDeviceInfoList(comportSelected, responseFrame.sourceAddress, paramDeviceName.getValueString());
                                        SetSerialNumberInDeviceInfoList(comportSelected, responseFrame.sourceAddress, paramSerialNumber.getValueString());
                                        SetModelNumberInDeviceInfoList(comportSelected, responseFrame.sourceAddress, paramModelNumber.getValueString());
                                        SetModelMaskMapInDeviceInfoList(comportSelected, responseFrame.sourceAddress, paramModelmask.getValueString());
                                        SetFirmwareVersionInDeviceInfoList(comportSelected, responseFrame.sourceAddress, paramFirmwareVersionNumber.getValueString());

                                        if (isDebugging == true)
                                        {
                                            DebugLog.WriteLogLine("WatbusFunctionReadClass:");
                                            DebugLog.WriteLogLine("    DeviceName = " + paramDeviceName.getValueString());
                                            DebugLog.WriteLogLine("    SerialNumber = " + paramSerialNumber.getValueString());
                                            DebugLog.WriteLogLine("    ModelNumber = " + paramModelNumber.getValueString());
                                            DebugLog.WriteLogLine("    ModelMaskMap = " + paramModelmask.getValueString());
                                            DebugLog.WriteLogLine("    FirmwareVersion = " + paramFirmwareVersionNumber.getValueString());
                                            DebugLog.WriteLogLine();
                                        }

                                        // The source address is queued only after all five values
                                        // are stored, so anything draining readDeviceInfoList sees
                                        // a complete identity record for that address.
                                        lock (typeof(WatbusAPI))
                                        {
                                            readDeviceInfoList.Enqueue(responseFrame.sourceAddress);
                                        }

                                    }
                                }
                                catch (Parameter.UnknownDataRepresentationException uaoadr)
                                {
                                    // Every failure in this read is logged and the loop goes on
                                    // with the next response. A device whose identity read fails
                                    // therefore never reaches readDeviceInfoList.
                                    ErrorLog.WriteLogLine("Error in ProcessResponseThread: " + uaoadr.Message);
                                    if (WatbusAPI.isDebugging == true)
                                    {
                                        DebugLog.WriteLogLine("WatbusFunctionReadClass:");
                                        DebugLog.WriteLogLine("    UnknownDataRepresentationException: User closed the window.");
                                        DebugLog.WriteLogLine();
                                    }
                                }
                                catch (Parameter.UnknownFunctionCodeException uaofc)
                                {
                                    ErrorLog.WriteLogLine("Error in ProcessResponseThread: " + uaofc.Message);
                                    if (WatbusAPI.isDebugging == true)
                                    {
                                        DebugLog.WriteLogLine("WatbusFunctionReadClass:");
                                        DebugLog.WriteLogLine("    UnknownFunctionCodeException: " + uaofc.Message);
                                        DebugLog.WriteLogLine();
                                    }
                                }
                                catch (ArgumentNullException ane)
                                {
                                    // Caught before ArgumentException because it derives from it;
                                    // C# rejects a general catch placed ahead of a more specific
                                    // one.
                                    ErrorLog.WriteLogLine("Error in ProcessResponseThread: " + ane.Message);
                                    if (WatbusAPI.isDebugging == true)
                                    {
                                        DebugLog.WriteLogLine("WatbusFunctionReadClass:");
                                        DebugLog.WriteLogLine("    ArgumentNullException: " + ane.Message);
                                        DebugLog.WriteLogLine();
                                    }
                                }
                                catch (ArgumentException ae)
                                {
                                    ErrorLog.WriteLogLine("Error in ProcessResponseThread: " + ae.Message);
                                    if (WatbusAPI.isDebugging == true)
                                    {
                                        DebugLog.WriteLogLine("WatbusFunctionReadClass:");
                                        DebugLog.WriteLogLine("    ArgumentException: " + ae.Message);
                                        DebugLog.WriteLogLine();
                                    }
                                }
                                catch (Exception e)
                                {
                                    ErrorLog.WriteLogLine("Error in ProcessResponseThread: " + e.Message);
                                    if (WatbusAPI.isDebugging == true)
                                    {
                                        DebugLog.WriteLogLine("WatbusFunctionReadClass:");
                                        DebugLog.WriteLogLine("    Exception: " + e.Message);
                                        DebugLog.WriteLogLine();
                                    }
                                }


                                break;

                            case (byte)WatbusEnumerations.WatbusFunction.WatbusFunctionDiscovery:
                                thdPctProcess = "Response has functionCode of Discovery.";
                                // The sub-code sits at the Discovery_Code position of the
                                // response. A sub-code not listed here falls through with no
                                // action and no log entry.
                                functionCode2 = (int)responseFrame.aduFrame[(int)FrameStructures.MasterFunction.DiscoveryRequest];
                                switch (functionCode2)
                                {
                                    case (byte)WatbusEnumerations.WatBusDiscoverySubcode.DiscoverySubcodeFunctions:
                                        CreateFunctionList(responseFrame);
                                        break;
                                    case (byte)WatbusEnumerations.WatBusDiscoverySubcode.DiscoverySubcodeClasses:
                                        CreateClassList(responseFrame);
                                        break;
                                    case (byte)WatbusEnumerations.WatBusDiscoverySubcode.DiscoverySubcodeInstances:
                                        AddClassInstance(responseFrame);
                                        break;
                                    case (byte)WatbusEnumerations.WatBusDiscoverySubcode.DiscoverySubcodeMembers:
                                        AddClassMember(responseFrame);
                                        break;
                                    case (byte)WatbusEnumerations.WatBusDiscoverySubcode.DiscoverySubcodeClassName:
                                        AddClassName(responseFrame);
                                        break;
                                    // Class attribute replies are accepted but nothing is stored
                                    // from them.
                                    case (byte)WatbusEnumerations.WatBusDiscoverySubcode.DiscoverySubcodeAttribute:
                                        break;
                                }
                                break;
                            case (byte)WatbusEnumerations.WatbusFunction.WatbusFunctionReadSingle:
                            case (byte)WatbusEnumerations.WatbusFunction.WatbusFunctionReadSingleC:
                                thdPctProcess = "Response has functionCode of ReadSingle.";
                                // Both the holding-register and IO-register forms of a single read
                                // go to the same handler.
                                AddReadSingleResponse(responseFrame);
                                break;
                            case (byte)WatbusEnumerations.WatbusFunction.WatbusFunctionWriteSingle:
                            case (byte)WatbusEnumerations.WatbusFunction.WatbusFunctionWriteSingleC:
                                thdPctProcess = "Response has functionCode of WriteSingle.";
                                AddWriteSingleResponse(responseFrame);
                                if (WatbusAPI.isDebugging == true)
                                {
                                    DebugLog.WriteLogLine("WatbusFunctionWriteSingle:");
                                    DebugLog.WriteLogLine("    Recieved a write single response.");
                                    DebugLog.WriteLogLine();
                                }
                                break;
                            // Write-class and enroll replies only update the progress text; no
                            // data is read from them.
                            case (byte)WatbusEnumerations.WatbusFunction.WatbusFunctionWriteClass:
                            case (byte)WatbusEnumerations.WatbusFunction.WatbusFunctionWriteClassC:
                                thdPctProcess = "Response has functionCode of WriteClass.";
                                break;
                            case (byte)WatbusEnumerations.WatbusFunction.WatbusFunctionGetEnrolled:   //enroll
                                thdPctProcess = "Response has functionCode of GetEnrolled.";
                                break;
                            case (byte)WatbusEnumerations.WatbusFunction.WatbusFunctionUIStructure:   //get modbus menu
                                thdPctProcess = "Response has functionCode of UIStructure.";
                                // UI-structure replies keep their sub-code at the same byte
                                // position as discovery replies.
                                functionCode2 = (int)responseFrame.aduFrame[(int)FrameStructures.MasterFunction.DiscoveryRequest];
                                switch (functionCode2)
                                {
                                    // Info replies are accepted and ignored.
                                    case (byte)WatbusEnumerations.WatBusUISubCode.UISubcodePageList:
                                        break;
                                    case (byte)WatbusEnumerations.WatBusUISubCode.UISubcodePageName:
                                        // The instance and element builders below look up entries
                                        // already present in devicePageList. If that search fails,
                                        // the reply is dropped without logging, so pages and menus
                                        // must exist before their instance and element replies are
                                        // handled.
                                        AddPageName(responseFrame);
                                        break;
                                    case (byte)WatbusEnumerations.WatBusUISubCode.UISubcodeMenuList:
                                        AddMenuList(responseFrame);
                                        break;
                                    case (byte)WatbusEnumerations.WatBusUISubCode.UISubcodeMenuName:
                                        AddMenuName(responseFrame);
                                        break;
                                    case (byte)WatbusEnumerations.WatBusUISubCode.UISubcodeMenuInstances:
                                        AddMenuInstance(responseFrame);
                                        break;
                                    case (byte)WatbusEnumerations.WatBusUISubCode.UISubcodeElementsList:
                                        AddMenuElement(responseFrame);
                                        break;
                                    case (byte)WatbusEnumerations.WatBusUISubCode.UISubcodeSetupPageOrder:
                                        CreateListOfPages(responseFrame);
                                        break;
                                }
                                break;
                            // Every unrecognised function code is handled as an exception reply to
                            // the request that was sent.
                            default:
                                thdPctProcess = "Response has functionCode of Other.";
                                // The original request lives in unmanaged memory. It is copied
                                // into a managed array here because it is needed for the message
                                // and the failed-entry ids, and the buffer is freed after the
                                // switch.
                                byte[] functionCodeList = new byte[(int)responseFrame.requestSentAduFrame.aduFrameSize];
                                Marshal.Copy(responseFrame.requestSentAduFrame.aduFrame, functionCodeList, 0, (int)responseFrame.requestSentAduFrame.aduFrameSize);

                                bool shouldShowExceptionMsg = false;
                                // The flag is read once under the class lock, and the rest of this
                                // case works from that snapshot even if the flag changes
                                // meanwhile.
                                lock (typeof(WatbusAPI))
                                {
                                        shouldShowExceptionMsg = WatbusAPI.showExceptionMessage;
                                }
                                string exceptionMessage = "";
                                if (shouldShowExceptionMsg)
                                {
                                    // The response's function-code byte is passed as the exception
                                    // code. With isWritingToDevice false, the detailed text is
                                    // kept instead of the collapsed write message.
                                    string exceptionType = GetExceptionType(functionCode, false);
                                    string deviceFunctionName = GetDeviceFunctionName(functionCodeList);
                                    byte functionRequestType = functionCodeList[(int)FrameStructures.MasterFunction.FunctionCode];
                                    exceptionMessage = "Exception: " + exceptionType + 
                                        ".\r\nFunction: " + deviceFunctionName + ".";

                                    // A single read rejected for an unsupported class, member or
                                    // instance, or for denied access, is recorded as a failed
                                    // element and logged instead of being passed to h. Every other
                                    // exception reply in this branch goes to h.
                                    if (isHideExceptionMessage(functionCode) && functionRequestType == (byte)WatbusEnumerations.WatbusFunction.WatbusFunctionReadSingle)
                                    {
                                        AddToFailedListAndLogException(exceptionType, functionCodeList);
                                    }
                                    else
                                    {
                                        mResponseExceptionEventHandler(exceptionMessage);
                                    }
                                }
                                else
                                {
                                    // With messages turned off, the failure is stored in
                                    // failedWriteSingleRequestList instead of being shown.
                                    bool isReadingPresentation = false;
                                    lock (typeof(WatbusAPI))
                                    {
                                        isReadingPresentation = WatbusAPI.isReadingControllerMemberPresentation;
                                    }

                                    int requestType = functionCodeList[(int)FrameStructures.MasterFunction.FunctionCode];
                                    string exceptionType = "";
                                    int offset = 0;
                                    // Read-single request frames hold class, member and instance
                                    // one byte later than the MasterFunction positions. For
                                    // example, the class id is read from Message_ClassId + 1, and
                                    // AddToFailedListAndLogException applies the same shift.
                                    if (isReadingPresentation && (byte)requestType == (byte)WatbusEnumerations.WatbusFunction.WatbusFunctionReadSingle)
                                    {
                                        exceptionType = "Other Exceptions";
                                        offset = 1;
                                    } else
                                    {
                                        // Passing true makes GetExceptionType return "Write
                                        // failure" for every code except out of range and access
                                        // denied.
                                        exceptionType = GetExceptionType(functionCode, true);
                                        if ((byte)requestType == (byte)WatbusEnumerations.WatbusFunction.WatbusFunctionReadSingle)
                                        {
                                            offset = 1;
                                        }
                                    }
                                    string deviceFunctionName = GetDeviceFunctionName(functionCodeList);
                                    exceptionMessage = "Exception: " + exceptionType + ".\r\nFunction: " + deviceFunctionName + ".";

                                    FrameStructures.FailedWriteSingleRquest tempFailedRequest = new FrameStructures.FailedWriteSingleRquest();
                                    tempFailedRequest.classID = functionCodeList[(int)FrameStructures.MasterFunction.Message_ClassId + offset];
                                    tempFailedRequest.memberID = functionCodeList[(int)FrameStructures.MasterFunction.Message_MemberId + offset];
                                    tempFailedRequest.instanceID = functionCodeList[(int)FrameStructures.MasterFunction.Message_InstanceId + offset];
                                    tempFailedRequest.exceptionCode = functionCode;
                                    tempFailedRequest.exceptionType = exceptionType;
                                    // The response's unique ID is kept so the entry can be tied
                                    // back to the reply that produced it.
                                    tempFailedRequest.responseId = responseFrame.frameUniqueID;
                                    lock (failedWriteSingleRequestList.SyncRoot)
                                    {
                                        // An entry is added only if the list does not already
                                        // contain an equal one, checked and added under the list's
                                        // SyncRoot so no other thread can add between the check
                                        // and the add.
                                        if (failedWriteSingleRequestList.Contains(tempFailedRequest) == false)
                                        {
                                            failedWriteSingleRequestList.Add(tempFailedRequest);
                                        }
                                    }
                                }
                                // Logged in both branches, whether the message was shown, hidden
                                // or stored.
                                ErrorLog.WriteLogLine("Process response thread: Exception response -> " + exceptionMessage);

                                break;
                        }

                        // The request buffer is freed once for every dequeued response, whatever
                        // route it took. After this call the pointer is invalid, so nothing may
                        // read requestSentAduFrame.aduFrame again or free it a second time.
                        Marshal.FreeHGlobal(responseFrame.requestSentAduFrame.aduFrame);
                        // The progress counter advances once per handled response, including
                        // exception replies.
                        UpdateResponseProgressCounter();
                    }
                    else
                    {
                        thdPctProcess = "No available responses in response queue.";
                        int count = 0;
                        lock (watbusRequestQueue.SyncRoot)
                        {
                            count = watbusRequestQueue.Count;
                        }
                        lock (typeof(WatbusAPI))
                        {
                            responseProcessed = false;
                        }
                        // Completion is checked only when no requests are waiting. The 10 ms pause
                        // gives a late reply time to land before the response queue is checked
                        // again.
                        if (count == 0)
                        {
                            Thread.Sleep(10);

                            // The locks are nested with the response queue's SyncRoot outside and
                            // the WatbusAPI type lock inside; any other code taking both should
                            // use the same order.
                            lock (watbusResponseQueue.SyncRoot)
                            {
                                if (watbusResponseQueue.Count == 0)
                                {
                                    lock (typeof(WatbusAPI))
                                    {
                                        // waitHandle is set only when the last received unique ID
                                        // equals the last sent one and communication has not
                                        // failed. responseProcessed is set back to false
                                        // immediately, so outside this block it reads false.
                                        if (receivedframeUniqueID == frameUniqueID && communicationFail == false)
                                        {
                                            responseProcessed = true;
                                            if (responseProcessed == true && count == 0)
                                            {
                                                responseProcessed = false;
                                                waitHandle.Set();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    lock (watbusRequestQueue.SyncRoot)
                    {
                        // Set whenever five or fewer requests are pending. For example, with 6
                        // pending it is not set on this pass, and with 5 it is; it is never reset
                        // here.
                        if (watbusRequestQueue.Count <= 5)
                        {
                            waitHandle5Requests.Set();
                        }
                    }

                    if (isDebugging == true)
					{
						DebugLog.WriteLogLine("ProcessResponseThread: ");
						DebugLog.WriteLogLine("    Last Process: " + thdPctProcess);
						DebugLog.WriteLogLine();
					}
					// Each pass handles at most one response and then sleeps 50 ms, which caps
					// throughput near 20 responses per second; a burst of 100 replies takes at
					// least about 5 s to drain.
					Thread.Sleep(50);
				}
			}
			catch (ThreadAbortException)
			{
				// Abort is the expected way this thread ends and is logged only when debugging.
				if (isDebugging == true)
				{
					DebugLog.WriteLogLine("ProcessResponseThread:");
                    DebugLog.WriteLogLine("    ThreadAbortException: User closed the window.");
					DebugLog.WriteLogLine();
				}
			}
            catch (Exception e)
            {
                // Any other exception reaching here ends the thread after it is logged. No later
                // responses are processed and waitHandle is no longer signalled.
                string errorMessage = "Exception in the ProcessResponseThread Method of WatbusAPI.cs. due to " + e.Message;
                ErrorLog.WriteLogLine(errorMessage);

                if (isDebugging == true)
                {
                    DebugLog.WriteLogLine("Exception in the ProcessResponseThread:");
                    DebugLog.WriteLogLine("    " + e.InnerException + ": " + e.Message);
                    DebugLog.WriteLogLine("    Last Process: " + thdPctProcess);
                    DebugLog.WriteLogLine();
                }
            }
		}

        /// <summary>
        /// Wraps the three ids in a menu element and defers to the element overload, so both
        /// overloads match entries the same way.
        /// </summary>
        public static bool IsFailedElement(int classId, int memberId, int instanceId)
        {

            return IsFailedElement(new FrameStructures.DeviceMenuInstanceElement { classID = classId, memberID = memberId, instanceID = instanceId });
        }

        /// <summary>
        /// Membership is decided by failedElementList.Contains, read under the same WatbusAPI type
        /// lock that AddToFailedListAndLogException holds when adding.
        /// </summary>
        public static bool IsFailedElement(FrameStructures.DeviceMenuInstanceElement menuInstanceElement)
        {
            bool returnBool = false;

            lock (typeof(WatbusAPI))
            {
                returnBool = failedElementList.Contains(menuInstanceElement);
            }

            return returnBool;
        }

        /// <summary>
        /// Takes the exception text and the copied request frame, adds the request's class, member
        /// and instance to failedElementList, and writes them to the error log. If the frame is too
        /// short to index, the exception is logged and no element is added.
        /// </summary>
        private static void AddToFailedListAndLogException(string exceptionMessage, byte[] aduFrame)
        {
            FrameStructures.DeviceMenuInstanceElement element = new FrameStructures.DeviceMenuInstanceElement();

            byte functionCode = 0;
            byte offset = 0;
            try
            {
                functionCode = aduFrame[(int)FrameStructures.MasterFunction.FunctionCode];
                // The same one-byte shift used for read-single requests in ProcessResponseThread;
                // every other request type is read at the MasterFunction positions unchanged.
                if (functionCode == (byte)WatbusEnumerations.WatbusFunction.WatbusFunctionReadSingle)
                {
                    offset = 1;
                }
                element.classID = aduFrame[(int)FrameStructures.MasterFunction.Message_ClassId + offset];
                element.memberID = aduFrame[(int)FrameStructures.MasterFunction.Message_MemberId + offset];
                element.instanceID = aduFrame[(int)FrameStructures.MasterFunction.Message_InstanceId + offset];
                lock (typeof(WatbusAPI))
                {
                    // Duplicates are skipped, so repeated failures of the same element leave a
                    // single entry, although each failure is still logged.
                    if (failedElementList.Contains(element) == false)
                    {
                        failedElementList.Add(element);
                    }
                }
                string errorMessage = "ProcessResponseThread Error Reading (AddToFailedListAndLogException):          Class [" + element.classID.ToString() +
                    "],          Member [" + element.memberID.ToString() +
                    "],          Instance [" + element.instanceID.ToString() +
                    "]         Failed with exception code [" + exceptionMessage +
                    "]";

                ErrorLog.WriteLogLine(errorMessage);
            }
            catch (Exception e)
            {
                string errorMessage = "Exception in the AddToFailedListAndLogException Method of WatbusAPI.cs. due to " + e.Message;
                ErrorLog.WriteLogLine(errorMessage);
            }
        }

        /// <summary>
        /// Returns true only for unsupported class, unsupported member, unsupported instance and
        /// access denied; every other code gives false.
        /// </summary>
        private static bool isHideExceptionMessage(int exceptionResponseCode)
        {
            bool returnBool = false;
            try
            {
                switch (exceptionResponseCode)
                {
                    case (byte)WatbusEnumerations.ExceptionResponsesType.UnsupportedClass:
                    case (byte)WatbusEnumerations.ExceptionResponsesType.UnsupportedMember:
                    case (byte)WatbusEnumerations.ExceptionResponsesType.UnsupportedInstance:
                    case (byte)WatbusEnumerations.ExceptionResponsesType.IllegalAccess:
                        returnBool = true;
                        break;
                    default:
                        returnBool = false;
                        break;
                }
            }
            catch (Exception e)
            {
                string errorMessage = "Exception in the isHideExceptionMessage Method of WatbusAPI.cs. due to " + e.Message;
                ErrorLog.WriteLogLine(errorMessage);
            }

            return returnBool;

        }

        /// <summary>
        /// Maps an exception code to display text. For example, EXCEPCODE_UNSUPPORTED_MEMBER gives
        /// "Unsupported Member" when reading and "Write failure" when writing. EXCEPCODE_OUTOFRANGE
        /// and ERR_ACCESS_DENIED keep their own text in both modes, and an unlisted code gives
        /// "Unknown exception code" or "Write failure".
        /// </summary>
        private static string GetExceptionType(int exceptionResponseCode, bool isWritingToDevice)
        {
            string outputString = "";
            bool writeFailed = false;
            try
            {
                switch (exceptionResponseCode)
                {
                    case (byte)WatbusEnumerations.ExceptionResponsesType.UnsupportedFunction:
                        outputString = "Unsupported Function";
                        writeFailed = true;
                        break;
                    case (byte)WatbusEnumerations.ExceptionResponsesType.UnsupportedClass:
                        outputString = "Unsupported Class";
                        writeFailed = true;
                        break;
                    case (byte)WatbusEnumerations.ExceptionResponsesType.UnsupportedSubcode:
                        outputString = "Unsupported Subcode";
                        writeFailed = true;
                        break;
                    case (byte)WatbusEnumerations.ExceptionResponsesType.UnsupportedMember:
                        outputString = "Unsupported Member";
                        writeFailed = true;
                        break;
                    case (byte)WatbusEnumerations.ExceptionResponsesType.UnsupportedInstance:
                        outputString = "Unsupported Instance";
                        writeFailed = true;
                        break;
                    case (byte)WatbusEnumerations.ExceptionResponsesType.UnsupportedAttribute:
                        outputString = "Unsupported Attribute";
                        writeFailed = true;
                        break;
                    case (byte)WatbusEnumerations.ExceptionResponsesType.DataOutOfRange:
                        outputString = "Setting out of range";
                        writeFailed = false;
                        break;
                    case (byte)WatbusEnumerations.ExceptionResponsesType.Cannotprocess:
                        outputString = "Can't process";
                        writeFailed = true;
                        break;
                    case (byte)WatbusEnumerations.ExceptionResponsesType.IllegalAccess:
                        outputString = "Parameter access is read-only";
                        writeFailed = false;
                        break;
                    default:
                        outputString = "Unknown exception code";
                        writeFailed = true;
                        break;
                }

                // writeFailed only matters in write mode, where it replaces the specific text with
                // the general one.
                if (isWritingToDevice)
                {
                    if (writeFailed == true)
                    {
                        outputString = "Write failure";
                    }
                }


            }
            catch (Exception e)
            {
                string errorMessage = "Exception in the GetExceptionType Method of WatbusAPI.cs. due to " + e.Message;
                ErrorLog.WriteLogLine(errorMessage);
            }

            return outputString;
        }

        /// <summary>
        /// Describes a request from its own frame, using the MasterFunction request positions
        /// rather than the response positions. Only the holding-register forms of single read,
        /// single write and class read are named; the IO-register forms fall to "Watbus unknown
        /// request". An unmatched discovery or UI sub-code returns an empty string, as does a frame
        /// too short to index.
        /// </summary>
        private static string GetDeviceFunctionName(byte[] functionCodeList)
        {
            string outputString = "";
            byte functionCode = 0;
            byte functionCode2 = 0;
            try
            {
                functionCode = functionCodeList[(int)FrameStructures.MasterFunction.FunctionCode];
                switch (functionCode)
                {
                    case (byte)WatbusEnumerations.WatbusFunction.WatbusFunctionVersion:   //version
                        outputString = "Watbus version request";
                        break;
                    case (byte)WatbusEnumerations.WatbusFunction.WatbusFunctionDiscovery:   //device discovery
                        // Discovery and UI-structure requests need the second byte at
                        // DiscoveryRequest to tell their sub-requests apart.
                        functionCode2 = functionCodeList[(int)FrameStructures.MasterFunction.DiscoveryRequest];
                        switch (functionCode2)
                        {
                            case (byte)WatbusEnumerations.WatBusDiscoverySubcode.DiscoverySubcodeFunctions:
                                outputString = "Watbus function discovery request";
                                break;
                            case (byte)WatbusEnumerations.WatBusDiscoverySubcode.DiscoverySubcodeClasses:
                                outputString = "Watbus function class discovery request";
                                break;
                            case (byte)WatbusEnumerations.WatBusDiscoverySubcode.DiscoverySubcodeInstances:
                                outputString = "Watbus class instances discovery request";
                                break;
                            case (byte)WatbusEnumerations.WatBusDiscoverySubcode.DiscoverySubcodeMembers:
                                outputString = "Watbus class member discovery request";
                                break;
                            case (byte)WatbusEnumerations.WatBusDiscoverySubcode.DiscoverySubcodeClassName:
                                outputString = "Watbus class name discovery request";
                                break;
                            case (byte)WatbusEnumerations.WatBusDiscoverySubcode.DiscoverySubcodeAttribute:
                                outputString = "Watbus class attribute discovery request";
                                break;
                        }
                        break;
                    case (byte)WatbusEnumerations.WatbusFunction.WatbusFunctionReadSingle:
                        outputString = "Watbus read single request";
                        break;
                    case (byte)WatbusEnumerations.WatbusFunction.WatbusFunctionWriteSingle:
                        outputString = "Watbus write single request";
                        break;
                    case (byte)WatbusEnumerations.WatbusFunction.WatbusFunctionReadClass:
                        outputString = "Watbus read class request";
                        break;
                    case (byte)WatbusEnumerations.WatbusFunction.WatbusFunctionGetEnrolled:   //enroll
                        outputString = "Watbus get enrolled request";
                        break;
                    case (byte)WatbusEnumerations.WatbusFunction.WatbusFunctionUIStructure:   //get modbus menu
                        functionCode2 = functionCodeList[(int)FrameStructures.MasterFunction.DiscoveryRequest];
                        switch (functionCode2)
                        {
                            case (byte)WatbusEnumerations.WatBusUISubCode.UISubcodePageList:
                                outputString = "Watbus UI structure page list request";
                                break;
                            case (byte)WatbusEnumerations.WatBusUISubCode.UISubcodePageName:
                                outputString = "Watbus UI structure page name request";
                                break;
                            case (byte)WatbusEnumerations.WatBusUISubCode.UISubcodeMenuList:
                                outputString = "Watbus UI structure menu list request";
                                break;
                            case (byte)WatbusEnumerations.WatBusUISubCode.UISubcodeMenuName:
                                outputString = "Watbus UI structure menu name request";
                                break;
                            case (byte)WatbusEnumerations.WatBusUISubCode.UISubcodeMenuInstances:
                                outputString = "Watbus UI structure menu instances request";
                                break;
                            case (byte)WatbusEnumerations.WatBusUISubCode.UISubcodeElementsList:
                                outputString = "Watbus UI structure menu instances elements list request";
                                break;
                            case (byte)WatbusEnumerations.WatBusUISubCode.UISubcodeSetupPageOrder:
                                outputString = "Watbus UI structure setup page order request";
                                break;
                        }
                        break;
                    default:
                        outputString = "Watbus unknown request";
                        break;
                }
            }
            catch (Exception e)
            {
                string errorMessage = "Exception in the GetDeviceFunctionName Method of WatbusAPI.cs. due to " + e.Message;
                ErrorLog.WriteLogLine(errorMessage);
            }
            return outputString;



        }

        /// <summary>
        /// Maps a bus address to a device number: 4 to 15 give 1 to 12, and 16 to 254 give 1 to
        /// 239; any other address is returned unchanged. For example, 20 gives 5. The two ranges
        /// overlap, since 4 and 16 both give 1, so the number alone does not identify the address.
        /// </summary>
        public static int GetDeviceIdFromAddress(int deviceAddress)
        {
            int returnInt = 0;

            if (4 <= deviceAddress && deviceAddress <= 15)
            {
                returnInt = deviceAddress - 3;
                return returnInt;
            }
            else if (16 <= deviceAddress && deviceAddress <= 254)
            {
                returnInt = deviceAddress - 15;
                return returnInt;
            }
            else
            {
                //failed
                return deviceAddress;
            }
        }
        

		/// <summary>
		/// Adds one instance, with an empty element list, to a menu for each instance ID in the
		/// reply. The existing list is not cleared first, so a repeated reply appends the same
		/// instances again.
		/// </summary>
		private static void AddMenuInstance	(FrameStructures.ResponseAduFrame getResponseAdu)
		{
			try
			{
				// The payload starts at byte 3 as interface set, menu ID and instance count,
				// followed by one byte per instance ID. For example, a count of 3 puts the IDs at
				// bytes 6, 7 and 8.
				int menuInstanceStartPos = 3;
				int interfaceSet = getResponseAdu.aduFrame[menuInstanceStartPos + 0];
				int menuId = getResponseAdu.aduFrame[menuInstanceStartPos + 1];
				int instanceCount = getResponseAdu.aduFrame[menuInstanceStartPos + 2];
				int firstInstancePos = menuInstanceStartPos + 3;
                FrameStructures.SearchPageIdForMenuId searchResult;
                searchResult.menuPosition = -1;
                searchResult.pagePosition = -1;
                // The search is given the menu ID from the reply, and on success fills in the page
                // and menu positions used to index devicePageList and that page's menuList. On
                // failure the reply is dropped without logging.
                bool validSearch = SearchPageIDForMenuID(menuId, ref searchResult);
                if (validSearch)
                {
                    for (int i = 0; i < instanceCount; i++)
                    {
                        // Each instance has its own try, so an index failure on one, such as a
                        // frame shorter than the count claims, is logged and the remaining
                        // instances are still attempted.
                        try
                        {
                            //Add the instance ID to the list of instances for this menu
                            FrameStructures.DeviceMenuInstance tmpMenuInstance = new FrameStructures.DeviceMenuInstance();
                            tmpMenuInstance.instanceID = getResponseAdu.aduFrame[i + firstInstancePos];
                            tmpMenuInstance.menuInstElementList = new ArrayList();
                            ((FrameStructures.DeviceMenu)((FrameStructures.DevicePage)devicePageList[searchResult.pagePosition]).menuList[searchResult.menuPosition]).menuInstanceList.Add(tmpMenuInstance);
                        }
                        catch (Exception e)
                        {
                            string errorMessage = "Exception in the AddMenuInstance Method of WatbusAPI.cs. due to " + e.Message;
                            ErrorLog.WriteLogLine(errorMessage);
                        }
                    }
                }
			}
			catch (Exception e)
			{
                string errorMessage = "Exception in the AddMenuInstance Method of WatbusAPI.cs. due to " + e.Message;
                ErrorLog.WriteLogLine(errorMessage);
			}
		}

		/// <summary>
		/// Fills one menu instance's element list from a reply whose payload starts at byte 3 as
		/// interface set, menu ID, instance ID and entry count. The page and menu are found the same
		/// way as in AddMenuInstance, and the instance is then found by its ID; if either lookup
		/// fails, nothing changes.
		/// </summary>
		private static void AddMenuElement(FrameStructures.ResponseAduFrame GetResponseAdu)
		{
            try
            {
                int i = -1;
                int menuInstanceStartPos = 3;
                int interfaceSet = GetResponseAdu.aduFrame[menuInstanceStartPos + 0];
                int menuId = GetResponseAdu.aduFrame[menuInstanceStartPos + 1];
                int instanceId = GetResponseAdu.aduFrame[menuInstanceStartPos + 2];
                int instanceCount = GetResponseAdu.aduFrame[menuInstanceStartPos + 3];
                // Entries begin at byte 7, just after the count byte.
                int firstInstancePos = menuInstanceStartPos + 3 + 1;
                FrameStructures.SearchPageIdForMenuId searchResult;
                searchResult.menuPosition = -1;
                searchResult.pagePosition = -1;
                bool validSearch = SearchPageIDForMenuID(menuId, ref searchResult);
                if (validSearch)
                {
                    i = SearchMenuInstanceID(((FrameStructures.DeviceMenu)((FrameStructures.DevicePage)devicePageList[searchResult.pagePosition]).menuList[searchResult.menuPosition]).menuInstanceList, instanceId);
                    if (i != -1)
                    {
                        ((FrameStructures.DeviceMenuInstance)((FrameStructures.DeviceMenu)((FrameStructures.DevicePage)devicePageList[searchResult.pagePosition]).menuList[searchResult.menuPosition]).menuInstanceList[i]).menuInstElementList.Clear();
                        for (int j = 0; j < instanceCount; j++)
                        {
                            try
                            {
                                // Only an entry whose marker byte equals 12 is read, with class,
                                // member and instance in the three bytes that follow it.
                                if (GetResponseAdu.aduFrame[j + firstInstancePos] == 12)
                                {
                                    FrameStructures.DeviceMenuInstanceElement tmpElement = new FrameStructures.DeviceMenuInstanceElement();
                                    tmpElement.classID = GetResponseAdu.aduFrame[j + firstInstancePos + 1];
                                    tmpElement.memberID = GetResponseAdu.aduFrame[j + firstInstancePos + 2];
                                    // An instance byte of 0xFF means the element takes the ID of
                                    // the menu instance it belongs to.
                                    if (GetResponseAdu.aduFrame[j + firstInstancePos + 3] == (byte)0xFF)
                                    {
                                        tmpElement.instanceID = instanceId;
                                    }
                                    else
                                    {
                                        tmpElement.instanceID = GetResponseAdu.aduFrame[j + firstInstancePos + 3];
                                    }
                                    lock (devicePageList.SyncRoot)
                                    {
                                        ((FrameStructures.DeviceMenuInstance)((FrameStructures.DeviceMenu)((FrameStructures.DevicePage)devicePageList[searchResult.pagePosition]).menuList[searchResult.menuPosition]).menuInstanceList[i]).menuInstElementList.Add(tmpElement);
                                        // The offset grows by 3 here while j grows by 1, so
                                        // consecutive entries with marker 12 are 4 bytes apart.
                                        // For example, the first marker is at byte 7 with its
                                        // class at 8, and the second marker is at byte 11. The
                                        // offset advances only for entries with marker 12.
                                        firstInstancePos = firstInstancePos + 3;
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                // Each entry has its own try, so one failed entry is logged and
                                // the loop continues with the next one.
                                string errorMessage = "Exception in the AddMenuElement Method of WatbusAPI.cs. due to " + e.Message;
                                ErrorLog.WriteLogLine(errorMessage);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                string errorMessage = "Exception in the AddMenuElement Method of WatbusAPI.cs. due to " + e.Message;
                ErrorLog.WriteLogLine(errorMessage);
            }
		}



	}
}
