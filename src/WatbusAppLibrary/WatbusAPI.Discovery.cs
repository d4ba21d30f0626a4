/*
 * Drives device discovery and the exchange of frames with the native bus driver, using static
 * state shared across the partial WatbusAPI class. The discovery methods walk devicePageList and
 * queue element-list, single-read and class-name requests through WatbusRequestAPI. They call
 * WaitForResponse between phases, so each later phase reads lists that earlier responses fill.
 * ReadRequest hands out queued request frames one at a time, stamping each with a new
 * frameUniqueID and keeping it as lastRequestAduFrame; RecievedFrame pairs every incoming frame
 * with that last request and then queues it, answers it or starts failure handling. Shared flags
 * such as responseProcessed, communicationFail and frameUniqueID are read and written under
 * lock(typeof(WatbusAPI)), and each list or queue under its own SyncRoot.
 */
#region Using Directives
using System;
using System.Collections;
using System.Threading;
using System.Runtime.InteropServices;

using static BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary.FrameStructures;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;
#endregion

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary
{
    public partial class WatbusAPI
    {
        #region Menus Element In List Discovery

        /// <summary>
        /// Discovers the Menu & the Menu Instance's contained elements for every Menu Instance present in the Watbus Device.
        /// It also queries the device for the Class Attributes for every Read-Only elements contained in each of those Menu Instances.
        /// It also queries for a Watbus Class Name for each Read-Only elements contained in each of those Menu Instances.
        /// </summary>        
        public static void DiscoveryForMenuInstanceElementList()
        {
            // count starts at 1 but is replaced by GetMenuInstanceCount whenever pages exist, and
            // always by GetMenuInstanceElementListCount before the element phase, so the initial
            // value never reaches SetProgressRatio.
            int count = 1;
            // Holds one menuID and menuInstanceID pair for each element-list request queued in the
            // first phase; the second phase walks this list instead of devicePageList to decide
            // which instances to read.
            ArrayList ReqElementList = new ArrayList();
            // Collects each distinct class ID seen among the elements, so that one class-name
            // request goes out per class rather than one per element.
            ArrayList classIdList = new ArrayList();
            DevicePage devicePage;
            int pageCount = 0;
            // Share given to the element-read phase. When GetMenuInstanceCount returns 3, the
            // first phase gets 20 and the element phase gets 45. When it returns 0, the first
            // phase reports nothing and the element phase gets 70. The class-name phase always
            // gets 5.
            int progressRatio = 70;

            try
            {
                // pageCount is read once under the list lock, so pages added after this point are
                // not visited in this pass; each page object is then fetched by index under the
                // lock inside the loop.
                lock (devicePageList.SyncRoot)
                {
                    pageCount = devicePageList.Count;  // No. of device pages.
                }

                //*********************************************************************************
                // Reading the Menu instance list and menu instances contained elements
                //*********************************************************************************

                if (pageCount > 0)
                {
                    // GetMenuInstanceCount only sizes the progress report; the loops below walk
                    // devicePageList directly.
                    count = GetMenuInstanceCount();
                    if (count > 0)
                    {
                        progressRatio = 20;
                        SetProgressRatio(progressRatio, count);
                        progressRatio = 45;
                    }
                    //******************
                    // Iterating each Device Pages present in the DevicePageList
                    // To get the Device Page.
                    for (int i = 0; i < pageCount; i++)
                    {
                        // Only the fetch of the page object is locked; its menuList and each
                        // menu's menuInstanceList are walked without holding
                        // devicePageList.SyncRoot.
                        lock (devicePageList.SyncRoot)
                        {
                            devicePage = (DevicePage)devicePageList[i];
                        }
                        //******************************************************
                        // Iterating the Device Menus present in the Device Page
                        // To get each menu contained in a particular Device Page.
                        int menuCount = devicePage.menuList.Count;
                        for (int j = 0; j < menuCount; j++)
                        {
                            DeviceMenu deviceMenu = (DeviceMenu)devicePage.menuList[j];
                            int menuID = deviceMenu.menuID;
                            // Each menu's own interfaceSet is used for its element-list requests,
                            // while the element reads in the next phase use a fixed value.
                            int interfaceSet = deviceMenu.interfaceSet;
                            int menuInstanceCount = deviceMenu.menuInstanceList.Count;
                            //***************************
                            // Iterating the Device Menu Instance present in a particular Device Menu.
                            for (int k = 0; k < menuInstanceCount; k++)
                            {
                                DeviceMenuInstance menuInstance = (DeviceMenuInstance)deviceMenu.menuInstanceList[k];
                                // Every pair recorded here matches exactly one
                                // WatBusMenusElementListReq queued just below, which keeps
                                // ReqElementList in step with the requests sent.
                                MenuInstanceElemetToBeDiscovered menuInstanceElemetToBeDiscovered = new MenuInstanceElemetToBeDiscovered();
                                menuInstanceElemetToBeDiscovered.menuID = menuID;
                                menuInstanceElemetToBeDiscovered.menuInstanceID = menuInstance.instanceID;
                                ReqElementList.Add(menuInstanceElemetToBeDiscovered);

                                //***************************************************************************
                                // WatBusMenusElementListReq overrides the menuInstElementList not yet read.
                                // So this request must be sent only once
                                //***************************************************************************
                                WatbusRequestAPI.WatBusMenusElementListReq(targetAddress, interfaceSet, menuID, menuInstance.instanceID);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // An exception anywhere in the first phase is logged, and the method still goes on
                // to wait and run the later phases over whatever pairs were recorded before it.
                string str = "Exception in the DiscoveryForMenuInstanceElementList Method of WatbusAPI.cs. due to " + exc.Message;

                ErrorLog.WriteLogLine(str);
            }

            //*********************************************************************************
            // Waiting for the Menu instance list and menu instances contained elements response
            //*********************************************************************************

            WaitForResponse();

            //*********************************************************************************
            // Reading the attribute and value of the each element contained in a menu instance
            //*********************************************************************************

            count = GetMenuInstanceElementListCount();
            // count is the element total used for progress. When it is 0, the element reads and
            // class-name requests are skipped, but the final WaitForResponse and
            // StopResponseProgress still run.
            if (count > 0)
            {
                SetProgressRatio(progressRatio, count);

                try
                {
                    // Reset for every recorded pair; GetInstanceElements replaces it with the
                    // stored element list of the matching menu instance.
                    ArrayList instanceElementList;
                    int classID = 0;
                    int memberID = 0;
                    int instanceID = 0;
                    bool menuFoundInMenuList = false;
                    // Fixed at 2 for every single-value read in this phase, unlike the per-menu
                    // value used for the element-list requests above.
                    int interfaceSet = 2;

                    //************************************
                    // Iterating the Menu's contained elements
                    foreach (MenuInstanceElemetToBeDiscovered k in ReqElementList)
                    {
                        int searchMenuID = k.menuID;
                        int searchInstanceID = k.menuInstanceID;
                        // A pair's elements are read only when GetInstanceElements returns true;
                        // otherwise that menu instance is skipped and the loop moves to the next
                        // pair.
                        instanceElementList = new ArrayList();
                        menuFoundInMenuList = GetInstanceElements(searchMenuID, searchInstanceID, ref instanceElementList);
                        if (menuFoundInMenuList)
                        {
                            int instanceElemCount = instanceElementList.Count;
                            //************************************
                            // Getting the Menu's contained elements
                            for (int j = 0; j < instanceElemCount; j++)
                            {
                                // These three IDs address the element's value on the device.
                                // WatBusReadSingleReq takes them in class, member, instance order.
                                classID = ((DeviceMenuInstanceElement)instanceElementList[j]).classID;
                                memberID = ((DeviceMenuInstanceElement)instanceElementList[j]).memberID;
                                instanceID = ((DeviceMenuInstanceElement)instanceElementList[j]).instanceID;

                                //*************************
                                // Updating its value (string, number)
                                WatbusRequestAPI.WatBusReadSingleReq(targetAddress, interfaceSet, classID, memberID, instanceID, false);

                                //*************************
                                // Preparing the list of Class IDs to be discovered
                                if (!classIdList.Contains(classID))
                                {
                                    classIdList.Add(classID);
                                }

                                lock (typeof(WatbusAPI))
                                {
                                    //*************************
                                    // Getting the value for a non readonly elements member value and attributes.
                                    // i.e. It is getting all elements of permission read and read/write.
                                    // IF member category is readonly there will be no response for this
                                    // request.Here we handle the response based on responseProcessed value.
                                    responseProcessed = false;
                                }
                            }
                        }
                    }

                    //*************************
                    // Waiting for the single value response.
                    WaitForResponse();

                    //*************************
                    // Getting the device class name for each classIDs present in the ClassIDList.
                    // For that creating a request.
                    if (classIdList.Count > 0)
                    {
                        // Both branches leave count equal to classIdList.Count, which is 0 when no
                        // class IDs were collected, so SetProgressRatio spreads 5 over the number
                        // of class-name requests.
                        count = classIdList.Count;
                    }
                    else
                    {
                        count = 0;
                    }

                    SetProgressRatio(5d, count);

                    if (classIdList.Count > 0)
                    {
                        foreach (int n in classIdList)
                        {
                            // One class-name request per distinct class ID. Their responses are
                            // awaited by the WaitForResponse at the end of the method, after the
                            // earlier wait for the single reads.
                            WatbusRequestAPI.WatBusClassNameDiscoveryReq(targetAddress, n);
                        }
                    }

                    lock (typeof(WatbusAPI))
                    {
                        // The following flag will be set by handling the single response.
                        responseProcessed = false;
                    }
                }
                catch (Exception exc)
                {
                    // An exception in the element or class-name phase is logged; the final wait
                    // and StopResponseProgress still run afterwards.
                    string str = "Exception in the DiscoveryForMenuInstanceElementList Method of WatbusAPI.cs. due to " + exc.Message;

                    ErrorLog.WriteLogLine(str);
                }
            }

            //*********************************************************************************
            // Waiting for the single value response and the Watbus Class Name response.
            //*********************************************************************************

            WaitForResponse();

            // Progress reporting is stopped only after every phase and its wait.
            StopResponseProgress();
        }

        /// <summary>
        /// Discovers the Menu & the Menu's contained member value and attribute.
        /// </summary>
        /// <param name="isMenusElementListExist">Indicating whether the selected Menu Instance contains the parsed (already discovered) elements </param>
        /// <param name="interfaceSet">Indicates the interface set</param>
        /// <param name="menuId">The selected Menu Instance's Menu ID</param>
        /// <param name="menuInstanceID">The selected Menu Instance ID</param>
        #endregion

        #region Menus Element Discovery

        public static void DiscoveryForMemberValueAndAttribute(bool isMenusElementListExist, int interfaceSet,
            int menuId, int menuInstanceID)
        {
            // Reads one menu instance. If its element list has not been parsed yet, it first
            // requests that list and waits. It then queues a single read for each element that
            // IsFailedElement does not report, plus one class-name request per distinct class ID
            // when the list was just requested. Finally it waits again.
            int useAddressVersion = 0;
            // Records whether this call requested the element list. Class IDs are collected only
            // in that case, so re-reading an already parsed instance sends no class-name requests.
            bool isWatBusMenusElementListReqRequired = false;
            ArrayList classIdList = new ArrayList();

            try
            {
                useAddressVersion = 0;    // unused.
                isWatBusMenusElementListReqRequired = false;

                //*************************
                // Reading the selected menu's instance list and  elements

                if (!isMenusElementListExist)
                {
                    // The element-list request uses the caller's interfaceSet; the element reads
                    // below are switched to 2 whatever the argument was.
                    WatbusRequestAPI.WatBusMenusElementListReq(targetAddress, interfaceSet, menuId, menuInstanceID);

                    // The following flag will be set by handling the multi response.
                    lock (typeof(WatbusAPI))
                    {
                        responseProcessed = false;
                    }

                    isWatBusMenusElementListReqRequired = true;

                    //*************************
                    // Waiting for the multi value response.

                    WaitForResponse();

                    lock (typeof(WatbusAPI))
                    {
                        // Cleared between the element-list exchange and the element reads below,
                        // so the reads start with an empty failedElementList.
                        failedElementList.Clear();
                    }
                }
                else
                {
                    isWatBusMenusElementListReqRequired = false;
                }

                //*************************
                // Reading the attribute and value of the selected menu instance's contained elements

                interfaceSet = 2;

                // Starts empty, so when the menu instance is not found, GetInstanceElements
                // returns false and nothing is read, requested or awaited.
                ArrayList instanceElementList = new ArrayList();

                bool menuFoundInMenuList = GetInstanceElements(menuId, menuInstanceID, ref instanceElementList);
                if (menuFoundInMenuList)
                {
                    int instanceElemCount = instanceElementList.Count;
                    for (int j = 0; j < instanceElemCount; j++)
                    {
                        // Elements reported by IsFailedElement get no read request and add no
                        // class ID.
                        if (!IsFailedElement(((DeviceMenuInstanceElement)instanceElementList[j])))
                        {
                            int classID = ((DeviceMenuInstanceElement)instanceElementList[j]).classID;
                            int memberID = ((DeviceMenuInstanceElement)instanceElementList[j]).memberID;
                            int instanceID = ((DeviceMenuInstanceElement)instanceElementList[j]).instanceID;
                            WatbusRequestAPI.WatBusReadSingleReq(targetAddress, interfaceSet, classID, memberID, instanceID, false);

                            if (isWatBusMenusElementListReqRequired)
                            {
                                if (!classIdList.Contains(classID))
                                {
                                    classIdList.Add(classID);
                                }
                            }
                        }
                    }

                    //*************************
                    // Getting the device class name for each classIDs present in the ClassIDList.
                    // For that creating a request.

                    if (classIdList.Count > 0)
                    {
                        // Class IDs are present only when this call requested the element list, as
                        // recorded in isWatBusMenusElementListReqRequired.
                        foreach (int k in classIdList)
                        {
                            WatbusRequestAPI.WatBusClassNameDiscoveryReq(targetAddress, k);
                        }
                    }

                    // The following flag will be set by handling the single response.
                    lock (typeof(WatbusAPI))
                    {
                        responseProcessed = false;
                    }

                    //*************************
                    // Waiting for the single value response and the Watbus Class Name response.

                    WaitForResponse();
                }
            }
            catch (Exception exc)
            {
                string str = "Exception in the DiscoveryForMemberValueAndAttribute Method of WatbusAPI.cs. due to " + exc.Message;

                ErrorLog.WriteLogLine(str);
            }
        }      

        /// <summary>
        /// Discovers the Un-Discovered Original Equipment Manufacturer Menu Instances
        /// </summary>
        private static void ReadDeviceForUnDiscoveredMenuInstance()
        {
            // Drains unDiscoverdMenuInstanceIdQueue in queue order, running a full
            // DiscoveryForMemberValueAndAttribute for each entry. Each call passes interfaceSet 1,
            // which that method uses only for an element-list request.
            int count = 0;
            bool menusElementListExist = false;
            int menuID = 0;
            int menuInstanceID = 0;
            int interfaceSet = 1;

            try
            {
                lock (unDiscoverdMenuInstanceIdQueue.SyncRoot)
                {
                    // No. of UnDiscoverdMenuInstance*s* present in the queue.
                    count = unDiscoverdMenuInstanceIdQueue.Count;
                }

                // The queue is checked first, so the lock used for draining is taken only when
                // entries exist.
                if (count > 0)
                {
                    UnDiscoverdMenuInstance unDiscoverdMenuInstance = new UnDiscoverdMenuInstance();
                    // The queue lock is held for the whole drain, including every discovery call
                    // and its waits. Any code enqueueing under the same SyncRoot therefore blocks
                    // until the queue is empty.
                    lock (unDiscoverdMenuInstanceIdQueue.SyncRoot)
                    {
                        while (unDiscoverdMenuInstanceIdQueue.Count > 0)
                        {
                            unDiscoverdMenuInstance = (UnDiscoverdMenuInstance)unDiscoverdMenuInstanceIdQueue.Dequeue();
                            menuID = unDiscoverdMenuInstance.menuID;
                            menuInstanceID = unDiscoverdMenuInstance.menuInstanceID;
                            menusElementListExist = unDiscoverdMenuInstance.menusElementListExist;

                            // Each dequeued instance starts its discovery with an empty
                            // failedElementList.
                            lock (typeof(WatbusAPI))
                            {
                                failedElementList.Clear();
                            }

                            DiscoveryForMemberValueAndAttribute(menusElementListExist, interfaceSet,
                                                            menuID, menuInstanceID);
                        }
                        // Cleared once more after the drain, so no entries from the last instance
                        // remain.
                        lock (typeof(WatbusAPI))
                        {
                            failedElementList.Clear();
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                string str = "Exception in the ReadDeviceForUnDiscoveredMenuInstance Method of WatbusAPI.cs. due to " + exc.Message;

                ErrorLog.WriteLogLine(str);
            }
        }

        #endregion

        #region DiscoverForSelectedMenuInstance

        /// <summary>
        /// Discovers the currently selected Menu Instance
        /// </summary>
        public static void DiscoveryForSelectedMenuInstance()
        {
            try
            {
                // The selection fields are copied into locals once, so a change of selection
                // during the call does not alter which instance is read.
                bool menusElementListExist = WatbusAPI.menusElementListExist;
                int menuId = menuIdOfSelectedMenuInstance;
                int menuInstanceID = menuInstanceIDOfSelectedNode;
                int interfaceSet = 1;
                // When updateDeviceNameAndUnit is set, only the Device Name and Temperature Unit
                // values are read, each located through FileAPI by name. Otherwise the selected
                // menu instance is discovered with interfaceSet 1.
                if (updateDeviceNameAndUnit)
                {
                    int classId = 0;
                    int instanceId = 0;
                    int memberId = 0;
                    int menusElementInInterfaceSet = 2;
                    DeviceClassMemberValAndAttribute memValAttrib = new DeviceClassMemberValAndAttribute();

                    interfaceSet = 2;
                    // GetClassMemberInstanceIDFromXML fills the three slots as class, instance,
                    // member, while IsFailedElement and WatBusReadSingleReq take class, member,
                    // instance. The slots are therefore unpacked into named locals before those
                    // calls.
                    int[] indexes = new int[3];

                    bool IsDevNameFound = FileAPI.GetClassMemberInstanceIDFromXML("Device Name", ref indexes);
                    if (IsDevNameFound)
                    {
                        // Read Device Name
                        classId = indexes[0];
                        instanceId = indexes[1];
                        memberId = indexes[2];

                        // Skipped when IsFailedElement reports this element, the same filter used
                        // for menu elements.
                        if (!IsFailedElement(classId, memberId, instanceId))
                        {
                            WatbusRequestAPI.WatBusReadSingleReq(targetAddress, menusElementInInterfaceSet,
                                                                            classId, memberId, instanceId, false);
                        }
                    }

                    int[] indexesTempUnit = new int[3];
                    bool IsTempUnitFound = FileAPI.GetClassMemberInstanceIDFromXML("Temperature Unit", ref indexesTempUnit);
                    // Each value is looked up on its own, so a missing Device Name entry does not
                    // stop the Temperature Unit read.
                    if (IsTempUnitFound)
                    {
                        // Read Temperature Unit
                        classId = indexesTempUnit[0];
                        instanceId = indexesTempUnit[1];
                        memberId = indexesTempUnit[2];
                        //Temparary code added to read temperature unit until a proper way is found out to read this value without having the full menu list.
                        //NOTE: MEMBER ATTRIBUTE AND VALUE ARE NOT USED ANYWHERE ALSO PORT2 DOESNT GIVE RESPONSE FOR THIS.

                        GetMemberAttributeAndValue(classId, instanceId, memberId, ref memValAttrib);
                     
                        if (!IsFailedElement(classId, memberId, instanceId))
                        {
                            WatbusRequestAPI.WatBusReadSingleReq(targetAddress, menusElementInInterfaceSet,
                                                                            classId, memberId, instanceId, false);
                        }
                    }
                    // The flag is cleared and the wait runs even when neither name was found and
                    // nothing was queued.
                    lock (typeof(WatbusAPI))
                    {
                        // The following flag will be set by handling the single response.
                        responseProcessed = false;
                    }

                    //*************************
                    // Waiting for the single value response.
                    WaitForResponse();
                }
                else
                {
                    // interfaceSet is 1 here, and DiscoveryForMemberValueAndAttribute uses it only
                    // for an element-list request.
                    DiscoveryForMemberValueAndAttribute(menusElementListExist, interfaceSet,
                                                                            menuId, menuInstanceID);
                }
            }
            catch (Exception exc)
            {
                string str = "Exception in the DiscoveryForSelectedMenuInstance Method of WatbusAPI.cs. due to " + exc.Message;

                ErrorLog.WriteLogLine(str);
            }
        }

        #endregion

        #region Internal Use

        /// <summary>
        /// Configures and starts the native bus application on a serial port. Returns
        /// WatbusDynamicMasterError when FileAPI yields no PC address range or the node address is
        /// below it, 1 when an exception is caught, and otherwise the result of WatbusApp_Init.
        /// </summary>
        public static int InitWatbusApp(string comPortAddr, int retryCount)
        {
            int ret = 0;
            sbyte nodeAddress;
            try
            {
                if (isDebugging)
                {
                    DebugLog.WriteLogLine(">>>>> InitWatbusApp Method: comPortAddr = " + comPortAddr + " retryCount = " + retryCount);
                }
                // Turns a plain port name into a Windows device-namespace path, so COM10 becomes
                // \\.\COM10.
                comPortAddr = "\\\\.\\" + comPortAddr;
                int minAddress = -1;
                int maxAddress = -1;

                // Both bounds start at -1, so a lookup that sets neither or only one of them is
                // caught by the check below and no driver init is attempted.
                FileAPI.GetMinMaxPCAddress(ref minAddress, ref maxAddress);

                nodeAddress = 0;

                if ((minAddress == -1) || (maxAddress == -1))
                {
                    ret = WatbusDynamicMasterError;
                    return ret;
                }

                // The node address is fixed at 3 and is compared with 0 and with minAddress before
                // use.
                nodeAddress = 3;

                if (nodeAddress < 0)
                {
                    ret = -2;
                    return ret;
                }
                else if (nodeAddress < minAddress)
                {
                    ret = WatbusDynamicMasterError;
                    return ret;
                }

                // appConfig gives the native side the port name as an unmanaged ANSI string, the
                // node address, and the two callback delegates readRequestDel and
                // recievedFrameDel.
                tAppConfiguration appConfig = new tAppConfiguration();

                IntPtr comPortAddrPtr = Marshal.StringToHGlobalAnsi(comPortAddr);
                appConfig.portName = comPortAddrPtr;
                appConfig.nodeAddress = nodeAddress;
                appConfig.readRequest = readRequestDel;
                appConfig.recievedFrame = recievedFrameDel;

                // is64bit is passed alongside the configuration, and the return code of
                // WatbusApp_Init becomes the method's result unchanged.
                ret = WatbusApp_Init(appConfig, is64bit);
            }
            catch (Exception exc)
            {
                string str = "Exception in the InitWatbusApp Method of WatbusAPI.cs. due to " + exc.Message;

                ErrorLog.WriteLogLine(str);
                // 1 marks a caught exception, distinct from WatbusDynamicMasterError and -2.
                ret = 1;
            }

            return ret;
        }

        /// <summary>
        /// Get the member value and attribute from the member value & attribute list , against the classid, the instanceid and the memberid passed.
        /// This method returns
        /// devMemAttributeVal : Member value and attributes
        /// </summary>
        /// <param name="classID">Contains the Class ID that has to be searched on the List</param>
        /// <param name="instanceId">Contains the instance ID that has to be searched on the List</param>
        /// <param name="memberID">Contains the Member ID that has to be searched on the List</param>
        /// <param name="devMemAttributeVal">Returns the Member value and Attributes list structure if found</param>
        /// <returns>true or false</returns>
        /// 

        public static bool GetMemberAttributeAndValue(int classID, int instanceId, int memberID,
            ref DeviceClassMemberValAndAttribute devMemAttributeVal)
        {
            // Searches three levels: the class in deviceClassList, then the instance within that
            // class, then the member within that instance. devMemAttributeVal is assigned only
            // when all three are found; otherwise the caller's value is left as passed in and
            // false is returned.
            bool found = false;

            try
            {
                int classPosition = SearchClassID(classID);
                if (classPosition != -1)
                {
                    // SearchClassID runs before this lock is taken, while the instance and member
                    // searches run inside it.
                    lock (deviceClassList.SyncRoot)
                    {
                        DeviceClass deviceClass = (DeviceClass)deviceClassList[classPosition];
                        int instancePosition = SearchInstanceID(deviceClass.instanceList, instanceId);
                        if (instancePosition != -1)
                        {
                            DeviceClassInst devClassInst = (DeviceClassInst)deviceClass.instanceList[instancePosition];
                            int memberPosition = SearchMemberID(devClassInst.memberValAndAttribute, memberID);
                            if (memberPosition != -1)
                            {
                                devMemAttributeVal = (DeviceClassMemberValAndAttribute)devClassInst.memberValAndAttribute[memberPosition];
                                found = true;
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                string str = "Exception in the GetMemberAttributeAndValue Method of WatbusAPI.cs. due to " + exc.Message;

                ErrorLog.WriteLogLine(str);
            }
            return found;
        }

        /// <summary>
        /// Get the class name ID from the class structure, against the classid passed.
        /// This method returns 
        /// classNameId : Name of the class
        /// </summary>
        /// <param name="classID">Contains the Class ID that has to be searched on the List</param>
        /// <returns>Class Name</returns>
        /// 

        public static byte[] GetClassNameID(int classID)
        {
            // A fresh two-byte array is returned on every call and stays zero-filled when the
            // class is not found or an exception is caught.
            byte[] className = new byte[2];

            try
            {
                className[0] = 0;
                className[1] = 0;

                int classPosition = SearchClassID(classID);
                if (classPosition != -1)
                {
                    lock (deviceClassList.SyncRoot)
                    {
                        // The two bytes are copied element by element into the new array, so the
                        // caller's array is separate from the stored classNameID.
                        className[0] = ((DeviceClass)deviceClassList[classPosition]).classNameID[0];
                        className[1] = ((DeviceClass)deviceClassList[classPosition]).classNameID[1];
                    }
                }
            }
            catch (Exception exc)
            {
                string str = "Exception in the GetClassNameID Method of WatbusAPI.cs. due to " + exc.Message;

                ErrorLog.WriteLogLine(str);
            }

            return className;
        }

        /// <summary>
        /// Get the instance count from the class structure, against the classid passed.
        /// This method returns 
        /// instanceCount : Instance count
        /// </summary>
        /// <param name="classID">Contains the Class ID that has to be searched on the List</param>
        /// <returns>Instance Count</returns>
        /// 

        public static int GetClassInstanceCount(int classID)
        {
            // Returns 0 both when the class is not found and when it has no instances.
            int instanceCount = 0;

            try
            {
                int classPosition = SearchClassID(classID);
                if (classPosition != -1)
                {
                    lock (deviceClassList.SyncRoot)
                    {
                        instanceCount = ((DeviceClass)deviceClassList[classPosition]).instanceList.Count;
                    }
                }
            }
            catch (Exception exc)
            {
                string str = "Exception in the GetClassInstanceCount Method of WatbusAPI.cs. due to " + exc.Message;

                ErrorLog.WriteLogLine(str);
            }

            return instanceCount;
        }

        /// <summary>
        /// Search for the existance of the current menu instance in the menuInstanceElementList;
        /// </summary>
        /// <param name="menuInstanceElementList">Instance element list against which this needs to be searched.</param>
        /// <param name="classID">Class ID of the menu that need to be searched in the instance element list.</param>
        /// <param name="memberID">Member ID of the menu that need to be searched in the instance element list.</param>
        /// <returns>Index of the menu in the list, -1  if class id is not matching  and -2 if class id is matching but member  id doesnt match </returns>
        public static int SearchDeviceMenuInstanceElement(ArrayList menuInstanceElementList, int classID, int memberID)
        {
            // Returns the index of the first element matching both IDs, -2 when no element has
            // classID, and -1 when some element has classID but none also has memberID. For
            // elements with class and member IDs (4,1), (4,2) and (6,1), searching (4,3) gives -1,
            // (5,1) gives -2 and (6,1) gives 2.
            int retVal = -2;
            int menuListCount;
            try
            {
                menuListCount = 0;
                // The count is taken once and the lock is taken again for each element, so other
                // threads can hold the list between elements.
                lock (menuInstanceElementList.SyncRoot)
                {
                    menuListCount = menuInstanceElementList.Count;
                }
                for (int i = 0; i < menuListCount; i++)
                {
                    lock (menuInstanceElementList.SyncRoot)
                    {
                        if (classID == ((DeviceMenuInstanceElement)menuInstanceElementList[i]).classID)
                        {
                            // Once an element with classID is seen, retVal stays -1 for the rest
                            // of the scan unless a later element also matches memberID.
                            retVal = -1;
                            if (memberID == ((DeviceMenuInstanceElement)menuInstanceElementList[i]).memberID)
                            {
                                retVal = i;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                string str = "Exception in the SearchDeviceMenuInstanceElement Method of WatbusAPI.cs. due to " + exc.Message;

                ErrorLog.WriteLogLine(str);
            }
            return retVal;
        }

        /// <summary>
        /// Get the Menu Instance's contained element list from the Device Page List, 
        /// against the menu id and menu instance id passed.
        /// This method returns 
        /// instanceElementList : Instance Elements list
        /// </summary>
        /// <param name="menuID">Contains the Menu ID that has to be searched on the List</param>
        /// <param name="menuInstanceId">Contains the MenuInstance ID that has to be searched on the List</param>
        /// <param name="instanceElementList">Instance Elements list</param>
        /// <returns>Boolean as success or failure</returns>
        /// 

        public static bool GetInstanceElements(int menuID, int menuInstanceID, ref ArrayList instanceElementList)
        {
            try
            {
                //**************
                // Get the menu page id for the menu
                SearchPageIdForMenuId search;
                // Both positions start at -1 and are used as indexes only when
                // SearchPageIDForMenuID returns true.
                search.menuPosition = -1;
                search.pagePosition = -1;

                bool menuFoundInMenuList =
                    SearchPageIDForMenuID(menuID, ref search);

                if (menuFoundInMenuList)
                {
                    lock (devicePageList.SyncRoot)
                    {
                        DeviceMenu deviceMenu =
                            (DeviceMenu)((DevicePage)devicePageList[search.pagePosition]).menuList[search.menuPosition];
                        int menuInstanceIDPosition =
                            SearchMenuInstanceID(deviceMenu.menuInstanceList, menuInstanceID);

                        //******************************************
                        // if we find the Instance ID in the InstanceConfigInterfaceList

                        if (menuInstanceIDPosition != -1)
                        {
                            // The caller receives the menu instance's stored ArrayList itself, not
                            // a copy, so changes made through it show up in devicePageList.
                            instanceElementList =
                                ((DeviceMenuInstance)deviceMenu.menuInstanceList[menuInstanceIDPosition]).menuInstElementList;
                        }
                    }
                }

                // Success means the resulting list holds at least one element; a found menu
                // instance with no parsed elements gives false.
                if (instanceElementList.Count > 0)
                {
                    return true;
                }
            }
            catch (Exception exc)
            {
                string str = "Exception in the GetInstanceElements Method of WatbusAPI.cs. due to " + exc.Message;

                ErrorLog.WriteLogLine(str);
            }

            return false;
        }

        #endregion

        #region Communication

        /// <summary>
        /// Runs on its own thread, started by RecievedFrame after an empty frame. It re-reads
        /// communicationFail under the class lock and calls g only when g is set and the flag is
        /// still true, so a frame that cleared the flag in the meantime prevents the call.
        /// </summary>
        private static void CommunicationFailureThread()
        {
            bool result = false;
            try
            {
                if (mCommFailureEventHandeler != null)
                {
                    lock (typeof(WatbusAPI))
                    {
                        result = communicationFail;
                    }
                    if (result)
                    {
                        mCommFailureEventHandeler();
                    }
                }
            }
            catch (Exception exc)
            {
                string str = "Exception in the CommunicationFailureThread Method of WatbusAPI.cs. due to " + exc.Message;

                ErrorLog.WriteLogLine(str);
            }
        }

        /// <summary>
        /// Reads frameUniqueID under the class lock. ReadRequest increments it on every call that
        /// dequeues a request and on every call made while communicationFail is set.
        /// </summary>
        public static ulong GetRequestId
        {
            get
            {
                ulong id = 0;
                lock (typeof(WatbusAPI))
                {
                    id = frameUniqueID;
                }
                return id;
            }
        }

        /// <summary>
        /// Returns the next request frame. With communication healthy, it dequeues the oldest
        /// queued frame. After a failure, it returns lastRequestAduFrame once when
        /// retryOnCommunicationFailure is set. In all other cases it returns an empty frame.
        /// </summary>
        public static ReqAduFrame ReadRequest()
        {
            ReqAduFrame reqAduFrame = new ReqAduFrame();

            reqAduFrame.aduFrame = System.IntPtr.Zero;
            // These defaults are returned when the queue is empty, when a failure is in effect
            // without a pending retry, or when an exception occurs before a frame is dequeued.
            reqAduFrame.isEmpty = 1;
            reqAduFrame.targetAddress = 0;
            reqAduFrame.aduFrameSize = 0;
            int count = 0;

            try
            {
                bool result = false;
                lock (typeof(WatbusAPI))
                {
                    result = communicationFail;
                }

                // if communication is fine we disapatch requests for any request
                // else we dispatch the last request again only when a retry was asked for
                if (!result)
                {
                    lock (watbusRequestQueue.SyncRoot)
                    {
                        count = watbusRequestQueue.Count;
                    }

                    if (count >= 1)
                    {
                        // frameUniqueID is incremented before the frame is handed out, so
                        // RecievedFrame stamps the next response with the ID of this request.
                        lock (typeof(WatbusAPI))
                        {
                            // Reset responseProcessed flag since next request will be dispatched.
                            responseProcessed = false;
                            frameUniqueID++;
                        }
                        // The count is re-read after the dequeue, so isEmpty describes the queue
                        // left behind. With three frames queued, the first and second calls return
                        // frames with isEmpty 0 and the third returns one with isEmpty 1.
                        lock (watbusRequestQueue.SyncRoot)
                        {
                            reqAduFrame = (ReqAduFrame)watbusRequestQueue.Dequeue();
                            count = watbusRequestQueue.Count;
                        }
                        lock (typeof(WatbusAPI))
                        {
                            // Kept so RecievedFrame can attach it to the response, and so a retry
                            // after a failure can send it again.
                            lastRequestAduFrame = reqAduFrame;
                        }
                        if (count == 0)
                        {
                            reqAduFrame.isEmpty = 1;
                        }
                        else
                        {
                            reqAduFrame.isEmpty = 0;
                        }
                    }
                }
                else
                {
                    lock (typeof(WatbusAPI))
                    {
                        // Reset responseProcessed flag since next request will be dispatched.
                        responseProcessed = false;
                        frameUniqueID++;
                        // The retry flag is cleared as soon as it is used, so each setting of
                        // retryOnCommunicationFailure resends the last frame once. While
                        // communicationFail stays set without a retry, the empty default frame is
                        // returned.
                        if (retryOnCommunicationFailure)
                        {
                            reqAduFrame = lastRequestAduFrame;
                            retryOnCommunicationFailure = false;
                        }
                    }
                }
                // Debug logging has its own empty catch, so an error while copying or writing the
                // frame bytes never changes the frame returned.
                try
                {
                    if (isDebugging)
                    {
                        DebugLog.WriteLogLine("ReadRequest (" + DateTime.Now.TimeOfDay + ") --> targetAddress: " + reqAduFrame.targetAddress + " watbusRequestQueue count: " + watbusRequestQueue.Count);
                        byte[] byteArray = new byte[(int)reqAduFrame.aduFrameSize];
                        Marshal.Copy(reqAduFrame.aduFrame, byteArray, 0, (int)reqAduFrame.aduFrameSize);
                        DebugLog.WriteLogLine("    byteArray: " + BitConverter.ToString(byteArray));
                        DebugLog.WriteLogLine();
                    }
                }
                catch
                {
                }
            }
            catch (Exception exc)
            {
                string str = "Exception in the ReadRequest Method of WatbusAPI.cs. due to " + exc.Message;

                ErrorLog.WriteLogLine(str);
            }

            return reqAduFrame;
        }

        /// <summary>
        /// Handles one frame from the driver and always returns 0. A non-zero size is copied into a
        /// managed ResponseAduFrame tagged with lastRequestAduFrame and the current frameUniqueID,
        /// and communicationFail is cleared. A zero size is handled as a communication failure.
        /// </summary>
        public static int RecievedFrame(ref ReceivedAduFrame recievedAduFrame)
        {
            try
            {
                if (recievedAduFrame.size != 0)
                {
                    ResponseAduFrame responseAduFrame = new ResponseAduFrame();
                    responseAduFrame.frameStatus = recievedAduFrame.frameStatus;
                    responseAduFrame.sourceAddress = recievedAduFrame.sourceAddress;
                    responseAduFrame.size = recievedAduFrame.size;
                    // The managed array is sized from the reported size and filled from the native
                    // pointer by the Marshal.Copy below.
                    responseAduFrame.aduFrame = new byte[(int)recievedAduFrame.size];
                    lock (typeof(WatbusAPI))
                    {
                        responseAduFrame.requestSentAduFrame = lastRequestAduFrame;
                        responseAduFrame.frameUniqueID = frameUniqueID;
                        // receivedframeUniqueID is set to frameUniqueID on every path, including
                        // the empty-frame and exception paths, so after any call the two are
                        // equal.
                        receivedframeUniqueID = frameUniqueID;
                        // Any received frame clears communicationFail, which lets ReadRequest
                        // resume dequeuing queued requests.
                        communicationFail = false;
                    }
                    Marshal.Copy(recievedAduFrame.aduFrame, responseAduFrame.aduFrame, 0, (int)recievedAduFrame.size);
                    if (isDebugging)
                    {
                        DebugLog.WriteLogLine("RecievedFrame (" + DateTime.Now.TimeOfDay + ") --> targetAddress: " + responseAduFrame.sourceAddress);
                        DebugLog.WriteLogLine("    byteArray: " + BitConverter.ToString(responseAduFrame.aduFrame));
                        DebugLog.WriteLogLine();
                    }
                    byte frameStatus;
                    byte frame_type;
                    byte frame_second;
                    // A frame shorter than two bytes makes the indexing throw; the catch then
                    // forces status 1 and the frame is dropped. For a size of 1, aduFrame[1] is
                    // out of range, so nothing is queued or answered.
                    try
                    {
                        frameStatus = responseAduFrame.frameStatus;
                        frame_type = responseAduFrame.aduFrame[0];
                        frame_second = responseAduFrame.aduFrame[1];
                    }
                    catch
                    {
                        // there was some problem getting
                        // above information
                        frameStatus = (byte)1;// bad frame
                        frame_type = (byte)0;
                    }
                    // Only status 0 frames are dispatched on their first byte; status 1 and any
                    // other status are ignored.
                    switch (frameStatus)
                    {
                        case 1: //no frame to respond
                            break;

                        case 0:
                            // frame_type is the first byte of the frame. Type 3 is discarded, and
                            // any type other than 1, 2 or 3 matches no case and is dropped.
                            switch (frame_type)
                            {
                                case 3://watbusFrameType
                                    // discard other frame types
                                    break;

                                // A type 1 frame is answered at once with the fixed five-byte
                                // reply built below, written to the sender's address.
                                case 1: // non-deterministic frame
                                    byte[] invalidADU = new byte[5];
                                    invalidADU[0] = 0x02;	// frame_prefix
                                    invalidADU[1] = 0x01;  	// watbusFrameType
                                    invalidADU[2] = 0x00;	// invalid control byte
                                    invalidADU[3] = 0x00;   // invalidADU length byte lsb
                                    invalidADU[4] = 0x00;   // invalidADU length byte msb

                                    IntPtr invalidADUPtr = IntPtr.Zero;
                                    // The reply is copied byte by byte into unmanaged memory
                                    // because WatbusApp_WriteResponse takes a pointer rather than
                                    // a managed array.
                                    invalidADUPtr = Marshal.AllocHGlobal(invalidADU.Length);

                                    int i = 0;
                                    foreach (byte b in invalidADU)
                                    {
                                        Marshal.WriteByte(invalidADUPtr, i, b);
                                        i++;
                                    }

                                    WatbusApp_WriteResponse(recievedAduFrame.sourceAddress, invalidADUPtr);
                                    break;

                                case 2:  //deterministic response
                                    // Addup this response to the ResponseMessage queue

                                    try
                                    {
                                        // Type 2 frames are the only ones placed on
                                        // watbusResponseQueue for the response handlers.
                                        lock (watbusResponseQueue.SyncRoot)
                                        {
                                            watbusResponseQueue.Enqueue(responseAduFrame);
                                            if (isDebugging)
                                            {
                                                DebugLog.WriteLogLine("RecievedFrame (" + DateTime.Now.TimeOfDay + ") --> Response Enqueued...");
                                                DebugLog.WriteLogLine();
                                            }
                                        }
                                    }
                                    catch
                                    {
                                        lock (watbusResponseQueue.SyncRoot)
                                        {
                                            watbusResponseQueue.Enqueue(responseAduFrame);
                                        }
                                    }
                                    break;
                            }
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    // An empty frame means the exchange failed; receivedframeUniqueID still
                    // catches up with frameUniqueID.
                    lock (typeof(WatbusAPI))
                    {
                        receivedframeUniqueID = frameUniqueID;
                    }
                    // With g set, the failure is flagged and handled on a separate thread, so this
                    // callback returns without waiting for g.
                    if (mCommFailureEventHandeler != null)
                    {
                        lock (typeof(WatbusAPI))
                        {
                            communicationFail = true;
                        }
                        // Each failure starts a new thread, and the field keeps only the most
                        // recent one.
                        communicationFailureThread = new Thread(new ThreadStart(CommunicationFailureThread));
                        communicationFailureThread.Name = "CommunicationFailureThread";
                        communicationFailureThread.Start();
                    }
                    else
                    {
                        // Without g, the last request's unmanaged buffer is released here.
                        Marshal.FreeHGlobal(lastRequestAduFrame.aduFrame);
                        // if communication fails then we clear the queue.
                        // so that messages wont be dispatched out of context.
                        if (Welcome.optionSelected == 2)
                        {
                            lock (typeof(WatbusAPI))
                            {
                                if (isDownLoadingStarted)
                                {
                                    communicationFailureForDownloading = true;
                                    lock (watbusRequestQueue.SyncRoot)
                                    {
                                        watbusRequestQueue.Clear();
                                    }
                                    lock (watbusResponseQueue.SyncRoot)
                                    {
                                        watbusResponseQueue.Clear();
                                    }
                                    lock (failedWriteSingleRequestList.SyncRoot)
                                    {
                                        failedWriteSingleRequestList.Clear();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // receivedframeUniqueID is brought up to date even when frame handling throws.
                lock (typeof(WatbusAPI))
                {
                    receivedframeUniqueID = frameUniqueID;
                }
                string str = "Exception in the ReceivedFrame  Method of WatbusAPI.cs. due to " + exc.Message;

                ErrorLog.WriteLogLine(str);
            }

            return 0;
        }

        #endregion
        
        /// <summary>
        /// Looks up the serial number for a port name and bus address in deviceInfoList. Returns
        /// ERROR when the list is empty, the serial of the first matching entry when one matches,
        /// and an empty string when none matches or an exception is caught.
        /// </summary>
        public static string GetSerialNumberFromDeviceInfoList(string comport, int targetAddress)
        {
            string str = "";
            try
            {
                lock (deviceInfoList.SyncRoot)
                {
                    if (deviceInfoList.Count < 1)
                    {
                        str = "ERROR";
                    }
                    else
                    {
                        foreach (DeviceInfo info in deviceInfoList)
                        {
                            // The targetAddress parameter is compared here, not the shared
                            // targetAddress used by the discovery methods.
                            if ((info.comportName == comport) && (info.sourceAddress == targetAddress))
                            {
                                str = info.deviceSerialNumber.infoName;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                string str2 = "Exception in the GetSerialNumberFromDeviceInfoList Method of WatbusAPI.cs. due to " + exc.Message;

                ErrorLog.WriteLogLine(str2);
            }
            return str;
        }
    }
}
