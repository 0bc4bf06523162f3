/*
 * Declares one parameterless bool query on whether different Mrp domains are supported.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
    internal interface IDifferentMrpDomainSupported
    {
        bool IsDifferentMrpDomainSupported();
    }
}
