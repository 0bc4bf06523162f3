/*
 * Builds the business-logic objects of the online service, choosing each concrete type from the
 * connection type, the CPU family or the engineering-system version. Some objects come from the
 * service container through Resolve, keyed by a core object where one is given. Others are created
 * here directly. The version-based converter methods read only the major version number: 14 and
 * above for program info and RTG data, and 19 and above for plain .NET types and UTC date-times.
 */
using System;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Tia.OnlineService.Caching;
using Siemens.Welrator.Safety.Tia.OnlineService.Connections;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms;
using Siemens.Welrator.Safety.Tia.OnlineService.PasswordUtilities;
using Serializer = Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms.OnlineLegacyPersistenceSerializer<Siemens.Welrator.Safety.Interface.IFailsafeProgramInfo>;

namespace  Siemens.Welrator.Safety.Tia.OnlineService.Factories
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    internal class OnlineServiceBlFactory : AbstractFactory, IOnlineServiceBlFactory
    {
        public OnlineServiceBlFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        /// <summary>
        /// Each interface is registered against a Dlcs entry, so Resolve calls below depend on
        /// these three registrations.
        /// </summary>
        protected override void RegisterServices()
        {
            Register<IPasswordManager>(Dlcs.PasswordManager); 
            Register<ILegitimationService>(Dlcs.LegitimationService);
            Register<IOnlineEventProvider>(Dlcs.OnlineEventProvider);
        }

        public ILegitimationService CreateLegitimationService(IProgrammableDevice device)
        {
            // The device's encapsulated core object is the key for Resolve, so each device gets
            // its own legitimation service.
            return this.Resolve<ILegitimationService>(device.ExtractEncapsulatedCoreObject());
        }

        public IOmsLegitimationService CreateOmsLegitimationService(IProgrammableDevice device)
        {
            // Wraps the per-device legitimation service from CreateLegitimationService rather than
            // resolving its own.
            return new OmsLegitimationService(this.CreateLegitimationService(device));
        }

        public IOmsOnlineSource CreateOmsOnlineSource()
        {
            return new OmsOnlineSource();
        }

        public IOnlineServiceCacheBase CreateFailsafeOnlineServiceCache(IFailsafeOnlineService failsafeOnlineService)
        {
            // Type checks run in order, so a connection that is both a life-list and a go-online
            // connection gets the life-list cache. Anything else falls back to the default cache.
            if (failsafeOnlineService.FailsafeConnection is ILifeListConnection)
                return new OnlineServiceLifeListCache(failsafeOnlineService);

            if (failsafeOnlineService.FailsafeConnection is IGoOnlineConnection)
                return new OnlineServiceGoOnlineCache(failsafeOnlineService, this.Resolve<IOnlineEventProvider>(failsafeOnlineService.FailsafeConnection.OfflineControllerTarget));

            return new OnlineServiceDefaultCache(failsafeOnlineService);
        }

        public IFOnlinePasswordUtilities CreateFOnlinePasswordUtilities(IFailsafeOnlineService onlineService,
                                                                        IOnlineServiceCacheBase onlineServiceCache)
        {
            if (onlineService == null)
                throw new ArgumentNullException("onlineService");

            if (onlineServiceCache == null)
                throw new ArgumentNullException("onlineServiceCache");

            var failsafeObjectFactory = this.Resolve<Siemens.Welrator.Safety.Interface.FOM.IFailsafeObjectFactory>();
            ICoreObject controllerTarget;

            // Password utilities need a live online controller target, and without one this throws
            // instead of returning null.
            if (!onlineService.FailsafeConnection.TryGetOnlineControllerTarget(out controllerTarget))
                throw new Siemens.Welrator.Safety.Interface.Exceptions.FOnlineConnectionException("Could not get online controller target.");

            var onlineCpu = failsafeObjectFactory.Create<Siemens.Welrator.Safety.Interface.FOM.IProgrammableDevice>(controllerTarget);
            // Classic CPUs get the classic utilities and all others get the Plus variant, and both
            // share one resolved password manager.
            if (onlineCpu.TypeInformation.IsClassic)
                return new FOnlineClassicPasswordUtilities(onlineService, onlineServiceCache, this.Resolve<IPasswordManager>());
            
            return new FOnlinePlusPasswordUtilities(onlineService, onlineServiceCache, this.Resolve<IPasswordManager>());
        }

        public OnlineProgram.IOnlineProgram CreateOnlineProgram(ITypeInformation typeInformation, IFailsafeOnlineService failsafeOnlineService)
        {
            if (typeInformation == null)
                throw new ArgumentNullException("typeInformation");

            if (failsafeOnlineService == null)
                throw new ArgumentNullException("failsafeOnlineService");

            // Same classic/Plus split as for password utilities, but decided from the given type
            // information rather than from the connection.
            if (typeInformation.IsClassic)
                return new OnlineProgram.OnlineClassicProgram(failsafeOnlineService);

            return new OnlineProgram.OnlinePlusProgram(failsafeOnlineService);
        }

        public IOnlineDataConverter<IFailsafeProgramInfo> CreateConverter(Version version)
        {
            // Convert.ToByte throws OverflowException for a major version above 255. Example: 13.0
            // reaches the InvalidOperationException below, while 14.0 or 20.1 get the V14
            // converter.
            if (Convert.ToByte(version.Major) >= 14)
            {
                // The converter gets a factory delegate, so it can create a fresh serializable
                // object each time it needs one.
                return new ProgramInfoConverter(() => new FailsafeProgramInfoSerializableV14(),
                                                new OnlinePersistanceSerializer<FailsafeProgramInfoSerializableV14>());
            }

            throw new InvalidOperationException(string.Format("No converter available for ES version {0}.", version));
        }

        public IOnlineDataConverter<IFailsafeProgramInfo> CreateDefaultReadConverter()
        {
            // Unlike the other converters, this one takes no version and always uses the legacy
            // serializer with its format binder.
            return new LegacyProgramInfoConverter(new Serializer(new OnlineLegacyPersistenceSerializationFormatBinder()));
        }

        public IOnlineDataConverter<IFailsafeRtgData> CreateRtgDataConverter(Version version)
        {
            // Same major-version threshold and overflow behaviour as CreateConverter, but for RTG
            // data.
            if (Convert.ToByte(version.Major) >= 14)
            {
                return new RtgDataConverter(() => new FailsafeRtgDataSerializableV14(),
                                            new OnlinePersistanceSerializer<FailsafeRtgDataSerializableV14>());
            }

            throw new InvalidOperationException(string.Format("No converter available for ES version {0}.", version));
        }

        public IOnlineDataConverter<T> CreateDotNetTypesConverter<T>(Version version)
        {
            // Below major version 19 this falls back to the legacy converter instead of throwing.
            // Example: 18.x goes legacy and 19.0 does not.
            if (Convert.ToByte(version.Major) >= 19)
                return new DotNetTypesConverter<T>(new OnlinePersistanceSerializer<T>());

            return this.CreateLegacyDotNetTypesConverter<T>();
        }

        private IOnlineDataConverter<T> CreateLegacyDotNetTypesConverter<T>()
        {
            return new LegacyDotNetTypesConverter<T>(new OnlineLegacyPersistenceSerializer<T>(new OnlineLegacyPersistenceSerializationFormatBinder()));
        }

        public IOnlineDataConverter<DateTime> CreateUtcDateTimeConverter(Version version)
        {
            // Major version 19 and above gets a dedicated UTC converter, while older versions
            // treat DateTime like any other .NET type through the legacy path.
            if (Convert.ToByte(version.Major) >= 19)
                return new DateTimeUtcConverter(() => new DateTimeSerializableV19(),
                                                new OnlinePersistanceSerializer<DateTimeSerializableV19>());

            return this.CreateLegacyDotNetTypesConverter<DateTime>();
        }
    }
}
