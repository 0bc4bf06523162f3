/*
 * Finds blocks and library types within one controller target fixed at construction. Each call
 * passes that target on, either to the block service's legacy lookup interface or to
 * PLCLibraryUtilities.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.PLInternal;
    using System;

    internal sealed class BlockFinder : IBlockFinder
    {
        private readonly IBlockService m_BlockService;
        private readonly ICoreObject m_ControllerTarget;

        /// <summary>
        /// Both dependencies are required; null throws ArgumentNullException.
        /// </summary>
        public BlockFinder(IBlockService blockService, ICoreObject controllerTarget)
        {
            if (blockService == null)
            {
                throw new ArgumentNullException(nameof(blockService));
            }

            if (controllerTarget == null)
            {
                throw new ArgumentNullException(nameof(controllerTarget));
            }

            this.m_BlockService = blockService;
            this.m_ControllerTarget = controllerTarget;
        }

        public ICoreObject FindBlockByName(BlockClass type, string name)
        {
            // The block service must also implement IBlockLookupLegacy; if it does not, the cast
            // throws InvalidCastException on every call.
            return ((IBlockLookupLegacy)this.m_BlockService).FindBlockByName(this.m_ControllerTarget, type, name);
        }

        public ICoreObject[] FindLibraryTypeInPlcProgramm(string name)
        {
            return PLCLibraryUtilities.FindLibraryTypeInPlcProgramm(name, this.m_ControllerTarget);
        }
    }
}
