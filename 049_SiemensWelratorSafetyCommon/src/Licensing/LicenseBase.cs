using System;
using System.Text;
using Siemens.Automation.Basics.Licensing;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Common.Licensing
{
    /// <summary>
    /// Base class for licenses.
    /// </summary>
    /// <seealso cref="ILicense" />
    public abstract class LicenseBase : ILicense
    {
        #region Constants

        /// <summary>
        ///     Postfix for the version number.
        /// </summary>
        public const string FailsafeProductVersionIdPostfix = "2100";

        /// <summary>
        ///     The default grant mode
        /// </summary>
        private const LicenseGrantModes DefaultGrantMode =
            LicenseGrantModes.RuntimeLicense
            | LicenseGrantModes.SoftwareLicense
            | LicenseGrantModes.LicenseNecessarily;

        #endregion Constants

        /// <summary>
        /// API invoker of ALM (Siemens Automation License Manager)
        /// </summary>
        private readonly IALMInvoker m_AlmInvoker;

        /// <summary>
        ///     We give just one user feedback if the license is not granted
        /// </summary>
        private bool m_LicenseErrorShown;

        /// <summary>
        ///     License Id for single license.
        /// </summary>
        protected abstract string LicenseIdSingle { get; }

        /// <summary>
        ///     License Id wildcard.
        /// </summary>
        protected abstract string LicenseIdWildcard { get; }

        /// <summary>
        ///     Current license Id.
        /// </summary>
        protected abstract string CurrentLicenseId { get; }

        /// <summary>
        ///     License edition.
        /// </summary>
        protected abstract string LicenseEdition { get; }

        /// <summary>
        ///     Gets the value, which represent if the license is granted or not.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the license is granted; otherwise, <c>false</c>.
        /// </returns>
        public bool IsGranted { get; private set; }

        /// <summary>
        ///     Gets the value which represent if the license represents the case that a stop running license has to be thrown.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the license represents the case that a stop running license has to be thrown; otherwise, <c>false</c>.
        /// </returns>
        private bool HasLicensedResultToBeStopRunning
        {
            get
            {
                // A stop is reported only when the license manager ran without error, found no
                // license and asked for the application to stop; a plain missing license without
                // that request does not count.
                return
                    !m_AlmInvoker.AlmHasError
                    && !m_AlmInvoker.IsLicensed
                    && m_AlmInvoker.HasApplicationToStop;
            }
        }

        /// <summary>
        ///     Gets the value which represent if the license granted could be set or not.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the license granted could be set; otherwise, <c>false</c>.
        /// </returns>
        private bool CanLicenseGrantedBeSet
        {
            get
            {
                // A manager error always blocks granting, even if IsLicensed is also reported.
                return
                    !m_AlmInvoker.AlmHasError
                    && m_AlmInvoker.IsLicensed;
            }
        }

        /// <summary>
        ///     Gets the license grant mode.
        /// </summary>
        /// <value>
        ///     The license grant mode.
        /// </value>
        private LicenseGrantModes LicenseGrantMode
        {
            get
            {
                var desiredGrantMode = DefaultGrantMode;
                // Once the missing-license message has been shown, later grant attempts add
                // LicenseDisplayError to the grant mode.
                if (m_LicenseErrorShown)
                {
                    desiredGrantMode |= LicenseGrantModes.LicenseDisplayError;
                }

                return desiredGrantMode;
            }
        }

        /// <summary>
        ///     Gets the license grant mode for openness.
        /// </summary>
        /// <value>
        ///     The license grant mode for openness.
        /// </value>
        private LicenseGrantModes LicenseGrantModeForOpenness
        {
            get
            {
                // Openness calls always request LicenseDisplayError, because no feedback dialog is
                // shown in that mode.
                return DefaultGrantMode | LicenseGrantModes.LicenseDisplayError;
            }
        }

        /// <summary>
        ///  Gets the result of the licensing.
        /// </summary>
        public LicensingResult LicensingResult { get; private set; } = LicensingResult.NotLicensed;

        /// <summary>
        /// Constructor
        /// </summary>
        protected LicenseBase(IALMInvoker almInvoker)
        {
            this.m_AlmInvoker = almInvoker ?? throw new System.ArgumentNullException(nameof(almInvoker));
        }

        /// <summary>
        ///     Grant the license.
        /// </summary>
        /// <param name="isOpennessMode">
        ///     Openness mode.
        /// </param>
        public void GrantLicense(bool isOpennessMode)
        {
            // A license that was granted once is never checked again; the last LicensingResult is
            // kept.
            if (IsGranted)
            {
                return;
            }

            if (isOpennessMode)
            {
                this.LicensingResult = this.GrantLicenseForOpenness(this.CurrentLicenseId, FailsafeProductVersionIdPostfix);
            }
            else
            {
                this.LicensingResult = this.GrantLicense(this.CurrentLicenseId, FailsafeProductVersionIdPostfix);
            }
        }

        /// <summary>
        ///     Grants the license.
        /// </summary>
        /// <param name="licenseId">
        ///     License Id.
        /// </param>
        /// <param name="versionNumber">
        ///     Version number.
        /// </param>
        private LicensingResult GrantLicense(string licenseId, string versionNumber)
        {
            var result = this.m_AlmInvoker.GrantLicense(licenseId, versionNumber, this.LicenseGrantMode);

            // Feedback is shown on every manager error, but the missing-license feedback below is
            // shown only once per instance.
            if (this.m_AlmInvoker.AlmHasError)
            {
                this.m_AlmInvoker.ShowLicenseFeedback(this.GetExpectedLicenseNameForFeedback(), result);

                this.IsGranted = false;
                return LicensingResult.Error;
            }

            if (!this.m_AlmInvoker.IsLicensed && !this.m_LicenseErrorShown)
            {
                this.m_AlmInvoker.ShowMissingLicenseFeedback(this.GetExpectedLicenseNameForFeedback());
                this.m_LicenseErrorShown = true;
            }

            // A stop request overrides everything else, even though the missing-license feedback
            // may already have been shown.
            if (this.HasLicensedResultToBeStopRunning)
            {
                this.IsGranted = false;
                return LicensingResult.StopRunning;
            }

            // OK can be returned while IsGranted stays false, for example when no license is found
            // but no stop is requested. Callers must check IsGranted and not only the result.
            if (this.CanLicenseGrantedBeSet)
            {
                this.IsGranted = true;
            }

            return LicensingResult.OK;
        }

        /// <summary>
        ///     Grants the license for openness.
        /// </summary>
        /// <param name="licenseId">
        ///     License Id.
        /// </param>
        /// <param name="versionNumber">
        ///     Version number.
        /// </param>
        private LicensingResult GrantLicenseForOpenness(string licenseId, string versionNumber)
        {
            // The result is discarded because openness mode shows no feedback that would use it.
            this.m_AlmInvoker.GrantLicense(licenseId, versionNumber, this.LicenseGrantModeForOpenness);

            if (this.m_AlmInvoker.AlmHasError)
            {
                IsGranted = false;
                return LicensingResult.Error;
            }

            if (this.HasLicensedResultToBeStopRunning)
            {
                IsGranted = false;
                return LicensingResult.StopRunning;
            }

            if (this.CanLicenseGrantedBeSet)
            {
                IsGranted = true;
            }

            return LicensingResult.OK;
        }

        /// <summary>
        ///     Get expected license name for feedback.
        /// </summary>
        /// <returns>
        ///     Expected license name for feedback.
        /// </returns>
        protected virtual string GetExpectedLicenseNameForFeedback()
        {
            // With LicenseEdition "Basic" this builds "STEP7 Safety Basic".
            var builder = new StringBuilder("STEP7");
            builder.Append(" ");
            builder.Append("Safety");
            builder.Append(" ");
            builder.Append(this.LicenseEdition);
            return builder.ToString();
        }
    }
}
