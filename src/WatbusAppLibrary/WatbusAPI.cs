/*
 * Builds and searches the in-memory tree of device pages and menus from Watbus response frames,
 * and runs the loop that serves user-interface requests. CreateThreadProc starts the request
 * reader and the response processor. ReadUIReqThread takes boxed int codes from uiRequestQueue,
 * runs the matching discovery, and clears and then sets a done flag that callers can poll. The
 * tree is built in stages: CreateListOfPages first, then AddPageName and AddMenuList, then
 * AddMenuName. Each later stage finds its entry by ID and drops a response it cannot place. Shared
 * lists are locked through their SyncRoot, and status flags are locked through the type.
 */
#region Using Directives
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;
using System.Security.Permissions;

using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;
using FrameStructures = BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary.FrameStructures;
#endregion

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary
{
    public partial class WatbusAPI
    {

        const int comPortBusyError = -2;
        public const int WatbusDynamicMasterError = -11; //bogus value
        /// <summary>
        /// Started by CreateThreadProc; readGUIReqThread runs ReadUIReqThread until that loop ends.
        /// </summary>
        static Thread readGUIReqThread, communicationFailureThread, processResponseThread;
        static FrameStructures.ReqAduFrame lastRequestAduFrame;
        static FrameStructures.writeSingleRequestResponseFrame writeSingleResponse;
        public static Queue<Parameter[]> writeClassSentRequests;
        public static Queue<Parameter> writeClassRecievedResponses;

        #region Delegate Handling
        //Delegate instances to handle events of DLLAPI
        private static CommFailureEventHandler  mCommFailureEventHandeler;
        private static ResponseExceptionEventHandler mResponseExceptionEventHandler;
        private static MSTPInitializationEventHandler mMSTPInitializationEventHandler;
        #endregion


        /// <summary>
        /// Untyped queues shared between threads; uiRequestQueue holds boxed int request codes and
        /// is only touched here under its SyncRoot.
        /// </summary>
        public static Queue unDiscoverdMenuInstanceIdQueue;
        public static Queue watbusVersionResponseQueue;
        public static Queue watbusRequestQueue;
        public static Queue uiRequestQueue;
        public static Queue watbusResponseQueue;
        public static ArrayList availableDeviceList;
        public static ArrayList deviceInfoList;
        public static ArrayList failedWriteSingleRequestList;
        public static ArrayList deviceFunctionList;
        public static ArrayList deviceClassList;
        /// <summary>
        /// Root of the device tree: each entry is a DevicePage whose menuList holds DeviceMenu
        /// entries, each with its own menuInstanceList. Positions returned by the search methods
        /// are indexes into this list.
        /// </summary>
        public static ArrayList devicePageList;
        /// <summary>
        /// Emptied at the start of every user-requested selected-menu-instance discovery.
        /// </summary>
        public static ArrayList failedElementList;

        public static GCHandle gcHandleReceived;
        public static GCHandle gcHandleRequest;

        public static ReadRequestDel readRequestDel;
        public static RecievedFrameDel recievedFrameDel;

        public static string[] availableComPorts;
        public static int progressCounter;

        static Dll_WatbusApp_WriteResponse WatbusApp_WriteResponse;
        static Dll_WatbusApp_Init WatbusApp_Init;
        public static Dll_WatbusApp_UnInit WatbusApp_UnInit;

        /// <summary>
        /// Starts the request reader and the response processor, which run until the process ends
        /// or their loops stop.
        /// </summary>
        private static void CreateThreadProc()
        {
            try
            {
                readGUIReqThread = new Thread(ReadUIReqThread);
                readGUIReqThread.Name = "readGUIReqThread";
                readGUIReqThread.Start();
                // The 10 ms pauses only stagger the two starts; nothing here waits for either
                // thread to be ready.
                Thread.Sleep(10);

                processResponseThread = new Thread(ProcessResponseThread);
                processResponseThread.Name = "processResponseThread";
                processResponseThread.Start();
                Thread.Sleep(10); //sleep for 10 ms
            }
            catch (Exception ex)
            {
                // A thread that fails to be created or started is only logged, so the caller
                // cannot tell that a worker is missing.
                string msg = "Exception in the CreateThreadProc Method of WatbusAPI.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(msg);
            }
        }
        /// <summary>
        /// Searches the device page list for the given page ID.
        /// </summary>
        /// <param name="pageID">Page ID to search for</param>	
        /// <returns>Returns the index of the page in the list, or -1 if not found</returns>
        private static int SearchPageID(int pageID)
        {
            int result = -1;
            int count, i;
            string msg;
            try
            {
                // The list is locked so that pages appended by CreateListOfPages cannot change the
                // count during the scan. The first match wins, so a repeated page ID always
                // resolves to its earliest entry.
                lock (devicePageList.SyncRoot)
                {

                    count = devicePageList.Count;
                    for (i = 0; i < count; i++)
                    {
                        if (pageID == ((FrameStructures.DevicePage)devicePageList[i]).pageID)
                        {
                            result = i;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An entry that is not a DevicePage fails the cast; the error is logged and -1 is
                // returned, as if nothing was found.
                msg = "Exception in the SearchPageID Method of WatbusAPI.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(msg);
            }
            return result;
        }
        /// <summary>
        /// Returns the position of the first DeviceMenu in menuList whose menuID matches. It
        /// returns -1 for no match, an empty list or a logged error. It locks the given menu list,
        /// and callers may already hold devicePageList's lock.
        /// </summary>
        private static int SearchMenuID(ArrayList menuList, int menuID)
        {
            int result = -1;
            int count, i;
            string msg;
            try
            {
                lock (menuList.SyncRoot)
                {

                    count = menuList.Count;
                    for (i = 0; i < count; i++)
                    {
                        if (menuID == ((FrameStructures.DeviceMenu)menuList[i]).menuID)
                        {
                            result = i;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                msg = "Exception in the SearchMenuID Method of WatbusAPI.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(msg);
            }
            return result;
        }
        /// <summary>
        /// Same first-match linear scan as SearchMenuID, over a menu instance list and matching
        /// instanceID; -1 means not found or a logged error.
        /// </summary>
        private static int SearchMenuInstanceID(ArrayList instanceList, int instanceID)
        {
            int result = -1;
            int count, i;
            string msg;
            try
            {
                lock (instanceList.SyncRoot)
                {

                    count = instanceList.Count;
                    for (i = 0; i < count; i++)
                    {
                        if (instanceID == ((FrameStructures.DeviceMenuInstance)instanceList[i]).instanceID)
                        {
                            result = i;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                msg = "Exception in the SearchMenuInstanceID Method of WatbusAPI.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(msg);
            }
            return result;
        }
        /// <summary>
        /// Walks pages in list order and asks SearchMenuID for menuID in each, stopping at the
        /// first page that has it, so a menu ID present on two pages resolves to the lower page
        /// position. Example: menu 7 at index 2 of page 1's menuList gives pagePosition 1 and
        /// menuPosition 2. result is written only on success; otherwise it keeps the caller's
        /// values and false is returned.
        /// </summary>
        private static bool SearchPageIDForMenuID(int menuID, ref FrameStructures.SearchPageIdForMenuId result)
        {
            bool found = false;
            FrameStructures.DevicePage devicePage;
            int menuItem;
            int count, i;
            string msg;
            try
            {
                menuItem = -1;
                // The page list stays locked for the whole walk while each page's menu list is
                // locked in turn inside SearchMenuID.
                lock (devicePageList.SyncRoot)
                {

                    count = devicePageList.Count;
                    for (i = 0; i < count; i++)
                    {
                        devicePage = (FrameStructures.DevicePage)devicePageList[i];
                        menuItem = SearchMenuID(devicePage.menuList, menuID);
                        if (menuItem != -1)
                        {
                            result.menuPosition = menuItem;
                            result.pagePosition = i;
                            found = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                msg = "Exception in the SearchPageIdForMenuId Method of WatbusAPI.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(msg);
            }
            return found;
        }
        /// <summary>
        /// Appends one DevicePage per page ID in a page-list response. aduFrame byte 3 is the
        /// interface set, byte 4 the page count, and the page IDs follow from byte 5. Example:
        /// bytes 3 to 6 of 1, 2, 10, 11 add pages 10 and 11, both with interface set 1.
        /// </summary>
        private static void CreateListOfPages(FrameStructures.ResponseAduFrame getResponseAdu)
        {
            int index;
            int iFaceSet;
            int noOfPages, pageNo;
            int pageIdbase;
            FrameStructures.DevicePage tempDevPage;
            string msg;
            try
            {
                index = 3;
                iFaceSet = getResponseAdu.aduFrame[index];
                noOfPages = getResponseAdu.aduFrame[index + 1];
                pageIdbase = index + 2;
                // Pages start with a zeroed two-byte name ID and an empty menu list, filled later
                // by AddPageName and AddMenuList. Existing IDs are not checked, so a repeated
                // response appends the same pages again and the searches keep returning the
                // earlier copies.
                lock (devicePageList.SyncRoot)
                {
                    for (pageNo = 0; pageNo < noOfPages; pageNo++)
                    {
                        // Each page has its own try, so a frame shorter than the count it declares
                        // logs an index error for each missing page and keeps the pages already
                        // added.
                        try
                        {
                            tempDevPage = new FrameStructures.DevicePage();
                            tempDevPage.sourceAddress = getResponseAdu.sourceAddress;
                            tempDevPage.interfaceSet = iFaceSet;
                            tempDevPage.pageID = getResponseAdu.aduFrame[pageNo + pageIdbase];
                            tempDevPage.pageNameID = new byte[2];
                            tempDevPage.menuList = new ArrayList();
                            devicePageList.Add(tempDevPage);
                        }
                        catch (Exception ex)
                        {
                            msg = "Exception in the CreateListOfPage Method of WatbusAPI.cs. due to " + ex.Message;
                            ErrorLog.WriteLogLine(msg);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                msg = "Exception in the CreateListOfPage Method of WatbusAPI.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(msg);
            }
        }
        /// <summary>
        /// Stores a page's two name-ID bytes from a page-name response: byte 3 is the page ID and
        /// bytes 4 and 5 are the name ID. Example: bytes 3 to 5 of 10, 4, 9 set page 10's
        /// pageNameID to {4, 9}. A page ID that is not yet in devicePageList is ignored without
        /// logging.
        /// </summary>
        private static void AddPageName(FrameStructures.ResponseAduFrame getResponseAdu)
        {
            int index;
            int pageID;
            int pagePosition;
            int nameIDBase;
            string msg;
            try
            {
                index = 3;
                pageID = getResponseAdu.aduFrame[index];
                nameIDBase = index + 1;
                pagePosition = SearchPageID(pageID);
                if (pagePosition != -1)
                {
                    lock (devicePageList.SyncRoot)
                    {
                        // The bytes are written into the array that CreateListOfPages allocated,
                        // so the list entry itself is never replaced.
                        try
                        {
                            ((FrameStructures.DevicePage)devicePageList[pagePosition]).pageNameID[0] = getResponseAdu.aduFrame[nameIDBase];
                            ((FrameStructures.DevicePage)devicePageList[pagePosition]).pageNameID[1] = getResponseAdu.aduFrame[nameIDBase + 1];
                        }
                        catch (Exception ex)
                        {
                            msg = "Exception in the AddPageName Method of WatbusAPI.cs. due to " + ex.Message;
                            ErrorLog.WriteLogLine(msg);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                msg = "Exception in the AddPageName Method of WatbusAPI.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(msg);
            }
        }
        /// <summary>
        /// Appends menus to an existing page from a menu-list response. Byte 3 is the interface
        /// set, byte 4 the page ID and byte 5 the menu count, and the menu IDs follow from byte 6.
        /// Example: 1, 10, 3, 20, 21, 22 adds menus 20, 21 and 22 with interface set 1 to page 10.
        /// If the page is unknown, the whole response is dropped without logging.
        /// </summary>
        private static void AddMenuList(FrameStructures.ResponseAduFrame getResponseAdu)
        {
            int index;
            int iFaceSet;
            int pageID, menuID;
            int pagePosition;
            int noOfMenus, menuNo;
            int menuIdBase;
            FrameStructures.DeviceMenu tempMenu;
            string msg;
            try
            {
                index = 3;
                iFaceSet = getResponseAdu.aduFrame[index];
                pageID = getResponseAdu.aduFrame[index + 1];
                noOfMenus = getResponseAdu.aduFrame[index + 2];
                menuIdBase = index + 3;
                pagePosition = SearchPageID(pageID);
                if (pagePosition != -1)
                {
                    lock (devicePageList.SyncRoot)
                    {
                        // Each menu starts with a zeroed name ID and an empty instance list. Menus
                        // are appended without checking for ones already present. As with pages, a
                        // short frame logs one error per missing menu and keeps the rest.
                        for (menuNo = 0; menuNo < noOfMenus; menuNo++)
                        {
                            try
                            {
                                tempMenu = new FrameStructures.DeviceMenu();
                                menuID = getResponseAdu.aduFrame[menuNo + menuIdBase];
                                tempMenu.menuID = menuID;
                                tempMenu.menuNameID = new byte[2];
                                tempMenu.interfaceSet = iFaceSet;
                                tempMenu.menuInstanceList = new ArrayList();
                                ((FrameStructures.DevicePage)devicePageList[pagePosition]).menuList.Add(tempMenu);
                            }
                            catch (Exception ex)
                            {
                                msg = "Exception in the AddMenuList Method of WatbusAPI.cs. due to " + ex.Message;
                                ErrorLog.WriteLogLine(msg);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                msg = "Exception in the AddMenuList Method of WatbusAPI.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(msg);
            }
        }
        /// <summary>
        /// Stores a menu's two name-ID bytes: byte 3 is the menu ID and bytes 4 and 5 are the name
        /// ID. They go to the menu on the first page that holds that ID; an unknown menu is
        /// ignored.
        /// </summary>
        private static void AddMenuName(FrameStructures.ResponseAduFrame getResponseAdu)
        {
            int index;
            int menuID;
            int nameIDBase;
            FrameStructures.SearchPageIdForMenuId searchPageIdForMenuIdResult;
            bool found;
            string msg;
            try
            {
                index = 3;
                menuID = getResponseAdu.aduFrame[index];
                nameIDBase = index + 1;
                // Both fields must be assigned before the struct can be passed by ref; -1 stays in
                // them when the search fails, though only found is tested.
                searchPageIdForMenuIdResult.menuPosition = -1;
                searchPageIdForMenuIdResult.pagePosition = -1;
                found = SearchPageIDForMenuID(menuID, ref searchPageIdForMenuIdResult);
                if (found)
                {
                    lock (devicePageList.SyncRoot)
                    {
                        try
                        {
                            ((FrameStructures.DeviceMenu)((FrameStructures.DevicePage)devicePageList[searchPageIdForMenuIdResult.pagePosition]).menuList[searchPageIdForMenuIdResult.menuPosition]).menuNameID[0] = getResponseAdu.aduFrame[nameIDBase];
                            ((FrameStructures.DeviceMenu)((FrameStructures.DevicePage)devicePageList[searchPageIdForMenuIdResult.pagePosition]).menuList[searchPageIdForMenuIdResult.menuPosition]).menuNameID[1] = getResponseAdu.aduFrame[nameIDBase + 1];
                        }
                        catch (Exception ex)
                        {
                            msg = "Exception in the AddMenuName Method of WatbusAPI.cs. due to " + ex.Message;
                            ErrorLog.WriteLogLine(msg);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                msg = "Exception in the AddMenuName Method of WatbusAPI.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(msg);
            }
        }
        /// <summary>
        /// Blocks the calling thread: it clears waitHandle and then waits on it twice before
        /// clearing responseProcessed. The wait does not time out.
        /// </summary>
        public static void WaitForResponse()
        {
            try
            {
                waitHandle.Reset();
                waitHandle.WaitOne();
                waitHandle.WaitOne();
                responseProcessed = false; //new req id can be processed in the readuireqthread
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                string msg = "Exception in the WaitForResponse Method of WatbusAPI.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(msg);
            }
        }

        /// <summary>
        /// Same two-wait pattern as WaitForResponse, on waitHandle5Requests.
        /// </summary>
        public static void WaitFor5RequestsLeft()
        {
            try
            {
                waitHandle5Requests.Reset();
                waitHandle5Requests.WaitOne();
                waitHandle5Requests.WaitOne();
                responseProcessed = false; //new req id can be processed in the readuireqthread
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                string msg = "Exception in the WaitFor5RequestsLeft Method of WatbusAPI.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(msg);
            }
        }
        /// <summary>
        /// Runs for the life of the worker. Each pass takes at most one request code and runs its
        /// work on this thread, then sleeps. Except for sniffer, each code has a done flag that is
        /// set false before the work and true after.
        /// </summary>
        private static void ReadUIReqThread()
        {
            int result = 0;
            string msg;
            try
            {
                while (true)
                {
                    // Reset each pass so an empty queue does not re-run the previous pass's code.
                    result = 0;
                    lock (uiRequestQueue.SyncRoot)
                    {
                        lock (uiRequestQueue.SyncRoot)
                        {
                            if (uiRequestQueue.Count > 0)
                            {
                                // A queued item that is not a boxed int fails this cast; the
                                // exception leaves the loop through the outer catch and ends the
                                // thread.
                                result = (int)uiRequestQueue.Dequeue();
                                // Status flags are read and written under the type lock, which is
                                // the lock the UI side shares with this thread.
                                lock (typeof(WatbusAPI))
                                {
                                    responseProcessed = false;
                                }
                            }
                        }
                    }

                    switch (result)
                    {
                        case (int)WatbusEnumerations.UIReqType.Sniffer:
                            {
                                // Sniffer has no done flag, so callers cannot poll for its end.
                                Sniffer();
                            }
                            break;

                        case (int)WatbusEnumerations.UIReqType.UIStructure:
                            {
                                lock (typeof(WatbusAPI))
                                {
                                    isUIstructureDone = false;
                                }
                                // If CreateUIStructure throws out of here, isUIstructureDone stays
                                // false and the loop ends.
                                CreateUIStructure();
                                lock (typeof(WatbusAPI))
                                {
                                    isUIstructureDone = true;
                                }
                            }
                            break;

                        case (int)WatbusEnumerations.UIReqType.DiscoveryForSelectedMenuInstance:
                            {
                                lock (typeof(WatbusAPI))
                                {
                                    isDiscoveryForSelectedMenuInstanceDone = false;
                                    // Failed elements are cleared only for a user request; the
                                    // timer case below keeps earlier failures.
                                    failedElementList.Clear();
                                }
                                DiscoveryForSelectedMenuInstance();
                                lock (typeof(WatbusAPI))
                                {
                                    isDiscoveryForSelectedMenuInstanceDone = true;
                                }
                            }
                            break;

                        case (int)WatbusEnumerations.UIReqType.DiscoveryForUIMenuElementListAndValue:
                            {
                                lock (typeof(WatbusAPI))
                                {
                                    isDiscoveryForUIMenuElementListAndValueDone = false;
                                }
                                DiscoveryForMenuInstanceElementList();
                                lock (typeof(WatbusAPI))
                                {
                                    isDiscoveryForUIMenuElementListAndValueDone = true;
                                }
                            }
                            break;

                        case (int)WatbusEnumerations.UIReqType.DiscoveryOnUpdateTimer:
                            {
                                lock (typeof(WatbusAPI))
                                {
                                    isDiscoveryOnUpdateTimerDone = false;
                                }
                                // Same discovery as the user-requested case, but it reports
                                // through its own flag so timer refreshes and user requests are
                                // tracked apart.
                                DiscoveryForSelectedMenuInstance();
                                lock (typeof(WatbusAPI))
                                {
                                    isDiscoveryOnUpdateTimerDone = true;
                                }
                            }
                            break;
                        case (int)WatbusEnumerations.UIReqType.DiscoveryForUnDiscoveredMenuInstance:
                            {
                                lock (typeof(WatbusAPI))
                                {
                                    isReadDeviceForUnDiscoveredMenuInstanceDone = false;
                                }
                                ReadDeviceForUnDiscoveredMenuInstance();
                                lock (typeof(WatbusAPI))
                                {
                                    isReadDeviceForUnDiscoveredMenuInstanceDone = true;
                                }
                            }
                            break;
                    }
                    // The 300 ms pause limits service to one request per pass, so a burst of codes
                    // waits in queue order.
                    Thread.Sleep(300);
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                msg = "Exception in the ReadUIReqThread Method of WatbusAPI.cs. due to " + ex.Message;
                // After a logged exception the loop has ended, so no further UI requests are
                // served until the thread is restarted.
                ErrorLog.WriteLogLine(msg);
            }
        }
        /// <summary>
        /// This Method is used to set the Model Number of the device. For this it calls the 
        /// "GetMapModelNumber" method of "FileAPI" Class, This function set the value of ModelNumber in "DeviceInfo" instance.
        /// The "DeviceInfo" instance is then added to an ArrayList "deviceInfoList".
        /// </summary>
        /// <param name="comportSelected">COM port selected</param>
        /// <param name="sourceAddress">Watbus source address of the device</param>
        public static void GetDeviceModelInfo(string comportSelected, int sourceAddress)
        {
            try
            {
                FrameStructures.DeviceInfo temp = new FrameStructures.DeviceInfo();
                // GetMapModelNumber fills the three slots in order with the class, instance and
                // member IDs of the model-number element, as copied below.
                int[] modelNumber = new int[3];
                bool result = FileAPI.GetMapModelNumber(ref modelNumber);
                if (result)
                {
                    temp.comportName = comportSelected;
                    temp.sourceAddress = sourceAddress;
                    temp.deviceModelNumber = new FrameStructures.DeviceInfoType();
                    temp.deviceName = new FrameStructures.DeviceInfoType();
                    temp.deviceSerialNumber = new FrameStructures.DeviceInfoType();
                    temp.deviceModelMaskMap = new FrameStructures.DeviceInfoType();
                    temp.deviceModelNumber.classID = modelNumber[0];
                    temp.deviceModelNumber.instanceID = modelNumber[1];
                    temp.deviceModelNumber.memberID = modelNumber[2];
                    // Each successful call appends a new entry, even when one already exists for
                    // the same port and address. Name, serial number and mask map stay as empty
                    // DeviceInfoType objects.
                    deviceInfoList.Add(temp);
                }
                else
                {
                    // On failure nothing is added, and the modal box blocks whichever thread
                    // called this method until it is closed.
                    MessageBox.Show("Error in reading device model number from mappping.xml");
                }
            }
            catch (Exception ex)
            {
                string msg = "Exception in the GetDeviceModelInfo Method of WatbusAPI.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(msg);
            }
        }
    }
}
