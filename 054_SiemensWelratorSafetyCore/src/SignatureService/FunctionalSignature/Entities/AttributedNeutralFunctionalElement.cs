namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;

    /// <summary>
    /// Functional element which represents an Neutral 
    /// </summary>
    /// <typeparam name="TSource">Source element of the element</typeparam>
    internal class AttributedNeutralFunctionalElement<TSource>
      : AttributedBaseFunctionalElement<TSource>, IUnconnectedParameterBased
      where TSource : class, ISourceElement
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AttributedNeutralFunctionalElement{TSource}" /> class.
        /// </summary>
        /// <param name="parent">The parent functional element.</param>
        /// <param name="fSignatureFactory">The FSignatureFactory.</param>
        public AttributedNeutralFunctionalElement(ICodeBlockFunctionalElement parent, IFSignatureFactory fSignatureFactory)
          : base(parent, fSignatureFactory)
        {
        }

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
    /// <returns>
    /// string containing the FSignature compatible type specification name
    /// </returns>
        protected override string GetTypeSpecificationName(TSource sourceData)
          {
          // A neutral element always gets an empty type specification, so every neutral element
          // gets the same type specification whatever its position or data.
          return string.Empty;
        }

        /// <summary>
        /// Calls the Visualize method of the IVisualizer interface using me as a parameter
        /// </summary>
        /// <param name="visualizer">The visualizer.</param>
        /// <param name="level">The level.</param>
        public override void Visualize(IVisualizer visualizer, int level)
        {
          // No null check here; a null visualizer fails at this call.
          visualizer.Visualize(this as BaseFunctionalElement, level);
        }
    }
}
