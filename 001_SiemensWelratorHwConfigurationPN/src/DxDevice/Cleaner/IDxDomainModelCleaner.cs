/*
 * Declares one cleanup call that takes an interface submodule domain object and returns nothing.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Cleaner.DomainObject;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Cleaner
{
    internal interface IDxDomainModelCleaner
    {
        void CleanUpCcdxConnectionParticipant(IDxInterfaceSubmoduleDomainObject interfaceSubmodule);
    }
}
