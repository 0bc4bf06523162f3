/*
 * Declares a factory that builds one IMrpRingParticipant from one interface submodule given as
 * IConfigBase.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.Mrp;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.DomainManagement.Interfaces
{
    internal interface IMrpRingParticipantCreator
    {
        IMrpRingParticipant CreateParticipant(IConfigBase interfaceSubmodule);
    }
}
