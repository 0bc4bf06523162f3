/*
 * Builds a classic-PLC protection wrapper for a hardware target, using the working context that
 * Attach stores. Create must therefore follow Attach. Create first maps the domain target to its
 * core object through a resolver-provided domain-to-core service, and then to a config object
 * through the basics facade. It returns null for PLCs that report runtime-identifier addressing.
 * Those PLCs are the ones the plus factory accepts with the same attribute check.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject;
using System;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.PlcProtection
{
    internal class ClassicPlcProtectionFactory : IAttachable, IClassicPlcProtectionFactory
    {
        private IWorkingContext m_BusinesslogicContext;

        bool IAttachable.Attach(IWorkingContext workingContext)
        {
            // A null context is rejected here, so Create can later dereference the field without
            // checking it.
            m_BusinesslogicContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
            return true;
        }

        IClassicPlcProtection IClassicPlcProtectionFactory.Create(IHwTarget classicPlc)
        {
            if (classicPlc == null)
            {
                throw new ArgumentNullException(nameof(classicPlc));
            }

            var domainToCore = m_BusinesslogicContext.DlcResolver.Get<IDomainToCoreObjectSupport>("Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject.HwTargetProvider");            
            var hwTargetCoreObject = domainToCore.TryGetCoreObject(typeof(IHwTarget), ((IDomainObject)classicPlc).EntityId);
            var hwcnBasicsFacade = m_BusinesslogicContext.DlcResolver.Get<IHwcnBasicsFacade>("Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade");
            var plcConfigObject = hwcnBasicsFacade.GetConfigObject(hwTargetCoreObject);

            // The classic factory and the plus factory use the same test with opposite outcomes,
            // so a target produces exactly one of the two wrappers.
            if (IsPlusPlc(plcConfigObject))
            {
                return null;
            }
            return new ClassicPlcProtection(plcConfigObject);
        }

        void IAttachable.PostAttach()
        {            
        }

        private bool IsPlusPlc(IConfigObject plcConfigObject)
        {
            var code = new AttributeAccessCode();
            var isPlusPlc = plcConfigObject.AttributeAccess.GetAnyAttribute<bool>("SupportsAddressingByRuntimeIdentifier", code);
            // A failed read, for example when the attribute is absent, counts as not plus, so such
            // PLCs get the classic wrapper.
            return code.IsOkay && isPlusPlc;
        }
    }
}
