/*
 * Static helpers that decode a device member's attribute bytes (representation, access, active
 * flag, presentation) into values the configuration UI uses, check a member value string against
 * its limit strings, and convert temperatures and presentation units between Fahrenheit and
 * Celsius. The presentation byte holds the unit in its upper nibble and the display format in its
 * lower nibble. The Is* checks mask with 0xF0, GetPresentationFormat masks with 0x0F, and
 * ChangeMemberTemperatureUnit rewrites only the upper nibble. GetUserSelectedDeviceUnit looks up
 * the temperature-unit member's IDs in the XML, reads that member from the device, and falls back
 * to Fahrenheit on any failure. Most methods catch their own exceptions, write one line to the
 * error log and return a default value, so callers get a default rather than an exception.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary
{
    /// <summary>
    /// Holds no state; every member is static, so the helpers can be called in any order from
    /// anywhere.
    /// </summary>
    public class Utilities
    {
        #region TemperatureConersionAndCheckFunctions
        #region TemperatureConversionFunctions
        /// <summary>
        /// Absolute conversion removes the 32-degree offset before scaling: 212 F gives (212 - 32)
        /// * 5/9 = 100 C.
        /// </summary>
        public static float ToAbsoluteCelcius(float valueInFahrenheit)
        {
            float valueInCelcius = (valueInFahrenheit - 32) * (5.0f / 9.0f);
            return valueInCelcius;
        }
        /// <summary>
        /// Relative conversion scales a temperature difference without the offset: a span of 18 F
        /// becomes 10 C.
        /// </summary>
        public static float ToRelativeCelcius(float valueInFahrenheit)
        {
            float valueInCelcius = valueInFahrenheit * (5.0f / 9.0f);
            return valueInCelcius;
        }
        /// <summary>
        /// Inverse of ToAbsoluteCelcius: 100 C gives 100 * 9/5 + 32 = 212 F.
        /// </summary>
        public static float ToAbsoluteFahrenheit(float valueInCelsius)
        {
            float valueInFahrenheit = valueInCelsius * (9.0f / 5.0f) + 32;
            return valueInFahrenheit;
        }
        /// <summary>
        /// Inverse of ToRelativeCelcius for differences: a span of 10 C becomes 18 F, with no
        /// offset added.
        /// </summary>
        public static float ToRelativeFahrenheit(float valueInCelsius)
        {
            float valueInFahrenheit = valueInCelsius * (9.0f / 5.0f);
            return valueInFahrenheit;

        }
        /// <summary>
        /// True only when the upper nibble is one of the four temperature units 0x10 to 0x40. The
        /// display-format nibble is ignored, so 0x12 and 0x1F both count as Fahrenheit absolute,
        /// while 0x80 or 0x00 return false.
        /// </summary>
        public static bool IsTemperature(byte presentation)
        {
            bool result = false;
            byte temperatureUnit;
            string logMessage; 
            try
            {
                // Ignore Lower 4 bit
                temperatureUnit = (byte)(presentation & (byte)0xF0);
                switch (temperatureUnit)
                {
                    case (byte)0x10: // Fahrenheit (absolute )
                    case (byte)0x20: // Fahrenheit (relative )
                    case (byte)0x30: // Celsius (absolute )
                    case (byte)0x40: // Celsius (relative )
                        {
                            result = true;
                            break;
                        }
                    default:
                        {
                            result = false;
                            break;
                        }
                }
            }
            catch (Exception E)
            {
                logMessage = "Exception in IsTemperature Method of Utilities.cs due to: " + E.Message;
                FileLibrary.ErrorLog.WriteLogLine(logMessage);
                result = false;
            }
            return result;
        }
        /// <summary>
        /// True only for the Celsius nibbles 0x30 and 0x40. ChangeMemberTemperatureUnit and the
        /// float branch of CompareMaxMinValue use it to decide whether a presentation is already in
        /// Celsius.
        /// </summary>
        public static bool IsCelsius(byte presentation)
        {
            bool result = false;
            byte temperatureUnit;
            string logMessage;
            try
            {

                // Ignore Lower 4 bit
                temperatureUnit = (byte)(presentation & (byte)0xF0);
                switch (temperatureUnit)
                {
                    case (byte)0x30: // Celsius (absolute )
                    case (byte)0x40: // Celsius (relative )
                        {
                            result = true;
                            break;
                        }
                    default:
                        {
                            result = false;
                            break;
                        }
                }
            }
            catch (Exception E)
            {
                logMessage = "Exception in IsCelsius Method of Utilities.cs due to: " + E.Message;
                FileLibrary.ErrorLog.WriteLogLine(logMessage);
                result = false;
            }
            return result;
        }
        /// <summary>
        /// True only when the upper nibble is exactly 0x80; a byte such as 0x90 returns false.
        /// </summary>
        public static bool IsProcess(byte presentation)
        {
            bool result = false;
            byte temperatureUnit;
            string logMessage=""; 
            try
            {

                // Ignore Lower 4 bit
                temperatureUnit = (byte)(presentation & (byte)0xF0);
                switch (temperatureUnit)
                {
                    case (byte)0x80:  // Process
                        {
                            result = true;
                            break;
                        }
                    default:
                        {
                            result = false;
                            break;
                        }
                }
            }
            catch (Exception E)
            {
                logMessage = "Exception in IsCelsius Method of Utilities.cs due to: " + E.Message;
                FileLibrary.ErrorLog.WriteLogLine(logMessage);
                result = false;
            }
            return result;
        }
        
        /// <summary>
        /// True for the relative nibbles 0x20 and 0x40; ChangeMemberTemperatureUnit uses this to
        /// keep the relative or absolute kind when it swaps scales.
        /// </summary>
        public static bool IsRelativeTemperature(byte presentation)
        {
            bool result = false;
            byte temperatureUnit;
            string logMessage;
            try
            {
                // Ignore Lower 4 bit
                temperatureUnit = (byte)(presentation & (byte)0xF0);
                switch (temperatureUnit)
                {
                    case (byte)0x20: // Fahrenheit (relative )
                    case (byte)0x40: // Celsius (relative )
                        {
                            result = true;
                            break;
                        }
                    default:
                        {
                            result = false;
                            break;
                        }
                }
            }
            catch (Exception E)
            {
                logMessage = "Exception in IsRelativeTemperature Method of Utilities.cs due to: " + E.Message;
                FileLibrary.ErrorLog.WriteLogLine(logMessage);
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Writes each input byte into the mirrored slot of a new array, so {0x12, 0x34, 0x56}
        /// becomes {0x56, 0x34, 0x12}. The input array is not modified, and an empty array gives an
        /// empty array.
        /// </summary>
        public static byte[] ReverseByteArray(byte[] byteArray)
        {
            // This read is outside the try block, so a null array throws to the caller instead of
            // being logged.
            int totalSize = byteArray.Length;
            byte[] revArray = new byte[totalSize];
            int index;
            string logMessage;
            try
            {
                index = 0;
                foreach (byte eachByte in byteArray)
                {
                    // Index 0 goes to totalSize - 1, and the last index goes to 0.
                    revArray[(totalSize- 1) - index] = eachByte;
                    index++;
                }
            }
            catch (Exception E)
            {
                logMessage = "Exception in ReverseByteArray Method of Utilities.cs due to: " + E.Message;
                FileLibrary.ErrorLog.WriteLogLine(logMessage);
            }
            return revArray;
        }
        /// <summary>
        /// Reversal is its own inverse, so both endian conversions share one implementation and
        /// work for any length, not only 2 or 4 bytes.
        /// </summary>
        public static byte[] ConvertBEndianToLEndian(byte[] bigEndian)
        {
            return ReverseByteArray(bigEndian);
        }
        public static byte[] ConvertLEndianToBEndian(byte[] littleEndian)
        {
            return ReverseByteArray(littleEndian);
        }
        /// <summary>
        /// Returns the unit selected on the device. It falls back to Fahrenheit when the XML lookup
        /// fails, when the device read fails, or when an exception is logged.
        /// </summary>
        public static WatbusEnumerations.TemperatureUnitType GetUserSelectedDeviceUnit()
        {
            int classID=0;
            int instanceID=0;
            int memberID=0;
            WatbusEnumerations.TemperatureUnitType deviceUnit = WatbusEnumerations.TemperatureUnitType.Fahrenheit;
            // The XML lookup fills this array in the order class ID, member ID, instance ID; only
            // these three slots are read.
            int[] InstanceAndMemberID = new int[3];
            bool getResult;
            FrameStructures.DeviceClassMemberValAndAttribute temperatureAttributesAndValue;
            bool result;
            byte unitValue;
            string logMessage;
            try
            {
                getResult = FileLibrary.FileAPI.GetClassMemberInstanceIDFromXML("Temperature Unit", ref InstanceAndMemberID);
                if (getResult)
                {
                    classID = InstanceAndMemberID[0];
                    memberID = InstanceAndMemberID[1];
                    instanceID = InstanceAndMemberID[2];
                    temperatureAttributesAndValue = new FrameStructures.DeviceClassMemberValAndAttribute();
                    result = WatbusAPI.GetMemberAttributeAndValue(classID, memberID, instanceID, ref temperatureAttributesAndValue);
                    if (result)
                    {
                        // Only the first element of the value list is used. Unboxing it as byte
                        // throws if the list is empty or holds another type, which lands in the
                        // catch and yields Fahrenheit.
                        unitValue = (byte)temperatureAttributesAndValue.memberValue[0];
                        // The raw byte is cast straight to the enum with no range check, so the
                        // device's byte values must match the numeric values of
                        // TemperatureUnitType.
                        deviceUnit = (WatbusEnumerations.TemperatureUnitType)(unitValue);
                    }
                    // Reached whether or not the device read succeeded; on failure deviceUnit
                    // still holds its Fahrenheit default.
                    return deviceUnit; 
                }
            }
            catch(Exception E)
            {
                logMessage =  "Exception in the GetUserSelectedDeviceUnit Method of Utilities.cs due to " + E.Message;
                FileLibrary.ErrorLog.WriteLogLine(logMessage);
            }
            // Reached when the XML lookup returns false or an exception was caught.
            return WatbusEnumerations.TemperatureUnitType.Fahrenheit;
        }
        /// <summary>
        /// Rewrites only the upper nibble of a presentation byte so a member's unit matches the
        /// user's choice. It keeps the lower-nibble display format and the relative or absolute
        /// kind.
        /// </summary>
        public static byte ChangeMemberTemperatureUnit(byte sourceFileUnit,WatbusEnumerations.TemperatureUnitType userSelectedUnit)
        {
            byte changedUnit = 0;
            string logMessage;
            try
            {
                // Any unit other than Celsius is handled by the Fahrenheit branch below.
                if (userSelectedUnit == WatbusEnumerations.TemperatureUnitType.Celsius)
                {
                    // Every upper nibble other than 0x30 and 0x40 enters this branch. It becomes
                    // 0x40 when it was 0x20, and 0x30 for every other value.
                    if (!IsCelsius(sourceFileUnit))
                    {
                        if (IsRelativeTemperature(sourceFileUnit))
                        {
                            changedUnit = (byte)((byte)0x40 | (byte)(sourceFileUnit & (byte)0x0F));
                        }
                        else
                        {
                            // Example: 0x12 (Fahrenheit absolute, one decimal) becomes 0x30 | 0x02
                            // = 0x32.
                            changedUnit =(byte)((byte)0x30 | (byte)(sourceFileUnit & (byte)0x0F));
                        }
                        return changedUnit;
                    }
                    else
                    {
                        return sourceFileUnit;
                    }
                }
                else
                {
                    // Only Celsius nibbles are converted here; every other presentation comes back
                    // unchanged.
                    if (IsCelsius(sourceFileUnit))
                    {
                        if (IsRelativeTemperature(sourceFileUnit))
                        {
                            // Example: 0x43 (Celsius relative, two decimals) becomes 0x20 | 0x03 =
                            // 0x23.
                            changedUnit = (byte)((byte)0x20 | (byte)(sourceFileUnit & (byte)0x0F));
                        }
                        else
                        {
                            changedUnit = (byte)((byte)0x10 | (byte)(sourceFileUnit & (byte)0x0F));
                        }
                        return changedUnit;
                    }
                    else
                    {
                        return sourceFileUnit;
                    }
                }
            }
            catch (Exception E)
            {
                logMessage = "Exception in the ChangeMemberTemperatureUnit Method of Utilities.cs due to " + E.Message;
                FileLibrary.ErrorLog.WriteLogLine(logMessage);
            }
            // Only reached after an exception; the input is returned unchanged.
            return sourceFileUnit;
        }
        #endregion
        #region AttributeCheckingFunctions
        /// <summary>
        /// Maps the whole representation byte, not a nibble, to the kind of editing control. The
        /// numeric and string codes get a text box, and the enum codes get a combo box.
        /// </summary>
        public static WatbusEnumerations.ControlType GetControlType(byte Representation)
        {
            WatbusEnumerations.ControlType memberControlType = WatbusEnumerations.ControlType.UnknownType;
            string logMessage;
            try
            {

                switch (Representation)
                {
                    case (byte)0x01: // U8
                    case (byte)0x02: // S8
                    case (byte)0x03: // U16
                    case (byte)0x04: // S16
                    case (byte)0x05: // U32
                    case (byte)0x06: // S32
                    case (byte)0x08: // float
                        {
                            memberControlType = WatbusEnumerations.ControlType.TextBoxOnly;
                            break;
                        }
                    case (byte)0x07: // Enum   
                        {
                            memberControlType = WatbusEnumerations.ControlType.EnumListCombo;
                            break;
                        }
                    case (byte)0x09: // string
                        {
                            memberControlType = WatbusEnumerations.ControlType.TextBoxOnly;
                            break;
                        }
                    case (byte)0x0A: // IDEnum
                        {
                            memberControlType = WatbusEnumerations.ControlType.IdListCombo;
                            break;
                        }
                    case (byte)0xFF: // unknown class type
                        {
                            memberControlType = WatbusEnumerations.ControlType.UnknownType;
                            break;
                        }
                    // Codes 0x0B to 0x0E, and any byte with no case, leave the result at
                    // UnknownType.
                    case (byte)0x0B:
                    case (byte)0x0C:
                    case (byte)0x0D:
                    case (byte)0x0E:                                                
                        {
                            break;
                        }
                    // 0x0F is the same code that IsWideEnum tests for.
                    case (byte)0x0F:  // Wide Enum
                        {
                            memberControlType = WatbusEnumerations.ControlType.EnumListCombo;
                            break;
                        }
                }
            }
            catch (Exception E)
            {
                logMessage = "Exception in GetControlType Method of Utilities.cs due to: " + E.Message;
                FileLibrary.ErrorLog.WriteLogLine(logMessage);
            }
            return memberControlType;
        }
        /// <summary>
        /// Bytes 0x00 to 0x03 map one to one onto the four ActiveAttribute members; any other byte
        /// keeps the NotSupportedInactiveElement default.
        /// </summary>
        public static WatbusEnumerations.ActiveAttribute GetActive(byte memberActive)
        {
            WatbusEnumerations.ActiveAttribute memberActiveAttribute = WatbusEnumerations.ActiveAttribute.NotSupportedInactiveElement;
            string logMessage;
            try
            {

                switch (memberActive)
                {
                    case (byte)0x00:
                        {
                            memberActiveAttribute = WatbusEnumerations.ActiveAttribute.NotSupportedInactiveElement;
                            break;
                        }
                    case (byte)0x01:
                        {
                            memberActiveAttribute = WatbusEnumerations.ActiveAttribute.NotSupportedActiveElement;
                            break;
                        }
                    case (byte)0x02:
                        {
                            memberActiveAttribute = WatbusEnumerations.ActiveAttribute.SupportedInactiveElement;
                            break;
                        }
                    case (byte)0x03:
                        {
                            memberActiveAttribute = WatbusEnumerations.ActiveAttribute.SupportedActiveElement;
                            break;
                        }
                }
            }
            catch (Exception E)
            {
                logMessage = "Exception in GetActive Method of Utilities.cs due to: " + E.Message;
                FileLibrary.ErrorLog.WriteLogLine(logMessage);
            }
            return memberActiveAttribute;

        }
        /// <summary>
        /// Returns true for 0x00 and 0x02, and false for 0x01, 0x03 and any other byte.
        /// </summary>
        public static bool GetAccess(byte memberAccess)
        {
            bool AccessValue = false;
            string logMessage;
            try
            {
                switch (memberAccess)
                {
                    case (byte)0x00:
                        {
                            AccessValue = true;
                            break;
                        }
                    case (byte)0x01:
                        {
                            AccessValue = false;
                            break;
                        }
                    case (byte)0x02:
                        {
                            AccessValue = true;
                            break;
                        }
                    case (byte)0x03:
                        {
                            AccessValue = false;
                            break;
                        }
                }
            }
            catch (Exception E)
            {
                logMessage = "Exception in GetAccess Method of Utilities.cs due to: " + E.Message;
                FileLibrary.ErrorLog.WriteLogLine(logMessage);
            }
            return AccessValue;
        }
        /// <summary>
        /// True for 0x01 and 0x02, false for every other byte.
        /// </summary>
        public static bool IsReadable(byte memberAccess)
        {
            bool AccessValue = false;
            string logMessage;
            try
            {
                switch (memberAccess)
                {
                    case (byte)0x00:
                        {
                            AccessValue = false;
                            break;
                        }
                    case (byte)0x01:
                        {
                            AccessValue = true;
                            break;
                        }
                    case (byte)0x02:
                        {
                            AccessValue = true;
                            break;
                        }
                    case (byte)0x03:
                        {
                            AccessValue = false;
                            break;
                        }
                }
            }
            catch (Exception E)
            {
                logMessage = "Exception in IsReadable Method of Utilities.cs due to: " + E.Message;
                FileLibrary.ErrorLog.WriteLogLine(logMessage);
            }
            return AccessValue;
        }
        /// <summary>
        /// True for 0x01 and 0x03, false otherwise. Together with IsReadable it decodes the same
        /// access byte: 0x01 is both readable and writeable, and 0x00 is neither.
        /// </summary>
        public static bool IsWriteable(byte memberAccess)
        {
            bool AccessValue = false;
            string logMessage;
            try
            {
                switch (memberAccess)
                {
                    case (byte)0x00:
                        {
                            AccessValue = false;
                            break;
                        }
                    case (byte)0x01:
                        {
                            AccessValue = true;
                            break;
                        }
                    case (byte)0x02:
                        {
                            AccessValue = false;
                            break;
                        }
                    case (byte)0x03:
                        {
                            AccessValue = true;
                            break;
                        }
                }
            }
            catch (Exception E)
            {
                logMessage = "Exception in IsWriteable Method of Utilities.cs due to: " + E.Message;
                FileLibrary.ErrorLog.WriteLogLine(logMessage);
            }
            return AccessValue;
        }
        /// <summary>
        /// Combines two bytes, high byte first, into a string ID and looks up its text: {0x01,
        /// 0x2C} gives 1 * 256 + 44 = 300.
        /// </summary>
        public static string GetName(byte[] memberNameID)
        {
            // This single space is returned when the array is null or shorter than two bytes, or
            // when the lookup throws.
            string memberName=" ";
            try
            {
                int memberStringID = (memberNameID[0] * 256) + memberNameID[1];
                memberName =  FileLibrary.FileAPI.GetName(memberStringID);
            }
            catch (Exception E)
            {
                string logMessage = "Exception in GetName Method of Utilities.cs due to: " + E.Message;
                FileLibrary.ErrorLog.WriteLogLine(logMessage);
            }
            return memberName;
        }
        /// <summary>
        /// Maps the lower nibble to a display format: 0x32 gives "0.0". Nibbles 0x05 to 0x0F return
        /// an empty string.
        /// </summary>
        public static string GetPresentationFormat(byte presentation)
        {
            string presentationFormat = "";
            byte memberUnit;
            string logMessage;
            try
            {
                // Ignore higher 4 bit
                memberUnit = (byte)(presentation & 0x0F);
                switch (memberUnit)
                {
                    case 0x00:
                        {
                            presentationFormat = "Native";
                            break;
                        }
                    case 0x01:
                        {
                            presentationFormat = "Whole";
                            break;
                        }
                    case 0x02:
                        {
                            presentationFormat = "0.0";
                            break;
                        }
                    case 0x03:
                        {
                            presentationFormat = "0.00";
                            break;
                        }
                    case 0x04:
                        {
                            presentationFormat = "0.000";
                            break;
                        }
                }
            }
            catch (Exception E)
            {
                logMessage = "Exception in GetPresentationFormat Method of Utilities.cs due to: " + E.Message;
                FileLibrary.ErrorLog.WriteLogLine(logMessage);
            }
            return presentationFormat;
        }
        /// <summary>
        /// Checks that memberValue lies within minValue and maxValue, both ends inclusive. All
        /// three strings are parsed as the type named by the representation code: 1 U8, 2 S8, 3
        /// U16, 4 S16, 5 U32, 6 S32, 8 float, 9 string length.
        /// </summary>
        public static bool CompareMaxMinValue(byte memberPresentation, int memberRepresentation, string memberValue, string maxValue, string minValue)
        {
            bool valueRegion;
            float memberValueCelsius;
            byte memberValueU8;
            byte maxValueU8;
            byte minValueU8;
            sbyte memberValueS8;
            sbyte maxValueS8;
            sbyte minValueS8;
            ushort memberValueU16;
            ushort maxValueU16;
            ushort minValueU16;
            short memberValueS16;
            short maxValueS16;
            short minValueS16;
            uint memberValueU32;
            uint maxValueU32;
            uint minValueU32;
            int memberValueS32;
            int maxValueS32;
            int minValueS32;
            float memberValueSingle;
            float maxValueSingle;
            float minValueSingle;
            int memberValueStringLength;
            int maxValueStringLength;
            int minValueStringLength;
            string logMessage;
            try
            {
                valueRegion = true;
                // Codes with no case, such as the enum codes 0x07 and 0x0A, skip the check and
                // return true.
                switch ((byte)memberRepresentation)
                {
                    case (byte)0x01:
                        {
                            // A string that is not a number, or does not fit the type, throws. For
                            // example "300" as U8 ends in the catch and returns false.
                            memberValueU8 = Convert.ToByte(memberValue);
                            maxValueU8 = Convert.ToByte(maxValue);
                            minValueU8 = Convert.ToByte(minValue);
                            if ((memberValueU8 > maxValueU8) || (memberValueU8 < minValueU8))
                            {
                                valueRegion = false;
                            }
                            break;
                        }
                    case (byte)0x02:
                        {
                            memberValueS8 = Convert.ToSByte(memberValue);
                            maxValueS8 = Convert.ToSByte(maxValue);
                            minValueS8 = Convert.ToSByte(minValue);
                            if ((memberValueS8 > maxValueS8) || (memberValueS8 < minValueS8))
                            {
                                valueRegion = false;
                            }
                            break;
                        }
                    case (byte)0x03:
                        {
                            memberValueU16 = Convert.ToUInt16(memberValue);
                            maxValueU16 = Convert.ToUInt16(maxValue);
                            minValueU16 = Convert.ToUInt16(minValue);
                            if ((memberValueU16 > maxValueU16) || (memberValueU16 < minValueU16))
                            {
                                valueRegion = false;
                            }
                            break;
                        }
                    case (byte)0x04:
                        {
                            memberValueS16 = Convert.ToInt16(memberValue);
                            maxValueS16 = Convert.ToInt16(maxValue);
                            minValueS16 = Convert.ToInt16(minValue);
                            if ((memberValueS16 > maxValueS16) || (memberValueS16 < minValueS16))
                            {
                                valueRegion = false;
                            }
                            break;
                        }
                    case (byte)0x05:
                        {
                            memberValueU32 = Convert.ToUInt32(memberValue);
                            maxValueU32 = Convert.ToUInt32(maxValue);
                            minValueU32 = Convert.ToUInt32(minValue);
                            if ((memberValueU32 > maxValueU32) || (memberValueU32 < minValueU32))
                            {
                                valueRegion = false;
                            }
                            break;
                        }
                    case (byte)0x06:
                        {
                            memberValueS32 = Convert.ToInt32(memberValue);
                            maxValueS32 = Convert.ToInt32(maxValue);
                            minValueS32 = Convert.ToInt32(minValue);
                            if ((memberValueS32 > maxValueS32) || (memberValueS32 < minValueS32))
                            {
                                valueRegion = false;
                            }
                            break;
                        }
                    case (byte)0x08:
                        {
                            memberValueSingle = Convert.ToSingle(memberValue);
                            if (IsCelsius(memberPresentation))
                            {
                                // For Celsius presentations the typed value first goes through
                                // EditSettingsOnLine.GetTemperatureValue. The limits below are
                                // compared as parsed, without that call.
                                memberValueCelsius = EditSettingsOnLine.GetTemperatureValue(memberPresentation, memberValueSingle);
                            }
                            else
                            {
                                memberValueCelsius = memberValueSingle;
                            }
                            maxValueSingle = Convert.ToSingle(maxValue);
                            minValueSingle = Convert.ToSingle(minValue);
                            if ((memberValueCelsius > maxValueSingle) || (memberValueCelsius < minValueSingle))
                            {
                                valueRegion = false;
                            }
                            break;
                        }
                    case (byte)0x09:
                        {
                            // Only the string's length is checked, and the limits must parse as
                            // bytes, so a limit above 255 throws and the method returns false. For
                            // example "abc" with limits 1 and 8 passes.
                            memberValueStringLength = memberValue.Length;
                            maxValueStringLength = Convert.ToByte(maxValue);
                            minValueStringLength = Convert.ToByte(minValue);
                            if ((memberValueStringLength > maxValueStringLength) || (memberValueStringLength < minValueStringLength))
                            {
                                valueRegion = false;
                            }
                            break;
                        }
                }
                return valueRegion;
            }
            catch (Exception E)
            {
                logMessage = "Exception in CompareMaxMinValue Method of Utilities.cs due to: " + E.Message;
                FileLibrary.ErrorLog.WriteLogLine(logMessage);
            }
            // Any parse or conversion failure counts as out of range.
            return false;
        }
        /// <summary>
        /// 0x0F is the wide-enum code that GetControlType also maps to EnumListCombo.
        /// </summary>
        public static bool IsWideEnum(byte valueRepresentation)
        {
            if (valueRepresentation == (byte)0xF)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Looks up the enum ID through FileAPI.GetName; a single space comes back if that call
        /// throws.
        /// </summary>
        public static string GetEnumText(int enumId)
        {
            string enumString = " ";            
            try
            {
                enumString = FileLibrary.FileAPI.GetName(enumId);
            }
            catch (Exception E)
            {
                string logMessage =  "Exception in GetEnumText Method of Utilities.cs due to: " + E.Message;
                FileLibrary.ErrorLog.WriteLogLine(logMessage);
            }
            return enumString;
        }
        #endregion
        #region RoundMemberValue
        /// <summary>
        /// Rounds limits inward and values to the nearest whole number. A max of 99.7 becomes 99
        /// and a min of 10.2 becomes 11, so the rounded range never exceeds the original. Other
        /// MemberValueType values return the input unchanged.
        /// </summary>
        public static float RoundMemberValue(float memberValue, WatbusEnumerations.MemberValueType memberValueType)
        {
            float roundedValue = memberValue;
            try
            {
                switch (memberValueType)
                {
                    case WatbusEnumerations.MemberValueType.MaxValue:
                        {
                            roundedValue = (float)Math.Floor((double)memberValue);
                            break;
                        }
                    case WatbusEnumerations.MemberValueType.MinValue:
                        {
                            roundedValue = (float)Math.Ceiling((double)memberValue);
                            break;
                        }
                    case WatbusEnumerations.MemberValueType.MemberValue:
                        {
                            // Math.Round with no mode rounds halves to the nearest even number, so
                            // 2.5 gives 2 and 3.5 gives 4.
                            roundedValue = (float)Math.Round((double)memberValue);
                            break;
                        }

                }
            }
            catch (Exception E)
            {
                string logMessage = "Exception in RoundMemberValue Method of Utilities.cs due to: " + E.Message;
                FileLibrary.ErrorLog.WriteLogLine(logMessage);                
                return roundedValue;
            }
            return roundedValue;
        }
        #endregion
        #region ArrayList Handling
        /// <summary>
        /// To convert Array List of byte elements to Byte Array
        /// </summary>
        public static byte[] ConvertListToByteArray(ArrayList valueList)
        {
            // Sized from the list before the try, so a null list throws to the caller.
            byte[] memberByteArray = new byte[valueList.Count];
            int index;
            string logMessage;
            try
            {
                index = 0;
                foreach (Object Var in valueList)
                {
                    // Unboxing requires each element to be a boxed byte. An int or any other type
                    // throws and is logged, and the array comes back with the earlier elements
                    // filled and the rest zero.
                    memberByteArray[index] = (byte)Var;
                    index++;
                }
            }
            catch (Exception E)
            {
                logMessage = "Exception in ConvertListToByteArray Method of Utilities.cs due to: " + E.Message;
                FileLibrary.ErrorLog.WriteLogLine(logMessage);
            }
            return memberByteArray;
        }
        #endregion

        #endregion
    }
}
