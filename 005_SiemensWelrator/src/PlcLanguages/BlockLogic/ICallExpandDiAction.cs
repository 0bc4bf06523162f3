/*
 * Declares copy-in and copy-out hooks, plus EN and ENO queries keyed by compile unit id and call
 * info uid.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  public interface ICallExpandDiAction
  {
    void OnCopyIn(CallParameterExpandDiActionParams parameters);

    void OnCopyOut(CallParameterExpandDiActionParams parameters);

    bool HasDisabledEno(int compileUnitId, int callInfoUid);

    bool HasDisabledEn(int compileUnitId, int callInfoUid);
  }
}
