/*
 * Holds an image and a description text for a security settings label.
 */
using System.Drawing;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.Helper
{
    internal class SecuritySettingsLabelDescription
    {
        internal Image Image { get; set; }
        internal string DescriptionText { get; set; }
    }
}
