/*
 * Extends the V1 external-dependency signature so that references to a DB of a Udt also feed the
 * CRC, and widens the set of Udts returned for a code block. OnCalculateDbReferences lets the base
 * fold in its own DB references first. It then scrambles in one extra value for each distinct
 * DB-of-Udt reference. GetSignatureForDbOfUdt builds that value from the name in the reverse
 * lookup, the Udt name and a data-block flag.
 */
using BlockReferenceType = global::Siemens.Welrator.Safety.Interface.FOM.BlockReferenceType;
using DataMemberContext = global::Siemens.Welrator.Safety.Interface.FOM.DataMemberContext;
using IFDataBlock = global::Siemens.Welrator.Safety.Interface.FOM.IFDataBlock;
using IUdtReference = global::Siemens.Welrator.Safety.Interface.FOM.IUdtReference;
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    using System.Collections.Generic;
    using System.Linq;
    using FOM;
    using Interface.FOM.FBlockExtensions;
    using Interface.FOM.SafetyDiversity;
    using IFBlockReference = global::Siemens.Welrator.Safety.Interface.FOM.IFBlockReference;
    using IFBlockReferences = global::Siemens.Welrator.Safety.Interface.FOM.IFBlockReferences;
    using IFCodeBlock = global::Siemens.Welrator.Safety.Interface.FOM.IFCodeBlock;
    using IOfflineBlockBase = global::Siemens.Welrator.Safety.Interface.FOM.IOfflineBlockBase;
    using IUdt = global::Siemens.Welrator.Safety.Interface.FOM.IUdt;

    internal class PlainSystemSignatureExternalDependencyCalculatorV2 : PlainSystemSignatureExternalDependencyCalculatorV1
    {
        public PlainSystemSignatureExternalDependencyCalculatorV2(IDiverseModuleBitAddresses diverseModuleBitAddresses)
            : base(diverseModuleBitAddresses)
        {
        }

        protected override uint OnCalculateDbReferences(IDictionary<IOfflineBlockBase, string> reverseLut, IFBlockReferences blockReferences, uint crc)
        {
            // The base result is the starting CRC for the extra values, so base references always
            // go in first; swapping the order changes every resulting signature.
            crc = base.OnCalculateDbReferences(reverseLut, blockReferences, crc);
            // Distinct uses the default equality of the references, so a reference listed twice is
            // scrambled in only once.
            foreach (var udtReference in blockReferences.Where(t => t.IsDbOfUdtReference).Distinct())
            {
                crc = Scramble(GetSignatureForDbOfUdt(udtReference, reverseLut), crc);
            }
            return crc;
        }

        protected override IEnumerable<IUdt> GetAllUdts(IFCodeBlock plainCodeBlock)
        {
            // Combines the top-level Udts used by the block and all their nested children with the
            // Udt of every interface member in the OnUdtInstance context; Distinct keeps a Udt
            // found by both routes from appearing twice.
            return plainCodeBlock.UsedReferences(BlockReferenceType.Udts)
                .TopLevelUdtsWithAllNestedChildrenOfTopLevelUdt
                .Concat(plainCodeBlock.BlockInterface.AllMembers
                    .Where(t => t.AreYouA(DataMemberContext.OnUdtInstance))
                    .Select(t => t.Udt))
                .Distinct();
        }

        private uint GetSignatureForDbOfUdt(IFBlockReference blockAccess, IDictionary<IOfflineBlockBase, string> reverseLut)
        {
            // The seed 37 is part of the signature, and so is the order: lookup name, then Udt
            // name, then data-block flag. The indexer throws KeyNotFoundException if the DB is not
            // in reverseLut.
            var crc = CrcCalc(reverseLut[blockAccess.GetDbOfUDtIfIsDbOfUdtReference()], 37u);

            IUdt instanceOfUdtKnownByDbOfUdt;
            ((IUdtReference)blockAccess).HasUdt(out instanceOfUdtKnownByDbOfUdt);
            crc = CrcCalc(instanceOfUdtKnownByDbOfUdt.Name, crc);
            // Folds in whether the DB is an IFDataBlock, so two DBs with equal names and the same
            // Udt but of different kinds give different CRCs.
            crc = CrcCalc(blockAccess.GetDbOfUDtIfIsDbOfUdtReference() is IFDataBlock, crc);
            return crc;
        }
    }
}
