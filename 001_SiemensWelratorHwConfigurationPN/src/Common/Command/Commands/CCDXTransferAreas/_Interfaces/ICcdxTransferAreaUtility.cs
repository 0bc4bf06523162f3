/*
 * Collects what a transfer-area command needs around a sender and receiver interface pair: a DDX
 * connection check and its creation, locating the sender CPU and its transfer areas, and a shared
 * IPnDxHelper.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics._Interfaces;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.CCDXTransferAreas._Interfaces
{
    internal interface ICcdxTransferAreaUtility
    {
        /// <summary>
        /// The check works on ICoreObject while creation and GetTransferAreas take IConfigBase, so
        /// the same interfaces are needed in both forms.
        /// </summary>
        bool CheckDDXConnection(ICoreObject senderInterface,
            ICoreObject receiverInterface);

        IDirectDataExchange CreateDDXConnection(IConfigBase senderInterface,
            IConfigBase receiverInterface);

        IConfigBase GetIrtCapableInterfaceSubModuleOfDevice(ICoreObject device);

        IList<ICcdxTransferAreaDTO> GetTransferAreas(IConfigBase senderInterface);

        IPnDxHelper Helper { get; }

        ICoreObject GetSenderCpu(string senderCpuName, ICoreObject receiverCpu);
    }
}
