/*
 * Reads the program's own XML files and the user's saved configuration files into static settings
 * and data structures, and finds saved configurations and templates on disk. The static
 * constructor fixes every path once, from the startup folder and the user's folders. Every later
 * method reloads its file from disk on each call; only the text table is kept in memory, built on
 * first use by GetName or BuildTextDataBase. Mapping lookups find the first product-family entry
 * whose model pattern fits a model number through CheckCompatibility, then read ids from that
 * entry. PopulateDataStructures walks a configuration file's page, menu, instance and element tree
 * into WatbusAPI, using GetByteFromValue to turn stored text into byte lists. Nearly every method
 * catches its own exceptions, writes them to ErrorLog and reports failure as false, null or a
 * default value.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary;
using static BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary.FrameStructures;
using System.Collections;
using System.IO;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary
{
    /// <summary>
    /// Encode text retrieved from the WatbusTower object into a unicode
    /// string.
    /// </summary>
    public class FileAPI
    {
        /// <summary>
        /// Text returned for an unknown text Id.
        /// </summary>
        private static string unknownText;

        /// <summary>
        /// One entry of the text table: a numeric text id and its long name, both settable after
        /// construction.
        /// </summary>
        private struct WbText : IComparable<WbText>
        {
            public WbText(int TextId, string LongName)
            {
                this.textId = TextId;
                this.longName = LongName;
            }
            /// <summary>
            /// Entries are ordered by id alone and longName is ignored, so Sort and BinarySearch
            /// treat two entries with the same id as equal, and GetName can search with a key whose
            /// name is empty.
            /// </summary>
            public int CompareTo(WbText text)
            {
                return this.textId.CompareTo(text.textId);
            }
            public string LongName
            {
                get { return this.longName; }
                set { longName = value; }
            }
            public int TextId
            {
                get { return this.textId; }
                set { textId = value; }
            }
            private string longName;
            private int textId;
        }
        /// <summary>
        /// Shared, static table of every text record read from the text file. It is sorted by id
        /// once building finishes, and the code here only ever adds to it.
        /// </summary>
        private static List<WbText> textArray = new List<WbText>();

        /// <summary>
        /// Set only after the table has been filled and sorted. While it is false,
        /// BuildTextDataBase reads the file again on every call, so a file that failed to load is
        /// tried again at each later lookup.
        /// </summary>
        private static bool textArrayBuiltYet;

        #region Watbus Text API.
        private static void WatbusText()
        {
            textArrayBuiltYet = false;
            unknownText = "";
        }

        /// <summary>
        /// Fills textArray from the given file the first time it succeeds and returns at once on
        /// every later call, whatever path is passed. It makes two passes over the children of the
        /// WatbusEnumText root. The first pass finds the record whose Value is 0 and keeps its
        /// LongName as the fallback text. The second pass adds every record that has a Value. Load
        /// and parse errors are shown to the user in a message box instead of being thrown, and the
        /// built flag stays false.
        /// </summary>
        public static void BuildTextDataBase(string textFilePath)
        {
            if (textArrayBuiltYet)
                return;

            try
            {
                System.Xml.XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(textFilePath);
                // A bare name in SelectSingleNode matches only a root element of that name. If the
                // root has another name, parentNode is null and the loop below throws, which ends
                // in the general catch.
                System.Xml.XmlNode parentNode = xmlDoc.SelectSingleNode("WatbusEnumText");
                // Cleared before the scan so that, when no record has Value 0, unknown ids resolve
                // to an empty string.
                unknownText = "";

                foreach (System.Xml.XmlNode childNode in parentNode.ChildNodes)
                {
                    // Records without a Value child are skipped in both passes.
                    if (childNode["Value"] != null)
                    {
                        //a text of 0 (unknown) is expected to be always present
                        if (childNode["Value"].InnerText.CompareTo("0") == 0)
                        {
                            // A record with Value 0 but no LongName child throws here, and the
                            // outer catch then ends the whole build with the table unbuilt.
                            unknownText = childNode["LongName"].InnerText;
                            break;
                        }
                    }
                }
                {
                    int textId;
                    string longName;

                    foreach (System.Xml.XmlNode childNode in parentNode.ChildNodes)
                    {
                        // Need Id AND Value.
                        if (childNode["Value"] != null)
                        {
                            try
                            {
                                // Convert.ToInt32 throws on text that is not a decimal integer,
                                // for example blank or hexadecimal text. Such a record is still
                                // kept, under the id 10000, so several bad records all share that
                                // one id.
                                textId = Convert.ToInt32(childNode["Value"].InnerText);
                            }
                            catch (Exception)
                            {
                                //remember that this is an invalid Id.
                                // We must not break the dictionary with bad records.
                                textId = 10000;
                            }
                            try
                            {
                                // A missing LongName child gives a null element. The resulting
                                // exception is caught, and the record gets an empty name.
                                longName = childNode["LongName"].InnerText;
                            }
                            catch (Exception)
                            {
                                longName = "";
                            }

                            // Records are added in file order; the order only becomes id order
                            // after the Sort below.
                            textArray.Add(new WbText(textId, longName));

                        }
                    }
                    // TrimExcess only releases spare capacity. Sort puts the entries in id order,
                    // which the BinarySearch in GetName needs. Duplicate ids stay in the list, and
                    // a search for such an id may land on any one of them.
                    textArray.TrimExcess();
                    textArray.Sort();
                    // This function should not complete w/o setting @textArrayBuiltYet.
                    textArrayBuiltYet = true;
                }
            }
            catch (System.Xml.XmlException XmlExcepInstance)
            {
                // The message always names WatbusText.xml, even when another path was passed, and
                // the parser's message follows it directly.
                MessageBox.Show("Error Notification: \r\n\r\n" + "WatbusText.xml file could not be read" + XmlExcepInstance.Message,
                                 "Error",
                                MessageBoxButtons.OK,
                                 MessageBoxIcon.Error);
            }
            catch (Exception ExcepInstance)
            {
                MessageBox.Show("Error Notification: \r\n\r\n" + ExcepInstance.Message,
                                 "Error", MessageBoxButtons.OK,
                                 MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Looks the id up in the file at watbusTextXMLFile, the startup-folder path set by the
        /// static constructor.
        /// </summary>
        public static string GetName(int NameID)
        {
            return GetName(watbusTextXMLFile, NameID);
        }

        /// <summary>
        /// Looks up a UNICODE name for the specified text Id.
        /// </summary>
        /// 
        /// <param name="Path">
        ///     Path to XML resource file.
        /// </param>
        /// 
        /// <param name="TextId">
        ///     A 16-bit text Id.
        /// </param>
        ///
        /// <returns>
        ///     The unicode text as a <c>string</c> for the specified TextId.
        /// </returns>
        public static string GetName(string Path, int TextId)
        {
            // Builds the table only on first use. Once the table is built, the Path argument of
            // later calls has no effect, so every caller shares the table read from whichever file
            // loaded first.
            BuildTextDataBase(Path);
            int textIndex;
            // The key's name is irrelevant, because WbText compares by id only.
            WbText key = new WbText(TextId, "");
            // Search the dictionary.
            textIndex = textArray.BinarySearch(key);
            // BinarySearch returns a negative number, the bitwise complement of the insertion
            // point, when the id is absent. Example: with ids {0, 5, 9}, a search for 7 gives ~2 =
            // -3, so the unknown text is returned.
            if (textIndex < 0)
            {   // Not found, return the unkown name.
                return unknownText;
            }
            // Found the text.
            return textArray[textIndex].LongName;
        }
        #endregion

        #region Supported literal in the application
        /// <summary>
        /// Multilanguage support folder name.
        /// </summary>
        public static string multilanguageSupportFolder;

        /// <summary>
        /// Multilanguage support file extension.
        /// </summary>
        public static string multilanguageSupportExtension;

        /// <summary>
        /// Flag to load dialog data page after the user accepts the requirement to choose a laguage.
        /// Path: App\Languages\filename.xml
        /// </summary>
        public static bool AskForLanguage = false; 

        /// <summary>
        /// WatbusText xml file.
        /// </summary>
        public static string watbusTextXMLFile;

        /// <summary>
        /// WatbusText xml file Name.
        /// </summary>
        public static string watbusTextXMLFileName;

        /// <summary>
        /// Mapping xml file.
        /// </summary>
        public static string mappingXMLFile;

        /// <summary>
        /// Mapping xml file Name.
        /// </summary>
        public static string mappingXMLFileName;

        /// <summary>
        /// HelpId xml file.
        /// </summary>
        public static string helpIDXMLFile;

        /// <summary>
        /// HelpId xml file Name.
        /// </summary>
        public static string helpIDXMLFileName;

        /// <summary>
        /// Path of applicaction startup Path i.e Bin.
        /// </summary>
        public static string appStartupPath;

        /// <summary>
        /// Application data folder in the common application data folder.
        /// </summary>
        public static string applicationDataFolder;

        /// <summary>
        /// Folder for user saved data in the personal documents folder.
        /// </summary>
        public static string saveDataFolder;

        /// <summary>
        /// Path of Application Help File.
        /// </summary>
        public static string applicationHelpFile;

        /// <summary>
        /// Path of RTF files.
        /// </summary>
        public static string rtfHelpFiles;

        /// <summary>
        /// Path of user saved configuration file.
        /// </summary>
        public static string userSavedConfigFiles;
        
        /// <summary>
        /// Path of parent Directory of Bin folder.
        /// </summary>
        public static string pathOfParentDirOfExeDir;

        /// <summary>
        /// Path of Current Configuration File.
        /// </summary>
        public static string activeConfigurationFile = "";

        /// <summary>
        /// Application Log File.
        /// </summary>
        public static string logFile = "";
        
        #endregion
        
        #region Private Operations 

        /// <summary>
        /// Static constructor for initilization of local variables.
        /// </summary>
        static FileAPI()
        {
            // Runs once, before the first use of any FileAPI member. An exception part way through
            // leaves every later path null. It is logged instead of rethrown, so the type still
            // initialises and later calls see those null paths.
            try
            {
                // The folder that holds the running executable; the XML files and the Languages
                // folder are expected directly inside it.
                appStartupPath = Application.StartupPath;

                //Multilanguage support folder and file extensions
                multilanguageSupportFolder = appStartupPath + "\\Languages\\";

                // CommonApplicationData is the machine-wide application data folder and Personal
                // is the user's documents folder. The same fixed two-level subfolder is appended
                // to each.
                applicationDataFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\Talvevan\\EZ-Zone Configurator";
                saveDataFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\Talvevan\\EZ-Zone Configurator";
                //Watbus Text XML File Initialize.
                watbusTextXMLFileName = "WatbusText.xml";
                // Paths are joined by plain concatenation with a backslash, so they use Windows
                // separators only.
                watbusTextXMLFile = appStartupPath + "\\" + watbusTextXMLFileName;
                //Mapping XML File Initialize.
                mappingXMLFileName = "mapping.xml";
                mappingXMLFile = appStartupPath + "\\" + mappingXMLFileName;
                //Help ID XML File Initialize.
                helpIDXMLFileName = "HelpId.xml";
                helpIDXMLFile = appStartupPath + "\\" + helpIDXMLFileName;  

                // The help files and the Templates folder sit under the parent of the startup
                // folder, not inside it.
                DirectoryInfo di = new DirectoryInfo(appStartupPath);
                pathOfParentDirOfExeDir = di.Parent.FullName;
                //Application help file present in Help Files folder.
                applicationHelpFile = pathOfParentDirOfExeDir + "\\Help files\\ezc_help.chm";
                //Path Initilization For html help files.
                rtfHelpFiles = pathOfParentDirOfExeDir + "\\Help files";

                // Creating the saved-configurations folder here lets FindFirstFile list it
                // straight away. CreateDirectory also creates any missing parent folders of the
                // path.
                userSavedConfigFiles = saveDataFolder + "\\Saved Configurations";
                if (!Directory.Exists(userSavedConfigFiles))
                    Directory.CreateDirectory(userSavedConfigFiles);
        
                // Only the folder path is stored; nothing in this class creates the folder.
                logFile = applicationDataFolder + "\\Log Files";
            }
            catch (Exception ex)
            {
                string errLog = "Exception in static constructor Method of FileAPI.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errLog);
            }
        }

        /// <summary>
        /// Set scan addresses and number of retries of the user settings from mapping.xml.
        /// </summary>
        /// <returns>Set status(True or False)</returns>
        public static bool SetAdvancedCOMSettingsUserParameters()
        {
            string errLog;

            try
            {
                // Both scan bounds are shifted up by the max master address. Example: with the
                // getters' fallback values of min slave 1, max slave 254 and max master 15, the
                // range is 16 to 269. Each getter reloads the mapping file and falls back to its
                // default on any error, so this method returns false only if the assignments
                // themselves throw.
                Welcome.userSettings.advancedComSettingsKeys.startScanAddress = GetMinSlaveAddress() + GetMaxMasterAddress();
                Welcome.userSettings.advancedComSettingsKeys.endScanAddress = GetMaxSlaveAddress() + GetMaxMasterAddress();
                // Unlike SetAdvancedCOMSettings, the retry count here is taken as read, with no
                // lower limit.
                Welcome.userSettings.advancedComSettingsKeys.numberOfRetrys = GetMaxRetries();
                return true;
            }
            catch (Exception ex)
            {
                errLog = "Exception in SetAdvancedCOMSettingsUserParameters Method of FileAPI.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errLog);
                return false;
            }
        }

        /// <summary>
        /// Read Max info frame value, Max Master Address and Baud Rate from mapping.xml for Advanced Com port Setting. 
        /// Populate value of same in static class AdvancedCOMSettings.
        /// </summary>
        /// <returns>Read status(True or False)</returns>
        public static bool SetAdvancedCOMSettings()
        {
            string errLog;

            try
            {
                #region XML Reader
                /********************************XML Reader*********************************************/

                XmlDocument xmlDoc = new XmlDocument();
                // Each call reloads the mapping file. Elements are read in a fixed order, and the
                // method returns false at the first missing one. Fields set before that point keep
                // their new values, and those after it keep their old ones.
                xmlDoc.Load(mappingXMLFile);

                // The // path finds the first ezc-settings element anywhere in the document, not
                // only at the root.
                XmlNode ezCSettingsNode = xmlDoc.SelectSingleNode("//ezc-settings");//root node
                if (ezCSettingsNode != null)
                {
                    // The XmlNode indexer returns the first child element with that name, or null
                    // if there is none; a present but non-numeric value throws into the catch
                    // instead.
                    if (ezCSettingsNode["max-master"] != null)
                        AdvancedCOMSettings.maxMasterID = Convert.ToInt32(ezCSettingsNode["max-master"].InnerText);
                    else
                        return false;

                    
                    if (ezCSettingsNode["baud-rate"] != null)
                        AdvancedCOMSettings.baudRate = Convert.ToInt32(ezCSettingsNode["baud-rate"].InnerText);
                    else
                        return false;

                    // A retry count of zero or less is stored as 1, so the stored count is never
                    // below 1.
                    if (ezCSettingsNode["max-retry"] != null)
                    {
                        int numberOfRetry = Convert.ToInt32(ezCSettingsNode["max-retry"].InnerText);
                        if (numberOfRetry > 0)
                            Welcome.userSettings.advancedComSettingsKeys.numberOfRetrys = numberOfRetry;
                        else
                            Welcome.userSettings.advancedComSettingsKeys.numberOfRetrys = 1;
                    }
                    else
                        return false;

                    // nodeAddress is always set to 2, whatever the file holds.
                    AdvancedCOMSettings.nodeAddress = 2;

                    if (ezCSettingsNode["max-info-frame"] != null)
                        AdvancedCOMSettings.maxInfoFrames = Convert.ToInt32(ezCSettingsNode["max-info-frame"].InnerText);
                    else
                        return false;

                    // Both RUI master bounds are stored 3 above their file values. Example: a file
                    // value of 4 is stored as 7.
                    if (ezCSettingsNode["min-rui-master-address"] != null)
                        AdvancedCOMSettings.minRUIMasterAddress = Convert.ToInt32(ezCSettingsNode["min-rui-master-address"].InnerText) + 3;
                    else
                        return false;

                    if (ezCSettingsNode["max-rui-master-address"] != null)
                        AdvancedCOMSettings.maxRUIMasterAddress = Convert.ToInt32(ezCSettingsNode["max-rui-master-address"].InnerText)+3;
                    else
                        return false;

                    // The scan bounds are fixed at 1 and 254 here instead of being read from the
                    // file; SetAdvancedCOMSettingsUserParameters computes the user's scan range
                    // separately.
                    AdvancedCOMSettings.minScanAddress = 1;
                    AdvancedCOMSettings.maxScanAddress = 254;
                }
                else
                    return false;
                /*************************************************************************************/
                #endregion

                return true;
            }
            catch (Exception ex)
            {
                errLog = "Exception in SetAdvancedCOMSettings Method of FileAPI.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errLog);
                return false;
            }
        }


        /// <summary>
        /// Read ClassId, MemberId and Instance Id from mapping.xml using Name of Member.
        /// </summary>
        /// <param name="nodeName">Name of Member.</param>
        /// <param name="array">Array of ClassId, MemberId and Instance Id.</param>
        /// <returns>Read status(True or False)</returns>
        public static bool GetClassMemberInstanceIDFromXML(string nodeName, ref int[] array)
        {
            string errLog;
            string modelNumberFromFile = "";

            try
            {
                // The model number to match depends on the option selected on Welcome. It comes
                // either from SelectDeviceType.activeModelNumber or from WatbusAPI.modelNumber.
                if (Welcome.optionSelected == (int)SelectOption.SelectParameterFile)
                    modelNumberFromFile = SelectDeviceType.activeModelNumber;
                else
                    modelNumberFromFile = WatbusAPI.modelNumber; 

                #region xmlReader

                /*****************************************************************/
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(mappingXMLFile);

                // Without a product-family-map element mapRootNode is null, so the loop below
                // throws and the catch logs and returns false.
                XmlNode mapRootNode = xmlDoc.SelectSingleNode("//product-family-map");//root node
                XmlNode mapChildNode = null;
                // Three nested loops find the first map entry, a child of product-family-map, that
                // has a compatible-model-set containing a model-no pattern that fits the model
                // number. The breaks cascade out of every loop once a match is found, so document
                // order decides between overlapping patterns.
                foreach (XmlNode curMapNode in mapRootNode.ChildNodes)
                {
                    foreach (XmlNode curCompModelSetNode in curMapNode.ChildNodes)
                    {
                        if (curCompModelSetNode.Name == "compatible-model-set")
                        {
                            // A foreach over an XmlNode enumerates its child nodes.
                            foreach (XmlNode curModelNode in curCompModelSetNode)
                            {
                                if (curModelNode.Name == "model-no")
                                {
                                    if (CheckCompatibility(modelNumberFromFile, curModelNode.InnerText))
                                    {
                                        mapChildNode = curMapNode;
                                        break;
                                    }
                                }
                            }//end of model number loop.
                            if (mapChildNode != null)//if found then no need to iterate further.
                                break;
                        }
                    }//end of compatible-model-set loop.
                    if (mapChildNode != null)//if found then no need to iterate further.
                        break;
                }
                if (mapChildNode != null)
                {
                    // Only the parameter-map children of the matched entry are searched. The name
                    // test uses culture-sensitive string comparison.
                    foreach (System.Xml.XmlNode childNode in mapChildNode.ChildNodes)
                    {
                        if (childNode.Name == "parameter-map")
                        {
                            foreach (System.Xml.XmlNode curNode in childNode.ChildNodes)
                            {
                                if (curNode["name"] != null && curNode["name"].InnerText.CompareTo(nodeName) == 0)
                                {
                                    // The length of the caller's array decides what is read. Three
                                    // elements receive class, instance and member ids in that
                                    // order; note that the GetMap methods put the member id
                                    // second. One element receives only the class id, and any
                                    // other length never succeeds. A matching parameter that lacks
                                    // member-id, or class-id for length 1, leaves the slots
                                    // already written and the search goes on.
                                    if (array.Length == 3)
                                    {
                                        if (curNode["class-id"] != null)
                                            array[0] = Convert.ToInt32(curNode["class-id"].InnerText);
                                        if (curNode["instance-id"] != null)
                                            array[1] = Convert.ToInt32(curNode["instance-id"].InnerText);
                                        if (curNode["member-id"] != null)
                                        {
                                            array[2] = Convert.ToInt32(curNode["member-id"].InnerText);
                                            return true;
                                        }
                                    }
                                    else if (array.Length == 1)
                                    {
                                        if (curNode["class-id"] != null)
                                        {
                                            array[0] = Convert.ToInt32(curNode["class-id"].InnerText);
                                            return true;
                                        }
                                    }

                                }
                            }

                        }
                    }
                }
                /***************************************************************/
                #endregion
                return false;
            }
            catch (Exception ex)
            {
                errLog = "Exception in GetClassMemberInstanceIDFromXML Method of FileAPI.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errLog);
                return false;
            }
        }        


        /// <summary>
        /// Read CompatibleModelSet's ModelNumber fields from mapping.xml 
        /// and populate the values in a array.
        /// Array of model number i.e PCA and active device.
        /// </summary>
        /// <param name="modelNumberArray">An array of model number.</param>
        /// <returns>Read status(True or False)</returns>
        public static bool GetCompatibleModelSet(ref string[] modelNumberArray)
        {
            string errLog;
            try
            {
                #region xmlReader

                /***********************************************************/
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(mappingXMLFile);

                // Picks the first compatible-model-set under any device element under
                // product-family-map, so only that one device's models are read. A missing path
                // makes parentNode null, and the loop throws into the catch.
                XmlNode parentNode = xmlDoc.SelectSingleNode("//product-family-map//device//compatible-model-set");
                int index = 0;
                // Each child node's text is copied in order into the caller's array, starting at
                // index 0. If the array is shorter than the number of children, the out-of-range
                // write is caught and false is returned, with the earlier slots already filled.
                foreach (XmlNode curNode in parentNode.ChildNodes)
                {
                    if (curNode != null)
                    {
                        modelNumberArray[index] = curNode.InnerText;
                        index++;
                    }
                    else
                    {
                        return false;
                    }
                }
                /**********************************************************/
                #endregion
                return true;
            }
            catch (Exception ex)
            {
                errLog = "Exception in GetCompatibleModelSet Method of FileAPI.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errLog);
                return false;
            }
        }

        /// <summary>
        /// Read class-id, member-id, instance-id fields from model-number-map
        /// tag.
        /// </summary>
        /// <param name="classInstanceMemberIDArray">Values placed in the 3 element 
        /// array.</param>
        /// <returns>Read status(True or False)</returns>
        public static bool GetMapModelNumber(ref int[] classInstanceMemberIDArray)
        {
            string errLog;
            try
            {
                #region xmlReader
                XmlDocument xmlDoc = new XmlDocument();

                xmlDoc.Load(mappingXMLFile);

                // Reads the three ids into slots 0, 1 and 2 as class, member and instance. It
                // returns false at the first missing child, leaving earlier slots already written.
                // The caller's array needs at least three elements.
                XmlNode parentNode = xmlDoc.SelectSingleNode("//ezc-settings//model-number-map");
                if (parentNode != null)
                {
                    if (parentNode["class-id"] != null)
                        classInstanceMemberIDArray[0] = Convert.ToInt32(parentNode["class-id"].InnerText);
                    else
                        return false;

                    if (parentNode["member-id"] != null)
                        classInstanceMemberIDArray[1] = Convert.ToInt32(parentNode["member-id"].InnerText);
                    else
                        return false;

                    if (parentNode["instance-id"] != null)
                        classInstanceMemberIDArray[2] = Convert.ToInt32(parentNode["instance-id"].InnerText);
                    else
                        return false;
                }
                else
                    return false;
                /**************************************************************/
                #endregion
                return true;
            }
            catch (Exception ex)
            {
                errLog = "Exception in GetModelNumberMap Method of FileAPI.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errLog);
                return false;
            }
        }

        /// <summary>
        /// Read class-id, member-id, instance-id fields from model-mask-map tag.
        /// </summary>
        /// <param name="classInstanceMemberIDArray">Values placed in the 3 element array.</param>
        /// <returns>Read status(True or False)</returns>
        public static bool GetMapModelMask(ref int[] classInstanceMemberIDArray)
        {
            string errLog;
            try
            {
                #region xmlReader
                XmlDocument xmlDoc = new XmlDocument();

                xmlDoc.Load(mappingXMLFile);

                // Same slot layout and failure rules as GetMapModelNumber, read from
                // model-mask-map.
                XmlNode parentNode = xmlDoc.SelectSingleNode("//ezc-settings//model-mask-map");
                if (parentNode != null)
                {
                    if (parentNode["class-id"] != null)
                        classInstanceMemberIDArray[0] = Convert.ToInt32(parentNode["class-id"].InnerText);
                    else
                        return false;

                    if (parentNode["member-id"] != null)
                        classInstanceMemberIDArray[1] = Convert.ToInt32(parentNode["member-id"].InnerText);
                    else
                        return false;

                    if (parentNode["instance-id"] != null)
                        classInstanceMemberIDArray[2] = Convert.ToInt32(parentNode["instance-id"].InnerText);
                    else
                        return false;
                }
                else
                    return false;
                /**************************************************************/
                #endregion
                return true;
            }
            catch (Exception ex)
            {
                errLog = "Exception in GetModelMaskMap Method of FileAPI.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errLog);
                return false;
            }
        }

        /// <summary>
        /// Read class-id, member-id, instance-id fields from model-device-name-map
        /// tag.
        /// </summary>
        /// <param name="classInstanceMemberIDArray">Values placed in the 3 element 
        /// array.</param>
        /// <returns>Read status(True or False)</returns>
        public static bool GetMapDeviceName(ref int[] classInstanceMemberIDArray)
        {
            string errLog;
            try
            {
                #region xmlReader
                XmlDocument xmlDoc = new XmlDocument();

                xmlDoc.Load(mappingXMLFile);

                // Same slot layout and failure rules as GetMapModelNumber, read from
                // model-device-name-map.
                XmlNode parentNode = xmlDoc.SelectSingleNode("//ezc-settings//model-device-name-map");
                if (parentNode != null)
                {
                    if (parentNode["class-id"] != null)
                        classInstanceMemberIDArray[0] = Convert.ToInt32(parentNode["class-id"].InnerText);
                    else
                        return false;

                    if (parentNode["member-id"] != null)
                        classInstanceMemberIDArray[1] = Convert.ToInt32(parentNode["member-id"].InnerText);
                    else
                        return false;

                    if (parentNode["instance-id"] != null)
                        classInstanceMemberIDArray[2] = Convert.ToInt32(parentNode["instance-id"].InnerText);
                    else
                        return false;
                }
                else
                    return false;
                /***********************************************************/
                #endregion
                return true;
            }
            catch (Exception ex)
            {
                errLog = "Exception in GetDeviceNameMap Method of FileAPI.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errLog);
                return false;
            }
        }
        
        /// <summary>
        /// Read class-id, member-id, instance-id fields from model-serial-number-map tag.
        /// </summary>
        /// <param name="classInstanceMemberIDArray">Values placed in the 3 element array.</param>
        /// <returns>Read status(True or False)</returns>
        public static bool GetMapSerialNumber(ref int[] classInstanceMemberIDArray)
        {
            string errLog;
            try
            {
                #region xmlReader
                XmlDocument xmlDoc = new XmlDocument();

                xmlDoc.Load(mappingXMLFile);
                
                // Same slot layout and failure rules as GetMapModelNumber, read from
                // model-serial-number-map.
                XmlNode parentNode = xmlDoc.SelectSingleNode("//ezc-settings//model-serial-number-map");
                if (parentNode != null)
                {
                    if (parentNode["class-id"] != null)
                        classInstanceMemberIDArray[0] = Convert.ToInt32(parentNode["class-id"].InnerText);
                    else
                        return false;
                    if (parentNode["member-id"] != null)
                        classInstanceMemberIDArray[1] = Convert.ToInt32(parentNode["member-id"].InnerText);
                    else
                        return false;
                    if (parentNode["instance-id"] != null)
                        classInstanceMemberIDArray[2] = Convert.ToInt32(parentNode["instance-id"].InnerText);
                    else
                        return false;
                }
                else
                    return false;
                /**********************************************************/
                #endregion
                return true;
            }
            catch (Exception ex)
            {
                errLog = "Exception in GetSerialNumberMap Method of FileAPI.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errLog);
                return false;
            }
        }
        
        /// <summary>
        /// Read class-id, member-id, instance-id fields from model-firmware-version-map tag.
        /// </summary>
        /// <param name="classInstanceMemberIDArray">Values placed in the 3 element array.</param>
        /// <returns>Read status(True or False)</returns>
        public static bool GetMapFirmwareVersion(ref int[] classInstanceMemberIDArray)
        {
            string errLog;
            try
            {
                #region xmlReader
                XmlDocument xmlDoc = new XmlDocument();

                xmlDoc.Load(mappingXMLFile);
                
                // Same slot layout and failure rules as GetMapModelNumber, read from
                // model-firmware-version-map.
                XmlNode parentNode = xmlDoc.SelectSingleNode("//ezc-settings//model-firmware-version-map");
                if (parentNode != null)
                {
                    if (parentNode["class-id"] != null)
                        classInstanceMemberIDArray[0] = Convert.ToInt32(parentNode["class-id"].InnerText);
                    else
                        return false;

                    if (parentNode["member-id"] != null)
                        classInstanceMemberIDArray[1] = Convert.ToInt32(parentNode["member-id"].InnerText);
                    else
                        return false;

                    if (parentNode["instance-id"] != null)
                        classInstanceMemberIDArray[2] = Convert.ToInt32(parentNode["instance-id"].InnerText);
                    else
                        return false;
                }
                else
                    return false;
                /**********************************************************/
                #endregion
                return true;
            }
            catch (Exception ex)
            {
                errLog = "Exception in GetFirmwareVersionMap Method of FileAPI.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errLog);
                return false;
            }
        }

        /// <summary>
        /// Read comm-parameters, filling in an array with Name, ClassId, MemberId, InstanceId.
        /// </summary>
        /// <param name="CommParameters">Array of Parameters</param>
        /// <returns>Read status(True or False)</returns>
        public static bool GetCommParameters(ref Parameter[] CommParameters)
        {
            Parameter[] newCommParameters; 
            // Ids are parsed as bytes, so each must be text for a number from 0 to 255. Any other
            // value throws, and the method returns false.
            byte classId = 0, memberId = 0, instanceId = 0;
            string name = "";
            int line = 0;
            try
            {
                #region xml reader
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(mappingXMLFile);

                if (xmlDoc == null)
                {
                    ErrorLog.WriteLogLine("Could not load XML file: " + mappingXMLFile);
                    return false;
                }

                XmlNode rootNode = xmlDoc.DocumentElement;
                if (rootNode == null)
                {
                    ErrorLog.WriteLogLine("Could not find root node of XML file: " + mappingXMLFile);
                    return false;
                }

                // FindNodeByName looks only at direct children, so communication must sit directly
                // under the root element.
                XmlNode communicationNode = FindNodeByName(rootNode, "communication");
                if (communicationNode == null)
                {
                    ErrorLog.WriteLogLine("Could not find 'communication' node of XML file: " + mappingXMLFile);
                    return false;
                }

                // comm-parameters must be a direct child of communication. If it is missing,
                // reading ChildNodes on the null result throws, and the catch logs and returns
                // false.
                XmlNodeList commParametersNodes = FindNodeByName(communicationNode, "comm-parameters").ChildNodes;
                if (commParametersNodes == null)
                {
                    ErrorLog.WriteLogLine("Could not find 'comm-parameters' node of XML file: " + mappingXMLFile);
                    return false;
                }
                // An empty comm-parameters element counts as a failure, not as an empty result.
                if (commParametersNodes.Count < 1)
                {
                    ErrorLog.WriteLogLine("Could not find any parameters under the 'comm-parameters' node of XML file.");
                    return false;
                }

                // Results go into a new array that reaches the caller only after every record has
                // parsed, so any failure leaves the caller's array unchanged.
                newCommParameters = new Parameter[commParametersNodes.Count];

                for (int i = 0; i < commParametersNodes.Count; i++)
                {
                    line++;
                    // Children are read by position, not by name. The first four children of each
                    // parameter must be the name, class id, member id and instance id, in that
                    // order.
                    XmlNodeList nodes = commParametersNodes[i].ChildNodes;
                    name = nodes[0].InnerText;
                    classId = Byte.Parse(nodes[1].InnerText);
                    memberId = Byte.Parse(nodes[2].InnerText);
                    instanceId = Byte.Parse(nodes[3].InnerText);


                    newCommParameters[i] = new Parameter();
                    newCommParameters[i].setClassID(classId);
                    newCommParameters[i].setInstanceID(instanceId);
                    newCommParameters[i].setMemberID(memberId);
                    newCommParameters[i].setMemberName(name);
                }

                CommParameters = newCommParameters;


                /**********************************************************/
                #endregion
                return true;
            }
            catch (Exception ex)
            {
                string errLog = "Exception in GetCommParameters Method of FileAPI.cs due to (line: " + line + "): " + ex.Message;
                ErrorLog.WriteLogLine(errLog);
                return false;
            }
        }

        /// <summary>
        /// Reads the text of update-url under an online-updates element into URL. An ezc-settings
        /// element must exist, but online-updates is searched anywhere in the document, not under
        /// it. If online-updates is missing, the indexer on null throws and the method returns
        /// false. URL is changed only when true is returned.
        /// </summary>
        public static bool GetURL(ref string URL)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(mappingXMLFile);

                XmlNode rootNode = xmlDoc.SelectSingleNode("//ezc-settings");
                if (rootNode != null)
                {
                    XmlNode onlineNode = xmlDoc.SelectSingleNode("//online-updates");
                    if (onlineNode["update-url"] != null)
                    {
                        URL = onlineNode["update-url"].InnerText;
                        return true;//make sure out flag is set to true.
                    }
                }
                return false;                
            }
            catch (Exception ex)
            {
                string errLog = "Exception in GetURL Method of FileAPI.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errLog);
                return false;
            }
        }       

        /// <summary>
        /// Check if modelNumberFromMappingXML is compatible to deviceModelNumberMap.
        /// Compare ModelNumber of Mapping.xml digit wise against device ModelNumber. 
        /// </summary>
        /// <param name="deviceModelNumberMap">ModelNumber from device.</param>
        /// <param name="modelNumberFromMappingXML">ModelNumber from mapping.xml.</param>
        /// <returns>Compatiblity status(True or False)</returns>
        public static bool CheckCompatibility(string deviceModelNumberMap, string modelNumberFromMappingXML)
        {
            string errLog;
            try
            {
                // Starting at true means a null on either side counts as compatible, and so does
                // an empty device number against an empty pattern or one made only of asterisks.
                bool flagCompatible = true;
              
                if (deviceModelNumberMap != null && modelNumberFromMappingXML != null)
                {
                    int count = 0;
                    count = deviceModelNumberMap.Length;
                    char srcByte;
                    char destByte;
                    int index;

                    // Compares position by position over the device number's length, and an
                    // asterisk in the pattern matches any character. Example: device "AB3" fits
                    // "A*3" but not "AB4". If the pattern is shorter than the device number,
                    // indexing past its end throws and the catch returns false.
                    for(index=0; index<count; index++)
                    {
                        srcByte = modelNumberFromMappingXML[index];
                        destByte = deviceModelNumberMap[index];
                        if (srcByte != destByte && srcByte != '*')
                        {
                            flagCompatible = false;
                            break;
                        }
                    }
                    // Any pattern characters beyond the device number's length must all be
                    // asterisks. Example: device "AB3" fits "AB3**" but not "AB3*X".
                    if (deviceModelNumberMap.Length < modelNumberFromMappingXML.Length)
                    {
                        for (int temp = deviceModelNumberMap.Length; temp < modelNumberFromMappingXML.Length; temp++)
                        {
                            if (modelNumberFromMappingXML[temp] != '*')
                            {
                                flagCompatible = false;
                                break;

                            }
                        }

                    }
                }
                return flagCompatible;
            }
            catch (Exception ex)
            {
                errLog = "Exception in CheckCompatibility Method of FileAPI.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errLog);
                return false;
            }
        }

        /// <summary>
        /// Read max master address from mapping file.
        /// </summary>
        /// <returns>Max master address.</returns>
        public static int GetMaxMasterAddress()
        {
            // 15 is returned whenever the file, ezc-settings or max-master is missing or the text
            // is not a byte from 0 to 255; such failures are only logged.
            int maxMaster = 15;
            string errLog;
            try
            {
                #region xmlReader

                XmlDocument xmlDoc = new XmlDocument();
                
                xmlDoc.Load(mappingXMLFile);

                XmlNode rootNode = xmlDoc.DocumentElement;
                // FindNodeByName looks only at direct children, so ezc-settings must sit directly
                // under the root and max-master directly under it. A null from the first call
                // makes the second return null, and reading InnerText of that null throws into the
                // catch.
                XmlNode parentNode = FindNodeByName(rootNode, "ezc-settings");
                XmlNode subChildNode = FindNodeByName(parentNode, "max-master");

                // Parsed as a byte and widened to int, so the result is always 0 to 255 or the
                // fallback.
                maxMaster = Byte.Parse(subChildNode.InnerText);
                
                /***********************************************************/
                #endregion
            }
            catch (Exception ex)
            {
                errLog = "Exception in GetMaxMasterAddress Method of FileAPI.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errLog);
            }
            return maxMaster;

        }

        /// <summary>
        /// Read min slave address from mapping file.
        /// </summary>
        /// <returns>Min slave address.</returns>
        public static int GetMinSlaveAddress()
        {
            // 1 is returned whenever min-slave-address cannot be found directly under ezc-settings
            // or is not a byte; the lookup rules are those of GetMaxMasterAddress.
            int minSlave = 1;
            string errLog;
            try
            {
                #region xmlReader

                XmlDocument xmlDoc = new XmlDocument();
                
                xmlDoc.Load(mappingXMLFile);

                XmlNode rootNode = xmlDoc.DocumentElement;
                XmlNode parentNode = FindNodeByName(rootNode, "ezc-settings");
                XmlNode subChildNode = FindNodeByName(parentNode, "min-slave-address");

                minSlave = Byte.Parse(subChildNode.InnerText);
                
                
                /***********************************************************/
                #endregion
            }
            catch (Exception ex)
            {
                errLog = "Exception in GetMinSlaveAddress Method of FileAPI.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errLog);
            }
            return minSlave;
        }


        /// <summary>
        /// Read max retries value from mapping file.
        /// </summary>
        /// <returns>Max retries.</returns>
        public static int GetMaxRetries()
        {
            // 3 is returned whenever max-retry cannot be found or is not a byte. No lower limit is
            // applied here, so a file value of 0 is returned as 0.
            int maxRetries = 3;
            string errLog;
            try
            {
                #region xmlReader

                XmlDocument xmlDoc = new XmlDocument();
                
                xmlDoc.Load(mappingXMLFile);

                XmlNode rootNode = xmlDoc.DocumentElement;
                XmlNode parentNode = FindNodeByName(rootNode, "ezc-settings");
                XmlNode subChildNode = FindNodeByName(parentNode, "max-retry");

                maxRetries = Byte.Parse(subChildNode.InnerText);
                
                /***********************************************************/
                #endregion
            }
            catch (Exception ex)
            {
                errLog = "Exception in GetMaxRetries Method of FileAPI.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errLog);
            }
            return maxRetries;
        }

        /// <summary>
        /// Read max slave address from mapping file.
        /// </summary>
        /// <returns>Max slave address.</returns>
        public static int GetMaxSlaveAddress()
        {
            // 254 is returned whenever max-slave-address cannot be found directly under
            // ezc-settings or is not a byte.
            int maxSlave = 254;
            string errLog;
            try
            {
                #region xmlReader

                XmlDocument xmlDoc = new XmlDocument();
                
                xmlDoc.Load(mappingXMLFile);

                XmlNode rootNode = xmlDoc.DocumentElement;
                XmlNode parentNode = FindNodeByName(rootNode, "ezc-settings");
                XmlNode subChildNode = FindNodeByName(parentNode, "max-slave-address");

                maxSlave = Byte.Parse(subChildNode.InnerText);
                
                /***********************************************************/
                #endregion
            }
            catch (Exception ex)
            {
                errLog = "Exception in GetMaxSlaveAddress Method of FileAPI.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errLog);
            }
            return maxSlave;
        }

        /// <summary>
        /// Read min and max(twice) Advd COM Setting UI Scan Addresses from mapping file.
        /// </summary>
        /// <param name="minPCAddress"> Min Advd COM Setting UI Scan Address.</param>
        /// <param name="maxPCAddress"> Max Advd COM Setting UI Scan Address.</param>
        public static void GetMinMaxPCAddress(ref int minPCAddress, ref int maxPCAddress)
        {
            System.Xml.XmlDocument xmlDoc;
            System.Xml.XmlNode parentNode;
            string errLog;
            try
            {
                xmlDoc = new System.Xml.XmlDocument();
                // Either ref argument changes only when its element exists and parses, so the
                // values the caller passes in act as defaults. If the max value fails to parse
                // after the min value was read, the new min is kept.
                xmlDoc.Load(mappingXMLFile);

                parentNode = xmlDoc.SelectSingleNode("//ezc-settings");
                if (parentNode != null)
                {
                    if (parentNode["min-pc-master-address"] != null)
                        minPCAddress = Convert.ToInt32(parentNode["min-pc-master-address"].InnerText);
                    if (parentNode["max-pc-master-address"] != null)
                        maxPCAddress = Convert.ToInt32(parentNode["max-pc-master-address"].InnerText);
                }
            }
            catch (System.Exception ex)
            {
                errLog = "Exception in GetMinMaxPCAddress Method of FileAPI.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errLog);
            }
        }

        /// <summary>
        /// Read device type from the model number string of device.
        /// </summary>
        /// <param name="modelNumberFromFile">Model Number String from device.</param>
        /// <param name="deviceType">Type of device.</param>
        /// <returns>Read status(True or False)</returns>
        public static bool GetDeviceType(string modelNumberFromFile, ref string deviceType)
        {
            string errLog;
            try
            {
                #region xmlReader
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(mappingXMLFile);

                // Uses the same first-match search over compatible model sets as
                // GetClassMemberInstanceIDFromXML, but with the model number passed in.
                XmlNode mapRootNode = xmlDoc.SelectSingleNode("//product-family-map");//root node
                XmlNode mapChildNode = null;
                foreach(XmlNode curMapNode in mapRootNode.ChildNodes)
                {
                  foreach (XmlNode curCompModelSetNode in curMapNode.ChildNodes)
                  {
                    if (curCompModelSetNode.Name == "compatible-model-set")
                    {
                        foreach (XmlNode curModelNode in curCompModelSetNode)
                        {
                            if (curModelNode.Name == "model-no")
                            {
                                if (CheckCompatibility(modelNumberFromFile, curModelNode.InnerText))
                                {
                                    mapChildNode = curMapNode;
                                    break;
                                }
                            }
                        }//end of model number loop.
                        if (mapChildNode != null)//if found then no need to iterate further.
                            break;
                    }
                  }//end of compatible-model-set loop.
                    if(mapChildNode != null)//if found then no need to iterate further.
                        break;
                }

                if (mapChildNode != null)
                {
                    // device-type must be a child element of the matched entry; deviceType changes
                    // only when true is returned.
                    if (mapChildNode["device-type"] != null)
                    {
                        deviceType = mapChildNode["device-type"].InnerText;
                        return true;
                    }
                }
                return false;
                /*******************************************************/
                #endregion
            }
            catch (Exception ex)
            {
                errLog = "Exception in GetDeviceType Method of FileAPI.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errLog);
                return false;
            }

        }

        /// <summary>
        /// Read xml node from the node name.
        /// </summary>
        /// <param name="parentNode">Node Name from mapping xml.</param>
        /// <param name="name">Name of node in string.</param>
        /// <returns>Status xml node.</returns>
        private static XmlNode FindNodeByName(XmlNode parentNode, string name)
        {
            // Returns null for a null parent or name, and when no child matches.
            if (parentNode == null || name == null)
                return null;

            // Walks only the direct children, in document order. The first whose Name equals the
            // given name exactly, with ordinal and case-sensitive comparison including any prefix,
            // is returned.
            for (XmlNode curNode = parentNode.FirstChild; curNode != null; curNode = curNode.NextSibling)
            {
                if (curNode.Name.Equals(name))
                {
                    return curNode;
                }
            }

            return null;
        }

        /// <summary>
        /// Read Help ID from the class-id,member-id,insatance-id combination from HelpID.xml file.
        /// </summary>
        /// <param name="classID">Class Id of Device.</param>
        /// <param name="memberID">Member Id of Device.</param>
        /// <param name="helpID">Current Help Id.</param>
        /// <returns>Read Status(True or False)</returns>
        public static bool GetHelpID(int classID,int memberID, ref string helpID)
        {
            string errLog;
            try
            {
                // The ids are turned into the form stored in the help file: "0x" followed by at
                // least two hex digits, upper-cased as a whole. Example: class 5 gives "0X05" and
                // member 171 gives "0XAB". Values above 255 give more digits, so 256 gives
                // "0X100".
                string passInClassId = string.Format("{0:X02}", classID);
                passInClassId = "0x" + passInClassId;
                passInClassId = passInClassId.ToUpper();

                // A lower-case x format makes no difference here, because the whole string is
                // upper-cased two lines below.
                string passInMemberId = string.Format("{0:x02}", memberID);
                passInMemberId = "0x" + passInMemberId;
                passInMemberId = passInMemberId.ToUpper();
                
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(helpIDXMLFile);

                // Only direct children of the first HelpIdList element are scanned, and children
                // lacking classId or memberId are skipped. The stored text is upper-cased too, so
                // "0x0a" and "0X0A" in the file both match.
                XmlNode rootNode = xmlDoc.SelectSingleNode("//HelpIdList");
                if (rootNode != null)
                {
                    foreach(XmlNode curNode in rootNode.ChildNodes)
                    {
                      if (curNode["classId"] != null && curNode["memberId"] != null)
                      {
                        string classIDNode = curNode["classId"].InnerText.ToUpper();
                        string memberIDNode = curNode["memberId"].InnerText.ToUpper();

                        // The first entry with both ids equal and a helpId child wins. A matching
                        // entry without helpId is passed over, and the search goes on.
                        if (classIDNode.CompareTo(passInClassId) == 0 && memberIDNode.CompareTo(passInMemberId) == 0)
                        {
                            if (curNode["helpId"] != null)
                            {
                                helpID = curNode["helpId"].InnerText;
                                return true;
                            }
                        }
                      }
                    }
                }
                return false;
            }
            catch(Exception ex)
            {
                errLog = "Exception in GetHelpID Method of FileAPI.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errLog);
                return false;
            }            
        }

        /// <summary>
        /// Method to get ModelNumber from configuration file.
        /// </summary>
        /// <param name="fileName">Path of Configuration file. </param>
        /// <param name="modelNumbers">Reading ModelNumber and set its value</param>
        /// <returns>Read Status(True or False)</returns>
        public static bool GetModelNumbers(string fileName, ref ArrayList modelNumbers)
        {
            string errLog;
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // With XmlResolver set to null, Load does not fetch external resources such as a
                // DTD referenced by the configuration file.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(fileName);

                // XPath names are case-sensitive, so both spellings of the root element are tried,
                // Config first.
                XmlNode rootNode = xmlDoc.SelectSingleNode("//Config//compatibility");
                if (rootNode == null)
                    rootNode = xmlDoc.SelectSingleNode("//config//compatibility");

                bool modelNumberReceived = false;
                if (rootNode != null)
                {
                    // Every model-number child is appended to the caller's list, which is not
                    // cleared first. The result is true only if at least one was added by this
                    // call.
                    foreach (XmlNode childNode in rootNode)
                    {
                        if (childNode != null)
                        {
                            if (childNode.Name == "model-number")
                            {
                                modelNumbers.Add(childNode.InnerText);
                                modelNumberReceived = true;
                            }
                        }
                    }
                }

                return modelNumberReceived;
            }
            catch (Exception ex)
            {
                errLog = "Exception in GetModelNumber Method of FileAPI.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errLog);
                return false;
            }
        }

        /// <summary>
        /// Method to get version of current opened configuration file.
        /// </summary>
        /// <param name="fileName">Name of configuration file.</param>
        /// <returns>Version String</returns>
        public static string GetConfigurationFileVersion(string fileName)
        {
            string configFileVersion = null;
            string errLog;

            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(fileName);
                // The first version element anywhere in the file is used. The result is null when
                // there is none or when the file cannot be loaded.
                XmlNode rootNode = xmlDoc.SelectSingleNode("//version");
                if (rootNode != null)
                {
                    configFileVersion = rootNode.InnerText;
                }
                return configFileVersion;
            }
            catch(Exception ex)
            {
                errLog = "Exception in GetConfigurationFileVersion Method of FileAPI.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errLog);
                return null;
            }
        }

        /// <summary>
        /// Method to Get Member Value, Member Representation & Present Value of Instance.
        /// </summary>
        /// <param name="classID">Class Id of device.</param>
        /// <param name="memberID">Member Id of device.</param>
        /// <param name="instanceID">Current Instance Id.</param>
        /// <param name="memberValue">Member Value.</param>
        /// <param name="memberRepresentation">MemberRepresentation byte of serial number.</param>
        /// <param name="presentation">Presentation byte of serial number.</param>
        /// <returns>Read status(True or False)</returns>
        public static bool GetInstanceInformation(int classID, int memberID, int instanceID, ref string memberValue, ref int memberRepresentation ,ref int presentation)
        {
            string errLog;
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                // Reads the file named by activeConfigurationFile, not a path argument, so that
                // field must name the configuration before this is called. While it is still
                // empty, Load throws and the method returns false.
                xmlDoc.Load(activeConfigurationFile);

                XmlNode rootNode = xmlDoc.SelectSingleNode("//Config//parameter-settings//pagelist");
                if (rootNode != null)
                {
                    // goes to pagelist, 
                    foreach (XmlNode childNode1 in rootNode.ChildNodes)
                    {
                        //for listofmenu tag
                        XmlNode menuList = childNode1.SelectSingleNode("listofmenus");
                        // Walks the page, menu, menu instance and element levels in that fixed
                        // nesting. A page without listofmenus, or a menu without menuinstancelist,
                        // gives a null that throws, and the whole search ends with false.
                        foreach (XmlNode childNode2 in menuList.ChildNodes)
                        {
                            XmlNode lstMenuIns = childNode2.SelectSingleNode("menuinstancelist");
                            foreach (XmlNode childNode3 in lstMenuIns)
                            {
                                XmlNode listOfElements = childNode3.SelectSingleNode("listofelements");
                                foreach (XmlNode childNode4 in listOfElements)
                                {
                                    // All three ids must be present and equal. Each is converted
                                    // with Convert.ToInt32, so a non-numeric id anywhere earlier
                                    // in the file throws and ends the search. A match also needs
                                    // current-value, member-representation and presentation
                                    // children, or the read throws.
                                    if (childNode4["class-id"] != null && childNode4["instance-id"] != null && childNode4["member-id"] != null &&
                                        Convert.ToInt32(childNode4["class-id"].InnerText) == classID && Convert.ToInt32(childNode4["member-id"].InnerText) == memberID &&
                                        Convert.ToInt32(childNode4["instance-id"].InnerText) == instanceID)
                                    {
                                        memberValue = childNode4["current-value"].InnerText;
                                        memberRepresentation = Convert.ToInt32(childNode4["member-representation"].InnerText);
                                        presentation = Convert.ToInt32(childNode4["presentation"].InnerText);
                                        return true;
                                    }
                                }
                            }

                        }//listofmenu completed
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                errLog = "Exception in GetInstanceInformation Method of FileAPI.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errLog);
                return false;
            }
        }

        /// <summary>
        /// Method to Populate Data Structures during Online or Offline case.
        /// </summary>
        /// <param name="configFileName">Name of file, Pass "" in online case.</param>
        /// <returns>Read status(True or False)</returns>
        public static bool PopulateDataStructures(string configFileName)
        {

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            string errLog;
            try
            {
                // With an empty name nothing is read and false is returned; this method has no
                // other branch.
                if (configFileName != "")//Case when fileAccessMethosSelect is Open Configuration
                {
                    // The version comes from a separate load of the same file before the main
                    // load. It is used only to choose how enumeration entries are decoded further
                    // down, and is null if the file has no version element.
                    string fileVersion = GetConfigurationFileVersion(configFileName);
                    XmlNode parentNode;
                    try
                    {
                        xmlDoc.Load(configFileName);

                        // Loading and locating the page list have their own catch, so an
                        // unreadable file returns false at once. A file without the page list also
                        // returns false, further down.
                        parentNode = xmlDoc.SelectSingleNode("//Config//parameter-settings//pagelist");
                    }
                    catch (Exception ex)
                    {
                        errLog = "Exception in PopulateDataStructures @[parentNode = xmlDoc.SelectSingleNode] Method of FileAPI.cs due to: " + ex.Message;
                        ErrorLog.WriteLogLine(errLog);
                        return false;
                    }
                    if (parentNode != null)
                    {
                        try
                        {
                            // Each page element becomes a DevicePage added to
                            // WatbusAPI.devicePageList, which is only appended to here. Every
                            // level below has its own try, so a failure in one page, menu,
                            // instance or element is logged and the walk moves on to the next one.
                            foreach (XmlNode curNode in parentNode.ChildNodes)
                            {

                                // Every page starts zeroed, with a two-byte name id and an empty
                                // menu list, so missing or unreadable fields leave these values.
                                DevicePage curDevicePage = new DevicePage();
                                curDevicePage.sourceAddress = 0;
                                curDevicePage.interfaceSet = 0;
                                curDevicePage.pageID = 0;
                                curDevicePage.pageNameID = new byte[2];
                                curDevicePage.menuList = new ArrayList();


                                try
                                {
                                    if (curNode["page-id"] != null)
                                        curDevicePage.pageID = Convert.ToInt32(curNode["page-id"].InnerText);
                                    if (curNode["page-text-id"] != null)
                                    {
                                        // A text id is stored as two bytes: BitConverter gives
                                        // them in the machine's byte order, and the result of
                                        // Utilities.ConvertBEndianToLEndian is kept. Text outside
                                        // 0 to 65535 throws, is logged, and the page keeps its
                                        // zeroed name id.
                                        UInt16 id = Convert.ToUInt16(curNode["page-text-id"].InnerText);
                                        byte[] nameID = Utilities.ConvertBEndianToLEndian(BitConverter.GetBytes(id));
                                        curDevicePage.pageNameID = nameID;
                                    }

                                }
                                catch (Exception ex)
                                {
                                    errLog = "Exception in PopulateDataStructures Method while reading Page ID from XML of FileAPI.cs due to: " + ex.Message;
                                    ErrorLog.WriteLogLine(errLog);
                                }

                                try
                                {
                                    // A page without listofmenus makes menuList null. Enumerating
                                    // it throws, the catch below logs it, and the page is still
                                    // added, with no menus.
                                    XmlNode menuList = curNode.SelectSingleNode("listofmenus");

                                    foreach (XmlNode childNode2 in menuList.ChildNodes)
                                    {
                                        // Unlike pageID, menuID is not set before it is read, so a
                                        // missing menu-id leaves it at its initial value.
                                        DeviceMenu curMenu = new DeviceMenu();
                                        curMenu.menuNameID = new byte[2];
                                        curMenu.interfaceSet = 0;
                                        curMenu.menuInstanceList = new ArrayList();
                                        try
                                        {
                                            if (childNode2["menu-id"] != null)
                                                curMenu.menuID = Convert.ToInt32(childNode2["menu-id"].InnerText);
                                        }
                                        catch (Exception ex)
                                        {
                                            errLog = "Exception in PopulateDataStructures Method while reading Menu ID of FileAPI.cs.due to: " + ex.Message;
                                            ErrorLog.WriteLogLine(errLog);
                                        }

                                        try
                                        {
                                            if (childNode2["menu-text-id"] != null)
                                            {
                                                UInt16 id = Convert.ToUInt16(childNode2["menu-text-id"].InnerText);
                                                byte[] nameID = Utilities.ConvertBEndianToLEndian(BitConverter.GetBytes(id));
                                                curMenu.menuNameID = nameID;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            errLog =
                                                "Exception in PopulateDataStructures Method while reading Menu text Id of FileAPI.cs due to: "
                                                + ex.Message;
                                            ErrorLog.WriteLogLine(errLog);

                                        }

                                        try
                                        {
                                            // A menu without menuinstancelist gives null, and the
                                            // loop throws into the matching catch, so the menu is
                                            // added with no instances.
                                            XmlNode listOfMenuInstance = childNode2.SelectSingleNode("menuinstancelist");
                                            foreach (XmlNode childNode3 in listOfMenuInstance)
                                            {
                                                DeviceMenuInstance curMenuInstance = new DeviceMenuInstance();
                                                curMenuInstance.instanceID = 0;
                                                curMenuInstance.menuInstElementList = new ArrayList();
                                                try
                                                {
                                                    if (childNode3["instance-id"] != null)
                                                        curMenuInstance.instanceID =
                                                            Convert.ToInt32(childNode3["instance-id"].InnerText);
                                                }
                                                catch (Exception ex)
                                                {
                                                    errLog =
                                                        "Exception in PopulateDataStructures Method while reading Menu Instance Id Id of FileAPI.cs due to: " +
                                                        ex.Message;
                                                    ErrorLog.WriteLogLine(errLog);
                                                }

                                                // Each element goes to two places: the instance's
                                                // own element list and, through the two WatbusAPI
                                                // calls below, the device class list.
                                                try
                                                {
                                                    XmlNode listOfElements = childNode3.SelectSingleNode("listofelements");
                                                    // An instance without listofelements is kept with an
                                                    // empty element list. The instance is added to its
                                                    // menu after its elements, whether or not they all
                                                    // loaded.
                                                    if (listOfElements != null)
                                                        foreach (XmlNode childNode4 in listOfElements)
                                                        {
                                                            DeviceMenuInstanceElement curMenuInstanceElement = new DeviceMenuInstanceElement();
                                                            int cid = 0;
                                                            int iid = 0;
                                                            int mid = 0;
                                                            // A missing class, instance or member id child sets
                                                            // flag and the element is skipped entirely. Later, a
                                                            // missing or unreadable attribute sets flag as well,
                                                            // and the element is then kept out of
                                                            // AddMemberValueAndAttributeToDeviceClassList.
                                                            bool flag = false;
                                                            try
                                                            {                                                                
                                                                if (childNode4["class-id"] != null)
                                                                    cid = Convert.ToInt32(childNode4["class-id"].InnerText);
                                                                else
                                                                    flag = true;
                                                                if (childNode4["instance-id"] != null)
                                                                    iid = Convert.ToInt32(childNode4["instance-id"].InnerText);
                                                                else
                                                                    flag = true;
                                                                if (childNode4["member-id"] != null)
                                                                    mid = Convert.ToInt32(childNode4["member-id"].InnerText);
                                                                else
                                                                    flag = true;
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                errLog = "Exception in PopulateDataStructures Method while reading ClassId,MemberId,InstanceId of FileAPI.cs due to: " + ex.Message;
                                                                ErrorLog.WriteLogLine(errLog);
                                                            }
                                                            // Once the ids are present, the element is added to
                                                            // the instance and registered through
                                                            // CreateDeviceClassListForUIDiscovery with a first
                                                            // argument of 0. Both steps happen before any
                                                            // attribute is read, so later attribute failures do
                                                            // not undo them.
                                                            if (flag == false)
                                                            {

                                                                curMenuInstanceElement.classID = cid;
                                                                curMenuInstanceElement.instanceID = iid;
                                                                curMenuInstanceElement.memberID = mid;
                                                                
                                                                curMenuInstance.menuInstElementList.Add(curMenuInstanceElement);
                                                                WatbusAPI.CreateDeviceClassListForUIDiscovery(0, cid, mid, iid);

                                                                DeviceClassMemberValAndAttribute curValAndAtt = new DeviceClassMemberValAndAttribute();
                                                                curValAndAtt.classID = cid;
                                                                curValAndAtt.instanceID = iid;
                                                                curValAndAtt.memberID = mid;
                                                                try
                                                                {
                                                                    if (childNode4["member-name"] != null)
                                                                    {
                                                                        // member-name holds a text id and is converted into
                                                                        // two bytes the same way as the page and menu name
                                                                        // ids.
                                                                        UInt16 id = Convert.ToUInt16(childNode4["member-name"].InnerText);
                                                                        byte[] nameID = Utilities.ConvertBEndianToLEndian(BitConverter.GetBytes(id));
                                                                        curValAndAtt.memberNameID = nameID;
                                                                    }
                                                                    else
                                                                        flag = true;
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    errLog = "Exception in PopulateDataStructures Method while reading Member Name Id of FileAPI.cs due to: " + ex.Message;
                                                                    ErrorLog.WriteLogLine(errLog);
                                                                    flag = true;
                                                                }

                                                                try
                                                                {
                                                                    // Representation, access, security, active,
                                                                    // presentation and the three value representations
                                                                    // are each converted with Convert.ToByte. Text that
                                                                    // is not an integer from 0 to 255 throws, and flag
                                                                    // is set.
                                                                    if (childNode4["member-representation"] != null)
                                                                        curValAndAtt.memberRepresentation = Convert.ToByte(childNode4["member-representation"].InnerText);
                                                                    else
                                                                        flag = true;
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    errLog = "Exception in PopulateDataStructures Method while reading Member Representation of FileAPI.cs due to: " + ex.Message;
                                                                    ErrorLog.WriteLogLine(errLog);
                                                                    flag = true;
                                                                }

                                                                try
                                                                {
                                                                    if (childNode4["access"] != null)
                                                                        curValAndAtt.access = Convert.ToByte(childNode4["access"].InnerText);
                                                                    else
                                                                        flag = true;
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    errLog = "Exception in PopulateDataStructures Method while reading Read Access of FileAPI.cs due to: " + ex.Message;
                                                                    ErrorLog.WriteLogLine(errLog);
                                                                    flag = true;
                                                                }
                                                                
                                                                try
                                                                {
                                                                    if (childNode4["security"] != null)
                                                                        curValAndAtt.security = Convert.ToByte(childNode4["security"].InnerText);
                                                                    else
                                                                        flag = true;
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    errLog = "Exception in PopulateDataStructures Method while reading security from xml of FileAPI.cs due to:" + ex.Message;
                                                                    ErrorLog.WriteLogLine(errLog);
                                                                    flag = true;
                                                                }
                                                                try
                                                                {
                                                                    if (childNode4["active"] != null)
                                                                        curValAndAtt.active = Convert.ToByte(childNode4["active"].InnerText);
                                                                    else
                                                                        flag = true;
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    errLog = "Exception in PopulateDataStructures Method while reading active from XML of FileAPI.cs due to: " + ex.Message;
                                                                    ErrorLog.WriteLogLine(errLog);
                                                                    flag = true;
                                                                }

                                                                try
                                                                {
                                                                    if (childNode4["presentation"] != null)
                                                                        curValAndAtt.presentation = Convert.ToByte(childNode4["presentation"].InnerText);
                                                                    else
                                                                        flag = true;
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    errLog = "Exception in PopulateDataStructures Method while reading presentation from XML of FileAPI.cs due to: " + ex.Message;
                                                                    ErrorLog.WriteLogLine(errLog);
                                                                    flag = true;
                                                                }


                                                                // Each representation is read before its value,
                                                                // because GetByteFromValue uses it to choose the
                                                                // byte layout. The order max, min and then current
                                                                // representation, each followed by its value, must
                                                                // be kept.
                                                                try
                                                                {
                                                                    if (childNode4["max-value-representation"] != null)
                                                                        curValAndAtt.maxValueRepresentation = Convert.ToByte(childNode4["max-value-representation"].InnerText);
                                                                    else
                                                                        flag = true;
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    errLog = "Exception in PopulateDataStructures Method while reading max value representation from XML of FileAPI.cs due to: " + ex.Message;
                                                                    ErrorLog.WriteLogLine(errLog);
                                                                    flag = true;
                                                                }
                                                                
                                                                string maxValue = "";
                                                                try
                                                                {
                                                                    if (childNode4["max-value"] != null)
                                                                    {
                                                                        maxValue = childNode4["max-value"].InnerText;
                                                                        ArrayList memberValueByteList1 = new ArrayList();
                                                                        // A conversion that yields no bytes leaves maxValue
                                                                        // unassigned without setting flag. Only an exception
                                                                        // or a missing element sets it. The same holds for
                                                                        // min and current values below.
                                                                        if (GetByteFromValue(curValAndAtt.maxValueRepresentation, maxValue, ref memberValueByteList1))
                                                                        {
                                                                            curValAndAtt.maxValue = memberValueByteList1;
                                                                        }
                                                                    }
                                                                    else
                                                                        flag = true;
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    errLog = "Exception in PopulateDataStructures Method while reading max-value from XML of FileAPI.cs due to: " + ex.Message;
                                                                    ErrorLog.WriteLogLine(errLog);
                                                                    flag = true;
                                                                }

                                                                try
                                                                {
                                                                    if (childNode4["min-value-representation"] != null)
                                                                        curValAndAtt.minValuePreresentation = Convert.ToByte(childNode4["min-value-representation"].InnerText);
                                                                    else
                                                                        flag = true;
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    errLog = "Exception in PopulateDataStructures Method while reading min-value representation from XML of FileAPI.cs due to: " + ex.Message;
                                                                    ErrorLog.WriteLogLine(errLog);
                                                                    flag = true;
                                                                }
                                                                
                                                                string minValue = "";
                                                                try
                                                                {
                                                                    if (childNode4["min-value"] != null)
                                                                    {
                                                                        minValue = childNode4["min-value"].InnerText;

                                                                        ArrayList memberValueByteList1 = new ArrayList();
                                                                        if (GetByteFromValue(curValAndAtt.minValuePreresentation, minValue, ref memberValueByteList1))
                                                                        {
                                                                            curValAndAtt.minValue = memberValueByteList1;
                                                                        }
                                                                    }
                                                                    else
                                                                        flag = true;
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    errLog = "Exception in PopulateDataStructures Method while reading min-value from XML of FileAPI.cs due to: " + ex.Message;
                                                                    ErrorLog.WriteLogLine(errLog);
                                                                    flag = true;
                                                                }
                                                                
                                                                try
                                                                {
                                                                    if (childNode4["current-value-representation"] != null)
                                                                        curValAndAtt.valueRepresentation = Convert.ToByte(childNode4["current-value-representation"].InnerText);
                                                                    else
                                                                        flag = true;
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    errLog = "Exception in PopulateDataStructures Method while reading current-value representation from XML of FileAPI.cs due to: " + ex.Message;
                                                                    ErrorLog.WriteLogLine(errLog);
                                                                    flag = true;
                                                                }
                                                                string memberValue = "";
                                                                try
                                                                {
                                                                    if (childNode4["current-value"] != null)
                                                                    {
                                                                        memberValue = childNode4["current-value"].InnerText;
                                                                        ArrayList memberValueByteList = new ArrayList();
                                                                        if (GetByteFromValue(curValAndAtt.valueRepresentation, memberValue, ref memberValueByteList))
                                                                        {
                                                                            curValAndAtt.memberValue = memberValueByteList;
                                                                        }
                                                                    }
                                                                    else
                                                                        flag = true;
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    errLog = "Exception in PopulateDataStructures Method while reading current-value from XML of FileAPI.cs due to: " + ex.Message;
                                                                    ErrorLog.WriteLogLine(errLog);
                                                                    flag = true;
                                                                }

                                                                try
                                                                {
                                                                    curValAndAtt.enumList = new ArrayList();


                                                                    // A missing enumerationlist is allowed and leaves
                                                                    // enumList empty.
                                                                    XmlNode listOfEnumElements = childNode4.SelectSingleNode("enumerationlist");
                                                                    try
                                                                    {
                                                                        if (listOfEnumElements != null)
                                                                            foreach (XmlNode childNode5 in listOfEnumElements.ChildNodes)
                                                                            {
                                                                                // Only children named element are read; any other
                                                                                // child of the list is skipped.
                                                                                if (childNode5.LocalName == "element")
                                                                                {
                                                                                    // When the file's version text is exactly "3.0",
                                                                                    // each entry is encoded with the member's
                                                                                    // representation and all its bytes are added to
                                                                                    // enumList. Any other version, including a missing
                                                                                    // one, reads each entry as one byte. Example: with
                                                                                    // representation 3 and entry "300", a version 3.0
                                                                                    // file adds two bytes, while any other version fails
                                                                                    // Convert.ToByte and sets flag.
                                                                                    if (fileVersion == "3.0")
                                                                                    {
                                                                                        string enumvalue = childNode5.InnerText;
                                                                                        ArrayList enumlst = new ArrayList();

                                                                                        if (GetByteFromValue(curValAndAtt.memberRepresentation, enumvalue, ref enumlst))
                                                                                        {
                                                                                            foreach (byte enumByte in enumlst)
                                                                                                curValAndAtt.enumList.Add(enumByte);
                                                                                        }
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        byte cbEnumIndex = Convert.ToByte(childNode5.InnerText);
                                                                                        curValAndAtt.enumList.Add(cbEnumIndex);
                                                                                    }
                                                                                }
                                                                            }
                                                                    }
                                                                    catch (Exception ex)
                                                                    {
                                                                        errLog = "Exception in PopulateDataStructures Method while reading enum-value from XML of FileAPI.cs due to: " + ex.Message;
                                                                        ErrorLog.WriteLogLine(errLog);
                                                                        flag = true;
                                                                    }
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    errLog = "Exception in PopulateDataStructures Method while reading listOfEnumElements from XML of FileAPI.cs due to: " + ex.Message;
                                                                    ErrorLog.WriteLogLine(errLog);
                                                                    flag = true;
                                                                }
                                                                // Only an element whose attributes all read cleanly
                                                                // is passed on with its values and attributes.
                                                                if (flag == false)
                                                                {
                                                                    WatbusAPI.AddMemberValueAndAttributeToDeviceClassList(curValAndAtt);
                                                                }
                                                            }
                                                        }
                                                    curMenu.menuInstanceList.Add(curMenuInstance);
                                                }
                                                catch (Exception ex)
                                                {
                                                    errLog = "Exception in PopulateDataStructures Method while reading listOfElements from XML of FileAPI.cs due to: " + ex.Message;
                                                    ErrorLog.WriteLogLine(errLog);
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            errLog = "Exception in PopulateDataStructures Method while reading List Of Menu instance from XML of FileAPI.cs due to: " + ex.Message;
                                            ErrorLog.WriteLogLine(errLog);
                                        }
                                        curDevicePage.menuList.Add(curMenu);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    errLog = "Exception in PopulateDataStructures Method while reading List Of Menu's from XML of FileAPI.cs due to: " + ex.Message;
                                    ErrorLog.WriteLogLine(errLog);
                                }
                                // The lock on devicePageList.SyncRoot serialises this Add with any
                                // other code that locks the same object. The page is added even
                                // when some of its menus failed.
                                lock (WatbusAPI.devicePageList.SyncRoot)
                                {
                                    WatbusAPI.devicePageList.Add(curDevicePage);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            errLog = "Exception in PopulateDataStructures Method while reading List Of Pages from XML of FileAPI.cs due to: " + ex.Message;
                            ErrorLog.WriteLogLine(errLog);
                        }
                   
                        // Returns true once the page list exists, even if pages, menus or elements
                        // failed to load. Those failures appear only in the log.
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                errLog = "Exception in PopulateDataStructures Method of FileAPI.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errLog);
                return false;
            }
        }

        /// <summary>
        /// Method to read Device Name from configuration file.
        /// </summary>
        /// <param name="fileName">Configuration file path.</param>
        /// <param name="deviceName">Device Name String.</param>
        /// <returns>Read Status(True or False)</returns>
        public static bool GetConfigDeviceName(string fileName, ref string deviceName)
        {
            string errLog;
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(fileName);

                // Config is matched with exact case only, unlike in GetModelNumbers. If several
                // device-name children exist, the last one wins. True is returned even when none
                // is found, and deviceName is then unchanged.
                XmlNode rootNode = xmlDoc.SelectSingleNode("//Config");
                if (rootNode != null)
                {
                    foreach (XmlNode childNode in rootNode.ChildNodes)
                    {
                        if (childNode != null)
                        {
                            if (childNode.Name == "device-name")
                            {

                                deviceName = childNode.InnerText;
                            }                            
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                errLog = "Exception in GetConfigFileInfo Method of FileAPI.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errLog);
                return false;
            }
        }

        /// <summary>
        /// Struct to Hold Configuration file information like Digital IO, Comment text, Controll Loop, 
        /// Firmware version, Analog Input etc 
        /// </summary>
        public struct ConfigFileInfo
        {
            /// <summary>
            /// Only the five count fields get a value, "0", before reading. The others keep
            /// whatever the caller's struct held unless the file supplies them.
            /// </summary>
            public string authorName;
            public string dateSaved;
            public string partNumber;
            public string deviceType;
            public string firmwareVersion;
            public string commentText;
            public string analogInput;
            public string digitalIO;
            public string controlLoop;
            public string limits;
            public string profileCount;

        }

        /// <summary>
        /// Method to Get Configuration file information.
        /// </summary>
        /// <param name="fileName">Name of Configuration file.</param>
        /// <param name="configFileInfo">Information reading from configuration file.</param>
        /// <returns>Read Status(True or False)</returns>
        public static bool GetConfigFileInfo(string fileName, ref ConfigFileInfo configFileInfo)
        {
            string errLog;
            try
            {
                // The counts default to "0", so a file without them shows zero. The text fields
                // are not reset.
                configFileInfo.analogInput = "0";
                configFileInfo.controlLoop = "0";
                configFileInfo.digitalIO = "0";
                configFileInfo.limits = "0";
                configFileInfo.profileCount = "0";

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(fileName);

                XmlNode rootNode = xmlDoc.SelectSingleNode("//Config//description//user");
                if (rootNode != null)
                {
                    foreach (XmlNode childNode in rootNode.ChildNodes)
                    {
                        if (childNode != null)
                        {
                            if (childNode.Name == "author")
                            {
                                configFileInfo.authorName = childNode.InnerText;
                            }
                            else if (childNode.Name == "date-saved")
                            {
                                // date-saved must be exactly eight digits in month, day,
                                // four-digit year order. ParseExact throws otherwise and the
                                // method returns false, with fields already written staying in the
                                // caller's struct and the rest skipped.
                                IFormatProvider iFormatProvider = new System.Globalization.CultureInfo("en-US", true);

                                DateTime date = DateTime.ParseExact(childNode.InnerText, "MMddyyyy", iFormatProvider);
                                // A new DateTimeFormatInfo is culture-invariant, so the month
                                // abbreviation is always English, whatever the user's culture. The
                                // day is written without a leading zero, followed by the month and
                                // the year, joined by hyphens.
                                System.Globalization.DateTimeFormatInfo dtInfo = new System.Globalization.DateTimeFormatInfo();
                                string abbreviatedMonthName = dtInfo.GetAbbreviatedMonthName(date.Month);
                                string dateSaved = date.Day + "-" + abbreviatedMonthName + "-" + date.Year;
                                configFileInfo.dateSaved = dateSaved;
                            }
                            else if (childNode.Name == "user-comment")
                            {
                                configFileInfo.commentText = childNode.InnerText;
                            }
                        }
                    }
                }

                XmlNode rootNodeDevice = xmlDoc.SelectSingleNode("//Config//description//device");
                if (rootNodeDevice != null)
                {
                    foreach (XmlNode childNode in rootNodeDevice.ChildNodes)
                    {
                        if (childNode != null)
                        {
                            if (childNode.Name == "analog-input")
                            {
                                configFileInfo.analogInput = childNode.InnerText;
                            }
                            else if (childNode.Name == "digital-io")
                            {
                                configFileInfo.digitalIO = childNode.InnerText;
                            }
                            else if (childNode.Name == "control-loop")
                            {
                                configFileInfo.controlLoop = childNode.InnerText;
                            }
                            else if (childNode.Name == "limit")
                            {
                                configFileInfo.limits = childNode.InnerText;
                            }
                            else if (childNode.Name == "profile-count")
                            {
                                configFileInfo.profileCount = childNode.InnerText;
                            }
                            else if (childNode.Name == "firmware-version")
                            {
                                configFileInfo.firmwareVersion = childNode.InnerText;
                            }
                        }
                    }
                }

                // Every child of compatibility overwrites partNumber and deviceType, so the last
                // child decides. Each child triggers a fresh GetDeviceType lookup, which reloads
                // the mapping file.
                XmlNode rootNodeComp = xmlDoc.SelectSingleNode("//Config//compatibility");
                if (rootNodeComp != null)
                {
                    foreach (XmlNode childNode in rootNodeComp.ChildNodes)
                    {
                        if (childNode != null)
                        {
                            {

                                // Child names are not checked, so any child node of compatibility
                                // sets the part number. UNKNOWN is stored when no mapping entry
                                // fits it.
                                configFileInfo.partNumber = childNode.InnerText;
                                string devicetype = "";
                                if (GetDeviceType(configFileInfo.partNumber, ref devicetype))
                                {
                                    configFileInfo.deviceType = devicetype;
                                }
                                else
                                {
                                    configFileInfo.deviceType = "UNKNOWN";
                                }
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                errLog = "Exception in GetConfigFileInfo Method of FileAPI.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errLog);
                return false;
            }
        }

        /// <summary>
        /// Method to Fill byte array. .
        /// </summary>
        /// <param name="byteArray">Array containing byte value.</param>
        /// <param name="byteValueList">List containing byte value.</param>
        private static void AddByteToList(byte[] byteArray, ref ArrayList byteValueList)
        {
            string errLog;
            try
            {
                // Appends each byte in order as a boxed byte. A null array throws, is logged, and
                // leaves the list unchanged.
                foreach (byte byteItem in byteArray)
                {
                    byteValueList.Add(byteItem);
                }
            }
            catch (Exception ex)
            {
                errLog = "Exception in AddByteToList Method of FileAPI.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errLog);
            }
        }

        /// <summary>
        /// Method to reverse byte from value and member representation.
        /// </summary>
        /// <param name="memberRepresentation">Representation of member.</param>
        /// <param name="memberValue">Value of Member.</param>
        /// <param name="byteValueList">ArrayList containing byte value.</param>
        /// <returns>Successful Status(True or False)</returns>
        public static bool GetByteFromValue(int memberRepresentation, string memberValue, ref ArrayList byteValueList)
        {
            byte[] byteValue;
            UInt16 value16;
            Int16 svalue16;
            UInt32 value32;
            Int32 svalue32;
            float valueFlt;
            int jcount;
            char chr;
            byte bytChar;
            UInt16 value16Int;
            string errLog;
            try
            {
                // The representation code chooses the byte layout. Multi-byte values go through
                // BitConverter in the machine's byte order, and the result of
                // Utilities.ConvertBEndianToLEndian is kept. Text that does not parse or is out of
                // range throws, and false is returned. Bytes are appended to whatever the caller's
                // list already holds.
                switch ((int)memberRepresentation)
                {
                    case 1: // unsigned byte
                        byteValue = new byte[1];

                        // Codes 1 and 7 are handled the same way, as a value from 0 to 255.
                        byteValue[0] = Convert.ToByte(memberValue);
                        AddByteToList(byteValue, ref byteValueList);
                        break;

                    case 2: // signed byte
                        byteValue = new byte[1];
                        // A signed byte is stored as its two's-complement bit pattern. Example:
                        // "-1" becomes 255.
                        byteValue[0] = (byte)Convert.ToSByte(memberValue);
                        AddByteToList(byteValue, ref byteValueList);
                        break;

                    case 3: // unsigned 16 bit
                        byteValue = new byte[2];
                        value16 = Convert.ToUInt16(memberValue);
                        byteValue = Utilities.ConvertBEndianToLEndian(BitConverter.GetBytes(value16));
                        AddByteToList(byteValue, ref byteValueList);
                        break;

                    case 4: // signed 16 bit
                        byteValue = new byte[2];
                        svalue16 = Convert.ToInt16(memberValue);
                        byteValue = Utilities.ConvertBEndianToLEndian(BitConverter.GetBytes(svalue16));
                        AddByteToList(byteValue, ref byteValueList);
                        break;

                    case 5: // unsigned 32 bit
                        byteValue = new byte[4];
                        value32 = Convert.ToUInt32(memberValue);
                        byteValue = Utilities.ConvertBEndianToLEndian(BitConverter.GetBytes(value32));
                        AddByteToList(byteValue, ref byteValueList);
                        break;

                    case 6: // signed 32 bit
                        byteValue = new byte[4];
                        svalue32 = Convert.ToInt32(memberValue);
                        byteValue = Utilities.ConvertBEndianToLEndian(BitConverter.GetBytes(svalue32));
                        AddByteToList(byteValue, ref byteValueList);
                        break;

                    case 7: // single byte value
                        byteValue = new byte[1];
                        byteValue[0] = Convert.ToByte(memberValue);
                        AddByteToList(byteValue, ref byteValueList);
                        break;

                    case 8: // float
                        byteValue = new byte[4];
                        // Convert.ToSingle parses with the current culture, so the decimal
                        // separator follows the user's regional settings.
                        valueFlt = Convert.ToSingle(memberValue);
                        byteValue = Utilities.ConvertBEndianToLEndian(BitConverter.GetBytes(valueFlt));
                        AddByteToList(byteValue, ref byteValueList);
                        break;

                    case 9: // null terminated string
                        // Each char is cast to its low byte, and a zero byte is appended. Example:
                        // "AB" gives 0x41, 0x42, 0x00. A char above 255 loses its high byte.
                        byteValue = new byte[memberValue.Length + 1];
                        jcount = 0;
                        foreach (char t in memberValue)
                        {
                            chr = t;
                            bytChar = (byte)chr;
                            byteValue[jcount] = bytChar;
                            jcount++;
                        }
                        byteValue[jcount] = System.Convert.ToByte('\0');
                        AddByteToList(byteValue, ref byteValueList);
                        break;
                    // Codes 10 and 15 use the same two-byte layout as code 3.
                    case 10:
                    case 15: // unsigned 16 bit ids
                        byteValue = new byte[2];
                        value16Int = Convert.ToUInt16(memberValue);
                        byteValue = Utilities.ConvertBEndianToLEndian(BitConverter.GetBytes(value16Int));
                        AddByteToList(byteValue, ref byteValueList);
                        break;
                    // Any other code appends nothing.
                    default:
                        break;
                }
                // The test counts the whole list, including bytes the caller put there before the
                // call, so an unknown code with a non-empty list still returns true.
                if (byteValueList.Count > 0)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                errLog = "Exception in GetByteFromValue Method of FileAPI.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errLog);
                return false;
            }
        }

        /// <summary>
        /// Method to Check Existance of Config file in a directory.
        /// </summary>
        /// <param name="dirPath">Directory Path.</param>
        /// <returns>Existance status (True or False).</returns>
        public static bool IsWTFFileExist(string dirPath)
        {
            string errLog;
            try
            {
                // Looks only at the top level of dirPath. Entries of any kind, folders included,
                // count when their extension is exactly .wtf or .WTF, so mixed case such as .Wtf
                // does not.
                System.IO.DirectoryInfo di = new DirectoryInfo(dirPath);
                // Gets all of the dirs and files in the directory.
                FileSystemInfo[] fsis = di.GetFileSystemInfos();
                // Search for wtf files only.
                foreach (FileSystemInfo fsi in fsis)
                {
                    if (fsi.Extension == ".wtf" || fsi.Extension == ".WTF")
                        return true;
                }
                return false;
            }  
            catch(Exception ex)
            {
                errLog = "Exception in IsWTFFileExist Method of FileAPI.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errLog);
                return false;
            }
        }

        /// <summary>
        /// Method to get first configuration file on the partcular directory.
        /// </summary>
        /// <returns>Path of Config File.</returns>
        public static string FindFirstFile()
        {
            string filePath = "";
            string errLog;
            try
            {
                filePath = "";

                // Gets all of the dirs in the directory.
                DirectoryInfo di = new DirectoryInfo(userSavedConfigFiles);
                // Returns the first .wcf entry of the saved-configurations folder in listing
                // order; the extension test is case-sensitive. With no such entry, or after any
                // error, the folder path itself is returned, so the result is always a path.
                FileSystemInfo[] fsis = di.GetFileSystemInfos();
                foreach (FileSystemInfo fsi in fsis)
                {
                    if (fsi.Extension == ".wcf")
                    {
                        filePath = fsi.FullName;
                        break;
                    }
                }
                if (filePath != "")
                    return filePath;
                else
                    return userSavedConfigFiles;
            }
            catch (Exception ex)
            {
                errLog = "Exception in FindFirstFile Method of FileAPI.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errLog);
            }
            return userSavedConfigFiles;//if exception has come then default will be save data folder path.
        }

        /// <summary>
        /// Method to check file existance on a particular path.
        /// </summary>
        /// <param name="path">Config file path.</param>
        /// <param name="fileName">Configuration file name.</param>
        /// <returns>File Existance status(True or False).</returns>
        public static bool FileExist(string path, string fileName)
        {
            string errLog;
            try
            {
                DirectoryInfo di = new DirectoryInfo(path);
                // Gets all of the dirs and files in the directory.
                FileSystemInfo[] fsis = di.GetFileSystemInfos();

                bool flag = false;

                // fileName must be a bare name, not a path. The comparison is exact and
                // case-sensitive, and a folder with that name counts as well.
                foreach (FileSystemInfo fsi in fsis)
                {
                    if (fsi.Name.ToString() == fileName)
                    {
                        flag = true;
                        break;
                    }
                }
                return flag;
            }
            catch (Exception ex)
            {
                errLog = "Exception in FileExist Method of FileAPI.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errLog);
                return false;
            }

        }

        /// <summary>
        /// Method to check Configuration File selected is a Read Only File
        /// in the configuration files directory.
        /// </summary>
        /// <param name="fileName">Configuration file name.</param>
        /// <returns>Read only File status(True or False).</returns>
        public static bool FileIsReadOnly(string fileName)
        {
            string errLog;
            try
            {
                if (System.IO.File.Exists(fileName))
                {
                    System.IO.FileAttributes fileAttribute = System.IO.File.GetAttributes(fileName);
                    // Masks the ReadOnly bit out of the attributes. Comparing the result with
                    // ReadOnly gives 0 only when the bit is set. A missing file reports false.
                    if(System.IO.FileAttributes.ReadOnly.CompareTo((fileAttribute & System.IO.FileAttributes.ReadOnly)) == 0)
                    {
                        return true;
                    }
                    return false;
                }
                return false;
            }
            catch(Exception ex)
            {
                errLog = "Exception in FileIsReadOnly Method of FileAPI.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errLog);
                return false;
            }            
        }

        /// <summary>
        /// Method to check validity of Configuration file in a directory.
        /// </summary>
        /// <param name="path">Configuration File path.</param>
        /// <param name="nameOfFile">Configuration file name.</param>
        /// <returns>Vality status(True or False).</returns>
        public static bool ValidityOfFile(string path, string nameOfFile)
        {
            string errLog;
            try
            {
                DirectoryInfo di = new DirectoryInfo(path);

                FileSystemInfo[] fsis = di.GetFileSystemInfos();

                bool flagFound = false, flagCorrupt = false;

                // Uses the same exact, case-sensitive name test as FileExist, and the result is
                // true whenever the name is present in the folder.
                foreach (FileSystemInfo fsi in fsis)
                {
                    if (fsi.Name.ToString() == nameOfFile)
                    {
                        flagFound = true;
                        break;
                    }
                }
                return (flagFound && !flagCorrupt);
            }
            catch (Exception ex)
            {
                errLog = "Exception in ValidityOfFile Method of FileAPI.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errLog);
                return false;
            }
        }

        /// <summary>
        /// Method to get Template Files.
        /// </summary>
        /// <returns>ArrayList of templates.</returns>
        public static ArrayList GetTemplateFiles()
        {
            string path;
            ArrayList allFiles = new ArrayList();
            string errLog;
            try
            {
                // Templates live in a Templates folder under the parent of the startup folder,
                // created here if missing.
                path = pathOfParentDirOfExeDir + "\\Templates";
                allFiles = new ArrayList();
                bool flagDir = Directory.Exists(path);
                if (!flagDir)
                {
                    DirectoryInfo di = new DirectoryInfo(pathOfParentDirOfExeDir);
                    di.CreateSubdirectory("Templates");
                }
                // DirSearch collects .wtf files from every subfolder at any depth, and the loop
                // below then adds those directly in Templates, so nested files come first.
                // GetFiles ignores case, and its three-letter extension pattern also matches
                // longer extensions that begin with wtf, while the top-level check needs exactly
                // .wtf.
                DirSearch(path, ref allFiles);

                DirectoryInfo newDi = new DirectoryInfo(path);

                FileSystemInfo[] fsis = newDi.GetFileSystemInfos();

                foreach (FileSystemInfo fsi in fsis)
                {
                    if (fsi.Extension == ".wtf")
                    {
                        allFiles.Add(fsi.FullName);
                    }
                }
                return allFiles;
            }
            catch (Exception ex)
            {                
                errLog = "Exception in GetTemplateFiles Method of FileAPI.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errLog);
                // A failure returns null, not an empty list, so callers must handle both.
                return null;
            }
           
        }

        /// <summary>
        /// Method to search for Directory.
        /// </summary>
        /// <param name="sDir">Directory Path.</param>
        /// <param name="listOfFiles">List of All files.</param>
        private static void DirSearch(string sDir, ref ArrayList listOfFiles)
        {
            string errLog;
            try
            {
                // Recurses depth first and adds only files inside subfolders of sDir, never files
                // in sDir itself. An error in one folder, such as denied access, is logged and
                // skips that folder's remaining sibling folders at that level. Files already found
                // stay in the list.
                foreach (string d in Directory.GetDirectories(sDir))
                {
                    foreach (string f in Directory.GetFiles(d, "*.wtf"))
                    {
                        listOfFiles.Add(f);
                    }
                    DirSearch(d, ref listOfFiles);
                }
            }
            catch (Exception ex)
            {
                errLog= "Exception in DirSearch Method of FileAPI.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errLog);
            }
        }

        /// <summary>
        /// Get UserName from current user.
        /// </summary>
        public static string GetUserName()
        {
            string userName = "";
            string errLog;
            try
            {
                // The account name is used whenever it is not empty; only an empty account name
                // falls back to the domain name.
                userName = System.Environment.UserName;
                if (userName == string.Empty)
                    userName = System.Environment.UserDomainName;
            }
            catch (Exception ex)
            {
                errLog = "Exception in GetUserName Method of FileAPI.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errLog);
            }
            return userName;
        }

        /// <summary>
        /// Method to remove null character.
        /// </summary>
        /// <param name="charString">Strirng value.</param>
        /// <returns>String value after trimming.</returns>
        public static string RemoveNullChar(string charString)
        {
            string trimmed = charString;
            // Drops a single trailing NUL character only: "AB\0" gives "AB", and "AB\0\0" gives
            // "AB\0". An empty string is returned as is, and a null argument throws
            // NullReferenceException.
            if (trimmed != "")
                if (trimmed[trimmed.Length - 1] == 0)
                    trimmed = charString.Remove(charString.Length - 1, 1);

            return trimmed;
        }
        #endregion
    }
}
