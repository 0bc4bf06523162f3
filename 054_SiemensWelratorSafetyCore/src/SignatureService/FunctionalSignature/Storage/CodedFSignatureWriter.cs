/*
 * Writes the signatures calculated for a fail-safe program back into the program and CPU model, or
 * clears them. Storing runs in a fixed order: it first recalculates and stores the actual safety
 * hardware signature, then the functional hardware signature together with the per-block values
 * the hardware calculator returns, then the software, communication address and overall
 * signatures. Finally it walks the element tree runtime group by runtime group, storing each
 * group, organisation block and block signature. The system signature is stored by a separate
 * call. Reset zeroes the program- and CPU-level values and the user blocks selected by origin,
 * role and protection.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.HardwareData.Functional;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage
{
    internal class CodedFSignatureWriter : BaseFSignatureWriter
    {
        private readonly IFailsafeSignatureServiceFactory m_FailsafeSignatureServiceFactory;
        private readonly IModuleFunctionalHardwareSignatureCalculator m_FunctionalHardwareSignatureCalculator;
        private readonly ICodedTree m_CodedTree;

        public CodedFSignatureWriter(
            IFailsafeSignatureServiceFactory failsafeSignatureServiceFactory,
            IModuleFunctionalHardwareSignatureCalculator functionalHardwareSignatureCalculator,
            ICodedTree codedTree,
            IFailsafeDevSetting devSetting
            ) : base(devSetting)
        {
            m_FailsafeSignatureServiceFactory = failsafeSignatureServiceFactory ?? throw new System.ArgumentNullException(nameof(failsafeSignatureServiceFactory));
            m_FunctionalHardwareSignatureCalculator = functionalHardwareSignatureCalculator ?? throw new System.ArgumentNullException(nameof(functionalHardwareSignatureCalculator));
            m_CodedTree = codedTree ?? throw new System.ArgumentNullException(nameof(codedTree));
        }

        public override void StoreCalculatedSystemSignature(IFProgram fProgram, IFProgramFETree fProgramFeTree)
        {
            // Only the overall system signature is written here; all other values are written by
            // StoreCalculatedFunctionalSignatures.
            StoreSystemSignature(fProgram, fProgramFeTree.CalculatedSignatures.OverallSystemSignature.GetValue<uint>());
        }

        public override void StoreCalculatedFunctionalSignatures(IFProgram fProgram, IFProgramFETree fProgramFeTree)
        {
            // Both hardware signatures are calculated here from the CPU and the coded tree, not
            // taken from fProgramFeTree.CalculatedSignatures like the values that follow.
            CalculateAndStoreShsActual(fProgram);
            StoreAllFhwSignatures(fProgram);
            StoreFSWSignature(fProgram, fProgramFeTree.CalculatedSignatures.SoftwareFunctionalSignature.GetValue<uint>());
            StoreCommunicationAddressSignature(fProgram, fProgramFeTree.CalculatedSignatures.CommunicationAdressSignature.GetValue<uint>());
            StoreOverallSignature(fProgram, fProgramFeTree.CalculatedSignatures.OverallFunctionalSignature.GetValue<uint>());

            // Blocks are reached through the element tree, so only blocks present in it get a new
            // value. StoreBlockFSignature checks locked know-how protected blocks instead of
            // writing them.
            foreach (var runtimegroupFE in fProgramFeTree)
            {
                StoreRuntimegroupFSignature(runtimegroupFE.Runtimegroup, runtimegroupFE.RuntimegroupSignature.GetValue<uint>());

                foreach (var fobFE in runtimegroupFE)
                {
                    // Organisation block signatures are written directly, without the
                    // write-protection check that StoreBlockFSignature applies.
                    StoreFobSignature(fobFE);

                    foreach (var blockFE in fobFE)
                    {
                        StoreBlockFSignature(blockFE);
                    }
                }
            }
        }

        public override void ResetStoredSignatures(IFProgram fProgram)
        {
            // The six program- and CPU-level values set by the two store methods are all zeroed
            // here.
            StoreSystemSignature(fProgram, ResetValue);
            StoreShsActual(fProgram, ResetValue);
            StoreFHWSActual(fProgram, ResetValue);
            StoreCommunicationAddressSignature(fProgram, ResetValue);
            StoreFSWSignature(fProgram, ResetValue);
            StoreOverallSignature(fProgram, ResetValue);

            foreach (var runtimegroup in fProgram.Runtimegroups)
            {
                StoreRuntimegroupFSignature(runtimegroup, ResetValue);
            }

            // Only user blocks are reset, and only those that are not from a library or kit, are
            // not organisation blocks and are not locked know-how protected. Each is reset
            // together with its instance data blocks.
            var sourceForResetFs = new List<IFBlockExtension>(fProgram.GetAllFExtensionBlocks().Where((extension) =>
                extension.Group == BlockGroup.AllUserBlocks &&
                extension.Origin != BlockOrigin.Library &&
                extension.Origin != BlockOrigin.Kit &&
                extension.Role != BlockMainRole.OrganisationBlock &&
                !extension.IsPlainCodeBlockUserKnowHowProtectedAndLocked));

            foreach (var blockExtension in sourceForResetFs)
            {
                ResetBlockFSignatureWithIDBs(blockExtension.FBlock);
            }

        }

        private void CalculateAndStoreShsActual(IFProgram fProgram)
        {
            // A calculator is created from the factory on each call, bound to the coded tree held
            // by this writer.
            var shsCalculator = m_FailsafeSignatureServiceFactory.CreateSafetyHardwareSignatureCalculator(m_CodedTree);
            var shsActual = shsCalculator.Calculate(fProgram.FCpu, true);

            StoreShsActual(fProgram, shsActual);
        }

        private void StoreOverallSignature(IFProgram fProgram, uint valueToStore)
        {
            fProgram.OverallSignature = valueToStore;
        }

        private void StoreSystemSignature(IFProgram fProgram, uint valueToStore)
        {
            fProgram.OverallSystemSignature = valueToStore;
        }

        private void StoreFSWSignature(IFProgram fProgram, uint valueToStore)
        {
            fProgram.FCpu.FunctionalSoftwareSignatureActual = valueToStore;
        }

        private void StoreCommunicationAddressSignature(IFProgram fProgram, uint valueToStore)
        {
            fProgram.FCpu.CommunicationAddressSignature = valueToStore;
        }

        private void StoreAllFhwSignatures(IFProgram fProgram)
        {
            // Besides the total value, the calculator returns a signature per block through the
            // out dictionary. Each one is written straight into that block's supplement, bypassing
            // the write-protection check.
            var fhw = m_FunctionalHardwareSignatureCalculator.CalculateForAllModules(fProgram.FCpu, m_CodedTree, out IDictionary<IFBlock, uint> fhwBlockSignatures);

            foreach (var block in fhwBlockSignatures.Keys)
            {
                SetBlocksFSignature(block, fhwBlockSignatures[block]);
            }

            StoreFHWSActual(fProgram, fhw);
        }

        private void StoreShsActual(IFProgram fProgram, uint valueToStore)
        {
            fProgram.FCpu.SystemHardwareSignatureActual = valueToStore;
        }

        private void StoreFHWSActual(IFProgram fProgram, uint valueToStore)
        {
            fProgram.FCpu.FunctionalHardwareSignatureActual = valueToStore;
        }

        private void StoreRuntimegroupFSignature(IFRuntimegroup runtimegroup, uint valueToStore)
        {
            // Runtime groups without an overall signature are skipped on both store and reset, so
            // nothing is written for them.
            if (runtimegroup.HasOverallSignature)
            {
                runtimegroup.OverallSignature = valueToStore;
            }
        }

        private void StoreFobSignature(IFobFunctionalElement fobFunctionalElement)
        {
            var sig = fobFunctionalElement.FOrganisationBlock.GetSupplement<Siemens.Welrator.Safety.Interface.SignatureService.IBlockSignatureSupplement>();
            sig.FunctionalSignature.Value = fobFunctionalElement.FobSignature.GetValue<uint>();
        }
    }
}
