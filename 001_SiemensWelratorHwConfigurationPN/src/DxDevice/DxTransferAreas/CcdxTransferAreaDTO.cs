/*
 * Holds one CCDX transfer area as a plain data object. All values are fixed by the constructor,
 * and only the partner list can be filled in later through SetPartners.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Constants;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxTransferAreas
{
    internal class CcdxTransferAreaDTO : ICcdxTransferAreaDTO
    {
        public string Name { get; }
        public string ControllerTargetName { get; }
        public TransferAreaIoType IoType { get; }
        public int DataID { get; }
        public int CommunicationType { get; }
        public int InterfacePositionNumber { get; }
        /// <summary>
        /// Stays null until SetPartners runs; setting it after construction lets two areas be
        /// linked once both objects exist.
        /// </summary>
        public IEnumerable<ICcdxTransferAreaDTO> PartnerTransferAreas { get; private set; }
        /// <summary>
        /// Every constructed instance takes the value passed as isIsochronous, since the
        /// constructor assigns it after this initializer.
        /// </summary>
        public bool IsIsochronous { get; } = true;
        public ITransferAreaAddressParameters InputAddressParameters { get; }
        public ITransferAreaAddressParameters OutputAddressParameters { get; }

        public CcdxTransferAreaDTO(
            string name,
            string controllerTargetName,
            TransferAreaIoType ioType,
            int dataID,
            int communicationType,
            int interfacePositionNumber,
            bool isIsochronous,
            ITransferAreaAddressParameters inputAddressParameters,
            ITransferAreaAddressParameters outputAddressParameters)
        {
            Name = name;
            ControllerTargetName = controllerTargetName;
            IoType = ioType;
            DataID = dataID;
            CommunicationType = communicationType;
            InterfacePositionNumber = interfacePositionNumber;
            IsIsochronous = isIsochronous;
            InputAddressParameters = inputAddressParameters;
            OutputAddressParameters = outputAddressParameters;
        }

        /// <summary>
        /// Stores the given list itself, not a copy, so later changes to that list show through
        /// PartnerTransferAreas; passing null clears the partners.
        /// </summary>
        public void SetPartners(IList<ICcdxTransferAreaDTO> partners)
        {
            PartnerTransferAreas = partners;
        }
    }
}
