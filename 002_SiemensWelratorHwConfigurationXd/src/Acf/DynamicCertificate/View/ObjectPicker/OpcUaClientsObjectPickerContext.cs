/*
 * Picker context for the certificate rows: it lets the name column info be swapped and answers
 * IDefaultColumnsProvider requests with a new DynamicCertificateColumnInfoProvider. Every other
 * service request goes to the base context.
 */
using System;
using Siemens.Automation.FrameApplication.ObjectPicker;
using Siemens.Welrator.Hwcn.Basics.CsiInterop;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.View.ObjectPicker
{
    internal class OpcUaClientsObjectPickerContext : ObjectPickerContext
    {
        public INameColumnInfo CustomNameColumnInfo
        {
            get
            {
                return NameColumnInfo;
            }
            set
            {
                NameColumnInfo = value;
            }
        }

        public override object GetService(Type serviceType)
        {
            if (serviceType == typeof(IDefaultColumnsProvider))
                return new DynamicCertificateColumnInfoProvider();

            return base.GetService(serviceType);
        }
    }
}
