/*
 * A global context element without a details object. The B-signature sum, debug text and instance
 * signatures are supplied ready-made to the constructor and returned unchanged, whereas
 * GlobalContextElement derives them lazily from details. HasDetails is false and reading Details
 * throws, so callers must test HasDetails first.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.Safety.Common.Qualifiers;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using WiringRestrictionsEnum = Siemens.Welrator.Safety.Interface.WiringRestrictionsEnum;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
  internal class GlobalContextElementLight : GlobalContextElementBase
  {
    public GlobalContextElementLight(IQualifiersConvert qualifiersConvert,
      GlobalContextNodeType type,
      GlobalContextDirectionType directionType,
      IGlobalContextLocalAccessSubRecordBase accessSubRecord,
      int bSignatureValue,
      string bSignatureDebug,
      IInterfaceValue value,
      IEnumerable<int> instanceBSignatures,
      WiringRestrictionsEnum restrictions,
      long macroId,
      ICallAndAccessTreeFactory callAndAccessTreeFactory,
      IInterfaceValue additionalValue)
      : base(type, directionType, accessSubRecord, value, qualifiersConvert, macroId, callAndAccessTreeFactory, additionalValue)
    {
      // No argument is checked here, so null instance signatures or debug text are stored and
      // returned as given.
      InstanceBSignatures = instanceBSignatures;
      Restrictions = restrictions;
      BSignatureValue = bSignatureValue;
      BSignatureDebug = bSignatureDebug;
    }

    public override WiringRestrictionsEnum Restrictions { get; }

    public override int BSignatureValue { get; }

    public override string BSignatureDebug { get; }

    public override IEnumerable<int> InstanceBSignatures { get; }

    /// <summary>
    /// Callers rely on this false value to avoid the throwing Details getter below.
    /// </summary>
    public override bool HasDetails => false;

    public override IGlobalContextElementDetails Details
    {
      get { throw new InvalidOperationException("This global context has no details. Access HasDetails before."); }
    }

  }
}
