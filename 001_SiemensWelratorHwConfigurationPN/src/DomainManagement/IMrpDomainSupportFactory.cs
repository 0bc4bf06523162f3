/*
 * Declares a factory that returns the IDifferentMrpDomainSupported object for one interface
 * submodule.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
    internal interface IMrpDomainSupportFactory
    {
        IDifferentMrpDomainSupported GetDifferentMrpDomainSupported(IConfigBase interfaceSubmodule);
    }
}
