/*
 * Gives the certificate usages that go with a property, as a sequence of CertificateUsage values
 * read through PropertyTag.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.X509Certificate;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.PropertyAdapter
{
    internal interface IProperityTag
    {
        /// <summary>
        /// Only a getter, so implementers decide where the usages come from.
        /// </summary>
        IEnumerable<CertificateUsage> PropertyTag { get;}
    }
}
