namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
	using System;
	using System.Collections.Generic;
	using Siemens.Automation.CommonServices;
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
	using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
	using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
	using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
	using Siemens.Welrator.PlcLanguages.TisServer;
	using RegisterMask = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.RegisterMask;

	/// <summary>
	/// Wraps a TIS data address taken from the plus or classic server of the device, as DebugCodeAddress
	/// does for code addresses: the operand (or register) whose value a job reads or writes, its range,
	/// part number, byte, bit, width and count.
	/// </summary>
	public class DebugDataAddress : IDebugDataAddress
	{
		/// <summary>
		/// The S7 ANY pointer's syntax id and the area codes of its pointer part.
		/// </summary>
		private const byte c_AnySyntaxId = 0x10;
		private const uint c_AreaPeriphery = 0x80;
		private const uint c_AreaInput = 0x81;
		private const uint c_AreaOutput = 0x82;
		private const uint c_AreaDataBlock = 0x84;
		private const uint c_AreaInstanceDataBlock = 0x85;

		private ITisDataAddress m_TisDataAddress;
		private RegisterMask m_Register;
		private readonly List<Format> m_PossibleFormatList = new List<Format>();

		public DebugDataAddress(DebugDevice device)
		{
			if (device == null)
			{
				throw new ArgumentNullException("device");
			}
			Device = device;
			this.m_TisDataAddress = device.IsPlusDevice
				? device.DebugService.TisPlusServer.CreateDataAddress()
				: device.DebugService.TisServer.CreateDataAddress();
		}

		internal DebugDevice Device { get; }

		internal ITisDataAddress TisDataAddress
		{
			get { return this.m_TisDataAddress; }
		}

		public object Location { get; set; }

		public string AbsDispString
		{
			get { return Operand != null ? Operand.AbsDispString : ToString(); }
		}

		public TypeClass DataType { get; set; }

		public ISplTypeInfo SplTypeInfo { get; set; }

		/// <summary>
		/// A status bit register (RLO, STA, OR, OS, OV, A0, A1, BR) is read as its bit of the status word.
		/// </summary>
		public RegisterMask Register
		{
			get { return m_Register; }
			set
			{
				m_Register = value;
				StatusBit = GetStatusBit(value);
			}
		}

		/// <summary>
		/// The bit of the status word that holds the register's value; null for registers that are no
		/// status bits.
		/// </summary>
		internal int? StatusBit { get; private set; }

		public IOperand Operand { get; private set; }

		public Format DefaultFormat { get; set; }

		public IList<Format> PossibleFormatList
		{
			get { return m_PossibleFormatList; }
		}

		/// <summary>
		/// The operand range of the operand the address was made for, as the syntax check finds it; Unknown
		/// without one. The server's own range is that of TisDataAddress.
		/// </summary>
		internal OperandRange Range
		{
			get { return DebugSyntaxCheck.GetOperandRange(Operand as IStorage); }
		}

		/// <summary>
		/// The values of plus devices are ordered little endian, those of classic devices big endian.
		/// </summary>
		internal bool IsLittleEndian
		{
			get { return Device.IsPlusDevice; }
		}

		/// <summary>
		/// The size in bytes of the addressed values (at least one byte).
		/// </summary>
		internal uint Size
		{
			get
			{
				uint bits = (uint)((int)m_TisDataAddress.Width & 0xFF) * Math.Max(1u, m_TisDataAddress.Count);
				return Math.Max(1u, (bits + 7) / 8);
			}
		}

		internal void Init(IOperand operand)
		{
			Operand = operand;
			Location = operand;
			m_TisDataAddress.Width = ToTisWidth(operand.Width);
			m_TisDataAddress.Count = 1;
		}

		/// <summary>
		/// False when the member gives no address information.
		/// </summary>
		internal bool Init(Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember member)
		{
			if (member == null)
			{
				return false;
			}
			Location = member;
			return true;
		}

		internal void Init(INativeIdent nativeIdent, IOperand operand)
		{
			if (operand != null)
			{
				Init(operand);
			}
			Location = nativeIdent;
		}

		internal void Init(byte[] operandCoding, Width width, uint count)
		{
			Location = operandCoding;
			m_TisDataAddress.Width = width;
			m_TisDataAddress.Count = count;
		}

		/// <summary>
		/// Takes the address the server handed back; true once it is taken.
		/// </summary>
		internal bool Recreate(ITisDataAddress tisDataAddress)
		{
			if (tisDataAddress == null)
			{
				throw new ArgumentNullException("tisDataAddress");
			}
			this.m_TisDataAddress = tisDataAddress;
			return true;
		}

		/// <summary>
		/// Takes over another debug data address; false when it is none of this kind.
		/// </summary>
		internal bool Recreate(IDebugDataAddress dataAddress)
		{
			var other = dataAddress as DebugDataAddress;
			if (other == null)
			{
				return false;
			}
			this.m_TisDataAddress = other.m_TisDataAddress;
			Register = other.Register;
			Operand = other.Operand;
			Location = other.Location;
			DataType = other.DataType;
			SplTypeInfo = other.SplTypeInfo;
			DefaultFormat = other.DefaultFormat;
			m_PossibleFormatList.Clear();
			m_PossibleFormatList.AddRange(other.m_PossibleFormatList);
			return true;
		}

		internal ITisDataAddress GetTisDataAddressMonitor()
		{
			return m_TisDataAddress;
		}

		internal ITisDataAddress GetTisDataAddressModify()
		{
			return m_TisDataAddress;
		}

		internal ITisDataAddress GetTisDataAddressWatch()
		{
			return m_TisDataAddress;
		}

		/// <summary>
		/// The S7 ANY pointer of the address; null for ranges an ANY pointer cannot name.
		/// </summary>
		internal S7Any? GetAnyPointer()
		{
			uint area;
			ushort dbNumber = 0;
			switch (m_TisDataAddress.Range)
			{
				case TisServer.Range.EI:
				case TisServer.Range.EB:
					area = c_AreaInput;
					break;
				case TisServer.Range.AB:
					area = c_AreaOutput;
					break;
				case TisServer.Range.PA:
				case TisServer.Range.io:
					area = c_AreaPeriphery;
					break;
				case TisServer.Range.DB_load:
				case TisServer.Range.DB_load_static:
				case TisServer.Range.DB_internal:
				case TisServer.Range.DB_internal_static:
					area = c_AreaDataBlock;
					dbNumber = (ushort)m_TisDataAddress.PartNumberRegister;
					break;
				case TisServer.Range.FB_INSTANCE:
					area = c_AreaInstanceDataBlock;
					dbNumber = (ushort)m_TisDataAddress.PartNumberRegister;
					break;
				default:
					return null;
			}

			var any = new S7Any();
			any.syntax_id = c_AnySyntaxId;
			any.datatyp = ToAnyDataType(m_TisDataAddress.Width);
			any.count = (ushort)Math.Max(1u, m_TisDataAddress.Count);
			any.pointer_val.DbNumber = dbNumber;
			any.pointer_val.Ptr = (area << 24) | (m_TisDataAddress.Byte << 3) | (m_TisDataAddress.Bit & 7);
			return any;
		}

		internal bool TisAddressEquals(IDebugDataAddress dataAddress)
		{
			var other = dataAddress as DebugDataAddress;
			return other != null && Overlap(other) == AddressCollision.Equal;
		}

		/// <summary>
		/// Whether the server's address covers the same bits of the same area as this one (as <see cref="Overlap"/> finds two equal).
		/// </summary>
		internal bool TisAddressEquals(ITisDataAddress tisDataAddress)
		{
			ITisDataAddress mine = m_TisDataAddress;
			return mine != null && tisDataAddress != null && mine.Range == tisDataAddress.Range && mine.PartNumberRegister == tisDataAddress.PartNumberRegister
				&& BitStart(mine) == BitStart(tisDataAddress) && BitLength(mine) == BitLength(tisDataAddress);
		}

		public IMessageCell IsFitForJob(JobType jobType)
		{
			return IsFitForJob(jobType, true);
		}

		/// <summary>
		/// Null when the address can be used by the job; otherwise the message why not: registers can be
		/// read, but not forced. The message is shown in the status bar when <paramref name="logMessage"/> is set.
		/// </summary>
		internal IMessageCell IsFitForJob(JobType jobType, bool logMessage)
		{
			bool forcing = jobType == JobType.Force || jobType == JobType.SmallForce;
			if (forcing && Register != RegisterMask.None)
			{
				return Device.DebugService.FeedbackContext.Log("FeedbackBlocklogic", "BL_CANNOT_FORCE", logMessage ? DisplayStrategy.StatusBar : DisplayStrategy.None, null);
			}
			return null;
		}

		/// <summary>
		/// How the bytes of this address lie in those of the other: equal, fully inside, partly inside or
		/// apart. Addresses of other ranges or blocks never overlap.
		/// </summary>
		public AddressCollision Overlap(IDebugDataAddress dataAddress)
		{
			var other = dataAddress as DebugDataAddress;
			if (other == null || Register != RegisterMask.None || other.Register != RegisterMask.None)
			{
				return other != null && Register != RegisterMask.None && Register == other.Register ? AddressCollision.Equal : AddressCollision.None;
			}
			ITisDataAddress mine = m_TisDataAddress;
			ITisDataAddress theirs = other.m_TisDataAddress;
			if (mine.Range != theirs.Range || mine.PartNumberRegister != theirs.PartNumberRegister)
			{
				return AddressCollision.None;
			}

			ulong start = BitStart(mine);
			ulong end = start + BitLength(mine);
			ulong otherStart = BitStart(theirs);
			ulong otherEnd = otherStart + BitLength(theirs);
			if (start == otherStart && end == otherEnd)
			{
				return AddressCollision.Equal;
			}
			if (start >= otherStart && end <= otherEnd)
			{
				return AddressCollision.Fully;
			}
			if (start < otherEnd && otherStart < end)
			{
				return AddressCollision.Partly;
			}
			return AddressCollision.None;
		}

		public void Dispose()
		{
			Location = null;
			Operand = null;
		}

		public override string ToString()
		{
			if (Register != RegisterMask.None)
			{
				return Register.ToString();
			}
			return string.Format("{0} {1}: {2}.{3}, {4} x {5}", m_TisDataAddress.Range, m_TisDataAddress.PartNumberRegister,
				m_TisDataAddress.Byte, m_TisDataAddress.Bit, m_TisDataAddress.Width, m_TisDataAddress.Count);
		}

		private static ulong BitStart(ITisDataAddress address)
		{
			return (ulong)address.Byte * 8 + address.Bit;
		}

		private static ulong BitLength(ITisDataAddress address)
		{
			return (ulong)Math.Max(1, (int)address.Width & 0xFF) * Math.Max(1u, address.Count);
		}

		/// <summary>
		/// The bits of the S7 status word: /FC 0, RLO 1, STA 2, OR 3, OS 4, OV 5, CC0 (A0) 6, CC1 (A1) 7, BR 8.
		/// </summary>
		private static int? GetStatusBit(RegisterMask register)
		{
			switch (register)
			{
				case RegisterMask.RLO: return 1;
				case RegisterMask.STA: return 2;
				case RegisterMask.OR: return 3;
				case RegisterMask.OS: return 4;
				case RegisterMask.OV: return 5;
				case RegisterMask.A0: return 6;
				case RegisterMask.A1: return 7;
				case RegisterMask.BR: return 8;
				default: return null;
			}
		}

		private static Width ToTisWidth(OperandWidth width)
		{
			switch (width)
			{
				case OperandWidth.Bit: return Width.Bit;
				case OperandWidth.Byte: return Width.Byte;
				case OperandWidth.Word: return Width.Word;
				case OperandWidth.DWord: return Width.DWord;
				case OperandWidth.LWord: return Width.LWord;
				case OperandWidth.Block: return Width.UDInt;
				default: return Width.Undefined;
			}
		}

		/// <summary>
		/// The ANY pointer's data type codes: BOOL 1, BYTE 2, WORD 4, DWORD 6, LWORD 0x40 (0 when unknown).
		/// </summary>
		private static byte ToAnyDataType(Width width)
		{
			switch (width)
			{
				case Width.Bit: return 0x01;
				case Width.Byte: return 0x02;
				case Width.Word: return 0x04;
				case Width.DWord:
				case Width.UDInt: return 0x06;
				case Width.LWord: return 0x40;
				default: return 0x00;
			}
		}
	}
}
