using System;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Interface.FOM
{
  /// <summary>
  /// Interface is used in FGCompileUnit, FGCodeBlock and FGProgram to describe whether the unit compiled and the time of compiling.
  /// You can use it to determine whether the unit/block or the units/blocks of the program are up to date.
  /// </summary>
  /// <code>
  /// //Example of use:
  /// CompileResult result = buildOrderManager.Compile(throwExceptionForUncritical);
  /// if (result.SystemState == CompileStateSystem.Critical){
  ///   return;
  /// }
  /// //SystemState can be only Warning or Critical, therefore when the compilation is e.g. successful the code above will not be entered.
  /// if (fprogram.AssociatedObject.Unlocked.Value == true)
  /// {
  ///   return CreateOpenSessionQuestionIfParentIsNotEditable(model, currentSession, fprogram, fObject, warningConsistencyMessage, isRecursiveAdd, criticalMessagesFilter, propertiesFilter);
  /// }
  /// else if (CompileStateHelper.HasToBeCompiled(fprogram.Compiled, fprogram.CompileTime) || forceCheckProgramConsistency)
  /// {
  ///   return true;
  /// }
  /// </code>
  public interface IFCompileStates
  {
    /// <summary>
    /// Read together with CompileTime to decide whether the unit has to be compiled again, as the
    /// example above shows.
    /// </summary>
    bool Compiled { get; }

    [KeyClassified(ProtectionCategory.Value)]
    DateTime CompileTime { get; set; }

    [KeyClassified(ProtectionCategory.Value)]
    uint OverallSignature { get; set; }

    /// <summary>
    /// Signed under confidential know-how protection only from version 1_00_06_00 onward.
    /// </summary>
    [DigitalSignValidRange(Protection = KnowHowProtectionTagType.Confidential, MinimumVersion = 1_00_06_00)]
    uint CalculateFccValue(IFailsafeSignatureService failsafeSignatureService);
  }
}
