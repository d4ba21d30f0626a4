/*
 * Plain structs that group the user's saved settings by window or feature: com scan range, retries
 * and port, window sizes and panel widths, welcome and finish choices, and file and template
 * paths. UserSettings holds one of each group by value.
 */
using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.Win32;

using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR
{
	/// <summary>
	/// Every group is a struct held by value, so assigning a UserSettings copies all of them;
	/// changing a field on a copy leaves the stored settings unchanged, so edit the stored instance
	/// itself.
	/// </summary>
	public struct UserSettings
	{
		public AdvancedComSettingsKeys advancedComSettingsKeys;
		public CopySettingsKeys copySettingsKeys;
		public EditSettingsWindowKeys editSettingsWindowKeys;
		public WelcomeWindowsKeys welcomeWindowsKeys;
		public FinishWindowKeys finishWindowKeys;
		public FilePathKeys filePathKeys;
		public DownloadedTemplateFilePathKeys downloadedZipTemplateFilePathKeys;
	}

	public struct AdvancedComSettingsKeys
	{
		public int startScanAddress;
		public int endScanAddress;
		public int numberOfRetrys;
		public bool scanRemoteUserInterfaces;
		public bool comPortOption;
		public string comPortName;
	}
	public struct CopySettingsKeys
	{
		public int width;
		public int height;
	}
	public struct EditSettingsWindowKeys
	{
		public int width;
		public int height;
		public int parameterTreeWidth;
		public int centerPanelWidth;
		public int helpPanelWidth;
		public int locX;
		public int locY;
		public bool offlineDeviceTypeOption;
	}
	public struct WelcomeWindowsKeys
	{
		public int welcomeConfigurationOption;
	}
	public struct FilePathKeys
	{
		public string onlineFileSavePath;
		public string offlineFileOpenPath;
		public string offlineFileSavePath;
	}
	public struct DownloadedTemplateFilePathKeys
	{
		public string zipTemplateFilePath;
		/// <summary>
		/// Held as a string, so comparing it with a file's time needs parsing first.
		/// </summary>
		public string zipTemplateFileModifiedDate;
	}

	public struct FinishWindowKeys
	{
		public int finishOnlineOption;
		public int finishOfflineOption;
		public int finishDownloadOption;
	}
}
