/*
 * Wraps the classic loadable binary of one block and exposes its header fields and sections as
 * properties. The binary is a blob on a loadable object linked to the block, laid out as a 78-byte
 * header followed by the MC7, AsSSB and AddInfo sections. Getters share one lazily opened read
 * stream and seek to fixed offsets. Setters open a write stream, patch bytes in place, reassign
 * the blob and reopen the cached stream, and a model-change subscription on the loadable object
 * drops that stream when its BinaryData changes. Three SetBinaryData overloads build or copy whole
 * images and put a table-driven 16-bit CRC at offset 68, mirrored in the block's BlockChecksum
 * attribute, while XML import and export carry the image as bin-hex with a callee list kept in
 * block expando attributes.
 */
using Siemens.Automation.ObjectFrame.Models;
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	using Siemens.Automation.CommonServices;
	using Siemens.Automation.DomainModel;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Automation.ObjectFrame.BusinessLogic;
	using Siemens.Automation.ObjectFrame.Extensions;
	using Siemens.Automation.ObjectFrame.Notification;
	using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
	using Siemens.Welrator.Lang.Blocks.DOLExternal;
	using Siemens.Welrator.Lang.Blocks.DOLInternal;
	using Siemens.Welrator.Lang.Model.Blocks;
	using Siemens.Welrator.Lang.Model.ModelAccess;
	using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
	using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;
	using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
	using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
	using System;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Runtime.CompilerServices;
	using System.Xml;
	using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
	internal sealed class ClassicLoadableBinary : IClassicLoadableBinaryInternal, IClassicLoadableBinary, IBaseLoadableBinary, ILoadableBinary, IClassicBlockHeader, IInternalDataExchange, IDisposable
	{
		/// <summary>
		/// Field offsets inside the 78-byte load-memory header. Multi-byte fields are little-endian
		/// except the checksum, which SetHeaderData and RecalculateChecksum write high byte first.
		/// Fields without a constant are addressed by literals: byte 7 (system revision, read as
		/// OffsetType + 5), bytes 26 and 32 (two six-byte timestamps), and bytes 67 and 70 to 77
		/// (reserved, written as zeros).
		/// </summary>
		private const int OffsetType = 2;
		private const int OffsetNumber = 4;
		private const int OffsetBitAttributes = 6;
		private const int OffsetTotalLength = 8;
		private const int OffsetMC7Length = 12;
		private const int OffsetAsSSBLength = 16;
		private const int OffsetAddInfoLength = 20;
		private const int OffsetLocalDataLength = 24;
		private const int OffsetPassword = 38;
		private const int OffsetHeaderAuthor = 42;
		private const int OffsetHeaderFamily = 50;
		private const int OffsetHeaderName = 58;
		private const int OffsetHeaderVersion = 66;
		private const int OffsetChecksum = 68;
		/// <summary>
		/// MC7 begins right after this header, then AsSSB, then AddInfo. With 100 bytes of MC7 and
		/// 20 bytes of AsSSB, AsSSB starts at 178 and AddInfo at 198.
		/// </summary>
		private const ushort HeaderLengthInLoadMemory = 78;

		/// <summary>
		/// The number of bytes occupied by the block’s header in work memory.
		/// </summary>
		internal const ushort HeaderLengthInWorkMemory = 36;

		/// <summary>
		/// SetBinaryData(mc7, addInfo, asSSB) reads the header values from this block through
		/// IClassicBlockHeader, and the Number setter reads the block's timestamps.
		/// </summary>
		private readonly IBlockBase m_Block;

		private IBlockBase SourceObject => m_Block;

		/// <summary>
		/// Attribute set that holds the blob, block number and block type. It stays null until a
		/// loadable object is found or created, and most getters treat null as "no binary".
		/// </summary>
		private ILoadableObjectS7 m_BinaryData;

		/// <summary>
		/// Backing field only; assign through LoadableBinary so the change subscription moves with
		/// the object.
		/// </summary>
		private ICoreObject m_LoadableBinary;

		private ICoreObject LoadableBinary
		{
			get { return m_LoadableBinary; }
			// Moving the subscription with the object ties the cached read stream to notifications
			// from the object actually in use; assigning null just drops the subscription.
			set
			{
				UnsubscribeLoadableBinaryFromNotificationService();
				m_LoadableBinary = value;
				SubscribeLoadableBinaryToNotificationService();
			}
		}

		/// <summary>
		/// Code-block-only attribute set; CreateLoadableBinary fetches it only for non-Db blocks,
		/// so for data blocks it can remain null.
		/// </summary>
		private ILoadableCodeBlockData m_LoadableCodeBlockData;

		#region Public Properties

		public int Type
		{
			// Reports the type stored on the attribute set rather than the header bytes, and -1
			// when no loadable object is attached.
			get
			{
				if (m_BinaryData != null)
					return m_BinaryData.BlockType;
				else
					return -1;
			}
		}

		public int Number
		{
			get
			{
				if (m_BinaryData != null)
				{
					return m_BinaryData.BlockNumber;
				}

				return -1;
			}

			// The value goes into both the attribute set and header bytes 4 and 5, low byte first:
			// 300 (0x012C) is written as 0x2C, then 0x01. Bits above 16 are dropped in the header
			// but kept in the attribute. Afterwards both header timestamps are rewritten from the
			// source block's code and interface modification times.
			set
			{
				if (m_BinaryData?.BinaryData == null)
				{
					return;
				}

				m_BinaryData.BlockNumber = value;
				CoreBlob coreBlob = m_BinaryData.BinaryData;

				Stream writeStream = coreBlob.GetStream(BlobMode.Normal, FileAccess.Write);
				writeStream.Seek(OffsetNumber, SeekOrigin.Begin);
				ushort tempValue = (ushort)value;
				writeStream.WriteByte((byte)tempValue);
				tempValue >>= 8;
				writeStream.WriteByte((byte)tempValue);
				writeStream.Flush();
				writeStream.Close();

				// Reassigning the blob stores the patched content back on the attribute set.
				m_BinaryData.BinaryData = coreBlob;

				// The cached read stream is reopened only if it was open; otherwise the next
				// getter opens it lazily.
				if (m_BinaryStreamRO != null)
				{
					m_BinaryStreamRO.Close();
					m_BinaryStreamRO = m_BinaryData.BinaryData.GetStream(BlobMode.Normal, FileAccess.Read);
				}

				// The cast requires the block to implement IIECPLObject and throws if it does not.
				IIECPLTimeStamps details = ((IIECPLObject)SourceObject).TimeStamps;
				SetLastModified(details.CodeModified);
				SetLastModifiedInterface(details.InterfaceModified);
			}
		}

		public bool IsValid
		{
			// True only while a loadable object is attached and is neither being deleted nor
			// deleted.
			get
			{
				if (LoadableBinary != null)
				{
					// Check if underlying core object is deleted/ deleting
					if (LoadableBinary.IsDeleting || LoadableBinary.IsDeleted)
					{
						return false;
					}

					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Gets the source object to which this <see cref="IBaseLoadableBinary"/> object belongs.
		/// </summary>
		IIECPLObject IBaseLoadableBinary.SourceObject => this.m_Block;

		/// <summary>
		/// Sets the result provided by the block interface compiler as binary data.
		/// </summary>
		/// <param name="compileResult">Compile results.</param>
		void IBaseLoadableBinary.SetBlockInterfaceResults(CompileResult compileResult)
		{
			// The classic blob and AsSSB are required, and a non-empty VolatileDataBlob is
			// rejected. The classic blob then becomes the MC7 section, and no AddInfo is written.
			if (compileResult == null)
			{
				throw new ArgumentNullException(paramName: nameof(compileResult));
			}

			if (compileResult.ClassicDataBlob == null)
			{
				throw new ArgumentException(message: "ClassicDataBlob is missing", paramName: nameof(compileResult));
			}

			if (compileResult.AsSSB == null)
			{
				throw new ArgumentException(message: "AsSSB is missing", paramName: nameof(compileResult));
			}

			if (compileResult.VolatileDataBlob != null && compileResult.VolatileDataBlob.Length > 0)
			{
				throw new ArgumentException(message: "Optimized blob is set?", paramName: nameof(compileResult));
			}

			// The whole classic blob is passed as the MC7 argument, and the boolean result of
			// SetBinaryData is discarded.
			this.SetBinaryData(compileResult.ClassicDataBlob.ReadToArray(), null, compileResult.AsSSB);
		}

		#region IClassicBlockHeader

		/// <summary>
		/// Returns the loadable length of this block (e.g. DB or FC/FB/OB) in LoadMemory.
		/// <para>Loadable length excludes the 6 byte data-structure of type block_old as it is not needed for loading it to device.</para>
		/// </summary>
		public int LoadMemoryLength
		{
			// Derived from TotalLength, which is the blob length, not the header field. Below
			// 65536 bytes, 6 bytes are subtracted, so a 1000-byte blob gives 994. From 65536
			// upward, 2 bytes are added instead, so 70000 gives 70002.
			get
			{
				int value = TotalLength;
				if (value < 65536) // if block_old is not already handled
				{
					value -= 6; // reduce the 6 byte data-structure of type block_old
				}
				else
				{
					value += 2; // Append 2-byte end of block marker
				}

				return value;
			}
		}

		/// <summary>
		/// Returns the length of work memory (e.g. DB or FC/FB/OB) in bytes that the block uses on the CPU.
		/// </summary>
		public int WorkMemoryLength
		{
			// MC7Length 200 gives 236. Without a binary MC7Length is 0, so the result is 36.
			get { return this.MC7Length + ClassicLoadableBinary.HeaderLengthInWorkMemory; }
		}

		#endregion IClassicBlockHeader

		#endregion Public Properties

		#region Constructors and Destructors

		/// <summary>
		/// Adopts an existing loadable object linked to the block in the current read transaction,
		/// but only when there is exactly one and it has the expected loadable type. With none or
		/// several, nothing is adopted, and a new object is created if create is true.
		/// </summary>
		public ClassicLoadableBinary(IBlockBase block, bool create)
		{
			m_Block = block;
			using (ICoreObjectCollection linkedObjects = m_Block.CoreObject.GetLinkedObjects(Parent4LoadableBinaryData.LoadableBinaries, GetLinkedObjectsFlags.OnlyForCurrentlyReadTransactionService))
			{
				if (linkedObjects.Count == 1 && linkedObjects[0].IsTypeOf(LoadableSWObjectS7Data.FullName))
				{
					this.LoadableBinary = linkedObjects[0];

					m_BinaryData = LoadableBinary.GetAttributeSet<ILoadableObjectS7>();
					m_LoadableCodeBlockData = LoadableBinary.GetAttributeSet<ILoadableCodeBlockData>(false);
				}
			}

			// This also creates a new object when several linked objects exist, because none was
			// adopted above.
			if (LoadableBinary == null & create)
			{
				CreateLoadableBinary();
			}
		}

		#endregion Constructors and Destructors

		#region Methods

		#region Implementation of IDisposable

		/// <summary>
		/// Removes the change subscription and closes the cached read stream. Repeated calls do nothing.
		/// </summary>
		public void Dispose()
		{
			if (!m_Disposed)
			{
				m_Disposed = true;
				UnsubscribeLoadableBinaryFromNotificationService();
				m_BinaryStreamRO?.Close();
				m_BinaryStreamRO = null;
			}
		}

		#endregion Implementation of IDisposable

		/// <summary>
		/// Fails when MC7 exceeds 65534 bytes, logging the actual and maximum length. It also fails
		/// when either 16-bit value in AsSSB bytes 3-4 or 5-6 exceeds 65534, which for a ushort
		/// happens only at 65535. A null feedbackContext skips the logging but not the false
		/// result.
		/// </summary>
		public bool ValidateBinaryLength(IFeedbackContext feedbackContext)
		{
			if (this.MC7Length > 65534)
			{
				MessageCellParameters param = new MessageCellParameters(null, this.MC7Length, 65534);

				if (feedbackContext != null)
				{
					feedbackContext.Log("FeedbackBlocklogic", "BL_WORKMEMORY_OF_BLOCK", DisplayStrategy.Auto, param);
				}

				return false;
			}

			byte[] asssbBin = this.ASSSB;
			if (asssbBin != null && asssbBin.Length > 6)
			{
				// Both values are little-endian: bytes 0xFF, 0xFF give 65535 and fail, while 0xFE,
				// 0xFF give 65534 and pass. The Length > 6 test guarantees that index 6 exists.
				ushort blockLength = (ushort)(asssbBin[3] | (asssbBin[4] << 8));
				ushort stackAreaStart = (ushort)asssbBin[5];
				stackAreaStart |= (ushort)(asssbBin[6] << 8);
				if (blockLength > 65534 || stackAreaStart > 65534)
				{
					// Only type 10 with bit 0x80 of the system revision byte set is exempt. Every
					// other type, and type 10 without that bit, fails. The revision is read
					// through the explicit interface from header byte 7.
					if ((this.Type == 10 && ((((IClassicBlockHeader)this).SystemRevisionnumber & 0x80) == 0)) || this.Type != 10)
					{
						if (feedbackContext != null)
						{
							feedbackContext.Log("FeedbackBlocklogic", "BL_VARS_LEN", DisplayStrategy.Auto, null);
						}

						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Gets the bit attributes.
		/// </summary>
		byte IClassicBlockHeader.BitAttributes
		{
			// Like every explicit IClassicBlockHeader getter here, this throws BlockLogicException
			// when there is no blob, while public getters such as MC7, Header or MC7Length return
			// null or 0 instead. The first call opens the shared read stream, and later calls
			// reuse it and seek before reading.
			get
			{
				if (m_BinaryStreamRO == null)
				{
					if (m_BinaryData?.BinaryData == null)
					{
						throw new BlockLogicException("Couldn't find binary data");
					}

					m_BinaryStreamRO = m_BinaryData.BinaryData.GetStream(BlobMode.Normal, FileAccess.Read);
				}

				m_BinaryStreamRO.Seek(OffsetBitAttributes, SeekOrigin.Begin);
				return (byte)m_BinaryStreamRO.ReadByte();
			}
		}

		/// <summary>
		/// Sets the bit attributes.
		/// </summary>
		public byte BitAttributes
		{
			// Does nothing without a blob. Only byte 6 is patched; CalculateCrc uses bit 0x40 of
			// this byte, but the stored checksum is not recomputed by this setter.
			set
			{
				if (m_BinaryData?.BinaryData == null)
				{
					return;
				}

				CoreBlob coreBlob = m_BinaryData.BinaryData;

				Stream writeStream = coreBlob.GetStream(BlobMode.Normal, FileAccess.Write);
				writeStream.Seek(OffsetBitAttributes, SeekOrigin.Begin);
				writeStream.WriteByte(value);
				writeStream.Flush();
				writeStream.Close();

				m_BinaryData.BinaryData = coreBlob;

				if (m_BinaryStreamRO != null)
				{
					m_BinaryStreamRO.Close();
					m_BinaryStreamRO = m_BinaryData.BinaryData.GetStream(BlobMode.Normal, FileAccess.Read);
				}
			}
		}

		/// <summary>
		/// Gets the author of the block (with a maximum of eight characters).
		/// </summary>
		byte[] IClassicBlockHeader.HeaderAuthor
		{
			// Returns the raw eight bytes from offset 42 without trimming zero padding. If the
			// stream ends early, ReadByte's -1 becomes 255 through the byte cast.
			get
			{
				if (m_BinaryStreamRO == null)
				{
					if (m_BinaryData?.BinaryData == null)
					{
						throw new BlockLogicException("Couldn't find binary data");
					}

					m_BinaryStreamRO = m_BinaryData.BinaryData.GetStream(BlobMode.Normal, FileAccess.Read);
				}

				byte[] headerAuthor = new byte[8];
				m_BinaryStreamRO.Seek(OffsetHeaderAuthor, SeekOrigin.Begin);
				headerAuthor[0] = (byte)m_BinaryStreamRO.ReadByte();
				headerAuthor[1] = (byte)m_BinaryStreamRO.ReadByte();
				headerAuthor[2] = (byte)m_BinaryStreamRO.ReadByte();
				headerAuthor[3] = (byte)m_BinaryStreamRO.ReadByte();
				headerAuthor[4] = (byte)m_BinaryStreamRO.ReadByte();
				headerAuthor[5] = (byte)m_BinaryStreamRO.ReadByte();
				headerAuthor[6] = (byte)m_BinaryStreamRO.ReadByte();
				headerAuthor[7] = (byte)m_BinaryStreamRO.ReadByte();
				return headerAuthor;
			}
		}

		/// <summary>
		/// Gets the code block family.
		/// </summary>
		byte[] IClassicBlockHeader.HeaderFamily
		{
			// Same layout as the author field: eight raw bytes from offset 50.
			get
			{
				if (m_BinaryStreamRO == null)
				{
					if (m_BinaryData?.BinaryData == null)
					{
						throw new BlockLogicException("Couldn't find binary data");
					}

					m_BinaryStreamRO = m_BinaryData.BinaryData.GetStream(BlobMode.Normal, FileAccess.Read);
				}

				byte[] headerFamily = new byte[8];
				m_BinaryStreamRO.Seek(OffsetHeaderFamily, SeekOrigin.Begin);
				headerFamily[0] = (byte)m_BinaryStreamRO.ReadByte();
				headerFamily[1] = (byte)m_BinaryStreamRO.ReadByte();
				headerFamily[2] = (byte)m_BinaryStreamRO.ReadByte();
				headerFamily[3] = (byte)m_BinaryStreamRO.ReadByte();
				headerFamily[4] = (byte)m_BinaryStreamRO.ReadByte();
				headerFamily[5] = (byte)m_BinaryStreamRO.ReadByte();
				headerFamily[6] = (byte)m_BinaryStreamRO.ReadByte();
				headerFamily[7] = (byte)m_BinaryStreamRO.ReadByte();
				return headerFamily;
			}
		}

		/// <summary>
		/// Gets the code block name.
		/// </summary>
		byte[] IClassicBlockHeader.HeaderName
		{
			// Same layout as the author field: eight raw bytes from offset 58.
			get
			{
				if (m_BinaryStreamRO == null)
				{
					if (m_BinaryData?.BinaryData == null)
					{
						throw new BlockLogicException("Couldn't find binary data");
					}

					m_BinaryStreamRO = m_BinaryData.BinaryData.GetStream(BlobMode.Normal, FileAccess.Read);
				}

				byte[] headerName = new byte[8];
				m_BinaryStreamRO.Seek(OffsetHeaderName, SeekOrigin.Begin);
				headerName[0] = (byte)m_BinaryStreamRO.ReadByte();
				headerName[1] = (byte)m_BinaryStreamRO.ReadByte();
				headerName[2] = (byte)m_BinaryStreamRO.ReadByte();
				headerName[3] = (byte)m_BinaryStreamRO.ReadByte();
				headerName[4] = (byte)m_BinaryStreamRO.ReadByte();
				headerName[5] = (byte)m_BinaryStreamRO.ReadByte();
				headerName[6] = (byte)m_BinaryStreamRO.ReadByte();
				headerName[7] = (byte)m_BinaryStreamRO.ReadByte();
				return headerName;
			}
		}

		/// <summary>
		/// Gets the header version string which represents the header data.
		/// </summary>
		string IClassicBlockHeader.HeaderVersion
		{
			// Reads the single version byte at offset 66 and formats its two nibbles, so 0x12
			// reads as "1.2".
			get
			{
				if (m_BinaryStreamRO == null)
				{
					if (m_BinaryData?.BinaryData == null)
					{
						throw new BlockLogicException("Couldn't find binary data");
					}

					m_BinaryStreamRO = m_BinaryData.BinaryData.GetStream(BlobMode.Normal, FileAccess.Read);
				}

				m_BinaryStreamRO.Seek(OffsetHeaderVersion, SeekOrigin.Begin);
				return ConvertVersionVersionByteToString((byte)m_BinaryStreamRO.ReadByte());
			}
		}

		/// <summary>
		/// Gets the language of the block.
		/// </summary>
		ProgrammingLanguage IClassicBlockHeader.Language
		{
			// Reads a little-endian 16-bit value from offset 0, whereas SetLanguage writes only
			// byte 0.
			get
			{
				if (m_BinaryStreamRO == null)
				{
					if (m_BinaryData?.BinaryData == null)
					{
						throw new BlockLogicException("Couldn't find binary data");
					}

					m_BinaryStreamRO = m_BinaryData.BinaryData.GetStream(BlobMode.Normal, FileAccess.Read);
				}

				m_BinaryStreamRO.Seek(0, SeekOrigin.Begin);
				return (ProgrammingLanguage)(m_BinaryStreamRO.ReadByte() | (m_BinaryStreamRO.ReadByte() << 8));
			}
		}

		/// <summary>
		/// Gets the last modified date of binary.
		/// </summary>
		DateTime IClassicBlockHeader.LastModified
		{
			// The code timestamp is six bytes at offset 26, converted by IecplTimestampUtilities
			// with false as the second argument.
			get
			{
				if (m_BinaryStreamRO == null)
				{
					if (m_BinaryData?.BinaryData == null)
					{
						throw new BlockLogicException("Couldn't find binary data");
					}

					m_BinaryStreamRO = m_BinaryData.BinaryData.GetStream(BlobMode.Normal, FileAccess.Read);
				}

				byte[] buffer = new byte[6];
				m_BinaryStreamRO.Seek(26, SeekOrigin.Begin);
				buffer[0] = (byte)m_BinaryStreamRO.ReadByte();
				buffer[1] = (byte)m_BinaryStreamRO.ReadByte();
				buffer[2] = (byte)m_BinaryStreamRO.ReadByte();
				buffer[3] = (byte)m_BinaryStreamRO.ReadByte();
				buffer[4] = (byte)m_BinaryStreamRO.ReadByte();
				buffer[5] = (byte)m_BinaryStreamRO.ReadByte();
				return IecplTimestampUtilities.MMSToDateTime(buffer, false);
			}
		}

		/// <summary>
		/// Gets the last modified date of the interface.
		/// </summary>
		DateTime IClassicBlockHeader.LastModifiedInterface
		{
			// The interface timestamp is six bytes at offset 32, converted the same way as
			// LastModified.
			get
			{
				if (m_BinaryStreamRO == null)
				{
					if (m_BinaryData?.BinaryData == null)
					{
						throw new BlockLogicException("Couldn't find binary data");
					}

					m_BinaryStreamRO = m_BinaryData.BinaryData.GetStream(BlobMode.Normal, FileAccess.Read);
				}

				byte[] buffer = new byte[6];
				m_BinaryStreamRO.Seek(32, SeekOrigin.Begin);
				buffer[0] = (byte)m_BinaryStreamRO.ReadByte();
				buffer[1] = (byte)m_BinaryStreamRO.ReadByte();
				buffer[2] = (byte)m_BinaryStreamRO.ReadByte();
				buffer[3] = (byte)m_BinaryStreamRO.ReadByte();
				buffer[4] = (byte)m_BinaryStreamRO.ReadByte();
				buffer[5] = (byte)m_BinaryStreamRO.ReadByte();
				return IecplTimestampUtilities.MMSToDateTime(buffer, false);
			}
		}

		/// <summary>
		/// Gets the LDD length in bytes.
		/// This is the length of the Local Data Declaration (LDD) part of binary in bytes
		/// </summary>
		ushort IClassicBlockHeader.LddLength
		{
			// Two little-endian bytes at offset 24, the same bytes that LocalDataLength returns.
			get
			{
				if (m_BinaryStreamRO == null)
				{
					if (m_BinaryData?.BinaryData == null)
					{
						throw new BlockLogicException("Couldn't find binary data");
					}

					m_BinaryStreamRO = m_BinaryData.BinaryData.GetStream(BlobMode.Normal, FileAccess.Read);
				}

				m_BinaryStreamRO.Seek(24, SeekOrigin.Begin);
				return (ushort)((ushort)m_BinaryStreamRO.ReadByte() | ((ushort)m_BinaryStreamRO.ReadByte() << 8));
			}
		}

		/// <summary>
		/// Gets the block number.
		/// </summary>
		int IClassicBlockHeader.Number
		{
			// Reads header bytes 4 and 5 directly, unlike the public Number, which reports the
			// attribute-set value.
			get
			{
				if (m_BinaryStreamRO == null)
				{
					if (m_BinaryData?.BinaryData == null)
					{
						throw new BlockLogicException("Couldn't find binary data");
					}

					m_BinaryStreamRO = m_BinaryData.BinaryData.GetStream(BlobMode.Normal, FileAccess.Read);
				}

				m_BinaryStreamRO.Seek(OffsetNumber, SeekOrigin.Begin);
				return ((ushort)m_BinaryStreamRO.ReadByte() | ((ushort)m_BinaryStreamRO.ReadByte() << 8));
			}
		}

		/// <summary>
		/// Gets or sets the 4 bytes password the block if it is support for password protection.
		/// </summary>
		public int Password
		{
			// Four little-endian bytes at offset 38, so the bytes 0x78, 0x56, 0x34, 0x12 give
			// 0x12345678.
			get
			{
				if (m_BinaryStreamRO == null)
				{
					if (m_BinaryData?.BinaryData == null)
					{
						throw new BlockLogicException("Couldn't find binary data");
					}

					m_BinaryStreamRO = m_BinaryData.BinaryData.GetStream(BlobMode.Normal, FileAccess.Read);
				}

				m_BinaryStreamRO.Seek(OffsetPassword, SeekOrigin.Begin);
				return ((ushort)m_BinaryStreamRO.ReadByte() | ((ushort)m_BinaryStreamRO.ReadByte() << 8)
					| ((ushort)m_BinaryStreamRO.ReadByte() << 16) | ((ushort)m_BinaryStreamRO.ReadByte() << 24));
			}
			// Writes the low byte first, matching the getter; like the other setters it does
			// nothing without a blob.
			set
			{
				if (m_BinaryData?.BinaryData == null)
				{
					return;
				}

				CoreBlob coreBlob = m_BinaryData.BinaryData;

				Stream writeStream = coreBlob.GetStream(BlobMode.Normal, FileAccess.Write);
				writeStream.Seek(OffsetPassword, SeekOrigin.Begin);
				uint tempValue = (uint)value;
				writeStream.WriteByte((byte)tempValue);
				writeStream.WriteByte((byte)(tempValue >> 8));
				writeStream.WriteByte((byte)(tempValue >> 16));
				writeStream.WriteByte((byte)(tempValue >> 24));
				writeStream.Flush();
				writeStream.Close();

				m_BinaryData.BinaryData = coreBlob;

				if (m_BinaryStreamRO != null)
				{
					m_BinaryStreamRO.Close();
					m_BinaryStreamRO = m_BinaryData.BinaryData.GetStream(BlobMode.Normal, FileAccess.Read);
				}
			}
		}

		/// <summary>
		/// Gets the system revision number.
		/// </summary>
		byte IClassicBlockHeader.SystemRevisionnumber
		{
			// Byte 7 follows the bit attributes and has no constant of its own, hence OffsetType +
			// 5.
			get
			{
				if (m_BinaryStreamRO == null)
				{
					if (m_BinaryData?.BinaryData == null)
					{
						throw new BlockLogicException("Couldn't find binary data");
					}

					m_BinaryStreamRO = m_BinaryData.BinaryData.GetStream(BlobMode.Normal, FileAccess.Read);
				}

				m_BinaryStreamRO.Seek(OffsetType + 5, SeekOrigin.Begin);
				return (byte)m_BinaryStreamRO.ReadByte();
			}
		}

		/// <summary>
		/// Gets the type of the block.
		/// </summary>
		BlockClass IClassicBlockHeader.Type
		{
			// The 16-bit type at offset 2 is cast to BlockClass. CalculateCrc and
			// RecalculateChecksum use only its low byte.
			get
			{
				if (m_BinaryStreamRO == null)
				{
					if (m_BinaryData?.BinaryData == null)
					{
						throw new BlockLogicException("Couldn't find binary data");
					}

					m_BinaryStreamRO = m_BinaryData.BinaryData.GetStream(BlobMode.Normal, FileAccess.Read);
				}

				m_BinaryStreamRO.Seek(OffsetType, SeekOrigin.Begin);
				return (BlockClass)(m_BinaryStreamRO.ReadByte() | ((byte)m_BinaryStreamRO.ReadByte() << 8));
			}
		}

		/// <summary>
		/// Gets the MC7 binary buffer.
		/// </summary>
		public byte[] MC7
		{
			// Returns null without a blob and an empty array when the length field at offset 12 is
			// 0 or negative. Otherwise it copies that many bytes starting at offset 78, one byte
			// at a time.
			get
			{
				if (m_BinaryStreamRO == null)
				{
					if (m_BinaryData?.BinaryData == null)
					{
						return null;
					}

					m_BinaryStreamRO = m_BinaryData.BinaryData.GetStream(BlobMode.Normal, FileAccess.Read);
				}

				m_BinaryStreamRO.Seek(OffsetMC7Length, SeekOrigin.Begin);
				int mc7Length = m_BinaryStreamRO.ReadByte();
				mc7Length |= ((byte)m_BinaryStreamRO.ReadByte()) << 8;
				mc7Length |= ((byte)m_BinaryStreamRO.ReadByte()) << 16;
				mc7Length |= ((byte)m_BinaryStreamRO.ReadByte()) << 24;
				byte[] mc7 = new byte[0];
				if (mc7Length > 0)
				{
					int index = 0;
					mc7 = new byte[mc7Length];
					m_BinaryStreamRO.Seek(HeaderLengthInLoadMemory, SeekOrigin.Begin);
					while (index < mc7Length)
					{
						mc7[index] = (byte)m_BinaryStreamRO.ReadByte();
						index++;
					}
				}

				return mc7;
			}
		}

		/// <summary>
		/// Gets the AddInfo binary buffer.
		/// </summary>
		public byte[] AddInfo
		{
			// The start is 78 plus the MC7 and AsSSB length fields, for example 78 + 100 + 20 =
			// 198. Returns null rather than an empty array when AddInfoLength is 0.
			get
			{
				if (m_BinaryStreamRO == null)
				{
					if (m_BinaryData?.BinaryData == null)
					{
						return null;
					}

					m_BinaryStreamRO = m_BinaryData.BinaryData.GetStream(BlobMode.Normal, FileAccess.Read);
				}

				// These length getters move the shared stream, so it is positioned only after all
				// three have returned.
				int mc7Len = this.MC7Length;
				int asSSBLen = this.AsSSBLength;
				int addInfoLen = this.AddInfoLength;
				byte[] addInfo = null;
				if (addInfoLen > 0)
				{
					int index = 0;
					addInfo = new byte[addInfoLen];
					m_BinaryStreamRO.Seek(HeaderLengthInLoadMemory + mc7Len + asSSBLen, SeekOrigin.Begin);
					while (index < addInfoLen)
					{
						addInfo[index] = (byte)m_BinaryStreamRO.ReadByte();
						index++;
					}
				}

				return addInfo;
			}
		}

		/// <summary>
		/// Gets the MC7 binary length.
		/// <para>MC7 means: "machine code for a SPS LE 7". This is the part of the binary that contains the compiled code.</para>
		/// </summary>
		public int MC7Length
		{
			// Header bytes 12 to 15; WorkMemoryLength, ValidateBinaryLength and every section
			// reader depend on it. Returns 0 without a blob.
			get
			{
				if (m_BinaryStreamRO == null)
				{
					if (m_BinaryData?.BinaryData == null)
					{
						return 0;
					}

					m_BinaryStreamRO = m_BinaryData.BinaryData.GetStream(BlobMode.Normal, FileAccess.Read);
				}

				m_BinaryStreamRO.Seek(OffsetMC7Length, SeekOrigin.Begin);
				return m_BinaryStreamRO.ReadByte()
					| (((byte)m_BinaryStreamRO.ReadByte()) << 8)
					| (((byte)m_BinaryStreamRO.ReadByte()) << 16)
					| (((byte)m_BinaryStreamRO.ReadByte()) << 24);
			}
		}

		/// <summary>
		/// Gets the AddInfo binary length.
		/// <para>Supported from V11.0 and upwards.</para>
		/// <para>AddInfo is this: part of the binary containing from MC7Length to AddInfo all missing structures including the variable declaration.
		/// Every binary element missing is stored in this section. To be able to add missing data in the binary afterwards without
		/// scrambling up the created binary, this element is needed. Even if it is virtually not used in the classic world.</para>
		/// </summary>
		public int AddInfoLength
		{
			// Header bytes 20 to 23; returns 0 without a blob.
			get
			{
				if (m_BinaryStreamRO == null)
				{
					if (m_BinaryData?.BinaryData == null)
					{
						return 0;
					}

					m_BinaryStreamRO = m_BinaryData.BinaryData.GetStream(BlobMode.Normal, FileAccess.Read);
				}

				m_BinaryStreamRO.Seek(OffsetAddInfoLength, SeekOrigin.Begin);
				return (m_BinaryStreamRO.ReadByte()
					| (((byte)m_BinaryStreamRO.ReadByte()) << 8))
					| (((byte)m_BinaryStreamRO.ReadByte()) << 16)
					| (((byte)m_BinaryStreamRO.ReadByte()) << 24);
			}
		}

		/// <summary>
		/// Gets the header binary.
		/// <para>Header is this: block_old[78]. That's what it consists of.</para>
		/// </summary>
		public byte[] Header
		{
			// Copies all 78 header bytes from offset 0; RecalculateChecksum requires exactly this
			// length.
			get
			{
				if (m_BinaryStreamRO == null)
				{
					if (m_BinaryData?.BinaryData == null)
					{
						return null;
					}

					m_BinaryStreamRO = m_BinaryData.BinaryData.GetStream(BlobMode.Normal, FileAccess.Read);
				}

				int index = 0;
				byte[] header = new byte[HeaderLengthInLoadMemory];
				m_BinaryStreamRO.Seek(0, SeekOrigin.Begin);
				while (index < HeaderLengthInLoadMemory)
				{
					header[index] = (byte)m_BinaryStreamRO.ReadByte();
					index++;
				}

				return header;
			}
		}

		public string Checksum
		{
			// Formats the two bytes at offset 68 with byte 69 first, so a stored 0x12, 0x34 reads
			// as "0x3412". A zero pair falls back to the block's "Checksum" expando attribute,
			// formatted as four hex digits. Without a blob the result is "0x0000", the value
			// SetBinaryData(byte[]) treats as missing for data blocks.
			get
			{
				if (m_BinaryStreamRO == null)
				{
					if (m_BinaryData?.BinaryData == null)
					{
						return "0x0000";
					}

					m_BinaryStreamRO = m_BinaryData.BinaryData.GetStream(BlobMode.Normal, FileAccess.Read);
				}

				byte[] check = new byte[2];
				m_BinaryStreamRO.Seek(OffsetChecksum, SeekOrigin.Begin);
				check[0] = (byte)m_BinaryStreamRO.ReadByte();
				check[1] = (byte)m_BinaryStreamRO.ReadByte();

				if (check[0] == 0 && check[1] == 0 && this.m_Block.GetExpandoBlockAttribute("Checksum") != null)
				{
					// The attribute is unboxed as int, so a value stored with another type throws
					// here.
					return $"0x{(int)this.m_Block.GetExpandoBlockAttribute("Checksum"):X4}";
				}

				return $"0x{check[1]:X2}{check[0]:X2}";
			}
		}

		/// <summary>
		/// Gets the length of the AS SSB binary.
		/// <para>SSB means stack section building. It contains debugging information. Apart from that some pragmas are also stored in this section.</para>
		/// </summary>
		public int AsSSBLength
		{
			// Header bytes 16 to 19; returns 0 without a blob.
			get
			{
				if (m_BinaryStreamRO == null)
				{
					if (m_BinaryData?.BinaryData == null)
					{
						return 0;
					}

					m_BinaryStreamRO = m_BinaryData.BinaryData.GetStream(BlobMode.Normal, FileAccess.Read);
				}

				m_BinaryStreamRO.Seek(OffsetAsSSBLength, SeekOrigin.Begin);
				return (m_BinaryStreamRO.ReadByte()
					| (((byte)m_BinaryStreamRO.ReadByte()) << 8))
					| (((byte)m_BinaryStreamRO.ReadByte()) << 16)
					| (((byte)m_BinaryStreamRO.ReadByte()) << 24);
			}
		}

		/// <summary>
		/// Gets the AS SSB binary array.
		/// </summary>
		public byte[] ASSSB
		{
			// Starts right after MC7, at 78 plus the MC7 length. Returns null when the length is 0
			// or there is no blob. ValidateBinaryLength inspects bytes 3 to 6 of this array.
			get
			{
				if (m_BinaryStreamRO == null)
				{
					if (m_BinaryData?.BinaryData == null)
					{
						return null;
					}

					m_BinaryStreamRO = m_BinaryData.BinaryData.GetStream(BlobMode.Normal, FileAccess.Read);
				}

				int mc7Length = this.MC7Length;
				int asSSBLength = this.AsSSBLength;
				byte[] asSSB = null;
				if (asSSBLength > 0)
				{
					int index = 0;
					asSSB = new byte[this.AsSSBLength];
					m_BinaryStreamRO.Seek(HeaderLengthInLoadMemory + mc7Length, SeekOrigin.Begin);
					while (index < asSSBLength)
					{
						asSSB[index] = (byte)m_BinaryStreamRO.ReadByte();
						index++;
					}
				}

				return asSSB;
			}
		}

		/// <summary>
		/// Gets or sets the compilation time.
		/// </summary>
		public DateTime CompileTime
		{
			// Kept on the loadable object's general result attribute set, not in the header. The
			// setter ignores the value when no loadable object is attached.
			get { return LoadableBinary.GetAttributeSet<IGeneralBlockResultData>().CompileTime; }
			set
			{
				if (LoadableBinary != null)
				{
					LoadableBinary.GetAttributeSet<IGeneralBlockResultData>().CompileTime = value;
				}
			}
		}
		/// <summary>
		/// Gets a value indicating whether the block is secure or not for taking modifications in the accesstree / datastructure.
		/// </summary>
		bool IBaseLoadableBinary.IsBlockSecure
		{
			// Compares the first blob byte, the low byte of the language field, with 0x29; a
			// missing or empty blob gives false. Uses its own stream through a BinaryReader
			// instead of the shared cache, and disposing the reader closes that stream.
			get
			{
				CoreBlob coreBlob = m_BinaryData?.BinaryData;
				if (coreBlob != null && coreBlob.Length > 0)
				{
					using (BinaryReader reader = new BinaryReader(coreBlob.GetStream()))
					{
						return reader.ReadByte() == 0x29;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="LibraryConformanceState"/> of <see cref="IBlockBase"/> associated with this <see cref="ILoadableBinary"/>.
		/// </summary>
		public LibraryConformanceState LibraryConformance
		{
			// Stored as an int expando attribute on the block's core object, not on the loadable
			// object.
			get
			{
				return this.m_Block.CoreObject.GetExpandoAttribute<LibraryConformanceState>("LibraryConformance");
			}

			set
			{
				this.m_Block.CoreObject.SetExpandoAttribute("LibraryConformance", (int)value);
			}
		}

		public int TotalLength
		{
			// Length of the entire blob, not the total-length field at offset 8; 0 when there is
			// no attribute set. LoadMemoryLength is derived from it.
			get
			{
				if (this.m_BinaryData != null)
				{
					return (int)this.m_BinaryData.BinaryData.Length;
				}
				else
				{
					return 0;
				}
			}
		}

		/// <summary>
		/// Gets the binary as an array.
		/// </summary>
		public byte[] Binary
		{
			// Null when there is no attribute set.
			get { return this.m_BinaryData?.BinaryData.ReadToArray(); }
		}

		/// <summary>
		/// Rebuilds the CRC from the current header and MC7: byte 6, byte 2, the MC7 length cut to
		/// 16 bits, then the MC7 bytes. With updateChecksum it writes the result high byte first at
		/// offset 68 and mirrors it into the BlockChecksum attribute. The same 16 bits are returned
		/// as a short, so 0xABCD comes back as -21555.
		/// </summary>
		public short RecalculateChecksum(bool updateChecksum)
		{
			byte[] headerBinary = this.Header;
			if (headerBinary == null || headerBinary.Length != 78)
			{
				throw new InvalidOperationException("Header binary is invalid");
			}

			ushort checksum = ClassicLoadableBinary.CalculateCrc(headerBinary[6], headerBinary[2], (ushort)this.MC7.Length, this.MC7);

			if (updateChecksum)
			{
				// The cached stream is closed and left null, not reopened, so the next getter
				// opens a fresh one on the reassigned blob.
				if (m_BinaryStreamRO != null)
				{
					m_BinaryStreamRO.Close();
					m_BinaryStreamRO = null;
				}

				CoreBlob coreBlob = m_BinaryData.BinaryData;

				// Only the two checksum bytes of the existing blob are patched.
				Stream writeStream = coreBlob.GetStream(BlobMode.Normal, FileAccess.ReadWrite);
				writeStream.Seek(OffsetChecksum, SeekOrigin.Begin);
				writeStream.WriteByte((byte)(checksum >> 8));
				writeStream.WriteByte((byte)checksum);
				writeStream.Flush();
				writeStream.Close();

				m_BinaryData.BinaryData = coreBlob;
				StoreBlockCheckSum(checksum);
			}

			return (short)checksum;
		}

		public int LocalClassicDataLength
		{
			// Passes through to the code-block attribute set, which CreateLoadableBinary fetches
			// only for non-Db blocks.
			get => this.m_LoadableCodeBlockData.LocalClassicDataLength;
			set => this.m_LoadableCodeBlockData.LocalClassicDataLength = value;
		}

		public Version BlockDebugInformationVersion
		{
			// Stored in encoded form through VersionEncoding. The getter returns null and the
			// setter throws when there is no code-block attribute set.
			get
			{
				if (this.m_LoadableCodeBlockData == null)
				{
					return null;
				}

				return VersionEncoding.DecodeVersion(this.m_LoadableCodeBlockData.BlockDebugInformationDataVersion);
			}

			set
			{
				if (this.m_LoadableCodeBlockData == null)
				{
					throw new BlockLogicException("Expect valid instance of LoadableBinary");
				}

				this.m_LoadableCodeBlockData.BlockDebugInformationDataVersion = VersionEncoding.EncodeVersion(value);
			}
		}

		/// <summary>
		/// Gets <see cref="CoreXmlBlob"/> from loadable binary
		/// </summary>
		public CoreXmlBlob BlockDebugInformation
		{
			// Returns null when no loadable object is attached; the setter throws
			// BlockLogicException in that case.
			get
			{
				if (this.LoadableBinary == null)
				{
					return null;
				}

				return this.m_LoadableCodeBlockData.BlockDebugInformation;
			}

			set
			{
				if (this.LoadableBinary == null)
				{
					throw new BlockLogicException("Expect valid instance of LoadableBinary");
				}

				this.m_LoadableCodeBlockData.BlockDebugInformation = value;
			}
		}

		/// <summary>
		/// Builds a new blob from the header values the block exposes as IClassicBlockHeader,
		/// followed by MC7, AsSSB and AddInfo. A null MC7 or AsSSB returns false, and a null
		/// addInfo counts as empty. A missing or deleted loadable object is created first. The CRC
		/// is computed before writing and goes into both the header and the BlockChecksum
		/// attribute.
		/// </summary>
		public bool SetBinaryData(byte[] mc7, byte[] addInfo, byte[] asSSB)
		{
			if (mc7 == null || asSSB == null)
			{
				return false;
			}

			// Header values come from the block, not from this object's current blob, so nothing
			// of a previous header is carried over.
			IClassicBlockHeader headerData = this.m_Block as IClassicBlockHeader;
			if (headerData == null)
			{
				throw new InvalidOperationException($"{m_Block}: is not a Classic CodeBlock/DataBlock");
			}

			if ((this.LoadableBinary == null) || this.LoadableBinary.IsDeleted)
			{
				bool created = CreateLoadableBinary();
				if (!created)
				{
					return false;
				}
			}

			if (m_BinaryData == null)
			{
				return false;
			}

			// The cached stream belongs to the blob being replaced, so it is dropped before the
			// new blob is assigned.
			if (m_BinaryStreamRO != null)
			{
				m_BinaryStreamRO.Close();
				m_BinaryStreamRO = null;
			}

			int mc7Length = mc7.Length;
			int asSSBLength = asSSB.Length;
			int addInfoLength = addInfo == null ? 0 : addInfo.Length;
			// Uses the block's bit attributes and the low byte of its type, the same values
			// SetHeaderData writes to bytes 6 and 2. A later RecalculateChecksum therefore
			// reproduces this value.
			ushort checksum = CalculateCrc(headerData.BitAttributes, (byte)headerData.Type, (ushort)mc7Length, mc7);

			CoreBlob coreBlob = new CoreBlob();

			// A fresh CoreBlob gets the header first, then MC7, AsSSB and AddInfo in the order the
			// getters' offsets assume. With 100, 20 and 0 bytes, the total-length field becomes
			// 198.
			using (Stream writeStream = coreBlob.GetStream(BlobMode.FastestAccess, FileAccess.ReadWrite))
			{
				SetHeaderData(writeStream, headerData, mc7Length, addInfoLength, asSSBLength, checksum);

				// Write MC7 in binary
				if (mc7Length > 0)
				{
					writeStream.Write(mc7, 0, mc7Length);
				}

				// Write AssSSB in binary
				if (asSSBLength > 0)
				{
					writeStream.Write(asSSB, 0, asSSBLength);
				}

				// Write AddInfo in binary
				if (addInfoLength > 0)
				{
					writeStream.Write(addInfo, 0, addInfoLength);
				}
			}

			this.m_BinaryData.BinaryData = coreBlob;
			StoreBlockCheckSum(checksum);

			// Refreshes the attribute-set number and type so that the Type and Number properties
			// match the new blob.
			m_BinaryData.BlockNumber = headerData.Number;

			m_BinaryData.BlockType = (int)headerData.Type;

			return true;
		}

		/// <summary>
		/// Adds the block checksum given at argument 'checksum' as expando attribute to the block.
		/// </summary>
		/// <param name="checksum">The block checksum to store</param>
		private void StoreBlockCheckSum(ushort checksum)
		{
			// Swaps the two bytes so the attribute equals what the Checksum property reports. A
			// CRC of 0x1234 is stored high byte first and reads as "0x3412", and chk is (0x34 <<
			// 8) + 0x12 = 0x3412.
			int chk = ((byte)checksum << 8) + (byte)(checksum >> 8);
			this.m_Block.SetExpandoBlockAttribute("BlockChecksum", chk);
		}

		/// <summary>
		/// Writes a caller-supplied 78-byte header and the sections into the existing blob. It
		/// first checks that the header's four length fields agree with each other and with the
		/// buffer lengths. A header of the wrong size is also reported as ArgumentNullException.
		/// The checksum bytes in the passed header are overwritten with a freshly computed CRC.
		/// </summary>
		public bool SetBinaryData(byte[] header, byte[] mc7, byte[] addInfo, byte[] asSSB)
		{
			if (header == null || header.Length != HeaderLengthInLoadMemory)
			{
				throw new ArgumentNullException("header");
			}

			if (mc7 == null)
			{
				throw new ArgumentNullException("mc7");
			}

			if (asSSB == null)
			{
				throw new ArgumentNullException("asSSB");
			}

			// A missing loadable object is created; one that is being deleted or is deleted is
			// then replaced by a new one.
			if (LoadableBinary == null)
			{
				if (!CreateLoadableBinary())
					return false;
			}

			if (LoadableBinary == null)
			{
				return false;
			}

			if (LoadableBinary.IsDeleting || LoadableBinary.IsDeleted)
			{
				bool createNewInstance = CreateLoadableBinary();
				if (!createNewInstance)
				{
					return false;
				}
			}

			if (m_BinaryData == null)
			{
				return false;
			}

			if (m_BinaryStreamRO != null)
			{
				m_BinaryStreamRO.Close();
				m_BinaryStreamRO = null;
			}

			int mc7Length = mc7.Length;
			int asSSBLength = asSSB.Length;
			int addInfoLength = addInfo == null ? 0 : addInfo.Length;

			// The header must satisfy total = 78 + MC7 + AsSSB + AddInfo, and each length must
			// equal its buffer's length. Any mismatch throws before the blob is touched.
			int totalLength = header[OffsetTotalLength + 0]
						| (header[OffsetTotalLength + 1] << 8)
						| (header[OffsetTotalLength + 2] << 16)
						| (header[OffsetTotalLength + 3] << 24);

			int mc7LengthInHeader = header[OffsetMC7Length + 0];
			mc7LengthInHeader |= (header[OffsetMC7Length + 1] << 8);
			mc7LengthInHeader |= (header[OffsetMC7Length + 2] << 16);
			mc7LengthInHeader |= (header[OffsetMC7Length + 3] << 24);
			int asSSBLengthInHeader = header[OffsetAsSSBLength + 0];
			asSSBLengthInHeader |= (header[OffsetAsSSBLength + 1] << 8);
			asSSBLengthInHeader |= (header[OffsetAsSSBLength + 2] << 16);
			asSSBLengthInHeader |= (header[OffsetAsSSBLength + 3] << 24);
			int addInfoLengthInHeader = header[OffsetAddInfoLength + 0];
			addInfoLengthInHeader |= (header[OffsetAddInfoLength + 1] << 8);
			addInfoLengthInHeader |= (header[OffsetAddInfoLength + 2] << 16);
			addInfoLengthInHeader |= (header[OffsetAddInfoLength + 3] << 24);
			// Example of consistent input: total 198, MC7 100, AsSSB 20, AddInfo 0, with buffers
			// of exactly 100, 20 and 0 bytes.
			if (totalLength != (HeaderLengthInLoadMemory + mc7LengthInHeader + asSSBLengthInHeader + addInfoLengthInHeader))
			{
				throw new InvalidOperationException("header binary contains invalid length values!");
			}

			if (totalLength != (HeaderLengthInLoadMemory + mc7Length + asSSBLength + addInfoLength))
			{
				throw new InvalidOperationException("Total length in header doesn't match with buffer lengths");
			}

			if (mc7LengthInHeader != mc7Length)
			{
				throw new InvalidOperationException("MC7 length in header doesn't match with MC7 buffer length");
			}

			if (asSSBLengthInHeader != asSSBLength)
			{
				throw new InvalidOperationException("AsSSB length in header doesn't match with AsSSB buffer length");
			}

			if (addInfoLengthInHeader != addInfoLength)
			{
				throw new InvalidOperationException("AddInfo length in header doesn't match with AddInfo buffer length");
			}

			CoreBlob coreBlob = m_BinaryData.BinaryData;

			// Writes start at position 0 of the current blob rather than a new one.
			Stream writeStream = coreBlob.GetStream(BlobMode.FastestAccess, FileAccess.ReadWrite);
			writeStream.Write(header, 0, header.Length);
			writeStream.Write(mc7, 0, mc7.Length);
			if (asSSB.Length > 0)
			{
				writeStream.Write(asSSB, 0, asSSB.Length);
			}

			if (addInfo != null && addInfo.Length > 0)
			{
				writeStream.Write(addInfo, 0, addInfo.Length);
			}

			// The CRC inputs come from header bytes 6 and 2 of the passed header, the same bytes
			// RecalculateChecksum reads back. The result is written high byte first at offset 68.
			short crc = (short)CalculateCrc(header[OffsetBitAttributes], header[OffsetType], (ushort)mc7.Length, mc7);
			writeStream.Seek(OffsetChecksum, SeekOrigin.Begin);
			writeStream.WriteByte((byte)(crc >> 8));
			writeStream.WriteByte((byte)crc);
			writeStream.Flush();
			writeStream.Close();

			this.m_BinaryData.BinaryData = coreBlob;

			// Number and type are set on the attribute set from the little-endian header bytes;
			// this overload leaves the BlockChecksum attribute as it was.
			m_BinaryData.BlockNumber = header[OffsetNumber + 0];
			m_BinaryData.BlockNumber |= (header[OffsetNumber + 1]) << 8;

			m_BinaryData.BlockType = header[OffsetType + 0];
			m_BinaryData.BlockType |= ((((ushort)header[OffsetType + 1])) << 8);

			return true;
		}

		/// <summary>
		/// Copies a complete image, such as one decoded by ImportXML, into the existing blob
		/// unchanged; no length fields are checked. Type and number are then taken from bytes 2 to
		/// 5, so the array must be at least 6 bytes long.
		/// </summary>
		public bool SetBinaryData(byte[] loadableBinary)
		{
			if (loadableBinary == null)
			{
				return false;
			}

			if (LoadableBinary == null && !CreateLoadableBinary())
			{
				return false;
			}

			if (LoadableBinary.IsDeleting || LoadableBinary.IsDeleted)
			{
				if (!CreateLoadableBinary())
				{
					return false;
				}
			}

			if (m_BinaryData == null)
			{
				return false;
			}

			if (m_BinaryStreamRO != null)
			{
				m_BinaryStreamRO.Close();
				m_BinaryStreamRO = null;
			}

			CoreBlob coreBlob = m_BinaryData.BinaryData;

			Stream writeStream = coreBlob.GetStream(BlobMode.FastestAccess, FileAccess.ReadWrite);
			writeStream.Write(loadableBinary, 0, loadableBinary.Length);
			writeStream.Flush();
			writeStream.Close();

			m_BinaryData.BinaryData = coreBlob;

			m_BinaryData.BlockType = loadableBinary[OffsetType + 0];
			m_BinaryData.BlockType |= (ushort)(loadableBinary[OffsetType + 1] << 8);

			m_BinaryData.BlockNumber = loadableBinary[OffsetNumber + 0];
			m_BinaryData.BlockNumber |= (ushort)(loadableBinary[OffsetNumber + 1] << 8);

			// For a data block whose checksum reads "0x0000", a CRC is computed and written.
			// Because CalculateCrc never returns 0, the value no longer reads as "0x0000"
			// afterwards.
			if (m_Block.CoreObject.IsTypeOf(DataBlockData.FullName) && Checksum.Equals("0x0000"))
			{
				RecalculateChecksum(true);
			}

			// The hex string without its "0x" prefix is parsed back, so "0x3412" gives 13330, the
			// same value StoreBlockCheckSum would store.
			this.m_Block.SetExpandoBlockAttribute("BlockChecksum", int.Parse(Checksum.Substring(2), NumberStyles.HexNumber));
			return true;
		}

		/// <summary>
		/// Gets the length of the local data in bytes.
		/// </summary>
		public ushort LocalDataLength
		{
			// Reads offset 24, the same bytes as LddLength; returns 0 without a blob.
			get
			{
				if (m_BinaryStreamRO == null)
				{
					if (m_BinaryData?.BinaryData == null)
					{
						return 0;
					}

					m_BinaryStreamRO = m_BinaryData.BinaryData.GetStream(BlobMode.Normal, FileAccess.Read);
				}

				m_BinaryStreamRO.Seek(OffsetLocalDataLength, SeekOrigin.Begin);
				return (ushort)((ushort)m_BinaryStreamRO.ReadByte() | ((byte)m_BinaryStreamRO.ReadByte() << 8));
			}
		}

		/// <summary>
		/// Writes the header version into the binary.
		/// </summary>
		public void SetHeaderVersion(string version)
		{
			// Byte 66 receives the nibble-packed version, so "1.2" becomes 0x12. Strings that
			// ConvertVersionStringToByte rejects become 0.
			if (m_BinaryData?.BinaryData == null)
			{
				return;
			}

			CoreBlob coreBlob = m_BinaryData.BinaryData;

			Stream writeStream = coreBlob.GetStream(BlobMode.Normal, FileAccess.Write);
			writeStream.Seek(OffsetHeaderVersion, SeekOrigin.Begin);
			writeStream.WriteByte(ConvertVersionStringToByte(version));
			writeStream.Flush();
			writeStream.Close();

			m_BinaryData.BinaryData = coreBlob;

			if (m_BinaryStreamRO != null)
			{
				m_BinaryStreamRO.Close();
				m_BinaryStreamRO = m_BinaryData.BinaryData.GetStream(BlobMode.Normal, FileAccess.Read);
			}
		}

		/// <summary>
		/// Writes the header name (eight bytes, padded with zeros) into the binary.
		/// </summary>
		public void SetHeaderName(byte[] headerName)
		{
			// Pads shorter input with zeros and ignores bytes after the eighth; a 3-byte name
			// writes three bytes and then five zeros.
			if (m_BinaryData?.BinaryData == null)
			{
				return;
			}

			CoreBlob coreBlob = m_BinaryData.BinaryData;

			Stream writeStream = coreBlob.GetStream(BlobMode.Normal, FileAccess.Write);
			writeStream.Seek(OffsetHeaderName, SeekOrigin.Begin);
			for (int i = 0; i < 8; i++)
			{
				writeStream.WriteByte(i < headerName.Length ? headerName[i] : (byte)0);
			}

			writeStream.Flush();
			writeStream.Close();

			m_BinaryData.BinaryData = coreBlob;

			if (m_BinaryStreamRO != null)
			{
				m_BinaryStreamRO.Close();
				m_BinaryStreamRO = m_BinaryData.BinaryData.GetStream(BlobMode.Normal, FileAccess.Read);
			}
		}

		/// <summary>
		/// Writes the header family (eight bytes, padded with zeros) into the binary.
		/// </summary>
		public void SetHeaderFamily(byte[] headerFamily)
		{
			// Uses the same eight-byte padding rule as SetHeaderName, at offset 50.
			if (m_BinaryData?.BinaryData == null)
			{
				return;
			}

			CoreBlob coreBlob = m_BinaryData.BinaryData;

			Stream writeStream = coreBlob.GetStream(BlobMode.Normal, FileAccess.Write);
			writeStream.Seek(OffsetHeaderFamily, SeekOrigin.Begin);
			for (int i = 0; i < 8; i++)
			{
				writeStream.WriteByte(i < headerFamily.Length ? headerFamily[i] : (byte)0);
			}

			writeStream.Flush();
			writeStream.Close();

			m_BinaryData.BinaryData = coreBlob;

			if (m_BinaryStreamRO != null)
			{
				m_BinaryStreamRO.Close();
				m_BinaryStreamRO = m_BinaryData.BinaryData.GetStream(BlobMode.Normal, FileAccess.Read);
			}
		}

		/// <summary>
		/// Writes the header author (eight bytes, padded with zeros) into the binary.
		/// </summary>
		public void SetHeaderAuthor(byte[] headerAuthor)
		{
			// Uses the same eight-byte padding rule as SetHeaderName, at offset 42.
			if (m_BinaryData?.BinaryData == null)
			{
				return;
			}

			CoreBlob coreBlob = m_BinaryData.BinaryData;

			Stream writeStream = coreBlob.GetStream(BlobMode.Normal, FileAccess.Write);
			writeStream.Seek(OffsetHeaderAuthor, SeekOrigin.Begin);
			for (int i = 0; i < 8; i++)
			{
				writeStream.WriteByte(i < headerAuthor.Length ? headerAuthor[i] : (byte)0);
			}

			writeStream.Flush();
			writeStream.Close();

			m_BinaryData.BinaryData = coreBlob;

			if (m_BinaryStreamRO != null)
			{
				m_BinaryStreamRO.Close();
				m_BinaryStreamRO = m_BinaryData.BinaryData.GetStream(BlobMode.Normal, FileAccess.Read);
			}
		}

		/// <summary>
		/// Writes the language into the binary.
		/// </summary>
		void IClassicLoadableBinaryInternal.SetLanguage(ProgrammingLanguage language)
		{
			// Writes only the low byte at offset 0; byte 1 keeps its previous value even though
			// the Language getter reads both bytes.
			if (m_BinaryData?.BinaryData == null)
			{
				return;
			}

			CoreBlob coreBlob = m_BinaryData.BinaryData;

			Stream writeStream = coreBlob.GetStream(BlobMode.Normal, FileAccess.Write);
			writeStream.Seek(0, SeekOrigin.Begin);
			writeStream.WriteByte((byte)language);
			writeStream.Flush();
			writeStream.Close();

			m_BinaryData.BinaryData = coreBlob;

			if (m_BinaryStreamRO != null)
			{
				m_BinaryStreamRO.Close();
				m_BinaryStreamRO = m_BinaryData.BinaryData.GetStream(BlobMode.Normal, FileAccess.Read);
			}
		}

		/// <summary>
		/// Writes the last modified date into the binary.
		/// </summary>
		public void SetLastModified(DateTime lastModifiedDate)
		{
			// Writes the six-byte code timestamp at offset 26. If the conversion does not give
			// exactly six bytes, the field is zeroed.
			if (m_BinaryData?.BinaryData == null)
			{
				return;
			}

			CoreBlob coreBlob = m_BinaryData.BinaryData;

			Stream writeStream = coreBlob.GetStream(BlobMode.Normal, FileAccess.Write);
			writeStream.Seek(26, SeekOrigin.Begin);
			byte[] lastModified = IecplTimestampUtilities.DateTimeToMMS(lastModifiedDate);
			if (lastModified != null && lastModified.Length == 6)
			{
				for (int i = 0; i < 6; i++)
				{
					writeStream.WriteByte(lastModified[i]);
				}
			}
			else
			{
				for (int i = 0; i < 6; i++)
				{
					writeStream.WriteByte((byte)0);
				}
			}

			writeStream.Flush();
			writeStream.Close();

			m_BinaryData.BinaryData = coreBlob;

			if (m_BinaryStreamRO != null)
			{
				m_BinaryStreamRO.Close();
				m_BinaryStreamRO = m_BinaryData.BinaryData.GetStream(BlobMode.Normal, FileAccess.Read);
			}
		}

		/// <summary>
		/// Writes the last modified date of the interface into the binary.
		/// </summary>
		public void SetLastModifiedInterface(DateTime lastModifiedDate_Interface)
		{
			// Writes the six-byte interface timestamp at offset 32, zeroing the field when the
			// conversion does not give six bytes.
			if (m_BinaryData?.BinaryData == null)
			{
				return;
			}

			CoreBlob coreBlob = m_BinaryData.BinaryData;

			Stream writeStream = coreBlob.GetStream(BlobMode.Normal, FileAccess.Write);
			writeStream.Seek(32, SeekOrigin.Begin);
			byte[] lastModifiedInterface = IecplTimestampUtilities.DateTimeToMMS(lastModifiedDate_Interface);
			if (lastModifiedInterface != null && lastModifiedInterface.Length == 6)
			{
				for (int i = 0; i < 6; i++)
				{
					writeStream.WriteByte(lastModifiedInterface[i]);
				}
			}
			else
			{
				for (int i = 0; i < 6; i++)
				{
					writeStream.WriteByte((byte)0);
				}
			}

			writeStream.Flush();
			writeStream.Close();

			m_BinaryData.BinaryData = coreBlob;

			if (m_BinaryStreamRO != null)
			{
				m_BinaryStreamRO.Close();
				m_BinaryStreamRO = m_BinaryData.BinaryData.GetStream(BlobMode.Normal, FileAccess.Read);
			}
		}

		/// <summary>
		/// The feedback context and the file-based import and export throw NotSupportedException;
		/// only the XmlReader and XmlWriter paths are implemented.
		/// </summary>
		IFeedbackContext IInternalDataExchange.FeedbackContext
		{
			get
			{
				throw new NotSupportedException(message: "The method or operation is not supported.");
			}

			set
			{
				throw new NotSupportedException(message: "The method or operation is not supported.");
			}
		}

		void IInternalDataExchange.ImportXML(string xmlFile, ImportFlags flags)
		{
			throw new NotSupportedException(message: "The method or operation is not supported.");
		}

		void IInternalDataExchange.ExportXML(string xmlFile)
		{
			throw new NotSupportedException(message: "The method or operation is not supported.");
		}

		/// <summary>
		/// When positioned on a "Loadables" element, it walks forward and copies any
		/// CalleeReferenceList into block expando attributes until it reaches "LoadableBinary".
		/// Otherwise the current node is treated as that binary element. It then decodes the
		/// bin-hex content and installs it through SetBinaryData(byte[]). For the wrapped form, it
		/// finally advances to the closing "Loadables".
		/// </summary>
		public void ImportXML(XmlReader reader, ImportFlags flags, string version, bool schemaValid, VELVOTROLibraryCreationLog log)
		{
			if (reader == null)
			{
				throw new ArgumentNullException("reader");
			}

			byte[] buffer = new byte[1000];
			byte[] rawByteArray = null;
			int fullsize = 0;
			int readsize;
			bool allBinHexRead = false;

			if (reader.NodeType == XmlNodeType.Element && "Loadables" == reader.Name)
			{
				while (!reader.EOF)
				{
					if (XmlNodeType.Element == reader.NodeType && "LoadableBinary" == reader.Name)
					{
						// The reader stays on the LoadableBinary element, and the flag later
						// triggers the skip to the end of the wrapper.
						allBinHexRead = true;
						break;
					}

					// Read the CalleeReferenceList from StructData
					if (XmlNodeType.Element == reader.NodeType && "CalleeReferenceList" == reader.Name)
					{
						// Each Callee element becomes CalleeRef_n and CalleeName_n, with n
						// counting from 0, and the final count is stored as
						// NumberOfReferencedCallees. ExportCalleeReferenceList reads back the same
						// names.
						int calleeNr = 0;
						// Stops on the closing CalleeReferenceList tag; the outer Read then moves
						// past it.
						while (reader.NodeType != XmlNodeType.EndElement || reader.Name != "CalleeReferenceList")
						{
							if (reader.NodeType == XmlNodeType.Element && reader.Name == "Callee")
							{
								SourceObject.SetExpandoBlockAttribute("CalleeRef_" + calleeNr.ToString(), reader.GetAttribute("CalleeRef"));
								SourceObject.SetExpandoBlockAttribute("CalleeName_" + calleeNr.ToString(), reader.GetAttribute("CalleeName"));
								calleeNr++;
							}
							reader.Read();
						}
						SourceObject.SetExpandoBlockAttribute("NumberOfReferencedCallees", calleeNr);
					}

					reader.Read();
				}
			}

			// Steps from the element start into its text content, where ReadContentAsBinHex must
			// begin.
			reader.Read();
			do
			{
				// Reads 1000-byte chunks and grows the array after each one; a shorter chunk ends
				// the loop. 2500 bytes arrive as 1000, 1000 and 500. Exactly 2000 bytes need a
				// third call that returns 0, which resizes to the same length and copies nothing.
				readsize = reader.ReadContentAsBinHex(buffer, 0, 1000);
				fullsize += readsize;

				Array.Resize<byte>(ref rawByteArray, fullsize);

				Array.Copy(buffer, 0, rawByteArray, fullsize - readsize, readsize);
			}
			while (readsize == 1000);

			// An empty payload gives a zero-length array, which ImportLoadableBinary ignores.
			ImportLoadableBinary(rawByteArray);

			// Set only for the wrapped form; the loop stops on the closing "Loadables" or at the
			// end of input.
			if (allBinHexRead)
			{
				while (!reader.EOF)
				{
					if (XmlNodeType.EndElement == reader.NodeType && "Loadables" == reader.Name)
					{
						break;
					}

					reader.Read();
				}
			}
		}

		/// <summary>
		/// Uses version "2.0", no schema-valid flag and no creation log.
		/// </summary>
		public void ImportXML(XmlReader reader, ImportFlags flags)
		{
			this.ImportXML(reader, flags, "2.0", false, null);
		}

		/// <summary>
		/// With the LibraryXML flag it writes the full "Loadables" wrapper; otherwise it writes
		/// only a "LoadableBinary" element holding the blob as bin-hex. An empty blob writes
		/// nothing in either case, and ImportXML accepts both forms.
		/// </summary>
		void IInternalDataExchange.ExportXML(XmlWriter writer, ExportFlags flags)
		{
			if (writer == null)
			{
				throw new ArgumentNullException("writer");
			}

			if ((flags & ExportFlags.LibraryXML) == ExportFlags.LibraryXML)
			{
				ExportLibraryXML(writer);
				return;
			}

			if (m_BinaryData.BinaryData == null || m_BinaryData.BinaryData.Length == 0)
			{
				return;
			}

			byte[] rawBinaryStream = m_BinaryData.BinaryData.ReadToArray();

			writer.WriteStartElement("LoadableBinary");
			writer.WriteBinHex(rawBinaryStream, 0, rawBinaryStream.Length);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Exports CalleeReferenceList structure from StructData, if it exists, to XML file.
		/// Applies only for CFile blocks at the moment.
		/// </summary>
		/// <param name="writer"> Xml writer. </param>
		/// <param name="codeBlockBase"> Block base object. </param>
		public static void ExportCalleeReferenceList(XmlWriter writer, IBlockBase codeBlockBase)
		{
			// A missing attribute, or one not stored as int, counts as 0 and writes nothing. Each
			// listed callee's two attributes must exist, because ToString is called on them.
			int numberOfCallees = (codeBlockBase.GetExpandoBlockAttribute("NumberOfReferencedCallees") as int?) ?? 0;
			if (numberOfCallees > 0)
			{
				writer.WriteStartElement("CalleeReferenceList");
				for (int i = 0; i < numberOfCallees; i++)
				{
					object calleeRef = codeBlockBase.GetExpandoBlockAttribute("CalleeRef_" + i.ToString());
					object calleeName = codeBlockBase.GetExpandoBlockAttribute("CalleeName_" + i.ToString());

					writer.WriteStartElement("Callee");
					writer.WriteAttributeString("CalleeRef", calleeRef.ToString());
					writer.WriteAttributeString("CalleeName", calleeName.ToString());
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Export Loadable XML
		/// </summary>
		/// <param name="writer"></param>
		private void ExportLibraryXML(XmlWriter writer)
		{
			// Writes nothing for an empty blob, so no empty wrapper appears.
			if (m_BinaryData.BinaryData == null || m_BinaryData.BinaryData.Length == 0)
			{
				return;
			}

			writer.WriteStartElement("Loadables");

			// Must come before LoadableBinary, because ImportXML collects callees only while
			// scanning toward that element.
			ExportCalleeReferenceList(writer, this.SourceObject);

			// Sequence of element: StructData(optional) - LoadableBinary(mandatory) - OmsPlusAddData(optional) - OptimizeInfo
			writer.WriteStartElement("OMSPlusStructData");
			writer.WriteEndElement();

			writer.WriteStartElement("LoadableBinary");
			byte[] rawBinaryStream = m_BinaryData.BinaryData.ReadToArray();
			writer.WriteBinHex(rawBinaryStream, 0, rawBinaryStream.Length);
			writer.WriteEndElement();

			// Written empty, like OMSPlusStructData; ImportXML skips both while scanning toward
			// and past the binary.
			writer.WriteStartElement("OptimizeInfo");
			writer.WriteEndElement();

			writer.WriteEndElement();
		}

		/// <summary>
		/// Returns false only when there is no block. A data block gets a data-block loadable
		/// object; every other type gets a code-block one plus its code-block attribute set. The
		/// new object copies the block's transient state and gets a fixed load type. On any error,
		/// a half-created object is deleted and detached, and the exception is rethrown.
		/// </summary>
		private bool CreateLoadableBinary()
		{
			if (m_Block == null)
			{
				return false;
			}

			try
			{
				ICoreObject blockCoreObject = m_Block.CoreObject; // Block
				CreateParams createParams = new CreateParams { Transient = blockCoreObject.IsTransient };

				if (m_Block.Blocktype != BlockClass.Db)
				{
					// Assigning through the property moves the notification subscription to the
					// new object.
					LoadableBinary = LoadableCodeBlockData.CreateInstance(blockCoreObject.Context, blockCoreObject, createParams);
					m_LoadableCodeBlockData = LoadableBinary.GetAttributeSet<ILoadableCodeBlockData>();
				}
				else
				{
					LoadableBinary = LoadableDataBlockData.CreateInstance(blockCoreObject.Context, blockCoreObject, createParams);
				}

				m_BinaryData = LoadableBinary.GetAttributeSet<ILoadableObjectS7>();
				LoadableBinary.GetAttributeSet<ILoadableObject>().LoadType = "S7BLOCK";
			}
			catch
			{
				if (LoadableBinary != null)
				{
					LoadableBinary.Delete();
					LoadableBinary = null;
				}

				throw;
			}

			return true;
		}

		/// <summary>
		/// Writes the 78 header bytes sequentially from the stream's current position, so it must
		/// be the first write into the new blob. The parameter order (mc7, addInfo, asSSB) differs
		/// from the order in which the length fields are written (MC7, AsSSB, AddInfo), and the
		/// section offsets depend on the latter.
		/// </summary>
		private static void SetHeaderData(Stream rawBinaryStream,
											IClassicBlockHeader headerData,
											int mc7Length,
											int addInfoLength,
											int asSSBLength,
											ushort checksum)
		{
			// Build header section block_old[78]

			// Write language in binary
			ushort value = (ushort)headerData.Language;
			rawBinaryStream.WriteByte((byte)value);
			rawBinaryStream.WriteByte((byte)(value >> 8));

			// Write type in binary
			value = (ushort)headerData.Type;
			rawBinaryStream.WriteByte((byte)value);
			rawBinaryStream.WriteByte((byte)(value >> 8));

			// Write number in binary
			value = (ushort)headerData.Number;
			rawBinaryStream.WriteByte((byte)value);
			rawBinaryStream.WriteByte((byte)(value >> 8));

			// Write bit attributes in binary
			rawBinaryStream.WriteByte(headerData.BitAttributes);

			// Write system revision number in binary
			rawBinaryStream.WriteByte(headerData.SystemRevisionnumber);

			// Write the total length of binary i.e. header (78 bytes) + MC7 + AddInfo + AssSSB
			uint lengthValue = (uint)(ClassicLoadableBinary.HeaderLengthInLoadMemory + (mc7Length + addInfoLength + asSSBLength));
			// With MC7 100, AddInfo 0 and AsSSB 20, this writes 198 as 0xC6, 0x00, 0x00, 0x00.
			rawBinaryStream.WriteByte((byte)(lengthValue));
			rawBinaryStream.WriteByte((byte)(lengthValue >> 8));
			rawBinaryStream.WriteByte((byte)(lengthValue >> 16));
			rawBinaryStream.WriteByte((byte)(lengthValue >> 24));

			// Write MC7 length in binary
			lengthValue = (uint)mc7Length;
			rawBinaryStream.WriteByte((byte)lengthValue);
			rawBinaryStream.WriteByte((byte)(lengthValue >> 8));
			rawBinaryStream.WriteByte((byte)(lengthValue >> 16));
			rawBinaryStream.WriteByte((byte)(lengthValue >> 24));

			// Write ASSSB length in binary
			lengthValue = (uint)asSSBLength;
			rawBinaryStream.WriteByte((byte)lengthValue);
			rawBinaryStream.WriteByte((byte)(lengthValue >> 8));
			rawBinaryStream.WriteByte((byte)(lengthValue >> 16));
			rawBinaryStream.WriteByte((byte)(lengthValue >> 24));

			// Write add info length in binary
			lengthValue = (uint)addInfoLength;
			rawBinaryStream.WriteByte((byte)(lengthValue));
			rawBinaryStream.WriteByte((byte)(lengthValue >> 8));
			rawBinaryStream.WriteByte((byte)(lengthValue >> 16));
			rawBinaryStream.WriteByte((byte)(lengthValue >> 24));

			// Write LDD length in binary
			value = headerData.LddLength;
			rawBinaryStream.WriteByte((byte)(value));
			rawBinaryStream.WriteByte((byte)(value >> 8));

			// Because writing here is sequential, six zeros replace a failed conversion so that
			// every later field keeps its offset.
			byte[] lastModified = IecplTimestampUtilities.DateTimeToMMS(headerData.LastModified);
			if (lastModified != null && lastModified.Length == 6)
			{
				for (int i = 0; i < 6; i++)
				{
					rawBinaryStream.WriteByte(lastModified[i]);
				}
			}
			else
			{
				for (int i = 0; i < 6; i++)
				{
					rawBinaryStream.WriteByte((byte)0);
				}
			}

			byte[] lastModifiedInterface = IecplTimestampUtilities.DateTimeToMMS(headerData.LastModifiedInterface);
			if (lastModifiedInterface != null && lastModifiedInterface.Length == 6)
			{
				for (int i = 0; i < 6; i++)
				{
					rawBinaryStream.WriteByte(lastModifiedInterface[i]);
				}
			}
			else
			{
				for (int i = 0; i < 6; i++)
				{
					rawBinaryStream.WriteByte((byte)0);
				}
			}

			// Write password in binary
			lengthValue = (uint)headerData.Password;
			rawBinaryStream.WriteByte((byte)lengthValue);
			rawBinaryStream.WriteByte((byte)(lengthValue >> 8));
			rawBinaryStream.WriteByte((byte)(lengthValue >> 16));
			rawBinaryStream.WriteByte((byte)(lengthValue >> 24));

			// Write header author in binary
			for (int i = 0; i < 8; i++)
			{
				// Shorter values are zero-padded and longer ones cut at eight bytes. The property
				// is read anew for every byte.
				byte b = i < headerData.HeaderAuthor.Length ? headerData.HeaderAuthor[i] : (byte)0;
				rawBinaryStream.WriteByte(b);
			}

			// Write header family in binary
			for (int i = 0; i < 8; i++)
			{
				byte b = i < headerData.HeaderFamily.Length ? headerData.HeaderFamily[i] : (byte)0;
				rawBinaryStream.WriteByte(b);
			}

			// Write header name in binary
			for (int i = 0; i < 8; i++)
			{
				byte b = i < headerData.HeaderName.Length ? headerData.HeaderName[i] : (byte)0;
				rawBinaryStream.WriteByte(b);
			}

			// Write header version in binary and the reserved1 after that
			rawBinaryStream.WriteByte(ConvertVersionStringToByte(headerData.HeaderVersion));
			// Byte 67 is a reserved zero.
			rawBinaryStream.WriteByte(0);

			// Write checksum in binary
			rawBinaryStream.WriteByte((byte)(checksum >> 8));
			// The only header field written high byte first.
			rawBinaryStream.WriteByte((byte)checksum);

			// Write reserved2 area
			lengthValue = 0;
			// Bytes 70 to 77 are zeros, which brings the header to exactly 78 bytes.
			rawBinaryStream.WriteByte((byte)lengthValue);
			rawBinaryStream.WriteByte((byte)(lengthValue >> 8));
			rawBinaryStream.WriteByte((byte)(lengthValue >> 16));
			rawBinaryStream.WriteByte((byte)(lengthValue >> 24));

			// Write reserved area
			lengthValue = 0;
			rawBinaryStream.WriteByte((byte)lengthValue);
			rawBinaryStream.WriteByte((byte)(lengthValue >> 8));
			rawBinaryStream.WriteByte((byte)(lengthValue >> 16));
			rawBinaryStream.WriteByte((byte)(lengthValue >> 24));
		}

		/// <summary>
		/// Return the byte representation of version
		/// </summary>
		/// <param name="stringVersion"></param>
		/// <returns></returns>
		private static byte ConvertVersionStringToByte(string stringVersion)
		{
			// "3.15" gives 0x3F, while "4" (no dot), "1.2.3" (three parts) and "16.0" (part above
			// 15) give 0. byte.Parse throws on a non-numeric part or a value above 255, and a null
			// string throws at IndexOf.
			const byte DefaultVersion = 0x0;

			// Check whether there are '.' or not
			if (stringVersion.IndexOf('.') < 0)
			{
				return DefaultVersion;
			}

			string[] splitOfStringVersion = stringVersion.Split('.');
			if (splitOfStringVersion.Length != 2)
			{
				// This code piece is to display that there are more than '.' in version
				return DefaultVersion;
			}

			byte firsthalfOfVersion = byte.Parse(splitOfStringVersion[0]);
			byte secondhalfOfVersion = byte.Parse(splitOfStringVersion[1]);
			if (firsthalfOfVersion > 15)
			{
				return DefaultVersion;
			}

			if (secondhalfOfVersion > 15)
			{
				return DefaultVersion;
			}

			return (byte)((firsthalfOfVersion << 4) | secondhalfOfVersion);
		}

		/// <summary>
		/// Return the string representattion of version byte
		/// </summary>
		/// <param name="version"></param>
		/// <returns></returns>
		private static string ConvertVersionVersionByteToString(byte version)
		{
			// Inverse of ConvertVersionStringToByte: 0x3F gives "3.15" and 0 gives "0.0".
			byte lowNibble = (byte)(version & 0x0F);
			byte highNibble = (byte)((version & 0xF0) >> 4);

			return string.Format("{0}.{1}", highNibble, lowNibble);
		}

		/// <summary>
		/// Calculate CRC for the given MC7 buffer.
		/// </summary>
		private static ushort CalculateCrc(byte bitAttribute,
										   byte blockType,
										   ushort mc7Length,
										   byte[] mc7Buffer)
		{
			// The CRC covers four prefix bytes and then MC7: the bit attributes masked to bit
			// 0x40, the block type, and the MC7 length high byte first. Each step continues from
			// the previous result, starting at 0. A length of 300 (0x012C) feeds 0x01 and then
			// 0x2C, and only bit 0x40 of the attributes affects the result.
			byte[] first = new byte[2];
			byte[] second = new byte[2];

			first[0] = (byte)(bitAttribute & 0x40);
			first[1] = blockType;
			second[0] = (byte)(mc7Length >> 8);
			second[1] = (byte)mc7Length;
			ushort crcValue = CalculateCrc16(first, 0);
			crcValue = CalculateCrc16(second, crcValue);
			crcValue = CalculateCrc16(mc7Buffer, crcValue);
			// A result of 0 becomes 1, so a computed checksum never reads as 0x0000, the value
			// SetBinaryData(byte[]) treats as missing.
			if (crcValue == 0)
			{
				crcValue = 0x1;
			}

			return crcValue;
		}

		/// <summary>
		/// Calculate 16 bit CRC template for the given buffer.
		/// </summary>
		private static ushort CalculateCrc16(byte[] p, ushort r)
		{
			// For each byte in order, the table index is the high byte of r XOR the data byte, and
			// the new r is that entry XOR (r << 8), cut to 16 bits. The index is always between 0
			// and 255, inside the 256-entry table. Passing the previous result as r lets calls be
			// chained.
			for (int i = p.Length; i > 0; i--)
			{
				r = (ushort)((t[r >> 8 ^ p[p.Length - i]]) ^ (r << 8));
			}

			return r;
		}

		/// <summary>
		/// Import LoadableBinary from w-file.
		/// </summary>
		/// <param name="binary">The compiled loadable binary.</param>
		private void ImportLoadableBinary(byte[] binary)
		{
			// Null or empty input is ignored. If SetBinaryData fails, the loadable object is
			// detached, which also drops its subscription.
			if (binary != null && binary.Length > 0)
			{
				if (!this.SetBinaryData(binary))
				{
					LoadableBinary = null;
				}
			}
		}

		/// <summary>
		/// Any previous subscription is dropped first, so at most one is active. It subscribes to
		/// transient and persistent model updates of the current loadable object; with no object or
		/// no notification service, nothing is subscribed.
		/// </summary>
		private void SubscribeLoadableBinaryToNotificationService()
		{
			UnsubscribeLoadableBinaryFromNotificationService();

			m_LoadableBinaryNotificationService = m_LoadableBinary?.GetNotificationService();
			if (m_LoadableBinaryNotificationService != null)
			{
				m_LoadableBinaryNotificationId = m_LoadableBinaryNotificationService.SubscribeNotification(NotificationType.Model,
					ModelChangeTypes.UpdatedInTransient | ModelChangeTypes.UpdatedInPersistent, LoadableBinary, LoadableBinaryNotificationHandler);
			}
		}

		private void UnsubscribeLoadableBinaryFromNotificationService()
		{
			// Clearing the service makes later calls no-ops; the stale id is simply overwritten by
			// the next subscription.
			if (m_LoadableBinaryNotificationService != null)
			{
				m_LoadableBinaryNotificationService.UnsubscribeNotification(m_LoadableBinaryNotificationId);
				m_LoadableBinaryNotificationService = null;
			}
		}

		/// <summary>
		/// Only the first changed object is examined. If its BinaryData attribute changed, the
		/// cached read stream is dropped so the next getter reopens it on the current blob.
		/// </summary>
		private void LoadableBinaryNotificationHandler(NotificationType notificationType, ModelChangeTypes modelChangeTypes, IModelChanges modelChanges)
		{
			var changedObjects = modelChanges.GetChangedObjects(m_LoadableBinaryNotificationId);
			IObjectChanges objectChange = modelChanges.GetObjectChanges(changedObjects.First());
			if (objectChange.GetChangedAttributes().Any(x => x.AttributeName == nameof(ILoadableObjectS7.BinaryData)))
			{
				m_BinaryStreamRO?.Close();
				m_BinaryStreamRO = null;
			}
		}
		#endregion

		#region Private Members

		/// <summary>
		/// The 256-entry lookup table used by CalculateCrc16. Changing any entry changes every
		/// checksum this class writes, including the BlockChecksum attribute.
		/// </summary>
		private static readonly ushort[] t = new ushort[]
		{
			0, 36867, 45061, 8198, 61449, 24586, 16396, 53263,
			28689, 57362, 49172, 20503, 32792, 4123, 12317, 40990,
			57378, 28705, 20519, 49188, 4139, 32808, 41006, 12333,
			36915, 48, 8246, 45109, 24634, 61497, 53311, 16444,
			20551, 49220, 57410, 28737, 41038, 12365, 4171, 32840,
			8278, 45141, 36947, 80, 53343, 16476, 24666, 61529,
			45157, 8294, 96, 36963, 16492, 53359, 61545, 24682,
			49268, 20599, 28785, 57458, 12413, 41086, 32888, 4219,
			41102, 12429, 4235, 32904, 20615, 49284, 57474, 28801,
			53407, 16540, 24730, 61593, 8342, 45205, 37011, 144,
			16556, 53423, 61609, 24746, 45221, 8358, 160, 37027,
			12477, 41150, 32952, 4283, 49332, 20663, 28849, 57522,
			61641, 24778, 16588, 53455, 192, 37059, 45253, 8390,
			32984, 4315, 12509, 41182, 28881, 57554, 49364, 20695,
			4331, 33000, 41198, 12525, 57570, 28897, 20711, 49380,
			24826, 61689, 53503, 16636, 37107, 240, 8438, 45301,
			53535, 16668, 24858, 61721, 8470, 45333, 37139, 272,
			41230, 12557, 4363, 33032, 20743, 49412, 57602, 28929,
			12605, 41278, 33080, 4411, 49460, 20791, 28977, 57650,
			16684, 53551, 61737, 24874, 45349, 8486, 288, 37155,
			33112, 4443, 12637, 41310, 29009, 57682, 49492, 20823,
			61769, 24906, 16716, 53583, 320, 37187, 45381, 8518,
			24954, 61817, 53631, 16764, 37235, 368, 8566, 45429,
			4459, 33128, 41326, 12653, 57698, 29025, 20839, 49508,
			29073, 57746, 49556, 20887, 33176, 4507, 12701, 41374,
			384, 37251, 45445, 8582, 61833, 24970, 16780, 53647,
			37299, 432, 8630, 45493, 25018, 61881, 53695, 16828,
			57762, 29089, 20903, 49572, 4523, 33192, 41390, 12717,
			8662, 45525, 37331, 464, 53727, 16860, 25050, 61913,
			20935, 49604, 57794, 29121, 41422, 12749, 4555, 33224,
			49652, 20983, 29169, 57842, 12797, 41470, 33272, 4603,
			45541, 8678, 480, 37347, 16876, 53743, 61929, 25066,
		};
		/// <summary>
		/// Set by the first Dispose call so that later calls do nothing.
		/// </summary>
		private bool m_Disposed;
		/// <summary>
		/// Returned by SubscribeNotification; the handler also uses it to select the changed
		/// objects.
		/// </summary>
		private NotificationId m_LoadableBinaryNotificationId;
		private INotificationService m_LoadableBinaryNotificationService;
		/// <summary>
		/// The one read stream shared by every header and section getter, whose position depends on
		/// the last read, which is why each getter seeks first. It is opened lazily and reopened
		/// after in-place writes if it was open. It is closed and nulled before a blob is replaced,
		/// on a BinaryData change notification, and in Dispose.
		/// </summary>
		private Stream m_BinaryStreamRO;

		#endregion
	}
}
