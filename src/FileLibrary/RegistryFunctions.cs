/*******************************************************************************
*   $File:: /2.0/Controller/Common/RegistryFunctions.cs                        
 *  $Description:This class is to read and write settings in the registry file.
*******************************************************************************/
using System;
using Microsoft.Win32;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary
{	
    /// <summary>
    /// Summary description for RegistryFunctions: This class is responsible for reading and writing into the SOFTWARE\\EZ-Zone-Configurator registry file. 
    /// </summary>
	public class RegistryFunctions
	{        
        /// <summary>
        /// This method is responsible for creating the registry keys
        /// </summary>
		public static void CreateRegistryKey()
		{
            // Makes sure the seven settings subkeys exist under HKEY_CURRENT_USER\SOFTWARE, since
            // GetKeyValue never creates a key and would otherwise fail for a missing one.
            // SOFTWARE itself is missing on a new profile under Mono.
            Registry.CurrentUser.CreateSubKey("SOFTWARE");
            CheckRegistryKey(@"EZ-Zone-Configurator\AdvancedComSettings");
            CheckRegistryKey(@"EZ-Zone-Configurator\EditSettingsWindow");
            CheckRegistryKey(@"EZ-Zone-Configurator\CopySettings");
            CheckRegistryKey(@"EZ-Zone-Configurator\WelcomeWindows");
            CheckRegistryKey(@"EZ-Zone-Configurator\FilePath");
            CheckRegistryKey(@"EZ-Zone-Configurator\FinishWindow");
            CheckRegistryKey(@"EZ-Zone-Configurator\DownloadedZipTemplateInfo");
		}

        /// <summary>
        /// This methos is responsible for checking the registry keys
        /// </summary>
        /// <param name="sKeyname"></param>		
        public static void CheckRegistryKey(string sKeyname)
        {
            // Opens the key for writing to test whether it exists. When it is missing, the
            // writable SOFTWARE key creates it, and CreateSubKey also makes the parent key on
            // first run. Failures such as denied access are only logged.
            try
            {
                // OpenSubKey returns null rather than throwing when the key does not exist, which
                // is what the null check relies on.
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\" + sKeyname, true);
                using (key)
                if (key == null)
                {
                    using (RegistryKey parent = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\", true))
                    {
                        parent.CreateSubKey(sKeyname).Close();
                    }
                }                 
            }
            catch (Exception ex)
            {
                string strErrorMsg = "Exception in the CheckRegistryKey Method of GenerateConfigurationFile.cs. due to " + ex.Message;                
                ErrorLog.WriteLogLine(strErrorMsg);
            }

        }

        /// <summary>
        /// This method is responsible for finding the value associated with the specified parameter name.
        /// </summary>
        /// <param name="sKeyname"></param>
        /// <param name="sValueName"></param>
        /// <param name="sDefaultValue"></param>
        /// <returns>
        /// string The string data associated with the provided parameter
        /// </returns>
        public static string GetStringValue(string sKeyname, string sValueName,string sDefaultValue)
        {
        
            // Reads a string value and, if the value is absent, stores sDefaultValue and returns
            // it, so the first read seeds the registry with the default.
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\" + sKeyname, true);
                // Same creation path as CheckRegistryKey, so the read works on first run even
                // before CreateRegistryKey has been called.
                if (key == null)
                {
                    using (RegistryKey parent = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\", true))
                    {
                        key = parent.CreateSubKey(sKeyname);
                    }
                }
                using (key)
                if (key.GetValue(sValueName) == null)
                {
                    // Writing the default means later GetKeyValue calls for this value succeed
                    // instead of returning "Error".
                    key.SetValue(sValueName, sDefaultValue);  
                    return sDefaultValue;
                }
                else
                {
                    // The cast throws for non-string data such as a DWORD, which lands in the
                    // catch and returns "Error".
                    return (string)key.GetValue(sValueName);
                }
            }
            catch (Exception ex)
            {
                string strErrorMsg = "Exception in the GetStringValue Method of GenerateConfigurationFile.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(strErrorMsg);
                // Callers tell failure apart only by this text, so a stored value of "Error" reads
                // the same as a failure.
                return "Error";
            }
        }

		/// <summary>
		/// This method is responsible for setting the devices configuration settings in the registry in the form of string
		/// </summary>		
		public static bool SetRegistrySettings()
		{
			// Copies the shared Welcome.userSettings into the registry as strings. Sizes and
			// positions are written only when above zero and option indexes only when zero or
			// more, so other values leave the earlier stored value in place; null strings are
			// skipped the same way. Returns true unless reading the settings throws, because
			// SetStringValue logs its own failures.
			try
			{
                //Set the Scan start Range
                if (Welcome.userSettings.advancedComSettingsKeys.startScanAddress > 0)
                {
                    // Written with ToString, so GetRegistrySettings can read it back with
                    // Convert.ToInt32.
                    SetStringValue(@"EZ-Zone-Configurator\AdvancedComSettings", "StartScanAddress", Welcome.userSettings.advancedComSettingsKeys.startScanAddress.ToString());
                }

                //Set the Scan End Range
                if (Welcome.userSettings.advancedComSettingsKeys.endScanAddress > 0)
                {
                    // The end address is checked on its own; nothing here compares it with the
                    // start address.
                    SetStringValue(@"EZ-Zone-Configurator\AdvancedComSettings", "EndScanAddress", Welcome.userSettings.advancedComSettingsKeys.endScanAddress.ToString());
                }				
                //Set the Scan Remote User Interfaces
                SetStringValue(@"EZ-Zone-Configurator\AdvancedComSettings", "ScanForRemoteUserInterfaces", Welcome.userSettings.advancedComSettingsKeys.scanRemoteUserInterfaces.ToString());

                //Set the COM Port option
                SetStringValue(@"EZ-Zone-Configurator\AdvancedComSettings", "COMPortOption", Welcome.userSettings.advancedComSettingsKeys.comPortOption.ToString());

                //Set the COM Port Name
                if (Welcome.userSettings.advancedComSettingsKeys.comPortName != null)
                {
                    SetStringValue(@"EZ-Zone-Configurator\AdvancedComSettings", "COMPortName", Welcome.userSettings.advancedComSettingsKeys.comPortName.ToString());
                }

                //Set the Width of the CopySettingsform
                if (Welcome.userSettings.copySettingsKeys.width>0)
                {
                    // Form sizes are written only when positive, so a form with no size yet does
                    // not overwrite the stored one.
                    SetStringValue(@"EZ-Zone-Configurator\CopySettings", "width", Welcome.userSettings.copySettingsKeys.width.ToString());
                }

                //Set the Height of the CopySettings form
                if (Welcome.userSettings.copySettingsKeys.height>0)
                {
                    SetStringValue(@"EZ-Zone-Configurator\CopySettings", "height", Welcome.userSettings.copySettingsKeys.height.ToString());
                }				

                //Set the Width of the EditSettings form
                if (Welcome.userSettings.editSettingsWindowKeys.width>0)
                {
                    SetStringValue(@"EZ-Zone-Configurator\EditSettingsWindow", "width", Welcome.userSettings.editSettingsWindowKeys.width.ToString());
                }

                //Set the Height of the EditSettings form
                if (Welcome.userSettings.editSettingsWindowKeys.height >0)
                {
                    SetStringValue(@"EZ-Zone-Configurator\EditSettingsWindow", "height", Welcome.userSettings.editSettingsWindowKeys.height.ToString());
                }

                //Set the Parameter Tree width of the EditSettings form
                if (Welcome.userSettings.editSettingsWindowKeys.parameterTreeWidth > 0)
                {
                    SetStringValue(@"EZ-Zone-Configurator\EditSettingsWindow", "parameterTreeWidth", Welcome.userSettings.editSettingsWindowKeys.parameterTreeWidth.ToString());
                }

                //Set the expanded Center panel width of the EditSettings form
                if (Welcome.userSettings.editSettingsWindowKeys.centerPanelWidth > 0)
                {
                    SetStringValue(@"EZ-Zone-Configurator\EditSettingsWindow", "centerPanelWidth", Welcome.userSettings.editSettingsWindowKeys.centerPanelWidth.ToString());
                }				

                //Set the expanded Help panel width of the EditSettings form
                if (Welcome.userSettings.editSettingsWindowKeys.helpPanelWidth > 0)
                {
                    SetStringValue(@"EZ-Zone-Configurator\EditSettingsWindow", "helpPanelWidth", Welcome.userSettings.editSettingsWindowKeys.helpPanelWidth.ToString());
                }

                //Set the location of the EditSettings form
                if (Welcome.userSettings.editSettingsWindowKeys.locX > 0)
                {
                    // Example: a window at x 0 is not saved, since only values above zero are
                    // written, and the previous locX stays.
                    SetStringValue(@"EZ-Zone-Configurator\EditSettingsWindow", "locX", Welcome.userSettings.editSettingsWindowKeys.locX.ToString());
                }

                // locY follows the same rule: a window at y 0 keeps its earlier stored position.
                if (Welcome.userSettings.editSettingsWindowKeys.locY > 0)
                {
                    SetStringValue(@"EZ-Zone-Configurator\EditSettingsWindow", "locY", Welcome.userSettings.editSettingsWindowKeys.locY.ToString());
                }

                //Set the Open Configuration Option
                SetStringValue(@"EZ-Zone-Configurator\EditSettingsWindow", "OfflineDeviceTypeOption",Welcome.userSettings.editSettingsWindowKeys.offlineDeviceTypeOption.ToString());

                //Set the Welcome Page options
                if (Welcome.userSettings.welcomeWindowsKeys.welcomeConfigurationOption >= 0)
                {
                    // Zero is a valid choice here, unlike the sizes above.
                    SetStringValue(@"EZ-Zone-Configurator\WelcomeWindows", "WelcomeConfigurationOption", Welcome.userSettings.welcomeWindowsKeys.welcomeConfigurationOption.ToString());
                }

                //Set the online file save path
                if (Welcome.userSettings.filePathKeys.onlineFileSavePath != null)
                {
                    // Paths are written as given, an empty string included; only null is skipped.
                    SetStringValue(@"EZ-Zone-Configurator\FilePath", "OnlineFileSavePath", Welcome.userSettings.filePathKeys.onlineFileSavePath);
                }

                //Set the offline file open path
                if (Welcome.userSettings.filePathKeys.offlineFileOpenPath != null)
                {
                    SetStringValue(@"EZ-Zone-Configurator\FilePath", "OfflineFileOpenPath", Welcome.userSettings.filePathKeys.offlineFileOpenPath);
                }

                //Set the offline file save path
                if (Welcome.userSettings.filePathKeys.offlineFileSavePath != null)
                {
                    SetStringValue(@"EZ-Zone-Configurator\FilePath", "OfflineFileSavePath", Welcome.userSettings.filePathKeys.offlineFileSavePath);
                                    }

                //Set the Finish Page, Finish With Online Device option
                if (Welcome.userSettings.finishWindowKeys.finishOnlineOption >= 0)
                {
                    // Each finish option is written when zero or more; a negative value keeps the
                    // stored one.
                    SetStringValue(@"EZ-Zone-Configurator\FinishWindow", "FinishOnlineOption", Welcome.userSettings.finishWindowKeys.finishOnlineOption.ToString());
                }

                //Set the Finish Page, Finish With Offline Device option
                if (Welcome.userSettings.finishWindowKeys.finishOfflineOption >= 0)
                {
                    SetStringValue(@"EZ-Zone-Configurator\FinishWindow", "FinishOfflineOption", Welcome.userSettings.finishWindowKeys.finishOfflineOption.ToString());
                }

                //Set the Finish Page, Finish With Updating Firmware option
                if (Welcome.userSettings.finishWindowKeys.finishDownloadOption >= 0)
                {
                    SetStringValue(@"EZ-Zone-Configurator\FinishWindow", "FinishDownloadOption", Welcome.userSettings.finishWindowKeys.finishDownloadOption.ToString());
                }

                //Set the DownloadedZipTemplateInfo Keys
                if (Welcome.userSettings.downloadedZipTemplateFilePathKeys.zipTemplateFilePath != null)
                {
                    SetStringValue(@"EZ-Zone-Configurator\DownloadedZipTemplateInfo", "ZipTemplateFilePath", Welcome.userSettings.downloadedZipTemplateFilePathKeys.zipTemplateFilePath);
                }

                //Set the DownloadedZipTemplateInfo Keys
                if (Welcome.userSettings.downloadedZipTemplateFilePathKeys.zipTemplateFileModifiedDate != null)
                {
                    // The modified date is kept as text; it is not parsed here or when read back.
                    SetStringValue(@"EZ-Zone-Configurator\DownloadedZipTemplateInfo", "ZipTemplateFileModifiedDate", Welcome.userSettings.downloadedZipTemplateFilePathKeys.zipTemplateFileModifiedDate);
                }
                // Reached even when single writes failed inside SetStringValue.
                return true;
			}
			catch(Exception ex)
			{
                string strErrorMsg = "Exception in the SetRegistrySettings Method of GenerateConfigurationFile.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(strErrorMsg);
                return false;
			}
		}

		/// <summary>
		/// This method is responsible for writing the value associated with the specified parameter name into the specified key
		/// </summary>
		/// <param name="sKeyname"></param>
		/// <param name="sValueName"></param>
		/// <param name="sValue"></param>
		private static void SetStringValue(string sKeyname, string sValueName,string sValue)
		{
			// Opens or creates the key and writes the value as a string (REG_SZ), the only data
			// type that GetKeyValue's cast accepts.
			try
			{
				RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\" + sKeyname, true);				
                if (key == null)
                {
                    using (RegistryKey parent = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\", true))
                    {
                        key = parent.CreateSubKey(sKeyname);
                    }
                }
				using (key)
				{
					key.SetValue(sValueName, sValue);
				}
			}
			catch(Exception ex)
            {
                string strErrorMsg = "Exception in the SetStringValue Method of GenerateConfigurationFile.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(strErrorMsg);
            }
		}
        
        /// <summary>
        /// This method is responsible for getting the Key Value based on the provided key Name
        /// </summary>
        /// <param name="sKeyname"></param>
        /// <param name="sValueName"></param>
        /// <returns></returns>		
        public static string GetKeyValue(string sKeyname, string sValueName)
        {
            // Reads without creating anything. A missing key gives a null key, the GetValue call
            // throws, and the catch logs and returns "Error"; a missing value returns "Error"
            // without logging.
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\" + sKeyname);
                // A null key throws NullReferenceException here, taking the catch path.
                using (key)
                if (key.GetValue(sValueName) == null)
                {                    
					return "Error";
				}
                else
                {         
					return (string)key.GetValue(sValueName);
				}
            }
            catch (Exception ex)
            {
                string strErrorMsg = "Exception in the GetKeyValue Method of GenerateConfigurationFile.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(strErrorMsg);
                return "Error";
            }
		}

		/// <summary>
		/// This method is responsible for getting the Registry Settings
		/// </summary>
		/// <param name="userSettings"></param>
		/// <returns></returns>
		public static bool GetRegistrySettings(ref UserSettings userSettings)
		{
			// Loads every stored setting in a fixed order and stops at the first value that is
			// missing, returning false with the fields read so far already changed. A non-numeric
			// or non-boolean string makes Convert throw, which the catch also turns into false.
			// Returns true only when all values were read.
			try
			{
				string readValue = "";
                readValue = GetKeyValue(@"EZ-Zone-Configurator\WelcomeWindows", "WelcomeConfigurationOption");
				if (readValue!="Error")
                {
                    userSettings.welcomeWindowsKeys.welcomeConfigurationOption = Convert.ToInt32(readValue);
                }
                else
                {
                    return false;
                }

                // Read as text first; a non-numeric string makes Convert.ToInt32 throw
                // FormatException, ending the load with false.
                readValue = GetKeyValue(@"EZ-Zone-Configurator\AdvancedComSettings", "StartScanAddress");
				if (readValue!="Error")
                {
                    // Example: a stored "0" or "-5" gives startScanAddress 16, while "32" is kept
                    // as 32.
                    if (Convert.ToInt32(readValue) > 0) //If valid Number
                    {
                        userSettings.advancedComSettingsKeys.startScanAddress = Convert.ToInt32(readValue);
                    }
                    else //of Invalid number
                    {
                        userSettings.advancedComSettingsKeys.startScanAddress = 16;
                    }
                }
                else
                {
                    return false;
                }

                // Same rule as the start address with the same fallback of 16, so both ends can
                // become 16.
                readValue = GetKeyValue(@"EZ-Zone-Configurator\AdvancedComSettings", "EndScanAddress");
				if (readValue!="Error")
                {
                    if (Convert.ToInt32(readValue) > 0) //If valid Number
                    {
                        userSettings.advancedComSettingsKeys.endScanAddress = Convert.ToInt32(readValue);
                    }
                    else //of Invalid number
                    {
                        userSettings.advancedComSettingsKeys.endScanAddress = 16;
                    }
                }
                else
                {
                    return false;
                }

                readValue = GetKeyValue(@"EZ-Zone-Configurator\AdvancedComSettings", "ScanForRemoteUserInterfaces");
				if (readValue!="Error")
                {
                    // Convert.ToBoolean accepts the "True" and "False" text that bool.ToString
                    // wrote in SetRegistrySettings.
                    userSettings.advancedComSettingsKeys.scanRemoteUserInterfaces = Convert.ToBoolean(readValue);
                }
                else
                {
                    return false;
                }

                readValue = GetKeyValue(@"EZ-Zone-Configurator\AdvancedComSettings", "COMPortOption");
				if (readValue!="Error")
                {
                    userSettings.advancedComSettingsKeys.comPortOption = Convert.ToBoolean(readValue);
                }
                else
                {
                    return false;
                }

                readValue = GetKeyValue(@"EZ-Zone-Configurator\AdvancedComSettings", "COMPortName");
				if (readValue!="Error")
                {
                    // An empty port name is accepted as is.
                    userSettings.advancedComSettingsKeys.comPortName = readValue;
                }
                else
                {
                    return false;
                }

                // Sizes have no lower bound when read, so a stored 0 or negative value is passed
                // on unchanged.
                readValue = GetKeyValue(@"EZ-Zone-Configurator\CopySettings", "width");
				if (readValue!="Error")
                {
                    userSettings.copySettingsKeys.width = Convert.ToInt32(readValue);
                }
                else
                {
                    return false;
                }

                readValue = GetKeyValue(@"EZ-Zone-Configurator\CopySettings", "height");
				if (readValue != "Error")
                {
                    userSettings.copySettingsKeys.height = Convert.ToInt32(readValue);
                }
                else
                {
                    return false;
                }

                readValue = GetKeyValue(@"EZ-Zone-Configurator\EditSettingsWindow", "width");
				if (readValue!="Error")
                {
                    userSettings.editSettingsWindowKeys.width = Convert.ToInt32(readValue);
                }
                else
                {
                    return false;
                }

                readValue = GetKeyValue(@"EZ-Zone-Configurator\EditSettingsWindow", "height");
				if (readValue!="Error")
                {
                    userSettings.editSettingsWindowKeys.height = Convert.ToInt32(readValue);
                }
                else
                {
                    return false;
                }

                readValue = GetKeyValue(@"EZ-Zone-Configurator\EditSettingsWindow", "parameterTreeWidth");
				if (readValue!="Error")
                {
                    userSettings.editSettingsWindowKeys.parameterTreeWidth = Convert.ToInt32(readValue);
                }
                else
                {
                    return false;
                }

                readValue = GetKeyValue(@"EZ-Zone-Configurator\EditSettingsWindow", "centerPanelWidth");
				if (readValue!="Error")
                {
                    userSettings.editSettingsWindowKeys.centerPanelWidth = Convert.ToInt32(readValue);
                }
                else
                {
                    return false;
                }

                readValue = GetKeyValue(@"EZ-Zone-Configurator\EditSettingsWindow", "helpPanelWidth");
				if (readValue != "Error")
                {
                    userSettings.editSettingsWindowKeys.helpPanelWidth = Convert.ToInt32(readValue);
                }
                else
                {
                    return false;
                }

                // Positions may be any integer here; only the write side skips values of 0 or
                // below.
                readValue = GetKeyValue(@"EZ-Zone-Configurator\EditSettingsWindow", "locX");
				if (readValue!="Error")
                {
                    userSettings.editSettingsWindowKeys.locX = Convert.ToInt32(readValue);
                }
                else
                {
                    return false;
                }

                readValue = GetKeyValue(@"EZ-Zone-Configurator\EditSettingsWindow", "locY");
				if (readValue != "Error")
                {
                    userSettings.editSettingsWindowKeys.locY = Convert.ToInt32(readValue);
                }
                else
                {
                    return false;
                }

                readValue = GetKeyValue(@"EZ-Zone-Configurator\EditSettingsWindow", "OfflineDeviceTypeOption");
				if (readValue != "Error")
                {
                    userSettings.editSettingsWindowKeys.offlineDeviceTypeOption = Convert.ToBoolean(readValue);
                }
                else
                {
                    return false;
                }

                // File paths are taken as stored, with no check that the folder exists.
                readValue = GetKeyValue(@"EZ-Zone-Configurator\FilePath", "OnlineFileSavePath");
				if (readValue!="Error")
                {
                    userSettings.filePathKeys.onlineFileSavePath = readValue;
                }
                else
                {
                    return false;
                }

                readValue = GetKeyValue(@"EZ-Zone-Configurator\FilePath", "OfflineFileOpenPath");
				if (readValue!="Error")
                {
                    userSettings.filePathKeys.offlineFileOpenPath = readValue;
                }
                else
                {
                    return false;
                }

                readValue = GetKeyValue(@"EZ-Zone-Configurator\FilePath", "OfflineFileSavePath");
				if (readValue!="Error")
                {
                    userSettings.filePathKeys.offlineFileSavePath = readValue;
                }
                else
                {
                    return false;
                }

                readValue = GetKeyValue(@"EZ-Zone-Configurator\FinishWindow", "FinishOnlineOption");
				if (readValue != "Error")
                {
                    // Option indexes are taken as stored, with no range check here.
                    userSettings.finishWindowKeys.finishOnlineOption = Convert.ToInt32(readValue);
                }
                else
                {
                    return false;
                }

                readValue = GetKeyValue(@"EZ-Zone-Configurator\FinishWindow", "FinishOfflineOption");
				if (readValue!="Error")
                {
                    userSettings.finishWindowKeys.finishOfflineOption = Convert.ToInt32(readValue);
                }
                else
                {
                    return false;
                }

                readValue = GetKeyValue(@"EZ-Zone-Configurator\FinishWindow", "FinishDownloadOption");
				if (readValue!="Error")
                {
                    userSettings.finishWindowKeys.finishDownloadOption = Convert.ToInt32(readValue);
                }
                else
                {
                    return false;
                }

                readValue = GetKeyValue(@"EZ-Zone-Configurator\DownloadedZipTemplateInfo", "ZipTemplateFilePath");
				if (readValue != "Error")
                {
                    userSettings.downloadedZipTemplateFilePathKeys.zipTemplateFilePath = Convert.ToString(readValue);
                }
                else
                {
                    return false;
                }

                readValue = GetKeyValue(@"EZ-Zone-Configurator\DownloadedZipTemplateInfo", "ZipTemplateFileModifiedDate");
				if (readValue!="Error")
                {
                    userSettings.downloadedZipTemplateFilePathKeys.zipTemplateFileModifiedDate = Convert.ToString(readValue);
                }
                else
                {
                    return false;
                }

                return true;
			}
			catch(Exception ex)
            {
                string strErrorMsg = "Exception in the GetRegistrySettings Method of GenerateConfigurationFile.cs. due to " + ex.Message;
                ErrorLog.WriteLogLine(strErrorMsg);
                // Also reached when a Convert call throws, after the fields before it have already
                // been set.
                return false;
            }
		}

        //***********************COMPORT DETECTION**********************//

        /// <summary>
        /// This Method is responsible for checking the COM ports that are available in OS.
        /// </summary>
        public static string[] GetComPorts()
        {
            // Lists the value names under HKEY_LOCAL_MACHINE\HARDWARE\DEVICEMAP\SERIALCOMM, where
            // Windows keeps one entry per present serial device; the names are device paths, and
            // the port names are their data, read through GetComValue. Returns null after logging
            // if the key cannot be opened, which can happen when no serial port is present.
            try
            {
                //Geting the key from the Registry file
                RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"HARDWARE\DEVICEMAP\SERIALCOMM");

                // Opened read-only, so no write access to HKEY_LOCAL_MACHINE is needed.
                using (key)
                {
                    return key.GetValueNames();
                }
            }
            catch (Exception ex)
            {
                string strErrorMsg = "Exception in the GetComports Method of the Welcome.cs File due to " + ex.Message;
                ErrorLog.WriteLogLine(strErrorMsg);
                // null, not an empty array, so callers must check before using Length or foreach.
                return null;
            }

        }
        
        /// <summary>
        /// This method is responsible for reading the port value registered for the specified COM port entry.
        /// </summary>
        /// <param name="ComPortName"></param>
        /// <returns></returns>
        public static string GetComValue(string ComPortName)
        {
            // Returns the port name stored for one device entry from GetComPorts, such as COM3. An
            // unknown entry gives null from GetValue, and a key that cannot be opened is logged
            // and also gives null.
            try
            {
                //Geting the key from the Registry file
                RegistryKey key = Registry.LocalMachine.OpenSubKey(@"HARDWARE\DEVICEMAP\SERIALCOMM");

                using (key)
                {
                    return (string)key.GetValue(ComPortName);
                }
            }
            catch (Exception ex)
            {
                string strErrorMsg = "Exception in the GetComports Method of the Welcome.cs File due to " + ex.Message;
                ErrorLog.WriteLogLine(strErrorMsg);
                return null;
            }

        }
	}
}
