/*
 * Decodes field-bus response frames into shared lists that other threads also read, each guarded
 * by a lock. Function codes go into deviceFunctionList and class IDs into deviceClassList. Each
 * class carries its own instance list and member ID list, and each instance holds member
 * value-and-attribute records. Read-single responses are routed by frame byte 2, either to
 * AddClassMemberValue, which renders a value as text and may store it in a matching identity field
 * of deviceInfoList, or to AddClassMemberValueAndAttribute, which parses a full attribute record
 * and files it under its class and instance. Classes must exist before instances, members or
 * records can attach to them. Every method catches and logs its own exceptions, so a malformed
 * frame never reaches the caller.
 */
using System;
using System.Collections.Generic;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary
{
    public partial class WatbusAPI
    {
        #region Create New Device Info or Device Classes
        /// <summary>
        /// Reads a function-list response: byte 3 holds the count and the codes follow from byte 4,
        /// so a count of 3 reads bytes 4, 5 and 6. Each code becomes its own DeviceFunction tagged
        /// with the frame's source address. It is appended without a duplicate check, so receiving
        /// the same response twice adds the codes twice.
        /// </summary>
        private static void CreateFunctionList(FrameStructures.ResponseAduFrame GetResponseAdu)
        {
            try
            {
                int funcCountPosition = 3;
                // Frame bytes widen to int, so the count is 0 to 255, and a count of 0 adds
                // nothing.
                int count = GetResponseAdu.aduFrame[funcCountPosition];

                int functionCodePosition = funcCountPosition + 1;

                // The whole loop runs under the list's SyncRoot, so a reader taking the same lock
                // never sees only part of one frame's codes.
                lock (deviceFunctionList.SyncRoot)
                {
                    for (int i = 0; i < count; i++)
                    {
                        // Each entry has its own try, so a count byte larger than the frame loses
                        // only the entries past its end, and the codes read before the index
                        // exception are kept.
                        try
                        {
                            FrameStructures.DeviceFunction currentDeviceFunction = new FrameStructures.DeviceFunction();
                            currentDeviceFunction.sourceAddress = GetResponseAdu.sourceAddress;

                            int functionCode = GetResponseAdu.aduFrame[i + functionCodePosition];
                            currentDeviceFunction.functioCode = functionCode;

                            deviceFunctionList.Add(currentDeviceFunction);
                        }
                        catch (Exception ex)
                        {
                            string errorLogMessage = "Exception in the CreateFunctionList Method " +
                                                        "while adding function of WatbusAPI.cs. due to " + ex.Message;
                            ErrorLog.WriteLogLine(errorLogMessage);
                        }
                    }    
                }
                            
            }
            catch (Exception ex)
            {
                string errorLogMessage = "Exception in the CreateFunctionList Method of WatbusAPI.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(errorLogMessage);
            }
        }

        /// <summary>
        /// Linear search of deviceClassList for the first entry with this class ID. It returns that
        /// index, or -1 when the ID is absent or the search threw. Callers use the returned index
        /// directly into deviceClassList.
        /// </summary>
        private static int SearchClassID(int classID)
        {
            int searchedPosition = -1;

            try
            {
                // Monitor locks are re-entrant, so this lock still succeeds when called from
                // CreateClassList, which already holds the same SyncRoot on this thread.
                lock (deviceClassList.SyncRoot)
                {
                    int count = deviceClassList.Count;

                    for (int i = 0; i < count; i++)
                    {
                        if (classID == ((FrameStructures.DeviceClass)deviceClassList[i]).classID)
                        {
                            searchedPosition = i;
                            break;
                        }
                    } 
                }
            }
            catch (Exception ex)
            {
                string errorLogMessage = "Exception in the SearchClassID Method of WatbusAPI.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(errorLogMessage);
            }

            return searchedPosition;
        }

        /// <summary>
        /// Same first-match search as SearchClassID, but over one class's instanceList of
        /// DeviceClassInst entries. -1 means not found, or the search threw and logged.
        /// </summary>
        private static int SearchInstanceID(System.Collections.ArrayList instanceList, int instanceID)
        {
            int searchedPosition = -1;
            try
            {
                lock (instanceList.SyncRoot)
                {
                    int count = instanceList.Count;
                    for (int i = 0; i < count; i++)
                        if (instanceID == ((FrameStructures.DeviceClassInst)instanceList[i]).instanceID)
                        {
                            searchedPosition = i;
                            break;
                        } 
                }
            }
            catch (Exception ex)
            {
                string errorLogMessage = "Exception in the SearchInstanceID Method of WatbusAPI.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(errorLogMessage);
            }

            return searchedPosition;
        }

        /// <summary>
        /// Searches an instance's memberValAndAttribute list for the first record with this member
        /// ID. Returns -1 when none matches or a cast fails.
        /// </summary>
        private static int SearchMemberID(System.Collections.ArrayList memberList, int memberID)
        {
            int searchedPosition = -1;
            try
            {
                lock (memberList.SyncRoot)
                {
                    int count = memberList.Count;
                    for (int i = 0; i < count; i++)
                        if (memberID == ((FrameStructures.DeviceClassMemberValAndAttribute)memberList[i]).memberID)
                        {
                            searchedPosition = i;
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                string errorLogMessage = "Exception in the SearchMemberID Method of WatbusAPI.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(errorLogMessage);
            }
            return searchedPosition;
        }

        /// <summary>
        /// Searches a class's memberList, which holds member IDs as boxed ints, for the first equal
        /// value. The unboxing cast throws if an element is not an int. That is logged, and the
        /// result stays -1 unless a match came earlier.
        /// </summary>
        private static int SearchClassMemberIDList(System.Collections.ArrayList memberList, int memberID)
        {
            int searchedPosition = -1;
            try
            {
                lock (memberList.SyncRoot)
                {
                    int count = memberList.Count;
                    for (int i = 0; i < count; i++)
                        if (memberID == (int)memberList[i])
                        {
                            searchedPosition = i;
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                string errorLogMessage = "Exception in the SearchClassMemberIDList Method of WatbusAPI.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(errorLogMessage);
            }
            return searchedPosition;
        }

        /// <summary>
        /// Reads a class-list response with the same layout as the function list: the count at byte
        /// 3 and one class ID per byte from byte 4. Each ID goes through AddClassID, so an ID
        /// already present is not added again, and new entries take the frame's source address.
        /// </summary>
        private static void CreateClassList(FrameStructures.ResponseAduFrame GetResponseAdu)
        {
            try
            {
                int classCountPosition = 3;
                int count = GetResponseAdu.aduFrame[classCountPosition];

                int classIDPosition = classCountPosition + 1;

                // The SyncRoot is held across all additions from this frame. The nested locks in
                // SearchClassID and AddClassID re-enter on the same thread instead of blocking.
                lock (deviceClassList.SyncRoot)
                {
                    for (int i = 0; i < count; i++)
                    {
                        try
                        {
                            // An index past the frame's end throws here and is logged per entry;
                            // the loop then goes on to the next count.
                            int classID = GetResponseAdu.aduFrame[i + classIDPosition];
                            int sourceAddress = GetResponseAdu.sourceAddress;
                            AddClassID(classID, sourceAddress);
                        }
                        catch (Exception ex)
                        {
                            string errorLogMessage = "Exception in the CreateClassList Method " +
                                                        "of WatbusAPI.cs. due to " + ex.Message;

                            ErrorLog.WriteLogLine(errorLogMessage);
                        }
                    }
                }
                
            }
            catch (Exception ex)
            {
                string errorLogMessage = "Exception in the CreateClassList Method " +
                                            "of WatbusAPI.cs. due to " + ex.Message;

                ErrorLog.WriteLogLine(errorLogMessage);
            }
        }

        /// <summary>
        /// If the ID is not yet in deviceClassList, adds a class with empty instance and member
        /// lists and a two-byte classNameID buffer. Returns true both when it adds the class and
        /// when the class was already there, and false only after a caught exception. An existing
        /// entry keeps the source address it was first added with, since the lookup is by class ID
        /// alone.
        /// </summary>
        public static bool AddClassID(int classID, int sourcetAddress)
        {
            bool bSuccess = false;
            try
            {
                int position = SearchClassID(classID);
                if (position == -1)
                {
                    FrameStructures.DeviceClass deviceClass = new FrameStructures.DeviceClass();
                    deviceClass.classID = classID;
                    deviceClass.sourceAddress = sourcetAddress;
                    deviceClass.classNameID = new byte[2];
                    deviceClass.instanceList = new System.Collections.ArrayList();
                    deviceClass.memberList = new System.Collections.ArrayList();

                    // The new entry is appended under the list lock, so it lands at the end and
                    // does not move the positions of classes already listed.
                    lock (deviceClassList.SyncRoot)
                    {
                        deviceClassList.Add(deviceClass); 
                    }

                    bSuccess = true;
                }
                else
                { 
                    bSuccess = true;
                }
            }
            catch (Exception ex)
            {
                string errorLogMessage = "Exception in the AddClassID Method of WatbusAPI.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(errorLogMessage);
                bSuccess = false;
            }
            return bSuccess;
        }

        /// <summary>
        /// Reads an instance-list response: the class ID at byte 3, the count at byte 4 and one
        /// instance ID per byte from byte 5. For example, bytes 3 to 6 holding 6, 2, 1, 2 attach
        /// instances 1 and 2 to class 6.
        /// </summary>
        private static void AddClassInstance(FrameStructures.ResponseAduFrame GetResponseAdu)
        {
            try
            {
                int classIDPosition = 3;
                int classID = GetResponseAdu.aduFrame[classIDPosition];

                int countPosition = classIDPosition + 1;
                int count = GetResponseAdu.aduFrame[countPosition];

                int instanceIDPosition = countPosition + 1;

                int deviceAddress = GetResponseAdu.sourceAddress;

                bool bDiscovery = false;
                // isClassInstanceDiscovery is copied out under the type lock so this frame uses
                // one value. When it is set, the class is created first so its instances have
                // somewhere to go.
                lock (typeof(WatbusAPI))
                {
                    bDiscovery = isClassInstanceDiscovery;
                }

                if (bDiscovery)
                {
                    AddClassID(classID, deviceAddress);
                }
	
                // Without discovery the class must already be listed, and a frame for an unknown
                // class is dropped without a log entry.
                int classIDPos = SearchClassID(classID);

                if (classIDPos != -1)
                {
                    for (int i = 0; i < count; i++)
                    {
                        try
                        {
                            // Instance IDs are single frame bytes, so each lies in 0 to 255. A
                            // count that runs past the frame throws here, and only that entry is
                            // lost.
                            int instanceID = GetResponseAdu.aduFrame[i + instanceIDPosition];

                            AddClassInstanceID(classIDPos, instanceID);
                        }
                        catch (Exception ex)
                        {
                            string errorLogMessage = "Exception in the AddClassInstance Method of WatbusAPI.cs. due to " + ex.Message;
                            ErrorLog.WriteLogLine(errorLogMessage);
                        }
                    }	
                }   	
            }
            catch (Exception ex)
            {
                string errorLogMessage = "Exception in the AddClassInstance Method\r\n" +
                                               "                   of WatbusAPI.cs. due to " + ex.Message;

                ErrorLog.WriteLogLine(errorLogMessage);
            }
        }

        /// <summary>
        /// Appends a DeviceClassInst with an empty memberValAndAttribute list to the class at
        /// classIDPosition, unless the instance ID is already listed. Like AddClassID, it returns
        /// true for both a new and an existing entry. It returns false only after a logged
        /// exception, such as an index outside deviceClassList.
        /// </summary>
        public static bool AddClassInstanceID(int classIDPosition, int instanceID)
        {
            bool bSuccess = false;

            try
            {
                int position = SearchInstanceID((((FrameStructures.DeviceClass)deviceClassList[classIDPosition]).instanceList), instanceID);
                if (position == -1)
                {
                    FrameStructures.DeviceClassInst deviceClassInst = new FrameStructures.DeviceClassInst();
                    deviceClassInst.instanceID = instanceID;
                    deviceClassInst.memberValAndAttribute = new System.Collections.ArrayList();

                    lock (deviceClassList.SyncRoot)
                    {
                        ((FrameStructures.DeviceClass)deviceClassList[classIDPosition]).instanceList.Add(deviceClassInst); 
                    }

                    bSuccess = true;
                }
                else
                {
                    bSuccess = true;
                }
            }
            catch (Exception ex)
            {
                string errorLogMessage = "Exception in the AddClassInstanceID Method of WatbusAPI.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(errorLogMessage);
                bSuccess = false;
            }
            return bSuccess;
        }

        /// <summary>
        /// Reads a member-list response with the same layout as the instance list: the class ID at
        /// byte 3, the count at byte 4 and member IDs from byte 5. It never creates the class, so
        /// members of a class that is not yet listed are ignored without logging.
        /// </summary>
        private static void AddClassMember(FrameStructures.ResponseAduFrame GetResponseAdu)
        {
            try
            {
                int classIDPosition = 3;
                int classID = GetResponseAdu.aduFrame[classIDPosition];

                int countPosition = classIDPosition + 1;
                int count = GetResponseAdu.aduFrame[countPosition];

                int memberIDPosition = countPosition + 1;

                int classIDPos = SearchClassID(classID);

                if (classIDPos != -1)
                {
                    for (int i = 0; i < count; i++)
                    {
                        try
                        {
                            int memberID = GetResponseAdu.aduFrame[i + memberIDPosition];

                            AddClassMemberID(classIDPos, memberID);
                        }
                        catch (Exception ex)
                        {
                            string errorLogMessage = "Exception in the AddClassMember Method of WatbusAPI.cs. due to " + ex.Message;

                            ErrorLog.WriteLogLine(errorLogMessage);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string errorLogMessage = "Exception in the AddClassMember Method " +
                    "of WatbusAPI.cs. due to " + ex.Message;

                ErrorLog.WriteLogLine(errorLogMessage);
            }
        }

        /// <summary>
        /// Appends the member ID as a boxed int to the class's memberList, unless
        /// SearchClassMemberIDList already finds it. Returns true in both cases and false after a
        /// logged exception.
        /// </summary>
        public static bool AddClassMemberID(int classIDPosition, int memberID)
        {
            bool bSuccess = false;

            try
            {
                int position = SearchClassMemberIDList(((FrameStructures.DeviceClass)deviceClassList[classIDPosition]).memberList, memberID);
                if (position == -1)
                {
                    lock (deviceClassList.SyncRoot)
                    {
                        ((FrameStructures.DeviceClass)deviceClassList[classIDPosition]).memberList.Add(memberID); 
                    }

                    bSuccess = true;
                }
                else
                {
                    bSuccess = true;
                }
            }
            catch (Exception ex)
            {
                string errorLogMessage = "Exception in the AddClassMemberID Method of WatbusAPI.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(errorLogMessage);
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// Registers the class, member and instance named by a value-and-attribute frame. This lets
        /// the later AddMemberValueAndAttributeToDeviceClassList call find the instance to store
        /// the record under.
        /// </summary>
        public static void CreateDeviceClassListForUIDiscovery(int sourceAddress, int classID, int memberID, int instanceID)
        {
            try
            {
                bool bSuccess = AddClassID(classID, sourceAddress);
                if (bSuccess)
                {
                    // The member and instance are added only when AddClassID succeeded and the
                    // class can be found again by ID.
                    int classIDList = SearchClassID(classID);
                    if (classIDList != -1)
                    {
                        AddClassMemberID(classIDList, memberID);
                        AddClassInstanceID(classIDList, instanceID);
                    }
                }
            }
            catch (Exception ex)
            {
                string errorLogMessage = "Exception in the CreateDeviceClassListForUIDiscovery Method " +
                                            "of WatbusAPI.cs. due to " + ex.Message;

                ErrorLog.WriteLogLine(errorLogMessage);
            }
        }

        #endregion

        #region Add Device Responses
        /// <summary>
        /// Routes a read-single response by byte 2. A value of 1 is a plain value read, handled by
        /// AddClassMemberValue. Any other value is parsed as a full value-and-attribute record. The
        /// exception is while both isDownLoadingStarted and isReadingControllerMemberPresentation
        /// are set: then only one byte is kept, in controllerMemberPresentation.
        /// </summary>
        public static void AddReadSingleResponse(FrameStructures.ResponseAduFrame getResponseAdu)
        {
            try
            {
                int classID = getResponseAdu.aduFrame[2];
                if (((int)classID) == 1)
                {
                    AddClassMemberValue(getResponseAdu);
                }
                else
                {
                    bool isReadSingle = false;
                    bool isDownLoading = false;

                    // Both flags are copied together under the type lock, so the routing decision
                    // uses one consistent pair of values.
                    lock (typeof(WatbusAPI))
                    {
                        isReadSingle = isReadingControllerMemberPresentation;
                        isDownLoading = isDownLoadingStarted;
                    }

                    if (isDownLoading && isReadSingle != false)
                    {
                        int positionMemberValue = 3;                                                
                        controllerMemberPresentation = 0xff;                        
                        // Byte 12 (3 + 9) is the same byte that AddClassMemberValueAndAttribute
                        // stores as a record's presentation field.
                        controllerMemberPresentation = getResponseAdu.aduFrame[positionMemberValue + 9]; 
                    } 
                    else
                    {
                        AddClassMemberValueAndAttribute(getResponseAdu);
                    }

                }
            }
            catch (Exception ex)
            {
                string errorLogMessage = "Exception in the AddReadSingleResponse Method " +
                                            "of WatbusAPI.cs. due to " + ex.Message;

                ErrorLog.WriteLogLine(errorLogMessage);
            }
        }

        /// <summary>
        /// Decodes a plain value read. Bytes 3, 4 and 5 give class, member and instance, and byte 6
        /// the representation code. The value bytes follow, and GetListLength supplies how many
        /// there are. The bytes are rendered as text by representation. If the triple is an
        /// identity field registered in deviceInfoList for this port and address, the text is
        /// stored there.
        /// </summary>
        public static void AddClassMemberValue(FrameStructures.ResponseAduFrame GetResponseAdu)
        {
            try
            {
                bool bIsReadingDeviceInfo = false;                
                // The frame's source address, together with comportSelected, selects which
                // device's identity entries can be updated.
                int sourceAdd = GetResponseAdu.sourceAddress;
                int classID = GetResponseAdu.aduFrame[2];

                int memValuePosition = 3;                
                int memClassID = GetResponseAdu.aduFrame[memValuePosition];
                int memID = GetResponseAdu.aduFrame[memValuePosition + 1];
                int memInstance = GetResponseAdu.aduFrame[memValuePosition + 2];

                // This repeats the test made in AddReadSingleResponse, so a frame passed here
                // directly with any other byte 2 is ignored.
                if (classID == 1)       // 1=ID_READ_REQUEST_DATA
                {
                    int memRepresentation = GetResponseAdu.aduFrame[memValuePosition + 3];
                    // GetListLength is given the index of the representation byte, 6, and its
                    // result sets how many value bytes are copied.
                    int memValueLength = GetListLength(GetResponseAdu,
                        (memValuePosition + 3));
                    
                    // For representations 7, 9, 10 and 15 the position moves one byte later. The
                    // copy reads from memValuePosition + 4 onward, so values then start at byte 8
                    // instead of byte 7.
                    switch (memRepresentation)
                    {
                        case 7:      // WB_ENUM_NAME	
                        case 9:      // WB_TEXT 
                        case 10:     // WB_REAL
                        case 15:     // WB_ENUM_WIDE
                            {
                                memValuePosition = memValuePosition + 1;
                                break;
                            }
                    }

                    byte[] memValue;
                    // For text, the last of the counted bytes is not copied. With GetListLength
                    // returning 5 and the shift above, bytes 8 to 11 become four characters.
                    if (memRepresentation == 9)   // WB_TEXT
                    {
                        memValue = new byte[memValueLength - 1];
                        int position;
                        for (position = 0; position < (memValueLength - 1); position++)
                        {
                            memValue[position] = GetResponseAdu.aduFrame[memValuePosition + 3 + position + 1];
                        }
                    }
                    else
                    {
                        memValue = new byte[memValueLength];
                        int position;
                        for (position = 0; position < memValueLength; position++)
                        {
                            memValue[position] = GetResponseAdu.aduFrame[memValuePosition + 3 + position + 1];
                        }
                    }

                    lock (typeof(WatbusAPI))
                    {
                        if (isReadSingleDeviceinfoRequest)
                        {
                            bIsReadingDeviceInfo = false;
                        }
                    }

                    if (bIsReadingDeviceInfo)
                    {
                        bool bReadSuccess;
                        bReadSuccess = UpdateDeviceClassMemberValue(memClassID, memID, memInstance, memValue);
                    }
                    else
                    {
                        // Each case renders memValue as a display string. A representation not
                        // listed here leaves valueString empty, and that empty string is still
                        // written to a matching identity field.
                        String valueString = "";
                        String nameString = "";
                        switch (memRepresentation)
                        {
                            case (int)1: // WB_UINT8
                                // Single-byte forms read only memValue[0], and any further bytes
                                // are ignored.
                                byte memValueInt8 = memValue[0];
                                valueString = memValueInt8.ToString();
                                break;
                            case (int)2: // WB_SINT8
                                sbyte memValueSInt8 = (sbyte)memValue[0];
                                valueString = memValueSInt8.ToString();
                                break;
                            case (int)3: // WB_UINT16
                                // Multi-byte integers and floats go through
                                // Utilities.ConvertBEndianToLEndian before BitConverter reads them
                                // from offset 0. BitConverter throws if fewer bytes arrived than
                                // the type needs, and that exception is logged with nothing
                                // stored.
                                memValue = Utilities.ConvertBEndianToLEndian(memValue);
                                ushort memValueUInt16 = BitConverter.ToUInt16(memValue, 0);
                                valueString = memValueUInt16.ToString();
                                break;
                            case (int)4: // WB_SINT16
                                {
                                    memValue = Utilities.ConvertBEndianToLEndian(memValue);
                                    Int16 memValueSInt16 = BitConverter.ToInt16(memValue, 0);
                                    valueString = memValueSInt16.ToString();
                                    break;
                                }
                            case (int)5: //WB_UINT32
                                memValue = Utilities.ConvertBEndianToLEndian(memValue);
                                uint memValueUInt32 = BitConverter.ToUInt32(memValue, 0);
                                valueString = memValueUInt32.ToString();
                                break;
                            case (int)6: // WB_SINT32
                                memValue = Utilities.ConvertBEndianToLEndian(memValue);
                                Int32 memValueSInt32 = BitConverter.ToInt32(memValue, 0);
                                valueString = memValueSInt32.ToString();
                                break;
                            case (int)8:	// WB_FLOAT
                                memValue = Utilities.ConvertBEndianToLEndian(memValue);
                                float memValueFloat = BitConverter.ToSingle(memValue, 0);
                                valueString = memValueFloat.ToString();
                                break;
                            case (int)7: // WB_ENUM_NAME
                                // The single enum byte is passed to FileAPI.GetName, and the
                                // returned name becomes the value string.
                                nameString = FileAPI.GetName(memValue[0]);
                                valueString = nameString;
                                break;
                            case (int)9: // WB_TEXT
                               
                                String tempString = "";
                                // Each byte is widened to the char with the same code; for
                                // example, 0x41 becomes 'A'.
                                foreach (char c in memValue)
                                {
                                    tempString += Convert.ToChar(c);
                                }
                                valueString = tempString;
                                break;
                            case (int)10: // WB_REAL

                                int count = memValue.Length;
                                UInt32 memValueInt32W = 0;
                                for (int i = 0; i < (count - 1); i++)
                                {
                                    memValueInt32W = (uint)(((int)memValue[i]) * 256 + (int)memValue[i + 1]);
                                    valueString = memValueInt32W.ToString();
                                }
                                break;
                            
                            case 15:// WB_ENUM_WIDE
                                uint memValueWideEnum = 0;
                                // The two bytes are combined high byte first: 0x01 and 0x2C give 1
                                // * 256 + 44 = 300, which is then passed to FileAPI.GetName.
                                memValueWideEnum = (uint)(((int)memValue[0]) * 256 + (int)memValue[1]);
                                nameString = FileAPI.GetName((int)memValueWideEnum);
                                valueString = nameString;
                                break;
                        }

                        // Only identity fields registered in deviceInfoList for comportSelected
                        // and this source address are updated. Every other value read ends here
                        // with nothing stored.
                        WatbusEnumerations.DeviceInfoReadType readtype =
                            GetDeviceInfoReadtype(comportSelected, sourceAdd, memClassID, memID, memInstance);

                        switch (readtype)
                        {
                            case WatbusEnumerations.DeviceInfoReadType.ReadTypeDeviceModelNumber:
                            case WatbusEnumerations.DeviceInfoReadType.ReadTypeDeviceName:
                            case WatbusEnumerations.DeviceInfoReadType.ReadTypeDeviceModelMaskMap:
                            case WatbusEnumerations.DeviceInfoReadType.ReadTypeDeviceSerialNumber:
                            case WatbusEnumerations.DeviceInfoReadType.ReadTypeFirmwareReleaseVersion:
                                UpdateDeviceInfoList(comportSelected, sourceAdd, memClassID, memID, memInstance,
                                                        valueString);
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string errorLogMessage = "Exception in the AddClassMemberValue Method " +
                                            "of WatbusAPI.cs. due to " + ex.Message;

                ErrorLog.WriteLogLine(errorLogMessage);
            }
        }

        /// <summary>
        /// Walks deviceInfoList and, for each entry matching comportSelected and the source
        /// address, copies infoValue into every one of the five identity fields whose class, member
        /// and instance all match. If two fields share the same triple, both receive the value.
        /// </summary>
        private static void UpdateDeviceInfoList(string selectedComPort, int sourceAddress, int classID, int memberID, int instanceID,
                                                string infoValue)
        {
            try
            {
                if (isDebugging)
                    DebugLog.WriteLogLine("UpdateDeviceInfoList...");
                int count = 0;

                // The count is taken under the lock once, and the loop below walks that many
                // entries by index.
                lock (deviceInfoList.SyncRoot)
                {
                    count = deviceInfoList.Count;
                }
                
                if (count > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        FrameStructures.DeviceInfo deviceInfo = new FrameStructures.DeviceInfo();
                        deviceInfo = (FrameStructures.DeviceInfo)deviceInfoList[i];
                        // An entry matches only on both the port name and the frame's source
                        // address, so a device at the same address on another port is left alone.
                        if (deviceInfo.comportName == comportSelected
                            && deviceInfo.sourceAddress == sourceAddress)
                        {

                            if (deviceInfo.deviceModelNumber.classID == classID &&
                                deviceInfo.deviceModelNumber.memberID == memberID &&
                                deviceInfo.deviceModelNumber.instanceID == instanceID)
                            {
                                deviceInfo.deviceModelNumber.infoName = infoValue;
                            }

                            if (deviceInfo.deviceSerialNumber.classID == classID &&
                               deviceInfo.deviceSerialNumber.memberID == memberID &&
                               deviceInfo.deviceSerialNumber.instanceID == instanceID)
                            {
                                deviceInfo.deviceSerialNumber.infoName = infoValue;
                            }

                            if (deviceInfo.deviceName.classID == classID &&
                                deviceInfo.deviceName.memberID == memberID &&
                                deviceInfo.deviceName.instanceID == instanceID)
                            {
                                deviceInfo.deviceName.infoName = infoValue;
                            }

                            if (deviceInfo.deviceModelMaskMap.classID == classID &&
                                deviceInfo.deviceModelMaskMap.memberID == memberID &&
                                deviceInfo.deviceModelMaskMap.instanceID == instanceID)
                            {
                                deviceInfo.deviceModelMaskMap.infoName = infoValue;
                            }

                            if (deviceInfo.FirmwareReleaseVersion.classID == classID &&
                               deviceInfo.FirmwareReleaseVersion.memberID == memberID &&
                               deviceInfo.FirmwareReleaseVersion.instanceID == instanceID)
                            {
                                deviceInfo.FirmwareReleaseVersion.infoName = infoValue;
                            }

                            // Removing and reinserting at the same index writes the modified
                            // deviceInfo back into slot i. The list's order and count stay the
                            // same, so the loop index remains valid.
                            deviceInfoList.RemoveAt(i);
                            deviceInfoList.Insert(i, deviceInfo);

                            if (isDebugging)
                                DebugLog.WriteLogLine("UpdateDeviceInfoList... Done");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string errorLogMessage = "Exception in the UpdateDeviceInfoList Method " +
                                            "of WatbusAPI.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(errorLogMessage);
            }
        }

        /// <summary>
        /// Finds which identity field of the device on the given port and address a
        /// class/member/instance triple refers to. The fields are checked in a fixed order: model
        /// number, name, serial number, model mask map, then firmware version, and the first match
        /// wins. No match, an empty list or a caught exception gives ReadTypeNone.
        /// </summary>
        private static WatbusEnumerations.DeviceInfoReadType GetDeviceInfoReadtype(string selectedComPort, int sourceAddress,
                                                int classID, int memberID, int instanceID)
        {
            try
            {
                lock (deviceInfoList.SyncRoot)
                {
                    // A foreach over an ArrayList throws if the list changes during the walk.
                    // Holding SyncRoot keeps out writers that take the same lock until the walk
                    // ends.
                    foreach (Object obj in deviceInfoList)
                    {
                        FrameStructures.DeviceInfo deviceInfo = (FrameStructures.DeviceInfo)obj;
                        if (deviceInfo.comportName == selectedComPort && deviceInfo.sourceAddress == sourceAddress)
                        {
                            if (deviceInfo.deviceModelNumber.classID == classID &&
                                deviceInfo.deviceModelNumber.memberID == memberID &&
                                deviceInfo.deviceModelNumber.instanceID == instanceID)
                            {
                                return WatbusEnumerations.DeviceInfoReadType.ReadTypeDeviceModelNumber;
                            }

                            if (deviceInfo.deviceName.classID == classID &&
                               deviceInfo.deviceName.memberID == memberID &&
                               deviceInfo.deviceName.instanceID == instanceID)
                            {
                                return WatbusEnumerations.DeviceInfoReadType.ReadTypeDeviceName;
                            }

                            if (deviceInfo.deviceSerialNumber.classID == classID &&
                               deviceInfo.deviceSerialNumber.memberID == memberID &&
                               deviceInfo.deviceSerialNumber.instanceID == instanceID)
                            {
                                return WatbusEnumerations.DeviceInfoReadType.ReadTypeDeviceSerialNumber;
                            }

                            if (deviceInfo.deviceModelMaskMap.classID == classID &&
                                deviceInfo.deviceModelMaskMap.memberID == memberID &&
                                deviceInfo.deviceModelMaskMap.instanceID == instanceID)
                            {
                                return WatbusEnumerations.DeviceInfoReadType.ReadTypeDeviceModelMaskMap;
                            }

                            if (deviceInfo.FirmwareReleaseVersion.classID == classID &&
                               deviceInfo.FirmwareReleaseVersion.memberID == memberID &&
                               deviceInfo.FirmwareReleaseVersion.instanceID == instanceID)
                            {
                                return WatbusEnumerations.DeviceInfoReadType.ReadTypeFirmwareReleaseVersion;
                            }
                        }
                    } 
                }
            }
            catch (Exception ex)
            {
                string errorLogMessage = "Exception in the GetDeviceInfoReadType Method " +
                                            "of WatbusAPI.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(errorLogMessage);
            }

            // default - ReadTypeNone
            return WatbusEnumerations.DeviceInfoReadType.ReadTypeNone;
        }

        /// <summary>
        /// Parses a full value-and-attribute record. Fixed bytes: 3 class, 4 member, 5 instance, 6
        /// and 7 member name ID, 8 representation, 9 access, 10 security, 11 active, 12
        /// presentation, 13 the max value's representation. Then come the max, min and current
        /// value lists, each after its representation byte and sized by GetListLength, and an
        /// optional enum list. The record is then registered in the class tree and stored under its
        /// instance.
        /// </summary>
        private static void AddClassMemberValueAndAttribute(FrameStructures.ResponseAduFrame GetResponseAdu)
        {
            try
            {
                FrameStructures.DeviceClassMemberValAndAttribute deviceMemberValueAttribute = new FrameStructures.DeviceClassMemberValAndAttribute();

                int memValuePosition = 3;                
                int classID = GetResponseAdu.aduFrame[memValuePosition];
                int memberID = GetResponseAdu.aduFrame[memValuePosition + 1];
                int instanceID = GetResponseAdu.aduFrame[memValuePosition + 2];

                deviceMemberValueAttribute.classID = classID;
                deviceMemberValueAttribute.memberID = memberID;
                deviceMemberValueAttribute.instanceID = instanceID;

                // The member name ID is kept as its two raw frame bytes, 6 and 7, with no
                // conversion.
                deviceMemberValueAttribute.memberNameID = new byte[2];
                deviceMemberValueAttribute.memberNameID[0] = GetResponseAdu.aduFrame[memValuePosition + 3];
                deviceMemberValueAttribute.memberNameID[1] = GetResponseAdu.aduFrame[memValuePosition + 4];

                deviceMemberValueAttribute.memberRepresentation = GetResponseAdu.aduFrame[memValuePosition + 5];
                deviceMemberValueAttribute.access = GetResponseAdu.aduFrame[memValuePosition + 6];
                deviceMemberValueAttribute.security = GetResponseAdu.aduFrame[memValuePosition + 7];
                deviceMemberValueAttribute.active = GetResponseAdu.aduFrame[memValuePosition + 8];
                deviceMemberValueAttribute.presentation = GetResponseAdu.aduFrame[memValuePosition + 9];

                // After each list whose representation is 7, 9, 10 or 15, memValuePosition grows
                // by one, and that shift carries into every later offset.
                deviceMemberValueAttribute.maxValueRepresentation = GetResponseAdu.aduFrame[memValuePosition + 10];

                // get devicemaxValue List
                int count = GetListLength(GetResponseAdu, (memValuePosition + 10));

                int pos = 0;

                if (deviceMemberValueAttribute.maxValueRepresentation == 7
                        || deviceMemberValueAttribute.maxValueRepresentation == 9
                        || deviceMemberValueAttribute.maxValueRepresentation == 10
                        || deviceMemberValueAttribute.maxValueRepresentation == 15)
                    memValuePosition = memValuePosition + 1;

                // With a max count of 2 and no shift, the max bytes are 14 and 15 and the min
                // representation is read at byte 16.
                deviceMemberValueAttribute.maxValue = new System.Collections.ArrayList();
                pos = 0;
                for (; pos < count; pos++)
                {
                    deviceMemberValueAttribute.maxValue.Add(GetResponseAdu.aduFrame[memValuePosition + 10 + pos + 1]);
                }

                deviceMemberValueAttribute.minValuePreresentation = GetResponseAdu.aduFrame[memValuePosition + 10 + count + 1];

                // get devicminValue List
                int count1 = GetListLength(GetResponseAdu, (memValuePosition + 10 + count + 1));

                if (deviceMemberValueAttribute.minValuePreresentation == 7
                        || deviceMemberValueAttribute.minValuePreresentation == 9
                        || deviceMemberValueAttribute.minValuePreresentation == 10
                        || deviceMemberValueAttribute.minValuePreresentation == 15)
                    memValuePosition = memValuePosition + 1;

                deviceMemberValueAttribute.minValue = new System.Collections.ArrayList();
                pos = 0;
                for (; pos < count1; pos++)
                {
                    // Min bytes start one past the min representation; with count 2 and no shifts,
                    // they start at byte 17.
                    deviceMemberValueAttribute.minValue.Add(GetResponseAdu.aduFrame[memValuePosition + 10 + count + pos + 2]);
                }
                                
                // Continuing the example with count1 of 2, the value representation is at byte 19
                // and the value bytes start at byte 20.
                deviceMemberValueAttribute.valueRepresentation = GetResponseAdu.aduFrame[memValuePosition + 10 + count + count1 + 2];

                // get devicevalue representation List
                int count2 = GetListLength(GetResponseAdu, (memValuePosition + 10 + count + count1 + 2));

                if (deviceMemberValueAttribute.valueRepresentation == 7 || // WB_ENUM_NAME
                    deviceMemberValueAttribute.valueRepresentation == 9 || // WB_TEXT
                    deviceMemberValueAttribute.valueRepresentation == 10 || // WB_REAL
                    deviceMemberValueAttribute.valueRepresentation == 15)     // WB_ENUM_WIDE
                    memValuePosition = memValuePosition + 1;

                deviceMemberValueAttribute.memberValue = new System.Collections.ArrayList();
                pos = 0;
                for (; pos < count2; pos++)
                {
                    deviceMemberValueAttribute.memberValue.Add(GetResponseAdu.aduFrame[memValuePosition + 10 + count + count1 + pos + 3]);
                }


                // get devicenum list 
                deviceMemberValueAttribute.enumList = new System.Collections.ArrayList();

                // The enum list is read when the max, min or member representation is 7 or 15.
                // Otherwise enumList stays empty.
                if (deviceMemberValueAttribute.maxValueRepresentation == 7 || // WB_ENUM_NAME
                   deviceMemberValueAttribute.minValuePreresentation == 7 ||
                   deviceMemberValueAttribute.memberRepresentation == 7 ||
                   deviceMemberValueAttribute.maxValueRepresentation == 15 || // WB_ENUM_WIDE
                   deviceMemberValueAttribute.minValuePreresentation == 15 ||
                   deviceMemberValueAttribute.memberRepresentation == 15)
                {
                    // The enum count byte is at 17 + count + count1 + count2, plus any shifts.
                    // With the example counts 2, 2 and 2 and no shifts, that is byte 23.
                    int count3 = GetResponseAdu.aduFrame[memValuePosition + 10 + count + count1 + count2 + 4];
                    // check whether it is wide
                    if (Utilities.IsWideEnum(deviceMemberValueAttribute.memberRepresentation))
                        count3 = count3 * 2;

                    // This shift moves past the count byte, so enum bytes start right after it, at
                    // byte 24 in the example.
                    memValuePosition = memValuePosition + 1;
                    pos = 0;
                    for (; pos < count3; pos++)
                    {
                        deviceMemberValueAttribute.enumList.Add(GetResponseAdu.aduFrame[memValuePosition + 10 + count + count1 + count2 + pos + 4]);
                    }
                }

                // Registration must come first: the store step below drops the record without
                // logging if its class or instance is not yet listed.
                CreateDeviceClassListForUIDiscovery(GetResponseAdu.sourceAddress, classID, memberID, instanceID);
                AddMemberValueAndAttributeToDeviceClassList(deviceMemberValueAttribute);
            }
            catch (Exception ex)
            {
                string errorLogMessage = "Exception in the AddClassMemberValueAndAttribute Method " +
                                            "of WatbusAPI.cs. due to " + ex.Message;

                ErrorLog.WriteLogLine(errorLogMessage);
            }
        }

        /// <summary>
        /// Add member value and attributes to deviceientity class list.
        /// Add member value and attribute list for each class instance.
        /// Call this method after finish reading member value and attributes for instance.
        /// </summary>
        public static void AddMemberValueAndAttributeToDeviceClassList(FrameStructures.DeviceClassMemberValAndAttribute deviceMemberValueAttribute)
        {
            // Add here member value and member attribute list
            int classID = deviceMemberValueAttribute.classID;
            // classID, instanceID and memberID come from the record itself, so the caller must
            // have filled them before calling.
            int instanceID = deviceMemberValueAttribute.instanceID;
            int memberID = deviceMemberValueAttribute.memberID;

            // A class that is not in deviceClassList means the record is dropped without a log
            // entry.
            int classPosition = SearchClassID(classID);
            if (classPosition != -1)
            {
                try
                {
                    lock (deviceClassList.SyncRoot)
                    {
                        int instancePosition =
                         SearchInstanceID(((FrameStructures.DeviceClass)deviceClassList[classPosition]).instanceList, instanceID);
                        // No matching instance in the class also means the record is not stored.
                        if (instancePosition != -1)
                        {
                            // Search if already exists
                            FrameStructures.DeviceClassMemberValAndAttribute deviceMemValAttrIdx =
                                new FrameStructures.DeviceClassMemberValAndAttribute();
                            // If GetMemberAttributeAndValue reports a stored record for this
                            // triple, the record it returned is located with IndexOf and removed,
                            // and the new one is appended. An update therefore moves that member
                            // to the end of the instance's list. Otherwise the new record is
                            // simply appended.
                            bool bFound = GetMemberAttributeAndValue(classID, instanceID, memberID, ref deviceMemValAttrIdx);
                            if (bFound)
                            {
                                int idx = ((FrameStructures.DeviceClassInst)
                                        (((FrameStructures.DeviceClass)deviceClassList[classPosition]).instanceList)[instancePosition]).memberValAndAttribute.IndexOf(deviceMemValAttrIdx);
                                ((FrameStructures.DeviceClassInst)(((FrameStructures.DeviceClass)deviceClassList[classPosition]).instanceList)[instancePosition]).memberValAndAttribute.RemoveAt(idx);
                                
                                ((FrameStructures.DeviceClassInst)(((FrameStructures.DeviceClass)deviceClassList[classPosition]).instanceList)[instancePosition]).memberValAndAttribute.Add(deviceMemberValueAttribute);
                            }
                            else
                            {
                                ((FrameStructures.DeviceClassInst)(((FrameStructures.DeviceClass)deviceClassList[classPosition]).instanceList)[instancePosition]).memberValAndAttribute.Add(deviceMemberValueAttribute);
                            }                            
                        }
                    }
                }
                catch (Exception ex)
                {
                    string errorLogMessage = "Exception in the AddMemberValueAndAttributeToDeviceClassList Method " +
                                                "of WatbusAPI.cs. due to " + ex.Message;

                    ErrorLog.WriteLogLine(errorLogMessage);
                }
            }
        }

        /// <summary>
        /// Copies a write-single acknowledgement into the shared writeSingleResponse. Bytes 2, 3
        /// and 4 are class, member and instance, byte 5 is the representation, and every remaining
        /// byte up to size is the value. A frame of size 8 gives a two-byte value from bytes 6 and
        /// 7.
        /// </summary>
        public static void AddWriteSingleResponse(FrameStructures.ResponseAduFrame getResponseAdu)
        {
            try
            {
                int classIDPosition = 2;

                int classID = getResponseAdu.aduFrame[classIDPosition];
                int memberID = getResponseAdu.aduFrame[classIDPosition + 1];
                int instanceID = getResponseAdu.aduFrame[classIDPosition + 2];

                // All fields are set under the type lock, so a reader taking the same lock sees
                // one response's fields together rather than a mix of two.
                lock (typeof(WatbusAPI))
                {
                    writeSingleResponse.classID = classID;
                    writeSingleResponse.memberID = memberID;
                    writeSingleResponse.instanceID = instanceID;

                    writeSingleResponse.memberRepresentation = getResponseAdu.aduFrame[classIDPosition + 3];

                    // A size of 6 gives an empty value. A size below 6 makes the length negative,
                    // so the allocation throws; that is logged after classID, memberID, instanceID
                    // and representation have already been overwritten.
                    int memberValueLength = getResponseAdu.size - (classIDPosition + 3 + 1);
                    writeSingleResponse.memberValue = new byte[memberValueLength];

                    for (int i = 0; i < memberValueLength; i++)
                    {
                        int memberPosition = classIDPosition + 3;
                        writeSingleResponse.memberValue[i] = getResponseAdu.aduFrame[memberPosition + i + 1];
                    }
                }

                
            }
            catch (Exception ex)
            {
                string errorLogMessage = "Exception in the AddWriteSingleResponse Method " +
                                            "of WatbusAPI.cs. due to " + ex.Message;

                ErrorLog.WriteLogLine(errorLogMessage);
            }
        }

        #endregion    

    }//end of class
}//end of namespace
