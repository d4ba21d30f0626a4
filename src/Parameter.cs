/*
 * Converts device-bus parameter frames to and from typed values keyed by class, instance and
 * member IDs. ParseFrameOfBytes reads the function code at byte 1 and picks a layout. A
 * single-member frame has one record. A class frame has a count at byte 4 followed by repeated
 * member/type/value records. ParseValue decodes each value by its type byte and advances a shared
 * index to the next record. The compose path runs the other way: ComposeValue encodes each value
 * with the same per-type layouts, and ComposeSingleWrite or ComposeClassWrite prepend the header
 * bytes. Lookup and equality helpers match parameters by their IDs, type and boxed value.
 */
using System;
using System.Text;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR
{
	/// <summary>
	/// Holds one parameter: its three IDs, a data-type byte, the decoded value boxed as an object,
	/// and display attributes the codec itself does not use.
	/// </summary>
	public class Parameter
	{
        /// <summary>
        /// Thrown when a type byte has no case in ValueLength, ComposeValue or getValueString; when
        /// raised inside the compose helpers it arrives wrapped in a plain Exception.
        /// </summary>
        public class UnknownDataRepresentationException : Exception
        {
            public UnknownDataRepresentationException(string ExceptionMessage)
                : base(ExceptionMessage)
            { }

        }
        /// <summary>
        /// Thrown when a function code is not in the switch of the parse or compose entry points.
        /// </summary>
        public class UnknownFunctionCodeException : Exception
        {
            public UnknownFunctionCodeException(string ExceptionMessage)
                : base(ExceptionMessage)
            { }

        }
		#region Fields

		/// <summary>
		/// The three IDs are single bytes, so each ranges 0 to 255, and they are the key used by
		/// FindParameter, IsIn and Equals.
		/// </summary>
		private byte parameterClassID;
		private byte parameterInstanceID;
		private byte parameterMemberID;

		/// <summary>
		/// Selects the wire layout and the boxed runtime type of parameterValue, so the two must be
		/// kept consistent; getValueString unboxes by exact type.
		/// </summary>
		private byte parameterDataType;
		private object parameterValue;

		//App specific attributes
		private string parameterMemberName;
		/// <summary>
		/// These fields are only stored and returned here; no parse, compose or comparison method
		/// reads them.
		/// </summary>
		private bool parameterSendAsC;
		private int parameterTargetAddress;
		private string parameterPageName;
		private string parameterMenuName;
		private int parameterNumberOfMembers;

		#endregion

		#region Constructor and other public static methods

		/// <summary>
		/// Defaults give all-zero IDs, type 0 and a null value; type 0 has no case in
		/// getValueString, but ToString still works because it checks for a null value first.
		/// </summary>
		public Parameter()
		{
			setClassID(0);
			setInstanceID(0);
			setMemberID(0);
			setDataType(0);
			setValue(null);

			//App specific attributes
			setMemberName("Unknown");
			setSendAsC(false);
			setTargetAddress(0);
			setPageName("");
			setMenuName("");
			setNumberOfMembers(0);
		}

		//Gets an array of bytes and returns an array of Parameters.
		//The first two bytes are Req_Res and FunctionCode, respectively.
		public static Parameter[] ParseFrameOfBytes(byte[] Data)
		{
			// A null frame yields null rather than an exception; a frame shorter than two bytes
			// throws IndexOutOfRangeException when byte 1 is read.
			if(Data == null)
				return null;

			// Byte 0 (Req_Res) is not read during parsing; only byte 1 decides the layout.
			byte FunctionCode = Data[1];
			int NumberOfParameters = GetNumberOfParameters(FunctionCode, ref Data);

			// The array is sized before parsing; a class frame whose count byte is 0 returns an
			// empty array.
			Parameter[] parameterArray = new Parameter[NumberOfParameters];
            switch (FunctionCode)
			{
				case(0x03):
				case(0x04):
				case(0x13):
				case(0x14):
                    parseSingleWrite(ref parameterArray, ref Data);
					break;
				
				case(0x05):
				case(0x0a):
				case(0x15):
				case(0x1a):
                    parseClass(ref parameterArray, ref Data);
                    break;

				default:
					throw new UnknownFunctionCodeException("Unknown function code '" + FunctionCode + "' in Parameter.ParseFrameOfBytes method.");
			}
			return parameterArray;
		}

		/// <summary>
		/// Single-member codes always give one record, while class codes take the count from byte
		/// 4, so a class frame must be at least five bytes long before any record is read.
		/// </summary>
		private static int GetNumberOfParameters(byte FunctionCode, ref byte[] DataArray)
		{
			int NumberOfParameters = 0;

			switch (FunctionCode)
			{
				case(0x03):
				case(0x04):
				case(0x13):
				case(0x14):
					NumberOfParameters = 1;
					break;
				
				case(0x05):
				case(0x0a):
				case(0x15):
				case(0x1a):
					NumberOfParameters = DataArray[4];
					break;

				default:
					NumberOfParameters = 0;
					throw new UnknownFunctionCodeException("Unknown function code '" + FunctionCode + "' in Parameter.GetNumberOfParameters method.");
			}
			return NumberOfParameters;
		}

		/// <summary>
		/// Fills parameterArray[0] from a frame laid out as Req_Res, code, class, member, instance,
		/// type, value; any failure is logged to the console and rethrown as a plain Exception
		/// carrying the inner message.
		/// </summary>
		private static void parseSingleWrite(ref Parameter[] parameterArray, ref byte[] Data)
		{
			try
			{
				if(parameterArray == null || Data == null)
					throw new ArgumentNullException("One or more input values are null in Parameter.ParseSingleWrite method.");

				//Frame of bytes sent by the hand held
				byte ClassID = 0;
				byte InstanceID = 0;
				byte MemberID = 0;
				byte DataType = 0;
				object Value = null;

                // In this layout the member ID comes before the instance ID, which is the reverse
                // of the class-frame header.
                ClassID = Data[2];
                MemberID = Data[3];
                InstanceID = Data[4];
                DataType = Data[5];

                // The value starts at byte 6; after ParseValue the index is past the value, but
                // the single-record path does not use it further.
                int DataValueIndex = 6;
				Value = ParseValue( DataType, Data, ref DataValueIndex );

                parameterArray[0] = new Parameter();
                parameterArray[0].setClassID(ClassID);
                parameterArray[0].setMemberID(MemberID);
                parameterArray[0].setInstanceID(InstanceID);
                parameterArray[0].setDataType(DataType);
                parameterArray[0].setValue(Value);
			}
			catch(Exception Error)
			{
				Console.WriteLine(Error.Message);
				throw new Exception("Error in Parameter.ParseSingleWrite method:" + Error.Message);
			}
		}

        /// <summary>
        /// Decodes a class frame in which one class/instance header is shared by several
        /// member/type/value records, read one after another with the same running index.
        /// </summary>
        private static void parseClass(ref Parameter[] parameterArray, ref byte[] Data)
		{
			//Frame of bytes sent by the hand held
			byte ClassID = 0;
			byte InstanceID = 0;
			byte MemberID = 0;
			byte DataType = 0;
			object Value = null;

			try
			{
				if(parameterArray == null || Data == null)
					throw new ArgumentNullException("One or more input values are null in Parameter.ParseClassWrite method.");
				
				// Header is Req_Res, code, class, instance and the count at byte 4, so the first
				// record begins at byte 5.
				int DataValueIndex = 5;
				ClassID = Data[2];
				InstanceID = Data[3];
				for(int ParameterIndex = 0; ParameterIndex < parameterArray.Length; ParameterIndex ++)
				{
					// Each record begins with a member byte and then a type byte, and ParseValue
					// moves the index past the value. For example, records 0x01/0x03/[0x00,0x64]
					// and 0x02/0x01/[0x05] take 4 and 3 bytes, which puts the second record at
					// index 9.
					MemberID = Data[DataValueIndex ++];
					DataType = Data[DataValueIndex ++];
					Value = ParseValue( DataType, Data, ref DataValueIndex );

					parameterArray[ParameterIndex] = new Parameter();
					parameterArray[ParameterIndex].setClassID(ClassID);
					parameterArray[ParameterIndex].setInstanceID(InstanceID);
					parameterArray[ParameterIndex].setMemberID(MemberID);
					parameterArray[ParameterIndex].setDataType(DataType);
					parameterArray[ParameterIndex].setValue(Value);
				}
			}
			catch(Exception Error)
			{
				Console.WriteLine(Error.Message);
				// The message includes the IDs of the record being parsed when the failure
				// happened, so a broken frame can be traced to a specific member.
				throw new Exception( "Error in Parameter.ParseClassWrite method (classID = " + ClassID + ", memberID = " + MemberID + ", instanceID = " + InstanceID + "):" + Error.Message);
			}
		}

		/// <summary>
		/// Decodes one value of the given type starting at DataValueIndex, then moves the index
		/// past every byte the value used so class-frame parsing can continue.
		/// </summary>
		private static object ParseValue(byte DataType, byte[] DataValue, ref int DataValueIndex)
		{
			object Value = null;

			switch(DataType)
			{
				case(0x01):
                    //Get the raw data bytes
                    byte unsignedSINT8 = DataValue[DataValueIndex];

                    //Form the value from the raw values
                    Value = unsignedSINT8;

					// The advance always equals the bytes consumed; a wrong step would misalign
					// every following record in a class frame.
					DataValueIndex += 1;
					break;

				case(0x02):
                    //Get the raw data bytes
                    sbyte _SINT8 = (sbyte)DataValue[DataValueIndex];

                    //Form the value from the raw values
                    Value = _SINT8;

					DataValueIndex += 1;
					break;
				
				// Multi-byte values are copied out and then reordered by the shared byte-order
				// helper before BitConverter reads them in machine order.
				case(0x03):
					//Get the raw data bytes
					byte[] unsignedSINT16 = new byte[2];
					unsignedSINT16[0] = DataValue[DataValueIndex];
					unsignedSINT16[1] = DataValue[DataValueIndex + 1];

                    //Form the value from the raw values
                    unsignedSINT16 = getValue_ConvertBEndianToLEndian(unsignedSINT16);

					Value = BitConverter.ToUInt16(unsignedSINT16, 0);

					DataValueIndex += 2;
					break;

				case(0x04):
					//Get the raw data bytes
					byte[] _SINT16 = new byte[2];
					_SINT16[0] = DataValue[DataValueIndex];
					_SINT16[1] = DataValue[DataValueIndex + 1];

                    //Form the value from the raw values
                    _SINT16 = getValue_ConvertBEndianToLEndian(_SINT16);

					// The bits are read as unsigned and then cast to Int16, which in the default
					// unchecked context keeps the bit pattern, so 0xFFFF becomes -1.
					Value = (Int16)BitConverter.ToUInt16(_SINT16, 0);

					DataValueIndex += 2;
					break;

				case(0x05):
					//Get the raw data bytes
					byte[] unsignedSINT32 = new byte[4];
					unsignedSINT32[0] = DataValue[DataValueIndex];
					unsignedSINT32[1] = DataValue[DataValueIndex + 1];
					unsignedSINT32[2] = DataValue[DataValueIndex + 2];
					unsignedSINT32[3] = DataValue[DataValueIndex + 3];

                    //Form the value from the raw values
                    unsignedSINT32 = getValue_ConvertBEndianToLEndian(unsignedSINT32);

					Value = (UInt32)BitConverter.ToUInt32(unsignedSINT32, 0);

					DataValueIndex += 4;
					break;

				case(0x06):
					//Get the raw data bytes
					byte[] _SINT32 = new byte[4];
					_SINT32[0] = DataValue[DataValueIndex];
					_SINT32[1] = DataValue[DataValueIndex + 1];
					_SINT32[2] = DataValue[DataValueIndex + 2];
					_SINT32[3] = DataValue[DataValueIndex + 3];

                    //Form the value from the raw values
                    _SINT32 = getValue_ConvertBEndianToLEndian(_SINT32);

					// This is the same reinterpretation as the 16-bit case: 0xFFFFFFFF becomes -1
					// as an Int32.
					Value = (Int32)BitConverter.ToUInt32(_SINT32, 0);

					DataValueIndex += 4;
					break;

				case(0x08):
					//Get the raw data bytes
					byte[] floatValue = new byte[4];
					floatValue[0] = DataValue[DataValueIndex];
					floatValue[1] = DataValue[DataValueIndex + 1];
					floatValue[2] = DataValue[DataValueIndex + 2];
					floatValue[3] = DataValue[DataValueIndex + 3];

                    //Form the value from the raw values
                    floatValue = getValue_ConvertBEndianToLEndian(floatValue);

					Value = (float)BitConverter.ToSingle(floatValue, 0);

					DataValueIndex += 4;
					break;

				// A boolean takes two bytes, and only the second is kept as the value; the first
				// byte is skipped, and ComposeValue writes 0x01 there.
				case(0x07):
					//Get the raw data bytes
					byte BOOLValue = DataValue[DataValueIndex + 1];

					//Form the value from the raw values for this object
                    Value = BOOLValue;

					DataValueIndex += 2;
					break;

                // An enum value is three bytes: a leading byte that is skipped (ComposeValue
                // writes 0x01), then two value bytes, boxed as Int16.
                case (0x0f):
                    //Get the raw data bytes
                    byte[] enumNumericValue = new byte[2];
                    enumNumericValue[0] = DataValue[DataValueIndex + 1];
                    enumNumericValue[1] = DataValue[DataValueIndex + 2];

                    //Form the value from the raw values
                    enumNumericValue = getValue_ConvertBEndianToLEndian(enumNumericValue);

                    Value = (Int16)BitConverter.ToUInt16(enumNumericValue, 0);

                    DataValueIndex += 3;
                    break;
				
				// The length byte counts the trailing terminator, so length-1 characters are read
				// and the terminator is dropped. For example [4,'a','b','c',0] gives "abc" and
				// advances the index by 5.
				case(0x09):
					//Get byte length
					int stringLength = DataValue[DataValueIndex];

					//Get the raw data bytes
					char[] stringValue = new char[stringLength - 1];
					for(int stringIndex = 0; stringIndex < stringValue.Length; stringIndex ++)
						stringValue[stringIndex] = (char)DataValue[DataValueIndex + 1 + stringIndex];	//avoid terminator

					//Form the value from the raw values
                    Value = "";
					for(int stringIndex = 0; stringIndex < stringValue.Length; stringIndex ++)
                        Value += stringValue[stringIndex].ToString();

					DataValueIndex += stringLength + 1;
					break;

				// A count byte is followed by that many bytes.
				case(0x0a):
					//Get byte length
					int arrayLength = DataValue[DataValueIndex];

					//Get the raw data bytes
					byte[] arrayValue = new byte[arrayLength];
					for(int arrayIndex = 0; arrayIndex < arrayValue.Length; arrayIndex ++)
						arrayValue[arrayIndex] = DataValue[DataValueIndex + 1 + arrayIndex];

					//Form the value from the raw values
                    Value = arrayValue.Length > 0 ? arrayValue[0].ToString() : "";
					// The first byte is turned into a string and each further byte is appended to
					// it. For example [3,10,20,30] gives "10, 20, 30", which is the form
					// ComposeValue splits on commas.
					for(int arrayIndex = 1; arrayIndex < arrayValue.Length; arrayIndex ++)
                        Value += ", " + arrayValue[arrayIndex];

					DataValueIndex += arrayLength + 1;
					break;

				// Type 0x0b carries no data and leaves the index where it is.
				case(0x0b):
					Value = null;
					break;

				case(0x0c):
					//Get the raw data bytes
					string MACAddress = "";

                    // Three bytes are joined with ", ", for example "192, 168, 1"; ComposeValue
                    // strips the commas and splits on spaces to reverse this.
                    MACAddress += DataValue[DataValueIndex] + ", " + DataValue[DataValueIndex + 1] + ", " + DataValue[DataValueIndex + 2];

					//Form the value from the raw values
					Value = MACAddress;

					DataValueIndex += 3;
					break;

				case(0x0d):
					//Get the raw data bytes
					string IPAddress = "";

                    IPAddress += DataValue[DataValueIndex] + ", " + DataValue[DataValueIndex + 1] + ", " + DataValue[DataValueIndex + 2];

					//Form the value from the raw values
					Value = IPAddress;

					DataValueIndex += 3;
					break;

				// A count byte N is followed by N groups of four bytes. Each group is joined by
				// spaces and groups are separated by ", ", so N=2 gives "1 2 3 4, 5 6 7 8" and the
				// index moves 9 bytes.
				case(0x0e):
					//Get byte length
					int intArrayLength = DataValue[DataValueIndex];

					//Get the raw data bytes
					string[] intArrayValue = new string[intArrayLength];
					for(int intArrayIndex = 0; intArrayIndex < intArrayValue.Length; intArrayIndex ++)
						intArrayValue[intArrayIndex] = 
							DataValue[DataValueIndex + intArrayIndex * 4 + 1] + " " +
							DataValue[DataValueIndex + intArrayIndex * 4 + 2] + " " +
							DataValue[DataValueIndex + intArrayIndex * 4 + 3] + " " +
							DataValue[DataValueIndex + intArrayIndex * 4 + 4];

					//Form the value from the raw values
                    Value = intArrayValue.Length > 0 ? intArrayValue[0] : "";
					for(int intArrayIndex = 1; intArrayIndex < intArrayValue.Length; intArrayIndex ++)
                        Value += ", " + intArrayValue[intArrayIndex];

					DataValueIndex += intArrayLength * 4 + 1;
					break;

				case(0xFF):
					Value = null;
					break;
			}

			// A type byte with no case here returns null without moving the index, which differs
			// from ValueLength and ComposeValue, where such a type throws.
			return Value;
		}


        /// <summary>
        /// getValue_ConvertBEndianToLEndian
        /// </summary>
        private static byte[] getValue_ConvertBEndianToLEndian(byte[] Value)
        {
            // Copies the bytes into a fresh array so the utility gets its own buffer and not the
            // caller's; the boxing round trip keeps each byte value unchanged.
            byte[] unsignedValue = new byte[Value.Length];
            byte[] _value = new byte[Value.Length];
            
            int index = 0;
            foreach (byte valueByte in Value)
            {
                //force unsigned
                object valueObject = valueByte;
                unsignedValue[index] = (byte)valueObject;
                index ++;
            }

            // Both this helper and getValue_ConvertLEndianToBEndian call the same library routine,
            // so parsing and composing apply the same reordering.
            _value = WatbusAppLibrary.Utilities.ConvertBEndianToLEndian(unsignedValue);

            return _value;
        }

		/// <summary>
		/// Returns null when the array is null or when Req_Res or the function code is zero.
		/// Accepted single codes are 0x03, 0x04 and 0x14, and class codes are 0x05, 0x0a and 0x1a;
		/// 0x13 and 0x15, which the parser accepts, throw here.
		/// </summary>
		public static byte[] ComposeFrameOfBytes(byte Req_Res, byte FunctionCode, Parameter[] parameterArray)
		{
			if(parameterArray == null || Req_Res == 0 || FunctionCode == 0)
				return null;

			byte[] Data = null;

            switch (FunctionCode)
			{
				case(0x03):
				case(0x04):
				case(0x14):
					// For a single-member code only the first element is encoded and any later
					// elements are ignored.
					Parameter parameterObject = parameterArray[0];
					ComposeSingleWrite(Req_Res, FunctionCode, ref parameterObject, ref Data);
					break;
				
				case(0x05):
				case(0x0a):
				case(0x1a):
                    ComposeClassWrite(Req_Res, FunctionCode, ref parameterArray, ref Data);
                    break;

				default:
					throw new UnknownFunctionCodeException("Unknown function code '" + FunctionCode + "' in Parameter.ComposeFrameOfBytes method.");
			}
			return Data;
		}

		/// <summary>
		/// Same codes and null/zero rule as the array overload; for class codes the lone parameter
		/// is wrapped in a one-element array so ComposeClassWrite produces a class frame with a
		/// single record.
		/// </summary>
		public static byte[] ComposeFrameOfBytes(byte Req_Res, byte FunctionCode, Parameter parameter)
		{
			if(parameter == null || Req_Res == 0 || FunctionCode == 0)
				return null;

			byte[] Data = null;

            switch (FunctionCode)
			{
				case(0x03):
				case(0x04):
				case(0x14):
					ComposeSingleWrite(Req_Res, FunctionCode, ref parameter, ref Data);
					break;
				
				case(0x05):
				case(0x0a):
				case(0x1a):
					Parameter[] parameterArray = new Parameter[1];
					parameterArray[0] = parameter;
                    ComposeClassWrite(Req_Res, FunctionCode, ref parameterArray, ref Data);
                    break;

				default:
					throw new UnknownFunctionCodeException("Unknown function code '" + FunctionCode + "' in Parameter.ComposeFrameOfBytes method.");
			}
			return Data;
		}

		/// <summary>
		/// Builds the header Req_Res, code, class, member, instance, type, followed by the encoded
		/// value, so it mirrors parseSingleWrite's layout.
		/// </summary>
		private static void ComposeSingleWrite(byte Req_Res, byte FunctionCode, ref Parameter parameterArray, ref byte[] Data)
		{
			try
			{
				if(parameterArray == null || Req_Res == 0 || FunctionCode == 0)
					throw new ArgumentNullException("One or more input values are null in Parameter.ComposeSingleWrite method.");

				Parameter Parameter = parameterArray;
				byte ClassID = Parameter.getClassID();
				byte InstanceID = Parameter.getInstanceID();
				byte MemberID = Parameter.getMemberID();
                byte DataType = Parameter.getDataType();
				byte[] Value = ComposeValue(DataType, parameterArray);

				// Types 0x0b and 0xFF encode to null, which gives a header-only six-byte frame.
				if(Value != null)
				{
					Data = new byte[6 + Value.Length];
					Data[0] = Req_Res;
					Data[1] = FunctionCode;
					Data[2] = ClassID;
					Data[3] = MemberID;
					Data[4] = InstanceID;
					Data[5] = DataType;
					for(int ValueIndex = 0; ValueIndex < Value.Length; ValueIndex ++)
						Data[6 + ValueIndex] = Value[ValueIndex];
				}
				else
				{
					Data = new byte[6];
					Data[0] = Req_Res;
					Data[1] = FunctionCode;
					Data[2] = ClassID;
					Data[3] = MemberID;
					Data[4] = InstanceID;
					Data[5] = DataType;
				}
			}
			catch(Exception Error)
			{
				Console.WriteLine(Error.Message);
				throw new Exception("Error in Parameter.ComposeSingleWrite method:" + Error.Message);
			}
		}


        /// <summary>
        /// Works in two passes: the first checks and encodes every record and adds up the frame
        /// size, and the second copies the header and the records into an array of exactly that
        /// size.
        /// </summary>
        private static void ComposeClassWrite(byte Req_Res, byte FunctionCode, ref Parameter[] parameterArray, ref byte[] Data)
		{
			try
			{
				if(parameterArray == null || Req_Res == 0 || FunctionCode == 0)
					throw new ArgumentNullException("One or more input values are null in Parameter.ComposeClassWrite method.");

				// The header is Req_Res, code, class, instance and the record count; each record
				// then adds two bytes plus the length of its encoded value.
				int FrameSizeInBytes = 5;   //these in Data[] are Req_Res, FunctionCode, ClassID, InstanceID, NumberOfRecords
                // Class and instance are taken from the first element, so the array must be
                // non-empty; an empty array throws IndexOutOfRangeException, which is rethrown
                // wrapped.
                byte ClassID = parameterArray[0].getClassID();
                byte InstanceID = parameterArray[0].getInstanceID();
				int NumberOfRecords = parameterArray.Length;
				byte[] MemberID = new byte[NumberOfRecords];
				byte[] DataType = new byte[NumberOfRecords];
				byte[][] Value = new byte[NumberOfRecords][];
				for(int ParameterIndex = 0; ParameterIndex < NumberOfRecords; ParameterIndex ++)
				{
					// Every record must share the first record's class and instance, because the
					// frame carries these only once in the header.
					if(parameterArray[ParameterIndex].getClassID() != ClassID || parameterArray[ParameterIndex].getInstanceID() != InstanceID)
						throw new ArgumentException("Passed parameters are not of the same class and instance in Parameter.ComposeSingleWrite method.");

					FrameSizeInBytes += 2;	//these are MemberID and DataType
					MemberID[ParameterIndex] = parameterArray[ParameterIndex].getMemberID();
					DataType[ParameterIndex] = parameterArray[ParameterIndex].getDataType();
                    Value[ParameterIndex] = ComposeValue(DataType[ParameterIndex], parameterArray[ParameterIndex]);
					if(Value[ParameterIndex] != null)
						FrameSizeInBytes += Value[ParameterIndex].Length;
				}

                Data = new byte[FrameSizeInBytes];

				//compose Data
				Data[0] = Req_Res;
				Data[1] = FunctionCode;
				Data[2] = ClassID;
				Data[3] = InstanceID;
				// The count is stored in one byte, so only the low 8 bits are kept and 256 records
				// would be written as 0.
				Data[4] = (byte)NumberOfRecords;
				// The size counter is reset here and reused as the write position for the second
				// pass.
				FrameSizeInBytes = 5;

				for(int ParameterIndex = 0; ParameterIndex < NumberOfRecords; ParameterIndex ++)
				{
					Data[FrameSizeInBytes ++] = MemberID[ParameterIndex];
					Data[FrameSizeInBytes ++] = DataType[ParameterIndex];
					if(Value[ParameterIndex] != null)
						for(int ValueIndex = 0; ValueIndex < Value[ParameterIndex].Length; ValueIndex ++)
							Data[FrameSizeInBytes ++] = Value[ParameterIndex][ValueIndex];
				}
			}
			catch(Exception Error)
			{
				Console.WriteLine(Error.Message);
				throw new Exception("Error in Parameter.ComposeClassWrite method:" + Error.Message);
			}
		}

        /// <summary>
        /// Encodes the boxed value by its type byte. The box must hold exactly the type ParseValue
        /// produces for that type byte (byte, sbyte, UInt16, Int16, UInt32, Int32, float, or string
        /// for the text-based types), otherwise unboxing throws InvalidCastException.
        /// </summary>
        private static byte[] ComposeValue(byte DataType, Parameter DataParameter)
		{
			// The fixed-size types fill this preallocated buffer. Variable types get 0 from
			// ValueLength and then build a new buffer of the right size.
			int DataLength = ValueLength(DataType);
			byte[] DataValue = new byte[DataLength];

			switch(DataType)
			{
				case(0x01):
					//Get the raw data bytes
					byte UnsignedSINT8Value = (byte)DataParameter.getValue();

					//Form the value from the raw values
					DataValue[0] = UnsignedSINT8Value;
					break;

				case(0x02):
					//Get the raw data bytes
					sbyte _SINT8Value = (sbyte)DataParameter.getValue();
					byte _SINT8ValueUnLong;

					//Form the value from the raw values
                    _SINT8ValueUnLong = BitConverter.GetBytes((Int16)_SINT8Value)[0];
                    DataValue[0] = _SINT8ValueUnLong;
					break;
				
				case(0x03):
					//Get the raw data bytes
					UInt16 UnsignedSINT16Value = (UInt16)DataParameter.getValue();

					// BitConverter writes in machine order, and the helper below then reorders the
					// bytes to match the layout ParseValue reads.
					DataValue = BitConverter.GetBytes(UnsignedSINT16Value);

					//Form the value from the raw values
                    DataValue = getValue_ConvertLEndianToBEndian(DataValue);
					break;

				case(0x04):
					//Get the raw data bytes
					Int16 _SINT16Value = (Int16)DataParameter.getValue();

					DataValue = BitConverter.GetBytes(_SINT16Value);

					//Form the value from the raw values
                    DataValue = getValue_ConvertLEndianToBEndian(DataValue);
					break;

				case(0x05):
					//Get the raw data bytes
					UInt32 UnsignedSINT32Value = (UInt32)DataParameter.getValue();

					DataValue = BitConverter.GetBytes(UnsignedSINT32Value);

					//Form the value from the raw values
                    DataValue = getValue_ConvertLEndianToBEndian(DataValue);
					break;

				case(0x06):
					//Get the raw data bytes
					Int32 _SINT32Value = (Int32)DataParameter.getValue();

					DataValue = BitConverter.GetBytes(_SINT32Value);
					//Form the value from the raw values
                    DataValue = getValue_ConvertLEndianToBEndian(DataValue);
					break;

				case(0x08):
					//Get the raw data bytes
					float FLOATValue = (float)DataParameter.getValue();

					DataValue = BitConverter.GetBytes(FLOATValue);

					//Form the value from the raw values
                    DataValue = getValue_ConvertLEndianToBEndian(DataValue);
					break;

				case(0x07):
					//Get the raw data bytes
					byte BOOLValue = (byte)DataParameter.getValue();

					//Form the value from the raw values
					DataValue[0] = (byte)(0x01);
					DataValue[1] = BOOLValue;
					break;

				case(0x0f):
                    //Get the raw data bytes
                    byte[] NumericalUnsignedSINT16Value = new byte[2];
                    Int16 NumericalUnsignedSINT16ValueIntegral = (Int16)DataParameter.getValue();

                    NumericalUnsignedSINT16Value = BitConverter.GetBytes(NumericalUnsignedSINT16ValueIntegral);

                    //Form the value from the raw values
                    NumericalUnsignedSINT16Value = getValue_ConvertLEndianToBEndian(NumericalUnsignedSINT16Value);

                    // The enum layout is the 0x01 lead byte and then the two reordered value
                    // bytes, three bytes in all as ValueLength states.
                    DataValue[0] = (byte)(0x01);
                    DataValue[1] = NumericalUnsignedSINT16Value[0];
                    DataValue[2] = NumericalUnsignedSINT16Value[1];
                    break;
				
				case(0x09):
					//Get the raw data bytes
					string STRINGValue = (string)DataParameter.getValue();
                    DataLength = STRINGValue.Length;

					DataValue = new byte[DataLength + 2];
					char[] STRINGparameterValue = STRINGValue.ToCharArray();

					//Form the value from the raw values
					DataValue[0] = (byte)(DataLength + 1);
					for(int DataValueIndex = 0; DataValueIndex < DataLength; DataValueIndex ++)
						DataValue[DataValueIndex + 1] = (byte)STRINGparameterValue[DataValueIndex];
					DataValue[DataLength + 1] = (byte)'\0';
					break;
				
				case(0x0a):
					//Get the raw data bytes
					string ARRAYOFSINT8Value = (string)DataParameter.getValue();
					// The text is split on commas and each part is trimmed and parsed as a byte,
					// so "10, 20, 30" becomes [3,10,20,30]; a part outside 0–255 makes byte.Parse
					// throw.
					string[] ARRAYOFSINT8parameterValues = ARRAYOFSINT8Value.Split(',');
					byte[] ARRAYOFSINT8parameterValue = new byte[ARRAYOFSINT8parameterValues.Length];
					for(int Index = 0; Index < ARRAYOFSINT8parameterValues.Length; Index ++)
					{
						ARRAYOFSINT8parameterValues[Index] = ARRAYOFSINT8parameterValues[Index].Trim();
						ARRAYOFSINT8parameterValue[Index] = byte.Parse(ARRAYOFSINT8parameterValues[Index]);
					}
					DataLength = ARRAYOFSINT8parameterValue.Length;

					DataValue = new byte[DataLength + 1];
					DataValue[0] = (byte)DataLength;
					for(int Index = 0; Index < DataLength; Index ++)
						DataValue[Index + 1] = ARRAYOFSINT8parameterValue[Index];
					break;

				case(0x0b):
					DataValue = null;
					break;

				case(0x0c):
					//Get the raw data bytes
					string MACparameterValue = (string)DataParameter.getValue();

					// Commas are removed and the text is split on single spaces, so the value
					// needs one space between parts; "192, 168, 1" becomes three bytes, and only
					// the first three parts are used.
					MACparameterValue = MACparameterValue.Replace(",", null);
					string[] MACparameterStringBytes = MACparameterValue.Split(' ');

					//Form the value from the raw values
					DataValue[0] = byte.Parse(MACparameterStringBytes[0]);
					DataValue[1] = byte.Parse(MACparameterStringBytes[1]);
					DataValue[2] = byte.Parse(MACparameterStringBytes[2]);
					break;

				case(0x0d):
					//Get the raw data bytes
					string IPparameterValue = (string)DataParameter.getValue();

					IPparameterValue = IPparameterValue.Replace(",", null);
					string[] IPparameterStringBytes = IPparameterValue.Split(' ');

					//Form the value from the raw values
					DataValue[0] = byte.Parse(IPparameterStringBytes[0]);
					DataValue[1] = byte.Parse(IPparameterStringBytes[1]);
					DataValue[2] = byte.Parse(IPparameterStringBytes[2]);
					break;

				case(0x0e):
					//Get the raw data bytes
					string ARRAYOFL2INT8parameterValue = (string)DataParameter.getValue();

					ARRAYOFL2INT8parameterValue = ARRAYOFL2INT8parameterValue.Replace(",", null);
					string[] ARRAYOFL2INT8parameterStringbytes = ARRAYOFL2INT8parameterValue.Split(' ');
					byte[] ARRAYOFL2INT8parameterbytes = new byte[ARRAYOFL2INT8parameterStringbytes.Length];
					for(int Index = 0; Index < ARRAYOFL2INT8parameterbytes.Length; Index += 1)
						ARRAYOFL2INT8parameterbytes[Index] = byte.Parse(ARRAYOFL2INT8parameterStringbytes[Index]);
					// After the commas are removed, all numbers are parsed into a flat list and
					// the group count is the byte total divided by four. "1 2 3 4, 5 6 7 8" gives
					// 8 bytes, count 2 and a 9-byte result.
					DataLength = ARRAYOFL2INT8parameterbytes.Length / 4;

					DataValue = new byte[DataLength * 4 + 1];
					DataValue[0] = (byte)DataLength;
					for(int Index = 0; Index < ARRAYOFL2INT8parameterbytes.Length; Index += 1)
						DataValue[Index + 1] = ARRAYOFL2INT8parameterbytes[Index];
					break;

				case(0xFF):
					DataValue = null;
					break;

				// Unlike ParseValue, an unrecognised type is rejected here, so an unknown type
				// byte can be parsed but not composed.
				default:
					throw new UnknownDataRepresentationException("Unknown data representation '" + DataType + "' in Parameter.ComposeValue method.");
			}

			return DataValue;
		}

        /// <summary>
        /// Copies the bytes into a fresh array and passes it to the same library routine the parse
        /// path uses.
        /// </summary>
        private static byte[] getValue_ConvertLEndianToBEndian(byte[] Value)
        {
            byte[] unsignedValue = new byte[Value.Length];
            byte[] _value = new byte[Value.Length];

            int index = 0;
            foreach (byte valueByte in Value)
            {
                //force unsigned
                object valueObject = valueByte;
                unsignedValue[index] = (byte)valueObject;
                index++;
            }

            _value = WatbusAppLibrary.Utilities.ConvertBEndianToLEndian(unsignedValue);
            return _value;                
        }

        /// <summary>
        /// Gives the fixed encoded size of each type. Strings, arrays, supply lists, none (0x0b)
        /// and the placeholder (0xFF) all return 0, and an unknown type throws.
        /// </summary>
        private static int ValueLength(byte DataType)
		{
			int Length = 0;
			switch(DataType)
			{
				case(0x01):	//unSINT8
				case(0x02):	//SINT8
					Length = 1;
					break;

				case(0x03):	//unSINT16
				case(0x04):	//SINT16
					Length = 2;
					break;

				case(0x05):	//unSINT32
				case(0x06):	//SINT32
					Length = 4;
					break;

				case(0x07):	//BOOL
					Length = 2;
					break;

				case(0x08):	//FLOAT
					Length = 4;
					break;

				// The 3 counts the leading byte and the two value bytes.
				case(0x0f):	//"Numerical" UnSINT16 (an SINT8 describes sizeof(UnSINT16))
					Length = 3;
					break;

				case(0x09):	//STRING
					Length = 0;		//variable
					break;

				case(0x0a):	//ARRAY of SINT8
					Length = 0;		//variable
					break;

				case(0x0b):	//NONE
					Length = 0;
					break;

				case(0x0c):	//MAC_PARAMETER object
					Length = 3;
					break;

				case(0x0d):	//IP_PARAMETER object
					Length = 3;
					break;

				case(0x0e):	//L2SUPPLYList
					Length = 0;		//variable
					break;

				case(0xFF):	//Used as a place holder or undefined
					Length = 0;
					break;

				default:
					throw new UnknownDataRepresentationException("Unknown data representation '" + DataType + "' in Parameter.ValueLength method.");
			}

			return Length;
		}

		#endregion
		#region Business methods
		/// <summary>
		/// Produces a tab-separated line of IDs, type and value; a null value is printed as "null"
		/// without consulting getValueString.
		/// </summary>
		public override string ToString()
		{
			string returnString = "";

			returnString = "ClassID = " + getClassID().ToString() + "\t" +
				"MemberID = " + getMemberID().ToString() + "\t" +
				"InstanceID = " + getInstanceID().ToString() + "\t" +
				"DataType = " + getDataType().ToString() + "\t" +
				"Value = ";

			if(getValue() == null)
				returnString += "null";
			else
				returnString += getValueString();

			return returnString;
		}

		public void setClassID(byte ClassID)
		{
			parameterClassID = ClassID;
		}

		public void setInstanceID(byte InstanceID)
		{
			parameterInstanceID = InstanceID;
		}

		public void setMemberID(byte MemberID)
		{
			parameterMemberID = MemberID;
		}

		public void setDataType(byte DataType)
		{
			parameterDataType = DataType;
		}

		public void setValue(object Value)
		{
			parameterValue = Value;
		}

		/// <summary>
		/// Decodes raw value bytes that start at offset 0, with no member/type prefix, and sets the
		/// data type to match; the IDs are left unchanged.
		/// </summary>
		public void setValue(byte DataType, byte[] DataValue)
		{
			int DataValueIndex = 0;
			parameterDataType = DataType;
			parameterValue = ParseValue( DataType, DataValue, ref DataValueIndex );
		}

		public void setMemberName(string MemberName)
		{
			parameterMemberName = MemberName;
		}

		public void setSendAsC(bool SendAsC)
		{
			parameterSendAsC = SendAsC;
		}

		public void setTargetAddress(int TargetAddress)
		{
			parameterTargetAddress = TargetAddress;
		}

		public void setPageName(string PageName)
		{
			parameterPageName = PageName;
		}

		public void setMenuName(string MenuName)
		{
			parameterMenuName = MenuName;
		}

        public void setNumberOfMembers(int NumberOfMembers)
		{
			parameterNumberOfMembers = NumberOfMembers;
		}

		public byte getClassID()
		{
			return parameterClassID;
		}

		public byte getInstanceID()
		{
			return parameterInstanceID;
		}

		public byte getMemberID()
		{
			return parameterMemberID;
		}

		public byte getDataType()
		{
			return parameterDataType;
		}

		public object getValue()
		{
			return parameterValue;
		}

		/// <summary>
		/// Returns the fixed size from ValueLength, so variable-length types report 0 and not their
		/// real encoded size.
		/// </summary>
		public int getValueLength()
		{
			byte DataType = getDataType();
			int DataLength = ValueLength(DataType);
			return DataLength;
		}

        /// <summary>
        /// Unboxes parameterValue by the current type byte and formats it. The box must have
        /// exactly the expected runtime type, so a value set through setValue(object) with a
        /// mismatched type throws InvalidCastException.
        /// </summary>
        public string getValueString()
		{
			byte DataType = getDataType();
			string returnString = "Unknown";
			switch(DataType)
			{
				case(0x01):	//unSINT8
					byte UnsignedSINT8Value = (byte)parameterValue;
					returnString = UnsignedSINT8Value.ToString();
					break;

				case(0x02):	//SINT8
					sbyte _SINT8Value = (sbyte)parameterValue;
					returnString = _SINT8Value.ToString();
					break;
				
				case(0x03):	//unSINT16
					UInt16 unSINT16parameterValue = (UInt16)parameterValue;
					returnString = unSINT16parameterValue.ToString();
					break;

				case(0x04):	//SINT16
					Int16 SINT16parameterValue = (Int16)parameterValue;
					returnString = SINT16parameterValue.ToString();
					break;

				case(0x05):	//unSINT32
					UInt32 unSINT32parameterValue = (UInt32)parameterValue;
					returnString = unSINT32parameterValue.ToString();
					break;

				case(0x06):	//SINT32
					Int32 _SINT32Value = (Int32)parameterValue;
					returnString = _SINT32Value.ToString();
					break;

				case(0x08):	//FLOAT
					float FLOATValue = (float)parameterValue;
					returnString = FLOATValue.ToString();
					break;

				case(0x07):	//BOOL
					byte BOOLValue = (byte)parameterValue;
                    returnString = BOOLValue.ToString();
					break;

                case (0x0f):    //Enum value with repection (UnSINT16 with SINT8 describing length)
                    Int16 _INT16Value = (Int16)parameterValue;
                    returnString = _INT16Value.ToString();
                    break;

				case(0x09):	//STRING
					string STRINGValue = (string)parameterValue;
                    returnString = STRINGValue;
					break;

				case(0x0a):	//ARRAY of SINT8
					string ARRAYOFSINT8Value = (string)parameterValue;
					returnString = ARRAYOFSINT8Value;
					break;

				case(0x0b):	//NONE
					// Types 0x0b and 0xFF return null rather than the "Unknown" default.
					returnString = null;
					break;

				case(0x0c):	//MAC_PARAMETER object
					string MACValue = (string)parameterValue;
					returnString = MACValue;
					break;

				case(0x0d):	//IP_PARAMETER object
					string IPValue = (string)parameterValue;
					returnString = IPValue;
					break;

				case(0x0e):	//L2SUPPLYList
					string ARRAYOFL2INT8Value = (string)parameterValue;
                    returnString = ARRAYOFL2INT8Value;
					break;

				case(0xFF):	//Used as a place holder or undefined
					returnString = null;
					break;

				default:
					throw new UnknownDataRepresentationException("Unknown data representation '" + DataType + "' in Parameter.getValueString method.");
			}
			return returnString;
		}

		public string getMemberName()
		{
			return parameterMemberName;
		}

		public bool getSendAsC()
		{
			return parameterSendAsC;
		}

		public int getTargetAddress()
		{
			return parameterTargetAddress;
		}

		public string getPageName()
		{
			return parameterPageName;
		}

		public string getMenuName()
		{
			return parameterMenuName;
		}

		public int getNumberOfMembers()
		{
			return parameterNumberOfMembers;
		}

		/// <summary>
		/// Returns the index of the first element whose class, instance and member IDs all match,
		/// ignoring type and value; it returns -1 when there is no match, when the array is null,
		/// or when any exception is caught, such as a null element.
		/// </summary>
		public static int FindParameter(byte ClassID, byte InstanceID, byte MemberID, Parameter[] ParameterArray)
		{
			try
			{
				if(ParameterArray == null)
					return -1;

				int ParameterIndex = -1;

				for(int Index = 0; Index < ParameterArray.Length; Index ++)
					if(ClassID == ParameterArray[Index].getClassID() && 
						InstanceID == ParameterArray[Index].getInstanceID() && 
						MemberID == ParameterArray[Index].getMemberID())
					{
						ParameterIndex = Index;
						break;
					}
				return ParameterIndex;
			}
			catch
			{
				return -1;
			}
		}

		/// <summary>
		/// True when some element has the same IDs, type and value. Values are compared with boxed
		/// Equals, which also requires the same runtime type, so a byte 5 does not match an Int32
		/// 5.
		/// </summary>
		public bool IsIn(Parameter[] ParameterArray)
		{
            bool isIn = false;
            foreach (Parameter foundParameter in ParameterArray)
            {
                if (getClassID() == foundParameter.getClassID() &&
                    getInstanceID() == foundParameter.getInstanceID() &&
                    getMemberID() == foundParameter.getMemberID() &&
                    getDataType() == foundParameter.getDataType())
                {
                    // Two null values count as equal; otherwise the comparison uses this
                    // parameter's value and so requires it to be non-null.
                    if ((getValue() == null && foundParameter.getValue() == null) ||
                        (getValue() != null && getValue().Equals(foundParameter.getValue())))
                    {
                        isIn = true;
                        break;
                    }
                }
            }

            return isIn;
		}

		/// <summary>
		/// Equality follows the same rule as IsIn: matching IDs and type, and values that are both
		/// null or that compare equal as boxed objects. The argument is cast straight to Parameter.
		/// </summary>
		public override bool Equals(object parameterObject)
		{
            bool Equal = false;
            if (this.getClassID() == ((Parameter)parameterObject).getClassID() && 
                this.getInstanceID() == ((Parameter)parameterObject).getInstanceID() && 
                this.getMemberID() == ((Parameter)parameterObject).getMemberID() && 
                this.getDataType() == ((Parameter)parameterObject).getDataType())
            {
                if (this.getValue() == null && ((Parameter)parameterObject).getValue() == null)
                    Equal = true;
                else
                    if (this.getValue() != null && this.getValue().Equals(((Parameter)parameterObject).getValue()))
                        Equal = true;
            }

            return Equal;
		}


		#endregion
	}
}
