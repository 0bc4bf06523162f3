using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal
{
  /// <summary>
  /// Finds which operand is wired to an FB call parameter. Call Release when you no longer need the
  /// provider.
  /// </summary>
  public interface IPreWiringInformationProvider
  {
    /// <summary>
    /// Tries to determine the operand that is pre-wired to a parameter of an FB call.
    /// </summary>
    /// <param name="compileUnit">The compile unit containing the call.</param>
    /// <param name="idbUid">The uid of the instance data block of the call.</param>
    /// <param name="parameterName">The name of the call parameter.</param>
    /// <param name="operandIdent">The determined operand.</param>
    /// <returns><c>true</c> if an operand was determined, <c>false</c> otherwise.</returns>
    bool TryDeterminePreWiredOperandOfFbCallParameter(ICompileUnit compileUnit, int idbUid, string parameterName, out IOperand operandIdent);

    /// <summary>
    /// Releases the provider.
    /// </summary>
    void Release();
  }
}
