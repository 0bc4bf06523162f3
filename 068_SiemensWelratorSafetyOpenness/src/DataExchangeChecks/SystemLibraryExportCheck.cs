/*
 * Refuses a data exchange for blocks from a system library, either directly through their block
 * extension origin or, for instance data blocks, through the function block they belong to.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Openness.DataExchangeChecks
{
    /// <summary>
    /// This class is used to check if a block has been exported from a system library.
    /// </summary>
    internal class SystemLibraryExportCheck : IOpnsDataExchangeCheck
    {
        #region members
        private readonly IFBlock m_Block;
        #endregion
        #region constructor

        public SystemLibraryExportCheck(IFBlock block)
        {
            m_Block = block;
        }

        #endregion
        #region interface implementation

        public bool IsAllowed => !IsSysLibraryOrSysLibraryIdb(m_Block);

        #endregion

        private bool IsSysLibraryOrSysLibraryIdb(IFBlock block)
        {
            if (block.HasBlockExtension)
            {
                if (block.FBlockExtension.Origin.Equals(FBlockExtensions.BlockOrigin.SystemLibrary))
                {
                    return true;
                }
            }
            // Also reached when an extension with another origin exists: an instance data block
            // with a function block is judged by that block under the same recursive rule.
            if (block is IFInstanceDataBlock instanceDataBlock && instanceDataBlock.HasFunctionBlock)
            {
                return IsSysLibraryOrSysLibraryIdb(instanceDataBlock.FunctionBlock);
            }
            return false;
        }
    }
}
