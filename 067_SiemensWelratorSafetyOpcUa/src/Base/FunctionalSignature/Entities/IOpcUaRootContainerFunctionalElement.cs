/*
 * Extends a container functional element with a generic lookup that returns the OPC UA specific
 * container element of the requested type T.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;

namespace Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature.Entities
{
    internal interface IOpcUaRootContainerFunctionalElement : IContainerFunctionalElement
    {
        T GetOpcUaSpecificContainerFunctionalElement<T>() where T : IOpcUaGeneralContainerFunctionalElement;
    }
}
