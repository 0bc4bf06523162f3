using System;
using Siemens.Automation.Basics.Licensing;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Common.Licensing
{
    /// <summary>
    ///     Base class for simulation licenses.
    /// </summary>
    /// <seealso cref="ILicense" />
    internal abstract class SimulationLicenseBase : ILicense
    {
        private readonly LicensingResult m_WorkingLicensingResult;

        /// <summary>
        /// Takes the fixed result that GrantLicense reports every time.
        /// </summary>
        protected SimulationLicenseBase(LicensingResult licensingResult)
        {
            // NotLicensed is rejected because it is the default LicensingResult before
            // GrantLicense is called. Allowing it would make IsGranted true before any grant.
            if (licensingResult == LicensingResult.NotLicensed)
            {
                throw new InvalidOperationException($"{nameof(LicensingResult)}.{nameof(LicensingResult.NotLicensed)} not allowed!");
            }

            m_WorkingLicensingResult = licensingResult;
        }

        #region Implementation of ILicense

        /// <summary>
        ///     Gets the value, which represent if the license is granted or not.
        /// </summary>
        /// <returns>
        ///     <c>true</c> if the license is granted; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool IsGranted
        {
            get
            {
                // This is false until GrantLicense has been called, and true from then on.
                return LicensingResult == m_WorkingLicensingResult;
            }
        }

        /// <summary>
        ///     Gets the result of the licensing.
        /// </summary>
        public virtual LicensingResult LicensingResult { get; private set; }

        /// <summary>
        ///     Grant the license.
        /// </summary>
        /// <param name="isOpennessMode">
        ///     Openness mode.
        /// </param>
        public virtual void GrantLicense(bool isOpennessMode)
        {
            LicensingResult = m_WorkingLicensingResult;
        }

        #endregion
    }
}
