/*
 * Declares know-how protection support for functional signatures. It invalidates stored know-how
 * information of F-blocks and offers two consistency checks of a plain source block for user
 * know-how protection, one also given diverse module bit addresses. On convert, it upgrades an
 * F-CPU's persisted consistency data from a given data version.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.SignatureService.FunctionalSignature.Entities.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    interface IFunctionalSignatureKhpSupport
    {
        void InvalidateKnowHowInformation(System.Collections.Generic.IEnumerable<IFBlock> fBlocks);
        bool IsConsistentForUserKnowHowProtection(IFPlainSourceBlock fPlainSourceBlock, Interface.FOM.SafetyDiversity.IDiverseModuleBitAddresses diverseModuleBitAddresses);
        bool IsPlainCodedConsistentForUserKnowHowProtection(IFPlainSourceBlock plainSourceBlock);
        void UpdateKhpConsistencyPersistenceToLatestVersionOnConvert(IFCpu fCpu, KnowHowProtectedFunctionalSignatureDataVersion fromVersion);
    }
}
