/*
 * Builds the information banner shown for a controller whose safety program has been converted,
 * with the current safety product version captured once in the constructor. The constructor stores
 * the conversion-log navigator, and its presence decides the banner. With a navigator, the tooltip
 * text embeds a link whose URI is the same constant the navigator is registered under. Without
 * one, a plain missing-log message is shown and no navigators are attached.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.FormattedText.Model;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication.WindowManager.FrameInfoArea;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.UI.Resources;

namespace Siemens.Welrator.Safety.UI
{
    /// <summary>
    /// This class is used for creating a <c>FrameInfoArea</c> for the given controller.
    /// </summary>
    public sealed class SafetyBannerFactory : IFrameInfoAreaSupportFactory
    {
        #region Fields

        /// <summary>
        /// Used both as the dictionary key for the navigator and as the URI of the tooltip link, so
        /// the link and its navigator stay paired through this one value.
        /// </summary>
        private const string ConvertLogNavigatorName = "f-nav:pnv/CommonData/Logs";
        private readonly ILocationNavigator m_ChangeLogNavigator;
        private readonly string m_SafetyToVersion;

        #endregion Fields

        /// <summary>
        /// Initializes a new instance of the <see cref="SafetyBannerFactory"/> class.
        /// </summary>
        /// <param name="changeLogNavigator"><c>ILocationNavigator</c> to the Conversion log FOLDER</param>
        /// <param name="failsafeReleaseManagementService">The failsafe release management service.</param>
        public SafetyBannerFactory(ILocationNavigator changeLogNavigator, IFailsafeReleaseManagementService failsafeReleaseManagementService)
        {
            // Only the service is required; a null changeLogNavigator is accepted and selects the
            // missing-log banner.
            if (failsafeReleaseManagementService == null)
            {
                throw new ArgumentNullException(nameof(failsafeReleaseManagementService));
            }

            m_ChangeLogNavigator = changeLogNavigator;
            // The display version is read once here, so every banner this factory creates shows
            // the version current at construction.
            m_SafetyToVersion = failsafeReleaseManagementService.GetCurrentSafetyProductVersion().DisplayVersion;
        }

        #region IFrameInfoAreaSupportFactory members

        /// <summary>
        /// Gets the <see cref="FrameInfoAreaSupport"/> for the controller.
        /// </summary>
        FrameInfoAreaSupport IFrameInfoAreaSupportFactory.Create()
        {
            return CreateFrameInfoAreaSupport();
        }

        #endregion IFrameInfoAreaSupportFactory members

        private FrameInfoAreaSupport CreateFrameInfoAreaSupport()
        {
            // Creating the locationNavigators dictionary
            IDictionary<string, ILocationNavigator> locationNavigators = new Dictionary<string, ILocationNavigator>();
            // The entry is added before the null check, but the dictionary is attached only in the
            // branch where the navigator exists.
            locationNavigators.Add(ConvertLogNavigatorName, m_ChangeLogNavigator);

            FrameInfoAreaSupportParams fiasProperties;
            if (m_ChangeLogNavigator != null)
            {
                // Creating the FConvertBanner tip info
                TipInfo bannerTip = TipInfoFactory.CreateTipInfo(GetFConvertBannerCascadingToolTip());

                fiasProperties = new FrameInfoAreaSupportParams(bannerTip, BannerType.Information, 600)
                {
                    LocationNavigators = locationNavigators
                };
            }
            else
            {
                // Missing conversion log banner
                TipInfo missingLogTip = TipInfoFactory.CreateTipInfo(GetFConvertBannerMissingLog());
                fiasProperties = new FrameInfoAreaSupportParams(missingLogTip, BannerType.Information, 600);
            }

            return new FrameInfoAreaSupport(fiasProperties);
        }

        private CascadingToolTip GetFConvertBannerCascadingToolTip()
        {
            string safetyConversionLogLinkName = new MultiLanguageString(
                $"{nameof(ResourceSafetyUI.FConvertLogLinkText)}",
                typeof(Global)).ToString();

            AnchorElement safetyConversionLogLink = new AnchorElement(new Uri(ConvertLogNavigatorName), safetyConversionLogLinkName);

            // The literal placeholder "{0}" is passed as a second format argument, so the
            // formatted text still contains "{0}" exactly where the link must appear.
            string result = new MultiLanguageString(
                $"{nameof(ResourceSafetyUI.FConvertBannerTipInfo)}",
                typeof(Global),
                m_SafetyToVersion,
                $"{{0}}").ToString(); // escape the {... with double {{

            // For example, if the placeholder is found at index 42, the link is inserted at 42.
            // The placeholder text then follows the link and is removed, leaving the link in its
            // place.
            int replaceGuardIndex = result.IndexOf("{0}", 0, StringComparison.InvariantCulture);

            FormattedString formattedString = new FormattedString();
            formattedString.Append(result);
            formattedString.Insert(replaceGuardIndex, safetyConversionLogLink);
            // Runs after the insert, so the search from position 0 finds the placeholder text that
            // now follows the link.
            formattedString.Replace("{0}", 0, string.Empty, false, StringComparison.InvariantCulture, false);
            CascadingToolTip properties = new CascadingToolTip();
            properties.Add(formattedString);

            return properties;
        }

        private CascadingToolTip GetFConvertBannerMissingLog()
        {
            // Plain text only, with the version filled in and no link, because there is no
            // navigator to link to.
            FormattedString formattedString = new FormattedString(
                new MultiLanguageString(
                $"{nameof(ResourceSafetyUI.FConvertBannerMissingLog)}",
                typeof(Global),
                m_SafetyToVersion).ToString());

            CascadingToolTip properties = new CascadingToolTip();
            properties.Add(formattedString);

            return properties;
        }
    }
}
