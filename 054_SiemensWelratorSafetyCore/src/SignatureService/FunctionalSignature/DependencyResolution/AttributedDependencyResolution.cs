/*
 * Resolves dependencies like the base traversal, but first checks that any element expecting a
 * source of type TSource has one attached. ResolveDependencies starts the walk at the tree root
 * with no parent. Every element then passes through the override of ResolveElement, because the
 * base hands this instance to each resolver.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using System.Diagnostics;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution
{    
    /// <summary>
    /// Dependency resolution used in element creation
    /// </summary>
    class AttributedDependencyResolution<TSource, TConn> : BaseDependencyResolution 
        where TSource : class, ISourceElement, ISourceElementConnections<TConn> 
    {        
        public AttributedDependencyResolution(IDependencyResolverFactory drFactory) : base(drFactory)
        {            
        }

        /// <summary>
        /// The tree object must also be a container element; otherwise the cast throws
        /// InvalidCastException. The root is resolved with a null parent.
        /// </summary>
        public override void ResolveDependencies(IFProgramFETree tree)
        {                        
            //Resolve the tree
            ResolveElement(null, (IContainerFunctionalElement)tree);            
        }
        
        public override void ResolveElement(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            //Element expects a source but none is attached
            if (fElement is IAttributedFunctionalElement<TSource> sourcedElement && sourcedElement.SourceData == null)
            {
                // Debug.Fail only acts in debug builds. In either build the return skips this
                // element and its whole subtree, because the base traversal is never reached.
                Debug.Fail("Not supported.");
                return;
            }                    
            
            base.ResolveElement(parentFElement, fElement);
        }
    }
}
