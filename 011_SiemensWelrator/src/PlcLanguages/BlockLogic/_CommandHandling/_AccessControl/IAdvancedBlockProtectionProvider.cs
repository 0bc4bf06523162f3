using Siemens.Automation.AdvancedProtection;

namespace Siemens.Welrator.PlcLanguages.BlockLogic._CommandHandling._AccessControl {
    /// <summary>
    /// Ergänzt IBlockProtectionProvider um Advanced Protection Features
    /// </summary>
    internal interface IAdvancedBlockProtectionProvider : IBlockProtectionProvider {
        /// <summary>
        /// Service for the advanced protection features added to basic block protection.
        /// </summary>
        IAdvancedProtectionService AdvancedProtectionService { get; }
    }
}
