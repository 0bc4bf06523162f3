using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SystemData.Ldb
{
	/// <summary> Class for the system data in the loadable driver block</summary>
	public class DpMaster
	{
		#region [Class Variables]
		/// <summary>Block identifier of all SDB's with system data.</summary>
		private const Byte c_BlockIdent = 0x79;

		/// <summary>Length of the SDB headerplus length of all system data blocks</summary>
		private Int32 m_BlockSystemSdbLength;

		/// <summary>Size of all SDB's with system data</summary>
		private Int32 m_Size;

		/// <summary>First working buffer</summary>
		private Byte[] m_Buffer1;

		#region [Properties]

		/// <summary>
		/// get the Size of the object we have to transfer
		/// </summary>
		internal Int32 SizeOf
		{
			get
			{
				// 0 marks the size as not yet computed. Size never returns 0, so it is computed at
				// most once.
				if (m_Size == 0)
				{
					m_Size = Size();
				}

				return m_Size;
			}
		}

		#endregion [Properties]

		//The to group headers as defined below:
		private BusParameterHeader m_BusParameterHeader = new BusParameterHeader();

		/// <summary>Data for the bus parameter block</summary>
		private BusParameterData m_BusParameterdata = new BusParameterData();

		/// <summary>Identifier for the LSAP list block</summary>
		private LSAPListParmeter m_LsapList = new LSAPListParmeter();

		/// <summary>Data for the bus profile block</summary>
		private BusProfileBlock m_Busprofile = new BusProfileBlock();

		#endregion [Class Variables]

		#region [Constructors]

		/// <summary>
		/// Constructor
		/// </summary>
		public DpMaster()
		{
			// Calculate the block length for the system SDB - this is already possible at this time
			m_BlockSystemSdbLength = m_BusParameterHeader.SizeOf +
											m_BusParameterdata.SizeOf +
											m_LsapList.SizeOf +
											m_Busprofile.SizeOf;


			// Field initializers have already created the four sub-blocks, so their sizes are
			// available here. The total is 9 + 35 + 4 + 72 = 120 bytes, while this header buffer
			// only holds 5 bytes: the identifier plus a 4-byte length.
			m_Buffer1 = new byte[SizeOf];
		}

		#endregion [Constructors]

		#region [Public Methods]
	
		/// <summary>
		/// The system SDB header
		/// </summary>
		/// <returns>system SDB header</returns>
		public Byte[] GetSystenSDBHeader()
		{
			// Writes the 1-byte identifier 0x79, followed by the 4-byte total length (120) of the
			// blocks that follow.
			int i = 0;
			// Save block identifier to start of Buffer1
			m_Buffer1[i++] = c_BlockIdent;

			// save length of block system data parameter
			Byte[] tBytes = BitConverter.GetBytes(m_BlockSystemSdbLength);
			// The copy fills bytes 1..4, which exactly ends the 5-byte buffer. The same array is
			// returned on every call.
			Array.Copy(tBytes, 0, m_Buffer1, i, tBytes.Length);

			return m_Buffer1;
		}

		/// <summary>
		/// Gets the Bus Parameter block header
		/// </summary>
		/// <returns>Bus Parameter Block Header</returns>
		public Byte[] GetBusParameterHeader(int maxSlave)
		{
			// Convert.ToByte throws OverflowException if maxSlave is negative or above 255.
			m_BusParameterHeader.MaxSlave = Convert.ToByte(maxSlave);
			return m_BusParameterHeader.Serialize();
		}

		/// <summary>
		/// Gets the Bus parameter block data.
		/// </summary>
		/// <param name="cpModule"></param>
		/// <param name="mpiNode"></param>
		/// <param name="subnet"></param>
		/// <returns>Bus Parameter Block Header</returns>
		internal Byte[] GetBusParameterData(IConfigBase cpModule, IConfigObject mpiNode, IConfigBase subnet)
		{
			AttributeAccessCode accessCode = new AttributeAccessCode();

			m_BusParameterdata.Hsa = GetByteAttribute(subnet, "NetHsa");
			// Convert.ToByte throws OverflowException for an address outside 0..255. The same
			// holds for every Convert.ToByte or Convert.ToInt16 below whenever the attribute value
			// does not fit the field width.
			m_BusParameterdata.Ts = Convert.ToByte(AttributeUtilities.GetNodePBMpiAddress(mpiNode));

			m_BusParameterdata.BaudRate = AttributeUtilities.GetBaudrateSimaticNetCoded(mpiNode);
			m_BusParameterdata.RetryCtr = GetByteAttribute(subnet, "NetRetryLimit");
			// Slot and timing values are read as Int32 but stored as 2-byte fields.
			// Convert.ToInt16 throws for values outside -32768..32767 instead of truncating them.
			m_BusParameterdata.Tsl = Convert.ToInt16(GetInt32Attribute(subnet, "NetTslotCalculated"));
			m_BusParameterdata.Tqui = Convert.ToInt16(GetInt32Attribute(subnet, "NetTqui"));
			m_BusParameterdata.Tset = Convert.ToInt16(GetInt32Attribute(subnet, "NetTset"));
			m_BusParameterdata.MinTsdr = Convert.ToInt16(GetInt32Attribute(subnet, "NetMinTsdr"));
			m_BusParameterdata.MaxTsdr = Convert.ToInt16(GetInt32Attribute(subnet, "NetMaxTsdr"));
			// NetTtr is read as Int64 and narrowed to the 4-byte field. Convert.ToInt32 throws if
			// the value exceeds the Int32 range.
			m_BusParameterdata.Ttr = Convert.ToInt32(GetInt64Attribute(subnet, "NetTtr"));
			m_BusParameterdata.GapFactor = GetByteAttribute(subnet, "NetGap");

			//StationType
			m_BusParameterdata.StationType = Convert.ToInt16(Siemens.Welrator.HwConfiguration.Basics.Utilities.AttributeUtilities.GetDPMasterMode((IConfigObject)cpModule));
			// A station type of 2 means the role depends on the interface. It is resolved here to
			// 0 (passive) when ActiveParticipant is 0, and to 1 (active) otherwise. The block
			// therefore never carries 2.
			if (m_BusParameterdata.StationType == 2)
			{
				if (GetByteAttribute(cpModule, "ActiveParticipant") == 0)
				{
					m_BusParameterdata.StationType = Convert.ToInt16(0);
				}
				else
				{
					m_BusParameterdata.StationType = Convert.ToInt16(1);
				}

			}

			return m_BusParameterdata.Serialize();
		}

		/// <summary>
		/// Gets the LSAP list parameter or this object.
		/// </summary>
		/// <returns>List of LSAP</returns>
		public Byte[] GetLSAPListParameter()
		{
			return m_LsapList.Serialize();
		}

		/// <summary>
		/// Gets the bus profile block for this object.
		/// </summary>
		/// <param name="subnet"></param>
		/// <param name="mpiNode"></param>
		/// <param name="master"></param>
		/// <returns>Bus Profile Block in bytes</returns>
		public Byte[] GetBusProfileBlock(IConfigBase subnet, IConfigObject mpiNode, IConfigObject master)
		{
			// Without a subnet or node there is nothing to build, so the caller receives null
			// instead of a block. A null master is allowed and is handled further down.
			if (subnet == null)
			{
				return null;
			}

			if (mpiNode == null)
			{
				return null;
			}

			AttributeAccessCode accesscode = new AttributeAccessCode();

			m_Busprofile.BusProfile = GetByteAttribute(subnet, "NetBusProfile");
			m_Busprofile.EquiDisMode = Convert.ToByte(subnet.AttributeAccess.GetAnyAttribute<bool>("NetIsochronActive", accesscode));
			// Every isochronous field below depends on this flag. When it is 0, those fields get
			// fixed defaults instead of the subnet values.
			byte isochronOn = m_Busprofile.EquiDisMode;

			Int32 masterCl2 = Convert.ToInt32(GetInt64Attribute(subnet, "NetIsochronCl2MasterCount"));
			// With isochronous mode off, 255 is written instead of the configured class 2 master
			// count.
			m_Busprofile.NumMasterCl2Allowed = Convert.ToByte(isochronOn != 0 ? masterCl2 : 255);


			Int32 tokenHoldTime = Convert.ToInt32(GetInt64Attribute(subnet, "NetIsochronMasterTime"));
			m_Busprofile.TokenHoldTime = (int)(isochronOn != 0 ? tokenHoldTime : 0);

			// Only the low byte is kept in the 2-byte field, for example 0x1234 becomes 0x0034.
			m_Busprofile.AcycRequestCounter = Convert.ToInt16(GetInt32Attribute(subnet, "NetRequestCounter") & 0xFF);

			Int32 dpcycle = Convert.ToInt32(subnet.AttributeAccess.GetAnyAttribute<long>("NetIsochronDpCycle", accesscode));
			m_Busprofile.EquiDistInterval = (isochronOn != 0 ? dpcycle : 0);

			// The master address is taken from the node's bus address only in isochronous mode,
			// and is 0 otherwise.
			m_Busprofile.EquiDisMasterAdr = Convert.ToByte(isochronOn != 0 ? Siemens.Welrator.HwConfiguration.Basics.Utilities.AttributeUtilities.GetNodePBMpiAddress(mpiNode) : 0);

			Int32 passivePause = Convert.ToInt32(GetInt64Attribute(subnet, "NetIsochronPassivePause"));
			m_Busprofile.EquiDisPassivePause = Convert.ToInt16(isochronOn != 0 ? passivePause : 0);

			m_Busprofile.TokenRetryCounter = GetByteAttribute(subnet, "NetRetryLimit");
			// Data retries always equal the token retry limit taken from NetRetryLimit.
			m_Busprofile.DataRetryCounter = m_Busprofile.TokenRetryCounter;

			Int32 publctrlInterval = Convert.ToInt32(subnet.AttributeAccess.GetAnyAttribute<long>("NetPublisherControlInterval", accesscode));
			// With isochronous mode off, a fixed interval of 0xa (10) is written instead of 0.
			m_Busprofile.PublisherControlInterval = isochronOn != 0 ? publctrlInterval : 0xa;
			
			m_Busprofile.BscInRing = Convert.ToInt16(GetInt32Attribute(subnet, "NetTimeShortcutInRingNew"));
			m_Busprofile.BscOutOfRing = Convert.ToInt16(GetInt32Attribute(subnet, "NetTimeShortcutOutOfRingNew"));
			if (isochronOn != 0)
			{
				// These defaults of 255 have bit 0x40 set. So without a master, neither filter bit
				// is raised and the pulse group stays 0x80.
				int groupSyncByte = 255;
				int groupFreezeByte = 255;
				if (master != null)
				{
					AttributeAccessCode code = new AttributeAccessCode();
					groupSyncByte = Convert.ToInt32(master.AttributeAccess.GetAnyAttribute<byte>("GroupSyncByte", code));
					groupFreezeByte = Convert.ToInt32(master.AttributeAccess.GetAnyAttribute<byte>("GroupFreezeByte", code));
				}
				int EquiDisPulseGrFilter = 0;
				// A clear bit 0x40 in a group byte sets a command filter bit: 8 for sync and 32
				// for freeze. Example: sync 0x01 and freeze 0xFF give filter 8 and group 0xC0.
				// Sync 0x01 and freeze 0x00 give filter 40 and group 0xC0.
				if ((groupSyncByte & 0x40) == 0)
				{
					EquiDisPulseGrFilter |= 8;
				}
				if ((groupFreezeByte & 0x40) == 0)
				{
					EquiDisPulseGrFilter |= 32;
				}

				int EquiDisPulseGroup = 0x80;  // Group 0
				// Bit 0x40 is added to group 0 whenever any command filter bit is set.
				if (EquiDisPulseGrFilter != 0)
				{
					EquiDisPulseGroup |= 0x40;
				}

				m_Busprofile.EquiDisPulseGroup = Convert.ToByte(EquiDisPulseGroup);
				m_Busprofile.EquiDisPulseCommand = Convert.ToByte(EquiDisPulseGrFilter);		// Command Filter
			}
			else
			{
				// With isochronous mode off, both the group and the command are 0, regardless of
				// the master's group bytes.
				m_Busprofile.EquiDisPulseGroup = 0;
				m_Busprofile.EquiDisPulseCommand = 0;
			}

			Int32 activeStationCount = Convert.ToInt32(GetInt64Attribute(subnet, "NetIsochronActiveStationCount"));
			m_Busprofile.MaxActiveStation = Convert.ToByte(isochronOn != 0 ? activeStationCount : 0);

			bool cyclicBroadCast = subnet.AttributeAccess.GetAnyAttribute<bool>("NetCyclicBroadcastEnabled", new AttributeAccessCode());
			// The plain (Int16) cast runs unchecked, so a value above 32767 wraps around instead
			// of throwing as Convert.ToInt16 would. The interval is written only when cyclic
			// broadcast is enabled, and 0 otherwise.
			m_Busprofile.BusProfileSendInt = (Int16)(cyclicBroadCast ? GetInt32Attribute(subnet, "NetBusProfileIntervalNew") : 0);

			Int32 tde = Convert.ToInt32(subnet.AttributeAccess.GetAnyAttribute<long>("NetIsochronTde", accesscode));
			m_Busprofile.TDE = isochronOn != 0 ? tde : 0;

			return m_Busprofile.Serialize();
		}

		#endregion [Public Methods]
			
		#region [Private Methods]

		/// <summary>
		/// Gets the int32 attribute.
		/// </summary>
		/// <param name="configobj">The configobj.</param>
		/// <param name="attributeName">Name of the attribute.</param>
		/// <returns></returns>
		public int GetInt32Attribute(IConfigBase configobj, String attributeName)
		{
			if (configobj == null)
			{
				return -1;
			}
			AttributeAccessCode accessCode = new AttributeAccessCode();
			int attributeValue = configobj.AttributeAccess.GetAnyAttribute<int>(attributeName, accessCode);
			if (accessCode.IsOkay)
			{
				return attributeValue;
			}
			return attributeValue;
		}

		/// <summary>
		/// Gets the int64 attribute.
		/// </summary>
		/// <param name="configobj">The configobj.</param>
		/// <param name="attributeName">Name of the attribute.</param>
		/// <returns></returns>
		private long GetInt64Attribute(IConfigBase configobj, String attributeName)
		{
			AttributeAccessCode accessCode = new AttributeAccessCode();
			long attributeValue = ((IConfigObject)configobj).AttributeAccess.GetAnyAttribute<long>(attributeName, accessCode);
			if (accessCode.IsOkay)
			{
				return attributeValue;
			}
			return attributeValue;
		}

		/// <summary>
		/// Gets the byte attribute.
		/// </summary>
		/// <param name="configobj">The configobj.</param>
		/// <param name="attributeName">Name of the attribute.</param>
		/// <returns></returns>
		private byte GetByteAttribute(IConfigBase configobj, String attributeName)
		{
			AttributeAccessCode accessCode = new AttributeAccessCode();
			return ((IConfigObject)configobj).AttributeAccess.GetAnyAttribute<byte>(attributeName, accessCode);
		}

		/// <summary>
		/// Calculates the size
		/// </summary>
		/// <returns></returns>
		private Int32 Size()
		{
			//Dp master system data block
			return 1 +                          // c_BlockIdent Block Identifier
					4;							//	m_BlockSystemSdbLength Length of all system data blocks

		}

		#endregion [Private Methods]

		#region [HeaderClasses]

		#region BusParameterHeader

		/// <summary>
		/// Fixed header that opens the bus parameter group: block number 1, version 0, its own
		/// length, then single-byte settings. The layout is 9 bytes in total, and Serialize writes
		/// them in exactly the order that Size counts them.
		/// </summary>
		private class BusParameterHeader
		{
			#region [Class Variables]

			private Byte m_Blocknumber;
			private Byte m_BlockVersion;
			private Int16 m_BlockLength;
			private Byte m_LocalEdit;
			private Byte m_MaxMaster;
			private Byte m_BusParCalculate;
			private Byte m_ProfileType;
			private Byte m_MaxSlave;
			private Byte[] m_Buffer;
			private Int32 m_Size;
		
			#endregion [Class Variables]

			#region [Constructors]
			/// <summary>
			/// Constructor
			/// </summary>
			public BusParameterHeader()
			{
				m_Blocknumber = 1;
				m_BlockVersion = 0;
				m_LocalEdit = 1;
				// 0x7E is 126.
				m_MaxMaster = 0x7E;
				m_BusParCalculate = 0;
				m_ProfileType = 0;
				// The stored block length is the block's own size, 9, so it counts its own header
				// bytes.
				m_BlockLength = Convert.ToInt16(SizeOf);
				m_Buffer = new byte[m_BlockLength];
			}
			#endregion [Constructors]

			#region [Properties]

			/// <summary>
			/// Gets the size of this object.
			/// </summary>
			internal Int32 SizeOf
			{
				get
				{
					// Cached after the first call. Size returns 9 for this block, never 0.
					if (m_Size == 0)
					{
						m_Size = Size();
					}
					return m_Size;
				}
			}

			/// <summary>
			/// Gets or sets the max slave allowed.
			/// </summary>
			/// <value>The max slave allowed</value>
			internal Byte MaxSlave
			{
				set
				{
					m_MaxSlave = value;
				}
			}
			#endregion [Properties]

			#region [Public Methods]

			/// <summary>
			/// Serializes this object.
			/// </summary>
			/// <returns>Serialized Bus Parameter Header Block</returns>
			internal Byte[] Serialize()
			{
				// Serialize rewrites and returns the same internal array, so a later call changes
				// bytes already handed out. Callers that keep a result should copy it first.
				int i = 0;
				m_Buffer[i++] = m_Blocknumber;
				m_Buffer[i++] = m_BlockVersion;
				Byte[] tBytes = BitConverter.GetBytes(m_BlockLength);
				Array.Copy(tBytes, 0, m_Buffer, i, tBytes.Length);
				i = i + tBytes.Length;
				m_Buffer[i++] = m_LocalEdit;
				m_Buffer[i++] = m_MaxMaster;
				m_Buffer[i++] = m_BusParCalculate;
				m_Buffer[i++] = m_ProfileType;
				// At this point, i equals 9, the full buffer.
				m_Buffer[i++] = m_MaxSlave;

				return m_Buffer;
			}

			#endregion [Public Methods]

			#region [Private Methods]

			/// <summary>
			/// Calculates the size for the Bus Parameter Block Header
			/// </summary>
			/// <returns>The size of this object</returns>
			private Int32 Size()
			{
				//Bus Parameter Block Header
				//Bus Parameter RT-Block:
				//Block  Version Length LocalEdit  MaxMaster   BusParCalculate  ProfileType  MaxSlave
				return 1 +						//m_Blocknumber = 1;
						1 +						//m_BlockVersion = 0;
						2 +						//m_BlockLength;
						1 +						//m_LocalEdit=1;
						1 +						//m_MaxMaster=126;
						1 +						//m_BusParCalculate
						1 +						//m_ProfileType;
						1;						//m_MaxSlave
			}
			#endregion [Private Methods]
		}
		#endregion BusParameterHeader

		#region BusParameterData

		/// <summary>
		/// Bus parameter block number 2, 35 bytes long. Every multi-byte field is written with
		/// BitConverter in host byte order, which is little-endian on the usual .NET Framework
		/// platforms. Field order and widths must match Size, or the copies run past m_Buffer.
		/// </summary>
		private class BusParameterData
		{
			#region [Class Variables]

			private Byte m_Blocknumber;
			private Byte m_BlockVersion;
			private Int16 m_BlockLength;
			private Byte m_Hsa;
			private Byte m_Ts;
			private Int16 m_StationType;
			private Int16 m_BaudRate;
			private Int16 m_MediumRedundancy;
			private Int16 m_RetryCtr;
			private Byte m_DefaultSap;
			private Byte m_NetworkConSap;
			private Int16 m_Tsl;
			private Int16 m_Tqui;
			private Int16 m_Tset;
			private Int16 m_MinTsdr;
			private Int16 m_MaxTsdr;
			private Int32 m_Ttr;
			private Byte m_GapFactor;
			private Int16 m_InRingDesired;
			private Int16 m_PhysLayer;
			private Byte[] m_Buffer;
			private Int32 m_Size;

			#endregion [Class Variables]

			#region [Constructors]
			/// <summary>
			/// Constructor
			/// </summary>
			public BusParameterData()
			{
				m_Blocknumber = 2;
				m_BlockVersion = 0;
				m_MediumRedundancy = 0;
				// 52 is the fixed default SAP, and the network connection SAP stays 0.
				m_DefaultSap = 52;
				m_NetworkConSap = 0;
				m_InRingDesired = 1;
				m_PhysLayer = 0;
				// The stored length is 35, which includes the block number, version and length
				// fields themselves.
				m_BlockLength = Convert.ToInt16(SizeOf);
				m_Buffer = new byte[m_BlockLength];
			}
			#endregion [Constructors]

			#region [Properties]

			/// <summary>
			/// Gets or sets the High Speed Address.
			/// </summary>
			/// <value>The High Speed Address.</value>
			internal Byte Hsa
			{
				set
				{
					m_Hsa = value;
				}
			}

			/// <summary>
			/// Gets or sets the Token Station Address.
			/// </summary>
			/// <value>The Token Station Address.</value>
			internal Byte Ts
			{
				set
				{
					m_Ts = value;
				}
			}

			/// <summary>
			/// Gets or sets the type of the station.
			/// </summary>
			/// <value>The type of the station.</value>
			internal Int16 StationType
			{
				get
				{
					return m_StationType;
				}
				set
				{
					m_StationType = value;
				}
			}

			/// <summary>
			/// Sets the baud rate.
			/// </summary>
			/// <value>The baud rate.</value>
			internal Int16 BaudRate
			{
				set
				{
					m_BaudRate = value;
				}

			}

			/// <summary>
			/// Gets or sets the retry control.
			/// </summary>
			/// <value>The retry control.</value>
			internal Int16 RetryCtr
			{
				set
				{
					m_RetryCtr = value;
				}

			}

			/// <summary>
			/// Gets or sets the TSL.
			/// </summary>
			/// <value>The TSL.</value>
			internal Int16 Tsl
			{
				set
				{
					m_Tsl = value;
				}

			}

			/// <summary>
			/// Gets or sets the Tqui.
			/// </summary>
			/// <value>The Tqui.</value>
			internal Int16 Tqui
			{
				set
				{
					m_Tqui = value;
				}

			}

			/// <summary>
			/// Gets or sets the Tset.
			/// </summary>
			/// <value>The Tset.</value>
			internal Int16 Tset
			{
				set
				{
					m_Tset = value;
				}

			}

			/// <summary>
			/// Gets or sets the min TSDR.
			/// </summary>
			/// <value>The min TSDR.</value>
			internal Int16 MinTsdr
			{
				set
				{
					m_MinTsdr = value;
				}

			}

			/// <summary>
			/// Gets or sets the max TSDR.
			/// </summary>
			/// <value>The max TSDR.</value>
			internal Int16 MaxTsdr
			{
				set
				{
					m_MaxTsdr = value;
				}

			}

			/// <summary>
			/// Gets or sets the TTR.
			/// </summary>
			/// <value>The TTR.</value>
			internal Int32 Ttr
			{
				set
				{
					m_Ttr = value;
				}

			}

			/// <summary>
			/// Gets or sets the gap factor.
			/// </summary>
			/// <value>The gap factor</value>
			internal Byte GapFactor
			{
				set
				{
					m_GapFactor = value;
				}

			}

			/// <summary>
			/// Gets or sets the in ring desired.
			/// </summary>
			/// <value>The in ring desired.</value>
			internal Int16 InRingDesired
			{
				set
				{
					m_InRingDesired = value;
				}

			}

			/// <summary>
			/// Gets or sets the physical layer.
			/// </summary>
			/// <value>The physical layer.</value>
			internal Int16 PhysLayer
			{
				set
				{
					m_PhysLayer = value;
				}

			}

			/// <summary>
			/// Gets the size of this object.
			/// </summary>
			internal Int32 SizeOf
			{
				get
				{
					// Cached after the first call. Size returns 35 here.
					if (m_Size == 0)
					{
						m_Size = Size();
					}
					return m_Size;
				}
			}
			#endregion [Properties]

			#region [Public Methods]

			/// <summary>
			/// Serializes this object.
			/// </summary>
			/// <returns>Serialized Bus Parameter Data Block</returns>
			internal Byte[] Serialize()
			{
				// The 35 bytes are filled in the order counted by Size. Any added field needs
				// matching changes in both places.
				byte[] bytes = null;
				Int32 i = 0;
				m_Buffer[i++] = m_Blocknumber;
				m_Buffer[i++] = m_BlockVersion;
				bytes = BitConverter.GetBytes(m_BlockLength);
				Array.Copy(bytes, 0, m_Buffer, i, bytes.Length);
				i = i + bytes.Length;
				m_Buffer[i++] = m_Hsa;
				m_Buffer[i++] = m_Ts;
				bytes = BitConverter.GetBytes(m_StationType);
				Array.Copy(bytes, 0, m_Buffer, i, bytes.Length);
				i = i + bytes.Length;
				bytes = BitConverter.GetBytes(m_BaudRate);
				Array.Copy(bytes, 0, m_Buffer, i, bytes.Length);
				i = i + bytes.Length;
				bytes = BitConverter.GetBytes(m_MediumRedundancy);
				Array.Copy(bytes, 0, m_Buffer, i, bytes.Length);
				i = i + bytes.Length;
				bytes = BitConverter.GetBytes(m_RetryCtr);
				Array.Copy(bytes, 0, m_Buffer, i, bytes.Length);
				i = i + bytes.Length;
				m_Buffer[i++] = m_DefaultSap;
				m_Buffer[i++] = m_NetworkConSap;
				bytes = BitConverter.GetBytes(m_Tsl);
				Array.Copy(bytes, 0, m_Buffer, i, bytes.Length);
				i = i + bytes.Length;
				bytes = BitConverter.GetBytes(m_Tqui);
				Array.Copy(bytes, 0, m_Buffer, i, bytes.Length);
				i = i + bytes.Length;
				bytes = BitConverter.GetBytes(m_Tset);
				Array.Copy(bytes, 0, m_Buffer, i, bytes.Length);
				i = i + bytes.Length;
				bytes = BitConverter.GetBytes(m_MinTsdr);
				Array.Copy(bytes, 0, m_Buffer, i, bytes.Length);
				i = i + bytes.Length;
				bytes = BitConverter.GetBytes(m_MaxTsdr);
				Array.Copy(bytes, 0, m_Buffer, i, bytes.Length);
				i = i + bytes.Length;
				bytes = BitConverter.GetBytes(m_Ttr);
				Array.Copy(bytes, 0, m_Buffer, i, bytes.Length);
				i = i + bytes.Length;
				m_Buffer[i++] = m_GapFactor;
				bytes = BitConverter.GetBytes(m_InRingDesired);
				Array.Copy(bytes, 0, m_Buffer, i, bytes.Length);
				i = i + bytes.Length;
				bytes = BitConverter.GetBytes(m_PhysLayer);
				Array.Copy(bytes, 0, m_Buffer, i, bytes.Length);
				i = i + bytes.Length;

				return m_Buffer;
			}
			#endregion [Public Methods]

			#region [Private Methods]

			/// <summary>
			/// Calculates the size of this object
			/// </summary>
			/// <returns>The size of this object</returns>
			private Int32 Size()
			{
				//			Bus Parameter Block Default:
				//			Block     Version   Length    Hsa       Tsa       StationType      BaudRate   MediumRedundancy      RetryCtr      DefaultSap NetworkConSap  Tsl       Tqui      Tset     MinTsdr    MaxTsdr      Ttr          GapFactor   InRingDesired PhysLayer 
				return 1 +  				//m_Blocknumber;					//Block-ID 2=Bus Parameter
						1 +					//m_BlockVersion;					//Blockversion = 0
						2 +					//m_BlockLength;					//Blocklength
						1 +					//m_Hsa;							//Default=126
						1 +					//m_Ts;								//Station Address of the PD
						2 +					//m_StationType;					//StationType 0=passiv, 1=active , 2=depends on the active profibus interface
						2 +					//m_BaudRate;						//BaudRate
						2 +					//m_MediumRedundancy;				//MediumRedundancy 0=off, 1=on
						2 +					//m_RetryCtr;						//Retry Number max. 15
						1 +					//m_DefaultSap;						//Deafult SAP = 52
						1 +					//m_NetworkConSap;					//Network connection SAP = 0
						2 +					//m_Tsl;							//Tsl = Tslot
						2 +					//m_Tqui;							//Tqui =5+7*Tqui/ts
						2 +					//m_Tset;							//Tset
						2 +					//m_MinTsdr;						//minTsdr
						2 +					//m_MaxTsdr;						//maxTsdr=2*(baudrate*5/100)
						4 +					//m_Ttr;							//timeout
						1 +					//m_GapFactor;						//G
						2 +					//m_InRingDesired;					//Shorct in Ring = 1	(default)
						2;					//m_PhysLayer;						//Physical Layer = 0	(default)

			}
			#endregion [Private Methods]
		}

		#endregion BusParameterData

		#region LSAPListParmeter

		private class LSAPListParmeter
		{
		
			#region [Class Variables]
			private Byte m_Blocknumber;
			private Byte m_BlockVersion;
			private Int16 m_BlockLength;
			private Byte[] m_Buffer;
			private Int32 m_Size;
			#endregion [Class Variables]

			#region [Constructors]
			/// <summary>
			/// Constructor
			/// </summary>
			public LSAPListParmeter()
			{
				// This block carries no entries, only its 4-byte header, with block number 5 and
				// length 4.
				m_Blocknumber = 5;
				m_BlockVersion = 0;
				m_BlockLength = Convert.ToInt16(SizeOf);
				m_Buffer = new byte[m_BlockLength];
			}
			#endregion [Constructors]

			#region [Properties]
			/// <summary>
			/// Gets the size of this object.
			/// </summary>
			internal Int32 SizeOf
			{
				get
				{
					// Cached after the first call. Size returns 4 here.
					if (m_Size == 0)
					{
						m_Size = Size();
					}
					return m_Size;
				}
			}
			#endregion [Properties]

			#region [Public Methods]

			/// <summary>
			/// Serializes this object.
			/// </summary>
			/// <returns>Serialized LSAP List Parameter Block</returns>
			internal Byte[] Serialize()
			{
				byte[] bytes = null;
				Int32 i = 0;
				// Version and length are written once per call. The buffer never grows beyond the
				// header.
				m_Buffer[i++] = m_Blocknumber;
				m_Buffer[i++] = m_BlockVersion;
				bytes = BitConverter.GetBytes(m_BlockLength);
				Array.Copy(bytes, 0, m_Buffer, i, bytes.Length);
				i = i + bytes.Length;
				return m_Buffer;
			}
			#endregion [Public Methods]

			#region [Private Methods]

			/// <summary>
			/// Calculates the size of this object
			/// </summary>
			/// <returns>The size of this object</returns>
			private Int32 Size()
			{
				//		//LSAP List Block:
			//////		// block_id    version    length
			return 1 +       //m_Blocknumber
					1 +      //m_BlockVersion
					2;       //m_BlockLength
			}

		
			#endregion [Private Methods]
		}

		#endregion LSAPListParmeter

		#region BusProfileBlock

		/// <summary>
		/// Bus profile block number 30, 72 bytes long, including 11 trailing reserved zero bytes.
		/// Unlike the other blocks, its version is 2 bytes wide, and it carries a sub-block whose
		/// length excludes the first 5 bytes.
		/// </summary>
		private class BusProfileBlock
		{
			#region [Class Variables]
			private Byte m_Blocknumber;
			private Int16 m_BlockVersion;
			private Int16 m_BlockLength;
			private Byte m_SubBlocknumber;
			private Int16 m_SubBlockLength;
			private Int16 m_Reserved;
			private Byte m_BusProfile;
			private Byte m_EquiDisMode;
			private Byte m_EquiDisFunction;
			private Byte m_NumMasterCl2Allowed;
			private Int32 m_TokenHoldTime;
			private Int16 m_AcycRequestCounter;
			private Int32 m_EquiDistInterval;
			private Byte m_EquiDisMasterAdr;
			private Byte m_UF;
			private Int16 m_EquiDisPassivePause;
			private Byte m_TokenRetryCounter;
			private Byte m_DataRetryCounter;
			private Int32 m_PublisherControlInterval;
			private Int16 m_BscInRing;
			private Int16 m_BscOutOfRing;
			private Byte m_PhysicalLayer;
			private Byte m_MediumRedundancy;
			private Byte m_EquiDisPulseGroup;
			private Byte m_EquiDisPulseCommand;
			private Byte m_EquiDisPulseGrFilter;
			private Byte m_MaxActiveStation;
			private Byte m_SynSapEquDis;
			private Byte m_SynSduLenEquDis;
			private Int16 m_BusProfileSendInt;
			private Int32 m_Tde;
			private Int32 m_Tm;
			private Int16 m_AspC2EDebugContr1;
			private Int16 m_AspC2EDebugContr2;
			private Byte m_Tjitter;
			private Byte[] m_Reserved1 = new byte[11];
			private Byte[] m_Buffer;
			private Int32 m_Size;

			#endregion [Class Variables]

			#region [Constructors]
			/// <summary>
			/// Constructor
			/// </summary>
			public BusProfileBlock()
			{
				// The remaining constants are fixed and have no setters, so they are serialized as
				// set here: UF 1, SynSapEquDis 0x3a, SynSduLenEquDis 2, and Tjitter 0xa (10).
				m_Blocknumber = 30;
				m_BlockVersion = 1;
				m_SubBlocknumber = 0;
				m_Reserved = 0;
				m_EquiDisFunction = 0;
				m_UF = 1;
				m_PhysicalLayer = 0;
				m_MediumRedundancy = 0;
				m_EquiDisPulseGrFilter = 0;
				m_SynSapEquDis = 0x3a;
				m_SynSduLenEquDis = 2;
				m_Tm = 0;
				m_AspC2EDebugContr1 = 0;
				m_AspC2EDebugContr2 = 0;
				m_Tjitter = 0xa;

				// SizeOf must be read before the buffer is allocated, because the buffer size and
				// the written block length both come from it.
				m_BlockLength = Convert.ToInt16(SizeOf);
				// The 5 bytes before the sub-block length are the block number (1), version (2)
				// and block length (2). So 72 - 5 = 67 is stored here.
				m_SubBlockLength = (short)(m_BlockLength - 5); 
				m_Buffer = new byte[m_BlockLength];
			}
			#endregion [Constructors]

			#region [Properties]

			/// <summary>
			/// Gets or sets the bus profile.
			/// </summary>
			/// <value>The bus profile</value>
			internal Byte BusProfile
			{
				set
				{
					m_BusProfile = value;
				}
			}

			/// <summary>
			/// Gets or sets the equi dis mode.
			/// </summary>
			/// <value>The equi dis mode</value>
			internal Byte EquiDisMode
			{
				get
				{
					return m_EquiDisMode;
				}
				set
				{
					m_EquiDisMode = value;
				}
			}

			/// <summary>
			/// Gets or sets the num master CL2 allowed.
			/// </summary>
			/// <value>The num master CL2 allowed.</value>
			internal Byte NumMasterCl2Allowed
			{
				set
				{
					m_NumMasterCl2Allowed = value;
				}
			}

			/// <summary>
			/// Gets or sets the token hold time.
			/// </summary>
			/// <value>The token hold time.</value>
			internal Int32 TokenHoldTime
			{
				set
				{
					m_TokenHoldTime = value;
				}
			}

			/// <summary>
			/// Gets or sets the acyc request counter.
			/// </summary>
			/// <value>The acyc request counter.</value>
			internal Int16 AcycRequestCounter
			{
				set
				{
					m_AcycRequestCounter = value;
				}
			}

			/// <summary>
			/// Gets or sets the equi dist interval.
			/// </summary>
			/// <value>The equi dist interval.</value>
			internal Int32 EquiDistInterval
			{
				set
				{
					m_EquiDistInterval = value;
				}
			}

			/// <summary>
			/// Gets or sets the equi dis master adr.
			/// </summary>
			/// <value>The equi dis master adr.</value>
			internal Byte EquiDisMasterAdr
			{
				set
				{
					m_EquiDisMasterAdr = value;
				}
			}

			/// <summary>
			/// Gets or sets the equi dis passive pause.
			/// </summary>
			/// <value>The equi dis passive pause.</value>
			internal Int16 EquiDisPassivePause
			{
				set
				{
					m_EquiDisPassivePause = value;
				}
			}

			/// <summary>
			/// Gets or sets the retry count.
			/// </summary>
			/// <value>The retry count.</value>
			internal Byte TokenRetryCounter
			{
				get
				{
					return m_TokenRetryCounter;
				}
				set
				{
					m_TokenRetryCounter = value;
				}
			}

			/// <summary>
			/// Gets or sets the retry count.
			/// </summary>
			/// <value>The retry count.</value>
			internal Byte DataRetryCounter
			{
				set
				{
					m_DataRetryCounter = value;
				}
			}

			/// <summary>
			/// Gets or sets the publisher control interval.
			/// </summary>
			/// <value>The publisher control interval.</value>
			internal Int32 PublisherControlInterval
			{
				set
				{
					m_PublisherControlInterval = value;
				}
			}

			/// <summary>
			/// Gets or sets the BSC in ring.
			/// </summary>
			/// <value>The BSC in ring.</value>
			internal Int16 BscInRing
			{
				set
				{
					m_BscInRing = value;
				}
			}

			/// <summary>
			/// Gets or sets the BSC out of ring.
			/// </summary>
			/// <value>The BSC out of ring.</value>
			internal Int16 BscOutOfRing
			{
				set
				{
					m_BscOutOfRing = value;
				}
			}

			/// <summary>
			/// Sets the equi dis pulse group.
			/// </summary>
			/// <value>The equi dis pulse group.</value>
			internal Byte EquiDisPulseGroup
			{
				set
				{
					m_EquiDisPulseGroup = value;
				}
			}

			/// <summary>
			/// Sets the equi dis pulse command.
			/// </summary>
			/// <value>The equi dis pulse command.</value>
			internal Byte EquiDisPulseCommand
			{
				set
				{
					m_EquiDisPulseCommand = value;
				}
			}

			/// <summary>
			/// Sets the max active station.
			/// </summary>
			/// <value>The max active station.</value>
			internal Byte MaxActiveStation
			{
				set
				{
					m_MaxActiveStation = value;
				}
			}

			/// <summary>
			/// Sets the Bus profile send intervall.
			/// </summary>
			/// <value>The Bus profile send intervall.</value>
			internal Int16 BusProfileSendInt
			{
				set
				{
					m_BusProfileSendInt = value;
				}
			}

			/// <summary>
			/// Sets the TDE.
			/// </summary>
			/// <value>The TDE.</value>
			internal Int32 TDE
			{
				set
				{
					m_Tde = value;
				}
			}

			/// <summary>
			/// Gets the size of this object.
			/// </summary>
			internal Int32 SizeOf
			{
				get
				{
					// Cached after the first call. Size returns 72 here.
					if (m_Size == 0)
					{
						m_Size = Size();
					}
					return m_Size;
				}
			}

			#endregion [Properties]

			#region [Public Methods]

			/// <summary>
			/// Serializes this object.
			/// </summary>
			/// <returns>Serialized Bus Profile Block</returns>
			internal Byte[] Serialize()
			{
				// The write order must match Size byte for byte. After Tjitter, i is 61, and the
				// 11 reserved bytes fill offsets 61..71.
				int i = 0;
				m_Buffer[i++] = m_Blocknumber;

				byte[] tBytes = BitConverter.GetBytes(m_BlockVersion);
				Array.Copy(tBytes, 0, m_Buffer, i, tBytes.Length);
				i += tBytes.Length;

				tBytes = BitConverter.GetBytes(m_BlockLength);
				Array.Copy(tBytes, 0, m_Buffer, i, tBytes.Length);
				i += tBytes.Length;

				m_Buffer[i++] = m_SubBlocknumber;

				tBytes = BitConverter.GetBytes(m_SubBlockLength);
				Array.Copy(tBytes, 0, m_Buffer, i, tBytes.Length);
				i += tBytes.Length;

				tBytes = BitConverter.GetBytes(m_Reserved);
				Array.Copy(tBytes, 0, m_Buffer, i, tBytes.Length);
				i += tBytes.Length;

				m_Buffer[i++] = m_BusProfile;
				m_Buffer[i++] = m_EquiDisMode;
				m_Buffer[i++] = m_EquiDisFunction;
				m_Buffer[i++] = m_NumMasterCl2Allowed;

				tBytes = BitConverter.GetBytes(m_TokenHoldTime);
				Array.Copy(tBytes, 0, m_Buffer, i, tBytes.Length);
				i += tBytes.Length;

				tBytes = BitConverter.GetBytes(m_AcycRequestCounter);
				Array.Copy(tBytes, 0, m_Buffer, i, tBytes.Length);
				i += tBytes.Length;

				tBytes = BitConverter.GetBytes(m_EquiDistInterval);
				Array.Copy(tBytes, 0, m_Buffer, i, tBytes.Length);
				i += tBytes.Length;

				m_Buffer[i++] = m_EquiDisMasterAdr;
				m_Buffer[i++] = m_UF;

				tBytes = BitConverter.GetBytes(m_EquiDisPassivePause);
				Array.Copy(tBytes, 0, m_Buffer, i, tBytes.Length);
				i += tBytes.Length;

				m_Buffer[i++] = m_TokenRetryCounter;
				m_Buffer[i++] = m_DataRetryCounter;

				tBytes = BitConverter.GetBytes(m_PublisherControlInterval);
				Array.Copy(tBytes, 0, m_Buffer, i, tBytes.Length);
				i += tBytes.Length;

				tBytes = BitConverter.GetBytes(m_BscInRing);
				Array.Copy(tBytes, 0, m_Buffer, i, tBytes.Length);
				i += tBytes.Length;

				tBytes = BitConverter.GetBytes(m_BscOutOfRing);
				Array.Copy(tBytes, 0, m_Buffer, i, tBytes.Length);
				i += tBytes.Length;

				m_Buffer[i++] = m_PhysicalLayer;
				m_Buffer[i++] = m_MediumRedundancy;
				m_Buffer[i++] = m_EquiDisPulseGroup;
				m_Buffer[i++] = m_EquiDisPulseCommand;
				// Always 0 as written. The computed filter is carried in EquiDisPulseCommand
				// instead.
				m_Buffer[i++] = m_EquiDisPulseGrFilter;
				m_Buffer[i++] = m_MaxActiveStation;
				m_Buffer[i++] = m_SynSapEquDis;
				m_Buffer[i++] = m_SynSduLenEquDis;

				tBytes = BitConverter.GetBytes(m_BusProfileSendInt);
				Array.Copy(tBytes, 0, m_Buffer, i, tBytes.Length);
				i += tBytes.Length;

				tBytes = BitConverter.GetBytes(m_Tde);
				Array.Copy(tBytes, 0, m_Buffer, i, tBytes.Length);
				i += tBytes.Length;

				tBytes = BitConverter.GetBytes(m_Tm);
				Array.Copy(tBytes, 0, m_Buffer, i, tBytes.Length);
				i += tBytes.Length;

				tBytes = BitConverter.GetBytes(m_AspC2EDebugContr1);
				Array.Copy(tBytes, 0, m_Buffer, i, tBytes.Length);
				i += tBytes.Length;

				tBytes = BitConverter.GetBytes(m_AspC2EDebugContr2);
				Array.Copy(tBytes, 0, m_Buffer, i, tBytes.Length);
				i += tBytes.Length;

				m_Buffer[i++] = m_Tjitter;

				// The reserved array is never written to, so these 11 bytes stay zero.
				tBytes = m_Reserved1;
				Array.Copy(tBytes, 0, m_Buffer, i, tBytes.Length);


				return m_Buffer;
			}
			#endregion [Public Methods]

			#region  [Private Methods]

			/// <summary>
			/// Calculates the size of this object
			/// </summary>
			/// <returns>The size of this object</returns>
			private Int32 Size()
			{
				//Bus Parameter Block Profile:
				//Block  Version Length Sub-Bl. S BLen   Res  Bus-Profile  EquiDisMode EquiDisFunct. Num master  TokenHoldTime  ReqCounter EquiDistInterval  EquiDisMasterAdr UF EquiDisPassivePause  TokenRetryCounter DataRetryCounter PublisherControlInterval BscInRing BscOutOfRing PhysicalLayer MediumRedundancy EquiDisPulseGroup EquiDisPulseCommand EquiDisPulseGrFilter MaxActiveStation SynSapEquDis SynSduLenEquDis BusProfileSendInt TDE 	Tm AspC2EDebugContr1 AspC2EDebugContr2 Tjitter Reserved1
				return 1 +				//m_Blocknumber;
						2 +				//m_BlockVersion;
						2 +				//m_BlockLength;
						1 +				//m_SubBlocknumber;
						2 +				//m_SubBlockLength;
						2 +				//m_Reserved;
						1 +				//m_BusProfile;
						1 +				//m_EquiDisMode;
						1 +				//m_EquiDisFunction;
						1 +				//m_NumMasterCl2Allowed;
						4 +				//m_TokenHoldTime;
						2 +				//m_AcycRequestCounter;
						4 +				//m_EquiDistInterval;
						1 +				//m_EquiDisMasterAdr;
						1 +				//m_UF;
						2 +				//m_EquiDisPassivePause;
						1 +				//m_TokenRetryCounter;
						1 +				//m_DataRetryCounter;
						4 +				//m_PublisherControlInterval;
						2 +				//m_BscInRing;
						2 +				//m_BscOutOfRing;
						1 +				//m_PhysicalLayer;
						1 +				//m_MediumRedundancy;
						1 +				//m_EquiDisPulseGroup;
						1 +				//m_EquiDisPulseCommand;
						1 +				//m_EquiDisPulseGrFilter;
						1 +				//m_MaxActiveStation;
						1 +				//m_SynSapEquDis;
						1 +				//m_SynSduLenEquDis;
						2 +				//m_BusProfileSendInt;
						4 +				//m_Tde;
						4 +				//m_Tm;
						2 +				//m_AspC2EDebugContr1;
						2 +				//m_AspC2EDebugContr2;
						1 +				//m_Tjitter;
						m_Reserved1.Length;


			}
			#endregion [Private Methods]
		}
		#endregion BusProfileBlock

		#endregion [HeaderClasses]
	}
}
