/*
 * Contract resolving dependencies for a whole F-program tree, or for a single element within its
 * parent container.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution
{
    internal interface IDependencyResolution
    {
        void ResolveDependencies(IFProgramFETree tree);
        void ResolveElement(IContainerFunctionalElement parentFElement, IFunctionalElement fElement);
    }
}
