/*
 * Calculates the system signature over a functional element tree that the caller must supply.
 * DetermineSignature gets the tree, clears all earlier system signature values, recalculates them
 * and reports whether the calculation succeeded. Unlike the functional determiner, nothing is
 * written to or reset on the CPU. In debug mode, timing points are dumped on both outcomes.
 */
using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    internal class PlainSystemSignatureDeterminer : BaseSignatureDeterminer
    {
        public PlainSystemSignatureDeterminer(IPlainFunctionalSignatureBlFactory blFactory,
             IFCpu cpu, ISourceAnalyzer sourceAnalyzer, IFProgramFETree fProgramFeTree, bool debugMode) : base(blFactory, cpu, sourceAnalyzer, debugMode)
        {
            // A null tree is rejected here, whereas the functional determiner accepts one.
            if (fProgramFeTree == null)
            {
                throw new ArgumentNullException("fProgramFeTree");
            }
            m_FProgramFeTree = fProgramFeTree;
        }

        public override bool DetermineSignature(out IFProgramFETree fProgramFeTree)
        {
            if (DebugMode)
            {
                AddMeasuringPoint("--Start determining plain system signature");
            }

            fProgramFeTree = GetOrCreateFeTree();
            if (DebugMode)
            {
                AddMeasuringPoint("spent for creating the functional element tree");
            }

            // Only values of type SystemSignature are cleared; signatures of other types already
            // on the tree stay in place for the calculation.
            m_BlFactory.GetFSignatureFactory().ResetSignatures(FSignatureType.SystemSignature);

            if (CalculateSystemSignatures(fProgramFeTree, FSignatureTypeGroup.SystemSignature))
            {
                if (DebugMode)
                {
                    AddMeasuringPoint("spent for calculating the signatures");
                    DumpMeasurements();
                }
                return true;
            }
            // On failure, the method reports false and leaves the signatures on the CPU untouched.
            if (DebugMode)
            {
                AddMeasuringPoint("spent for calculating the signatures erroneously");
                DumpMeasurements();
            }
            return false;
        }
    }
}
