/*
 * Carries one transfer area's data: communication type, isochronous flag, name and the local and
 * remote site details. Every value is set in the constructor and read through get-only public
 * properties. TransferAreaDtoBuilder creates these objects and leaves Local or Remote null when
 * only one side exists.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Constants;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.TransferAreas
{
    internal class TransferAreaDto : ITransferAreaDto
    {
        /// <summary>
        /// No argument is checked, so null sites or a null name are stored as given.
        /// </summary>
        internal TransferAreaDto(int communicationType, bool isIsochronous, ITransferAreaSiteDto local, string name, ITransferAreaSiteDto remote)
        {
            CommunicationType = communicationType;
            IsIsochronous = isIsochronous;
            Local = local;
            Name = name;
            Remote = remote;
        }

        public int CommunicationType { get; private set; }
        public bool IsIsochronous { get; private set; }
        public ITransferAreaSiteDto Local { get; private set; }
        public string Name { get; private set; }
        public ITransferAreaSiteDto Remote { get; private set; }
    }
}
