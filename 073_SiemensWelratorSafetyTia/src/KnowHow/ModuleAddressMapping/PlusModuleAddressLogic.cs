/*
 * Answers address questions for failsafe modules: whether an address lies inside a module's
 * channels and whether the channel at an address is activated. The base class is given the object
 * factory, address service and module info collector. Module data objects are built from the
 * channel driver infos and core object in the creation info.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using System;

namespace Siemens.Welrator.Safety.Tia.KnowHow.ModuleAddressMapping
{
	internal class PlusModuleAddressLogic : ModuleAddressLogicBase
	{
		
		public PlusModuleAddressLogic(IFailsafeObjectFactory failsafeObjectFactory, Siemens.Automation.DomainServices.IAddressService addressService, IModuleInfoCollector moduleInfoCollector)
			:base(failsafeObjectFactory, addressService, moduleInfoCollector)
		{
		}

		/// <summary>
		/// Missing arguments throw here. An address with no matching channel driver info counts as
		/// inactive.
		/// </summary>
		public override bool IsActivatedChannel(IFailsafeAddress address, IFailsafeModuledataInfo moduleInfo)
		{
			if(address == null)
			{
				throw new ArgumentNullException("address");
			}
			
			if(moduleInfo == null)
			{
				throw new ArgumentNullException("moduleInfo");
			}
			
			Siemens.Welrator.Safety.Interface.KnowHow.Objects.IIoChannelDriverInfo channelInfo;
			
			if(!moduleInfo.TryGetChannelDriverInfoByAddress(address.ByteAdr, address.BitAdr, address.Range, out channelInfo))
			{
				return false;
			}

			// INT and DINT channels span more than one bit, so the first mask character alone
			// decides. For other types the bit address picks the character, e.g. bit 3 reads mask
			// index 3.
			if(channelInfo.DataTypeOfChannel == ProfisafeDataType.INT || channelInfo.DataTypeOfChannel == ProfisafeDataType.DINT)
			{
				return channelInfo.IsActiveChannelMask[0] == '1';
			}
			
			return channelInfo.IsActiveChannelMask[address.BitAdr] == '1';
		}

		/// <summary>
		/// Null input yields false instead of an exception. Only whether a channel is found
		/// matters; both out values are discarded.
		/// </summary>
		protected override bool IsAddressInModuleAddressRange(IFailsafeAddress address, IFailsafeModuledataInfo moduledataInfo)
		{
			if (moduledataInfo == null || address == null)
			{
				return false;
			}
			
			FailsafeDriverChannelType channelTypeOfOffset;
			IFailsafeAddress addressOfFailsafeChannel;
			
			if(moduledataInfo.GetChannelAtAddr(address, IsInput(address.Range), out channelTypeOfOffset, out addressOfFailsafeChannel))
			{
				return true;
			}
			return false;
		}

		public override IFailsafeModuledataInfo CreateFailsafeModuledataInfo(Siemens.Welrator.Safety.Interface.FOM.IFCpu coreObject)
		{
			throw new NotImplementedException("CreateFailsafeModuledataInfo not yet implemented for Plus CPUs");
		}

        protected override bool IsInput(OperandRange range)
        {
			// The peripheral input range is classed as an input along with Input.
			return range == OperandRange.Input || range == OperandRange.PeripheryInput;
        }

        /// <summary>
        /// Wraps the creation info's channel driver infos and core object in the module data type
        /// these CPUs use.
        /// </summary>
        protected override IFailsafeModuledataInfo CreateModuleDataInfo(ModuleDataCreationInfo creationInfo)
        {
			return new FailsafePlusModuleDataInfo((creationInfo.ChannelDriverInfos), (creationInfo.CoreObject));
		}
    }
}
