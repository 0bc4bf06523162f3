using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver;

/// <summary>
///     A base class for dependency resolving of attributed functional elements.
/// </summary>
internal abstract class AttributedBaseDependencyResolver<TSource, TConn> : BaseDependencyResolver where TSource : class, ISourceElement, ISourceElementConnections<TConn>
{
    protected AttributedBaseDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory):base(feFactory, fSignatureFactory, fSignaturePartFactory){}
    #region dependency resolving

    /// <summary>
    ///     Resolve self part of fElement. Notice that resolving data store might involve other elements in parentFElement
    /// </summary>
    /// <param name="parentFElement">parent containing fElement</param>
    /// <param name="fElement">to resolve</param>
    public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
    {
        // The null check runs before the type test, so a null parent throws even when fElement
        // carries no source attributes and would otherwise be skipped.
        if (parentFElement == null)
        {
            throw new ArgumentNullException("parentFElement");
        }

        // Elements that are not attributed with TSource, including a null fElement, fall through
        // silently and no hook runs. The same filter guards every resolve step below.
        if (fElement is IAttributedFunctionalElement<TSource> attributedFunctionalElement)
        {
            // Hard cast: the parent must be a code block element, or an InvalidCastException is
            // thrown before the hook runs.
            AttributedResolveSelf((ICodeBlockFunctionalElement)parentFElement, attributedFunctionalElement);
        }
    }

    /// <summary>
    ///     Resolve input parts of fElement as only in this element they have all their information
    /// </summary>
    /// <param name="fElement"></param>
    public override void ResolveInputs(IFunctionalElement fElement)
    {
        if (fElement is IAttributedFunctionalElement<TSource> attributedFunctionalElement)
        {
            AttributedResolveInputs(attributedFunctionalElement);
        }
    }

    /// <summary>
    ///     Resolve output parts of fElement as only in this element they have all their information
    /// </summary>
    /// <param name="fElement"></param>
    public override void ResolveOutputs(IFunctionalElement fElement)
    {
        if (fElement is IAttributedFunctionalElement<TSource> attributedFunctionalElement)
        {
            AttributedResolveOutputs(attributedFunctionalElement);
        }
    }

    /// <summary>
    ///     Resolve in-out part of fElement.
    /// </summary>
    public override void ResolveInOuts(IFunctionalElement fElement)
    {
        // The in-out hook gets no element, so an override cannot reach the element that passed
        // this check.
        if (fElement is IAttributedFunctionalElement<TSource>)
        {
            AttributedResolveInOuts();
        }
    }

    /// <summary>
    ///     Define content for signature of fElement. Notice that here can depend on resolved values of depended elements
    /// </summary>
    /// <param name="fElement"></param>
    public override void DefineSignatureContents(IFunctionalElement fElement)
    {
        if (fElement is IAttributedFunctionalElement<TSource> attributedFunctionalElement)
        {
            AttributedDefineSignatureContents(attributedFunctionalElement);
        }
    }
    #endregion

    /// <summary>
    /// All hooks default to no-ops, so a subclass overrides only the steps its TSource needs.
    /// </summary>
    protected virtual void AttributedResolveSelf(ICodeBlockFunctionalElement parentFElement, IAttributedFunctionalElement<TSource> fElement)
    {
    }

    protected virtual void AttributedResolveInputs(IAttributedFunctionalElement<TSource> fElement)
    {
    }

    protected virtual void AttributedResolveInOuts()
    {
    }

    protected virtual void AttributedResolveOutputs(IAttributedFunctionalElement<TSource> fElement)
    {
    }

    protected virtual void AttributedDefineSignatureContents(IAttributedFunctionalElement<TSource> fElement)
    {
    }
}
