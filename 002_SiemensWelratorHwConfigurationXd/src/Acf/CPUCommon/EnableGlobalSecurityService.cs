/*
 * Reacts to attribute writes on CPU_Common objects by pushing the UseGlobalSecuritySettings flag
 * to the certificate manager. The base handler runs first. Then, if that attribute is among the
 * changed ones, the code resolves the config object, finds its certificate manager and re-reads
 * the flag from the object itself. It passes the flag on as the "Enable" argument of a named
 * generic method call.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate.Helper;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.CPUCommon
{
    class EnableGlobalSecurityService : ConfigServiceBase<EnableGlobalSecurityService>
    {
        /// <summary>
        /// One constant serves both to detect the change and to read the value, so the two names
        /// cannot drift apart.
        /// </summary>
        private const string c_UseGlobalSecuritySettings = "UseGlobalSecuritySettings";

        public override void OnAttributeChangedForWrite(ObjectId objectId, ICoreObject coreObject, string tag, IChangedAttributes changedAttributes)
        {
            base.OnAttributeChangedForWrite(objectId, coreObject, tag, changedAttributes);
            // Any other tag gets only the base handling.
            if (tag == "CPU_Common")
            {
                if (changedAttributes.Any(a => a.Name == c_UseGlobalSecuritySettings))
                {
                    var cpuCommon = WorkingContext.DlcResolver.Get<IHwcnBasicsFacade>().GetConfigObject(coreObject);

                    var securityManager = SecurityHelper.GetCertificateManagerObject(cpuCommon);
                    // The value is read back from the config object instead of being taken from
                    // the change entry.
                    bool enable = IsGlobalSecurityEnabled(cpuCommon);
                    CallGenericMethodEnableGlobalSecurity(securityManager, enable);
                }
            }
        }

        private bool IsGlobalSecurityEnabled(IConfigObject cpuCommon)
        {
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();

            // A fresh access code is passed and is not checked afterwards, so the status of this
            // read is not used.
            return cpuCommon.AttributeAccess.GetAnyAttribute<bool>(c_UseGlobalSecuritySettings, attributeAccessCode, false);
        }

        private void CallGenericMethodEnableGlobalSecurity(IConfigBase certificateManager, bool isGlobalSecurityEnabled)
        {
            IMethodData methodData = certificateManager.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            // The method name and the "Enable" argument key must match what the certificate
            // manager's method handler expects.
            methodData.Name = "GenericMethodEnableGlobalSecurity";
            methodData.Arguments.Add("Enable", isGlobalSecurityEnabled);

            certificateManager.BaseActions.CallMethod(methodData);
        }

    }

}
