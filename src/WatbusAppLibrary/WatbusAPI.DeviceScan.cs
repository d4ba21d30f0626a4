/*
 * Discovers controllers on the selected communications port and inspects them through a native bus
 * library. Initialize must run first: it creates the shared queues and lists, loads the 32- or
 * 64-bit library, binds its init, write-response and uninit entry points and then calls
 * CreateThreadProc. Sniffer builds the scan address range, brings the library up on the selected
 * port and hands the range to SniffOnNetwork, which sends one read per address and waits for the
 * replies to drain. DiscoveryAll walks one device's classes, instances and members in three
 * batched request rounds, and CheckCompatibility compares model numbers against a mask. Shared
 * state lives in static fields guarded by locks on type objects and list SyncRoots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;
namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary
{
    /// <summary>
    /// WatbusAPI provides functions for handling high level requests and serveice all Watbus lower commands
    /// WatbusAPI uses the function exported by WatbusAppDLL to do the low level Watbus request and response handling
    /// WatbusAPI is also resposible for various functions needed by direct UI interaction
    /// </summary>
    public partial class WatbusAPI
    {

        #region Event Publishers
        /// <summary>occurs when a communication failure is detected</summary>
        public static event CommFailureEventHandler commFailureEvent
        {
            // Synchronized on a static accessor locks the WatbusAPI type object, the same monitor
            // that the lock(typeof(WatbusAPI)) blocks below take, so subscribing waits for any of
            // those blocks to finish.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                WatbusAPI.mCommFailureEventHandeler += value;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                WatbusAPI.mCommFailureEventHandeler -= value;
            }
        }

        /// <summary>occurs when a watbus response is unable to process</summary>
        public static event ResponseExceptionEventHandler responseExceptionEvent
        {
            // Same type-object lock as the other accessors, so adding and removing handlers for
            // this event never overlap with each other or with those blocks.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                WatbusAPI.mResponseExceptionEventHandler += value;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                WatbusAPI.mResponseExceptionEventHandler -= value;
            }
        }

        /// <summary>Occurs when we try to initilize MSTP network</summary>
        public static event MSTPInitializationEventHandler mstpInitializationEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                mMSTPInitializationEventHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mMSTPInitializationEventHandler -= value;
            }
        }
        #endregion

        /// <summary>
        /// This is designed for devices that are not designed in the device map.
        /// This includes remote user interface devices and future watbus devices.
        /// 
        /// The mask is compared character by character and the number of matching,
        /// configurable and bad characters is counted to judge the compatibility.
        /// </summary>
        public static WatbusEnumerations.Compatiblity CheckCompatibility(string deviceModelMaskMap,
            string deviceModelNumberMap, string offConfigModelNumberMap)
        {
            WatbusEnumerations.Compatiblity result = WatbusEnumerations.Compatiblity.DifferInLength;
            // Starts from NotCompatible, which is what the method returns if an exception is
            // caught below, for example when any argument is null and reading its Length throws.
            result = WatbusEnumerations.Compatiblity.NotCompatible;

            /*   *  Wildcard option
                -  No Factory Match; may not be configurable
                ?  Configurable Must Match
                !  FactoryMatch*/
            try
            {
                // The three strings are compared position by position, so all must have the same
                // length; any mismatch returns at once without counting anything.
                if (deviceModelMaskMap.Length != deviceModelNumberMap.Length ||
                    deviceModelMaskMap.Length != offConfigModelNumberMap.Length)
                {
                    return WatbusEnumerations.Compatiblity.DifferInLength;
                }

                int lengthofStrings = deviceModelMaskMap.Length;
                int bestCount = 0;
                int configurableCount = 0;
                int badFactoryMatch = 0;
                int noFactoryMatch = 0;
                // Each position adds one to exactly one of four counters. Example with mask
                // "!?*-", device "A1B2" and stored "A2C9": '!' sees A against A, so best is 1; '?'
                // sees 1 against 2, so configurable is 1; '*' adds best regardless, giving 2; '-'
                // adds noFactoryMatch, giving 1.
                for (int i = 0; i < lengthofStrings; i++)
                {
                    // '-' positions are never compared; they are only counted so that the final
                    // total can still reach the string length.
                    if (deviceModelMaskMap[i] != '-')
                    {
                        //==============================
                        // This is a valid check
                        switch (deviceModelMaskMap[i])
                        {
                            // '!' requires the two model characters to be equal; a difference
                            // counts as a bad factory match, which later forces NotCompatible.
                            case '!':
                                if (deviceModelNumberMap[i] == offConfigModelNumberMap[i])
                                    bestCount++;
                                else
                                    badFactoryMatch++;
                                break;
                            // '?' also compares, but a difference only counts as configurable,
                            // which lowers the result to Compatible rather than rejecting it.
                            case '?':
                                {
                                    if (deviceModelNumberMap[i] == offConfigModelNumberMap[i])
                                        bestCount++;
                                    else
                                        configurableCount++;
                                    break;
                                }
                            // '*' accepts any pair of characters at this position.
                            case '*':
                                {
                                    bestCount++;
                                    break;
                                }
                            // Any mask character other than the four listed counts as a bad match,
                            // so a single unexpected mask character makes the whole result
                            // NotCompatible.
                            default:
                                badFactoryMatch++;
                                break;
                        }
                    }
                    else
                    {
                        noFactoryMatch++;
                    }

                }

                // The checks run in priority order: one bad position outranks any number of
                // configurable ones. In the example above bad is 0 and configurable is 1, so the
                // result is Compatible.
                if (badFactoryMatch > 0)
                {
                    result = WatbusEnumerations.Compatiblity.NotCompatible;
                    return result;
                }

                if (configurableCount > 0)
                {
                    result = WatbusEnumerations.Compatiblity.Compatible;
                    return result;
                }

                // With no bad or configurable positions, every character was counted as best or
                // noFactory, so the sum equals the length. For example, "!*-" with equal model
                // numbers gives 2 + 1 = 3. Three empty strings also end here, since 0 equals 0,
                // and yield FullCompatible.
                if ((bestCount + noFactoryMatch) == lengthofStrings)
                {
                    result = WatbusEnumerations.Compatiblity.FullCompatible;
                    return result;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed; the caller receives the last assigned result,
                // NotCompatible.
                string message = "Exception in the CheckCompatibility Method of WatbusAPI.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(message);
            }
            return result;
        }

        /// <summary>
        /// This function is for discovering all devices on the current communications port.
        /// </summary>
        public static void DiscoveryAll()
        {
            // The list is emptied first so that anything the class loops find after the wait was
            // added after this call began. It is a shared static, so other readers see it empty
            // from this point on.
            lock(typeof(WatbusAPI)) 
            {
                deviceClassList.Clear();
            }
            FrameStructures.DeviceClass tempClass;
            //Find all available classes
            try 
            {
                // Round one is a single class discovery request to targetAddress. If it throws,
                // the method still waits and then walks whatever the list holds.
                WatbusRequestAPI.WatBusClassDiscoveryReq(targetAddress);
                lock(typeof(WatbusAPI)) 
                {
                    // responseProcessed is cleared only after the request has been handed off,
                    // under the type lock shared with the event accessors.
                    responseProcessed = false;
                }
            }
            catch (Exception ex)
            {
                string message = "Exception in the DiscoveryAll Method of WatbusAPI.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(message);
            }

            // WaitForResponse is called once per round, not once per request, so the class list is
            // only read after the first round's wait returns.
            WaitForResponse();

            #region Find all class names
            try
            {
                // The list's SyncRoot is held for the whole round, so other code that locks
                // SyncRoot cannot change the list while requests are sent. The count is taken
                // once, before the loop.
                lock (deviceClassList.SyncRoot)
                {
                    if (deviceClassList.Count > 0)
                    {
                        int count = deviceClassList.Count;
                        for (int i = 0; i < count; i++)
                        {
                            tempClass = (FrameStructures.DeviceClass)deviceClassList[i];

                            // Round two sends three requests back to back for each class: name,
                            // instance discovery and member discovery, all for the same class ID.
                            WatbusRequestAPI.WatBusClassNameDiscoveryReq(targetAddress, tempClass.classID);
                            WatbusRequestAPI.WatBusInstanceDiscoveryReq(targetAddress, tempClass.classID);
                            WatbusRequestAPI.WatBusMemberDiscoveryReq(targetAddress, tempClass.classID);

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
                string message = "Exception in the DiscoveryAll Method while discovering class member, instance of WatbusAPI.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(message);
            }
            #endregion

            // The instance and member lists of each class are only walked after this wait, because
            // round three is built from them.
            WaitForResponse();

            try
            {

                lock (deviceClassList.SyncRoot)
                {

                #region Retrieve Class, Instance, and Members Names
                    if (deviceClassList.Count > 0)
                    {
                        int count = deviceClassList.Count;
                        int instanceCount;
                        int memberCount;
                        for (int i = 0; i < count; i++)
                        {
                            tempClass = (FrameStructures.DeviceClass)deviceClassList[i];

                            // Round three sends one single-value read per (instance, member) pair.
                            // Example: a class with 3 instances and 4 members yields 12 reads,
                            // while a class with no instances or no members yields none.
                            instanceCount = tempClass.instanceList.Count;
                            for (int j = 0; j < instanceCount; j++)
                            {

                                memberCount = tempClass.memberList.Count;
                                for (int memberIndex = 0; memberIndex < memberCount; memberIndex++)
                                {
                                    int expectedResponseType = 2;
                                    int classID = tempClass.classID;
                                    // Instances are stored as DeviceClassInst entries and members
                                    // as plain integers, so each needs its own cast. A wrong
                                    // element type throws InvalidCastException, which ends the
                                    // round in the catch below.
                                    int instanceID = ((FrameStructures.DeviceClassInst)tempClass.instanceList[j]).instanceID;
                                    int memberID = (int)tempClass.memberList[memberIndex];
                                    WatbusRequestAPI.WatBusReadSingleReq(targetAddress, expectedResponseType,
                                        classID, memberID, instanceID, false);
                                    lock (typeof(WatbusAPI))
                                    {
                                        responseProcessed = false;
                                    }
                                }
                            }
                        }
                    }
                #endregion
                }
            }
            catch (Exception ex)
            {
                string message = "Exception in the DiscoveryAll Method of WatbusAPI.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(message);
            }

            // The final wait means DiscoveryAll returns only after WaitForResponse returns for the
            // read round, not merely after the requests were sent.
            WaitForResponse();

        }

        /// <summary>
        /// Initialize the WatbusAPI class
        /// </summary>
        public static void Initialize()
        {
            string errorMsg = string.Empty;
            try
            {
                if (isDebugging)
                {
                    MessageBox.Show("Debugging is turned on...");
                }

                //Queues
                watbusRequestQueue = new Queue();
                // Every queue and list is replaced with a new empty instance, so calling
                // Initialize again drops anything held before. The discovery and sniffing methods
                // use these fields and depend on this having run first.
                uiRequestQueue = new Queue();
                watbusResponseQueue = new Queue();
                watbusVersionResponseQueue = new Queue();
                unDiscoverdMenuInstanceIdQueue = new Queue();

                //Lists 
                availableDeviceList = new ArrayList();
                deviceInfoList = new ArrayList();
                deviceFunctionList = new ArrayList();
                deviceClassList = new ArrayList();
                devicePageList = new ArrayList();
                failedWriteSingleRequestList = new ArrayList();

                //Structs
                writeSingleResponse = new FrameStructures.writeSingleRequestResponseFrame();
                writeClassSentRequests = new Queue<Parameter[]>();
                writeClassRecievedResponses = new Queue<Parameter>();
                lastRequestAduFrame = new FrameStructures.ReqAduFrame();

                //Lists
                failedElementList = new ArrayList();

#region Load Watbus application functions from associated DLL
                // IntPtr.Size is 8 in a 64-bit process and 4 in a 32-bit one. A native library can
                // only be loaded into a process of the same bitness, so the file name follows the
                // process.
                if (IntPtr.Size == 8)
                {
                    WatbusAppDLLDllFileName = "WatbusAppDll64.dll";
                    is64bit = 1;
                }
                else
                {
                    WatbusAppDLLDllFileName = "WatbusAppDll32.dll";
                    is64bit = 0;
                }

                if (isDebugging)
                {
                    ErrorLog.WriteLogLine(WatbusAppDLLDllFileName);
                }

                // LoadLibrary returns IntPtr.Zero on failure, for example when the file cannot be
                // found on the library search path.
                IntPtr watbusAppDll = NativeMethods.LoadLibrary(WatbusAppDLLDllFileName);

                if (watbusAppDll == IntPtr.Zero)
                {
                    errorMsg = "Failed to load Dll!";
                    ErrorLog.WriteLogLine(errorMsg);
                    throw new CommFailedException(errorMsg);
                }

                // Each required export is looked up by name. The first missing one sets errorMsg
                // and throws, so the later lookups are skipped and the user is shown which
                // function was missing.
                IntPtr WatbusApp_INIT = NativeMethods.GetProcAddress(watbusAppDll, "WatbusApp_Init");

                if (WatbusApp_INIT == IntPtr.Zero)
                {
                    errorMsg = "Failed to load Dll function WatbusApp_Init!";
                    ErrorLog.WriteLogLine(errorMsg);
                    throw new CommFailedException(errorMsg);
                }

                IntPtr WatbusApp_writeResponse = NativeMethods.GetProcAddress(watbusAppDll, "WatbusApp_WriteResponse");

                if (WatbusApp_writeResponse == IntPtr.Zero)
                {
                    errorMsg = "Failed to load Dll function WatbusApp_WriteResponse!";
                    ErrorLog.WriteLogLine(errorMsg);
                    throw new CommFailedException(errorMsg);
                }

                IntPtr WatbusApp_UnINIT = NativeMethods.GetProcAddress(watbusAppDll, "WatbusApp_UnInit");

                if (WatbusApp_UnINIT == IntPtr.Zero)
                {
                    errorMsg = "Failed to load Dll function WatbusApp_UnInit!";
                    ErrorLog.WriteLogLine(errorMsg);
                    throw new CommFailedException(errorMsg);
                }

                // errorMsg is set before the three conversions so that a failure in any of them
                // shows this text. It is cleared afterwards so that a later failure falls back to
                // the generic message.
                errorMsg = "Failed to load Dll functions!";
                WatbusApp_Init = (Dll_WatbusApp_Init)Marshal.GetDelegateForFunctionPointer(WatbusApp_INIT, typeof(Dll_WatbusApp_Init));
                WatbusApp_WriteResponse = (Dll_WatbusApp_WriteResponse)Marshal.GetDelegateForFunctionPointer(WatbusApp_writeResponse, typeof(Dll_WatbusApp_WriteResponse));
                WatbusApp_UnInit = (Dll_WatbusApp_UnInit)Marshal.GetDelegateForFunctionPointer(WatbusApp_UnINIT, typeof(Dll_WatbusApp_UnInit));
                errorMsg = string.Empty;
#endregion

                if (isDebugging)
                {
                    ErrorLog.WriteLogLine("Dll loaded...");
                }

                // CreateThreadProc is reached only after the library and all three entry points
                // were bound.
                CreateThreadProc();
            }
            catch (Exception ex)
            {
                string message = "Exception in the Initialize Method of WatbusAPI.cs. due to " + ex.Message;

                // Exceptions are not rethrown: the caller continues even when loading failed, and
                // only the message box and the log report it.
                if (errorMsg != string.Empty)
                {
                    MessageBox.Show(errorMsg);
                }
                else
                {
                    MessageBox.Show("There was an error while initializing, Program may not work...");
                }

                ErrorLog.WriteLogLine(message);
            }
        }

        /// <summary>
        /// This function is responsible for discovering all master ids
        /// </summary>
        public static void Sniffer()
        {
            

            try
            {
                if (isDebugging)
                {
                    DebugLog.WriteLogLine("Sniffer Method");
                }

                // isSniffing is set here and cleared on each init failure path and at the end of a
                // normal run.
                FoundDevices.isSniffing = true;
                int MSTPInitStatus = -1;

                // deviceInfoList is emptied because SniffOnNetwork appends one entry per scanned
                // address.
                lock (deviceInfoList.SyncRoot)
                {
                    deviceInfoList.Clear();
                }

                ArrayList sniffAddressList = new ArrayList();

                int startAddress = Welcome.userSettings.advancedComSettingsKeys.startScanAddress;
                int endAddress = Welcome.userSettings.advancedComSettingsKeys.endScanAddress;

                if (isDebugging)
                {
                    DebugLog.WriteLogLine("Sniffer: startAddress = " + startAddress + " endAddress = " + endAddress);
                }

                // Both ends are inclusive: with start 1 and end 3 the list is 1, 2, 3. If start is
                // greater than end, no address is added.
                for (int i = startAddress; i <= endAddress; i++)
                {
                    sniffAddressList.Add(i);
                }

                if (Welcome.userSettings.advancedComSettingsKeys.scanRemoteUserInterfaces)
                {
                    if (isDebugging)
                    {
                        DebugLog.WriteLogLine("Sniffer: minRUIMasterAddress = " + AdvancedCOMSettings.minRUIMasterAddress +
                            " maxRUIMasterAddress = " + AdvancedCOMSettings.maxRUIMasterAddress);
                    }

                    // Remote user interface addresses are appended after the main range, so they
                    // are scanned last. An address that lies in both ranges is added, and scanned,
                    // twice.
                    for (int i = AdvancedCOMSettings.minRUIMasterAddress; i <= AdvancedCOMSettings.maxRUIMasterAddress; i++)
                    {
                        sniffAddressList.Add(i);
                    }
                }

                // If the library is up on a different port than the one now selected, it is shut
                // down first. Only a zero return from WatbusApp_UnInit marks it unloaded and
                // clears the stored port. Locks are taken SelectPort first, then FoundDevices.
                lock (typeof(SelectPort))
                {
                    if (SelectPort.LibraryLoaded)
                    {
                        lock (typeof(FoundDevices))
                        {
                            if (FoundDevices.storedComport != comportSelected)
                            {
                                int returnValue = WatbusApp_UnInit();
                                if (returnValue == 0)
                                {
                                    SelectPort.LibraryLoaded = false;
                                    lock (typeof(FoundDevices))
                                    {
                                        FoundDevices.storedComport = String.Empty;
                                    }
                                }
                            }
                        }
                    }
                }

                SelectPort.dontKnowRadioSelected = false;
                if (SelectPort.dontKnowRadioSelected)
                {
                    int countAvailPorts = 0;
                    if (availableComPorts != null)
                        countAvailPorts = availableComPorts.Length;

                    if (countAvailPorts > 0)
                    {
                        for (int i = 0; i < countAvailPorts; i++)
                        {
                            string storedComportLocal = "";

                            lock (typeof(FoundDevices))
                            {
                                storedComportLocal = FoundDevices.storedComport;
                            }

                            lock (typeof(SelectPort))
                            {
                                if (SelectPort.LibraryLoaded)
                                {
                                    if (storedComportLocal != availableComPorts[i])
                                    {
                                        //the port changed, so the library has to be uninitialized first
                                        int returnValue = WatbusApp_UnInit();
                                        if (returnValue == 0)
                                        {
                                            SelectPort.LibraryLoaded = false;
                                            lock (typeof(FoundDevices))
                                            {
                                                FoundDevices.storedComport = String.Empty;
                                            }
                                            MSTPInitStatus = InitWatbusApp(availableComPorts[i], Welcome.userSettings.advancedComSettingsKeys.numberOfRetrys);
                                        }
                                    }
                                    else
                                    {
                                        MSTPInitStatus = 0;
                                    }
                                }
                                else
                                {
                                    MSTPInitStatus = -1;
                                    MSTPInitStatus = InitWatbusApp(availableComPorts[i], Welcome.userSettings.advancedComSettingsKeys.numberOfRetrys);
                                }
                            }

                            if (MSTPInitStatus == 0)
                            {
                                lock (typeof(SelectPort))
                                {
                                    SelectPort.LibraryLoaded = true;
                                }
                                lock (typeof(FoundDevices))
                                {
                                    lock (typeof(WatbusAPI))
                                    {
                                        comportSelected = availableComPorts[i];
                                        FoundDevices.storedComport = comportSelected;
                                    }
                                }
                                SniffOnNetwork(sniffAddressList);

                                lock (typeof(WatbusAPI))
                                {
                                    if (abortSniffing)
                                    {
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                if (MSTPInitStatus == WatbusDynamicMasterError)
                                {
                                    WatbusAPI.mMSTPInitializationEventHandler("EZC failed to find spare node ID in given range of Master Node IDs, resulting MSTP initialization failure. Check for available master node IDs on the network & retry MSTP initialization.");
                                }
                                else
                                {
                                    WatbusAPI.mMSTPInitializationEventHandler("The selected communications port is currently not available. Make sure the port is not used by another program and try again, or select another port.");
                                }

                                lock (typeof(SelectPort))
                                {
                                    SelectPort.LibraryLoaded = false;
                                }
                                lock (typeof(FoundDevices))
                                {
                                    FoundDevices.storedComport = String.Empty;
                                }
                                FoundDevices.isSniffing = false;
                            }
                        }
                    }       
                }
                else
                {
                    // The selected port is used here. The library is initialised with the
                    // configured retry count only when it is not already loaded, followed by a 500
                    // ms pause inside the SelectPort lock. An already loaded library counts as
                    // success, status 0.
                    MSTPInitStatus = -1;
                    lock (typeof(SelectPort))
                    {
                        if (!SelectPort.LibraryLoaded)
                        {
                            MSTPInitStatus = InitWatbusApp(comportSelected, Welcome.userSettings.advancedComSettingsKeys.numberOfRetrys);
                            Thread.Sleep(500);
                        }
                        else
                        {
                            MSTPInitStatus = 0;
                        }
                    }

                    if (MSTPInitStatus == 0)
                    {
                        // FoundDevices is locked before WatbusAPI, the same order used elsewhere
                        // in this method. Keeping that order keeps two threads from holding them
                        // crosswise.
                        lock (typeof(FoundDevices))
                        {
                            lock (typeof(WatbusAPI))
                            {
                                FoundDevices.storedComport = comportSelected;
                            }
                        }

                        lock (typeof(SelectPort))
                        {
                            SelectPort.LibraryLoaded = true;
                        }
                        // SniffOnNetwork runs only after a successful initialisation, and it
                        // receives the full address list built above.
                        SniffOnNetwork(sniffAddressList);
                    }
                    else
                    {
                        // A nonzero status resets the loaded flag, the stored port and isSniffing.
                        // The message chosen depends on whether the status equals
                        // WatbusDynamicMasterError.
                        if (MSTPInitStatus == WatbusDynamicMasterError)
                        {
                            mMSTPInitializationEventHandler("EZC failed to find spare node ID in given range of Master Node IDs, resulting MSTP initialization failure. Check for available master node IDs on the network & retry MSTP initialization.");

                            lock (typeof(SelectPort))
                            {
                                SelectPort.LibraryLoaded = false;
                            }
                            lock (typeof(FoundDevices))
                            {
                                FoundDevices.storedComport = String.Empty;
                            }
                            FoundDevices.isSniffing = false;
                        }
                        else
                        {
                            mMSTPInitializationEventHandler("The selected communications port is currently not available. Make sure the port is not used by another program and try again, or select another port.");

                            lock (typeof(SelectPort))
                            {
                                SelectPort.LibraryLoaded = false;
                            }

                            lock (typeof(FoundDevices))
                            {
                                FoundDevices.storedComport = String.Empty;
                            }

                            FoundDevices.isSniffing = false;
                        }
                        
                    }
                }

                FoundDevices.isSniffing = false;

            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                // A thread abort is kept out of the log by the empty handler above, and on the
                // .NET Framework the runtime raises it again when that handler ends. Other
                // exceptions are logged and not rethrown.
                string message = "Exception in the Sniffer Method of WatbusAPI.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(message);
            }
        }

        /// <summary>
        /// Sends a device information request to every address of the scan list
        /// and waits until all responses are handled
        /// </summary>
        private static void SniffOnNetwork(ArrayList scanAddressList)
        {
            FrameStructures.DeviceInfo deviceInfo;
            try
            {
                if (isDebugging)
                {
                    DebugLog.WriteLogLine("SniffOnNetwork Method");
                }

                // readDeviceInfoList is emptied before sending, so the drain loop below waits only
                // on entries added after this point.
                lock (typeof(WatbusAPI))
                {
                    readDeviceInfoList.Clear();
                }

                // The five map arrays are refreshed from the file library on every scan. Each
                // holds a class, member and instance ID at indexes 0, 1 and 2, so all five need at
                // least three elements.
                FileAPI.GetMapDeviceName(ref DeviceNameCMI);
                FileAPI.GetMapModelMask(ref ModelMaskCMI);
                FileAPI.GetMapModelNumber(ref ModelNumberCMI);
                FileAPI.GetMapSerialNumber(ref SerialNumberCMI);
                FileAPI.GetMapFirmwareVersion(ref FirmwareVersionCMI);

                foreach (int address in scanAddressList)
                {
                    // abortSniffing is checked before each address. Breaking stops further
                    // requests, but the wait and the drain below still run for the addresses
                    // already sent.
                    lock (typeof(WatbusAPI))
                    {
                        if (abortSniffing)
                        {
                            break;
                        }
                    }

                    // One DeviceInfo per address is built and added before its request goes out,
                    // so the list holds an entry for every address tried, whether or not a device
                    // answers.
                    deviceInfo = new FrameStructures.DeviceInfo();
                    deviceInfo.comportName = comportSelected;
                    deviceInfo.sourceAddress = address;
                    deviceInfo.deviceModelNumber = new FrameStructures.DeviceInfoType();
                    deviceInfo.deviceName = new FrameStructures.DeviceInfoType();
                    deviceInfo.deviceSerialNumber = new FrameStructures.DeviceInfoType();
                    deviceInfo.deviceModelMaskMap = new FrameStructures.DeviceInfoType();

                    //Map arrays hold class, member, instance
                    deviceInfo.deviceModelNumber.classID = ModelNumberCMI[0];
                    deviceInfo.deviceModelNumber.instanceID = ModelNumberCMI[2];
                    deviceInfo.deviceModelNumber.memberID = ModelNumberCMI[1];
                    deviceInfo.deviceModelNumber.infoName = "";

                    deviceInfo.deviceName.classID = DeviceNameCMI[0];
                    deviceInfo.deviceName.instanceID = DeviceNameCMI[2];
                    deviceInfo.deviceName.memberID = DeviceNameCMI[1];
                    deviceInfo.deviceName.infoName = "";

                    deviceInfo.deviceSerialNumber.classID = SerialNumberCMI[0];
                    deviceInfo.deviceSerialNumber.instanceID = SerialNumberCMI[2];
                    deviceInfo.deviceSerialNumber.memberID = SerialNumberCMI[1];
                    deviceInfo.deviceSerialNumber.infoName = "";

                    deviceInfo.deviceModelMaskMap.classID = ModelMaskCMI[0];
                    deviceInfo.deviceModelMaskMap.instanceID = ModelMaskCMI[2];
                    deviceInfo.deviceModelMaskMap.memberID = ModelMaskCMI[1];
                    deviceInfo.deviceModelMaskMap.infoName = "";

                    deviceInfo.FirmwareReleaseVersion.classID = FirmwareVersionCMI[0];
                    deviceInfo.FirmwareReleaseVersion.instanceID = FirmwareVersionCMI[2];
                    deviceInfo.FirmwareReleaseVersion.memberID = FirmwareVersionCMI[1];
                    deviceInfo.FirmwareReleaseVersion.infoName = "";

                    deviceInfoList.Add(deviceInfo);

                    if (isDebugging)
                    {
                        DebugLog.WriteLogLine("SniffOnNetwork:  Send request to target address: " + address);
                    }

                    // The request goes to the scanned address rather than targetAddress. Its
                    // numeric arguments are passed as they stand.
                    WatbusRequestAPI.WatBusReadClassReq(address, 1, 1, false);
                }

                // WaitForResponse is called once, after every address has been sent.
                WaitForResponse();

                // Count is polled every 100 ms with no time limit, so this returns only once
                // readDeviceInfoList is empty.
                while (readDeviceInfoList.Count > 0)
                {
                    Thread.Sleep(100);
                }

                lock (typeof(WatbusAPI))
                {
                    readDeviceInfoList.Clear();
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                string message = "Exception in the SniffOnNetwork Method of WatbusAPI.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(message);
            }
        }

        /// <summary>
        /// Copies a two-byte class name ID from a response into the matching entry of
        /// deviceClassList. Byte 3 of the frame is the class ID, and bytes 4 and 5 go into
        /// classNameID[0] and [1]. Example: bytes 3 to 5 of 7, 20, 1 set the name ID of class 7 to
        /// 20 and 1. A class that SearchClassID does not find (-1) is ignored.
        /// </summary>
        private static void AddClassName(FrameStructures.ResponseAduFrame GetResponseAdu)
        {
            int index;
            int collection;
            int collection2;
            string message;
            try
            {
                index = 3;
                collection = GetResponseAdu.aduFrame[index];
                index += 1;
                collection2 = SearchClassID(collection);
                if (collection2 != -1)
                {
                    try
                    {
                        // The write happens under the list's SyncRoot, the same lock DiscoveryAll
                        // holds while walking the list, so an update waits until a discovery round
                        // releases it.
                        lock (deviceClassList.SyncRoot)
                        {
                            ((FrameStructures.DeviceClass)deviceClassList[collection2]).classNameID[0] = GetResponseAdu.aduFrame[index];
                            ((FrameStructures.DeviceClass)deviceClassList[collection2]).classNameID[1] = GetResponseAdu.aduFrame[index + 1];
                        }
                    }
                    catch (Exception ex)
                    {
                        message = "Exception in the AddClassName Method of WatbusAPI.cs. due to " + ex.Message;
                        ErrorLog.WriteLogLine(message);
                    }
                }
            }
            catch (Exception ex)
            {
                // A frame too short to hold byte 3 fails in this outer handler; one that has byte
                // 3 but lacks bytes 4 or 5 fails in the inner handler instead.
                message = "Exception in the AddClassName Method of WatbusAPI.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(message);
            }
        }

        /// <summary>
        /// Shows a response frame in a message box: size, source address and a running frame
        /// number, then every ADU byte as a decimal value followed by a space. \r separates the
        /// header lines. frameCount rises once per successful call, and MessageBox.Show blocks the
        /// calling thread until the box is closed.
        /// </summary>
        private static void PrintResponseFrame(FrameStructures.ResponseAduFrame responseFrame)
        {
            string returnValue;
            try
            {
                returnValue = "";
                returnValue = "Size->" + responseFrame.size + "\rSourceAddress->" + responseFrame.sourceAddress + "\r@Frame Num: " + frameCount + "\r\r";
                foreach (int byteValue in responseFrame.aduFrame)
                {
                    returnValue += byteValue + " ";
                }
                frameCount++;
                MessageBox.Show(returnValue);
            }
            catch (Exception ex)
            {
                string message = "Exception in the PrintResponseFrame Method of WatbusAPI.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(message);
            }
        }

        /// <summary>
        /// Returns the number of value bytes that follow a list type byte at offset. Fixed-size
        /// types give 1, 2 or 4. ASCII and MULTI_CHAR_APP take the count from the next byte, and
        /// BIT_ENUM and BIT_ENUM32 use twice the next byte, so a next byte of 3 gives 6.
        /// BIT_ENUM_LIST, USER_DATA, the two Modbus types and any type byte outside the switch
        /// return 0.
        /// </summary>
        private static int GetListLength(FrameStructures.ResponseAduFrame responseAdu, int offset)
        {
            int result = 0;
            int listType;
            string message;
            try
            {
                // An offset past the end of the frame throws, which is logged below and returns 0.
                // For ASCII, MULTI_CHAR_APP and the enum types, the byte at offset + 1 must exist
                // as well.
                listType = (int)responseAdu.aduFrame[offset];

                switch ((FrameStructures.ListTypes)listType)
                {
                    case FrameStructures.ListTypes.BINARY_SWITCH:
                    case FrameStructures.ListTypes.INT8:
                        result = 1;
                        break;
                    case FrameStructures.ListTypes.INT16:
                    case FrameStructures.ListTypes.UINT16:
                        result = 2;
                        break;
                    case FrameStructures.ListTypes.INT32:
                    case FrameStructures.ListTypes.UINT32:
                        result = 4;
                        break;
                    case FrameStructures.ListTypes.ASCII:
                        result = responseAdu.aduFrame[offset + 1];
                        break;
                    case FrameStructures.ListTypes.FLT32:
                        result = 4;
                        break;
                    case FrameStructures.ListTypes.MULTI_CHAR_APP:
                        result = responseAdu.aduFrame[offset + 1];
                        break;
                    case FrameStructures.ListTypes.BIT_ENUM:
                        result = responseAdu.aduFrame[offset + 1] * 2;
                        break;
                    case FrameStructures.ListTypes.BIT_ENUM_LIST:
                        result = 0;
                        break;
                    case FrameStructures.ListTypes.MULTIVARIABLE6_APP:
                        result = 3;
                        break;
                    case FrameStructures.ListTypes.BIT_ENUM32:
                        result = responseAdu.aduFrame[offset + 1] * 2;
                        break;
                    case FrameStructures.ListTypes.USER_DATA:
                        result = 0;
                        break;
                    // These two cases and any unmatched type byte leave result at its initial 0.
                    case FrameStructures.ListTypes.MODBUS_DATA_TYPE:
                        break;
                    case FrameStructures.ListTypes.MODBUS_POINTS_TABLE:
                        break;
                }
            }
            catch (Exception ex)
            {
                message = "Exception in the GetListLength Method of WatbusAPI.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(message);
            }
            return result;
        }
    }
}
