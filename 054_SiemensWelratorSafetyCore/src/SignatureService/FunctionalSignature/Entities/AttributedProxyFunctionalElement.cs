namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
  using System;
  using System.Collections.Generic;

  using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Operations.Relations;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts;
  using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
  using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
  using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;

  /// <summary>
  /// This element represents an element which collects elements for general functional signature calculation
  /// It acts as a proxy for an element which has a FSignature. 
  /// There may be elements with the same element name and function type with partially different signatures.
  /// Without them being distinguishable at the time where the signature is needed for calculation this proxy can be used.
  /// It can collect the relation relevant data from all elements of this "looking identical" group
  /// and combines it to one common signature for the whole group.
  /// This signature must have the same type (InsideRelevant) as the elements for which is the proxy.
  /// It is needed as a parent to buil up the block structur for block calc (in CollectElement for each of the elements where this signature is needed)
  /// structural FSignatureCalcOperations with OperandTypeData.SubstitutedElement of this element shall use the FSignature of this element for RelationInfo.OperandInfo
  /// in all other cases the FSignature of the original element shall be used only this one shall be added to the calculation 
  /// in the relation operation we also need the right type specification names, which must also be delegatet to the original element, thats why this proxy shall implement ISubstitute)
  /// </summary>
  /// <typeparam name="TSource"></typeparam>
  internal class AttributedProxyFunctionalElement<TSource>
    : AttributedBaseFunctionalElement<TSource>, ISubstitute ,IFSignatureCalculatableElement, IFSignatureCalculationPartProvider, IFSignatureCalculationDataProvider, IFEFSignatureCalculationDataProvider
    where TSource : class, ISourceElement
  {
    #region ctor

    /// <summary>
    /// Initializes a new instance of the <see cref="AttributedProxyFunctionalElement{TSource}" /> class.
    /// </summary>
    /// <param name="parent">The parent functional element.</param>
    /// <param name="fSignatureFactory">The FSignatureFactory.</param>
    public AttributedProxyFunctionalElement(ICodeBlockFunctionalElement parent, IFSignatureFactory fSignatureFactory)
      : base(parent, fSignatureFactory)
    {
    }
    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the element for which this proxy shall be used
    /// </summary>
    /// <value>
    /// The substituted element.
    /// </value>
    public IFunctionalElement SubstitutedElement { get; set; }

    /// <summary>
    /// Gets the f signatures container.
    /// </summary>
    /// <value>
    /// The f signatures container.
    /// </value>
    public override IFSignatureContainer FSignatures
    {
      // SubstitutedElement must be set before this is read; there is no null check, so an unset
      // proxy fails on first access.
      get
      {
        // The proxy has no signature container of its own; it always returns the container of the
        // element it stands for.
        return this.SubstitutedElement.FSignatures;
      }
    }
    #endregion
    #region AttributedBaseFunctionalElement<TSource> overrides

    /// <summary>
    /// find a type specfication as name for a functional element
    /// Normally the name of a FE is derived from the name of its block and its index within the block
    /// To keep the FSignature stable even if side effect code is added or removed the names of FEs shall
    /// only depend on things with no impact to the functional behavior
    /// So the name - or more precisely type specification - of a FE is chosen with the following priority:
    /// - connected global variable name (GateType.GlobalDataAccess) (not FALLBACK_DATA_TYPE_NAME or TYPE.... 
    ///   these will never be obtained by calling GetTypeSpecificationName)
    /// - "NEUTRAL"
    /// - "UNDEFINED" fallback
    /// A type specification name shall only contain alphanumeric chars - any other char shall be converted to '_'
    /// </summary>
    /// <param name="sourceData">the source data as defined by byte 2,3 in docu</param>
    /// <returns>string containing the FSignature compatible type specification name</returns>
    protected override string GetTypeSpecificationName(TSource sourceData)
    {
        // The name comes from the proxy's own source data, not from the substituted element.
        return this.GetFElementUniqueName(sourceData);
    }
    #endregion AttributedBaseFunctionalElement<TSource> overrides

    #region IFSignatureCalculationPartProvider Members
    /// <summary>
    /// Gets the list signature part.
    /// </summary>
    /// <returns></returns>
    IFSignaturePart IFSignatureCalculationPartProvider.GetListSignaturePart()
    {
        // Every signature part is taken from the substituted element, so it must implement
        // IFSignatureCalculationPartProvider or the cast throws.
        return ((IFSignatureCalculationPartProvider)SubstitutedElement).GetListSignaturePart();
    }


    IFSignaturePart IFSignatureCalculationPartProvider.GetImpactSignaturePart()
    {
        return ((IFSignatureCalculationPartProvider)SubstitutedElement).GetImpactSignaturePart();
    }

    /// <summary>
    /// Gets the f signature part by identity type.
    /// </summary>
    /// <param name="sigType">Type of the sig.</param>
    /// <returns></returns>
    IFSignaturePart IFSignatureCalculationPartProvider.GetFSignaturePart(FSignatureType sigType)
    {
        // The signature type is passed through unchanged.
        return ((IFSignatureCalculationPartProvider)SubstitutedElement).GetFSignaturePart(sigType);
    }

    /// <summary>
    /// Gets the identity part for given IdentityType.
    /// </summary>
    /// <param name="identityType">The identity type.</param>
    /// <returns>
    /// part with the FSignature for the corresponding IdentityType, 
    /// null if the FSignature have no data for the corresponding IdentityType.
    /// </returns>
    IFSignaturePart IFSignatureCalculationPartProvider.GetIdentityPart(IdentityType identityType)
    {
        // Can return null when the substituted element has no data for this identity type.
        return ((IFSignatureCalculationPartProvider)SubstitutedElement).GetIdentityPart(identityType);
    }

    /// <summary>
    /// Test if the FSignature has the given identityType.
    /// </summary>
    /// <param name="identityType">The identity type.</param>
    /// <returns>true if the FSignature has the identityType, otherwise false</returns>
    bool IFSignatureCalculationPartProvider.HasIdentityPart(IdentityType identityType)
    {
        return ((IFSignatureCalculationPartProvider)SubstitutedElement).HasIdentityPart(identityType);
    }

    #endregion IFSignatureCalculationPartProvider Members


    /// <summary>
    /// Positions, negation value and operation type all come from the substituted element, so the
    /// proxy sits at its position in any calculation.
    /// </summary>
    uint IFEFSignatureCalculationDataProvider.GetGlobalReferencePosition()
    {
        // The substituted element must implement IFEFSignatureCalculationDataProvider or the cast
        // throws.
        return ((IFEFSignatureCalculationDataProvider)SubstitutedElement).GetGlobalReferencePosition();
    }

    uint IFEFSignatureCalculationDataProvider.GetFirstUsagePosition()
    {
        return ((IFEFSignatureCalculationDataProvider)SubstitutedElement).GetFirstUsagePosition();   
    }

    uint IFEFSignatureCalculationDataProvider.NegationValue
    {
        get { return ((IFEFSignatureCalculationDataProvider)SubstitutedElement).NegationValue; }
    }

    uint IFEFSignatureCalculationDataProvider.OpType
    {
        get { return ((IFEFSignatureCalculationDataProvider)SubstitutedElement).OpType; }
    }

    uint IFEFSignatureCalculationDataProvider.PositionID
    {
        get { return ((IFEFSignatureCalculationDataProvider)SubstitutedElement).PositionID; }
    }

    #region IFSignatureCalculationDataProvider Members

    /// <summary>
    /// Returns the relevant signatures.
    /// </summary>
    /// <param name="fSignatureTypeGroup">The type of the f signature.</param>
    /// <returns>An IEnumerable of IFSignature</returns>
    IEnumerable<IFSignature> IFSignatureCalculationDataProvider.GetRelevantSignatures(FSignatureTypeGroup fSignatureTypeGroup)
    {
      // Reads the container directly, the same container the FSignatures property returns.
      return this.SubstitutedElement.FSignatures.GetRelevantSignatures(fSignatureTypeGroup);
    }

    #endregion IFSignatureCalculationDataProvider Members

    /// <summary>
    /// The calculation runs on the substituted element, so a proxy call changes that element's
    /// signatures and not signatures held by the proxy.
    /// </summary>
    bool IFSignatureCalculatableElement.PerformCalculate(IFSignatureCalculatorFactory fSignatureCalculatorFactory, FSignatureTypeGroup fSignatureTypeGroup)
    {
      // The substituted element must implement IFSignatureCalculatableElement or the cast throws.
      return ((IFSignatureCalculatableElement)this.SubstitutedElement).PerformCalculate(fSignatureCalculatorFactory, fSignatureTypeGroup);
    }


    /// <summary>
    /// Calls the Visualize method of the IVisualizer interface using me as a parameter
    /// </summary>
    /// <param name="visualizer">The visualizer.</param>
    /// <param name="level">The level.</param>
    public override void Visualize(IVisualizer visualizer, int level)
    {
      // Visualized as the proxy itself, not as the substituted element.
      visualizer.Visualize(this as BaseFunctionalElement, level);
    }
  }
}
