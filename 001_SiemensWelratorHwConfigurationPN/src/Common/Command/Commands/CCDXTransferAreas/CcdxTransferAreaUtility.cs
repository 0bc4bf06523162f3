using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.CCDXTransferAreas._Interfaces;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics._Interfaces;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.IOComm;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.CCDXTransferAreas
{
    /// <summary>
    /// The transfer areas of direct data exchange between the IRT capable interfaces of two CPUs: whether the two are
    /// connected, connecting them (as the DX property page does, by the new-DX command), their transfer areas.
    /// </summary>
    internal class CcdxTransferAreaUtility : ICcdxTransferAreaUtility
    {
        private readonly PnDxHelper m_Helper = new PnDxHelper();

        public IPnDxHelper Helper => m_Helper;

        /// <summary>
        /// Creates the virtual module and submodule of one side of a transfer area: a sender's where
        /// <paramref name="ioType"/> is Sender, else a receiver's serving <paramref name="partnerVirtualSubmodule"/>.
        /// They go in the virtual device of the interface that already exchanges data with the partner interface
        /// (a sender's device with a partner under <paramref name="partnerInterface"/>, else the interface's first
        /// sender device; a receiver's device that is a partner of the sender submodule's device); where the
        /// interface has none, a new one is created. The submodule gets the transfer area's name and an address
        /// range of <paramref name="length"/> bytes. False where the interface has no object to hold them.
        /// </summary>
        internal static bool CreateTransferAreaModules(IConfigBase interfaceSubmodule, BusinessLogic.Constants.AttributeValues.IoType ioType,
            IConfigBase partnerInterface, out IConfigBase virtualSubmodule, IConfigBase partnerVirtualSubmodule, string name, int length)
        {
            virtualSubmodule = null;
            if (interfaceSubmodule == null)
            {
                return false;
            }
            bool isSender = ioType == BusinessLogic.Constants.AttributeValues.IoType.Sender;
            ICoreObject device;
            if (isSender)
            {
                List<ICoreObject> senderDevices = PnDxUtility.GetVirtualDxDevices(interfaceSubmodule.CoreObject, true);
                device = senderDevices.FirstOrDefault(d => partnerInterface != null
                             && PnDxUtility.GetPartnerVirtualDevices(d).Any(p => Equals(p.GetParent(), partnerInterface.CoreObject)))
                         ?? senderDevices.FirstOrDefault();
            }
            else
            {
                ICoreObject senderDevice = partnerVirtualSubmodule == null
                    ? null
                    : PnDxUtility.GetVirtualDeviceFromVirtualSubmodule(partnerVirtualSubmodule.CoreObject);
                device = senderDevice == null
                    ? null
                    : PnDxUtility.GetPartnerVirtualDevices(senderDevice).FirstOrDefault(d => Equals(d.GetParent(), interfaceSubmodule.CoreObject));
            }
            IConfigBase virtualDevice = device == null ? null : interfaceSubmodule.HwcnBasicsFacade.GetConfigObject(device);
            if (!PnDxUtility.CreateVirtualModules(interfaceSubmodule, ioType, isSender, ref virtualDevice, out virtualSubmodule,
                    partnerVirtualSubmodule, name))
            {
                return false;
            }
            return new PnDxHelper().SetAddressLength(virtualSubmodule, length);
        }

        /// <summary>Whether a sender device of the sender interface has a partner device under the receiver interface.</summary>
        public bool CheckDDXConnection(ICoreObject senderInterface, ICoreObject receiverInterface)
        {
            if (senderInterface == null || receiverInterface == null)
            {
                return false;
            }
            return PnDxUtility.GetVirtualDxDevices(senderInterface, true)
                .SelectMany(PnDxUtility.GetPartnerVirtualDevices)
                .Any(partner => Equals(partner.GetParent(), receiverInterface));
        }

        /// <summary>Connects the two interfaces by the new-DX command; the new DX object, or null where the command makes none.</summary>
        public IDirectDataExchange CreateDDXConnection(IConfigBase senderInterface, IConfigBase receiverInterface)
        {
            if (senderInterface == null || receiverInterface == null || !PnDxUtility.IsCCDXConnectionPossible(senderInterface, receiverInterface))
            {
                return null;
            }
            IHwcnBasicsFacade facade = senderInterface.HwcnBasicsFacade;
            IWorkingContext workingContext = GeneralUtilities.GetWorkingContext(senderInterface);
            ICommandProcessor commandProcessor = workingContext?.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;
            ICommand command = commandProcessor?.CreateCommand("Hwcn.CreateNewDirectDataExchange.NewObject");
            if (command == null)
            {
                return null;
            }
            IDeviceItem sender = (IDeviceItem)facade.GetSmartConfigObject(senderInterface.CoreObject, typeof(IDeviceItem));
            IDeviceItem receiver = (IDeviceItem)facade.GetSmartConfigObject(receiverInterface.CoreObject, typeof(IDeviceItem));
            IConfigBase subnet = NavigationUtilities.GetSubnet(senderInterface);
            command.WorkingContext = workingContext;
            command.CommandTarget = new PnDxDomainManagementCommandTarget();
            command.Arguments.Clear();
            command.Arguments.Add("Publisher", sender);
            command.Arguments.Add("Consumer", receiver);
            command.Arguments.Add("Subnet", subnet == null ? null : facade.GetSmartConfigObject(subnet.CoreObject, typeof(ISubnet)));
            command.Arguments.Add("ViewContext", senderInterface.ConfigObject);
            command.Arguments.Add("DeviceItemContext", receiver);
            return commandProcessor.Execute(command)?.Arguments["newObject"] as IDirectDataExchange;
        }

        /// <summary>The interface submodule of the device (CPU) whose PROFINET interface is synchronized with IRT, or else its first one.</summary>
        public IConfigBase GetIrtCapableInterfaceSubModuleOfDevice(ICoreObject device)
        {
            IConfigObject configObject = device?.GetConfigObject();
            if (configObject == null)
            {
                return null;
            }
            List<IConfigObject> interfaces = NavigationUtilities.GetInterfaceSubmodules(configObject).Cast<IConfigObject>().Where(i => i != null).ToList();
            return interfaces.FirstOrDefault(i => SdbUtility.IsRTSync(i, BusinessLogic.Constants.AttributeValues.PnInterfaceType.Device)) ?? interfaces.FirstOrDefault();
        }

        /// <summary>The transfer areas (output submodules of the DX sender devices) of the sender interface, with their partners.</summary>
        public IList<ICcdxTransferAreaDTO> GetTransferAreas(IConfigBase senderInterface)
        {
            if (senderInterface == null)
            {
                return new List<ICcdxTransferAreaDTO>();
            }
            CcdxTransferAreaDtoBuilder builder = new CcdxTransferAreaDtoBuilder();
            return PnDxUtility.GetVirtualDxDevices(senderInterface.CoreObject, true)
                .SelectMany(device => PnDxUtility.GetVirtualSubmodulesOfVirtualDevice(device, true))
                .Where(PnDxUtility.IsOutput)
                .Select(builder.CreateDtoWithPartners)
                .Where(dto => dto != null)
                .ToList();
        }

        /// <summary>The CPU of the name among those whose interfaces share a subnet with an interface of the receiver CPU; null when none has it.</summary>
        public ICoreObject GetSenderCpu(string senderCpuName, ICoreObject receiverCpu)
        {
            IConfigObject receiver = receiverCpu?.GetConfigObject();
            if (receiver == null || string.IsNullOrEmpty(senderCpuName))
            {
                return null;
            }
            foreach (IConfigObject receiverInterface in NavigationUtilities.GetInterfaceSubmodules(receiver).Cast<IConfigObject>().Where(i => i != null))
            {
                foreach (IConfigObject other in NavigationUtilities.GetConnectedInterfaces(receiverInterface).Cast<IConfigObject>().Where(i => i != null))
                {
                    ICoreObject cpu = NavigationUtilities.GetCpu(other.CoreObject);
                    if (cpu != null && !Equals(cpu, receiverCpu) && AttributeUtilities.GetName(cpu) == senderCpuName)
                    {
                        return cpu;
                    }
                }
            }
            return null;
        }
    }
}
