/*
 * Walks a functional-element tree depth-first and post-order, asking a resolver factory for a
 * resolver per element and running its steps in a fixed order. The resolver's ResolveChildren
 * receives this object, so recursion into children goes back through ResolveElement, including any
 * override of it. Only after all children are done does the element resolve itself, then its
 * inputs, in-outs, outputs and signature contents. Derived classes decide where the walk starts
 * through ResolveDependencies.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using System;
using static Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components.FunctionalElementTypeIdentificator;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution
{
    /// <summary>
    /// Basic dependency resolution
    /// </summary>
    abstract class BaseDependencyResolution : IDependencyResolution
  {
    public IDependencyResolverFactory DRFactory { get; }

    protected BaseDependencyResolution(IDependencyResolverFactory drFactory)
    {
      // A null factory is rejected here, so ResolveElement can use DRFactory without checks.
      if (drFactory == null)
      {
        throw new ArgumentNullException("drFactory");
      }
      DRFactory = drFactory;
    }

    public abstract void ResolveDependencies(IFProgramFETree tree);

    /// <summary>
    /// Recursive depth-first post-order tree traversal.
    /// </summary>
    /// <param name="parentFElement">Parent element for an element in traversal.</param>
    /// <param name="fElement">An element in traversal.</param>
    public virtual void ResolveElement(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
    {
      // The resolver is picked per element, so each kind of element can resolve in its own way.
      // Passing this lets children re-enter the same, possibly overridden, ResolveElement.
      IDependencyResolver fResolver = DRFactory.GetDependencyResolver(fElement);
      //Children first
      fResolver.ResolveChildren(fElement, this);
      //Parent then
      fResolver.ResolveSelf(parentFElement, fElement);
      // Inputs, in-outs and outputs are resolved only after ResolveSelf has run and all children
      // are finished. DefineSignatureContents comes last, after all of these steps.
      fResolver.ResolveInputs(fElement);
      fResolver.ResolveInOuts(fElement);
      fResolver.ResolveOutputs(fElement);
      fResolver.DefineSignatureContents(fElement);
    }
  }
}
