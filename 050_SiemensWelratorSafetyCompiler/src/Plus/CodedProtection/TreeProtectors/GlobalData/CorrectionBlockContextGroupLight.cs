/*
 * Passes all construction data to CorrectionBlockContextGroupBase, then insists that the group
 * carries a CorrectionLabelName identifier. This group offers no details object.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.Trees.Coded;



namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
  internal class CorrectionBlockContextGroupLight : CorrectionBlockContextGroupBase
  {
    public CorrectionBlockContextGroupLight(ICallAndAccessTreeFactory callAndAccessTreeFactory,
      IEnumerable<GlobalContextGroupIdentifier> identifiers, GlobalContextGroupType globalContextGroupType,
      bool containsBlockCalls, uint correctionBlockNumber, IGlobalContextLocalAccessSubRecord callRecord,
      IJumpGlobalContextGroup belongingJump)
        : base(callAndAccessTreeFactory, identifiers, globalContextGroupType, containsBlockCalls,
            correctionBlockNumber, callRecord, belongingJump)
    {
      // Has is queried only after the base constructor has run. A group without a
      // CorrectionLabelName identifier is rejected with ArgumentOutOfRangeException naming the
      // identifiers argument.
      if (!Has(GlobalContextGroupIdentifierType.CorrectionLabelName))
      {
        throw new ArgumentOutOfRangeException(nameof(identifiers), "does not cotain a CorrectionLabelName");
      }
    }

    public override ICorrectionBlockContextGroupDetails Details
    {
      // Every read throws InvalidOperationException, so callers must never ask this group for
      // details.
      get { throw new InvalidOperationException("This CorrectionBlockContextGroupLight"); }
    }
  }


}
