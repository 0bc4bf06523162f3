using System;
using Siemens.Automation.Basics;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Block.BlockSubsystem;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Target.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentServiceProvider
{
    /// <summary>
    /// Provides not-by-default required dependencies
    /// which are used by the BlockSubsystem.
    /// </summary>
    internal sealed class BlockSubsystemContainer : IRequiredServices
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <exception cref="ArgumentNullException">Thrown if any of the arguments is null.
        /// </exception>
        public BlockSubsystemContainer(IWorkingContext wc,
                                       ITargetInfo targetInfo)
        {
            if (wc == null)
                throw new ArgumentNullException("wc");
            if (targetInfo == null)
                throw new ArgumentNullException("targetInfo");
            m_Wc = wc;
            TargetInfo = targetInfo;
        }

        #region IRequiredServices Members

        #region TargetInfo

        public ITargetInfo TargetInfo { get; private set; }

        #endregion TargetInfo

        #region BlockService

        /// <summary>
        /// Provides the BlockService instance as it represents the BlockLogic domain service.
        /// </summary>
        /// <value>Will not return null.</value>
        /// <exception cref="InvalidOperationException">The underlying
        /// IWorkingContext does not provide the BlockService.</exception>
        public IBlockService BlockService
        {
            get
            {
                // Fetched once from the working context and cached; there is no locking.
                return m_BlockService
                            ?? (m_BlockService = m_Wc.GetCommonService<IBlockService>()
                       );
            }
        }

        #endregion BlockService

        #endregion IRequiredServices Members

        #region Implementation Data

        private readonly IWorkingContext m_Wc;

        private IBlockService m_BlockService;

        #endregion Implementation Data
    }
}
