using System;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate
{
    /// <summary>
    /// Value type holding five help texts or links, one per certificate grid column.
    /// </summary>
    internal struct HelpId : IEquatable<HelpId>
    {
        #region Internal Properties
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        internal string Id { get; set; }

        /// <summary>
        /// Gets or sets the Applicant.
        /// </summary>
        /// <value>
        /// The Applicant.
        /// </value>
        internal string Applicant { get; set; }

        /// <summary>
        /// Gets or sets the Issuer.
        /// </summary>
        /// <value>
        /// The Issuer.
        /// </value>
        internal string Issuer { get; set; }

        /// <summary>
        /// Gets or sets the valid to.
        /// </summary>
        /// <value>
        /// The valid to.
        /// </value>
        internal string ValidTo { get; set; }

        /// <summary>
        /// Gets or sets the Service.
        /// </summary>
        /// <value>
        /// The Service.
        /// </value>
        internal string Service { get; set; }
        #endregion

        #region IEquatable
        /// <summary>
        /// equals.
        /// </summary>
        /// <param name="helpIdObject">helpIdObject.</param>
        /// <returns>Returns equality comparer for helpId</returns>
        bool IEquatable<HelpId>.Equals(HelpId helpIdObject)
        {
            // Implemented explicitly, so it is reached only through IEquatable<HelpId>. A plain
            // Equals(object) call uses ValueType's default field comparison instead. Strings
            // compare ordinally with ==.
            return this.Id == helpIdObject.Id && this.Applicant == helpIdObject.Applicant && this.Issuer == helpIdObject.Issuer && this.ValidTo == helpIdObject.ValidTo && this.Service == helpIdObject.Service;
        }
        #endregion
    }
}
