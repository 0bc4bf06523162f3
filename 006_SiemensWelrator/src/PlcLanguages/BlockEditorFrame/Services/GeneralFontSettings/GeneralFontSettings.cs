namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.GeneralFontSettings
{
    #region Using directives

    using System;
    using System.Drawing;
    using System.Drawing.Text;
    using System.Linq;
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.CommonServices.SettingsService;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    #endregion Using directives

    /// <summary>
    /// Reads the text editor font from settings and falls back to the default when the stored
    /// family is unusable.
    /// </summary>
    internal class GeneralFontSettings : IGeneralFontSettings
    {
        /// <summary>
        /// The font family define in index file
        /// </summary>
        private const string c_GeneralSettingsFontFamily = "General/TextEditors/Font/Family";

        /// <summary>
        /// The font size define in index file
        /// </summary>
        private const string c_GeneralSettingsFontSize = "General/TextEditors/Font/Size";

        /// <summary>
        /// Invalid Font FeedbackmessageID
        /// </summary>
        private const string c_InvalidFontFeedbackID = "MSG_FONTFAMILYISNOTVALID";

        /// <summary>
        /// Feedback ServiceID to generate a new Feedback
        /// </summary>
        private const string c_FeedbackServiceID = "BlockEditorFrameFeedback";

        /// <summary>
        /// Invalid Font Feedback Title
        /// </summary>
        private const string c_InvalidFontFeedbackTitleID = "Msg_FontFamilyIsNotValid_Title";

        public GeneralFontSettings(ISettingsService settingsService, IFeedbackService feedbackService)
        {
            m_SettingsService = settingsService ?? throw new ArgumentNullException(nameof(settingsService));
            m_FeedbackService = feedbackService ?? throw new ArgumentNullException(nameof(feedbackService));
        }

        /// <summary>
        /// Gets fontFamily and ignores wrong entry
        /// </summary>
        public string GetFontFamily(bool showErrorMessageBox)
        {
            var fontFamily = m_SettingsService.GetValue<string>(c_GeneralSettingsFontFamily);

            // An invalid family resets the setting, so the default is written back and returned,
            // not just used this once.
            if (!IsFontFamilyInstalledAndValid(fontFamily, showErrorMessageBox))
            {
                m_SettingsService.ResetSettings(c_GeneralSettingsFontFamily);
                fontFamily = m_SettingsService.GetValue<string>(c_GeneralSettingsFontFamily);
            }

            return fontFamily;
        }

        /// <summary>
        /// Gets FontSize.
        /// </summary>
        /// <remarks>
        /// FontSize is of type 'Integer' in index file, wrong values are ignored in Settingsdialog likewise.
        /// </remarks>
        public int GetFontSize()
        {
            return m_SettingsService.GetValue<int>(c_GeneralSettingsFontSize);
        }

        /// <summary>
        /// Checks if the given fontFamily is Installed and Valid.
        /// </summary>
        /// <returns>true if fontFamily is installed and is supported.</returns>
        private bool IsFontFamilyInstalledAndValid(string fontFamilyName, bool showErrorMessageBox)
        {
            // Empty or whitespace names fail without a message box.
            if (string.IsNullOrWhiteSpace(fontFamilyName))
            {
                return false;
            }

            // Installation is checked first; a FontFamily built from an uninstalled name would not
            // be usable for the style check.
            if (IsFontFamilyInstalled(fontFamilyName)
                && IsFontFamilyValid(fontFamilyName))
            {
                return true;
            }

            if (showErrorMessageBox)
            {
                ShowInvalidFontErrorMessageBox(fontFamilyName);
            }

            return false;
        }

        /// <summary>
        /// True if FontFamily is installed.
        /// </summary>
        private static bool IsFontFamilyInstalled(string fontFamilyName)
        {
            using (var installedFontCollection = new InstalledFontCollection())
            {
                // Names compare ignoring case, so "consolas" matches an installed "Consolas".
                return installedFontCollection.Families.Any(a => a.Name.Equals(fontFamilyName, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>
        /// True if Fontfamily is valid
        /// </summary>
        private static bool IsFontFamilyValid(string fontFamilyName)
        {
            using (var fontFamily = new FontFamily(fontFamilyName))
            {
                // Truetype fonts which are indeed installed have available FontStyles. (Regular, Bold, Italic, Underlined, StrikeOut).
                // Fonts with corrupt Truetype font information do not possess available FontStyles. (False by default).
                var styles = System.Enum.GetValues(typeof(FontStyle)).Cast<FontStyle>();
                // Every FontStyle value must be available; a family missing even one, such as
                // Strikeout, is treated as invalid.
                return styles.All(style => fontFamily.IsStyleAvailable(style));
            }
        }

        /// <summary>
        /// Message box when fontFamillyFromInderFile is not valid
        /// </summary>
        private void ShowInvalidFontErrorMessageBox(string fontFamilyName)
        {
            if (fontFamilyName == null)
            {
                throw new ArgumentNullException(nameof(fontFamilyName));
            }

            // The dialog shows the rejected family name as its argument.
            IFeedback feedback = new FeedbackBuilder()
                .SetServiceId(c_FeedbackServiceID)
                .SetMessageId(c_InvalidFontFeedbackID)
                .SetArguments(fontFamilyName)
                .SetTitle(new MultiLanguageString(c_InvalidFontFeedbackTitleID, typeof(FeedbackResources)))
                .SetDisplayStrategy(DisplayStrategy.MessageDialog)
                .Build();
            feedback.Log(m_FeedbackService.DefaultContext);
        }

        private readonly ISettingsService m_SettingsService;
        private readonly IFeedbackService m_FeedbackService;
    }
}
