/*
 * Builds request frames for controllers on the bus and hands each one to the shared send queue in
 * WatbusAPI. Every method follows the same path: size a managed byte array, put the unicast
 * request type in byte 0 and a function code in byte 1, fill the remaining bytes with a subcode
 * and one-byte IDs, copy the array byte by byte into unmanaged memory from Marshal.AllocHGlobal,
 * store pointer, size and target address in a ReqAduFrame, and enqueue it. No method keeps state
 * between calls, so frames reach the queue in the order the methods are called. The only shared
 * value read is WatbusAPI.isDebugging, which decides whether a trace is logged after enqueuing.
 * Every integer argument is narrowed with Convert.ToByte, so any value outside 0 to 255 throws
 * OverflowException and nothing is queued.
 */
using System;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary
{
    /// <summary>
    /// The WatBusRequestAPI class is a static class used to populate the queue with requests that are
    /// sent by the appication.
    /// Steps to Create a Request
    /// 1.  Determine the number of bytes that the request will require and store it in "structureSize"
    /// 2.  Declare an array of bytes called "structure" that is "structureSize" bytes long.
    /// 3.  Populate the "structure" array with the request.
    /// 4.  Copy the "structure" array into an area of memory allocated through the "queueItemPTR".
    ///         The queueItemPTR will contain the address of allocated word.
    /// 5.  Create a structure of the data, size and address value and add the request to the queue.
    /// </summary>
    
    
        public class WatbusRequestAPI
    {


        /// <summary>
        /// Queues a three-byte version query made of the request type, the version function code
        /// and a fixed third byte; only the target address changes between calls.
        /// </summary>
        public static void WatBusVersionReq(int targetAddress)
        {

            // A new ReqAduFrame is built on every call, so no frame fields carry over from an
            // earlier request.
            WatbusAppLibrary.FrameStructures.ReqAduFrame rf = new WatbusAppLibrary.FrameStructures.ReqAduFrame();
            // This size sets the array length and also travels with rf, so it must equal the
            // number of bytes filled in below.
            rf.aduFrameSize = (ushort)3;
            byte[] frameBytes = new byte[rf.aduFrameSize];

            // Convert.ToByte on an enum value converts the enum's underlying number and would
            // throw OverflowException if that number were above 255.
            frameBytes[0] = Convert.ToByte(WatbusEnumerations.AduFrameType.UnicastRequest);
            frameBytes[1] = Convert.ToByte(WatbusEnumerations.WatbusFunction.WatbusFunctionVersion);
            frameBytes[2] = 0x11;

            IntPtr queueItemPTR = (IntPtr)0;
		    // The block is exactly as long as the frame. Unmanaged memory is not moved by the
		    // garbage collector, so the pointer stored in rf stays valid after this method
		    // returns.
		    queueItemPTR = Marshal.AllocHGlobal(frameBytes.Length);
		    int i = 0;
		    foreach (byte value in frameBytes)
		    {
    			// The offset i runs from 0 to Length minus 1, so every byte of the block is
    			// written and nothing beyond it.
    			Marshal.WriteByte(queueItemPTR, i, value);
	    		i++;
            }

			// The unmanaged block leaves this method inside rf; nothing here frees it.
			rf.aduFrame = queueItemPTR;
			// Every builder in this class stores 0 in isEmpty just before handing the frame to the
			// queue.
			rf.isEmpty = 0;
            // targetAddress must lie in 0 to 255; a negative or larger value makes Convert.ToByte
            // throw OverflowException before WriteToQueue runs, so no frame is queued.
            rf.targetAddress = Convert.ToByte(targetAddress);
            WatbusAPI.WriteToQueue(ref rf);
            // The trace runs only after WriteToQueue has returned, so a logged request means its
            // frame was queued.
            if (WatbusAPI.isDebugging == true)
            {
                // Only the method name and target address are logged; none of the frame bytes are
                // written to the log.
                DebugLog.WriteLogLine("WatbusRequestAPI: WatBusVersionReq");
                DebugLog.WriteLogLine("    targetAddress: " + targetAddress);
                DebugLog.WriteLogLine();
            }

        }

        

        /// <summary>
        /// Same three-byte shape as the version query, except that byte 2 is a discovery subcode
        /// rather than a fixed value.
        /// </summary>
        public static void WatBusFunctionDiscoveryReq(int targetAddress)
        {

            WatbusAppLibrary.FrameStructures.ReqAduFrame rf = new WatbusAppLibrary.FrameStructures.ReqAduFrame();
            rf.aduFrameSize = (ushort)3;
            byte[] frameBytes = new byte[rf.aduFrameSize];

            frameBytes[0] = Convert.ToByte(WatbusEnumerations.AduFrameType.UnicastRequest);
            frameBytes[1] = Convert.ToByte(WatbusEnumerations.WatbusFunction.WatbusFunctionDiscovery);
            // Byte 2 selects which discovery list is asked for. The other discovery builders
            // differ from this one only in the subcode and in any ID bytes that follow it.
            frameBytes[2] = Convert.ToByte(WatbusEnumerations.WatBusDiscoverySubcode.DiscoverySubcodeFunctions);

            IntPtr queueItemPTR = (IntPtr)0;
            queueItemPTR = Marshal.AllocHGlobal(frameBytes.Length);
            int i = 0;
            foreach (byte value in frameBytes)
            {
                Marshal.WriteByte(queueItemPTR, i, value);
                i++;
            }

			rf.aduFrame = queueItemPTR;
			rf.isEmpty = 0;
            rf.targetAddress = Convert.ToByte(targetAddress);
            WatbusAPI.WriteToQueue(ref rf);
            if (WatbusAPI.isDebugging == true)
            {
                DebugLog.WriteLogLine("WatbusRequestAPI: WatBusFunctionDiscoveryReq");
                DebugLog.WriteLogLine("    targetAddress: " + targetAddress);
                DebugLog.WriteLogLine();
            }

        }

        /// <summary>
        /// The class discovery request carries no ID bytes, so it asks about classes without
        /// narrowing to any one of them.
        /// </summary>
        public static void WatBusClassDiscoveryReq(int targetAddress)
        {

            WatbusAppLibrary.FrameStructures.ReqAduFrame rf = new WatbusAppLibrary.FrameStructures.ReqAduFrame();
            rf.aduFrameSize = (ushort)3;
            byte[] frameBytes = new byte[rf.aduFrameSize];

            frameBytes[0] = Convert.ToByte(WatbusEnumerations.AduFrameType.UnicastRequest);
            frameBytes[1] = Convert.ToByte(WatbusEnumerations.WatbusFunction.WatbusFunctionDiscovery);
            // Only this subcode separates the request from function discovery; the frame length
            // stays at three.
            frameBytes[2] = Convert.ToByte(WatbusEnumerations.WatBusDiscoverySubcode.DiscoverySubcodeClasses);

            IntPtr queueItemPTR = (IntPtr)0;
            queueItemPTR = Marshal.AllocHGlobal(frameBytes.Length);
            int i = 0;
            foreach (byte value in frameBytes)
            {
                Marshal.WriteByte(queueItemPTR, i, value);
                i++;
            }

			rf.aduFrame = queueItemPTR;
			rf.isEmpty = 0;
            rf.targetAddress = Convert.ToByte(targetAddress);
            WatbusAPI.WriteToQueue(ref rf);
            if (WatbusAPI.isDebugging == true)
            {
                DebugLog.WriteLogLine("WatbusRequestAPI: WatBusClassDiscoveryReq");
                DebugLog.WriteLogLine("    targetAddress: " + targetAddress);
                DebugLog.WriteLogLine();
            }

        }

        /// <summary>
        /// Adds the class ID as a fourth byte. For example, classID 7 gives the bytes [unicast
        /// request, discovery, instances subcode, 7].
        /// </summary>
        public static void WatBusInstanceDiscoveryReq(int targetAddress, int classID)
        {

            WatbusAppLibrary.FrameStructures.ReqAduFrame rf = new WatbusAppLibrary.FrameStructures.ReqAduFrame();
            rf.aduFrameSize = (ushort)4;
            byte[] frameBytes = new byte[rf.aduFrameSize];

            frameBytes[0] = Convert.ToByte(WatbusEnumerations.AduFrameType.UnicastRequest);
            frameBytes[1] = Convert.ToByte(WatbusEnumerations.WatbusFunction.WatbusFunctionDiscovery);
            frameBytes[2] = Convert.ToByte(WatbusEnumerations.WatBusDiscoverySubcode.DiscoverySubcodeInstances);
            // A classID outside 0 to 255 throws OverflowException here, before any memory is
            // allocated or anything is queued.
            frameBytes[3] = Convert.ToByte(classID);

            IntPtr queueItemPTR = (IntPtr)0;
            queueItemPTR = Marshal.AllocHGlobal(frameBytes.Length);
            int i = 0;
            foreach (byte value in frameBytes)
            {
                Marshal.WriteByte(queueItemPTR, i, value);
                i++;
            }

			rf.aduFrame = queueItemPTR;
			rf.isEmpty = 0;
            rf.targetAddress = Convert.ToByte(targetAddress);
            WatbusAPI.WriteToQueue(ref rf);
            if (WatbusAPI.isDebugging == true)
            {
                DebugLog.WriteLogLine("WatbusRequestAPI: WatBusInstanceDiscoveryReq");
                DebugLog.WriteLogLine("    targetAddress: " + targetAddress);
                DebugLog.WriteLogLine();
            }

        }

        /// <summary>
        /// Same four-byte layout as instance discovery, with the class ID at offset 3; only the
        /// subcode in byte 2 differs.
        /// </summary>
        public static void WatBusClassNameDiscoveryReq(int targetAddress, int classID)
        {

            WatbusAppLibrary.FrameStructures.ReqAduFrame rf = new WatbusAppLibrary.FrameStructures.ReqAduFrame();
            rf.aduFrameSize = (ushort)4;
            byte[] frameBytes = new byte[rf.aduFrameSize];

            frameBytes[0] = Convert.ToByte(WatbusEnumerations.AduFrameType.UnicastRequest);
            frameBytes[1] = Convert.ToByte(WatbusEnumerations.WatbusFunction.WatbusFunctionDiscovery);
            // The class-name subcode is the only byte that differs from the instance discovery
            // request for the same class.
            frameBytes[2] = Convert.ToByte(WatbusEnumerations.WatBusDiscoverySubcode.DiscoverySubcodeClassName);
            frameBytes[3] = Convert.ToByte(classID);

            IntPtr queueItemPTR = (IntPtr)0;
            queueItemPTR = Marshal.AllocHGlobal(frameBytes.Length);
            int i = 0;
            foreach (byte value in frameBytes)
            {
                Marshal.WriteByte(queueItemPTR, i, value);
                i++;
            }

			rf.aduFrame = queueItemPTR;
			rf.isEmpty = 0;
            rf.targetAddress = Convert.ToByte(targetAddress);
            WatbusAPI.WriteToQueue(ref rf);
            if (WatbusAPI.isDebugging == true)
            {
                DebugLog.WriteLogLine("WatbusRequestAPI: WatBusClassNameDiscoveryReq");
                DebugLog.WriteLogLine("    targetAddress: " + targetAddress);
                DebugLog.WriteLogLine();
            }

        }

        /// <summary>
        /// Asks for the members of one class, using the same four-byte layout: subcode in byte 2
        /// and class ID in byte 3.
        /// </summary>
        public static void WatBusMemberDiscoveryReq(int targetAddress, int classID)
        {

            WatbusAppLibrary.FrameStructures.ReqAduFrame rf = new WatbusAppLibrary.FrameStructures.ReqAduFrame();
            rf.aduFrameSize = (ushort)4;
            byte[] frameBytes = new byte[rf.aduFrameSize];

            frameBytes[0] = Convert.ToByte(WatbusEnumerations.AduFrameType.UnicastRequest);
            frameBytes[1] = Convert.ToByte(WatbusEnumerations.WatbusFunction.WatbusFunctionDiscovery);
            frameBytes[2] = Convert.ToByte(WatbusEnumerations.WatBusDiscoverySubcode.DiscoverySubcodeMembers);
            frameBytes[3] = Convert.ToByte(classID);

            IntPtr queueItemPTR = (IntPtr)0;
            queueItemPTR = Marshal.AllocHGlobal(frameBytes.Length);
            int i = 0;
            foreach (byte value in frameBytes)
            {
                Marshal.WriteByte(queueItemPTR, i, value);
                i++;
            }

			rf.aduFrame = queueItemPTR;
			rf.isEmpty = 0;
            rf.targetAddress = Convert.ToByte(targetAddress);
            WatbusAPI.WriteToQueue(ref rf);
            if (WatbusAPI.isDebugging == true)
            {
                DebugLog.WriteLogLine("WatbusRequestAPI: WatBusMemberDiscoveryReq");
                DebugLog.WriteLogLine("    targetAddress: " + targetAddress);
                DebugLog.WriteLogLine();
            }

        }

        /// <summary>
        /// Six bytes in parameter order: attribute ID at offset 3, then class ID at 4 and member ID
        /// at 5. The attribute comes first here, whereas the read request puts its class ID right
        /// after readType.
        /// </summary>
        public static void WatBusAttributeDiscoveryReq(int targetAddress, int attributeID, int classID, int memberID)
        {

            WatbusAppLibrary.FrameStructures.ReqAduFrame rf = new WatbusAppLibrary.FrameStructures.ReqAduFrame();
            rf.aduFrameSize = (ushort)6;
            byte[] frameBytes = new byte[rf.aduFrameSize];

            frameBytes[0] = Convert.ToByte(WatbusEnumerations.AduFrameType.UnicastRequest);
            frameBytes[1] = Convert.ToByte(WatbusEnumerations.WatbusFunction.WatbusFunctionDiscovery);
            frameBytes[2] = Convert.ToByte(WatbusEnumerations.WatBusDiscoverySubcode.DiscoverySubcodeAttribute);
            frameBytes[3] = Convert.ToByte(attributeID);
            frameBytes[4] = Convert.ToByte(classID);
            // memberID closes the frame; all three IDs must fit in a byte or Convert.ToByte
            // throws.
            frameBytes[5] = Convert.ToByte(memberID);

            IntPtr queueItemPTR = (IntPtr)0;
            queueItemPTR = Marshal.AllocHGlobal(frameBytes.Length);
            int i = 0;
            foreach (byte value in frameBytes)
            {
                Marshal.WriteByte(queueItemPTR, i, value);
                i++;
            }

			rf.aduFrame = queueItemPTR;
			rf.isEmpty = 0;
            rf.targetAddress = Convert.ToByte(targetAddress);
            WatbusAPI.WriteToQueue(ref rf);
            if (WatbusAPI.isDebugging == true)
            {
                DebugLog.WriteLogLine("WatbusRequestAPI: WatBusAttributeDiscoveryReq");
                DebugLog.WriteLogLine("    targetAddress: " + targetAddress);
                DebugLog.WriteLogLine();
            }

        }








        /// <summary>
        /// Six bytes: byte 1 chooses the Celsius or plain read function, then readType, class,
        /// member and instance follow. For example, ReadAsCelsius true with readType 1, class 3,
        /// member 4 and instance 1 gives [unicast request, ReadSingleC, 1, 3, 4, 1].
        /// </summary>
        public static void WatBusReadSingleReq(int targetAddress, int readType, int classID, int memberID, int instanceID, Boolean ReadAsCelsius)
        {

            WatbusAppLibrary.FrameStructures.ReqAduFrame rf = new WatbusAppLibrary.FrameStructures.ReqAduFrame();
            rf.aduFrameSize = (ushort)6;
            byte[] frameBytes = new byte[rf.aduFrameSize];

            frameBytes[0] = Convert.ToByte(WatbusEnumerations.AduFrameType.UnicastRequest);
            // The Celsius flag adds no byte; it only swaps the function code, so both variants
            // share the same six-byte layout.
            if (ReadAsCelsius)
            {
                frameBytes[1] = Convert.ToByte(WatbusEnumerations.WatbusFunction.WatbusFunctionReadSingleC);
            }
            else
            {
                frameBytes[1] = Convert.ToByte(WatbusEnumerations.WatbusFunction.WatbusFunctionReadSingle);
            }
            // readType sits in byte 2, ahead of the IDs. It is taken as an int, but only values
            // from 0 to 255 pass Convert.ToByte.
            frameBytes[2] = Convert.ToByte(readType);
            frameBytes[3] = Convert.ToByte(classID);
            frameBytes[4] = Convert.ToByte(memberID);
            frameBytes[5] = Convert.ToByte(instanceID);

            IntPtr queueItemPTR = (IntPtr)0;
            queueItemPTR = Marshal.AllocHGlobal(frameBytes.Length);
            int i = 0;
            foreach (byte value in frameBytes)
            {
                Marshal.WriteByte(queueItemPTR, i, value);
                i++;
            }

			rf.aduFrame = queueItemPTR;
			rf.isEmpty = 0;
            rf.targetAddress = Convert.ToByte(targetAddress);
            WatbusAPI.WriteToQueue(ref rf);
            if (WatbusAPI.isDebugging == true)
            {
                DebugLog.WriteLogLine("WatbusRequestAPI: WatBusReadSingleReq");
                DebugLog.WriteLogLine("    targetAddress: " + targetAddress);
                DebugLog.WriteLogLine();
            }

            

        }

        /// <summary>
        /// Four bytes: function code, then class ID and instance ID. There is no member byte, so
        /// one request covers the whole class instance.
        /// </summary>
        public static void WatBusReadClassReq(int targetAddress, int classID, int instanceID, Boolean ReadAsCelsius)
        {

            WatbusAppLibrary.FrameStructures.ReqAduFrame rf = new WatbusAppLibrary.FrameStructures.ReqAduFrame();
            rf.aduFrameSize = (ushort)4;
            byte[] frameBytes = new byte[rf.aduFrameSize];

            frameBytes[0] = Convert.ToByte(WatbusEnumerations.AduFrameType.UnicastRequest);
            // As with the single read, the flag only chooses between the two function codes and
            // leaves the frame length unchanged.
            if (ReadAsCelsius)
            {
                frameBytes[1] = Convert.ToByte(WatbusEnumerations.WatbusFunction.WatbusFunctionReadClassC);
            }
            else
            {
                frameBytes[1] = Convert.ToByte(WatbusEnumerations.WatbusFunction.WatbusFunctionReadClass);
            }
            frameBytes[2] = Convert.ToByte(classID);
            // The instance ID is the last byte; the frame is complete at four bytes.
            frameBytes[3] = Convert.ToByte(instanceID);


            IntPtr queueItemPTR = (IntPtr)0;
            queueItemPTR = Marshal.AllocHGlobal(frameBytes.Length);
            int i = 0;
            foreach (byte value in frameBytes)
            {
                Marshal.WriteByte(queueItemPTR, i, value);
                i++;
            }

			rf.aduFrame = queueItemPTR;
			rf.isEmpty = 0;
            rf.targetAddress = Convert.ToByte(targetAddress);
            WatbusAPI.WriteToQueue(ref rf);
            if (WatbusAPI.isDebugging == true)
            {
                DebugLog.WriteLogLine("WatbusRequestAPI: WatBusReadSingleReq");
                DebugLog.WriteLogLine("    targetAddress: " + targetAddress);
                DebugLog.WriteLogLine();
            }



        }

        /// <summary>
        /// Six header bytes followed by the raw value bytes. For example, memberValue {0x01, 0x2C}
        /// gives an 8-byte frame: [unicast request, write function, class, member, instance,
        /// representation, 0x01, 0x2C].
        /// </summary>
        public static void WatBusWriteSingleReq(int targetAddress, int classID, int memberID, int instanceID, int memberRepresentation, byte[] memberValue, Boolean SendAsCelsius)
        {

            WatbusAppLibrary.FrameStructures.ReqAduFrame rf = new WatbusAppLibrary.FrameStructures.ReqAduFrame();
            // The frame size depends on memberValue.Length. A null memberValue throws
            // NullReferenceException here, before anything is built. An empty array gives a
            // six-byte frame with no value bytes.
            rf.aduFrameSize = (ushort)(6 + memberValue.Length);
            byte[] frameBytes = new byte[rf.aduFrameSize];

            frameBytes[0] = Convert.ToByte(WatbusEnumerations.AduFrameType.UnicastRequest);
            // SendAsCelsius only picks the function code in byte 1; the value bytes are copied
            // unchanged either way.
            if (SendAsCelsius)
            {
                frameBytes[1] = Convert.ToByte(WatbusEnumerations.WatbusFunction.WatbusFunctionWriteSingleC);
            }
            else
            {
                frameBytes[1] = Convert.ToByte(WatbusEnumerations.WatbusFunction.WatbusFunctionWriteSingle);
            }
            frameBytes[2] = Convert.ToByte(classID);
            frameBytes[3] = Convert.ToByte(memberID);
            frameBytes[4] = Convert.ToByte(instanceID);
            // The representation byte comes right before the value bytes. The value is copied
            // exactly as given, with no byte-order change in this method.
            frameBytes[5] = Convert.ToByte(memberRepresentation);
            // Copying starts at offset 6, the first byte after the header. It ends at 6 plus
            // memberValue.Length, which equals the array length, so the array is filled exactly.
            int i = 6;
            foreach(byte b in memberValue)
            {
                frameBytes[i] = b;
                i++;
            }
            IntPtr queueItemPTR = (IntPtr)0;
            queueItemPTR = Marshal.AllocHGlobal(frameBytes.Length);
            // The same counter is reset to 0 because it now indexes the unmanaged block instead of
            // the array.
            i = 0;
            foreach (byte value in frameBytes)
            {
                Marshal.WriteByte(queueItemPTR, i, value);
                i++;
            }

			rf.aduFrame = queueItemPTR;
			rf.isEmpty = 0;
            rf.targetAddress = Convert.ToByte(targetAddress);
            WatbusAPI.WriteToQueue(ref rf);
            if (WatbusAPI.isDebugging == true)
            {
                DebugLog.WriteLogLine("WatbusRequestAPI: WatBusWriteSingleReqCelsius");
                DebugLog.WriteLogLine("    targetAddress: " + targetAddress);
                DebugLog.WriteLogLine();
            }

        }

        /// <summary>
        /// All UI structure requests share one function code, and byte 2 picks the query. Here the
        /// layout is [unicast request, UI structure, setup page order subcode, interfaceSet].
        /// </summary>
        public static void WatBusSetupPageOrderReq(int targetAddress, int interfaceSet)
        {

            WatbusAppLibrary.FrameStructures.ReqAduFrame rf = new WatbusAppLibrary.FrameStructures.ReqAduFrame();
            rf.aduFrameSize = (ushort)4;
            byte[] frameBytes = new byte[rf.aduFrameSize];

            frameBytes[0] = Convert.ToByte(WatbusEnumerations.AduFrameType.UnicastRequest);
            // The function code stays the same across all the UI builders below; only the subcode
            // and the trailing IDs change.
            frameBytes[1] = Convert.ToByte(WatbusEnumerations.WatbusFunction.WatbusFunctionUIStructure);
            frameBytes[2] = Convert.ToByte(WatbusEnumerations.WatBusUISubCode.UISubcodeSetupPageOrder);
            frameBytes[3] = Convert.ToByte(interfaceSet);

            IntPtr queueItemPTR = (IntPtr)0;
            queueItemPTR = Marshal.AllocHGlobal(frameBytes.Length);
            int i = 0;
            foreach (byte value in frameBytes)
            {
                Marshal.WriteByte(queueItemPTR, i, value);
                i++;
            }

			rf.aduFrame = queueItemPTR;
			rf.isEmpty = 0;

            rf.targetAddress = Convert.ToByte(targetAddress);
            WatbusAPI.WriteToQueue(ref rf);
            if (WatbusAPI.isDebugging == true)
            {
                DebugLog.WriteLogLine("WatbusRequestAPI: WatBusSetupPageOrderReq");
                DebugLog.WriteLogLine("    targetAddress: " + targetAddress);
                DebugLog.WriteLogLine();
            }

        }




        /// <summary>
        /// Asks for the page list of an interface set. The layout matches the setup page order
        /// request except for the subcode.
        /// </summary>
        public static void WatBusListOfPagesReq(int targetAddress, int interfaceSet)
        {

            WatbusAppLibrary.FrameStructures.ReqAduFrame rf = new WatbusAppLibrary.FrameStructures.ReqAduFrame();
            rf.aduFrameSize = (ushort)4;
            byte[] frameBytes = new byte[rf.aduFrameSize];

            frameBytes[0] = Convert.ToByte(WatbusEnumerations.AduFrameType.UnicastRequest);
            frameBytes[1] = Convert.ToByte(WatbusEnumerations.WatbusFunction.WatbusFunctionUIStructure);
            frameBytes[2] = Convert.ToByte(WatbusEnumerations.WatBusUISubCode.UISubcodePageList);
            frameBytes[3] = Convert.ToByte(interfaceSet);

            IntPtr queueItemPTR = (IntPtr)0;
            queueItemPTR = Marshal.AllocHGlobal(frameBytes.Length);
            int i = 0;
            foreach (byte value in frameBytes)
            {
                Marshal.WriteByte(queueItemPTR, i, value);
                i++;
            }

			rf.aduFrame = queueItemPTR;
			rf.isEmpty = 0;

            rf.targetAddress = Convert.ToByte(targetAddress);
            WatbusAPI.WriteToQueue(ref rf);
            if (WatbusAPI.isDebugging == true)
            {
                DebugLog.WriteLogLine("WatbusRequestAPI: WatBusListOfPagesReq");
                DebugLog.WriteLogLine("    targetAddress: " + targetAddress);
                DebugLog.WriteLogLine();
            }

        }
        
        

        /// <summary>
        /// Byte 3 holds a pageID instead of an interface set, so this request names a page without
        /// saying which interface set it belongs to.
        /// </summary>
        public static void WatBusPageNameReq(int targetAddress, int pageID)
        {

            WatbusAppLibrary.FrameStructures.ReqAduFrame rf = new WatbusAppLibrary.FrameStructures.ReqAduFrame();
            rf.aduFrameSize = (ushort)4;
            byte[] frameBytes = new byte[rf.aduFrameSize];

            frameBytes[0] = Convert.ToByte(WatbusEnumerations.AduFrameType.UnicastRequest);
            frameBytes[1] = Convert.ToByte(WatbusEnumerations.WatbusFunction.WatbusFunctionUIStructure);
            frameBytes[2] = Convert.ToByte(WatbusEnumerations.WatBusUISubCode.UISubcodePageName);
            // pageID uses the same byte slot that interfaceSet uses in the list requests.
            frameBytes[3] = Convert.ToByte(pageID);

            IntPtr queueItemPTR = (IntPtr)0;
            queueItemPTR = Marshal.AllocHGlobal(frameBytes.Length);
            int i = 0;
            foreach (byte value in frameBytes)
            {
                Marshal.WriteByte(queueItemPTR, i, value);
                i++;
            }

			rf.aduFrame = queueItemPTR;
			rf.isEmpty = 0;

            rf.targetAddress = Convert.ToByte(targetAddress);
            WatbusAPI.WriteToQueue(ref rf);
            if (WatbusAPI.isDebugging == true)
            {
                DebugLog.WriteLogLine("WatbusRequestAPI: WatBusPageNameReq");
                DebugLog.WriteLogLine("    targetAddress: " + targetAddress);
                DebugLog.WriteLogLine();
            }

        }
        
        
        /// <summary>
        /// Five bytes, with interfaceSet at offset 3 and pageID at offset 4. For example, interface
        /// set 1 and page 2 give [unicast request, UI structure, menu list subcode, 1, 2].
        /// </summary>
        public static void WatBusListOfMenusReq(int targetAddress, int interfaceSet, int pageID)
        {

            WatbusAppLibrary.FrameStructures.ReqAduFrame rf = new WatbusAppLibrary.FrameStructures.ReqAduFrame();
            rf.aduFrameSize = (ushort)5;
            byte[] frameBytes = new byte[rf.aduFrameSize];

            frameBytes[0] = Convert.ToByte(WatbusEnumerations.AduFrameType.UnicastRequest);
            frameBytes[1] = Convert.ToByte(WatbusEnumerations.WatbusFunction.WatbusFunctionUIStructure);
            frameBytes[2] = Convert.ToByte(WatbusEnumerations.WatBusUISubCode.UISubcodeMenuList);
            frameBytes[3] = Convert.ToByte(interfaceSet);
            frameBytes[4] = Convert.ToByte(pageID);

            IntPtr queueItemPTR = (IntPtr)0;
            queueItemPTR = Marshal.AllocHGlobal(frameBytes.Length);
            int i = 0;
            foreach (byte value in frameBytes)
            {
                Marshal.WriteByte(queueItemPTR, i, value);
                i++;
            }

			rf.aduFrame = queueItemPTR;
			rf.isEmpty = 0;

            rf.targetAddress = Convert.ToByte(targetAddress);
            WatbusAPI.WriteToQueue(ref rf);
            if (WatbusAPI.isDebugging == true)
            {
                DebugLog.WriteLogLine("WatbusRequestAPI: WatBusListOfMenusReq");
                DebugLog.WriteLogLine("    targetAddress: " + targetAddress);
                DebugLog.WriteLogLine();
            }

        }
        
        
        
        
        /// <summary>
        /// Four bytes with menuID at offset 3 and no interface set, the same shape as the page name
        /// request.
        /// </summary>
        public static void WatBusMenuNameReq(int targetAddress, int menuID)
        {

            WatbusAppLibrary.FrameStructures.ReqAduFrame rf = new WatbusAppLibrary.FrameStructures.ReqAduFrame();
            rf.aduFrameSize = (ushort)4;
            byte[] frameBytes = new byte[rf.aduFrameSize];

            frameBytes[0] = Convert.ToByte(WatbusEnumerations.AduFrameType.UnicastRequest);
            frameBytes[1] = Convert.ToByte(WatbusEnumerations.WatbusFunction.WatbusFunctionUIStructure);
            frameBytes[2] = Convert.ToByte(WatbusEnumerations.WatBusUISubCode.UISubcodeMenuName);
            frameBytes[3] = Convert.ToByte(menuID);

            IntPtr queueItemPTR = (IntPtr)0;
            queueItemPTR = Marshal.AllocHGlobal(frameBytes.Length);
            int i = 0;
            foreach (byte value in frameBytes)
            {
                Marshal.WriteByte(queueItemPTR, i, value);
                i++;
            }

			rf.aduFrame = queueItemPTR;
			rf.isEmpty = 0;

            rf.targetAddress = Convert.ToByte(targetAddress);
            WatbusAPI.WriteToQueue(ref rf);
            if (WatbusAPI.isDebugging == true)
            {
                DebugLog.WriteLogLine("WatbusRequestAPI: WatBusPageNameReq");
                DebugLog.WriteLogLine("    targetAddress: " + targetAddress);
                DebugLog.WriteLogLine();
            }

        }

        /// <summary>
        /// Five bytes, with interfaceSet at offset 3 and menuID at offset 4, the same order as the
        /// menu list request uses for its page.
        /// </summary>
        public static void WatBusMenusInstanceReq(int targetAddress, int interfaceSet, int menuID)
        {

            WatbusAppLibrary.FrameStructures.ReqAduFrame rf = new WatbusAppLibrary.FrameStructures.ReqAduFrame();
            rf.aduFrameSize = (ushort)5;
            byte[] frameBytes = new byte[rf.aduFrameSize];

            frameBytes[0] = Convert.ToByte(WatbusEnumerations.AduFrameType.UnicastRequest);
            frameBytes[1] = Convert.ToByte(WatbusEnumerations.WatbusFunction.WatbusFunctionUIStructure);
            frameBytes[2] = Convert.ToByte(WatbusEnumerations.WatBusUISubCode.UISubcodeMenuInstances);
            frameBytes[3] = Convert.ToByte(interfaceSet);
            frameBytes[4] = Convert.ToByte(menuID);

            IntPtr queueItemPTR = (IntPtr)0;
            queueItemPTR = Marshal.AllocHGlobal(frameBytes.Length);
            int i = 0;
            foreach (byte value in frameBytes)
            {
                Marshal.WriteByte(queueItemPTR, i, value);
                i++;
            }

			rf.aduFrame = queueItemPTR;
			rf.isEmpty = 0;

            rf.targetAddress = Convert.ToByte(targetAddress);
            WatbusAPI.WriteToQueue(ref rf);
            if (WatbusAPI.isDebugging == true)
            {
                DebugLog.WriteLogLine("WatbusRequestAPI: WatBusMenusInstanceReq");
                DebugLog.WriteLogLine("    targetAddress: " + targetAddress);
                DebugLog.WriteLogLine();
            }

        }

        /// <summary>
        /// Six bytes: interfaceSet, menuID and menuInstanceID fill offsets 3, 4 and 5. This is the
        /// longest of the fixed-size UI requests.
        /// </summary>
        public static void WatBusMenusElementListReq(int targetAddress, int interfaceSet, int menuID, int menuInstanceID)
        {

            WatbusAppLibrary.FrameStructures.ReqAduFrame rf = new WatbusAppLibrary.FrameStructures.ReqAduFrame();
            rf.aduFrameSize = (ushort)6;
            byte[] frameBytes = new byte[rf.aduFrameSize];

            frameBytes[0] = Convert.ToByte(WatbusEnumerations.AduFrameType.UnicastRequest);
            frameBytes[1] = Convert.ToByte(WatbusEnumerations.WatbusFunction.WatbusFunctionUIStructure);
            frameBytes[2] = Convert.ToByte(WatbusEnumerations.WatBusUISubCode.UISubcodeElementsList);
            frameBytes[3] = Convert.ToByte(interfaceSet);
            frameBytes[4] = Convert.ToByte(menuID);
            // All three IDs must fit in a byte; any value outside 0 to 255 throws
            // OverflowException and nothing is queued.
            frameBytes[5] = Convert.ToByte(menuInstanceID);

            IntPtr queueItemPTR = (IntPtr)0;
            queueItemPTR = Marshal.AllocHGlobal(frameBytes.Length);
            int i = 0;
            foreach (byte value in frameBytes)
            {
                Marshal.WriteByte(queueItemPTR, i, value);
                i++;
            }

			rf.aduFrame = queueItemPTR;
			rf.isEmpty = 0;

            rf.targetAddress = Convert.ToByte(targetAddress);
            WatbusAPI.WriteToQueue(ref rf);
            if (WatbusAPI.isDebugging == true)
            {
                DebugLog.WriteLogLine("WatbusRequestAPI: WatBusListOfMenusReq");
                DebugLog.WriteLogLine("    targetAddress: " + targetAddress);
                DebugLog.WriteLogLine();
            }

        }












        /// <summary>
        /// Builds a five-byte header [request type, write function, class, instance, member count],
        /// followed by one block per member: [member ID, representation, value bytes]. The arrays
        /// memberID, memberRepresentation and memberValue are read in parallel for indices 0 to
        /// numberOfMembers minus 1, so each must hold at least that many entries.
        /// </summary>
        public static void WatBusWriteClassReq(int targetAddress, int classID, int instanceID, int numberOfMembers, int[] memberID, int[] memberRepresentation, byte[][] memberValue, Boolean SendAsCelsius)
        {

            // The argument check and all building steps run inside this try. The catch after the
            // body rethrows, so when anything throws before WriteToQueue, no frame is queued and
            // the exception reaches the caller.
            try
            {


                // Zero members is rejected, which would otherwise leave a frame made only of the
                // five-byte header.
                if (numberOfMembers == 0)
                {
                    throw new ArgumentException("Exception in WatbusRequestAPI.WatBusWriteClassReqCelsius because the number of members is set to zero.", "numberOfMembers");
                }


                WatbusAppLibrary.FrameStructures.ReqAduFrame rf = new WatbusAppLibrary.FrameStructures.ReqAduFrame();


                // The length is 5 header bytes plus 2 per member (ID and representation), plus
                // each value's length. For example, two members with values of 2 and 4 bytes give
                // 5 + 4 = 9, then 9 + 2 + 4 = 15.
                int pduLength = 5 + (2 * numberOfMembers);
                for (int i = 0; i < numberOfMembers; i++)
                {
                    // A null entry in memberValue, or fewer entries than numberOfMembers, throws
                    // here and ends in the catch.
                    pduLength = pduLength + memberValue[i].Length;
                }
                rf.aduFrameSize = (ushort)pduLength;


                byte[] frameBytes = new byte[rf.aduFrameSize];

                frameBytes[0] = Convert.ToByte(WatbusEnumerations.AduFrameType.UnicastRequest);
                if (SendAsCelsius)
                {
                    frameBytes[1] = Convert.ToByte(WatbusEnumerations.WatbusFunction.WatbusFunctionWriteClassC);
                }
                else
                {
                    frameBytes[1] = Convert.ToByte(WatbusEnumerations.WatbusFunction.WatbusFunctionWriteClass);
                }
                frameBytes[2] = Convert.ToByte(classID);
                frameBytes[3] = Convert.ToByte(instanceID);
                // The member count goes out as a single byte, so more than 255 members throws
                // OverflowException here.
                frameBytes[4] = Convert.ToByte(numberOfMembers);
                // j is the running write offset and starts just past the header. With the 15-byte
                // example, member 0 gets its ID at 5, its representation at 6 and its value at 7
                // to 8; member 1 gets 9, 10 and 11 to 14; j finishes at 15, equal to the array
                // length.
                int j = 5;
                for (int k = 0; k < numberOfMembers; k++)
                {
                    frameBytes[j] = Convert.ToByte(memberID[k]);
                    j++;
                    frameBytes[j] = Convert.ToByte(memberRepresentation[k]);
                    j++;

                    // The value bytes are copied as given and directly follow that member's
                    // representation byte, with no length byte of their own.
                    foreach (byte b in memberValue[k])
                    {
                        frameBytes[j] = b;
                        j++;
                    }
                }



                // The parameters are parsed from the finished frame bytes before the copy, so they
                // describe exactly the bytes that are queued.
                Parameter[] parameters = Parameter.ParseFrameOfBytes(frameBytes);

                IntPtr queueItemPTR = (IntPtr)0;
                queueItemPTR = Marshal.AllocHGlobal(frameBytes.Length);
                // j is reused and reset to 0 so it indexes the unmanaged block from its start.
                j = 0;
                foreach (byte value in frameBytes)
                {
                    Marshal.WriteByte(queueItemPTR, j, value);
                    j++;
                }

				rf.aduFrame = queueItemPTR;
				rf.isEmpty = 0;

                rf.targetAddress = Convert.ToByte(targetAddress);
                // Unlike the other builders, this one uses the WriteToQueue overload that also
                // takes the parsed parameters along with the frame.
                WatbusAPI.WriteToQueue(ref rf, parameters);
                if (WatbusAPI.isDebugging == true)
                {
                    DebugLog.WriteLogLine("WatbusRequestAPI: WatBusWriteClassReq");
                    DebugLog.WriteLogLine("    targetAddress: " + targetAddress);
                    DebugLog.WriteLogLine();
                }

            }
            catch {
                throw;
            }

        }

    }


}
