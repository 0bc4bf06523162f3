/*
 * Hands a fixed list of six assembly file names to AssemblyIterator.CheckSignatureOfAssemblySet on
 * a thread-pool task, so Check returns at once.
 */
using Siemens.Automation.Signature;

namespace Siemens.Welrator.Lang.BlockInterface.Core
{
    static class CheckEnvironment
    {
        public static void Check()
        {


            string[] files = { "Siemens.Simatic.Lang.BlockInterface.dll", 
                "Siemens.Simatic.Lang.BlockLogic.dll", 
                "Siemens.Simatic.Lang.BlockEditorFrame.dll",
                "Siemens.Simatic.Lang.MC7Codegenerator.dll",
                "Siemens.Simatic.Lang.PlusOptimizer.dll",
                "Siemens.Simatic.Hwcn.Basics.dll"};

            // The task is neither awaited nor stored, so callers get no result and any exception
            // stays on the task.
            System.Threading.Tasks.Task.Run(() =>
            {
                AssemblyIterator.CheckSignatureOfAssemblySet(files);
            });
        }
    }
}
