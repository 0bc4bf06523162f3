/*
 * Builds a plus-PLC protection wrapper for a hardware target, using the working context that
 * Attach stores, so Create must follow Attach. Create maps the domain target to its core object
 * and then to a config object through resolver-provided services. It returns a wrapper only when
 * the PLC reports runtime-identifier addressing as true and the attribute read succeeds. Any other
 * target yields null.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.PlcProtection
{
    internal class PlusPlcProtectionFactory : IAttachable, IPlusPlcProtectionFactory
    {
        private IWorkingContext m_BusinessLogicContext;

        bool IAttachable.Attach(IWorkingContext workingContext)
        {
            // Rejecting null here lets Create dereference the stored context without a check.
            m_BusinessLogicContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
            return true;
        }

        void IAttachable.PostAttach()
        {            
        }

        IPlusPlcProtection IPlusPlcProtectionFactory.Create(IHwTarget plusPlc)
        {
            if (plusPlc == null)
            {
                throw new ArgumentNullException(nameof(plusPlc));
            }

            var domainToCore = m_BusinessLogicContext.DlcResolver.Get<IDomainToCoreObjectSupport>("Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject.HwTargetProvider");            
            var hwTargetCoreObject = domainToCore.TryGetCoreObject(typeof(IHwTarget), ((IDomainObject)plusPlc).EntityId);
            var hwcnBasicsFacade = m_BusinessLogicContext.DlcResolver.Get<IHwcnBasicsFacade>("Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade");
            var plcConfigObject = hwcnBasicsFacade.GetConfigObject(hwTargetCoreObject);

            // Null, not an exception, signals a classic PLC, so callers must check the result
            // before use.
            if (!IsPlusPlc(plcConfigObject))
            {
                return null;
            }

            return new PlusPlcProtection(plcConfigObject);
        }

        private static bool IsPlusPlc(IConfigObject plcConfigObject)
        {
            var code = new AttributeAccessCode();
            var isPlusPlc = plcConfigObject.AttributeAccess.GetAnyAttribute<bool>("SupportsAddressingByRuntimeIdentifier", code); 
            // Both conditions are needed: a failed read leaves isPlusPlc at whatever the call
            // returned, so only an okay code lets the flag count.
            return code.IsOkay && isPlusPlc;
        }
    }
}
