/*
 * Allows a data exchange only for blocks with a block extension whose role is
 * CaseOriginBitAssignment or OriginForProgrammingBitMaps; any other block, including one without
 * an extension, is refused.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Openness.DataExchangeChecks
{
    /// <summary>
    /// This class is used to check if a block is automatically generated.
    /// </summary>
    internal class SystemGeneratedExportCheck : IOpnsDataExchangeCheck
    {
        #region members
        private readonly IFBlock m_Block;

        #endregion
        #region constructor
        public SystemGeneratedExportCheck(IFBlock block)
        {
            m_Block = block;
        }

        #endregion
        #region interface implementation

        public bool IsAllowed 
        {
            get
            {
                // FBlockExtension is read only when HasBlockExtension is set, so a block without
                // one returns false without touching it.
                if (m_Block.HasBlockExtension)
                {
                    return m_Block.FBlockExtension.Role.Equals(FBlockExtensions.BlockMainRole.CaseOriginBitAssignment) || m_Block.FBlockExtension.Role.Equals(FBlockExtensions.BlockMainRole.OriginForProgrammingBitMaps);
                }
                return false;
            }
        }
        #endregion
    }
}
