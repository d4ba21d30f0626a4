/*
 * Keeps the shared list of discovered controllers, each found by its com port name and source
 * address, and gets or sets one field of an entry at a time: name, model number, model mask,
 * serial number or firmware version. The bus methods each run one transaction in a fixed order:
 * set a request flag under a lock on the WatbusAPI type, send one request, clear
 * responseProcessed, block in WaitForResponse, clear the flag, then use what was left in static
 * fields. Native delegate types and kernel32 imports support loading a library at run time.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Threading;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary
{
	/// <summary>
	/// Delegate which handles the Response Stage of the Transaction.
	/// </summary>
	/// <param name="recievedAduFrame">Received Aduframe which has to be processed.</param>
	/// <returns></returns>
	public delegate int RecievedFrameDel(ref FrameStructures.ReceivedAduFrame recievedAduFrame);

	/// <summary>
	/// Delegate which handles the Request Stage of the RPC Transaction. 
	/// </summary>
	/// <returns></returns>
	public delegate FrameStructures.ReqAduFrame ReadRequestDel();

	/// <summary>
	/// This class is the core of this app. All communication with controller is done using this class.
	/// </summary>
	public partial class WatbusAPI
	{
		public static string VersionNumber = "4.00.101";

		static int[] DeviceNameCMI = {1,11,1};
		static int[] ModelMaskCMI = {1,10,1};
		static int[] ModelNumberCMI = {1,9,1};
		static int[] SerialNumberCMI = {1,7,1};
		static int[] FirmwareVersionCMI = {1,17,1};
		/// <summary>
		/// When true, the setters and DiscoverDeviceFirmwareVersion also write a line to DebugLog
		/// on each entry they update.
		/// </summary>
		public static bool isDebugging = false; 
		/// <summary>
		/// AutoReset: each Set lets exactly one waiting thread through and the handle resets at
		/// once; a Set with no thread waiting stays signaled until the next wait takes it.
		/// </summary>
		private static EventWaitHandle waitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);
		/// <summary>
		/// A separate handle of the same auto-reset kind, so a signal on one never releases a wait
		/// on the other.
		/// </summary>
		private static EventWaitHandle waitHandle5Requests = new EventWaitHandle(false, EventResetMode.AutoReset);

		/// <summary>
		/// This method will set the device serial number in device info list for the device with the give comport name and target address
		/// </summary>
		/// <param name="comport">Com port name</param>
		/// <param name="targetAddress">Target Address</param>
		/// <param name="serialNumber">Serial Number </param>
		/// <returns>Return true if successfully set else return false</returns>
		public static bool SetSerialNumberInDeviceInfoList(string comport, int targetAddress,string serialNumber)
		{
			// Returns true only when an entry with both the same com port name and source address
			// is found and updated; an empty list, no match, or an exception (logged to ErrorLog)
			// gives false.
			bool deviceFound = false; 
			
			try
			{
				// Only the count is read under the list lock; the loop below walks indices 0 to
				// count-1 from this snapshot.
				int totalDevices = 0;
				lock(WatbusAppLibrary.WatbusAPI.deviceInfoList.SyncRoot)
				{
					totalDevices = WatbusAppLibrary.WatbusAPI.deviceInfoList.Count;
				}
				if(totalDevices>0)
				{
					for(int loop=0;loop<totalDevices;loop++)
					{
						FrameStructures.DeviceInfo tempDevice = new FrameStructures.DeviceInfo();
						tempDevice = (FrameStructures.DeviceInfo)deviceInfoList[loop];
						// The first entry matching both keys wins; the break stops there, so any
						// later entry with the same port and address is left unchanged.
						if((tempDevice.comportName==comport) && (tempDevice.sourceAddress==targetAddress))
						{
							tempDevice.deviceSerialNumber.infoName = serialNumber;
							// The updated entry goes back at the same index, so list order and
							// every other entry's position stay the same.
							deviceInfoList.RemoveAt(loop);
							deviceInfoList.Insert(loop,tempDevice);
							if (WatbusAPI.isDebugging)
							{
								DebugLog.WriteLogLine("SetSerialNumberInDeviceInfoList...");
							}
							deviceFound = true;
							break;
						}
					}
					
				}
				
			}
			catch(Exception e)
			{
				var exceptionMessage = "Exception in the SetSerialNumberInDeviceInfoList Method of WatbusAPI.cs. due to " + e.Message;
				ErrorLog.WriteLogLine(exceptionMessage);
			}
			return deviceFound;
		}

		/// <summary>
		/// This method will get the device name of the device that has the communication port name and target address as requested in the parameters.
		/// </summary>
		/// <param name="comport">Communication port name</param>
		/// <param name="targetAddress">Target Address</param>
		/// <returns>Device Name of the device with the specified com port, target address</returns>
		public static string GetDeviceNameFromDeviceInfoList(string comport, int targetAddress)
		{
			// Returns "ERROR" when the list is empty, an empty string when no entry matches, and
			// otherwise the first matching entry's name; unlike the setters, the whole search runs
			// under the list lock.
			string deviceName = "";
			
			try
			{
				lock(WatbusAppLibrary.WatbusAPI.deviceInfoList.SyncRoot)
				{
					if(deviceInfoList.Count<1)
					{
						deviceName = "ERROR";
					}
					else
					{
						foreach (object deviceInfo in deviceInfoList)
						{
							FrameStructures.DeviceInfo tempDevice = (FrameStructures.DeviceInfo)deviceInfo;
							if((tempDevice.comportName==comport) && (tempDevice.sourceAddress==targetAddress))
							{
								deviceName = tempDevice.deviceName.infoName;
								break;
							}
						}
					}
				}
			}
			catch(Exception e)
			{
				var exceptionMessage = "Exception in the GetDeviceNameFromDeviceInfoList Method of WatbusAPI.cs. due to " + e.Message;
				ErrorLog.WriteLogLine(exceptionMessage);
			}

			return deviceName;
		}

		/// <summary>
		/// This method will set the device name in device info list for the device with the give comport name and target address
		/// </summary>
		/// <param name="comport">Com port name</param>
		/// <param name="targetAddress">Target Address</param>
		/// <param name="deviceName">Device Name </param>
		/// <returns>Return true if successfully set else return false</returns>
		public static bool SetDeviceNameInDeviceInfoList(string comport, int targetAddress,string deviceName)
		{
			// Same lookup and write-back as SetSerialNumberInDeviceInfoList, but for
			// deviceName.infoName; true only when a matching entry was updated.
			bool deviceFound = false; 
			
			try
			{
				int totalDevices = 0;
				lock(WatbusAppLibrary.WatbusAPI.deviceInfoList.SyncRoot)
				{
					totalDevices = WatbusAppLibrary.WatbusAPI.deviceInfoList.Count;
				}
				if(totalDevices>0)
				{
					for(int loop=0;loop<totalDevices;loop++)
					{
						FrameStructures.DeviceInfo tempDevice = new FrameStructures.DeviceInfo();
						tempDevice = (FrameStructures.DeviceInfo)deviceInfoList[loop];
						if((tempDevice.comportName==comport) && (tempDevice.sourceAddress==targetAddress))
						{
							tempDevice.deviceName.infoName = deviceName;
							deviceInfoList.RemoveAt(loop);
							deviceInfoList.Insert(loop,tempDevice);
							if (WatbusAPI.isDebugging)
							{
								DebugLog.WriteLogLine("SetDeviceNameInDeviceInfoList...");
							}

							deviceFound = true;
							break;
						}
					}
					
				}
			}
			catch(Exception e)
			{
				var exceptionMessage = "Exception in the SetDeviceNameInDeviceInfoList Method of WatbusAPI.cs. due to " + e.Message;
				ErrorLog.WriteLogLine(exceptionMessage);
			}
			return deviceFound;
		}

		/// <summary>
		/// This method will get the model number of the controller.
		/// </summary>
		/// <param name="comport">COMPort on which the controller is connected</param>
		/// <param name="targetAddress">Target address of the controller</param>
		/// <returns>Model number of the controller.</returns>
		public static string GetModelNumberFromDeviceInfoList(string comport, int targetAddress)
		{
			// Same rules as GetDeviceNameFromDeviceInfoList: "ERROR" for an empty list, an empty
			// string for no match, else the first match's model number.
			string deviceModelNumber = "";
			
			try
			{
				lock(WatbusAppLibrary.WatbusAPI.deviceInfoList.SyncRoot)
				{
					if(deviceInfoList.Count<1)
					{
						deviceModelNumber = "ERROR";
					}
					else
					{
						foreach (object deviceInfo in deviceInfoList)
						{
							FrameStructures.DeviceInfo tempDevice = (FrameStructures.DeviceInfo)deviceInfo;
							if((tempDevice.comportName==comport) && (tempDevice.sourceAddress==targetAddress))
							{
								deviceModelNumber = tempDevice.deviceModelNumber.infoName;
								break;
							}
						}
					}
				}
			}
			catch(Exception e)
			{
				var exceptionMessage = "Exception in the GetModelNumberFromDeviceInfoList Method of WatbusAPI.cs. due to " + e.Message;
				ErrorLog.WriteLogLine(exceptionMessage);
			}

			return deviceModelNumber;
		}

		/// <summary>
		/// This method will set the device Model Number in device info list for the device with the give comport name and target address
		/// </summary>
		/// <param name="comport">Com port name</param>
		/// <param name="targetAddress">Target Address</param>
		/// <param name="deviceModelNumber">Device Model Number</param>
		/// <returns>Return true if successfully set else return false</returns>
		public static bool SetModelNumberInDeviceInfoList(string comport, int targetAddress,string deviceModelNumber)
		{
			// Same lookup and write-back as the other setters, for deviceModelNumber.infoName;
			// true only when a matching entry was updated.
			bool deviceFound = false; 
			
			try
			{
				int totalDevices = 0;
				lock(WatbusAppLibrary.WatbusAPI.deviceInfoList.SyncRoot)
				{
					totalDevices = WatbusAppLibrary.WatbusAPI.deviceInfoList.Count;
				}
				if(totalDevices>0)
				{
					for(int loop=0;loop<totalDevices;loop++)
					{
						FrameStructures.DeviceInfo tempDevice = new FrameStructures.DeviceInfo();
						tempDevice = (FrameStructures.DeviceInfo)deviceInfoList[loop];
						if((tempDevice.comportName==comport) && (tempDevice.sourceAddress==targetAddress))
						{
							tempDevice.deviceModelNumber.infoName = deviceModelNumber;
							deviceInfoList.RemoveAt(loop);
							deviceInfoList.Insert(loop,tempDevice);
							if (WatbusAPI.isDebugging)
							{
								DebugLog.WriteLogLine("SetModelNumberInDeviceInfoList...");
							}

							deviceFound = true;
							break;
						}
					}
					
				}
			}
			catch(Exception e)
			{
				var exceptionMessage = "Exception in the SetModelNumberInDeviceInfoList Method of WatbusAPI.cs. due to " + e.Message;
				ErrorLog.WriteLogLine(exceptionMessage);
			}
			return deviceFound;
		}

		/// <summary>
		/// This method will get the device Model Number Card Mapping of the controller.
		/// </summary>
		/// <param name="comport">COMPort on which the controller is connected</param>
		/// <param name="targetAddress">Target address of the controller</param>
		/// <returns>Model number card masked if any.</returns>
		public static string GetModelMaskMapFromDeviceInfoList(string comport, int targetAddress)
		{
			// Same rules as the other getters: "ERROR" for an empty list, an empty string for no
			// match, else the first match's model mask string.
			string deviceModelMaskMap = "";
			
			try
			{
				lock(WatbusAppLibrary.WatbusAPI.deviceInfoList.SyncRoot)
				{
					if(deviceInfoList.Count<1)
					{
						deviceModelMaskMap = "ERROR";
					}
					else
					{
						foreach (object deviceInfo in deviceInfoList)
						{
							FrameStructures.DeviceInfo tempDevice = (FrameStructures.DeviceInfo)deviceInfo;
							if((tempDevice.comportName==comport) && (tempDevice.sourceAddress==targetAddress))
							{
								deviceModelMaskMap = tempDevice.deviceModelMaskMap.infoName;
								break;
							}
						}
					}
				}
			}
			catch(Exception e)
			{
				var exceptionMessage = "Exception in the GetModelMaskMapFromDeviceInfoList Method of WatbusAPI.cs. due to " + e.Message;
				ErrorLog.WriteLogLine(exceptionMessage);
			}

			return deviceModelMaskMap;
		}

		/// <summary>
		/// This method will set the device Model Number Card Mapping in device info list for the device with the give comport name and target address
		/// </summary>
		/// <param name="comport">Com port name</param>
		/// <param name="targetAddress">Target Address</param>
		/// <param name="deviceModelMaskMap">Device Model Number Card Mapping</param>
		/// <returns>Return true if successfully set else return false</returns>
		public static bool SetModelMaskMapInDeviceInfoList(string comport, int targetAddress,string deviceModelMaskMap)
		{
			// Same lookup and write-back as the other setters, for deviceModelMaskMap.infoName;
			// true only when a matching entry was updated.
			bool deviceFound = false; 
			
			try
			{
				int totalDevices = 0;
				lock(WatbusAppLibrary.WatbusAPI.deviceInfoList.SyncRoot)
				{
					totalDevices = WatbusAppLibrary.WatbusAPI.deviceInfoList.Count;
				}
				if(totalDevices>0)
				{
					for(int loop=0;loop<totalDevices;loop++)
					{
						FrameStructures.DeviceInfo tempDevice = new FrameStructures.DeviceInfo();
						tempDevice = (FrameStructures.DeviceInfo)deviceInfoList[loop];
						if((tempDevice.comportName==comport) && (tempDevice.sourceAddress==targetAddress))
						{
							tempDevice.deviceModelMaskMap.infoName = deviceModelMaskMap;
							deviceInfoList.RemoveAt(loop);
							deviceInfoList.Insert(loop,tempDevice);
							if (WatbusAPI.isDebugging)
							{
								DebugLog.WriteLogLine("SetModelMaskMapInDeviceInfoList...");
							}

							deviceFound = true;
							break;
						}
					}
					
				}
			}
			catch(Exception e)
			{
				var exceptionMessage = "Exception in the SetModelMaskMapInDeviceInfoList Method of WatbusAPI.cs. due to " + e.Message;
				ErrorLog.WriteLogLine(exceptionMessage);
			}
			return deviceFound;
		}

		/// <summary>
		/// This method will get the firmware version of the controller.
		/// </summary>
		/// <param name="comport">COMPort on which the controller is connected</param>
		/// <param name="targetAddress">Target address of the controller</param>
		/// <returns>Firmware version of the controller.</returns>
		public static string GetFirmwareVersionFromDeviceInfoList(string comport, int targetAddress)
		{
			// Unlike the other getters this loop has no break, so when several entries share the
			// port and address the last one's version is returned. "ERROR" can mean an empty list
			// or an entry marked by a failed id lookup in DiscoverDeviceFirmwareVersion.
			string deviceFirmwareVersionMap = "";
			
			try
			{
				lock(WatbusAppLibrary.WatbusAPI.deviceInfoList.SyncRoot)
				{
					if(deviceInfoList.Count<1)
					{
						deviceFirmwareVersionMap = "ERROR";
					}
					else
					{
						foreach (object deviceInfo in deviceInfoList)
						{
							FrameStructures.DeviceInfo tempDevice = (FrameStructures.DeviceInfo)deviceInfo;
							if((tempDevice.comportName==comport) && (tempDevice.sourceAddress==targetAddress))
							{
								deviceFirmwareVersionMap = tempDevice.FirmwareReleaseVersion.infoName;
							}
						}
					}
				}
			}
			catch(Exception e)
			{
				var exceptionMessage = "Exception in the GetFirmwareVersionFromDeviceInfoList Method of WatbusAPI.cs. due to " + e.Message;
				ErrorLog.WriteLogLine(exceptionMessage);
			}
			return deviceFirmwareVersionMap;
		}

		/// <summary>
		/// This method will set the firmware version in device info list for the device with the give comport name and target address
		/// </summary>
		/// <param name="comport">Com port name</param>
		/// <param name="targetAddress">Target Address</param>
		/// <param name="firmwareVersionMap">Device Firmware Version</param>
		/// <returns>Return true if successfully set else return false</returns>
		public static bool SetFirmwareVersionInDeviceInfoList(string comport, int targetAddress,string firmwareVersionMap)
		{
			// Same write-back as the other setters, for FirmwareReleaseVersion.infoName; any
			// non-null value stored here makes DiscoverDeviceFirmwareVersion skip reading that
			// device.
			bool deviceFound = false; 
			
			try
			{
				int totalDevices = 0;
				lock(WatbusAppLibrary.WatbusAPI.deviceInfoList.SyncRoot)
				{
					totalDevices = WatbusAppLibrary.WatbusAPI.deviceInfoList.Count;
				}
				if(totalDevices>0)
				{
					for(int loop=0;loop<totalDevices;loop++)
					{
						FrameStructures.DeviceInfo tempDevice = new FrameStructures.DeviceInfo();
						tempDevice = (FrameStructures.DeviceInfo)deviceInfoList[loop];
						if((tempDevice.comportName==comport) && (tempDevice.sourceAddress==targetAddress))
						{
							tempDevice.FirmwareReleaseVersion.infoName = firmwareVersionMap;
							deviceInfoList.RemoveAt(loop);
							deviceInfoList.Insert(loop,tempDevice);
							if (WatbusAPI.isDebugging)
							{
								DebugLog.WriteLogLine("SetFirmwareVersionInDeviceInfoList...");
							}

							deviceFound = true;
							break;
						}
					}
					
				}
			}
			catch(Exception e)
			{
				var exceptionMessage = "Exception in the SetModelMaskMapInDeviceInfoList Method of WatbusAPI.cs. due to " + e.Message;
				ErrorLog.WriteLogLine(exceptionMessage);
			}
			return deviceFound;
		}

		/// <summary>
		/// This method will download tempUnit.
		/// </summary>
		/// <returns>true if this method has completed it's function successfully.</returns>
		public static bool DownloadDeviceUnit()
		{
			// Reads the controller's current "Temperature Unit" member and writes it back in a
			// two-byte form. Returns true only when the XML id lookup, the read and the write all
			// succeed; every other path, including an exception, ends in false.
			bool retValue = false;
			try
			{
				int classId = 0;
				int instId = 0;
				int memId = 0;
				int[] classMemberPresentationIDs = new int[3];
				// The ids come back in slots 0, 1 and 2 as class, instance and member; if the name
				// is not found, nothing is sent and the method falls through to return false.
				bool readFileStatus = FileLibrary.FileAPI.GetClassMemberInstanceIDFromXML("Temperature Unit", ref classMemberPresentationIDs);
				if (readFileStatus)
				{
					classId = classMemberPresentationIDs[0];
					instId = classMemberPresentationIDs[1];
					memId = classMemberPresentationIDs[2];

					FrameStructures.DeviceClassMemberValAndAttribute deviceClassMemberValAndAttribute = new FrameStructures.DeviceClassMemberValAndAttribute();

					// Fills deviceClassMemberValAndAttribute through the ref argument; a failed
					// read returns false before any write is built.
					bool bValue = GetMemberAttributeAndValue(classId,instId,memId,ref deviceClassMemberValAndAttribute);
					if(bValue)
					{
						// Only representation 7 is written; any other representation returns false
						// and the device is not written to.
						if (deviceClassMemberValAndAttribute.valueRepresentation == 7)
						{
							FrameStructures.writeSingleRequestResponseFrame writeSingleRequestResponse = new FrameStructures.writeSingleRequestResponseFrame();
							writeSingleRequestResponse.classID = classId;
							writeSingleRequestResponse.memberID = memId;
							writeSingleRequestResponse.instanceID = instId;
							writeSingleRequestResponse.memberRepresentation = deviceClassMemberValAndAttribute.valueRepresentation;
							// Two bytes are sent: a fixed 1 first, then the first value just read
							// cast to a byte; for example a read value of 15 is sent as {1, 15}.
							writeSingleRequestResponse.memberValue = new byte[2];
							writeSingleRequestResponse.memberValue[0] = 1;
							writeSingleRequestResponse.memberValue[1] = (byte)deviceClassMemberValAndAttribute.memberValue[0];

							// retValue is still false here, so false is always the second
							// argument.
							bValue = WriteSingleMemberValue(writeSingleRequestResponse,retValue);
							return bValue;
							
						}
						else
						{
							return false;
						}
					}
					else
					{
						return false;
					}
				}
			}
			catch(Exception e)
			{
				var exceptionMessage = "Exception in the\r\n                    DownloadDeviceUnit Method of WatbusAPI.cs. due to " + e.Message;
				ErrorLog.WriteLogLine(exceptionMessage);
			}

			return false;
		}

		/// <summary>
		/// This method will read the member presentation of the any requested device class memnber.
		/// </summary>
		/// <param name="classID"></param>
		/// <param name="memberID"></param>
		/// <param name="instanceID"></param>
		/// <returns>Member Presentation</returns>
		public static byte ReadControllerMemberPresentation(int classID, int memberID, int instanceID)
		{
			// 0xFF is the result both for an exception and for a read that nothing answered, so a
			// caller cannot tell those two cases apart.
			byte returnVal = 0xFF;
			try
			{
				// The flag is set and the stored value reset to 0xFF together under the type lock,
				// so anything taking the same lock never sees the flag next to a value left from
				// an earlier call.
				lock (typeof(WatbusAPI))
				{
					isReadingControllerMemberPresentation = true;
					controllerMemberPresentation = 0xFF; 
				}
				// Sends to the class-wide targetAddress, the currently selected address, not to a
				// parameter; that field must be set before calling.
				WatbusRequestAPI.WatBusReadSingleReq(targetAddress, 2, classID, memberID, instanceID, false); 
				lock (typeof(WatbusAPI))
				{
					// responseProcessed is cleared after the request goes out and before waiting,
					// the same order every bus method in this class uses.
					responseProcessed = false;
				}
				WaitForResponse();

				lock (typeof(WatbusAPI))
				{
					isReadingControllerMemberPresentation = false;
				}

				// Whatever controllerMemberPresentation holds once the wait returns is the result;
				// it is still 0xFF if nothing assigned it after the reset above.
				returnVal = controllerMemberPresentation;
			}
			catch(Exception e)
			{
				var exceptionMessage = "Exception in the\r\n                    ReadControllerMemberPresentation Method of WatbusAPI.cs. due to " + e.Message;
				ErrorLog.WriteLogLine(exceptionMessage);
				return 0xFF;	
			}
			return returnVal;
		}

		/// <summary>
		/// This method will send RPC frame to the device to update it's device name.
		/// </summary>
		/// <param name="comport">Com Port on which the device is connected</param>
		/// <param name="targetAddress">Target address of the device</param>
		public static void DiscoverUpdatedDeviceName(string comport, int targetAddress)
		{
			try
			{
				// Sends a fresh read of the device name for each entry matching the port and
				// address, using the class, member and instance ids already stored in that entry;
				// the method returns nothing.
				int numberOfDevices = 0;
				lock(WatbusAppLibrary.WatbusAPI.deviceInfoList.SyncRoot)
				{
					numberOfDevices = deviceInfoList.Count;
				}
				if(numberOfDevices>0)
				{
					// The flag is set once before the loop and cleared after a matching request's
					// wait.
					lock (typeof(WatbusAPI))
					{
						isReadSingleDeviceinfoRequest = true;
					}
					// There is no break, so every matching entry gets its own request and wait.
					// Each entry is read under the list lock, but the lock is released before the
					// bus call, so the wait never holds it.
					for(int loop=0;loop<numberOfDevices;loop++)
					{
						FrameStructures.DeviceInfo tempDevice = new FrameStructures.DeviceInfo();
						lock(WatbusAppLibrary.WatbusAPI.deviceInfoList.SyncRoot)
						{
							tempDevice = (FrameStructures.DeviceInfo)deviceInfoList[loop];
						}
						if((tempDevice.comportName==comport) && (tempDevice.sourceAddress==targetAddress))
						{
							// The ids go in class, member, instance order.
							WatbusAppLibrary.WatbusRequestAPI.WatBusReadSingleReq
								(targetAddress, 1, 
								tempDevice.deviceName.classID, 
								tempDevice.deviceName.memberID, 
								tempDevice.deviceName.instanceID, 
								false);
							lock (typeof(WatbusAPI))
							{
								responseProcessed = false;
							}
							WaitForResponse();
							
							lock (typeof(WatbusAPI))
							{
								isReadSingleDeviceinfoRequest = false;
							}
						}
					}
				}

			}
			catch(Exception e)
			{
				var exceptionMessage = "Exception in the DiscoverUpdatedDeviceName Method of WatbusAPI.cs. due to " + e.Message;
				ErrorLog.WriteLogLine(exceptionMessage);
			}

		}

		/// <summary>
		/// This method will find the firmware version in the device.
		/// </summary>
		/// <param name="comport">Com Port on which the device is connected</param>
		/// <param name="targetAddress">Target address of the device</param>
		public static void DiscoverDeviceFirmwareVersion(string comport, int targetAddress)
		{
			try
			{
				// Reads the firmware revision once per device: an entry whose
				// FirmwareReleaseVersion.infoName is already non-null, "ERROR" included, returns
				// at once without a request.
				int numberOfDevices = 0;
				lock(WatbusAppLibrary.WatbusAPI.deviceInfoList.SyncRoot)
				{
					numberOfDevices = deviceInfoList.Count;
				}
				if(numberOfDevices>0)
				{
					lock (typeof(WatbusAPI))
					{
						isReadSingleDeviceinfoRequest = true;
					}
					for(int loop=0;loop<numberOfDevices;loop++)
					{
						FrameStructures.DeviceInfo tempDevice = new FrameStructures.DeviceInfo();
						lock(WatbusAppLibrary.WatbusAPI.deviceInfoList.SyncRoot)
						{
							tempDevice = (FrameStructures.DeviceInfo)deviceInfoList[loop];
						}
						if((tempDevice.comportName==comport) && (tempDevice.sourceAddress==targetAddress))
						{
							//if the firmware version is already known, don't try to read it again
							if(tempDevice.FirmwareReleaseVersion.infoName != null)
								return;

							bool readStatus = false;
							int[] classMemberPresentationIDs = new int[3];
							// The ids are looked up by the name "Firmware Revision" and stored in
							// the entry before the read; for example {4, 1, 2} is stored as
							// classID 4, instanceID 1, memberID 2 and sent as class 4, member 2,
							// instance 1.
							readStatus = FileLibrary.FileAPI.GetClassMemberInstanceIDFromXML("Firmware Revision", ref classMemberPresentationIDs);
							if (readStatus)
							{
								tempDevice.FirmwareReleaseVersion.classID = classMemberPresentationIDs[0];
								tempDevice.FirmwareReleaseVersion.instanceID = classMemberPresentationIDs[1];
								tempDevice.FirmwareReleaseVersion.memberID = classMemberPresentationIDs[2];
								WatbusAppLibrary.WatbusRequestAPI.WatBusReadSingleReq
									(targetAddress, 1, 
									tempDevice.FirmwareReleaseVersion.classID, 
									tempDevice.FirmwareReleaseVersion.memberID, 
									tempDevice.FirmwareReleaseVersion.instanceID, 
									false);
							}
							else
							{
								// A failed lookup marks the entry with -999 ids and "ERROR";
								// because "ERROR" is non-null, later calls for this device return
								// early and do not try again.
								tempDevice.FirmwareReleaseVersion.classID = -999;
								tempDevice.FirmwareReleaseVersion.instanceID = -999;
								tempDevice.FirmwareReleaseVersion.memberID = -999;
								tempDevice.FirmwareReleaseVersion.infoName = "ERROR";
							}
							// The changed entry replaces the old one at the same index under the
							// list lock, before the wait, so the new ids are already in the list
							// while the response is awaited.
							lock(WatbusAppLibrary.WatbusAPI.deviceInfoList.SyncRoot)
							{
								deviceInfoList.RemoveAt(loop);
								deviceInfoList.Insert(loop,tempDevice);
								if (WatbusAPI.isDebugging)
								{
									DebugLog.WriteLogLine("Update the device info list...");
								}
							}

							lock (typeof(WatbusAPI))
							{
								responseProcessed = false;
							}
							WaitForResponse();
							
							lock (typeof(WatbusAPI))
							{
								isReadSingleDeviceinfoRequest = false;
							}
						}
					}
				}

			}
			catch(Exception e)
			{
				var exceptionMessage = "Exception in the DiscoverDeviceFirmwareVersion Method of WatbusAPI.cs. due to " + e.Message;
				ErrorLog.WriteLogLine(exceptionMessage);
			}

		}

		private static ulong frameUniqueID					= 0;
		private static ulong receivedframeUniqueID			= 0;
		private static bool isClassInstanceDiscovery		= false;
		private static bool isReadSingleDeviceinfoRequest	= false;

		/// <summary>
		/// 255 (0xFF) marks that no member presentation has been read;
		/// ReadControllerMemberPresentation resets it to this before each request.
		/// </summary>
		private static byte controllerMemberPresentation	= 255;
		/// <summary>
		/// True only from just before ReadControllerMemberPresentation sends its request until its
		/// wait has ended.
		/// </summary>
		public static bool isReadingControllerMemberPresentation = false;

		/// <summary>
		/// Queue which stores the read frames for updating device name
		/// </summary>
		public static Queue readDeviceInfoList		= new Queue();
		private static double responseProcessProgressCounter	= 0;
		private static double responseProcessProgressCounterRatio = 0;
		/// <summary>
		/// Indicates that Communication has failed and should stop any active transaction
		/// </summary>
		public static bool communicationFail				= false;
		/// <summary>
		/// Indicates that Communication has failed during download and should stop downloding.
		/// </summary>
		public static bool communicationFailureForDownloading  = false;
		/// <summary>
		/// Indicates that Download got started or not
		/// </summary>
		public static bool isDownLoadingStarted				= false;
		/// <summary>
		/// Indicates whether to retry or not when communication fails
		/// </summary>
		public static bool retryOnCommunicationFailure		= false;
		/// <summary>
		/// Stores the current selected target address from the UI
		/// </summary>
		public static int targetAddress						= 0;
		/// <summary>
		/// Stores the current selected comport from UI
		/// </summary>
		public static string comportSelected				= "";
		/// <summary>
		/// Stores the current firmware version
		/// </summary>
		public static string currentFirmwareVersion			= "";
		static byte is64bit                                 = 0;
		static int frameCount                               = 0;
		/// <summary>
		/// Used to notify if Download is in progress
		/// </summary>
		public static bool checkingDownload					= false; 

		/// <summary>
		/// Set to false under the type lock just before each WaitForResponse call in this class.
		/// </summary>
		public static bool responseProcessed		= false;

		public static bool abortSniffing						= false;
		public static string selectedDevice			= "";   
		public static string modelNumber			= "";
		public static string modelNumberMask			= "";
		public static string serialNumber			= "";

		public static bool isDiscoveryAllDone = false;
		public static bool isUIstructureDone = false;
		public static bool isDiscoveryForSelectedMenuInstanceDone = false;
		public static bool isDiscoveryForUIMenuElementListAndValueDone = false;
		public static bool isDiscoveryOnUpdateTimerDone = false;
		public static bool isReadDeviceForUnDiscoveredMenuInstanceDone = false;

		/// <summary>
		/// Used to notify the received frame reading routine to read updated device name and other properties
		/// </summary>
		public static bool updateDeviceNameAndUnit = false;
		/// <summary>
		/// Flag to hold whether selected menu instance has member attributes table that has element lists defined in it or not.
		/// If menus element list exists, it will be loaded on the properties dialog.
		/// </summary>
		public static bool menusElementListExist = false;
		/// <summary>
		/// Stores the menu instance id of the currently selected menu instance.
		/// If menu instance id = -1, the configured member will be from one of the available instances.
		/// </summary>
		public static int menuInstanceIDOfSelectedNode = 0;
		/// <summary>
		/// Stores the menu id of the currently selected menu instance.
		/// </summary>
		public static int menuIdOfSelectedMenuInstance = 0;
		public static bool showExceptionMessage = true;

		public static bool isLibLoaded = false;
				
		static string WatbusAppDLLDllFileName = "";

		/// <summary>
		/// Function pointer signatures for native entry points, StdCall with ANSI strings, so a raw
		/// export address such as one from GetProcAddress can be wrapped with
		/// Marshal.GetDelegateForFunctionPointer and called as these types.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet=CharSet.Ansi, SetLastError=false)]
		private delegate int Dll_WatbusApp_Init(FrameStructures.tAppConfiguration tAppConfiguration, byte is64bit);
		[UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet=CharSet.Ansi, SetLastError=false)]
		public delegate int Dll_WatbusApp_UnInit();
		[UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet=CharSet.Ansi, SetLastError=false)]
		private delegate int Dll_WatbusApp_WriteResponse(byte destination, IntPtr AduFrame);

		/// <summary>
		/// kernel32 imports for loading a DLL by path at run time, finding an export by name and
		/// releasing the module; LoadLibrary and GetProcAddress return IntPtr.Zero on failure, and
		/// each successful LoadLibrary is matched by one FreeLibrary.
		/// </summary>
		static class NativeMethods
		{
			[DllImport("kernel32.dll")]
			public static extern IntPtr LoadLibrary(string dllToLoad);

			[DllImport("kernel32.dll")]
			public static extern IntPtr GetProcAddress(IntPtr hModule, string procedureName);

			[DllImport("kernel32.dll")]
			public static extern bool FreeLibrary(IntPtr hModule);

		}
	}
}
