/*
 * Answers redundancy questions about the single interface submodule given at construction. It
 * checks whether the submodule can read the model builder attribute, whether its parent head
 * module supports redundant IM, whether that head module links to a redundant partner, and whether
 * the submodule's redundancy level is SR. The two parent-based checks return false when the parent
 * is missing or is not a head module.
 */
using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
    public class SystemRedundancyR1Helper : ISystemRedundancyR1Helper
    {
        public IConfigBase InterfaceSubModule { get; }

        public SystemRedundancyR1Helper(IConfigBase interfaceModul)
        {
            InterfaceSubModule = interfaceModul ?? throw new ArgumentNullException("interfaceModul");
        }

        public bool IsAdapterFrameworkModelBuilderNotExists()
        {
            var attributeAccessCode = new AttributeAccessCode();
            // The returned value is discarded; only the access code is used. A read that does not
            // come back okay is treated as the attribute not existing.
            this.InterfaceSubModule.AttributeAccess.GetAnyAttribute<string>("AdapterFrameworkModelBuilder", attributeAccessCode, string.Empty);
            return !attributeAccessCode.IsOkay;
        }

        public bool IsPnIoRedundantIMSupported()
        {
            var configBase = InterfaceSubModule.LinkAccess.ParentObject;
            if (configBase == null || !configBase.IsHeadmodule())
                return false;

            // False is the fallback value passed in, and the access code is not inspected
            // afterwards.
            return configBase.AttributeAccess.GetAnyAttribute<bool>("PnIoRedundantIMSupported", new AttributeAccessCode(), false);
        }

        public bool IsR1Device()
        {
            var configBase = InterfaceSubModule.LinkAccess.ParentObject;
            if (configBase == null || !configBase.IsHeadmodule())
                return false;

            // Either partner link is enough. The ?? operator tries the leading-partner link only
            // when the redundant-partner link is null.
            return (configBase.LinkAccess.GetLinkedObject((int)DeviceItemBaseData.RedundantPartner)
                ?? configBase.LinkAccess.GetLinkedObject((int)DeviceItemBaseData.LeadingRedundantPartner)) != null;
        }

        public bool IsR1Config()
        {
            // Only the SR level counts as an R1 configuration, and the level is resolved through
            // the submodule's own basics facade.
            return InterfaceSubModule.CoreObject.GetRedundancyLevel(InterfaceSubModule.HwcnBasicsFacade) == RedundancyLevel.SR;
        }
    }
}
