/*
 * Computes an F-CPU's overall signature offline from project data. Each used fail-safe block,
 * except system info DBs and the meta information DB, contributes a "name/CRC" entry. The entries
 * are sorted, concatenated and run through CRC32. The result does not depend on the connection or
 * caching arguments.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using System;

namespace Siemens.Welrator.Safety.Core.SignatureService.OverallSignature
{
    internal class OfflineOverallSignatureCalculator : OverallSignatureCalculatorBase
    {
        /// <summary>
        /// Calculates the signature of the Fcpu offline
        /// </summary>
        /// <returns>signature of the Fcpu</returns>
        public override uint Calculate(IFObject cpu, bool useCachingIfPossible = true)
        {
            return Calculate(cpu, null, useCachingIfPossible);
        }

        public override uint Calculate(IFObject cpu, IFailsafeConnection connection, bool useCachingIfPossible = true)
        {
            // Resets the entry list so that entries from earlier calls do not carry into this one.
            // This reset runs before the type check.
            InitializeMember();

            if (!(cpu is IFCpu))
            {
                throw new InvalidOperationException("no offline cpu");
            }

            foreach (IFBlock fBlock in ((IFCpu)cpu).FailsafeProgram.UsedFBlocks)
            {
                if (!(fBlock.FBlockExtension is IFSystemInfoDb) && !IsMetaInfoDb(fBlock))
                {
                    // Example: a block with absolute name FB1 and CRC 4711 adds the entry
                    // "FB1/4711".
                    AddStringToSortedList(BuildCrcString(fBlock.AbsoluteName, fBlock.BlockCrc.Crc));
                }
            }

            return Crc32.Calc(BuildOverAllString().ToCharArray());
        }

        private bool IsMetaInfoDb(IFBlock block)
        {
            return block.FBlockExtension.BlockName == BlockName.MetaInformationDb;
        }
    }
}
