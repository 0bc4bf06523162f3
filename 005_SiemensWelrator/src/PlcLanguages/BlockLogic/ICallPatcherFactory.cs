/*
 * Declares a factory that returns an ICallPatcher for a given code block.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  internal interface ICallPatcherFactory
  {
    ICallPatcher CreateCallPatcher(ICodeBlock codeBlock);
  }
}
