/*
 * Repairs a CPU common object by clearing its SamePassword flag: when the flag reads back
 * successfully as 1, it is rewritten as 0, and any other value or a failed read leaves it
 * unchanged.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword
{
    class SamePasswordAttributeRepairer : IProjectRepairer
    {
        IConfigBase m_CpuCommon;
        internal SamePasswordAttributeRepairer(IConfigBase configObject)
        {
            m_CpuCommon = configObject;
        }
        void IProjectRepairer.Repair()
        {
            SetAttribute();
        }
        private void SetAttribute()
        {
            AttributeAccessCode code = new AttributeAccessCode();
            // The default -1 keeps a missing attribute apart from a stored 0 or 1; the read goes
            // through ConfigObject, while the write uses the object directly.
            int samepassword = m_CpuCommon.ConfigObject.AttributeAccess.GetAnyAttribute<int>(ProtectionPasswordAttributes.SamePassword, code, -1);
            if (code.IsOkay && samepassword == 1)
            {
                m_CpuCommon.AttributeAccess.SetAnyAttribute(ProtectionPasswordAttributes.SamePassword, 0);
            }
        }
    }
}
