/*
 * Callback type that receives the SAC of a jump judged to be long.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.LongJumpCollector
{
  public delegate void OnLongJumpAction(uint sacOfLongJmp);
}
