/*
 * Gathers the bus protocol's numeric codes as enums nested in WatbusEnumerations, with no methods
 * or state; every value is written out, so a raw number casts straight to its member. None is a
 * [Flags] enum: AccessAttribute and ActiveAttribute count 0 to 3 instead of using separate bits.
 * PresentationHighNibble steps by 0x10 through bits 7..4 and PresentationLowNibble uses bits 3..0,
 * so a presentation byte of 0x42 splits into PresentTemperatureScaleC (0x40) and
 * PresentSignificTenths (0x02). Each C variant in WatbusFunction is its plain function plus 0x10,
 * as ReadSingle 0x03 and ReadSingleC 0x13, and every ExceptionResponsesType code has bit 7 set.
 */
using System;
namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary
{
	/// <summary>
	/// Class for Watbus Enumerations
	/// </summary>
	public class WatbusEnumerations
	{
		#region WatbusEnumerations
		/// <summary>
		/// Secure access mask for attribute.
		/// </summary>
		public enum AccessAttribute
		{ 
			/// <summary>
			/// No access
			/// </summary>
			AccessNone = 0,
			/// <summary>
			/// Read-Write access to the attribute
			/// </summary>
			AccessRw = 0x01, 
			/// <summary>
			/// Read only acceess to the attribute
			/// </summary>
			AccessR = 0x02,
			/// <summary>
			/// Write only access to the attribute
			/// </summary>
			AccessW = 0x03,
		}
		/// <summary>
		/// Active attribute status
		/// </summary>
		public enum ActiveAttribute
		{
			/// <summary>
			/// Attribute not Supported but Element is inactive
			/// </summary>
			NotSupportedInactiveElement = 0x00,
			/// <summary>
			/// Attribute not Supported but Element is active
			/// </summary>
			NotSupportedActiveElement = 0x01,
			/// <summary>
			/// Attribute is supported but Element is inactive
			/// </summary>
			SupportedInactiveElement = 0x02,
			/// <summary>
			/// Attribute is supported and Element is Active
			/// </summary>
			SupportedActiveElement = 0x03
		}
		/// <summary>
		/// ADU Frame Type.
		/// </summary>
		public enum AduFrameType
		{ 
			/// <summary>
			/// UnicastRequest ADU Frame
			/// </summary>
			UnicastRequest = 0x01, 
			/// <summary>
			/// UnicastResponse ADU Frame
			/// </summary>
			UnicastResponse = 0x02,
			/// <summary>
			/// BroadCast ADU Frame
			/// </summary>
			BroadCast = 0x03 
		}
		/// <summary>
		/// Comapare Interface Data Structure for Editable (UI<->LP) and 
		///ReadOnly(UI<->LP) Data structure
		/// </summary>
		public enum Compatiblity
		{ 
			/// <summary>
			/// Both the structures differ in length
			/// </summary>
			DifferInLength = 0x00, 
			/// <summary>
			/// Both the structures are completely Compatible
			/// </summary>
			FullCompatible = 0x01,
			/// <summary>
			/// Both structure's data type<->range are Compatiblewith
			///each other even-if the structure's contents are compared
			/// </summary>
			Compatible = 0x02,
			/// <summary>
			/// Both the structures are not Compatible
			/// </summary>
			NotCompatible = 0x03
		};
		/// <summary>
		/// value of control type presentation control element with some range.
		/// </summary>
		public enum ControlType
		{ 
			/// <summary>
			/// Unknown type of control
			/// </summary>
			UnknownType = 0,
			/// <summary>
			/// Control type is a string presenatation based on 
			/// Edit Box. It is user entry.
			/// </summary>
			TextBoxOnly = 1,
			/// <summary>
			/// Control type is a string presenatation based on 
			/// List Box. Contents are fixed sequence Numbering.
			/// </summary>
			EnumListCombo = 2,
			/// <summary>
			/// Control type is a numeric presenatation based on 
			/// List Box. Contents are Not fixed sequence Numbering.
			/// </summary>
			IdListCombo = 3 
		}
		/// <summary>
		/// C# allows an optional semicolon after a type declaration, so this line only closes
		/// ControlType and adds no member. DataRepresentation below numbers its base types 0x01 to
		/// 0x0C without gaps, skips 0x0D and 0x0E, then uses 0x0F for the 16-bit enumeration and
		/// 0xFF for unknown. Casting a number outside these values still compiles and yields an
		/// unnamed enum value rather than an error.
		/// </summary>
		; 
		/// <summary>
		/// EnumDataType Specifies the element’s data type. 
		///Values may take on one of the enumerated data representations.
		/// </summary>
		public enum DataRepresentation
		{
			#region Data
			/// <summary>
			/// Base-type is a U8 (Unsigned 8-bit integer)
			/// </summary>
			RepresentationUByte = 0x01,
			/// <summary>
			/// Base-type is an S8 (Signed 8-bit integer)
			/// </summary>
			RepresentationByte = 0x02,
			/// <summary>
			/// Base-type is a U16 (Unsigned 16-bit integer)
			/// </summary>
			RepresentationUword = 0x03,
			/// <summary>
			/// Base-type is an S16 (Signed 16-bit integer)
			/// </summary>
			RepresentationWord = 0x04,
			/// <summary>
			/// Base-type is a U32 (Unsigned 32-bit integer)
			/// </summary>
			RepresentationULong = 0x05,
			/// <summary>
			/// Base-type is an S32 (Signed 32-bit integer)
			/// </summary>
			RepresentationLong = 0x06,
			/// <summary>
			/// Base-type is an eight bit enumerated item. Enumeration values may be extracted from ASA.
			/// </summary>
			RepresentationEnum = 0x07,
			/// <summary>
			/// Base-type is a F32 (IEEE 32-bit float-pointnumber)
			/// </summary>
			RepresentationFloat = 0x08,
			/// <summary>
			/// This is a predefined value it tells that the string comprises 
			///of the number of ASCII characters based 
			/// on range(length of string) of the submenu parameter identifier
			/// </summary>
			RepresentationString = 0x09,
			/// <summary>
			/// completely undefined Presentation Types at present
			/// </summary>
			RepresentationList = 0x0A,
			/// <summary>
			/// Event is undefined at present
			/// </summary>
			RepresentationEvent = 0x0B,
			/// <summary>
			/// parameter invariable undefined at present
			/// </summary>
			RepresentationParameter = 0x0C,
			/// <summary>
			/// IP parameter object, three bytes in a class frame
			/// </summary>
			RepresentationIpParameter = 0x0D,
			/// <summary>
			/// L2 supply list, a count then four bytes per entry in a class frame
			/// </summary>
			RepresentationL2SupplyList = 0x0E,
			/// <summary>
			/// Base-type is an 16 bit enumerated item.Enumeration values may be extracted from ASA
			/// </summary>
			RepresentationWideEnum = 0x0F,
			/// <summary>
			/// Base-type is unknown. Value is unused
			/// </summary>
			RepresentationUnknown = 0xFF
			#endregion
		};
		/// <summary>
		/// Device Info Request Type
		/// </summary>
		public enum DeviceInfoReadType
		{ 
			/// <summary>
			/// Device Model Number
			/// </summary>
			ReadTypeDeviceModelNumber = 0x01, 
			/// <summary>
			/// Device Name
			/// </summary>
			ReadTypeDeviceName = 0x02,
			/// <summary>
			/// Device Serial Number
			/// </summary>
			ReadTypeDeviceSerialNumber = 0x03, 
			/// <summary>
			/// Device Model Mask Map
			/// </summary>
			ReadTypeDeviceModelMaskMap = 0x04,
			/// <summary>
			/// Device Firmware Release Version
			/// </summary>
			ReadTypeFirmwareReleaseVersion = 0x05,
			/// <summary>
			/// None
			/// </summary>
			ReadTypeNone = 0x06
		}
		/// <summary>
		/// list of exception codes
		/// </summary>
		public enum ExceptionResponsesType 
		{
			/// <summary>
			/// An illegal operation request.Request in the data field 
			/// of the request message isn’t allowed in the context of LP application.
			/// </summary>
			UnsupportedFunction = 0x80,
			/// <summary>
			/// An unsupported Class-ID was requested
			/// </summary>
			UnsupportedClass = 0x81,
			/// <summary>
			/// An unsupported Instance-ID was requested 
			/// </summary>
			UnsupportedSubcode = 0x82,
			/// <summary>
			/// An unsupported Member-ID was requested 
			/// </summary>
			UnsupportedMember = 0x83,
			/// <summary>
			/// Unsupported Sub-Member instance was requested
			/// </summary>
			UnsupportedInstance = 0x84,
			/// <summary>
			/// An unsupported Attribute-ID was requested
			/// </summary>
			UnsupportedAttribute = 0x85,
			/// <summary>
			/// Request Out of Range such that Values couldnot be maintained in the Active Element etc
			/// </summary>
			DataOutOfRange = 0x86,
			/// <summary>
			/// Message received but couldnot be processed (could be a timing problem etc)
			/// </summary>
			Cannotprocess = 0x87,
			/// <summary>
			/// Value of variable attempted to be accessed is secured and cannot be over-written
			/// </summary>
			IllegalAccess = 0x88
		
		};

		/// <summary>
		/// Gives the state change of a frame from Xmit to Receive (e.g. Timeout, Crc Error, Frame
		/// Received, Frame Deemed Invalid  etc.)
		/// </summary>
		public enum FrameStatus 
		{
			/// <summary>
			/// Receive Ok! after receiving a valid frame of data
			/// </summary>
			FrameOk = 0x00,
			/// <summary>
			/// Receive Timeout happens when no data is received within 1 second of sending a read or
			/// write single request
			/// </summary>
			FrameTimeout = 0x01,
			/// <summary>
			/// Receive Invalid happens when  Crc Error, Invalid Adu Data,invalid Address etc
			/// </summary>
			FrameInvalid = 0x02,
			/// <summary>
			/// Frame Postponed happens when invalid data is received. the Application re-sends the frame
			/// once again
			/// </summary>
			FramePostpone = 0x03,
			/// <summary>
			/// Invalid Recieve happens where there is an exception response
			/// </summary>
			FrameUnexpected = 0x04
		}
		/// <summary>
		/// Type of Value that can be extracted for a particular element for the selected 
		/// class.
		/// </summary>
		public enum MemberValueType  
		{
			/// <summary>
			/// value if max
			/// </summary>
			MaxValue = 0x01, 
			/// <summary>
			/// value if min
			/// </summary>
			MinValue = 0x02,
			/// <summary>
			/// valuee is the one corr to member itself
			/// </summary>
			MemberValue = 0x03
		};
		/// <summary>
		/// Encoded bits 7..4 specify the format used when displaying the parameter
		/// upper four bits of presentation are defined
		/// </summary>
		public enum PresentationHighNibble
		{
			/// <summary>
			/// present as raw numbers  or display as two digit number
			/// </summary>
			PresentRawNumeric = 0x00,
			/// <summary>
			/// present temperature in user senscala
			/// </summary>
			PresentTemperature = 0x10,
			/// <summary>
			/// present temperature '°' simple 
			/// </summary>
			PresentTemperatureScale = 0x20,
			/// <summary>
			/// present temperature as value with 'C' C means celcius 
			/// </summary>
			PresentTemperatureAbsC = 0x30,
			/// <summary>
			/// present temperature as value with '°C'  
			/// </summary>
			PresentTemperatureScaleC = 0x40,
			/// <summary>
			/// present time as Hours,Minutes and Seconds
			/// </summary>
			PresentTime = 0x50,
			/// <summary>
			/// present percentage as a number+%
			/// </summary>
			PresentPercent = 0x60,
			/// <summary>
			/// present percentage as Rh (Relative humidity)
			/// </summary>
			PresentHumidity = 0x70,
			/// <summary>
			/// present as a value on 2digit decimal using mm/max and lowscale/highscale
			/// </summary>
			PresentProcess = 0x80,
			/// <summary>
			/// present as a value on 2digit decimal mmHg
			/// </summary>
			PresentPressure = 0x90,
			/// <summary>
			/// present as a value on 2digit decimal mA
			/// </summary>
			PresentCurrent = 0xA0,
			/// <summary>
			/// present as a value on 2digit decimal Volts
			/// </summary>
			PresentVoltage = 0xB0
		};
		/// <summary>
		///  Encoded bits 3..0 determine the mantissa specification
		///lower four bits of presentation are defined
		/// </summary>
		public enum PresentationLowNibble
		{
			/// <summary>
			/// given by the associated data representation
			/// </summary>
			PresentNativeType = 0x00,
			/// <summary>
			/// present as an integer equal to the hexadecimal data
			/// </summary>
			PresentWholeNumber = 0x01,
			/// <summary>
			/// present as a value deciaml by significti upto 1number after decimal
			/// </summary>
			PresentSignificTenths = 0x02,
			/// <summary>
			/// present as a value deciaml by significti upto 2numbers after decimal
			/// </summary>
			PresentSignificHundreths = 0x03,
			/// <summary>
			/// present as a value deciaml by significti upto 3numbers after decimal
			/// </summary>
			PresentSignificThousanths = 0x04
		};
		/// <summary>
		/// Member presentation before one has been read from the device
		/// </summary>
		public enum Presentation : byte
		{
			undefined = 0xFF
		}
		/// <summary>
		/// tempreature type or mode in which the user wants to see the temperature values
		/// </summary>
		public enum TemperatureUnitType
		{ 
			/// <summary>
			/// temperature displayed in celsius alternatively displayed as °C
			/// </summary>
			Celsius = 0x0F, 
			/// <summary>
			/// temperature displayed in fahrenheit alternatively displayed as 'F
			/// </summary>
			Fahrenheit = 0x1E
		}; 
		/// <summary>
		/// UI Request Type
		/// </summary>
		public enum UIReqType
		{
			/// <summary>
			/// To Request Version
			/// </summary>
			Version = 0x01, 
			/// <summary>
			/// For Discover All the Elements
			/// </summary>
			DiscoveryAll = 0x02,
			/// <summary>
			/// To Request for the User Interface Construction from LP
			/// </summary>
			UIStructure = 0x03,
			/// <summary>
			/// To Read One Element 
			/// </summary>
			ReadSingle = 0x04,
			/// <summary>
			/// To Write One Element
			/// </summary>
			WriteSingle = 0x05,
			/// <summary>
			/// To Discover Only Selected Menu Instance
			/// </summary>
			DiscoveryForSelectedMenuInstance = 0x06,
			/// <summary>
			/// To Discover Only Selected SubMenu
			/// </summary>
			DiscoveryForUIMenuElementListAndValue = 0x07,
			/// <summary>
			/// To Discover User modified thros Events
			/// </summary>
			DiscoveryOnUpdateTimer = 0x08,
			/// <summary>
			/// To Discover Hidden UI's
			/// </summary>
			DiscoveryForUnDiscoveredMenuInstance = 0x09,
			/// <summary>
			/// To Sniff for Whats Available
			/// </summary>
			Sniffer = 0x0A
		};
		/// <summary>
		/// Discovery Attributes
		/// </summary>
		public enum WatBusDiscoveryAttribute
		{
			/// <summary>
			/// Attribute Equals Name
			/// </summary>
			DiscoveryAttributeName = 0x01,
			/// <summary>
			/// Attribute Equals Representation
			/// </summary>
			DiscoveryAttributeRepresentation = 0x02,
			/// <summary>
			/// Attribute Equals Maximum
			/// </summary>
			DiscoveryAttributeMax = 0x03,
			/// <summary>
			/// Attribute Equals Minimum
			/// </summary>
			DiscoveryAttributeMin = 0x04,
			/// <summary>
			/// Attribute Equals Active State
			/// </summary>
			DiscoveryAttributeActive = 0x05,
			/// <summary>
			/// Attribute Equals Access
			/// </summary>
			DiscoveryAttributeAccess = 0x06,
			/// <summary>
			/// Attribute Equals EnumList for Combo Box
			/// </summary>
			DiscoveryAttributeEnumerations = 0x07,
			/// <summary>
			/// Attribute Equals Presentation
			/// </summary>
			DiscoveryAttributePresentation = 0x08,
			/// <summary>
			/// Attribute Equals Security
			/// </summary>
			DiscoveryAttributeSecurity = 0x09
		}
		/// <summary>
		/// Discovery Subtypes
		/// </summary>
		public enum WatBusDiscoverySubcode
		{
			/// <summary>
			/// Subcode Functions
			/// </summary>
			DiscoverySubcodeFunctions = 0x01, 
			/// <summary>
			/// Subcode for Classes
			/// </summary>
			DiscoverySubcodeClasses = 0x02, 
			/// <summary>
			/// Subcode for Instances
			/// </summary>
			DiscoverySubcodeInstances = 0x03, 
			/// <summary>
			/// Subcode for Members
			/// </summary>
			DiscoverySubcodeMembers = 0x04, 
			/// <summary>
			/// Subcode for Class Name
			/// </summary>
			DiscoverySubcodeClassName = 0x05,
			/// <summary>
			/// Subcode for Attributes
			/// </summary>
			DiscoverySubcodeAttribute = 0x06
		}
		/// <summary>
		/// UI sub-codes
		/// </summary>
		public enum WatBusUISubCode
		{
			/// <summary>
			/// Sub-code for Page List
			/// </summary>
			UISubcodePageList = 0x01,
			/// <summary>
			/// Sub-code for Page Names
			/// </summary>
			UISubcodePageName = 0x02,
			/// <summary>
			/// Sub-code for Menu List
			/// </summary>
			UISubcodeMenuList = 0x03,
			/// <summary>
			/// Sub-code for Menu Names
			/// </summary>
			UISubcodeMenuName = 0x04,
			/// <summary>
			/// Sub-code for Menu Instances
			/// </summary>
			UISubcodeMenuInstances = 0x05,
			/// <summary>
			/// Sub-code for Element List
			/// </summary>
			UISubcodeElementsList = 0x06,
			/// <summary>
			/// Sub-code for Setup Structure
			/// </summary>
			UISubcodeSetupPageOrder = 0x07
		}
		/// <summary>
		/// All Watbus Classes
		/// </summary>
		public enum WatbusClass
		{
			/// <summary>
			/// Hand Held Communicator/Device
			/// </summary>
			WatbusClassDevice = 0x01, 
			/// <summary>
			/// Status bitmap and message array class
			/// </summary>
			WatbusClassStatus = 0x02, 
			/// <summary>
			/// Display class for Units
			/// </summary>
			WatbusClassDisplay = 0x03, 
			/// <summary>
			/// Analog Input configuration class for Inputs
			/// </summary>
			WatbusClassAnalogIn = 0x04, 
			/// <summary>
			/// Analog Output configuration class for Outputs
			/// </summary>
			WatbusClassAnalogOut = 0x05, 
			/// <summary>
			/// Digital I/O class
			/// </summary>
			WatbusClassDigitalIO = 0x06, 
			/// <summary>
			/// Setpoint configuration class 
			/// </summary>
			WatbusClassSetpoint = 0x07,
			/// <summary>
			/// Control Loop class 
			/// </summary>
			WatbusClassControlLoop = 0x08, 
			/// <summary>
			/// Alarm configuration class 
			/// </summary>
			WatbusClassAlarm = 0x09, 
			/// <summary>
			/// Events configuration class 
			/// </summary>
			WatbusClassEvents = 0x0A, 
			/// <summary>
			/// Ramping configuration class. 
			/// </summary>
			WatbusClassRamping = 0x0B,
			/// <summary>
			/// Limit configuration class 
			/// </summary>
			WatbusClassLimit = 0x0C, 
			/// <summary>
			/// Custom Class of parameters
			/// </summary>
			WatbusClassCustom = 0x0D,
			/// <summary>
			///  Custom Class of parameters for Setup Menus
			/// </summary>
			WatbusClassCustomSetup = 0x0E,
			/// <summary>
			/// Diagnostics class for usage hours etc
			/// </summary>
			WatbusClassDiagnostics = 0x20 
		}
		/// <summary>
		/// All Wat Bus Functions
		/// </summary>
		public enum WatbusFunction
		{
			/// <summary>
			/// Function Version
			/// </summary>
			WatbusFunctionVersion = 0x01, 
			/// <summary>
			/// Function Discovery
			/// </summary>
			WatbusFunctionDiscovery = 0x02,
			/// <summary>
			/// Function Read Single
			/// </summary>
			WatbusFunctionReadSingle = 0x03, 
			/// <summary>
			/// Function Read Single 1st Element of MULTI. Submenu is Starting of PID 
			/// It is Compatibel with 0x03
			/// </summary>
			WatbusFunctionReadSingleC = 0x13, 
			/// <summary>
			/// Function Write Single
			/// </summary>
			WatbusFunctionWriteSingle = 0x04,
			/// <summary>
			/// Function Write Single , 1st Element of MULTI Submenu Starting PID 
			///Compatible with 0x04
			/// </summary>
			WatbusFunctionWriteSingleC = 0x14, 
			/// <summary>
			/// Function Read Class
			/// </summary>
			WatbusFunctionReadClass = 0x05, 
			/// <summary>
			/// Function Read Class,Submenu is Starting of PID , Compatible with 0x05
			/// </summary>
			WatbusFunctionReadClassC = 0x15, 
			/// <summary>
			/// Function Get Enrolled Devices
			/// </summary>
			WatbusFunctionGetEnrolled = 0x06, 
			/// <summary>
			/// Function Set Records for Enrolled Devices
			/// </summary>
			WatbusFunctionSetEnrolled = 0x07,
			/// <summary>
			/// Function Requesting for whats been Published currently
			/// </summary>
			WatbueFunctionPubLishedData = 0x08,
			/// <summary>
			/// Function Reading Instances 
			/// </summary>
			WatbueFunctionReadInstances = 0x09, 
			/// <summary>
			/// Function Write Class
			/// </summary>
			WatbusFunctionWriteClass = 0x0A, 
			/// <summary>
			/// Function Write Class, Setting Starting of PID , Compatible with 0x0A
			/// </summary>
			WatbusFunctionWriteClassC = 0x1A, 
			/// <summary>
			/// Function Write Instances 
			/// </summary>
			WatbueFunctionWriteInstances = 0x0B,
			/// <summary>
			/// Function Get Custom Text
			/// </summary>
			WatbusFunctionGetCustomText = 0x0C, 
			/// <summary>
			/// Function UI Structure
			/// </summary>
			WatbusFunctionUIStructure = 0x0D, 
			/// <summary>
			/// Function Get Bulk
			/// </summary>
			WatbusFunctionGetBulk = 0x0E
		}
		/// <summary>
		/// Element Read Type
		/// </summary>
		public enum WatbusReadType
		{
			/// <summary>
			/// Simple Read
			/// </summary>
			WatbusReadTypeSimple = 0x01, 
			/// <summary>
			/// Extended Read
			/// </summary>
			WatbusReadTypeExtended = 0x02, 
		}
		/// <summary>
		/// Write Result type for Write to Device
		/// </summary>
		public enum WriteResultType
		{
			/// <summary>
			/// Min Max Error in Write
			/// </summary>
			MinMaxError = 0x01, 
			/// <summary>
			/// All out Write Failure
			/// </summary>
			WriteFailed = 0x02, 
			/// <summary>
			/// Succeded in Write
			/// </summary>
			WriteSuccess = 0x03
		}
		#endregion
	}
}
