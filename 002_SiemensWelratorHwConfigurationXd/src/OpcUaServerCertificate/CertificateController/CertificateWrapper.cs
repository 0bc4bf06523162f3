using System;
using System.Drawing;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using static Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods.PkiContainerCacheMethods;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.Helper;
using Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateController
{
    /// <summary>
    /// Wrapping class of the wrapped certificates stored in the content
    /// </summary>
    internal class CertificateWrapper : IDisposable
    {
        /// <summary>
        /// Defines the browsable collection of certificates.
        /// </summary>
        private BrowsableCollection m_CertificateBrowsableCollection;

        /// <summary>
        /// Defines the event handler for certificate collection changed.
        /// </summary>
        internal event BrowsableCollectionChangedEventHandler CertificateCollectionChanged;

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // No finalizer exists, so only the managed branch of Dispose(bool) is ever used.
            Dispose(true);
        }

        /// <summary>
        /// This function retrieves source certificates
        /// </summary>
        /// <param name="configObject">Defines the baseline config object</param>
        /// <param name="certificateKeyType">Key types</param>
        /// <param name="imageIcon">Icon for the image</param>
        /// <returns>browsable list of certificates</returns>
        internal BrowsableCollection GetCertificates(IConfigBase configObject, CertificateKeyType certificateKeyType, Icon imageIcon)
        {
            // Get the certificateList from the certificateManager
            m_CertificateBrowsableCollection = SecurityHelper.GetSourceCertificates(configObject, certificateKeyType);

            //Subscribe to content changed event to get the certificate list displayed.
            if (m_CertificateBrowsableCollection != null)
            {
                ((IBrowsableCollectionEvents)m_CertificateBrowsableCollection).CollectionChangedEvent += CertificateBrowsableCollectionChangedEvent;
            }

            // Convert the certificates to IBrowable type
            return SecurityHelper.ConvertCertificates(m_CertificateBrowsableCollection, imageIcon);
        }

        /// <summary>
        /// This function retrieves selected certificates
        /// </summary>
        /// <param name="certificatePropertyAdapter">PropertyAdapter referencing the selected certificate.</param>
        /// <param name="startObject">Start object.</param>
        /// <param name="imageIcon">Icon for the image</param>
        /// <returns>selected certificate</returns>
        internal BrowsableCollection GetSelectedCertificates(IPropertyAdapter certificatePropertyAdapter, IConfigObject startObject, Icon imageIcon)
        {
            // Replaces the held collection without unsubscribing or disposing the previous one;
            // only the collection held last is released in Dispose.
            m_CertificateBrowsableCollection = SecurityHelper.GetSelectedCertificates(startObject, certificatePropertyAdapter);

            //Subscribe to content changed event to get the certificate list displayed.
            if (m_CertificateBrowsableCollection != null)
            {
                ((IBrowsableCollectionEvents)m_CertificateBrowsableCollection).CollectionChangedEvent += CertificateBrowsableCollectionChangedEvent;
            }

            // Convert the certificates to IBrowable type
            return SecurityHelper.ConvertCertificates(m_CertificateBrowsableCollection, imageIcon);
        }

        /// <summary>
        /// Occurs when certificates are added to or removed from a collection.
        /// </summary>
        /// <param name="sender">sender for the event.</param>
        /// <param name="e">Event argument for the event.</param>
        private void CertificateBrowsableCollectionChangedEvent(object sender, BrowsableCollectionChangedEventArgs e)
        {
            // Forwards the original sender, so listeners see the underlying certificate
            // collection, not this wrapper.
            CertificateCollectionChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        /// <param name="isDisposing">Determine whether disposing managed resources are allowed or not.</param>
        private void Dispose(bool isDisposing)
        {
            // Everything here is managed, so nothing is done when called without disposing.
            if (isDisposing)
            {
                if (m_CertificateBrowsableCollection != null)
                {
                    ((IBrowsableCollectionEvents)m_CertificateBrowsableCollection).CollectionChangedEvent -= CertificateBrowsableCollectionChangedEvent;
                    // The wrapper owns the collection returned by the helper and disposes it after
                    // unhooking its event.
                    m_CertificateBrowsableCollection.Dispose();
                    // Cleared so a repeated Dispose call finds null and does nothing.
                    m_CertificateBrowsableCollection = null;
                }
            }
        }
    }
}
