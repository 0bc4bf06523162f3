/*
 * Starts a background signature check of a fixed set of library assemblies.
 */
using System.Threading.Tasks;
using Siemens.Automation.Signature;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
  static class CheckEnvironment
  {
    public static void Check()
    {
      var filenames = new[]
      {
        "Siemens.Simatic.Lang.BlockInterface.dll",
        "Siemens.Simatic.Lang.BlockLogic.dll",
        "Siemens.Simatic.Lang.BlockEditorFrame.dll",
        "Siemens.Simatic.Lang.MC7Codegenerator.dll",
        "Siemens.Simatic.Lang.PlusOptimizer.dll", // expect availability for safety languages. will throw if its missing.
        "Siemens.Simatic.Hwcn.Basics.dll",
      };

      // The task is not awaited, so Check returns at once and any exception stays on the task.
      Task.Run(() => AssemblyIterator.CheckSignatureOfAssemblySet(filenames));
    }
  }
}
