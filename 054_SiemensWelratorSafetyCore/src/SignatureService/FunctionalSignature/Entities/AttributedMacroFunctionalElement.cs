namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    using System;

    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;

    ///<summary>Attributed macro functional element</summary>
    internal class AttributedMacroFunctionalElement<TSource>
      : AttributedLibElementFunctionalElement<TSource>
      where TSource : class, ISourceElement
    {
        ///<summary>
        ///Initializes a new instance of the <see cref="AttributedMacroFunctionalElement{TSource}"/> class
        ///</summary>
        ///<param name="parent">Parent FE</param>
        ///<param name="fSignatureFactory">SignatureFactory</param>
        public AttributedMacroFunctionalElement(ICodeBlockFunctionalElement parent, IFSignatureFactory fSignatureFactory)
      : base(parent, fSignatureFactory)
        {
        }

        ///<summary>
        ///  <c>true</c> if the marco has system ios
        ///</summary>
        public override bool HasImpact
        {
            // A macro counts as having impact only through its ident; a macro without an ident is
            // treated as free of side effects.
            get // as long as we do not have sideeffects in FSignatures
            {
                // Tab operands derive from this class but override this to false.
                return SourceData.HasIdent; // as a macro it should have relevant valueholdertargets or -sources
            }
        }

        ///<summary>create a type name for this FE</summary>
        ///<param name="sourceData">source data of this FE</param>
        ///<returns>local element based name</returns>
        protected override string GetTypeSpecificationName(TSource sourceData)
        {
            // for macros type specification name must include all relevant data
            return string.Format(
              "{0}_{1}_{2}_{3}",
              sourceData.MacroIdentifier,
              sourceData.EnoIsEnabled ? "1" : "0",
              sourceData.SrcType,
              sourceData.DestType);
        }

        /// <summary>
        /// Always true for macros, unlike the base rule, which needs an ident with global or simple
        /// access.
        /// </summary>
        public override bool IsGlobal
        {
            get
            {
                return true;
            }
        }

        ///<summary>
        /// Calls the Visualize method of the IVisualizer interface using me as a parameter
        ///</summary>
        ///<param name="visualizer">The visualizer.</param>
        ///<param name="level">The level.</param>
        public override void Visualize(IVisualizer visualizer, int level)
        {
            // Same null guard as the base class, repeated because this override replaces it.
            if (visualizer == null)
                throw new ArgumentNullException("visualizer");

            visualizer.Visualize(this as BaseFunctionalElement, level);
        }
    }
}
