/*
 * Object picker context whose write-only CustomNameColumnInfo replaces the name column info held
 * by the base class.
 */
using Siemens.Automation.FrameApplication.ObjectPicker;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.CertificateObjectPicker
{
    internal class CertificateObjectPickerContext : ObjectPickerContext
    {
        public INameColumnInfo CustomNameColumnInfo
        {
            set
            {
                NameColumnInfo = value;
            }
        }
    }
}
