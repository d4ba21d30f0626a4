/*
 * Plain data types that carry device descriptions and bus traffic. They cover a class with its
 * instances and members, each member's attribute and value record, menus, pages, device identity,
 * version replies, write requests and their failures, and the native-facing frame records. All are
 * value types, so assigning or passing one copies its fields. The ArrayList and array fields
 * inside a copy still refer to the same lists and arrays. Most carry the class, member and
 * instance ID triple that locates a member on the device.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;


namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary
{
   /// <summary>
   /// Only a container for nested types; it has no members of its own.
   /// </summary>
   public class FrameStructures
    {
        #region New Code Download
        #region Structures

        #region Device Class Member Value

        /// <summary>
        /// Raw attribute bytes of one member, interpreted by the Utilities decoders. GetName reads
        /// memberNameID, GetControlType and CompareMaxMinValue read the representation, IsReadable,
        /// IsWriteable and GetAccess read the access byte, GetActive reads active, and the Is*
        /// checks and GetPresentationFormat read the presentation nibbles.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct DeviceClassMemberValAndAttribute
        {
            /// <summary>
            /// A default-constructed instance has zero IDs and null lists and arrays, so each list
            /// must be created before items are added.
            /// </summary>
            public int classID;
            public int memberID;
            public int instanceID;

            /// <summary>
            /// Two bytes, high byte first, which Utilities.GetName combines into a string ID.
            /// </summary>
            public byte[] memberNameID;         
            public byte memberRepresentation;
            
            //Access is derived from 
            //two attribute WriteAccess & ReadAccess
            public byte access;
            public byte security;
            public byte active;

            /// <summary>
            /// The upper nibble holds the unit (0x10 to 0x40 temperature, 0x80 process) and the
            /// lower nibble the display format.
            /// </summary>
            public byte presentation;
            
            /// <summary>
            /// Each limit has its own representation byte, but CompareMaxMinValue parses the value
            /// and both limits by the member's single representation code.
            /// </summary>
            public byte maxValueRepresentation;
            public ArrayList maxValue;
            
            public byte minValuePreresentation;
            public ArrayList minValue;

            public byte valueRepresentation;
            /// <summary>
            /// GetUserSelectedDeviceUnit unboxes elements of this list as byte, and
            /// ConvertListToByteArray does the same; any other element type makes those conversions
            /// fail.
            /// </summary>
            public ArrayList memberValue;

            public ArrayList enumList;
          
        }

        #endregion

        #region Device Class Instance

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct DeviceClassInst
        {
            public int instanceID;
            public ArrayList memberValAndAttribute;
        }

        #endregion

        #region Device Class
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct DeviceClass
        {
            public int sourceAddress;
            
            // Main Class ID (like Class ID for "Condition")
            public int classID;
            public byte[] classNameID;
            public ArrayList instanceList;
            public ArrayList memberList;            
        }

        #endregion

        #region GUI Style Member Value
        /// <summary>
        /// Decoded counterpart of the raw member record. Its field types match what the Utilities
        /// decoders return: ControlType from GetControlType, bool from GetAccess, IsReadable and
        /// IsWriteable, and ActiveAttribute from GetActive. Here presentation is widened to int
        /// while representation stays a byte.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct GUIMemberValue
        {
            public string memberName;
            public WatbusEnumerations.ControlType controlType;
            public bool access;
            public bool writeAccess;
            public bool readAccess;
            public WatbusEnumerations.ActiveAttribute active;
            public byte representation;
            public int presentation;
            public string presentationUnit;
            public ArrayList maxValue;
            public ArrayList minValue;
            public ArrayList memberValue;
            public ArrayList enumlist;            
        }
        #endregion        
        
        
        #endregion                


        #region Memenu menu Container To be Discovered

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct MenuInstanceElemetToBeDiscovered
        {
            public int menuID;
            public int menuInstanceID;
        }

        #endregion 
        #endregion

        #region DeviceMenu
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct DeviceMenu
        {
            public int menuID;
            public byte[] menuNameID;
            public int interfaceSet;
            public ArrayList menuInstanceList;
        }
        #endregion

        #region DeviceMenuInstance
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct DeviceMenuInstance
        {
            public int instanceID;
            public ArrayList menuInstElementList;
        }
        #endregion

        #region DeviceMenuInstanceElement

        /// <summary>
        /// Holds only the ID triple, the same three IDs that locate a member in
        /// DeviceClassMemberValAndAttribute, not the member data itself.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct DeviceMenuInstanceElement
        {
            public int classID;

            // memberID contains sub class values
            public int memberID;
            // Instance number
            public int instanceID;
        }
        #endregion

        #region DevicePage
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct DevicePage
        {
            public int sourceAddress;
            public int interfaceSet;

            public int pageID;
            public byte[] pageNameID;
            public ArrayList menuList;
        }
        #endregion

        #region DeviceFunction

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct DeviceFunction
        {
            public int sourceAddress;
            public int functioCode;
        }

        #endregion

        #region DeviceInfo
        /// <summary>
        /// DeviceInfoType
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct DeviceInfoType
        {
            public int classID;
            public int memberID;
            public int instanceID;
            public string infoName;
        }

        /// <summary>
        /// DeviceInfo
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct DeviceInfo
        {
            public string comportName;
            public int sourceAddress;
            public DeviceInfoType deviceModelNumber;
            public DeviceInfoType deviceSerialNumber;
            public DeviceInfoType deviceName;
            public DeviceInfoType deviceModelMaskMap;
            public DeviceInfoType FirmwareReleaseVersion;
        }
        #endregion


        #region VersionResponse
        /// <summary>
        /// VersionResponse
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct VersionResponse
        {
            public int sourceAddress;
            public int majorVersion;
            public int minorVersion;
            public int option;
        }
        #endregion

        #region WriteRequest
        /// <summary>
        /// writeClassRequestResponseFrame
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct writeClassRequestResponseFrame
        {
            public bool SendAsC;
            public int targetAddress; // 1 byte

            //3 byte
            public int classID;
            public int instanceID;
            public int memberCount;

            // memberCount times
            public int[] memberID;
            public int[] memberRepresentation;
            public byte[][] memberValue;
            // memberCount times end

            //(size = 12 + 2 + (12*memberCount))
            public byte[] pageName;
            public byte[] menuName;
            public byte[][] memberName;
        }

        /// <summary>
        /// writeSingleRequestResponseFrame
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct writeSingleRequestResponseFrame
        {
            /// <summary>
            /// The single-member form: one ID triple, one representation code and one raw value
            /// array.
            /// </summary>
            public int classID;
            public int memberID;
            public int instanceID;
            public byte memberRepresentation;
            public byte[] memberValue;
        }     
        #endregion

        
        /// <summary>
        /// FailedWriteSingleRquest
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct FailedWriteSingleRquest
        {
            public int classID;
            public int memberID;
            public int instanceID;
            public int exceptionCode;
            public string exceptionType;
            /// <summary>
            /// A ulong, the same type as SentWriteSingleRquest.requestId and
            /// ResponseAduFrame.frameUniqueID.
            /// </summary>
            public ulong responseId;
        }

        /// <summary>
        /// UnDiscoverdMenuInstance
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct UnDiscoverdMenuInstance
        {
            public int menuID;
            public int menuInstanceID;
            public bool menusElementListExist;
        }

        /// <summary>
        /// SearchPageIdForMenuId
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct SearchPageIdForMenuId
        {
            public int pagePosition;
            public int menuPosition;
        }
        
        #region Recieve
        /// <summary>
        /// CallBackStructure
        /// </summary>
        
        [StructLayout(LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public struct tAppConfiguration
		{
			/// <summary>
			/// A raw pointer rather than a string, so whoever fills it must allocate the memory,
			/// keep it valid while native code can read it, and free it afterwards.
			/// </summary>
			public IntPtr portName;		
			public Int32 nodeAddress;
			public Int32 retryCount;
			/// <summary>
			/// Delegate fields are marshaled as native function pointers. The delegate instances
			/// must stay referenced on the managed side for as long as native code may call them,
			/// or the garbage collector can reclaim them.
			/// </summary>
			public ReadRequestDel readRequest;
			public RecievedFrameDel recievedFrame;
		}
        /// <summary>
        /// ReqAduFrame
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public struct ReqAduFrame
        {
            public byte targetAddress;
            /// <summary>
            /// An unmanaged pointer, so copying this struct copies only the address and every copy
            /// refers to the same buffer.
            /// </summary>
            public IntPtr aduFrame;
            public byte isEmpty;
            /// <summary>
            /// UInt16 caps the size at 65535 bytes.
            /// </summary>
            public UInt16 aduFrameSize;
        }


        /// <summary>
        /// ReceivedAduFrame
        /// </summary>
        public struct ReceivedAduFrame
		{
			/// <summary>
			/// This struct has no StructLayout attribute. C# still lays struct fields out
			/// sequentially by default, but with default packing rather than the Pack = 4 used
			/// elsewhere.
			/// </summary>
			public byte sourceAddress;
			public byte frameStatus;// TRANSMISSION_SUCCESSFULL, TRANSMISSION_FAILED, ADU_SIZE_EXCEEDS_200_QUIETING_TIME_BECOMES_2_SECONDS						
			public UInt16 size;
            public System.IntPtr aduFrame;
        }
        
        /// <summary>
        /// Managed form of a frame: the payload is a byte array rather than a pointer, alongside a
        /// 64-bit ID and a ReqAduFrame.
        /// </summary>
        public struct ResponseAduFrame
        {
            public byte sourceAddress;
            
            public byte frameStatus;// TRANSMISSION_SUCCESSFULL, TRANSMISSION_FAILED, ADU_SIZE_EXCEEDS_200_QUIETING_TIME_BECOMES_2_SECONDS						
            
            public UInt16 size;

            public byte[] aduFrame;

            public UInt64 frameUniqueID;

            /// <summary>
            /// Held by value, so only the aduFrame address is copied, not the buffer behind it.
            /// </summary>
            public FrameStructures.ReqAduFrame requestSentAduFrame;
            
        }
        #endregion
        
        #region Download Requests
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct DownloadFailedRequest
        {
            public int classID;
            public int memberID;
            public int instanceID;
            public string menuInstanceName;
            public string reasonRejected;
        }

        /// <summary>
        /// Wraps a writeSingleRequestResponseFrame by value with the ID triple, display names, a
        /// presentation byte and a ulong requestId.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct SentWriteSingleRquest
        {
            public int classID;
            public int memberID;
            public int instanceID;
            public string MenuName;
            public string InstanceName;
            public ulong requestId;
            public bool isConversionRequired;
            public byte presentation;
            public writeSingleRequestResponseFrame writeRequestFrame;
        }
        #endregion

        #region Enumerations
        /// <summary>
        /// Byte positions in a frame: the function code follows the frame type, then the
        /// discovery or UI sub-code, or the class, member and instance of a request.
        /// </summary>
        public enum MasterFunction
        {
            FunctionCode = 1,
            DiscoveryRequest = 2,
            Message_ClassId = 2,
            Message_MemberId = 3,
            Message_InstanceId = 4
        }

        /// <summary>
        /// List types of a reply, numbered by the data representation code whose length rule
        /// GetListLength applies to them.
        /// </summary>
        public enum ListTypes
        {
            BINARY_SWITCH = 0x01,
            INT8 = 0x02,
            UINT16 = 0x03,
            INT16 = 0x04,
            UINT32 = 0x05,
            INT32 = 0x06,
            MULTI_CHAR_APP = 0x07,
            FLT32 = 0x08,
            ASCII = 0x09,
            BIT_ENUM = 0x0A,
            BIT_ENUM_LIST = 0x0B,
            MULTIVARIABLE6_APP = 0x0C,
            USER_DATA = 0x0D,
            MODBUS_DATA_TYPE = 0x0E,
            BIT_ENUM32 = 0x0F,
            MODBUS_POINTS_TABLE = 0x10
        }
        #endregion
    }

}
