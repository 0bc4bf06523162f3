/*
 * Supplies the IDependencyResolver to use for one given functional element.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver.Factories
{
   using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;

   internal interface IDependencyResolverFactory
   {
      IDependencyResolver GetDependencyResolver(IFunctionalElement fElement);
   }
}
