/*
 * Decides which binary type a code block download targets and which types stay passive, from the
 * download information's advanced simulation and virtual PLC flags. The choice is made once in the
 * constructor, and the two overrides return the stored values.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus
{
    internal class MultiBinaryTransformHandling : MultiBinaryDefaultHandling
    {
        #region Private Data Members

        private PlusBinaryType m_ActiveBinaryType;
        /// <summary>
        /// Across the active type and this array, each of the three binary types appears exactly
        /// once.
        /// </summary>
        private PlusBinaryType[] m_PassiveBinaryTypes;

        #endregion

        #region Constructor

        public MultiBinaryTransformHandling(IBlock codeBlock, VelvoTroDownloadInformation plcDownloadInformation) : base(codeBlock)
        {
            if (plcDownloadInformation == null)
            {
                throw new ArgumentNullException("plcDownloadInformation");
            }
            SetBinaryTypes(plcDownloadInformation.IsAdvancedSimulationDownload, plcDownloadInformation.IsVirtualPlcDownload);
        }

        #endregion

        #region Overrides of MultiBinaryDefaultHandling

        public override PlusBinaryType GetActiveBinaryType()
        {
            return m_ActiveBinaryType;
        }

        /// <summary>
        /// Returns the same array instance on every call.
        /// </summary>
        public override PlusBinaryType[] GetPassiveBinaryTypes()
        {
            return m_PassiveBinaryTypes;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Both flags set is rejected with NotSupportedException, and neither set means a regular
        /// download. For example, isVPlcDownload true with the other flag false gives active
        /// Virtual and passive Regular and AdvancedSimulation.
        /// </summary>
        private void SetBinaryTypes(bool isAdvancedSimulationDownload, bool isVPlcDownload)
        {
            if (isAdvancedSimulationDownload && isVPlcDownload)
            {
                throw new NotSupportedException("A simulation of a VPLC is currently not possible! ");
            }

            if (isAdvancedSimulationDownload)
            {
                m_ActiveBinaryType = PlusBinaryType.AdvancedSimulation;
                m_PassiveBinaryTypes = new[] {PlusBinaryType.Regular, PlusBinaryType.Virtual};
            }
            else if (isVPlcDownload)
            {
                m_ActiveBinaryType = PlusBinaryType.Virtual;
                m_PassiveBinaryTypes = new[] { PlusBinaryType.Regular, PlusBinaryType.AdvancedSimulation };
            }
            else
            {
                m_ActiveBinaryType = PlusBinaryType.Regular;
                m_PassiveBinaryTypes = new[] { PlusBinaryType.AdvancedSimulation, PlusBinaryType.Virtual };
            }
        }

        #endregion
    }
}
