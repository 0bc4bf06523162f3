using System;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Core.Exceptions;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    /// <summary>
    /// Represents a jump. This is a treated like a macro. The only exception is 
    /// that the jumpLable of a macro impacts a functional signature. Functional elements below
    /// such a jumpLable does not impact a signature on its own. But jump elements do impact the
    /// signature since it does make a difference to which jumpLable this jump points.
    /// </summary>
    /// <typeparam name="TSource">The type of the source data element.</typeparam>
    internal class AttributedJumpFunctionalElement<TSource> : AttributedMacroFunctionalElement<TSource>, IJumpFSignatureCalculationDataProvider where TSource : class, ISourceElement
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AttributedJumpFunctionalElement&lt;TSource&gt;"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="fSignatureFactory">The F signature factory.</param>
        public AttributedJumpFunctionalElement(ICodeBlockFunctionalElement parent, IFSignatureFactory fSignatureFactory)
            : base(parent, fSignatureFactory)
        {
        }
        #endregion Constructor

        #region AttributedBaseFunctionalElement (override)

        /// <summary>
        /// Gets the indicator if a functional signature is calculated for this functional element
        /// or if it only is forwarded an impacts the signature of the control flow element above.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if a FS is calculated, <c>false</c> if not.
        /// </returns>
        public override bool HasImpact => false;

        /// <summary>
        /// Gets the indicator if this element has a global (DB_1) reference or a local (DB_2.input1) reference.
        /// Overrides AttributedBaseCodeBlockFunctionalElement.
        /// </summary>
        public override bool IsGlobal => true;
        #endregion AttributedBaseFunctionalElement (override)

        #region IJumpFSignatureCalculationDataProvider Members

        /// <summary>
        /// Gets the name of the jump target.
        /// </summary>
        string IJumpFSignatureCalculationDataProvider.TargetLabelName 
        { 
            get
            {
                // A jump with an ident targets the label named by its variable.
                if (SourceData.HasIdent)
                {
                    return SourceData.IdentDataAccess.VariableName;
                }
                
                // A masked jump to the block end has no label ident, so it uses this fixed marker;
                // it must not change, or signatures of such jumps change.
                if (SourceData is IMaskedSourceElement && ((IMaskedSourceElement)SourceData).UnderlyingGateType == GateType.BlockEnd)
                {
                    return "BlockEndAE4711BC0C414F09A05BE5FA909BEF9B";
                }

                // Any other jump yields an empty target name rather than failing.
                return string.Empty;
            }
        }

        #endregion IJumpFSignatureCalculationDataProvider Members

        #region Operations

        /// <summary>
        /// Visualizes a AttributedJumpFunctionalElement using a visualizer.
        /// </summary>
        /// <param name="visualizer">The visualizer which renders the functional element data.</param>
        /// <param name="level">The level of the visualized object within the hierarchy.</param>
        public override void Visualize(IVisualizer visualizer, int level)
        {
            // A null visualizer is rejected here so the failure is an argument error instead of a
            // null dereference.
            if (visualizer == null)
            {
                throw new ArgumentNullException(paramName: nameof(visualizer));
            }

            visualizer.Visualize(this, level);
        }
        #endregion Operations
    }
}
