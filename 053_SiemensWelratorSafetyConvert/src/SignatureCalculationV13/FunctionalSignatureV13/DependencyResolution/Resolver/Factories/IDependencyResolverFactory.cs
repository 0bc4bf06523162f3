/*
 * Factory contract choosing the dependency resolver to use for a given functional element.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver.Factories
{
    internal interface IDependencyResolverFactory
    {
        IDependencyResolver GetDependencyResolver(IFunctionalElement fElement);
    }
}
