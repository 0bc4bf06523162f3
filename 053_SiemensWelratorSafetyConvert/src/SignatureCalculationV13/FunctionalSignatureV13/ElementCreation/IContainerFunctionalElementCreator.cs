/*
 * Contract producing a container functional element of a given group kind and name beneath a
 * parent container, using the supplied element factory.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal interface IContainerFunctionalElementCreator
    {
        IContainerFunctionalElement GetContainerFunctionalElement(GroupFEType groupFeType, IFunctionalElementFactory functionalElementFactory, string name, IContainerFunctionalElement parentContainerFunctionalElement);
    }
}
