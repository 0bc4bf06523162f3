/*
 * Builds the per-channel helper objects of a fail-safe channel model and the channel objects of a
 * module, drawing shared services from the service container of its base factory. Addressing and
 * channel type both depend on the registered developer-setting service, so RegisterServices must
 * have made that service resolvable before either is created. Channels with a core are created
 * from the channel info objects linked to the module info and returned sorted by channel number.
 * Channels without a core receive this factory, so they can later ask it for their own addressing,
 * sub-channels and type.
 */
using IFChannelCore = global::Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.IFChannelCore;
namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals.Factory
{
    using System;
    using System.Collections.Generic;
    using Automation.ObjectFrame;
    using Interface;
    using Interface.FOM;
    using Interface.ServiceContainer;
    using Model.ProxyInterface.OfflineModuleWithoutParameterModel;
    using System.Linq;

    class FChannelExtensionFactory : AbstractFactory, IFChannelExtensionFactory
    {
        public FChannelExtensionFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }

        protected override void RegisterServices()
        {
            // The developer-setting service is registered here because CreateChannelAddressing and
            // CreateChannelType resolve it on every call.
            this.Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);
        }

        public IFChannelAddressing CreateChannelAddressing(IFChannel fChannel)
        {
            // The setting is read on every call, so switching it affects only addressing objects
            // created after the change.
            if (this.Resolve<IFailsafeDevSetting>().IsDeveloperSettingActive(DevelopmentSettings.UseChannelAddressingOffsetForValidationtest))
            {
                return new FChannelAddressingWithOffsetForValidationtest(fChannel);
            }
            else
            {
                return new FChannelAddressing(fChannel);
            }
        }

        public IFSubChannels CreateSubChannels(IFChannel fChannel)
        {
            return new FSubChannels(fChannel);
        }

        public IFChannelType CreateChannelType(IFChannel fChannel)
        {
            return new FChannelType(fChannel, this.Resolve<IFailsafeDevSetting>());
        }

        public IFChannel CreateChannelWithoutCore(uint channelNumber, IFModuleModel fModuleModel)
        {
            // Passing this factory lets the channel build its own helper objects through this
            // class's Create methods.
            return new ChannelWithoutCore(channelNumber, fModuleModel, this, this.Resolve<IFailsafeObjectFactory>());
        }

        public IEnumerable<IFChannel> CreateChannelsWithCore(IFModuleModel moduleModel)
        {
            if (moduleModel == null)
            {
                throw new ArgumentNullException(nameof(moduleModel));
            }

            // ToListAndDispose copies the linked channel infos into a list and releases the
            // underlying collection before the channel objects are created from them.
            var linkedChannelInfos = moduleModel.ModuleInfoCore.GetLinkedObjects(global::Siemens.Welrator.Safety.Model.FChannelInfo.InRelations.FModuleInfoToFChannelInfo).ToListAndDispose().Select(t => t);
            // OrderBy is deferred, so the sort runs when the caller enumerates; for example,
            // channels numbered 2, 0, 1 come back as 0, 1, 2.
            return this.Resolve<IFailsafeObjectFactory>().Create<IFChannelCore>(linkedChannelInfos).OrderBy(channel => channel.ChannelNumber);
        }
    }
}
