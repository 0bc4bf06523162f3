using System;
using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics.DataBinding;

using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Constants;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxTransferAreas;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice
{
    /// <summary>
    /// Builds a DTO object that reflects the Data currently specified in Hardware Config for a given TransferArea
    /// </summary>
    internal class CcdxTransferAreaDtoBuilder : ICcdxTransferAreaDtoBuilder
    {
        private readonly PnDxHelper m_PnDxHelper = new PnDxHelper();

        /// <summary>
        /// Create a Ccdx TransferAreaDto using the given TransferArea to get the needed infomation.
        /// Call this method for every shared TransferArea on the Server or Client, to get a List of all exchanged Trasnsferareas
        /// </summary>
        /// <param name="transferArea">CoreObject that represents the Transfer Area</param>
        /// <returns>a Dto that contains all relevant infos from the given TransferArea with a list of partners</returns>
        public ICcdxTransferAreaDTO CreateDtoWithPartners(ICoreObject transferArea)
        {
            if (transferArea == null)
            {
                throw new ArgumentNullException("transferArea");
            }

            // A null DTO means no CPU was found for the area, so no partner search is done.
            ICcdxTransferAreaDTO result = this.CreateCcdxTransferAreaDto(transferArea);

            if (result == null)
                return null;

            //get all partners of the given transferArea
            IList<ICcdxTransferAreaDTO> partner = this.GetPartners(transferArea, result);
            ((CcdxTransferAreaDTO)result).SetPartners(partner);

            return result;
        }

        /// <summary>
        /// Create DTO object for given Transferarea with the relevant parameters
        /// </summary>
        /// <param name="transferArea">Transferarea</param>
        /// <returns>ITransferarea DTO object</returns>
        private ICcdxTransferAreaDTO CreateCcdxTransferAreaDto(ICoreObject transferArea)
        {
            // The raw address IO type is cast straight to TransferAreaIoType, so both must keep
            // the same numeric values.
            TransferAreaIoType ioType = (TransferAreaIoType)this.m_PnDxHelper.GetAddressIoType(transferArea);

            //Get the name of the transferarea
            string transferareaName = AttributeUtilities.GetName(transferArea);

            //get the name of the cpu (Transferareas and  cpu are on the same level in the DOM2-tree)
            ICoreObject cpu = PnDxUtility.GetCpuFromVirtualModule(transferArea);
            // Without a CPU the area is skipped; callers treat null as "not exchangeable".
            if (cpu == null)
                return null;

            string cpuName = AttributeUtilities.GetName(cpu);

            // The ClockSyncMode attribute is what sets the output forwarding flag.
            bool isOutputForwarding = transferArea.GetConfigObject().AttributeAccess.GetAnyAttribute("ClockSyncMode", new AttributeAccessCode(), false);

            int dataid = transferArea.GetConfigObject().AttributeAccess.GetAnyAttribute("DataID", new AttributeAccessCode(), 0);
            int amCommunicationType = transferArea.GetConfigObject().AttributeAccess.GetAnyAttribute("AMCommunicationType", new AttributeAccessCode(), 0);
            // Throws if no interface is found for the area, since the result is dereferenced
            // without a check.
            int ifNumber = PnDxUtility.GetInterfaceFromVirtualSubmodule(transferArea).GetConfigObject().AttributeAccess.GetAnyAttribute("PositionNumber", new AttributeAccessCode(), 0);

            //Get the parameters of the transferareas, depend on the addressType (Input, Output)
            ITransferAreaAddressParameters inputAddressParameters = null;
            ITransferAreaAddressParameters outputAddressParameters = null;

            // Only pure input or pure output areas get address parameters; the mixed types leave
            // both null.
            switch (ioType)
            {
                case TransferAreaIoType.Input:
                    inputAddressParameters = this.CreateTransferAreaAddressParameters(transferArea);
                    break;
                case TransferAreaIoType.Output:
                    outputAddressParameters = this.CreateTransferAreaAddressParameters(transferArea);
                    break;
                case TransferAreaIoType.OutputInput:
                    //OI-Comm TransferAreas are always completely mirrored by an II-Comm TransferArea
                    break;
                case TransferAreaIoType.InputOutput:
                    break;
            }

            //create the DTO with the relevant parameters
            return new CcdxTransferAreaDTO
                (   transferareaName,
                    cpuName,
                    ioType,
                    dataid,
                    amCommunicationType,
                    ifNumber,
                    isOutputForwarding,
                    inputAddressParameters,
                    outputAddressParameters
                );
        }

        /// <summary>
        /// Gets a List of all partners (shared Transferareas) of the given transferArea
        /// </summary>
        /// <param name="transferArea">The transferArea on the Client or Server, that should be exchanged</param>
        /// /// <param name="transferAreaDto">The Dto of the given transferArea to insert in the Partner-Lists of the other (exchanged) transferareas </param>
        /// <returns>List of all partners (shared Transferareas)</returns>
        private IList<ICcdxTransferAreaDTO> GetPartners(ICoreObject transferArea, ICcdxTransferAreaDTO transferAreaDto)
        {
            //get all partners of the given transferarea
            IList<ICcdxTransferAreaDTO> result = new List<ICcdxTransferAreaDTO>();

            // Each partner DTO is new, so the same physical area can show up as separate DTO
            // instances in different partner lists.
            foreach (ICoreObject partnerTa in PnDxUtility.GetPartnersVirtualSubmoduleDDX(transferArea))
            {
                IList<ICcdxTransferAreaDTO> partnerTaDtoPartnerList = new List<ICcdxTransferAreaDTO>();

                var partnerTaDto = this.CreateCcdxTransferAreaDto(partnerTa) as CcdxTransferAreaDTO;
                if (partnerTaDto == null)
                    continue;

                // Output partners are resolved recursively, following their own partners. Cyclic
                // partner links between output areas would recurse without end.
                if (partnerTaDto.IoType == TransferAreaIoType.Output)
                {
                    //an output TransferArea gets the partners found for it
                    IList<ICcdxTransferAreaDTO> partnerTaDtoPartnerListII = this.GetPartners(partnerTa, partnerTaDto);
                    partnerTaDto.SetPartners(partnerTaDtoPartnerListII);
                }
                else if (partnerTaDto.IoType == TransferAreaIoType.Input)
                {
                    //II Transferareas have always only 1 partner, which is the one being compared
                    partnerTaDtoPartnerList.Add(transferAreaDto);
                    partnerTaDto.SetPartners(partnerTaDtoPartnerList);
                }

                // Partners of any other IO type are added with an empty partner list.
                result.Add(partnerTaDto);
            }

            return result;
        }

        /// <summary>
        /// Create TransferAreaAddressParameters for given transferarea.
        /// Only seter IO-Transferareas are supported by this method.
        /// </summary>
        /// <param name="transferArea">Transferarea</param>
        /// <returns>TransferAreaAddressParameters</returns>
        private ITransferAreaAddressParameters CreateTransferAreaAddressParameters(ICoreObject transferArea)
        {
            //Get the length of the current TransferArea
            int addressLength = Convert.ToInt32(this.m_PnDxHelper.GetAddressLength(transferArea, false));
            IPropertyContainer addressObject = this.m_PnDxHelper.GetAddressObject(transferArea);

            // -1 marks "no address object"; the part number then stays 0.
            int startAddress = -1;
            int partNumberS7Plus = 0;
            if (addressObject != null)
            {
                startAddress = addressObject.GetStartAddress();
                partNumberS7Plus = addressObject.GetProcessImagePartNumberS7Plus();
            }

            return new TransferAreaAddressParameters(addressLength, startAddress, partNumberS7Plus);
        }
    }
}
