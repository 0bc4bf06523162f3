using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Blocks.DOL
{
    /// <summary>
    /// Implementation of <see cref="ICommonServices"/> required by DOL.
    /// </summary>
    internal sealed class CommonServices : ICommonServices
    {
        private readonly DlcLocater m_DlcLocater;

        public CommonServices(DlcLocater dlcLocater)
        {
            m_DlcLocater = dlcLocater;
        }

        /// <summary>
        /// Get and GetCommonService both resolve through the same locater.
        /// </summary>
        public T Get<T>() where T : class
        {
          return m_DlcLocater.GetCommonService<T>();
        }

        public T GetCommonService<T>() where T : class
        {
          return m_DlcLocater.GetCommonService<T>();
        }

        /// <summary>
        /// Gets the feedback service
        /// </summary>
        /// <remarks>Provided here to have hard factory methods and to comply with <see cref="ICommonServices"/>.</remarks>
        IFeedbackService ICommonServices.Feedback => Get<IFeedbackService>();

        /// <summary>
        /// Gets the settings service provider
        /// </summary>
        /// <remarks>Provided here to have hard factory methods and to comply with <see cref="ICommonServices"/>.</remarks>
        ISettingsService ICommonServices.Settings => Get<ISettingsService>();

        /// <summary>
        /// Gets the block service.
        /// </summary>
        /// <remarks>Provided here to have hard factory methods and to comply with <see cref="ICommonServices"/>.</remarks>
        IBlockService ICommonServices.BlockService => Get<IBlockService>();
    }
}
