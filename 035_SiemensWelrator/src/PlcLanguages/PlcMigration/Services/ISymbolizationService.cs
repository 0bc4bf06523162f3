using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.PlcMigration.Services
{
    /// <summary>
    /// Service that can symbolize and desymbolize migration locations.
    /// </summary>
    [PublicUse]
    public interface ISymbolizationService
    {
        /// <summary>
        /// Changes absolute accesses to block calls into symbolic operands.
        /// </summary>
        /// <param name="block">The corresponding block.</param>
        /// <param name="sourceProgrammBlocksFolder">The location of the source block.</param>
        /// <param name="accessSymbolizer">The symbolizer.</param>
        void Symbolize(IBlock block, ICoreObject sourceProgrammBlocksFolder, IAccessModifier accessSymbolizer);

        /// <summary>
        /// Changes block calls into absolute accesses.
        /// </summary>
        /// <param name="block">The corresponding block.</param>
        /// <param name="instructionInfoService">The instruction info service to get informations of calls.</param>
        /// <param name="accessDesymbolizer">The desymbolizer.</param>
        /// <param name="blockMappingService">The block mapping service.</param>
        void Desymbolize(ICodeBlock block, IInstructionInfoService instructionInfoService, IAccessModifier accessDesymbolizer, IBlockMappingService blockMappingService);
    }
}
