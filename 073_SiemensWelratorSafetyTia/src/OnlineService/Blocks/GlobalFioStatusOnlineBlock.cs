/*
 * Views an existing FOnlineBlock as a global FIO status block. The constructor reuses that block's
 * access proxy, so both objects read and write the same proxy state. All three members require an
 * IFOmsOnlineAccessProxy and throw InvalidOperationException otherwise.
 */
using Siemens.Welrator.Safety.Interface.PlcInformation;
using OnlineAccessLayer = Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Blocks
{
	class GlobalFioStatusOnlineBlock : FOnlineBlock, IGlobalFioStatusOnlineBlock
	{
		/// <summary>
		/// Only the proxy is shared: the Number and BlockType caches of the passed block are not
		/// carried over and fill again on first read here.
		/// </summary>
		public GlobalFioStatusOnlineBlock(FOnlineBlock fOnlineBlock)
			:base (fOnlineBlock.OnlineAccessProxy)
		{
		}

		public bool IsFioStatusBlock
		{
			get { return FOmsOnlineAccessProxy.IsFioStatusBlock; }
			set { FOmsOnlineAccessProxy.IsFioStatusBlock = value; }
		}

		
		/// <summary>
		/// Stored in the proxy as an int, and the casts in both directions do not check that the
		/// number is a defined HardwareSignatureTypes value.
		/// </summary>
		public HardwareSignatureTypes HardwareSignatureType
		{
			get { return (HardwareSignatureTypes)FOmsOnlineAccessProxy.FioStatusBlockHardwareSignatureType; }
			set { FOmsOnlineAccessProxy.FioStatusBlockHardwareSignatureType = (int)value; }
		}

		public uint HardwareSignatureDuringGeneration
		{
			get { return FOmsOnlineAccessProxy.FioStatusBlockHardwareSignatureDuringGeneration; }
			set { FOmsOnlineAccessProxy.FioStatusBlockHardwareSignatureDuringGeneration = value; }
		}
	}
}
