/*
 * Reads and writes the boolean "PnAlternativeRedundancy" attribute of a PROFINET interface
 * submodule. Writing true also walks every MRP instance the navigator returns for that submodule
 * and sets each one to not-in-ring with MRP diagnosis switched off. The navigator and instance
 * helper are injected, and the constructor rejects null for either one. Writing false changes only
 * the attribute and leaves MRP roles and diagnosis as they were.
 */
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.MultipleMrp;
using Siemens.Welrator.HwConfiguration.PNFunctions.PnInterface.PnMrp;
using System;
using System.Linq;
using I = Siemens.Automation.ObjectFrame;
using M = Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PnMrp
{
    internal class PnIfMrpHelper : IPnIfMrpHelper
    {
        private readonly IMrpInstanceNavigator m_MrpInstanceNavigator;
        private readonly IMrpInstanceHelperInternal m_MrpInstanceHelper;

        public PnIfMrpHelper(IMrpInstanceNavigator mrpInstanceNavigator, IMrpInstanceHelperInternal mrpInstanceHelper)
        {
            m_MrpInstanceNavigator = mrpInstanceNavigator ?? throw new ArgumentNullException(nameof(mrpInstanceNavigator));
            m_MrpInstanceHelper = mrpInstanceHelper ?? throw new ArgumentNullException(nameof(mrpInstanceHelper));
        }

        public bool GetAlternativeRedundancy(I.ICoreObject interfaceSubmodule)
        {
            // Reads the attribute from the submodule's config object, with true supplied as the
            // default argument.
            return interfaceSubmodule.GetConfigObject().AttributeAccess.GetAnyAttribute<bool>("PnAlternativeRedundancy", new M.AttributeAccessCode(), true);
        }

        public void SetAlternativeRedundancy(I.ICoreObject interfaceSubmodule, object value)
        {
            // Unboxing throws if value is null or is not a boxed bool, and this happens before
            // anything is written.
            var currentAlternativeProcess = (bool)value;
            interfaceSubmodule.GetConfigObject().AttributeAccess.SetAnyAttribute<bool>("PnAlternativeRedundancy", currentAlternativeProcess);
            // Only enabling alternative redundancy forces the MRP settings. Disabling it does not
            // restore earlier roles.
            if (currentAlternativeProcess)
            {
                var mrpInstances = m_MrpInstanceNavigator.GetMrpInstances(interfaceSubmodule).ToList();
                // With no MRP instances the method returns after the attribute has already been
                // stored.
                if (mrpInstances == null || !mrpInstances.Any())
                    return;
               foreach (var mrpInstance in mrpInstances)
               {
                  // SetMrpRole and SetMrpDiagnosis address an instance by its number on the
                  // submodule, not by the instance object, so the number is looked up first.
                  int mrpInstanceNumber = m_MrpInstanceHelper.GetMrpInstanceNumber(mrpInstance);
                  m_MrpInstanceHelper.SetMrpRole(PnMrpRole.notInRing, interfaceSubmodule, mrpInstanceNumber);
                  m_MrpInstanceHelper.SetMrpDiagnosis(interfaceSubmodule, mrpInstanceNumber, false);
               }
            }
        }
    }
}
