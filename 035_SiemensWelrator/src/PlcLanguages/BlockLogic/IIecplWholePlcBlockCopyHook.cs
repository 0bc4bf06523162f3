using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for plugging a custom implementation for copying while WholePLCBlockCopyExtension is in Execute phase.
    /// </summary>
    [PublicUse]
    public interface IIecplWholePlcBlockCopyHook
    {
        /// <summary>
        /// Called while WholePLCBlockCopyExtension is in Execute phase.
        /// </summary>
        /// <param name="sourceObject">The source object.</param>
        /// <param name="targetObject">The target object.</param>
        /// <param name="copyContext">The copy context.</param>
        void OnCopy(ICoreObject sourceObject, ICoreObject targetObject, ICopyContext copyContext);
    }
}
