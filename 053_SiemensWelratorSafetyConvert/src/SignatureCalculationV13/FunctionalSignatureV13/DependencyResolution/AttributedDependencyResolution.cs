/*
 * Skips dependency resolution for placeholder elements. An element that carries TSource
 * attribution but has no SourceData is left untouched, and every other element goes through the
 * base resolution. Resolution of a whole tree starts at its root with no parent.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution
{
    internal class AttributedDependencyResolution<TSource, TConn>
        : BaseDependencyResolution
        where TSource : class, ISourceElement, ISourceElementConnections<TConn>
    {
        public AttributedDependencyResolution(
            Resolver.Factories.IDependencyResolverFactory drFactory)
            : base(drFactory)
        {
        }

        #region IDependencyResolution Members

        public override void ResolveDependencies(IFProgramFETree tree)
        {
            // The cast throws InvalidCastException if the tree is not also an
            // IContainerFunctionalElement.
            ResolveElement(null, (IContainerFunctionalElement)tree);
        }

        public override void ResolveElement(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            var attributed = fElement as IAttributedFunctionalElement<TSource>;
            // Returning here also skips the element's children, because the base method resolves
            // children as its first step.
            if (attributed != null && attributed.SourceData == null)
            {
                return; //nothing to do PlaceHolder
            }
            base.ResolveElement(parentFElement, fElement);
        }

        #endregion
    }
}
