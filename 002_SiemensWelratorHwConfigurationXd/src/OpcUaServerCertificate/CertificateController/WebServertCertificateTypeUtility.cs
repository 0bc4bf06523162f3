using System;
using Siemens.Automation.Basics.DataBinding;
using System.Globalization;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateController
{
    /// <summary>
    /// Class that provides methods for managing WebServer property properties.
    /// </summary>
    class WebServertCertificateTypeUtility : IDisposable
    {
        private IPropertyContainer m_PropertyContainer;
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="T:WebServertCertificateTypeUtility"/>
        /// class and sets the reference for
        /// <paramref name="propertyContainer"/> internally.
        /// </summary>
        /// <param name="propertyContainer">Data binding container with the properties.</param>
        /// <exception cref="ArgumentNullException">
        /// <list type="bullet">
        /// <item><description><em>propertyContainer</em> is <see langword="null"/>.
        /// </description></item>
        /// </list>
        /// </exception>
        public WebServertCertificateTypeUtility(IPropertyContainer propertyContainer)
        {
            // Failing here lets every member assume a container until Dispose runs.
            if (propertyContainer == null)
            {
                throw new ArgumentNullException("propertyContainer");
            }
            m_PropertyContainer = propertyContainer;
        }
        /// <summary>
        /// Checks if the "CertificateType" property is supported.
        /// </summary>
        /// <returns>true: supported</returns>
        internal bool IsCertificateTypeSupported()
        {
            return m_PropertyContainer.Properties.Contains("WebServerCertificateType");
        }
        /// <summary>
        /// Checks if the "CertificateId" property is supported.
        /// </summary>
        /// <returns>true: supported</returns>
        internal bool IsWebServerCertificate()
        {
            // This tests only the id property; the type property is checked separately and may be
            // present without it.
            return m_PropertyContainer.Properties.Contains("WebServerCertificateId");

        }
        /// <summary>
        /// Gets the Certificate Type
        /// </summary>
        /// <returns>Type of the Cetificate</returns>
        internal int GetCertificateType()
        {
            // Checked first so the indexer lookup only runs for a property the container holds,
            // instead of failing on a missing one.
            if (IsCertificateTypeSupported())
            {
                // Read with the invariant culture so a string value parses the same on every
                // machine. A null PropertyValue yields 0, a non-numeric string throws
                // FormatException, and a value outside the Int32 range throws OverflowException.
                return Convert.ToInt32(GetPropertyAdapter("WebServerCertificateType").PropertyValue, CultureInfo.InvariantCulture);
            }
            else
            {
                // -1 marks an absent property; a stored value of -1 comes back the same way.
                return -1; // certificate type not defined
            }
        }
        /// <summary>
        /// Helper function.
        /// 
        /// Gets the <see cref="T:IPropertyAdapter"/> of a given
        /// <paramref name="propertyName"/>.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>
        /// The <see cref="T:IPropertyAdapter"/> of the requested property.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <list type="bullet">
        /// <item><description><em>propertyName</em> is <see langword="null"/>.
        /// </description></item>
        /// </list>
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <list type="bullet">
        /// <item><description><em>propertyName</em>  does not exists in
        /// <see cref="F:m_PropertyContainer"/>.Properties.
        /// </description></item>
        /// </list>
        /// </exception>
        internal IPropertyAdapter GetPropertyAdapter(string propertyName)
        {
            // There is no existence check here; callers test for the property first, as
            // GetCertificateType does.
            return m_PropertyContainer[propertyName];
        }

        #region IDisposable Members
        /// <summary>
        /// Releases all resources used by this instance.
        /// </summary>
        public void Dispose()
        {
            // Dispose of resources.
            Dispose(true);
            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes of managed resources.
        /// </summary>
        /// <param name="isDisposing">
        /// <see langword="true" /> when disposing (not finalizing);
        /// if disposing equals <see langword="true" />,
        /// the method has been called directly or indirectly by user's code.
        /// Managed and unmanaged resources can be disposed;
        /// otherwise, only unmanaged resources can be disposed.
        /// </param>
        protected virtual void Dispose(bool isDisposing)
        {
            // After this the container reference is null, so any later member call throws
            // NullReferenceException. A second Dispose call has no further effect.
            if (isDisposing)
            {
                // Reset variables.
                m_PropertyContainer = null;
            }
        }
        #endregion
    }
}
