/*
 * Lifecycle variant that, besides the module info, builds a channel model for each module. It
 * synchronizes with the hardware configuration for every periphery update type except
 * ForSoftwareDelta; with that type, TryUpdate only validates the existing modules. It always
 * reports that an update is needed and allows one only when the safety system version check
 * passes.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Common.FEngineDlc
{
    internal class ModuleModelLifecyclePlus : ModuleModelLifecycleBase
    {
        private readonly IModuleChannelModel m_ModuleChannelModel;
        private readonly PeripheryUpdateType m_PeripheryUpdateType;

        public ModuleModelLifecyclePlus(IFailsafeObjectFactory failsafeObjectFactory, IFCpu fCpu,
            IHwcnInfo hwcnInfo, IModuleChannelModel moduleChannelModel,
            ILibraryKnowHowPlus libraryKnowHowPlus, PeripheryUpdateType peripheryUpdateType)
            : base(failsafeObjectFactory, fCpu, hwcnInfo, libraryKnowHowPlus)
        {
            m_ModuleChannelModel = moduleChannelModel ??
                                   throw new ArgumentNullException("moduleChannelModel");
            m_PeripheryUpdateType = peripheryUpdateType;
        }

        protected override bool NeedsToSynchronizeFhwcnModel =>
            !(m_PeripheryUpdateType == PeripheryUpdateType.ForSoftwareDelta);

        /// <summary>
        /// The module is reloaded from the hardware configuration before its channel model is built
        /// on the new info, so the channels come from current periphery data.
        /// </summary>
        protected override void CreateAdditionalModuleModel(ICoreObject periphery,
            ICoreObject moduleInfoCore)
        {
            var fModule = GetFModule(periphery);
            fModule.ReloadFromHwcn();
            m_ModuleChannelModel.CreateModel(fModule, moduleInfoCore);
        }

        protected override bool NeedsUpdateInternal(IFCpu fCpu)
        {
            return true;
        }

        /// <summary>
        /// On exchange the module is reloaded, its old channels are removed from its existing info,
        /// and the channel model is rebuilt on that same info. The info object is kept and only its
        /// channels are replaced, and removing first keeps old and new channels from piling up.
        /// </summary>
        protected override void OnExchangePeriphery(ICoreObject periphery)
        {
            var fModule = GetFModule(periphery);
            fModule.ReloadFromHwcn();
            var moduleInfoCore =
                ((IHasAdditionalCoreObjects) fModule).GetAdditionalCoreObject(AdditionalCoreObjects
                    .FailsafeInformation);
            m_ModuleChannelModel.RemoveChannelsFromModule(moduleInfoCore);
            m_ModuleChannelModel.CreateModel(fModule, moduleInfoCore);
        }

        protected override bool CanBeUpdatedInternal(IFCpu fCpu,
            ICpuHardwareFeedback cpuHardwareFeedback)
        {
            if (!CheckIncompatibleSafetySystemVersion(fCpu, cpuHardwareFeedback))
            {
                return false;
            }

            return true;
        }
    }
}
