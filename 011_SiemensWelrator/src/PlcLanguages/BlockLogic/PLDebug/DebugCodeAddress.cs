/*
 * Wraps a TIS code address created by the device's plus or standard TIS server and exposes its
 * block type, block number, instruction and length as pass-through properties. The time signature
 * exists only on plus addresses: on others the getter returns the default and the setter does
 * nothing. Set and Init assign all five fields, while Recreate copies and TisAddressEquals
 * compares only the four non-signature fields. GetTISCodeBlockSignature picks the online status
 * signature when the block offers IOfflineOnlineStatus, and otherwise the block's code-modified
 * time stamp.
 */
using Siemens.Welrator.PlcLanguages.DebugShared;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
	using System;
	using Siemens.Automation.CommonServices;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Automation.ObjectFrame.BusinessLogic;
	using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
	using Siemens.Welrator.PlcLanguages.Online;
	using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
	using Siemens.Welrator.PlcLanguages.TisServer;

	public class DebugCodeAddress : IDebugCodeAddress
	{
		private ITisCodeAddress m_TisCodeAddress;

		private object m_Location;

		internal ITisCodeAddress TisCodeAddress
		{
			get
			{
				return this.m_TisCodeAddress;
			}
		}

		/// <summary>
		/// A null device throws ArgumentNullException. IsPlusDevice decides which server creates
		/// the address, and with it whether TimeStamp has any effect.
		/// </summary>
		public DebugCodeAddress(DebugDevice device)
		{
			if (device == null)
			{
				throw new ArgumentNullException("device");
			}
			if (device.IsPlusDevice)
			{
				this.m_TisCodeAddress = device.DebugService.TisPlusServer.CreateCodeAddress();
				return;
			}
			this.m_TisCodeAddress = device.DebugService.TisServer.CreateCodeAddress();
		}

		/// <summary>
		/// Location is held only in this object and never reaches the TIS address, so Recreate and
		/// TisAddressEquals ignore it.
		/// </summary>
		public object Location
		{
			get
			{
				return this.m_Location;
			}
			set
			{
				this.m_Location = value;
			}
		}

		public int BlockNumber
		{
			get
			{
				return this.m_TisCodeAddress.Number;
			}
			set
			{
				this.m_TisCodeAddress.Number = value;
			}
		}

		/// <summary>
		/// The value is converted through int between the TIS Block enum and the Lang.Model
		/// BlockType enum, so the numeric values of the two enums must match.
		/// </summary>
		public BlockClass BlockType
		{
			get
			{
				return ((Siemens.Welrator.Lang.Model.Idents.BlockType)(int)this.m_TisCodeAddress.Block).ToBlockClass();
			}
			set
			{
				this.m_TisCodeAddress.Block = (TisServer.Block)(int)value.ToBlockType();
			}
		}

		public long Instruction
		{
			get
			{
				return this.m_TisCodeAddress.Instruction;
			}
			set
			{
				this.m_TisCodeAddress.Instruction = value;
			}
		}

		public int InstructionLength
		{
			get
			{
				return this.m_TisCodeAddress.Length;
			}
			set
			{
				this.m_TisCodeAddress.Length = value;
			}
		}

		public DebugTimeSignature TimeStamp
		{
			get
			{
				ITisPlusCodeAddress tisPlusCodeAddress = this.m_TisCodeAddress as ITisPlusCodeAddress;
				if (tisPlusCodeAddress != null)
				{
					return new DebugTimeSignature(tisPlusCodeAddress.Signature);
				}
				return default(DebugTimeSignature);
			}
			set
			{
				ITisPlusCodeAddress tisPlusCodeAddress = this.m_TisCodeAddress as ITisPlusCodeAddress;
				if (tisPlusCodeAddress != null)
				{
					tisPlusCodeAddress.Signature = (ulong)value;
				}
			}
		}

		/// <summary>
		/// The timestamp is assigned last and is silently dropped on a non-plus address.
		/// </summary>
		public void Set(BlockClass blockType, int blockNumber, long instruction, int instructionLength, DebugTimeSignature timeStamp)
		{
			this.BlockType = blockType;
			this.BlockNumber = blockNumber;
			this.Instruction = instruction;
			this.InstructionLength = instructionLength;
			this.TimeStamp = timeStamp;
		}

		/// <summary>
		/// Returns null when no TIS address is held. The signature is not part of the text.
		/// </summary>
		public override string ToString()
		{
			if (this.m_TisCodeAddress != null)
			{
				return string.Format("Block: {0} {1}, Instruction: {2}, Length: {3}", new object[]
				{
					this.m_TisCodeAddress.Block,
					this.m_TisCodeAddress.Number,
					this.m_TisCodeAddress.Instruction,
					this.m_TisCodeAddress.Length
				});
			}
			return null;
		}

		internal void Init(BlockClass blockType, int blockNumber, long instruction, int instructionLength, DebugTimeSignature signature)
		{
			this.Set(blockType, blockNumber, instruction, instructionLength, signature);
		}

		/// <summary>
		/// Copies the fields onto the existing TIS object instead of replacing it, so anyone
		/// already holding TisCodeAddress sees the new values. The signature is not copied.
		/// </summary>
		internal void Recreate(ITisCodeAddress tisCodeAddress)
		{
			this.m_TisCodeAddress.Block = tisCodeAddress.Block;
			this.m_TisCodeAddress.Number = tisCodeAddress.Number;
			this.m_TisCodeAddress.Instruction = tisCodeAddress.Instruction;
			this.m_TisCodeAddress.Length = tisCodeAddress.Length;
		}

		/// <summary>
		/// Returns false when either TIS address is null. The argument itself must not be null.
		/// </summary>
		internal bool TisAddressEquals(DebugCodeAddress codeAddress)
		{
			return this.m_TisCodeAddress != null && codeAddress.TisCodeAddress != null && this.m_TisCodeAddress.Block == codeAddress.TisCodeAddress.Block && this.m_TisCodeAddress.Instruction == codeAddress.TisCodeAddress.Instruction && this.m_TisCodeAddress.Length == codeAddress.TisCodeAddress.Length && this.m_TisCodeAddress.Number == codeAddress.TisCodeAddress.Number;
		}

		internal static DateTime GetTISCodeBlockSignature(ICodeBlock codeBlock)
		{
			// If the core object is not an IServiceProvider, or does not offer the status service,
			// the fallback at the end is used.
			IServiceProvider serviceProvider = ((IBusinessLogicObject)codeBlock).CoreObject as IServiceProvider;
			IOfflineOnlineStatus offlineOnlineStatus = ((serviceProvider == null) ? null : serviceProvider.GetService(typeof(IOfflineOnlineStatus))) as IOfflineOnlineStatus;
			if (offlineOnlineStatus != null)
			{
				return offlineOnlineStatus.StatusDetails.TISStatusSignature;
			}
			return codeBlock.TimeStamps.CodeModified;
		}
	}
}
