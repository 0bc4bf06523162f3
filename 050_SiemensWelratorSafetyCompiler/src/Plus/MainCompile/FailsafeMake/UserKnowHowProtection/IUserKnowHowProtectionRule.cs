/*
 * Know-how-protection contracts: a coded rule judges one plain source block content and yields a
 * KhpVerificationResult, while a verification runs over a whole sequence of plain trees.
 */
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.UserKnowHowProtection {
  /// <summary>
  /// Ok is fixed at 0, so a default value of this enum reads as Ok; the other two members follow as
  /// 1 and 2.
  /// </summary>
  internal enum KhpVerificationResult {
    //all checks ok
    Ok = 0,
    UnlockNeeded,
    RemoveKhpNeeded
  }

  internal interface IUserKnowHowProtectionCodedRule {
    KhpVerificationResult Check(IPlainSourceBlockContent codeBlock);
    bool ChecksUnLocked { get; }
  }

  internal interface INeedsPlainTree {
    void Set(IPlainTree plainTree);
  }

  internal interface IUserKnowHowProtectionVerification {
    void Verify(IEnumerable<IPlainTree> plainTrees);
  }
}
