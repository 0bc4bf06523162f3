/*
 * Publishes the general font settings as a DLC service. GetService answers only requests for
 * IGeneralFontSettings. The first such request creates one GeneralFontSettings from the settings
 * and feedback services given to the constructor, and every later request returns that same
 * instance.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.GeneralFontSettings
{
    #region using statements

    using System;
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.CommonServices.SettingsService;

    #endregion using statements

    [Dlc(Id = GeneralFontSettingsIds.Id)]
    internal class GeneralFontSettingsDlc : IServiceProvider
    {
        public GeneralFontSettingsDlc(ISettingsService settingsService, IFeedbackService feedbackService)
        {
            m_SettingsService = settingsService ?? throw new ArgumentNullException(nameof(settingsService));
            m_FeedbackService = feedbackService ?? throw new ArgumentNullException(nameof(feedbackService));
        }

        public object GetService(Type serviceType)
        {
            // Requests for any other service type return null.
            if (serviceType == typeof(IGeneralFontSettings))
            {
                return Instance;
            }

            return null;
        }

        /// <summary>
        /// Lazy initialization
        /// </summary>
        private GeneralFontSettings Instance
        {
            get
            {
                // The null-coalescing assignment creates the instance only on first access and
                // stores it for reuse.
                return m_Instance ?? (m_Instance = new GeneralFontSettings(m_SettingsService, m_FeedbackService));
            }
        }

        private readonly ISettingsService m_SettingsService;
        private readonly IFeedbackService m_FeedbackService;
        private GeneralFontSettings m_Instance;
    }
}
