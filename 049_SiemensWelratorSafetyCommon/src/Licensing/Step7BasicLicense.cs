using System.Text;

using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Common.Licensing
{
    /// <summary>
    /// Provides methods to grant a license.
    /// </summary>
    internal class Step7BasicLicense : LicenseBase
    {
        /// <summary>
        ///     Constructor
        /// </summary>
        public Step7BasicLicense(IALMInvoker almInvoker) : base(almInvoker) { }

        /// <summary>
        ///     License Id.
        /// </summary>
        protected override string LicenseIdSingle
        {
            get
            {
                return "S7BASC";
            }
        }

        /// <summary>
        ///     License Id. Wildcard - currently not used, therefore empty!
        /// </summary>
        protected override string LicenseIdWildcard
        {
            // If CurrentLicenseId is switched to this, an empty id would be sent to the license
            // manager.
            get { return string.Empty; }
        }

        /// <summary>
        ///     Current license Id.
        /// </summary>
        protected override string CurrentLicenseId
        {
            get { return this.LicenseIdSingle; }
        }

        /// <summary>
        ///     License edition.
        /// </summary>
        protected override string LicenseEdition
        {
            get { return "Basic"; }
        }

        /// <summary>
        ///     Get expected license name for feedback.
        /// </summary>
        /// <returns>
        ///     Expected license name for feedback.
        /// </returns>
        protected override string GetExpectedLicenseNameForFeedback()
        {
            // The override leaves out "Safety", so the result is "STEP7 Basic".
            var builder = new StringBuilder("STEP7");
            builder.Append(" ");
            builder.Append(LicenseEdition);
            return builder.ToString();
        }
    }
}
