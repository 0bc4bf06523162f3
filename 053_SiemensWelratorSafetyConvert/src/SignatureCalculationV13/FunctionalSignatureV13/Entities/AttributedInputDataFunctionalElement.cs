/*
 * Models an input data element. Its identity comes from the ident data, and its type name is the
 * variable name passed through GetFProgramWideUniqueName. F-module usage is read directly from the
 * ident, with no detector: only a simple access that points at F-periphery counts, and then
 * exactly one module is returned, the one that access names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal class AttributedInputDataFunctionalElement<TSource> : AttributedReferenceObjectOwnerFunctionalElement<TSource>, IIOModuleUsage
        where TSource : class, ISourceElement
    {
        public AttributedInputDataFunctionalElement(ICodeBlockFunctionalElement parent, IFSignatureFactory fSignatureFactory) : base(parent, fSignatureFactory)
        {}

        protected override Calculation.IFSignatureValue IdentityValue
        {
            get
            {
                if (!SourceData.HasIdent)
                {
                    throw new FunctionalSignatureCalculationException("LocalDataElement " + Name + " has no ident to create an identityvalue");
                }
                return SourceData.IdentDataAccess.GetIdentityValue();
            }
        }

        protected override string GetTypeSpecificationName(TSource sourceData)
        {
            if (!sourceData.HasIdent)
            {
                throw new FunctionalSignatureCalculationException(string.Format("LocalDataElement {0} has no ident to create a type based name", sourceData.GateType));
            }
            // Keyed on VariableName rather than FETypeName, as in the output element.
            return GetFProgramWideUniqueName(sourceData.IdentDataAccess.VariableName);
        }

        /// <summary>
        /// The three checks short-circuit in order, so the cast to ISimpleAccessIdentDataAccess
        /// runs only after HasIdent and IsSimpleAccess are both true.
        /// </summary>
        bool IIOModuleUsage.UsesFModule
        {
            get { return SourceData.HasIdent && SourceData.IdentDataAccess.IsSimpleAccess && ((ISimpleAccessIdentDataAccess)SourceData.IdentDataAccess).IsFPeriphery; }
        }

        IEnumerable<IFModule> IIOModuleUsage.UsedFModules
        {            
            get 
            {
                // Repeats the UsesFModule test so that the two members always agree. It returns a
                // one-item list when the test holds and an empty sequence otherwise, never null.
                if (SourceData.HasIdent && SourceData.IdentDataAccess.IsSimpleAccess && ((ISimpleAccessIdentDataAccess)SourceData.IdentDataAccess).IsFPeriphery)
                {
                    return new List<IFModule>() { ((ISimpleAccessIdentDataAccess)SourceData.IdentDataAccess).UsedFModule };
                }
                return Enumerable.Empty<IFModule>();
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
