using System.Threading.Tasks;
using Siemens.Automation.Signature;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Provides check logic for the environment.
    /// </summary>
    public class CheckEnvironment
    {
        /// <summary>
        /// Provides the check algorithm.
        /// </summary>
        public static void Check()
        {
            // signature checks of other files may be added here.
            var files = new string[] { "Siemens.Simatic.Lang.BlockInterface.dll", "Siemens.Simatic.Lang.BlockLogic.dll", "Siemens.Simatic.Lang.BlockEditorFrame.dll", "Siemens.Simatic.Lang.MC7Codegenerator.dll", "Siemens.Simatic.Lang.PlusOptimizer.dll",
                //Siemens.Simatic.Hwcn.Basics.dll is needed to access HwAddress.ByteUnit in hwcn shared style code and should therefore also checked
                "Siemens.Simatic.Hwcn.Basics.dll"};
            // The check runs on a thread-pool task that is not awaited. Check therefore returns at
            // once, and the caller never sees the outcome.
            Task.Run(() => AssemblyIterator.CheckSignatureOfAssemblySet(files));
        }
    }
}
