/*
 * Reuses the whole external dependency signature calculation and changes only how a block's UDT
 * references are gathered; every other part, seed and ordering is inherited unchanged.
 */
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    internal class PlainSystemSignatureExternalDependencyCalculatorV1 : PlainSystemSignatureExternalDependencyCalculatorV0
    {
        public PlainSystemSignatureExternalDependencyCalculatorV1(IDiverseModuleBitAddresses diverseModuleBitAddresses) : base(diverseModuleBitAddresses)
        {
        }

        /// <summary>
        /// Takes the V1 legacy UDT list and removes duplicates within it before appending the UDTs
        /// of interface members; a UDT found in both sequences is still added twice.
        /// </summary>
        protected override IEnumerable<IUdt> GetAllUdts(IFCodeBlock plainCodeBlock)
        {
            return plainCodeBlock.UsedReferences(BlockReferenceType.Udts, false).LegacyForPlainSystemSignatureCalculatorV1_UdtsWithoutStructuredTagAccessReference.Distinct().Concat(plainCodeBlock.BlockInterface.AllMembers.Where(t => t.AreYouA(DataMemberContext.IsUdtInstance)).Select(t => t.Udt));
        }
    }
}
