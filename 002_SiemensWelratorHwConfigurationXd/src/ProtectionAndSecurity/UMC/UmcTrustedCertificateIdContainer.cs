using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC
{
    /// <summary>
    /// The property container the certificate control of the user management server is initialised
    /// with: the one adapter of the trusted certificates' ids.
    /// </summary>
    internal class UmcTrustedCertificateIdContainer : IPropertyContainer
    {
        private readonly IPropertyAdapter m_UmcTrustedCertificateIds;

        internal UmcTrustedCertificateIdContainer(IPropertyAdapter umcTrustedCertificateIds)
        {
            m_UmcTrustedCertificateIds = umcTrustedCertificateIds;
        }

        public event EventHandler ObjectChanged
        {
            add { }
            remove { }
        }

        public IList<string> Properties => m_UmcTrustedCertificateIds == null ? new List<string>() : new List<string> { m_UmcTrustedCertificateIds.PropertyName };

        /// <summary>The adapter, when asked for by its name; null otherwise.</summary>
        public IPropertyAdapter this[string name] => m_UmcTrustedCertificateIds != null && m_UmcTrustedCertificateIds.PropertyName == name ? m_UmcTrustedCertificateIds : null;
    }
}
