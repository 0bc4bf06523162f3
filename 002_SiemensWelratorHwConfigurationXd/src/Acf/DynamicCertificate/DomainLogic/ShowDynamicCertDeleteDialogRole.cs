using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic.Interface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic
{
    /// <summary>
    /// Whether the confirmation dialog appears again before a certificate management configuration is deleted:
    /// the CPU common module's attribute "ShouldShowDynamicCertDeleteDialog" (the adapter's property name); shown
    /// until the user turns it off.
    /// </summary>
    internal class ShowDynamicCertDeleteDialogRole : IShowDynamicCertDeleteDialogRole
    {
        private const string c_ShouldShowDynamicCertDeleteDialog = "ShouldShowDynamicCertDeleteDialog";
        private readonly IConfigObject m_CpuCommonModule;

        internal ShowDynamicCertDeleteDialogRole(IConfigObject cpuCommonModule)
        {
            m_CpuCommonModule = cpuCommonModule;
        }

        public bool IsShowDynamicCertDeleteDialog
        {
            get { return m_CpuCommonModule.AttributeAccess.GetAnyAttribute<bool>(c_ShouldShowDynamicCertDeleteDialog, new AttributeAccessCode(), true); }
            set { m_CpuCommonModule.AttributeAccess.SetAnyAttribute(c_ShouldShowDynamicCertDeleteDialog, value); }
        }
    }
}
