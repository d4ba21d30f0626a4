/*
    This class uses watbusAPI class properties of WatBus Services and acts as a Service API to other upper layers

 */

using System;
using System.Collections;
using System.Threading;
using System.Windows.Forms;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary
{
    public partial class WatbusAPI
    {
        //Invoke it to Send a UI request
        public static void SendUIRequest(WatbusEnumerations.UIReqType uiReqType)
        {
            string errorstring = "";
            try
            {
                // Holds uiRequestQueue.SyncRoot for the whole switch and the enqueue, so the
                // matching done flag is already false when the request appears in the queue. The
                // lock order here is queue root first, then typeof(WatbusAPI); code that takes
                // both should keep that order.
                lock (uiRequestQueue.SyncRoot)
                {
                    // Each request type clears its own completion flag: DiscoveryAll clears
                    // isDiscoveryAllDone, UIStructure clears isUIstructureDone, and so on. Any
                    // type not listed is queued without touching a flag.
                    switch (uiReqType)
                    {
                        case WatbusEnumerations.UIReqType.DiscoveryAll:
                            lock (typeof(WatbusAPI))
                            {
                                isDiscoveryAllDone = false;
                            }
                            break;
                        case WatbusEnumerations.UIReqType.UIStructure:
                            lock (typeof(WatbusAPI))
                            {
                                isUIstructureDone = false;
                            }
                            break;
                        case WatbusEnumerations.UIReqType.DiscoveryForSelectedMenuInstance:
                            lock (typeof(WatbusAPI))
                            {
                                isDiscoveryForSelectedMenuInstanceDone = false;
                            }
                            break;
                        case WatbusEnumerations.UIReqType.DiscoveryForUIMenuElementListAndValue:
                            lock (typeof(WatbusAPI))
                            {
                                isDiscoveryForUIMenuElementListAndValueDone = false;
                            }
                            break;
                        case WatbusEnumerations.UIReqType.DiscoveryOnUpdateTimer:
                            lock (typeof(WatbusAPI))
                            {
                                isDiscoveryOnUpdateTimerDone = false;
                            }
                            break;
                        case WatbusEnumerations.UIReqType.DiscoveryForUnDiscoveredMenuInstance:
                            lock (typeof(WatbusAPI))
                            {
                                isReadDeviceForUnDiscoveredMenuInstanceDone = false;
                            }
                            break;
                        default:
                            break;
                    }
                    // The request is queued even for types the switch does not know. An exception
                    // here is only logged, so the caller gets no sign that the request was lost.
                    uiRequestQueue.Enqueue(uiReqType);
                }
             }
             catch (Exception e)
             {
                 // Errors are written to the log and swallowed; SendUIRequest has no return value
                 // to report them.
                 errorstring = "Exception in the SendUIRequest Method of WatbusAPI.cs. due to " + e.Message;
                 ErrorLog.WriteLogLine(errorstring);
             }
        }

        //Thread should be terminated before closing application    
        public static void TerminateThreads()
        {
            string errorString = "";
            try
            {
                // Each thread is aborted only if it was created, so this can be called before the
                // threads exist or more than once.
                if (readGUIReqThread != null)
                {
                    readGUIReqThread.Abort();
                }
                if (processResponseThread != null)
                {
                    processResponseThread.Abort();
                }
                // The debug lines are written only when isDebugging is set.
                if (isDebugging)
                {
                    DebugLog.WriteLogLine("Terminate Process Response Threads:");
                    DebugLog.WriteLogLine();
                }
                // Drops any frames still waiting to be sent, so a later session does not start by
                // sending old requests.
                watbusRequestQueue.Clear();
                lock (typeof(WatbusAPI))
                {
                    // Leaves responseProcessed true after the queue is emptied, under the same
                    // type lock that the request paths use when they clear it.
                    responseProcessed = true;
                }
            }
            catch (Exception e)
            {
                errorString = "Exception in the TerminateThreads Method of WatbusAPI.cs. due to " + e.Message;
                ErrorLog.WriteLogLine(errorString);
            }
        }

        //Invoke it to send a Request of watbus writableFrame type
        public static int WriteToQueue(ref FrameStructures.ReqAduFrame reqADUFrame)
        {
            string errorString = "";
            try
            {
                // Only the enqueue is guarded by the queue's own SyncRoot. Other code that
                // enqueues or dequeues frames must take the same root.
                lock (watbusRequestQueue.SyncRoot)
                {
                    watbusRequestQueue.Enqueue(reqADUFrame);
                }
            }
            catch (Exception e)
            {
                errorString = "Exception in the WriteToQueue Method of WatbusAPI.cs. due to " + e.Message;
                ErrorLog.WriteLogLine(errorString);
                // Returns 1 when an exception occurs and 0 on success, so callers compare against
                // 0 rather than using a bool.
                return 1;
            }

            return 0;
        }

        public static int WriteToQueue(ref FrameStructures.ReqAduFrame reqADUFrame, Parameter[] SentParameters)
        {
            string errorString = "";
            try
            {
                lock (watbusRequestQueue.SyncRoot)
                {
                    // Queues the frame under the queue lock and then records SentParameters in
                    // writeClassSentRequests. Each call adds exactly one entry to each queue.
                    watbusRequestQueue.Enqueue(reqADUFrame);
                }
                // This enqueue is outside the watbusRequestQueue lock. If it throws, the frame has
                // already been queued but the method still returns 1.
                writeClassSentRequests.Enqueue(SentParameters);
            }
            catch (Exception e)
            {
                errorString = "Exception in the WriteToQueue Method of WatbusAPI.cs. due to " + e.Message;
                ErrorLog.WriteLogLine(errorString);
                return 1;
            }

            return 0;
        }

        //Invoke it to Write a Single Member method of WatbusAPI Class
        public static bool WriteSingleMemberValue(FrameStructures.writeSingleRequestResponseFrame writeSingleRequestFrame,bool SendAsCelsius)
        {
            try
            {
                bool returnStatus = false;
                int length = writeSingleRequestFrame.memberValue.Length;
                // Resets the stored response IDs to -1, so a response left over from an earlier
                // write cannot pass the match check below unless a new response overwrites them.
                writeSingleResponse.classID = -1;
                writeSingleResponse.memberID = -1;
                writeSingleResponse.instanceID = -1;
                Parameter[] Params = null;
                // Loads the list of communication parameters. FindParameter then looks for the
                // written class, instance and member among them, returning -1 when none matches.
                bool ParamListReceived = FileAPI.GetCommParameters(ref Params);
                bool blSamebauddr = false;
                bool blCancel = false;
                int indexMatchingParam = Parameter.FindParameter((byte)writeSingleRequestFrame.classID, (byte)writeSingleRequestFrame.instanceID, (byte)writeSingleRequestFrame.memberID, Params);
                if (ParamListReceived)
                {
                    if (indexMatchingParam != -1)
                    {
                        //this is a communication parameter, which requires comm to restart
                        blSamebauddr = true;
                        // The warning is shown only when the list loaded and the written member is
                        // one of the communication parameters. Button2 (Cancel) is the default, so
                        // pressing Enter cancels the write.
                        if (MessageBox.Show("This Parameter (" + Params[indexMatchingParam].getMemberName() + ") is a setting for communicating with the device. Changing this value may result in loss of communication.\r\n\r\nDo you want to continue anyways?", "EZ-ZONE® CONFIGURATOR", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Cancel)
                        {
                            blCancel = true;
                        }
                    }
                }
                // A cancelled write sends nothing. Execution still falls through to the wait
                // below, and with the reset IDs the match check then fails and false is returned,
                // unless a response is stored meanwhile.
                if (!blCancel)
                {
                    // Sends to the current targetAddress. SendAsCelsius is passed through
                    // unchanged to the request layer.
                    WatbusRequestAPI.WatBusWriteSingleReq(targetAddress, writeSingleRequestFrame.classID, writeSingleRequestFrame.memberID, writeSingleRequestFrame.instanceID, writeSingleRequestFrame.memberRepresentation, writeSingleRequestFrame.memberValue, SendAsCelsius);
                    lock (typeof(WatbusAPI)) //will wait for an other thread to finish its execution
                    {
                        responseProcessed = false;
                    }
                    // Communication parameters get extra handling after the write request has been
                    // sent, because the device may stop answering at its old settings.
                    if (blSamebauddr)
                    {
                        //this is a communication parameter, which requires comm to restart
                        try
                        {
                            // For "Standard Bus Address", the new target is built from the written
                            // bytes. BitConverter.ToString gives hex pairs joined by hyphens: a
                            // single byte 0x05 gives "05", which parses to 5, so targetAddress
                            // becomes 20. Multi-byte values make int.Parse throw, and control
                            // goes to the catch below.
                            if (Params[indexMatchingParam].getMemberName() == "Standard Bus Address")
                            {
                                //reconnect appropriately
                                lock (typeof(WatbusAPI))
                                {
                                    int newSBA = int.Parse(BitConverter.ToString(writeSingleRequestFrame.memberValue, 0), System.Globalization.NumberStyles.HexNumber);
                                    // Stored under the type lock because other code reads
                                    // targetAddress. The restore message further down subtracts
                                    // the same 15 to show the bus address again.
                                    WatbusAPI.targetAddress = newSBA + 15;
                                }
                            }
                            // Only "User Settings Restore" gets the address reminder. Every other
                            // communication parameter, including "Standard Bus Address" after its
                            // target update, reaches the else branch, which shows the rescan
                            // message and sets recreateTree.
                            if (Params[indexMatchingParam].getMemberName() == "User Settings Restore")
                            {
                                // Shows the bus address that matches the current target, for
                                // example 5 when targetAddress is 20.
                                MessageBox.Show("Please make sure the device's address is set to " + (targetAddress - 15) + ", and the comm protocol is set to Standard.  Otherwise you may have to rescan for this device.", "EZ-ZONE® CONFIGURATOR", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                            }
                            else
                            {
                                MessageBox.Show("Unable to reconnect, please rescan for device.", "EZ-ZONE® CONFIGURATOR", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                                EditSettingsOnLine.recreateTree = true;
                            }
                        }
                        catch
                        {
                            // Any failure in the reconnect handling, such as a parse error on the
                            // new address, ends with the same rescan message and tree rebuild
                            // flag.
                            MessageBox.Show("Unable to reconnect, please rescan for device.", "EZ-ZONE® CONFIGURATOR", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                            EditSettingsOnLine.recreateTree = true;
                        }
                    }
                }
                // responseProcessed is cleared again here, on both the sent and the cancelled
                // path, just before WaitForResponse is called.
                lock (typeof(WatbusAPI)) //will wait for an other thread to finish its execution
                {
                    responseProcessed = false;
                }
                WaitForResponse();
                 
                // The response fields are read under the type lock. The value is stored only when
                // class, member, instance and representation all match the request, so a reply for
                // a different member is ignored.
                lock (typeof(WatbusAPI))
                {
                    /*
                     * check for valid response and update value in devices class list
                     */
                    if (writeSingleRequestFrame.classID == writeSingleResponse.classID &&
                        writeSingleRequestFrame.memberID == writeSingleResponse.memberID &&
                        writeSingleRequestFrame.instanceID == writeSingleResponse.instanceID &&
                        writeSingleRequestFrame.memberRepresentation == writeSingleResponse.memberRepresentation)
                    {
                        /*minus 1 is added to length because first byte of value gets trimmed
                          and is not the part of value that is to be reflected thus length is one less
                         */
                        int startIndex = 0;
                        // For representation codes 7, 9, 10 and 15, the first byte is dropped
                        // before the value is stored. For example, a 5-byte value with code 7
                        // stores response bytes 1 to 4 as a 4-byte array.
                        if (writeSingleRequestFrame.memberRepresentation == 7 ||
                            writeSingleRequestFrame.memberRepresentation == 9 ||
                            writeSingleRequestFrame.memberRepresentation == 10 ||
                            writeSingleRequestFrame.memberRepresentation == 15)
                        {
                            startIndex = 1;
                        }
                        // The length comes from the request but the bytes come from
                        // writeSingleResponse.memberValue. A shorter response throws
                        // IndexOutOfRangeException, which the outer catch turns into a false
                        // return.
                        byte[] memberValue = new byte[length - startIndex];
                        for (int l = startIndex; l < length; l++)
                        {
                            memberValue[l - startIndex] = writeSingleResponse.memberValue[l];
                        }
                        returnStatus = true;

                        // The method result is whether the cached member value in deviceClassList
                        // was found and replaced, not only whether the device answered.
                        returnStatus = UpdateDeviceClassMemberValue(
                                                      writeSingleResponse.classID,
                                                      writeSingleResponse.memberID,
                                                      writeSingleResponse.instanceID,
                                                      memberValue
                                        );
                    }
                }

                return returnStatus;
            }
            catch (Exception e)
            {
                string errorstring = "Exception in the WriteSingleMemberValue Method of WatbusAPI.cs. due to " + e.Message;
                ErrorLog.WriteLogLine(errorstring);
                // Any exception, including one from the message boxes or the reconnect path
                // outside its inner catch, is logged and reported as false.
                return false;
            }
        }

        //Invoke it to Write a Single Member method of WatbusAPI Class
        public static bool WriteSingleMemberValueOffline(FrameStructures.writeSingleRequestResponseFrame offlineWriteSingleRequestFrame)
        {
            bool returnStatus = false;
            try
            {
                returnStatus = false;
                // Lets pending window messages run before the update, so the form keeps responding
                // while offline values are written.
                Application.DoEvents();
                int startIndex = 0;
                // Uses the same first-byte trimming rule as the online write, but takes the bytes
                // from the request itself, because no device is contacted.
                if (offlineWriteSingleRequestFrame.memberRepresentation == 7 ||
                    offlineWriteSingleRequestFrame.memberRepresentation == 9 ||
                    offlineWriteSingleRequestFrame.memberRepresentation == 10 ||
                    offlineWriteSingleRequestFrame.memberRepresentation == 15)
                {
                    startIndex = 1;
                }
                int length = offlineWriteSingleRequestFrame.memberValue.Length;
                // A zero-length value with a trimming representation gives length -1 here, which
                // throws; the exception is logged and false is returned.
                byte[] memberValue = new byte[length - startIndex];
                for (int l = startIndex; l < length; l++)
                {
                    memberValue[l - startIndex] = offlineWriteSingleRequestFrame.memberValue[l];
                }
                // The only effect of an offline write is this change to the cached
                // deviceClassList.
                returnStatus = UpdateDeviceClassMemberValue(
                                              offlineWriteSingleRequestFrame.classID,
                                              offlineWriteSingleRequestFrame.memberID,
                                              offlineWriteSingleRequestFrame.instanceID,
                                              memberValue
                                );


                return returnStatus;
            }
            catch (Exception e)
            {
                string errorstring = "Exception in the WriteSingleMemberValueOffline Method of WatbusAPI.cs. due to " + e.Message;
                ErrorLog.WriteLogLine(errorstring);
                return false;
            }
        }

        /// <summary>
        /// Walks class, then instance, then member using the Search helpers, each of which returns
        /// -1 when nothing is found. Any miss leaves the stored value untouched and returns false.
        /// </summary>
        private static bool UpdateDeviceClassMemberValue(int classID, int memberID, int instanceID, byte[] memberVlue)
        {
            bool returnStatus = false;
            int classListIndex, instanceListIndex, memberValueIndex;
            try
            {
                // The class index is looked up before the deviceClassList lock is taken. The
                // instance and member lookups and the write happen inside it.
                classListIndex = SearchClassID(classID);
                if (classListIndex != -1)
                {
                    lock (deviceClassList.SyncRoot)
                    {
                        instanceListIndex = SearchInstanceID(((FrameStructures.DeviceClass)deviceClassList[classListIndex]).instanceList, instanceID);
                        if (instanceListIndex != -1)
                        {
                            // Searches the instance's memberValAndAttribute list for memberID.
                            // That list holds the cached value that the tree and the writes share.
                            memberValueIndex = SearchMemberID(((FrameStructures.DeviceClassInst)((FrameStructures.DeviceClass)deviceClassList[classListIndex]).instanceList[instanceListIndex]).memberValAndAttribute, memberID);
                            if (memberValueIndex != -1)
                            {
                                // Clears the member's byte list and then appends each byte, so
                                // afterwards the stored value has exactly the length of the array
                                // passed in. An empty array leaves an empty value and still
                                // returns true.
                                try
                                {
                                    ((FrameStructures.DeviceClassMemberValAndAttribute)(((FrameStructures.DeviceClassInst)((FrameStructures.DeviceClass)deviceClassList[classListIndex]).instanceList[instanceListIndex]).memberValAndAttribute[memberValueIndex])).memberValue.Clear();
                                    for (int i = 0; i < memberVlue.Length; i++)
                                    {
                                        ((FrameStructures.DeviceClassMemberValAndAttribute)(((FrameStructures.DeviceClassInst)((FrameStructures.DeviceClass)deviceClassList[classListIndex]).instanceList[instanceListIndex]).memberValAndAttribute[memberValueIndex])).memberValue.Add(memberVlue[i]);
                                    }
                                    // True is set only after every byte has been added. An
                                    // exception partway through is logged and the method returns
                                    // false with a partly filled list.
                                    returnStatus = true;
                                }
                                catch (Exception exp)
                                {
                                    string errorstring = @"Exception in the
                                     UpdateDeviceClassMemberValue Method of
                                     WatbusAPI.cs. due to " + exp.Message;
                                    ErrorLog.WriteLogLine(errorstring);
                                    returnStatus = false;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                string errorstring = "Exception in the UpdateDeviceClassMemberValue Method of WatbusAPI.cs. due to " + e.Message;
                ErrorLog.WriteLogLine(errorstring);
            }
            // Exceptions from the lookups are logged by the outer catch, and the method returns
            // whatever returnStatus held at that point.
            return returnStatus;
        }
        /*
     * Discover the Device's UI Structure
     */
        public static void CreateUIStructure()
        {
            // Discovery runs in strict stages, each waiting for responses before the next reads
            // devicePageList: page order, then page names and menu lists, then menu names and
            // instance lists, then device name, temperature unit, firmware revision and class
            // instances. The progress shares 5, 20, 70 and 5 add up to 100.
            FrameStructures.DevicePage devicePage;
            int pageIndex, pageCount;
            int menuIndex, menuCount, menuID, interfaceSet;
            // Interface set 1 is used for the page and menu requests; the single member reads
            // below use readInterfaceSet 2.
            int deviceInterfaceSet = 1;
            int ClassID, MemberID, InstanceID;
            // The lookup fills this array as class, instance, member. Note that
            // WatBusReadSingleReq takes them in class, member, instance order.
            int[] ClassMemberInstanceIDFromXML = new int[3];
            menuCount = 0;
            //reset variables
            lock (typeof(WatbusAPI))
            {
                // Clearing both lists at the start means each stage sees only pages and failures
                // from this run. Responses to the requests below fill devicePageList again.
                devicePageList.Clear();
                failedElementList.Clear();
            }
            //Initialize Progress Counter
            InitProgressCounter();
            //call api to get pageID list
            SetProgressRatio(5, 1);
            try
            {
                // If queuing fails, the error is logged and the method still waits. An empty
                // devicePageList then makes the page and menu stages skip their requests.
                WatbusRequestAPI.WatBusSetupPageOrderReq(targetAddress, deviceInterfaceSet);
                lock (typeof(WatbusAPI))
                {
                    responseProcessed = false;
                }
            }
            catch (Exception exception)
            {
                string errorString = @"Exception in the CreateUIStructure Method
                    of WatbusAPI.cs. due to " + exception.Message;
                ErrorLog.WriteLogLine(errorString);
            }
            WaitForResponse();
            lock (devicePageList.SyncRoot)
            {
                //call api to get page name and menu list
                try
                {
                    // With no pages, neither requests nor a new ratio are set, and the stage only
                    // waits.
                    if (devicePageList.Count > 0)
                    {
                        pageCount = devicePageList.Count;
                        // Two requests per page, name and menu list, share 20 percent. For
                        // example, with 3 pages each response adds 20 / 6, about 3.33.
                        SetProgressRatio(20, pageCount * 2);
                        //get page name and menu list for each page
                        for (pageIndex = 0; pageIndex < pageCount; pageIndex++)
                        {
                            devicePage = (FrameStructures.DevicePage)devicePageList[pageIndex];
                            // Both requests for every page are queued while
                            // devicePageList.SyncRoot is held. Responses that update the list have
                            // to take that lock too, so they wait until queuing ends.
                            WatbusRequestAPI.WatBusPageNameReq(targetAddress, devicePage.pageID);
                            WatbusRequestAPI.WatBusListOfMenusReq(targetAddress, deviceInterfaceSet, devicePage.pageID);
                            lock (typeof(WatbusAPI))
                            {
                                responseProcessed = false;
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    string errorString = "Exception in the CreateUIStructure Method of WatbusAPI.cs. due to " + exception.Message;
                    ErrorLog.WriteLogLine(errorString);
                }
            }
            // The menu stage below reads devicePage.menuList, which is filled by the menu list
            // responses, so it must follow this wait.
            WaitForResponse();
            lock (devicePageList.SyncRoot)
            {
                //call api to get menu name and menuInstance list
                try
                {
                    if (devicePageList.Count > 0)
                    {
                        /*before getting instance list and name,*
                         * calculate number of menus for each page*
                         */
                        menuCount = GetMenuCount();
                        // Two requests per menu, name and instance list, share 70 percent. With no
                        // menus at all, the ratio is infinite rather than an error, because the
                        // division is done in double.
                        SetProgressRatio(70, menuCount * 2);
                        //get menu name and instance list for each menu
                        for (pageIndex = 0, pageCount = devicePageList.Count; pageIndex < pageCount; pageIndex++)
                        {
                            devicePage = (FrameStructures.DevicePage)devicePageList[pageIndex];
                            // menuCount is reused as the loop bound of each page, after it has
                            // been used for the ratio above.
                            for (menuIndex = 0, menuCount = devicePage.menuList.Count; menuIndex < menuCount; menuIndex++)
                            {
                                menuID = ((FrameStructures.DeviceMenu)devicePage.menuList[menuIndex]).menuID;
                                interfaceSet = ((FrameStructures.DeviceMenu)devicePage.menuList[menuIndex]).interfaceSet;
                                //Make request to read menu name and instance list
                                WatbusRequestAPI.WatBusMenuNameReq(targetAddress, menuID);
                                // The menu's own interfaceSet, taken from its menu list entry, is
                                // sent rather than the fixed deviceInterfaceSet.
                                WatbusRequestAPI.WatBusMenusInstanceReq(targetAddress, interfaceSet, menuID);
                                lock (typeof(WatbusAPI))
                                {
                                    responseProcessed = false;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    string errorString = "Exception in the CreateUIStructure Method of WatbusAPI.cs. due to " + ex.Message;
                    ErrorLog.WriteLogLine(errorString);
                }
            }
            //read device classes
            WaitForResponse();
            try
            {
                // The three single reads and the discovery requests are queued together and
                // awaited by the single WaitForResponse after this block.
                int readInterfaceSet = 2;

                //read device name
                SetProgressRatio(5, 7);
                // Each read is queued only when the named entry is found by
                // GetClassMemberInstanceIDFromXML. A missing name skips that read without an
                // error.
                bool responseValue = FileAPI.GetClassMemberInstanceIDFromXML("Device Name", ref ClassMemberInstanceIDFromXML);
                if (responseValue)
                {
                    ClassID = ClassMemberInstanceIDFromXML[0];
                    InstanceID = ClassMemberInstanceIDFromXML[1];
                    MemberID = ClassMemberInstanceIDFromXML[2];
                    // The trailing false is passed through to the read request as given.
                    WatbusRequestAPI.WatBusReadSingleReq(targetAddress, readInterfaceSet, ClassID, MemberID, InstanceID, false);
                }

                //read temperature unit
                ClassMemberInstanceIDFromXML = new int[3];
                responseValue = FileAPI.GetClassMemberInstanceIDFromXML("Temperature Unit", ref ClassMemberInstanceIDFromXML);
                if (responseValue)
                {
                    ClassID = ClassMemberInstanceIDFromXML[0];
                    InstanceID = ClassMemberInstanceIDFromXML[1];
                    MemberID = ClassMemberInstanceIDFromXML[2];
                    WatbusRequestAPI.WatBusReadSingleReq(targetAddress, readInterfaceSet, ClassID, MemberID, InstanceID, false);
                }

                //read firmware revision
                ClassMemberInstanceIDFromXML = new int[3];
                responseValue = FileAPI.GetClassMemberInstanceIDFromXML("Firmware Revision", ref ClassMemberInstanceIDFromXML);
                if (responseValue)
                {
                    ClassID = ClassMemberInstanceIDFromXML[0];
                    InstanceID = ClassMemberInstanceIDFromXML[1];
                    MemberID = ClassMemberInstanceIDFromXML[2];
                    WatbusRequestAPI.WatBusReadSingleReq(targetAddress, readInterfaceSet, ClassID, MemberID, InstanceID, false);
                }

                lock (typeof(WatbusAPI))
                {
                    // isClassInstanceDiscovery stays true from before the discovery requests are
                    // queued until their responses have been awaited below.
                    isClassInstanceDiscovery = true;
                }
                //Discover the class instances

                WatbusAPI.DiscoverClassInstance();

            }
            catch (Exception exception)
            {
                string errorString = "Exception in the CreateUIStructure Method of WatbusAPI.cs. due to " + exception.Message;
                ErrorLog.WriteLogLine(errorString);
            }
            // This wait covers the three single reads as well as the instance discovery requests.
            WaitForResponse();

            lock (typeof(WatbusAPI))
            {
                // Cleared even if queuing failed, so the flag never outlives this method. The bar
                // is then forced to 100 whatever was actually counted.
                isClassInstanceDiscovery = false;
            }
            //indicate that process is completed by setting progressbar to full
            StopResponseProgress();
        }

        /// <summary>
        /// Sends one instance discovery request for each of the five named classes that
        /// GetClassMemberInstanceIDFromXML can resolve. Requests go out in the order listed here.
        /// </summary>
        private static void DiscoverClassInstance()
        {
            // Only element 0 is read, and it is used as the class ID. The same array is reused for
            // each lookup, so a failed lookup simply skips its request.
            int[] ClassMemberInstanceIDFromXML = new int[1];
            if (FileAPI.GetClassMemberInstanceIDFromXML("Analog Input", ref ClassMemberInstanceIDFromXML))
            {
                WatbusRequestAPI.WatBusInstanceDiscoveryReq(targetAddress, ClassMemberInstanceIDFromXML[0]);
            }
            if (FileAPI.GetClassMemberInstanceIDFromXML("Digital IO", ref ClassMemberInstanceIDFromXML))
            {
                WatbusRequestAPI.WatBusInstanceDiscoveryReq(targetAddress, ClassMemberInstanceIDFromXML[0]);
            }
            if (FileAPI.GetClassMemberInstanceIDFromXML("Control Loop", ref ClassMemberInstanceIDFromXML))
            {
                WatbusRequestAPI.WatBusInstanceDiscoveryReq(targetAddress, ClassMemberInstanceIDFromXML[0]);
            }
            if (FileAPI.GetClassMemberInstanceIDFromXML("Limit", ref ClassMemberInstanceIDFromXML))
            {
                WatbusRequestAPI.WatBusInstanceDiscoveryReq(targetAddress, ClassMemberInstanceIDFromXML[0]);
            }
            if (FileAPI.GetClassMemberInstanceIDFromXML("Profile Count", ref ClassMemberInstanceIDFromXML))
            {
                WatbusRequestAPI.WatBusInstanceDiscoveryReq(targetAddress, ClassMemberInstanceIDFromXML[0]);
            }
        }
        /*
        //Initialize the response process bar as not increments
        */
        public static void InitProgressCounter()
        {
            // Both the counter and the ratio are reset together under the type lock. A later
            // update therefore adds nothing until SetProgressRatio sets a new ratio.
            lock (typeof(WatbusAPI))
            {
                responseProcessProgressCounterRatio = 0;
                responseProcessProgressCounter = 0;
            }
        }

        //Sets the progress interval in the response Process Progress Bar
        private static void SetProgressRatio(double percentageOfProgressbar, int parameterCount)
        {
            double prgrssCounterRatio;
            string errorString;
            try
            {
                // The ratio is this stage's share of the bar divided by the number of responses
                // expected for it. For example, SetProgressRatio(70, 10) makes each response add
                // 7.
                prgrssCounterRatio = percentageOfProgressbar / parameterCount;

                lock (typeof(WatbusAPI))
                {
                    responseProcessProgressCounterRatio = prgrssCounterRatio;
                }
            }
            catch (Exception e)
            {
                errorString = "Exception in the SetProgressRatio Method of WatbusAPI.cs. due to " + e.Message;
                ErrorLog.WriteLogLine(errorString);
            }
        }

        //Updates the response process progress counter
        private static void UpdateResponseProgressCounter()
        {
            string errorString;
            try
            {
                lock (typeof(WatbusAPI))
                {
                    // Each call adds the current ratio, so one stage's share is used up only when
                    // the number of calls equals the count passed to SetProgressRatio.
                    responseProcessProgressCounter += responseProcessProgressCounterRatio;
                }
            }
            catch (Exception e)
            {
                errorString = @"Exception in the 
                    UpdateResponseProgressCounter Method of WatbusAPI.cs.
                    due to " + e.Message;
                ErrorLog.WriteLogLine(errorString);
            }
        }

        //Gets the response process progress counter
        public static int GetResponseProgressCounter()
        {
            int progressCounter = 0;
            string errorString;
            try
            {  
                lock (typeof(WatbusAPI))
                {
                    // The fractional counter is truncated toward zero, so 3.33 reads as 3; the bar
                    // shows full only after StopResponseProgress sets 100.
                    progressCounter = (int)responseProcessProgressCounter;
                }
            }
            catch (Exception e)
            {
                errorString = @"Exception in the GetResponseProgressCounter
                    Method of WatbusAPI.cs. due to " + e.Message;
                ErrorLog.WriteLogLine(errorString);
            }
            return progressCounter;

        }

        //Sets the response process progress bar as full
        private static void StopResponseProgress()
        {
            string errorString;
            try
            {
                lock (typeof(WatbusAPI))
                {
                    // Sets 100 directly, so the bar reads full even when fewer responses than
                    // expected were counted.
                    responseProcessProgressCounter = 100;
                }
            }
            catch (Exception e)
            {
                errorString = @"Exception in the StopResponseProgress
                    Method of WatbusAPI.cs. due to " + e.Message;
                ErrorLog.WriteLogLine(errorString);
            }
        }

        //computes no of menus of all pages
        private static int GetMenuCount()
        {
            // Sums menuList.Count over all pages. It returns 0 when there are no pages or when an
            // exception is logged before any menus were counted.
            int menuCount = 0;
            int pageCount;
            FrameStructures.DevicePage devicePage;
            int pageIndex, pageListCount;
            string errorString;

            try
            {
                pageCount = 0;
                // CreateUIStructure calls this while already holding devicePageList.SyncRoot.
                // Monitor locks are reentrant for the same thread, so these nested locks do not
                // block.
                lock (devicePageList.SyncRoot)
                {
                    pageCount = devicePageList.Count;
                }
                if (pageCount > 0)
                {
                    for (pageIndex = 0; pageIndex < pageCount; pageIndex++)
                    {
                        // The lock is taken only to fetch each page; its menuList is counted after
                        // the lock is released.
                        lock (devicePageList.SyncRoot)
                        {
                            devicePage = (FrameStructures.DevicePage)devicePageList[pageIndex];
                        }
                        pageListCount = devicePage.menuList.Count;
                        menuCount = menuCount + pageListCount;
                    }
                }
            }
            catch (Exception e)
            {
                errorString = "Exception in the GetMenuCount Method of WatbusAPI.cs. due to " + e.Message;
                ErrorLog.WriteLogLine(errorString);
            }
            return menuCount;
        }

        //computes no of instances of all menus
        private static int GetMenuInstanceCount()
        {
            // Counts only menu instances whose menuInstElementList is still empty, that is,
            // instances whose elements have not been filled in yet.
            int menuInstanceCount = 0;
            int pageCount;
            FrameStructures.DevicePage devicePage;
            FrameStructures.DeviceMenu deviceMenu;
            FrameStructures.DeviceMenuInstance deviceMenuInst;
            int pageIndex, pageListCount, menuIndex, menuListCount, menuInstanceListcount;
            string errorString;

            try
            {
                pageCount = 0;
                lock (devicePageList.SyncRoot)
                {
                    pageCount = devicePageList.Count;
                }
                if (pageCount > 0)
                {
                    for (pageIndex = 0; pageIndex < pageCount; pageIndex++)
                    {
                        lock (devicePageList.SyncRoot)
                        {
                            devicePage = (FrameStructures.DevicePage)devicePageList[pageIndex];
                        }
                        for (menuIndex = 0, pageListCount = devicePage.menuList.Count; menuIndex < pageListCount; menuIndex++)
                        {
                            deviceMenu = (FrameStructures.DeviceMenu)devicePage.menuList[menuIndex];
                            for (menuInstanceListcount = deviceMenu.menuInstanceList.Count,
                                 menuListCount = 0;
                                 menuListCount < menuInstanceListcount;
                                 menuListCount++)
                            {
                                deviceMenuInst = (FrameStructures.DeviceMenuInstance)deviceMenu.menuInstanceList[menuListCount];
                                // An instance with any elements is not counted, so calling this
                                // again after elements have been read gives a smaller number.
                                if (deviceMenuInst.menuInstElementList.Count == 0)
                                {
                                    menuInstanceCount++;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                errorString = "Exception in the GetMenuInstanceCount Method of WatbusAPI.cs. due to " + e.Message;
                ErrorLog.WriteLogLine(errorString);
            }
            return menuInstanceCount;
        }

        /// <summary>
        /// Totals the elements of every menu instance by asking GetInstanceElements for each menu
        /// ID and instance ID pair, walking all pages and menus.
        /// </summary>
        private static int GetMenuInstanceElementListCount()
        {
            int elementCount = 0;
            int devicePageCount = 0;
            FrameStructures.DevicePage devicePage;
            FrameStructures.DeviceMenu deviceMenu;
            FrameStructures.DeviceMenuInstance deviceMenuInstance;
            int menuPageIndex, pageMenuCount, menuIndex, menuCount, instanceIndex;
            int menuID, instanceID, instanceElementCount;
            ArrayList instanceElementList;
            bool rStatus;
            string errorString;

            try
            {
                devicePageCount = 0;
                lock (devicePageList.SyncRoot)
                {
                    devicePageCount = devicePageList.Count;
                }
                if (devicePageCount > 0)
                {
                    for (menuPageIndex = 0; menuPageIndex < devicePageCount; menuPageIndex++)
                    {
                        lock (devicePageList.SyncRoot)
                        {
                            devicePage = (FrameStructures.DevicePage)devicePageList[menuPageIndex];
                        }
                        for (pageMenuCount = devicePage.menuList.Count, menuIndex = 0;
                             menuIndex < pageMenuCount;
                             menuIndex++)
                        {
                            deviceMenu = (FrameStructures.DeviceMenu)devicePage.menuList[menuIndex];
                            menuID = deviceMenu.menuID;
                            for (menuCount = deviceMenu.menuInstanceList.Count, instanceIndex = 0;
                                 instanceIndex < menuCount;
                                 instanceIndex++)
                            {
                                deviceMenuInstance = (FrameStructures.DeviceMenuInstance)deviceMenu.menuInstanceList[instanceIndex];
                                instanceID = deviceMenuInstance.instanceID;
                                // A fresh list is used for each instance, so counts from one
                                // instance never carry into the next.
                                instanceElementList = new ArrayList();
                                // Only instances for which GetInstanceElements returns true add to
                                // the total; the others are skipped without an error.
                                rStatus = GetInstanceElements(menuID, instanceID, ref instanceElementList);
                                if (rStatus)
                                {
                                    instanceElementCount = instanceElementList.Count;
                                    // For example, three instances with 4, 0 and 6 elements give a
                                    // total of 10.
                                    elementCount = elementCount + instanceElementCount;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                errorString = "Exception in the GetMenuInstanceCount Method of WatbusAPI.cs. due to " + e.Message;
                ErrorLog.WriteLogLine(errorString);
            }
            return elementCount;
        }
    }
}
