/*
 * Walks the device's page, menu, menu-instance and element tree in memory, reads each element's
 * attributes and value, and serializes the result with XmlSerializer into a versioned XML
 * configuration file. SerializeCollection first calls CalculateRatioForProgressBar to count every
 * page, menu, instance and element. It then repeats the same walk, bumping two shared static
 * progress counters at each node and checking the cancel flags for each element it reads. Values
 * come from EditSettingsOnLine or EditSettingsOffLine depending on Welcome.optionSelected, and the
 * offline path may rewrite temperature presentation units. The remaining classes are the plain XML
 * data model, with Config as its root.
 */
using System;
using System.Collections;
using System.IO;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary;
using static BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary.WatbusEnumerations;
using static BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary.FrameStructures;
using System.Xml.Serialization;
namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary
{
    /// <summary>
    /// One device parameter as written to the file: its identifiers, attribute bytes, range and
    /// current value as strings, and the enumeration choices when the member is an enum.
    /// </summary>
    public class Element
    {
        [XmlElement("class-id")]
        public int classid;

        [XmlElement("member-id")]
        public int memberid;

        [XmlElement("instance-id")]
        public int instanceid;

        /// <summary>
        /// Holds the two member-name bytes combined high byte first, so bytes 0x01 and 0x2C are
        /// stored as 300.
        /// </summary>
        [XmlElement("member-name")]
        public int membernameid;

        [XmlElement("member-representation")]
        public byte memberrepresentation;

        /// <summary>
        /// Fields without an XmlElement attribute are serialized under their own field name.
        /// </summary>
        public byte access;

        public byte security;

        public byte active;

        public byte presentation;

        [XmlElement("max-value-representation")]
        public byte maxvaluerespresentation;

        /// <summary>
        /// Taken from the first entry of the presentation value's max list, so the text is already
        /// in display form rather than raw bytes.
        /// </summary>
        [XmlElement("max-value")]
        public string maxvalue;

        [XmlElement("min-value-representation")]
        public byte minvaluerepresentation;

        [XmlElement("min-value")]
        public string minvalue;

        [XmlElement("current-value-representation")]
        public byte currentvaluerepresentaion;

        /// <summary>
        /// For enum members this is the raw numeric choice as decimal text; for other members it is
        /// the presentation string with null characters removed.
        /// </summary>
        [XmlElement("current-value")]
        public string currentvalue;

        /// <summary>
        /// Each choice is written as an "element" item holding its numeric value in decimal; this
        /// stays null for members that are not enums.
        /// </summary>
        [XmlArrayItem("element")]
        public string[] enumerationlist;
    }

    /// <summary>
    /// One instance of a menu together with the elements read for that instance.
    /// </summary>
    public class MenuInstance
    {
        [XmlElement("instance-id")]
        public int menuinstanceid;

        /// <summary>
        /// Stays null when the element list could not be fetched or no element's attributes could
        /// be read.
        /// </summary>
        public Element[] listofelements;
    }

    /// <summary>
    /// A menu inside a page, with its id, its two-byte text id combined into an int, and its
    /// instances.
    /// </summary>
    public class Menu
    {
        [XmlElement("menu-id")]
        public int menuid;

        [XmlElement("menu-text-id")]
        public int menutextid;

        public MenuInstance[] menuinstancelist;
    }

    /// <summary>
    /// Top level of the tree; pages are written in the same order as the device page list.
    /// </summary>
    public class Page
    {
        [XmlElement("page-id")]
        public int pageid;

        [XmlElement("page-text-id")]
        public int pagetextid;

        public Menu[] listofmenus;
    }

    /// <summary>
    /// Wraps the page array so the XML has a single parameter-settings node.
    /// </summary>
    public class ParameterSettings
    {
        public Page[] pagelist;
    }

    /// <summary>
    /// Groups who saved the file with the device features it was saved from.
    /// </summary>
    public class Description
    {
        public User user;

        public Device device;
        /// <summary>
        /// Copies each field into new User and Device objects, so the description shares no objects
        /// with the arguments.
        /// </summary>
        public Description(User user, Device device)
        {
            this.user = new User();
            this.user.author = user.author;
            this.user.datesaved = user.datesaved;
            this.user.usercomment = user.usercomment;

            this.device = new Device();
            this.device.analoginput = device.analoginput;
            this.device.controlloop = device.controlloop;
            this.device.digitalio = device.digitalio;
            this.device.limit = device.limit;
            this.device.profilecount = device.profilecount;
            this.device.firmwareVersion = device.firmwareVersion;
        }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to rebuild this type when reading
        /// a file.
        /// </summary>
        public Description()
        {

        }
    }

    public class User
    {
        public string author;

        [XmlElement("date-saved")]
        public string datesaved;

        [XmlElement("user-comment")]
        public string usercomment;
    }

    public class Device
    {
        [XmlElement("analog-input")]
        public string analoginput;

        [XmlElement("digital-io")]
        public string digitalio;

        [XmlElement("control-loop")]
        public string controlloop;

        public string limit;

        [XmlElement("profile-count")]
        public string profilecount;

        [XmlElement("firmware-version")]
        public string firmwareVersion;
    }

    /// <summary>
    /// Records the part number the file was saved from, written as model-number.
    /// </summary>
    public class Compatibility
    {
        [XmlElement("model-number")]
        public string modelnumber;

        public Compatibility()
        {

        }
        /// <summary>
        /// Used when saving; the parameterless constructor above serves deserialization.
        /// </summary>
        public Compatibility(string modelnumber)
        {
            this.modelnumber = modelnumber;
        }
    }

    /// <summary>
    /// Root object handed to XmlSerializer; its field order sets the order of the XML nodes.
    /// </summary>
    public class Config
    {
        public string version;
        public string date;

        [XmlElement("device-name")]
        public string devicename;

        public Compatibility compatibility;

        public Description description;

        [XmlElement("parameter-settings")]
        public ParameterSettings parametersettings;

    }
    
    /// <summary>
    /// Builds a Config from the shared device page list and writes it out, exposing progress
    /// through static counters.
    /// </summary>
    public class GenerateConfigurationFile
    {
        /// <summary>
        /// Rises by one for every page, menu, instance and element visited. It is set straight to
        /// 100 when the page list is empty, and it is not reset here, so a fresh save needs it
        /// zeroed first.
        /// </summary>
        public static int progressCounterForOffLineSaving = 0;

        /// <summary>
        /// Grows by 30 divided by the total node count at each node, so a full walk adds about 30
        /// in all; for example, 60 nodes add 0.5 each.
        /// </summary>
        public static double progressCounterForOnLineSaving = 0;

        /// <summary>
        /// Must be set before SerializeCollection runs, because it is copied straight into the
        /// file's device-name field.
        /// </summary>
        public static string configDeviceName = "";

        /// <summary>
        /// Returns true once the file is written. It returns false when the user cancels, with no
        /// file written in that case, or when any exception escapes and is logged. Errors while
        /// converting one enum or attaching one instance's elements are logged and the save goes
        /// on.
        /// </summary>
        public static bool SerializeCollection(string filename, FileAPI.ConfigFileInfo configFileInfo)
        {
            try
            {
                // The count covers the same pages, menus, instances and element lists visited
                // below, so the per-step online increment adds up to about 30. With an empty page
                // list no division takes place, because the loops never run.
                float progressBarRatio = CalculateRatioForProgressBar();
                Config config = new Config();
                // The same MMDDYYYY string fills both the config date and the user's date-saved
                // field.
                config.date = GetTodaysDate();
                // Fixed file format version written into every saved file.
                config.version = "3.0";
                config.devicename = configDeviceName;
                config.compatibility = new Compatibility(configFileInfo.partNumber);
                config.parametersettings = new ParameterSettings();

                User user = new User();
                user.author = configFileInfo.authorName;
                user.datesaved = config.date;
                user.usercomment = configFileInfo.commentText;

                Device device = new Device();
                device.firmwareVersion = configFileInfo.firmwareVersion;
                device.analoginput = configFileInfo.analogInput;
                device.controlloop = configFileInfo.controlLoop;
                device.digitalio = configFileInfo.digitalIO;
                device.limit = configFileInfo.limits;
                device.profilecount = configFileInfo.profileCount;

                config.description = new Description(user, device);

                // The page array is sized under the filling lock, so the array length always
                // matches the loop bound.
                lock (WatbusAPI.devicePageList.SyncRoot)
                {
                    config.parametersettings.pagelist = new Page[WatbusAPI.devicePageList.Count];
                    if (WatbusAPI.devicePageList.Count > 0)
                    {
                        for (int pageCounter = 0; pageCounter < WatbusAPI.devicePageList.Count; pageCounter++)
                        {
                            // The type object is the lock shared by all three progress updates, so
                            // readers on other threads see both counters change together.
                            lock (typeof(GenerateConfigurationFile))
                            {
                                ++progressCounterForOffLineSaving;
                                progressCounterForOnLineSaving += (30d / progressBarRatio);
                            }
                            DevicePage page = (DevicePage)WatbusAPI.devicePageList[pageCounter];
                            Page filePage = new Page();
                            filePage.pageid = page.pageID;
                            // Page name ids are two bytes, high byte first; bytes 0x00 and 0x2A
                            // give 42.
                            int PageTextId = page.pageNameID[0] * 256 + page.pageNameID[1];
                            filePage.pagetextid = PageTextId;
                            // Locks nest in the order page list, menu list, instance list, the
                            // same order CalculateRatioForProgressBar uses.
                            lock (page.menuList.SyncRoot)
                            {
                                filePage.listofmenus = new Menu[page.menuList.Count];
                                for (int menuCounter = 0; menuCounter < page.menuList.Count; menuCounter++)
                                {
                                    lock (typeof(GenerateConfigurationFile))
                                    {
                                        ++progressCounterForOffLineSaving;
                                        progressCounterForOnLineSaving += (30d / progressBarRatio);
                                    }
                                    DeviceMenu menu = (DeviceMenu)page.menuList[menuCounter];
                                    filePage.listofmenus[menuCounter] = new Menu();
                                    filePage.listofmenus[menuCounter].menuid = menu.menuID;
                                    filePage.listofmenus[menuCounter].menutextid = menu.menuNameID[0] * 256 + menu.menuNameID[1];
                                    lock (menu.menuInstanceList.SyncRoot)
                                    {
                                        filePage.listofmenus[menuCounter].menuinstancelist = new MenuInstance[menu.menuInstanceList.Count];
                                        for (int menuInstanceCounter = 0; menuInstanceCounter < menu.menuInstanceList.Count; menuInstanceCounter++)
                                        {
                                            lock (typeof(GenerateConfigurationFile))
                                            {
                                                ++progressCounterForOffLineSaving;
                                                progressCounterForOnLineSaving += (30d / progressBarRatio);
                                            }
                                            filePage.listofmenus[menuCounter].menuinstancelist[menuInstanceCounter] = new MenuInstance();
                                            DeviceMenuInstance menuInstance = (DeviceMenuInstance)menu.menuInstanceList[menuInstanceCounter];
                                            filePage.listofmenus[menuCounter].menuinstancelist[menuInstanceCounter].menuinstanceid = menuInstance.instanceID;
                                            ArrayList instanceElementList = new ArrayList();
                                            // If the element list cannot be fetched, the instance
                                            // is still written with only its id.
                                            bool gotInstanceElementList = WatbusAPI.GetInstanceElements(menu.menuID, menuInstance.instanceID, ref instanceElementList);
                                            if (gotInstanceElementList == true)
                                            {
                                                ArrayList elementList = new ArrayList();
                                                int i = 0;

                                                foreach (DeviceMenuInstanceElement instanceElement in instanceElementList)
                                                {
                                                    lock (typeof(GenerateConfigurationFile))
                                                    {
                                                        ++progressCounterForOffLineSaving;
                                                        progressCounterForOnLineSaving += (30d / progressBarRatio);
                                                    }
                                                    DeviceClassMemberValAndAttribute classMemberValAndAtt = new DeviceClassMemberValAndAttribute();
                                                    // When an element's attributes cannot be read, it is
                                                    // skipped without comment, though it was already
                                                    // counted for progress.
                                                    bool gotMemberattribute = WatbusAPI.GetMemberAttributeAndValue(instanceElement.classID, instanceElement.instanceID, instanceElement.memberID, ref classMemberValAndAtt);
                                                    if (gotMemberattribute == true)
                                                    {

                                                        Element element = new Element();
                                                        element.classid = classMemberValAndAtt.classID;
                                                        element.instanceid = classMemberValAndAtt.instanceID;
                                                        element.memberid = classMemberValAndAtt.memberID;
                                                        element.memberrepresentation = classMemberValAndAtt.memberRepresentation;
                                                        element.access = classMemberValAndAtt.access;
                                                        element.security = classMemberValAndAtt.security;
                                                        element.active = classMemberValAndAtt.active;
                                                        element.maxvaluerespresentation = classMemberValAndAtt.maxValueRepresentation;
                                                        element.minvaluerepresentation = classMemberValAndAtt.minValuePreresentation;
                                                        element.currentvaluerepresentaion = classMemberValAndAtt.valueRepresentation;

                                                        byte[] memberName = new byte[2];
                                                        memberName[0] = classMemberValAndAtt.memberNameID[0];
                                                        memberName[1] = classMemberValAndAtt.memberNameID[1];
                                                        int MemberNameId = memberName[0] * 256 + memberName[1];
                                                        element.membernameid = MemberNameId;
                                                        GUIMemberValue memberValue = new GUIMemberValue();
                                                        // The cancel flags are checked only after an
                                                        // element's attributes have been read. On cancel the
                                                        // method returns false before anything is
                                                        // serialized.
                                                        if (ConfigFileProgressBar.OfflineCancelSave || OnlineConfigFileProgressBar.OnlineCancelSave)
                                                        {
                                                            return false;
                                                        }
                                                        // Option 0 takes presentation values from
                                                        // EditSettingsOnLine, and option 1 from
                                                        // EditSettingsOffLine. With any other value
                                                        // memberValue stays a fresh GUIMemberValue.
                                                        if (Welcome.optionSelected == 0)
                                                        {
                                                            memberValue = EditSettingsOnLine.GetPresentationValue(classMemberValAndAtt);
                                                        }
                                                        
                                                        if (Welcome.optionSelected == 1)//Offline
                                                        {
                                                            memberValue = EditSettingsOffLine.GetPresentationValue(classMemberValAndAtt, true);
                                                            
                                                            // Temperature unit change happens here
                                                            TemperatureUnitType newDeviceUnitProfile = Utilities.GetUserSelectedDeviceUnit();                                                            
                                                            // The presentation byte is rewritten only when the
                                                            // source file's temperature unit differs from the
                                                            // unit the user picked and the member shows a
                                                            // temperature. The stored presentation then reflects
                                                            // the new unit.
                                                            if (EditSettingsOffLine.sourceFileTemperatureUnit != newDeviceUnitProfile)
                                                            {
                                                                byte presentation = classMemberValAndAtt.presentation;
                                                                if (Utilities.IsTemperature(presentation))
                                                                {
                                                                    classMemberValAndAtt.presentation = Utilities.ChangeMemberTemperatureUnit(presentation, newDeviceUnitProfile);
                                                                }
                                                            }
                                                        }
                                                        // Copied after the unit change above, so the file
                                                        // gets the converted presentation byte.
                                                        element.presentation = classMemberValAndAtt.presentation;

                                                        // Only the first entry of each presentation list is
                                                        // kept.
                                                        element.maxvalue = (string)memberValue.maxValue[0];
                                                        element.minvalue = (string)memberValue.minValue[0];
                                                        
                                                        // Enum members store their raw numeric choice and
                                                        // their list of valid choices instead of display
                                                        // text.
                                                        if (classMemberValAndAtt.memberRepresentation == (byte)DataRepresentation.RepresentationEnum
                                                            || classMemberValAndAtt.memberRepresentation == (byte)DataRepresentation.RepresentationWideEnum)
                                                        {
                                                            bool isWideEnum = false;
                                                            int currentValue = 0;
                                                            int enumCount = classMemberValAndAtt.enumList.Count;
                                                            
                                                            // A wide enum uses two bytes per value and a plain
                                                            // enum uses one, so divideBy is the byte width of
                                                            // each entry.
                                                            isWideEnum = Utilities.IsWideEnum(classMemberValAndAtt.valueRepresentation);
                                                            int divideBy = 1;
                                                            if (isWideEnum == true)
                                                            {
                                                                // Combines the first two value bytes high byte
                                                                // first; bytes 0x01 and 0x02 give 258.
                                                                currentValue = ((byte)classMemberValAndAtt.memberValue[0] * 256) + (byte)classMemberValAndAtt.memberValue[1];
                                                                divideBy = 2;
                                                            }
                                                            else
                                                            {
                                                                currentValue = (byte)classMemberValAndAtt.memberValue[0];
                                                            }
                                                            
                                                            element.currentvalue = currentValue.ToString();
                                                            // One entry per choice: eight bytes of a wide enum
                                                            // list give four entries, while eight bytes of a
                                                            // plain list give eight.
                                                            element.enumerationlist = new String[enumCount / divideBy];
                                                            currentValue = 0;
                                                            try
                                                            {
                                                                int k = 0;
                                                                // Steps through the byte list one entry at a time.
                                                                // For a wide list 0x00, 0x0F, 0x00, 0x3E, this
                                                                // yields "15" then "62" at indexes 0 and 1.
                                                                while (k < enumCount)
                                                                {
                                                                    if (isWideEnum == true)
                                                                    {
                                                                        currentValue = ((byte)classMemberValAndAtt.enumList[k] * 256) + ((byte)classMemberValAndAtt.enumList[k + 1]);
                                                                    }
                                                                    else
                                                                    {
                                                                        currentValue = (byte)classMemberValAndAtt.enumList[k];
                                                                    }

                                                                    element.enumerationlist[k / divideBy] = currentValue.ToString();

                                                                    k += divideBy;
                                                                }
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                // An exception here is logged and the element is
                                                                // still added, keeping whatever enumeration entries
                                                                // were filled before the failure.
                                                                string exception = "Exception in the SerializeCollection Method (Enum conversion) of GenerateConfigurationFile.cs. due to " + ex.Message;
                                                                ErrorLog.WriteLogLine(exception);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Non-enum members keep their presentation text with
                                                            // embedded null characters removed.
                                                            element.currentvalue = FileAPI.RemoveNullChar((string)memberValue.memberValue[0]);
                                                        }
                                                        elementList.Add(element);
                                                    }
                                                    i++;
                                                }
                                                try
                                                {
                                                    // Elements are gathered in an ArrayList first
                                                    // because the number of elements that read back
                                                    // successfully is only known after the loop.
                                                    if (elementList.Count > 0)
                                                    {
                                                        filePage.listofmenus[menuCounter].menuinstancelist[menuInstanceCounter].listofelements = new Element[elementList.Count];
                                                        for (int elementCounter = 0; elementCounter < elementList.Count; elementCounter++)
                                                        {
                                                            filePage.listofmenus[menuCounter].menuinstancelist[menuInstanceCounter].listofelements[elementCounter] = ((Element)elementList[elementCounter]);
                                                        }
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    string exception = "Exception in the SerializeCollection Method (Set list of elements) of GenerateConfigurationFile.cs. due to " + ex.Message;
                                                    ErrorLog.WriteLogLine(exception);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // The page is stored at the same index as in the device list, so pages
                            // keep their order in the file.
                            config.parametersettings.pagelist[pageCounter] = filePage;
                        }
                    }
                    
                    else
                    {
                        // With no pages, the counters jump to their end values of 100 offline and
                        // 5 online so a waiting progress display can finish.
                        lock (typeof(GenerateConfigurationFile))
                        {
                            progressCounterForOffLineSaving = 100;
                            progressCounterForOnLineSaving = 5;
                        }
                    }
                }
                // StreamWriter creates or overwrites the target file, and the whole Config tree is
                // written in a single call.
                XmlSerializer xmlSer = new XmlSerializer(typeof(Config));
                TextWriter textWriter = new StreamWriter(filename);
                try
                {
                    xmlSer.Serialize(textWriter, config);
                }
                finally
                {
                    textWriter.Close();
                }
                return true;
            }
            catch(Exception ex)
            {
                string exception = "Exception in the SerializeCollection Method of GenerateConfigurationFile.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(exception);
                // Any exception thrown while building or writing, including file errors, ends here
                // and is reported as false.
                return false;
            }
        }

        /// <summary>
        /// Builds a date string as two-digit month, two-digit day and four-digit year with no
        /// separators; month 3 and day 5 give "0305" followed by the year. It returns an empty
        /// string if anything throws.
        /// </summary>
        private static string GetTodaysDate()
        {
            try
            {
                string month = DateTime.Today.Month.ToString();
                string day = DateTime.Today.Day.ToString();
                string year = DateTime.Today.Year.ToString();
                string Date = "";
                if (month.Length == 1)
                {
                    month = "0" + month;
                }
                if (day.Length == 1)
                {
                    day = "0" + day;
                }

                Date = month + day + year;
                return Date;
            }
            catch (Exception ex)
            {
                string exception = "Exception in the GetTodaysDate Method of GenerateConfigurationFile.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(exception);
                return "";
            }
        }

        /// <summary>
        /// Looks up the ids of the "Firmware Revision" member and reads its value through the
        /// online presentation path. It returns "Not Available" when the lookup fails, the element
        /// is marked failed, or the read fails, and returns an empty string on an exception.
        /// versionLabelText is cleared at entry and receives the member's display name only on
        /// success.
        /// </summary>
        public static string GetFirmwareVersion(ref string versionLabelText)
        {
            int[] Ids = new int[3];
            String firmwareVersion = "Not Available";
            versionLabelText = "";
            DeviceClassMemberValAndAttribute classMemberValAndAtt = new DeviceClassMemberValAndAttribute();
            GUIMemberValue memberValue = new GUIMemberValue();
            try
            {

                // The ids come back in the order class, instance, member, which matches the
                // argument order GetMemberAttributeAndValue takes.
                if (FileAPI.GetClassMemberInstanceIDFromXML("Firmware Revision", ref Ids))
                {
                    if (WatbusAPI.IsFailedElement(Ids[0], Ids[2], Ids[1]) == false)
                    {
                        if (WatbusAPI.GetMemberAttributeAndValue(Ids[0], Ids[1], Ids[2], ref classMemberValAndAtt))
                        {
                            memberValue = EditSettingsOnLine.GetPresentationValue(classMemberValAndAtt);
                            // Only the first presentation value is used as the version string.
                            firmwareVersion = Convert.ToString(memberValue.memberValue[0]);
                            versionLabelText = memberValue.memberName;
                        }    
                    }                   
                }
                return firmwareVersion;
            }
            catch (Exception ex)
            {
                string Exception = "Exception in the GetFirmwareVersion Method of GenerateConfigurationFile.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(Exception);
                return "";
            }
        }

        /// <summary>
        /// Counts one for each page, menu and menu instance, plus each element of every instance
        /// list that can be fetched. This mirrors the points where SerializeCollection advances its
        /// progress counters, and it returns -1 if the walk throws.
        /// </summary>
        public static int CalculateRatioForProgressBar()
        {
            //this function does not check for Element's memberNameId is equal to  90 or 9E
            try
            {
                int NoOfElementsInPartiNumber = 0;
                // Takes the same nested locks in the same order as SerializeCollection, so the two
                // walks see consistent lists.
                lock (WatbusAPI.devicePageList.SyncRoot)
                {
                    foreach (DevicePage page in WatbusAPI.devicePageList)
                    {
                        NoOfElementsInPartiNumber++;
                        lock (page.menuList.SyncRoot)
                        {
                            foreach (DeviceMenu menu in page.menuList)
                            {
                                NoOfElementsInPartiNumber++;
                                lock (menu.menuInstanceList.SyncRoot)
                                {
                                    foreach (DeviceMenuInstance menuInstance in menu.menuInstanceList)
                                    {
                                        NoOfElementsInPartiNumber++;
                                        ArrayList instanceElementList = new ArrayList();
                                        // The element lists are fetched again here, so every
                                        // instance is read twice during one save.
                                        bool gotInstanceElementList = WatbusAPI.GetInstanceElements(menu.menuID, menuInstance.instanceID, ref instanceElementList);
                                        if (gotInstanceElementList == true)
                                        {
                                            if (instanceElementList.Count > 0)
                                            {
                                                // Elements are counted whether or not their
                                                // attributes can be read later, just as the save
                                                // loop counts them before reading.
                                                NoOfElementsInPartiNumber += instanceElementList.Count;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return NoOfElementsInPartiNumber;
            }
            catch (Exception ex)
            {
                string Exception = "Exception in CalculateRatioForProgressBar Method of GenerateConfigurationFile.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(Exception);
                return -1;
            }
        }
    }
}
