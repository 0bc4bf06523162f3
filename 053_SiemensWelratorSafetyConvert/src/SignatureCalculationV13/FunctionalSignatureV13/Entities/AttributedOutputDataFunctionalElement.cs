/*
 * Models an output data element. Its identity comes from the ident data and throws when there is
 * none. The type name falls back to the gate type text when no ident exists; otherwise it is the
 * variable name passed through GetFProgramWideUniqueName. F-module usage is read directly from the
 * ident: only a simple F-periphery access counts, and it yields its single named module.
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
    internal class AttributedOutputDataFunctionalElement<TSource> : AttributedReferenceObjectOwnerFunctionalElement<TSource>, IIOModuleUsage
       where TSource : class, ISourceElement
    {
        public AttributedOutputDataFunctionalElement(ICodeBlockFunctionalElement parent, IFSignatureFactory fSignatureFactory) : 
            base(parent, fSignatureFactory)
        {
        }

        protected override Calculation.IFSignatureValue IdentityValue
        {
            get
            {
                if (!SourceData.HasIdent)
                {
                    throw new FunctionalSignatureCalculationException("OutputDataElement " + Name + " has no ident to create an identityvalue");
                }
                return SourceData.IdentDataAccess.GetIdentityValue();
            }
        }

        protected override string GetTypeSpecificationName(TSource sourceData)
        {
            if (!sourceData.HasIdent)
            {
                // Unlike the input element, a missing ident is not an error here; the gate type's
                // ToString value is used as the name instead.
                return sourceData.GateType.ToString();
            }
            return GetFProgramWideUniqueName(sourceData.IdentDataAccess.VariableName);
        }

        public override void Visualize(Visualization.IVisualizer visualizer, int level)
        {
            if (visualizer == null)
            {
                throw new ArgumentNullException(nameof(visualizer));
            }
            visualizer.Visualize(this, level);
        }

        bool IIOModuleUsage.UsesFModule
        {
            get { return SourceData.HasIdent && SourceData.IdentDataAccess.IsSimpleAccess && ((ISimpleAccessIdentDataAccess)SourceData.IdentDataAccess).IsFPeriphery; }
        }

        IEnumerable<IFModule> IIOModuleUsage.UsedFModules
        {            
            get 
            {
                // Uses the same three-step short-circuit as UsesFModule, so the cast happens only
                // for simple accesses. The result is a one-item list or an empty sequence, never
                // null.
                if (SourceData.HasIdent && SourceData.IdentDataAccess.IsSimpleAccess && ((ISimpleAccessIdentDataAccess)SourceData.IdentDataAccess).IsFPeriphery)
                {
                    return new List<IFModule>() { ((ISimpleAccessIdentDataAccess)SourceData.IdentDataAccess).UsedFModule };
                }
                return Enumerable.Empty<IFModule>();
            }
        }
    }
}
