/*
 * A macro element whose functional and system identity values are both looked up from the source
 * data through the library identifier accessor. It always counts as global, and it has impact only
 * when the source carries an ident.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal class AttributedMacroFunctionalElement<TSource> : AttributedLibElementFunctionalElement<TSource> 
       where TSource : class, ISourceElement
    {

        public AttributedMacroFunctionalElement(ICodeBlockFunctionalElement parent,
            ILibIdentifierAccessor libIdentifierAccessor, IFSignatureFactory fSignatureFactory)
            : base(parent, libIdentifierAccessor, fSignatureFactory)
        {
        }

        protected override Calculation.IFSignatureValue IdentityValue
        {
            get
            {
                return LibIdentifierAccessor.GetMacroFunctionalIdentifier(SourceData);
            }
        }

        protected override IFSignatureValue SystemIdentityValue
        {
            get { return LibIdentifierAccessor.GetMacroSystemVersionIdentifier(SourceData); }
        }

        public override bool HasImpact
        {
            get
            {
                return SourceData.HasIdent;
            }
        }

        protected override string GetTypeSpecificationName(TSource sourceData)
        {
            // Builds MacroIdentifier_overflow_SrcType_DestType, with the overflow flag written as
            // 1 or 0. For example, identifier X on an overflow gate with source type A and
            // destination type B gives X_1_A_B. Unlike the data elements, no ident is needed.
            return string.Format("{0}_{1}_{2}_{3}", sourceData.MacroIdentifier, sourceData.IsOverflowGate ? "1" : "0", sourceData.SrcType, sourceData.DestType);
        }

        public override bool IsGlobal
        {
            get { return true; }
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
