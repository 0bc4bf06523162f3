/*
 * A generic attributed element whose identity value and type name both come from the source's
 * ident data, so a source without an ident makes either one throw
 * FunctionalSignatureCalculationException.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal class AttributedDefaultFunctionalElement<TSource> : AttributedBaseFunctionalElement<TSource> 
        where TSource : class, ISourceElement
    {
        public AttributedDefaultFunctionalElement(ICodeBlockFunctionalElement parent, IFSignatureFactory fSignatureFactory) : base(parent, fSignatureFactory)
        {}

        /// <summary>
        /// Throws instead of falling back to the empty signature value when no ident is present;
        /// only the neutral and proxy elements use that empty value.
        /// </summary>
        protected override Calculation.IFSignatureValue IdentityValue
        {
            get
            {
                if (!SourceData.HasIdent)
                {
                    throw new FunctionalSignatureCalculationException("DefaultElement " + Name + " has no ident to create an identityvalue");
                }
                return SourceData.IdentDataAccess.GetIdentityValue();
            }
        }

        protected override string GetTypeSpecificationName(TSource sourceData)
        {
            if (!sourceData.HasIdent)
            {
                throw new FunctionalSignatureCalculationException(string.Format("LocalDataElement {0} has no ident to create a type based name", SourceData.GateType));
            }

            // The FE type name goes through the base helper GetFProgramWideUniqueName rather than
            // being returned unchanged.
            return GetFProgramWideUniqueName(sourceData.IdentDataAccess.FETypeName);
        }
        
        public override void Visualize(Visualization.IVisualizer visualizer, int level)
        {
            visualizer.Visualize(this, level);
        }
    }
}
