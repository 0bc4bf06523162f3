using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockLookup;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Controller
{
    /// <summary>
    /// BlockLocator
    /// </summary>
    [CLSCompliant(false)]
    public class BlockLocator : IBlockLocator
    {
        /// <summary>
        /// The reference to the block service
        /// </summary>
        private readonly IBlockService m_BlockService;

        /// <summary>
        /// Initializes a new instance of the <see cref="BlockLocator"/> class.
        /// </summary>
        /// <param name="service">The service.</param>
        /// <exception cref="System.ArgumentNullException">
        /// service
        /// </exception>
        public BlockLocator(IBlockService service)
        {
            // The block service must be given; a null service throws at construction time, not on
            // the first lookup.
            m_BlockService = service ?? throw new ArgumentNullException(nameof(service));
        }

        /// <summary>
        /// Tries to find the block by name.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="name">The name.</param>
        /// <returns>The block</returns>
        public ICoreObject FindByName(ICoreObject target, string name)
        {
            // BlockClass.Undefined is passed, so the search looks for the name in every block
            // class.
            return m_BlockService.FindBlockByName(target, BlockClass.Undefined, name);
        }

    }
}
