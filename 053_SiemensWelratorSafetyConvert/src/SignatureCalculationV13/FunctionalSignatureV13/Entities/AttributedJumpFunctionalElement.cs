/*
 * Treats a jump as a macro element that never has impact and is always global, and supplies the
 * target label name that jump signature calculation needs. The target is the ident's variable name
 * when there is one. A masked element whose underlying gate is a plain jump gets a fixed block-end
 * label, and anything else yields an empty string.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal class AttributedJumpFunctionalElement<TSource> : AttributedMacroFunctionalElement<TSource>, IJumpFSignatureCalculationDataProvider
        where TSource : class, ISourceElement
    {
        public AttributedJumpFunctionalElement(ICodeBlockFunctionalElement parent,
            ILibIdentifierAccessor libIdentifierAccessor, IFSignatureFactory fSignatureFactory) 
            : base(parent, libIdentifierAccessor, fSignatureFactory)
        {
        }

        /// <summary>
        /// Overrides the macro rule, where impact follows HasIdent, so a jump contributes no impact
        /// whether or not it has an ident.
        /// </summary>
        public override bool HasImpact
        {
            get { return false; }
        }

        public override bool IsGlobal
        {
            get { return true; }
        }

        string IJumpFSignatureCalculationDataProvider.TargetLabelName
        {
            get
            {
                if (SourceData.HasIdent)
                {
                    return SourceData.IdentDataAccess.VariableName;
                }

                var maskedSourceElement = SourceData as IMaskedSourceElement;
                if (maskedSourceElement != null &&
                    maskedSourceElement.UnderlyingGateType == GateType.Jump)
                {
                    // local jump, have to connect to the block end
                    return "BlockEndAE4711BC0C414F09A05BE5FA909BEF9B";
                }
                    
                // Returns an empty string rather than null when neither case applies, so callers
                // always receive a string.
                return string.Empty;
            }
        }

        public override void Visualize(Visualization.IVisualizer visualizer, int level)
        {
            if (visualizer == null)
            {
                throw new ArgumentNullException(nameof(visualizer));
            }
            visualizer.Visualize(this, level);
        }
    }
}
