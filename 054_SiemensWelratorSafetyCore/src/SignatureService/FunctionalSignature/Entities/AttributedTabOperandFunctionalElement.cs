namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    using System;

    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;

    /// <summary>
    /// FE for tab operands
    /// </summary>
    /// <typeparam name="TSource">Instruction which defines the tab operand</typeparam>
    internal class AttributedTabOperandFunctionalElement<TSource>
      : AttributedMacroFunctionalElement<TSource>, ISubstitute
      where TSource : class, ISourceElement
    {
        ///<summary>
        /// Initializes a new instance of the <see cref="AttributedTabOperandFunctionalElement{TSource}" /> class.
        ///</summary>
        ///<param name="parentElement">Parent FE</param>
        /// <param name="fSignatureFactory">The FSignatureFactory.</param>
        public AttributedTabOperandFunctionalElement(ICodeBlockFunctionalElement parentElement, IFSignatureFactory fSignatureFactory)
          : base(parentElement, fSignatureFactory)
        {
        }

        ///<summary>
        ///Element which shall be used for FSignature calculation
        ///</summary>
        public IFunctionalElement SubstitutedElement { get; set; }

        ///<summary>
        ///  <c>false</c> since tab operands never have sideeffects
        ///</summary>
        public override bool HasImpact
        {
            // Overrides the macro rule, so a tab operand has no impact even when it has an ident.
            get
            {
                return false;
            }
        }

        ///<summary>Create a name for this FE</summary>
        ///<param name="sourceData">source data of this FE</param>
        ///<returns>type specification name</returns>
        protected override string GetTypeSpecificationName(TSource sourceData)
        {
          // Uses the element-unique name instead of the macro's identifier-based format.
          return this.GetFElementUniqueName(sourceData);
        }

        ///<summary>
        /// Calls the Visualize method of the IVisualizer interface using me as a parameter
        ///</summary>
        ///<param name="visualizer">The visualizer.</param>
        ///<param name="level">The level.</param>
        public override void Visualize(IVisualizer visualizer, int level)
        {
            // A null visualizer is rejected before dispatch.
            if (visualizer == null)
                throw new ArgumentNullException("visualizer");

            visualizer.Visualize(this as BaseFunctionalElement, level);
        }
    }
}
