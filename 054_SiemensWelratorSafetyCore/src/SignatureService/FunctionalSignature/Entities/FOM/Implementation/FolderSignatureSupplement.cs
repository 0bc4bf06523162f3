/*
 * Computes a folder's offline signature as a CRC aggregate over the functional signatures of the
 * plain blocks found anywhere below the folder. GetRelevantPlainBlocks takes the signature
 * supplement of every IFBlock in BlocksDeep. GetPlainBlocksForCalculation narrows these to blocks
 * used in the F program, checks that all of them are usable, and sorts them by name.
 * RecalculateFolderSignature stores the result in the value object held by the base class and
 * returns that object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Implementation
{
    internal class FolderSignatureSupplement :
        FolderSignatureSupplementBase, IFolderSignatureSupplement
    {
        public FolderSignatureSupplement(IFolder fObject)
            : base(fObject)
        {
        }

        public bool ProvidesFolderSignature => SatisfiesFolderSignaturePreconditions && GetRelevantPlainBlocks().Any();

        /// <summary>
        /// Repeats the base preconditions except the folder depth limit. It also needs at least one
        /// block below the folder that is used in the F program.
        /// </summary>
        public bool IsFolderSignatureRelevant =>
            FObject.Cpu.TypeInformation.IsPlus && FObject.HasParentFolder &&
            FObject.IsInsideFolder(FailsafeProgramFolderType.Blocks) is false &&
            GetRelevantPlainBlocks().Any(t => t.FObject.UsedInFProgram);

        public string HashName => ComputeSha256(FObject.Name);

        public IFSignatureValue<uint> RecalculateFolderSignature()
        {
            m_FolderSignatureValue.Value = CalculateFolderSignatureValue();
            return m_FolderSignatureValue;
        }

        private uint CalculateFolderSignatureValue()
        {
            // A folder without any plain block below it, or one that fails a precondition, gets 0.
            if (!ProvidesFolderSignature)
            {
                return 0;
            }

            var crcAggregator = GetPlainBlocksForCalculation()
                .Select(block => block.FunctionalSignature);

            return crcAggregator.AggregateCrc();
        }

        internal IEnumerable<IBlockSignatureSupplement> GetPlainBlocksForCalculation()
        {
            // Materialised with ToList so that the All check and the later sort use the same
            // snapshot of the blocks.
            var validBlocks =
                GetRelevantPlainBlocks()
                    .Where(block => block.FObject.UsedInFProgram)
                    .ToList();

            // Every block must have a signature value and be either up to date or an organisation
            // block whose compile state is PreConditionsInvalid. If even one block fails, the
            // whole set is dropped instead of just that block.
            if (!validBlocks
                .All(block =>
                    block.FunctionalSignature.HasValue
                    && (block.FObject.IsUpToDate ||
                        block.FObject is IFOrganisationBlock && block.FObject.CompileState ==
                        ChangeState.PreConditionsInvalid)))
            {
                return Enumerable.Empty<IBlockSignatureSupplement>();
            }

            // The ordinal comparison fixes the aggregation order independent of culture. For
            // example, "B" sorts before "a" because the code unit 0x42 is less than 0x61.
            return validBlocks.OrderBy(block => block.FObject.Name,  StringComparer.Ordinal);
        }

        private IEnumerable<IBlockSignatureSupplement> GetRelevantPlainBlocks()
        {
            return FObject.BlocksDeep
                .OfType<IFBlock>()
                .Select(fBlock => fBlock.GetSupplement<IBlockSignatureSupplement>());
        }
    }
}
