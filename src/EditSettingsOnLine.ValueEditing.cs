/*
 * Turns a device member's raw bytes and attribute codes into display values (text, units, ranges
 * and enum option lists) and handles edits made through the page's generated text boxes and combo
 * boxes. Each control carries a string-array Tag that holds the member's class, instance and
 * member IDs, its representation, its presentation byte and its last confirmed value. The change
 * handlers read that Tag, compare the new entry with the stored value, and send real changes
 * through UIWriteSingleMemberValue. On success they store the new value back in the Tag; on
 * failure they restore the old one. Hover and focus events use the same Tag IDs to find and load a
 * matching RTF help file, and currentParameterHelpFileName tracks which file is loaded so it is
 * not read again. The recreateTree field, when set, stops the timer and sends the wizard back to
 * the device scan page.
 */
using System;
using System.Drawing;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary;
using static BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary.FrameStructures;
using static BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary.WatbusEnumerations;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WizardLibrary;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR
{
    public partial class EditSettingsOnLine : InteriorWizardPage
    {
        #region User Functions...
        /// <summary>
        /// Builds a GUIMemberValue from one member's attribute record: its name, control type,
        /// access flags, unit text and three ArrayLists (max, min and current value). For the two
        /// enum representations, it also builds a list of enumItems (Id plus display text). Any
        /// exception is logged, and the partly filled object is still returned, so callers can get
        /// empty or missing lists.
        /// </summary>
        public static GUIMemberValue GetPresentationValue(DeviceClassMemberValAndAttribute deviceClassMemberValAttribute)
        {
            GUIMemberValue presentationValue = new GUIMemberValue();
            try
            {
                presentationValue.memberName = Utilities.GetName(deviceClassMemberValAttribute.memberNameID);
                presentationValue.controlType = Utilities.GetControlType(deviceClassMemberValAttribute.memberRepresentation);
                presentationValue.access = Utilities.GetAccess(deviceClassMemberValAttribute.access);
                presentationValue.writeAccess = Utilities.IsWriteable(deviceClassMemberValAttribute.access);
                presentationValue.readAccess = Utilities.IsReadable(deviceClassMemberValAttribute.access);
                presentationValue.active = Utilities.GetActive(deviceClassMemberValAttribute.active);
                presentationValue.representation = deviceClassMemberValAttribute.valueRepresentation;
                // When the access flag from Utilities.GetAccess is true (marked read only), an
                // enum combo is shown as a plain text box instead, so the user cannot pick another
                // option.
                if ((presentationValue.controlType == ControlType.EnumListCombo) || (presentationValue.controlType == ControlType.EnumListCombo))
                {
                    if (presentationValue.access) //Read only
                    {
                        presentationValue.controlType = ControlType.TextBoxOnly;
                    }
                }
                presentationValue.maxValue = new ArrayList();
                presentationValue.minValue = new ArrayList();
                presentationValue.memberValue = new ArrayList();
                presentationValue.presentation = deviceClassMemberValAttribute.presentation;
                presentationValue.presentationUnit = GetPresentationUnit(deviceClassMemberValAttribute.presentation);
                presentationValue.enumlist = new ArrayList();

                // Enum members are decoded by hand here. All other representations go through
                // GetValue, which handles byte order and number formatting.
                if ((deviceClassMemberValAttribute.valueRepresentation == (int)DataRepresentation.RepresentationEnum)
                    || (deviceClassMemberValAttribute.valueRepresentation == (int)DataRepresentation.RepresentationWideEnum))
                {
                    bool isWideEnum = false;
                    int incrementor = 1;
                    int enumItem = 0;
                    //To Represent ENUMNUMERATED Types i.e. (DataRepresentation.RepresentationEnum) and (DataRepresentation.RepresentationWideEnum)

                    isWideEnum = Utilities.IsWideEnum(deviceClassMemberValAttribute.valueRepresentation);
                    // Wide enums use two bytes per item, so the option-list loop below steps by 2.
                    // Byte enums step by 1.
                    incrementor = isWideEnum ? 2 : 1;
                   
                    // For enums, only the first raw byte of the max and min lists is kept, as a
                    // string. An empty list gives "0", so the range lists always hold exactly one
                    // entry.
                    if (deviceClassMemberValAttribute.maxValue.Count > 0)
                    {
                        presentationValue.maxValue.Add(deviceClassMemberValAttribute.maxValue[0].ToString());
                    }
                    else
                    {
                        presentationValue.maxValue.Add("0");
                    }

                    if (deviceClassMemberValAttribute.minValue.Count > 0)
                    {
                        presentationValue.minValue.Add(deviceClassMemberValAttribute.minValue[0].ToString());
                    }
                    else
                    {
                        presentationValue.minValue.Add("0");
                    }

                    string currentItemName;
                    if (deviceClassMemberValAttribute.memberValue.Count > 0)
                    {
                        if (isWideEnum)
                        {
                            // The two bytes are combined high byte first. For example, bytes 0x01
                            // and 0x2C give 1 * 256 + 44 = 300. The list must hold at least two
                            // entries, or the index throws and the catch below logs it.
                            enumItem = (byte)deviceClassMemberValAttribute.memberValue[0] * 256 + (byte)deviceClassMemberValAttribute.memberValue[1];
                            incrementor = 2;
                        }
                        else
                        {
                            enumItem = (byte)deviceClassMemberValAttribute.memberValue[0];
                            incrementor = 1;
                        }

                        // The shown value is the item's name looked up by number, not the number
                        // itself. A member with no bytes shows "NoValue" instead.
                        currentItemName = FileAPI.GetName(enumItem);
                        presentationValue.memberValue.Add(currentItemName);
                    }
                    else
                    {
                        presentationValue.memberValue.Add("NoValue");
                    }

                    int count = deviceClassMemberValAttribute.enumList.Count;
                    int index = 0;
                    enumItem = 0;
                    // Walks the raw enum bytes one item at a time. With wide enums, an odd byte
                    // count makes index + 1 run past the end, and the exception ends the loop with
                    // the items added so far.
                    for (index = 0; index < count; index = index + incrementor)
                    {
                        if (isWideEnum)
                        {
                            enumItem = (byte)deviceClassMemberValAttribute.enumList[index] * 256 + (byte)deviceClassMemberValAttribute.enumList[index + 1];
                            
                        }
                        else
                        {
                            enumItem = (byte)deviceClassMemberValAttribute.enumList[index];
                        }
                          //for getting the name of the item from the text file
                            string itemName = FileAPI.GetName(enumItem);

                            // Each option keeps both its numeric Id and its text.
                            // comboBox_SelectedIndexChanged later writes the Id to the device and
                            // compares the Text with the stored value.
                            enumItems enumList = new enumItems();
                            enumList.Text = itemName;
                            enumList.Id = enumItem;
                            presentationValue.enumlist.Add(enumList);
                    }
                }
                else
                {
                    presentationValue.maxValue = GetValue(deviceClassMemberValAttribute.maxValueRepresentation, deviceClassMemberValAttribute.presentation, deviceClassMemberValAttribute.maxValue
                        , MemberValueType.MaxValue);
                    presentationValue.minValue = GetValue(deviceClassMemberValAttribute.minValuePreresentation, deviceClassMemberValAttribute.presentation, deviceClassMemberValAttribute.minValue
                        , MemberValueType.MinValue);
                    presentationValue.memberValue = GetValue(deviceClassMemberValAttribute.valueRepresentation, deviceClassMemberValAttribute.presentation, deviceClassMemberValAttribute.memberValue
                        , MemberValueType.MemberValue);
                }
            }
            catch (Exception ex)
            {
                string exceptionMessage = "Exception in GetPresentationValue Method of EditSettingsOnLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exceptionMessage);
            }
            return presentationValue;
        }

        /// <summary>
        /// Maps the upper four bits of the presentation byte to a unit label. The lower four bits
        /// are ignored, so 0x35 masks to 0x30 and gives "°C". Codes not listed give an empty
        /// string, which callers print as-is after the min and max values.
        /// </summary>
        private static string GetPresentationUnit(byte presentation)
        {
            string presentationUnitString = "";
            byte presentationUnits;
            try
            {
                presentationUnits = (byte)(presentation & 0xf0);
                switch (presentationUnits)
                {
                    case 0x10:
                        presentationUnitString = "°F";
                        break;
                    case 0x30:
                        presentationUnitString = "°C";
                        break;
                    case 0x20:
                        presentationUnitString = "°F";
                        break;
                    case 0x40:
                        presentationUnitString = "°C";
                        break;
                    case 0x80:
                        presentationUnitString = "Process";
                        break;
                    case 0x60:
                        presentationUnitString = "%";
                        break;
                    default:
                        presentationUnitString = "";
                        break;
                }
            }
            catch (Exception ex)
            {
                string exceptionMessage = "Exception in GetPresentationUnit Method of EditSettingsOnLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exceptionMessage);
            }
            return presentationUnitString;
        }

        /// <summary>
        /// Decodes a raw byte list into a one-item list of display strings, using the value
        /// representation and presentation byte. An empty input gives ["NoValue"]. An unknown
        /// representation gives an empty list. An exception is logged and whatever was added before
        /// it is returned.
        /// </summary>
        private static ArrayList GetValue(byte representation, byte presentation, ArrayList valueList, MemberValueType memberValueType)
        {
            ArrayList valueArray = new ArrayList();
            try
            {
                int valueListCount = valueList.Count;
                if (valueListCount == 0)
                {
                    valueArray.Add("NoValue");
                    return valueArray;
                }
                // The bytes arrive in device order. They are copied into an array and passed
                // through Utilities.ConvertBEndianToLEndian so that BitConverter can read the
                // multi-byte cases below. Every item in valueList must be a boxed byte, or the
                // foreach cast throws.
                byte[] bEndianValueArray = new byte[valueList.Count];
                byte[] lEndianValueArray = new byte[valueList.Count];
                int arrayIndex = 0;
                foreach (byte b in valueList)
                {
                    bEndianValueArray[arrayIndex] = b;
                    arrayIndex++;
                }
                lEndianValueArray = Utilities.ConvertBEndianToLEndian(bEndianValueArray);
                bool convertToStr = false;
                // Only the "Native" format skips the string formatting in the FLOAT case. Every
                // other format string turns formatting on.
                string presentationFormat = Utilities.GetPresentationFormat(presentation);
                if (presentationFormat == "Native")
                {
                    convertToStr = false;
                }
                else
                {
                    convertToStr = true;
                }

                switch (representation)
                {
                    // Each integer case reads a value of its own width, passes it as a float
                    // through GetTemperatureInCelsius with the presentation byte, and casts the
                    // result back to the same type before converting it to text. A result outside
                    // that type's range changes on the cast back.
                    case (int)DataRepresentation.RepresentationUByte:
                        byte valueListByte = lEndianValueArray[0];
                        valueListByte = (byte)GetTemperatureInCelsius(presentation, (float)valueListByte);
                        valueArray.Add(valueListByte.ToString());
                        break;
                    case (int)DataRepresentation.RepresentationByte:
                        sbyte valueListSbyte = (sbyte)lEndianValueArray[0];
                        valueListSbyte = (sbyte)GetTemperatureInCelsius(presentation, (float)valueListSbyte);
                        valueArray.Add(valueListSbyte.ToString());
                        break;
                    case (int)DataRepresentation.RepresentationUword:
                        ushort valueListUShort = BitConverter.ToUInt16(lEndianValueArray, 0);
                        valueListUShort = (ushort)GetTemperatureInCelsius(presentation, (float)valueListUShort);
                        valueArray.Add(valueListUShort.ToString());
                        break;
                    case (int)DataRepresentation.RepresentationWord:
                        short valueListShort = BitConverter.ToInt16(lEndianValueArray, 0);
                        valueListShort = (short)GetTemperatureInCelsius(presentation, (float)valueListShort);
                        valueArray.Add(valueListShort.ToString());
                        break;
                    case (int)DataRepresentation.RepresentationULong:
                        uint valueListUint = BitConverter.ToUInt32(lEndianValueArray, 0);
                        valueListUint = (uint)GetTemperatureInCelsius(presentation, (float)valueListUint);
                        valueArray.Add(valueListUint.ToString());
                        break;
                    case (int)DataRepresentation.RepresentationLong:
                        int valueListInt = BitConverter.ToInt32(lEndianValueArray, 0);
                        valueListInt = (int)GetTemperatureInCelsius(presentation, (float)valueListInt);
                        valueArray.Add(valueListInt.ToString());
                        break;
                    case (int)DataRepresentation.RepresentationFloat:
                        float valueListFloat = BitConverter.ToSingle(lEndianValueArray, 0);
                        valueListFloat = GetTemperatureInCelsius(presentation, valueListFloat);
                        if (convertToStr)
                        {
                            // G17 prints the float at full precision. If the result uses exponent
                            // notation (contains "E"), that text is shown unchanged. Otherwise,
                            // "Whole" rounds through Utilities.RoundMemberValue (which also takes
                            // whether this is a max, min or current value), and any other format
                            // name is used as a .NET numeric format string.
                            string valueListFloatString = string.Format("{0:G17}", valueListFloat);
                            int expIndex = valueListFloatString.IndexOf("E");
                            if (expIndex > -1)
                            {
                                valueArray.Add(valueListFloatString);
                            }
                            else if (presentationFormat == "Whole")
                            {
                                valueArray.Add(Utilities.RoundMemberValue(valueListFloat, memberValueType).ToString());
                            }
                            else
                            {
                                valueArray.Add(valueListFloat.ToString(presentationFormat));
                            }
                        }
                        else
                        {
                            valueArray.Add(valueListFloat.ToString());
                        }
                        break;
                    case (int)DataRepresentation.RepresentationString:
                        string valueListAsciiText = "";
                        // Text is built from the original byte list, not the reordered array, so
                        // the characters stay in device order, one character per byte.
                        foreach (byte b in valueList)
                        {
                            valueListAsciiText = valueListAsciiText + Convert.ToChar(b);
                        }
                        valueArray.Add(valueListAsciiText);
                        break;
                    case (int)DataRepresentation.RepresentationList:
                        int listCount = valueList.Count;
                        uint singleValue = 0;
                        for (int listIndex = 0; listIndex < listCount; listIndex = listIndex + 2)
                        {
                            singleValue = (uint)(byte)valueList[listIndex] * 256 + (byte)valueList[listIndex + 1];
                            valueArray.Add(singleValue.ToString());
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                string exceptionMessage = "Exception in GetValue Method of EditSettingsOnLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exceptionMessage);
            }
            return valueArray;
        }

        /// <summary>
        /// Resets the parameter area before a new set of controls is added: it clears the help
        /// text, the range label and all generated controls. It also moves the layout positions
        /// back to (5, 5) for names and (0, 0) for values, so the next controls start at the
        /// top-left. Timer-driven calls keep the parameters label text; other calls clear it.
        /// </summary>
        private void ClearParameters(bool callFromTimer)
        {
            try
            {
                if (!callFromTimer)
                {
                    paramtersLabel.Text = "";
                }
                // Clearing the stored help file name makes the next DisplayParameterHelp call load
                // a file again, even if it is the same one as before.
                currentParameterHelpFileName = "";
                parameterHelpRichTextBox.Text = "";
                rangeLabel.Text = "Not Applicable";
                if (parametersPanel.Controls != null)
                {
                    // The removed rows are disposed, so their handles and fonts are released.
                    Control[] removedControls = new Control[parametersPanel.Controls.Count];
                    parametersPanel.Controls.CopyTo(removedControls, 0);
                    parametersPanel.Controls.Clear();
                    foreach (Control removedControl in removedControls)
                    {
                        removedControl.Dispose();
                    }
                }
                locXOfMemberName = 5;
                locYOfMemberName = 5;
                locXOfMemberValue = 0;
                locYOfMemberValue = 0;

            }
            catch (Exception ex)
            {
                string exceptionMessage = "Exception in ClearParameters Method of EditSettingsOnLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exceptionMessage);
            }
        }
                
        /// <summary>
        /// The four hover and focus handlers below pass the control's Tag to DisplayParameterHelp,
        /// so help follows both the mouse and the keyboard focus.
        /// </summary>
        private void comboBox_MouseHover(object sender, EventArgs e)
        {
            DisplayParameterHelp(((ComboBox)sender).Tag);
        }

        private void comboBox_Enter(object sender, EventArgs e)
        {
            DisplayParameterHelp(((ComboBox)sender).Tag);
        }

        private void textBox_MouseHover(object sender, EventArgs e)
        {
            DisplayParameterHelp(((TextBox)sender).Tag);
        }
        
        private void textBox_Enter(object sender, EventArgs e)
        {
            DisplayParameterHelp(((TextBox)sender).Tag);
        }

        private void parameterHelpRichTextBox_SizeChanged(object sender, System.EventArgs e)
        {
            // Keeps wrapped help text 20 pixels in from the right edge. For example, a width of
            // 300 gives a margin of 280. Widths of 20 or less use 1, so the margin never becomes
            // zero or negative.
            int rightMargin = parameterHelpRichTextBox.Size.Width - 20;
            if (rightMargin > 0)
            {
                parameterHelpRichTextBox.RightMargin = parameterHelpRichTextBox.Size.Width - 20;
            }
            else
            {
                parameterHelpRichTextBox.RightMargin = 1;
            }
        }
        
        
        /// <summary>
        /// The Tag must be a string array whose elements 2 and 4 hold the class and member IDs as
        /// numbers. Those IDs give a help ID, which is matched to an RTF file in
        /// FileAPI.rtfHelpFiles. When the help ID is found but empty, the help box is left as it
        /// is.
        /// </summary>
        private void DisplayParameterHelp(object tag)
        {
            try
            {
                string[] tagArray = null;
                if (tag != null)
                {
                    tagArray = (string[])tag;
                }
                string helpID = "";
                if (tagArray != null)
                {
                    
                    bool result = FileAPI.GetHelpID(Convert.ToInt32(tagArray[2]), Convert.ToInt32(tagArray[4]),ref helpID);
                    if (result == true)
                    {
                        //helpID is valid, pass it to method GetFileName
                        if (helpID != "")
                        {
                            string fileName = "";
                            result = GetFileName(helpID, ref fileName);
                            if (result == true)
                            {
                                // "Error.rtf", shown when no file has this help ID, is always
                                // reloaded with the help ID added to the end of the text. Other files are
                                // loaded only when the name differs from the one already shown, so
                                // hovering over the same parameter again does not reread the file.
                                if (fileName.CompareTo("Error.rtf") == 0)
                                {
                                    string rtfHelpFileName = FileAPI.rtfHelpFiles + @"\" + fileName; 
                                    parameterHelpRichTextBox.LoadFile(rtfHelpFileName, RichTextBoxStreamType.RichText);
                                    parameterHelpRichTextBox.Text = parameterHelpRichTextBox.Text + helpID;
                                    currentParameterHelpFileName = fileName;
                                }
                                else if (currentParameterHelpFileName.CompareTo(fileName) != 0)
                                {
                                    string rtfHelpFileName = FileAPI.rtfHelpFiles + @"\" + fileName;
                                    parameterHelpRichTextBox.LoadFile(rtfHelpFileName, RichTextBoxStreamType.RichText);
                                    currentParameterHelpFileName = fileName;
                                }
                            }
                            else
                            {
                                // GetFileName returns false only when the help folder is missing
                                // or the search throws. In those cases this message replaces the
                                // help text.
                                parameterHelpRichTextBox.Text = "HelpId could not be found for the current parameter.";
                                currentParameterHelpFileName = "";
                            }
                        }
                    }
                    else
                    {
                        parameterHelpRichTextBox.Text = "Help Files Folder could not be found for Class " + tagArray[2] + "and  Member " + tagArray[4] + " .";
                        currentParameterHelpFileName = "";
                    }
                }
                else
                {
                    parameterHelpRichTextBox.Text = "Parameter Help File couldnot be loaded for unknown reason.";
                    currentParameterHelpFileName = "";
                }
            }
            catch (Exception ex)
            {
                string exceptionMessage = "Exception in DisplayParameterHelp Method of EditSettingsOnLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exceptionMessage);
                currentParameterHelpFileName = "";
            }
        }


        /// <summary>
        /// Finds the first .rtf file in the help folder whose name, up to its first underscore,
        /// equals helpId. For example, help ID "A12" matches "A12_Setpoint.rtf". If no file
        /// matches, it logs the ID, sets fileName to "Error.rtf" and still returns true, so the
        /// caller loads that file. It returns false only if the folder does not exist or an
        /// exception occurs.
        /// </summary>
        private bool GetFileName(string helpId, ref string fileName)
        {
            try
            {
                DirectoryInfo dirInfo = new DirectoryInfo(FileAPI.rtfHelpFiles);
                if (dirInfo.Exists)
                {
                    FileInfo[] bitmapFiles = dirInfo.GetFiles("*.rtf");
                    char[] seperator = { '_' };
                    foreach (FileInfo currentBitmapFile in bitmapFiles)
                    {
                        string[] fileNameParts = currentBitmapFile.Name.Split(seperator);
                        // Split always returns at least one element, so element 0 is the whole
                        // name when there is no underscore. Comparing with CompareTo is
                        // ordinal-sensitive to case and culture rules, so the ID must match the
                        // file name exactly as compared.
                        if ((fileNameParts[0] != null) && (fileNameParts[0].CompareTo(helpId) == 0))
                        {
                            //This is a matching file name.
                            fileName = currentBitmapFile.Name;
                            return true;
                        }
                    }
                    fileName = "Error.rtf";
                    string exceptionMessage = "Exception in GetFileName Method of EditSettingsOnLine.cs due to: Could not find the help file for ID = " + helpId;
                    ErrorLog.WriteLogLine(exceptionMessage);
                    return true;

                }
                else
                {
                    string exceptionMessage = "Exception in GetFileName Method of EditSettingsOnLine.cs due to: Folder (" + dirInfo.FullName + ") does not exist.";
                    ErrorLog.WriteLogLine(exceptionMessage);
                    return false;
                }
            }
            catch (Exception ex)
            {
                string exceptionMessage = "Exception in GetFileName Method of EditSettingsOnLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exceptionMessage);
            }
            return false;
        }

        private void parametersPanel_Click(object sender, System.EventArgs e)
        {
            // Clicking empty panel space takes the focus, so a text box being edited loses focus
            // and its Validated handler runs.
            parametersPanel.Focus();
        }

        /// <summary>
        /// Runs when a value text box loses focus after validation. If the text differs from the
        /// last confirmed value in Tag element 8 and the access flag in element 9 is false, the
        /// text is written to the device. Otherwise the box is reset to the stored value. The Tag
        /// must hold ten elements in the layout logged below.
        /// </summary>
        private void textBox_Validated(object sender, EventArgs e)
        {
            bool recreateTreeRequired = false;
            try
            {
                string[] tagArray = (string[])((TextBox)sender).Tag;
                String textBoxTextString = ((TextBox)sender).Text;

		        if (tagArray == null)
		        {
			        // UNEXPECTED Error.. RETURNING.....
			        return;
		        }

                // An empty box or a missing stored value ends the handler without writing. An
                // empty box is left empty rather than restored.
                if ((tagArray[8] == null) || (textBoxTextString == ""))
                {
                    // IN CASE OF Exception.. RETURNING.....
                    return;
                }

                if (WatbusAPI.isDebugging == true)
                {
                    string logMessage = "textBox_Validated Method: Tag Array:";
                    try
                    {
                        logMessage = logMessage + "\r\n    tag[0] presentation = " + tagArray[0];
                        logMessage = logMessage + "\r\n    tag[1] readAccess = " + tagArray[1];
                        logMessage = logMessage + "\r\n    tag[2] classID = " + tagArray[2];
                        logMessage = logMessage + "\r\n    tag[3] instanceID = " + tagArray[3];
                        logMessage = logMessage + "\r\n    tag[4] memberID = " + tagArray[4];
                        logMessage = logMessage + "\r\n    tag[5] representation = " + tagArray[5];
                        logMessage = logMessage + "\r\n    tag[6] maxValue = " + tagArray[6];
                        logMessage = logMessage + "\r\n    tag[7] minValue = " + tagArray[7];
                        logMessage = logMessage + "\r\n    tag[8] memberValue = " + tagArray[8];
                        logMessage = logMessage + "\r\n    tag[9] access = " + tagArray[9];
                    }
                    catch
                    {
                    }
                    finally
                    {
                        DebugLog.WriteLogLine(logMessage);
                    }
                }
                
                // Only a real change is written. Typing the same text again, or any edit to an
                // access-flagged member, just puts the stored text back.
                if ((textBoxTextString.CompareTo(tagArray[8].ToString()) != 0))
                {
                    if (Convert.ToBoolean(tagArray[9]) == false)
                    {
                        // The Tag is passed by reference. After the write, its elements 6 and 7
                        // are read as the max and min values, and when recreateTreeRequired is set
                        // they are shown in the range label as "min to max".
                        WriteResultType writeResult = EditSettingsOnLine.UIWriteSingleMemberValue(Convert.ToInt32(tagArray[2]), Convert.ToInt32(tagArray[3]), Convert.ToInt32(tagArray[4]),
                            Convert.ToByte(tagArray[0]), Convert.ToInt32(tagArray[5]), textBoxTextString, ref tagArray, out recreateTreeRequired);
                        if (recreateTreeRequired == true)
                        {
                            rangeLabel.Text = tagArray[7].ToString() + " to " + tagArray[6].ToString();
                        }
                        if (WatbusAPI.isDebugging == true)
                        {
                            DebugLog.WriteLogLine(" ~~ > textBox_Validated Method: result = " + writeResult);
                        }
                        switch (writeResult)
                        {
                            case WriteResultType.MinMaxError:
                                string unit = GetPresentationUnit(Convert.ToByte(tagArray[0]));
                                // Builds the range message from Tag elements 7 (min) and 6 (max),
                                // with the unit taken from the presentation byte in element 0.
                                // Then it restores the last confirmed text and moves focus back to
                                // the box so a new value can be entered.
                                string text = "The value you have entered is either too long of a value or outside of the range this device can accept. "
                                    + "The change was not saved, please enter a new value." + "\r\n\r\n    Min: " + tagArray[7].ToString() + " " + unit + "\r\n    Max: "
                                    + tagArray[6].ToString() + " " + unit + " .";
                                MessageBox.Show(text, "EZ-ZONE® CONFIGURATOR",
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                                ((TextBox)sender).Text = tagArray[8].ToString();
                                this.ActiveControl = (TextBox)sender;
                                break;

                            case WriteResultType.WriteSuccess:
                                // Saving the new text as the confirmed value means later
                                // comparisons and error restores use it instead of the older
                                // value.
                                tagArray[8] = textBoxTextString;
                                ((TextBox)sender).Tag = tagArray;
                                // A successful write to the device-name box also renames the
                                // selected device. The shared name is changed under a lock on the
                                // WatbusAPI type, and the root node of the parameter tree is
                                // updated only when the trimmed name actually differs.
                                if (((TextBox)sender).Name == "deviceName#Txt|1")
                                {
                                    lock (typeof(WatbusAPI))
                                    {
                                        if (WatbusAPI.selectedDevice.Trim() != ((TextBox)sender).Text.Trim())
                                        {
                                            WatbusAPI.selectedDevice = ((TextBox)sender).Text.Trim();
                                            if ((parameterMenuTreeView.Nodes != null) && (parameterMenuTreeView.Nodes.Count > 0))
                                            {
                                                parameterMenuTreeView.Nodes[0].Text = WatbusAPI.selectedDevice;
                                            }
                                        }
                                    }
                                }
                                break;

                            case WriteResultType.WriteFailed:
                                MessageBox.Show("The value could not be updated.", "EZ-ZONE® CONFIGURATOR",
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                                ((TextBox)sender).Text = tagArray[8].ToString();
                                break;

                            default:
                                break;
                        }
                    }
                    else
                    {
                        ((TextBox)sender).Text = tagArray[8].ToString();
                    }
                }
                else
                {
                    ((TextBox)sender).Text = tagArray[8].ToString();
                }

                
                // When the page-level recreateTree field is set, the refresh timer is stopped, a
                // new scan is requested, and the wizard switches to the FoundDevices page.
                if (recreateTree == true)
                {
                    StopTimer();
                    recreateTree = true;
                    FoundDevices.ExecuteNewScan = true;
                    ((WizardForm)this.ParentForm).GoToPage("FoundDevices");
                }

            }
            catch (Exception ex)
            {
                string exceptionMessage = "Exception in textBox_Validated Event Handler Method of EditSettingsOnLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exceptionMessage);
            }
        }


        /// <summary>
        /// Writes a newly chosen enum option to the device. The chosen item's numeric Id is sent as
        /// text, and its display Text is compared with Tag element 6, the last confirmed option
        /// name. The write happens only when the names differ and Tag element 7 reads as false. A
        /// control without a Tag uses a ten-element array of nulls, so the null checks below stop
        /// the write.
        /// </summary>
        private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool recreateTreeRequired = false;
            try
            {
                string[] tagArray = new string[10];
                if (((ComboBox)sender).Tag != null)
                {
                    tagArray = (string[])((ComboBox)sender).Tag;
                }

                if (WatbusAPI.isDebugging == true)
                {
                    string logMessage = "comboBox_SelectedIndexChanged Method: Tag Array:";
                    try
                    {
                        logMessage = logMessage + "\r\n    tag[0] presentation = " + tagArray[0];
                        logMessage = logMessage + "\r\n    tag[1] readAccess = " + tagArray[1];
                        logMessage = logMessage + "\r\n    tag[2] classID = " + tagArray[2];
                        logMessage = logMessage + "\r\n    tag[3] instanceID = " + tagArray[3];
                        logMessage = logMessage + "\r\n    tag[4] memberID = " + tagArray[4];
                        logMessage = logMessage + "\r\n    tag[5] representation = " + tagArray[5];
                        logMessage = logMessage + "\r\n    tag[6] selectedItem = " + tagArray[6];
                        logMessage = logMessage + "\r\n    tag[9] access = " + tagArray[9];
                    }
                    catch
                    {
                    }
                    finally
                    {
                        DebugLog.WriteLogLine(logMessage);
                    }
                }

                enumItems selectedItem = new enumItems();
                // SelectedItem must be an enumItems. A null selection makes selectedItem.Text
                // throw, and the catch at the end logs the exception.
                selectedItem = (enumItems)((ComboBox)sender).SelectedItem;
                string selectedString = "";
                int selectedId = -1;
                if (selectedItem.Text != "")
                {
                    selectedString = selectedItem.Text;
                }
                // Convert.ToBoolean of a null element gives false, so a missing element 7 does not
                // block the write. Non-boolean text throws and is logged.
                if ((tagArray[6] != null) && (selectedString != "") && (Convert.ToBoolean(tagArray[7]) == false) && (selectedString.CompareTo(tagArray[6].ToString()) != 0))
                {
                    selectedId = selectedItem.Id;
                    if (selectedId != -1)
                    {
                        // Every ID element used for the write must be present. If any is missing,
                        // an error message is shown and the previous option is selected again.
                        if ((tagArray[0] != null) && (tagArray[2] != null) && (tagArray[3] != null) && (tagArray[4] != null) && (tagArray[5] != null))
                        {
                            WriteResultType writeResult = EditSettingsOnLine.UIWriteSingleMemberValue(Convert.ToInt32(tagArray[2]), Convert.ToInt32(tagArray[3]), Convert.ToInt32(tagArray[4]),
                                Convert.ToByte(tagArray[0]), Convert.ToInt32(tagArray[5]), selectedId.ToString(), ref tagArray, out recreateTreeRequired);

                            if (recreateTreeRequired == true)
                            {
                                rangeLabel.Text = tagArray[7].ToString() + " to " + tagArray[6].ToString();
                            }

                            if (WatbusAPI.isDebugging == true)
                            {
                                DebugLog.WriteLogLine(" ~~ > comboBox_SelectedIndexChanged Method: result = " + writeResult);
                            }
                            switch (writeResult)
                            {
                                case WriteResultType.WriteSuccess:
                                    // Only the option name is stored as the confirmed value. The
                                    // Id is not kept in the Tag.
                                    tagArray[6] = selectedString;
                                    ((ComboBox)sender).Tag = tagArray;
                                    break;

                                case WriteResultType.WriteFailed:
                                    MessageBox.Show("The value could not be updated.", "EZ-ZONE® CONFIGURATOR",
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    ((ComboBox)sender).SelectedItem = null;
                                    SelectItemByText((ComboBox)sender, tagArray[6].ToString());
                                    break;

                                case WriteResultType.MinMaxError:
                                    string text = "The value could not be updated (\"MinMaxError\")... The change was not saved, please enter a new value.";
                                    MessageBox.Show(text, "EZ-ZONE® CONFIGURATOR",
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    SelectItemByText((ComboBox)sender, tagArray[6].ToString());
                                    this.ActiveControl = (ComboBox)sender;
                                    break;

                                default:
                                    break;
                            }
                        }
                        else
                        {
                            MessageBox.Show("Error Notification: \r\n\r\nValue could not be updated because this ID couldnot be found in WatbusText.xml",
                                "EZ-ZONE® CONFIGURATOR",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                            ((ComboBox)sender).SelectedItem = null;
                            SelectItemByText((ComboBox)sender, tagArray[6].ToString());
                        }
                    }
                    else
                    {
                        MessageBox.Show("Error Notification: \r\n\r\nValue could not be updated because this ID couldnot be found in WatbusText.xml",
                            "EZ-ZONE® CONFIGURATOR",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        ((ComboBox)sender).SelectedItem = null;
                        SelectItemByText((ComboBox)sender, tagArray[6].ToString());
                    }
                }

                if (recreateTree == true)
                {
                    StopTimer();
                    recreateTree = true;
                    FoundDevices.ExecuteNewScan = true;
                    ((WizardForm)this.ParentForm).GoToPage("FoundDevices");
                }

            }
            catch (Exception ex)
            {
                string exceptionMessage = "Exception in combobox_selectedIndexChanged Event Handler Method of EditSettingsOnLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exceptionMessage);
            }
        }



        /// <summary>
        /// Enter becomes a Tab key press, which moves focus to the next control. Escape selects the
        /// stored option name from Tag element 6 again, undoing the choice before focus leaves the
        /// box.
        /// </summary>
        private void comboBox_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                switch (e.KeyCode)
                {
                    case Keys.Return:
                        SendKeys.Send("{Tab}");
                        break;
                    case Keys.Escape:
                        string[] tempTag = (string[])((ComboBox)sender).Tag;
                        if (tempTag != null)
                        {
                            SelectItemByText((ComboBox)sender, tempTag[6].ToString());
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                string exceptionMessage = "Exception in comboBox_KeyDown Event Handler of EditSettingsOnLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(exceptionMessage);
            }
        }
        #endregion
    }
}
