/*
 * Declares a collection that takes ICallExpandDiAction entries through Add and exposes the same
 * hook and query signatures as each entry.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  public interface ICallExpandDiActionList
  {
    void Add(ICallExpandDiAction callExpandDiAction);

    void OnCopyIn(CallParameterExpandDiActionParams parameters);

    void OnCopyOut(CallParameterExpandDiActionParams parameters);

    bool HasDisabledEno(int compileUnitId, int callInfoUid);

    bool HasDisabledEn(int compileUnitId, int callInfoUid);
  }
}
