/*
 * Builds the change-listener objects for a failsafe CPU from services resolved through the
 * AbstractFactory base. RegisterServices maps each service interface to the name it is looked up
 * by, and the Create methods combine those services with the CPU. Every failsafe object listener
 * created here shares one lazily built event provider, which the factory owns and disposes.
 * Notificators created here build their own listener back through this factory while they are
 * being constructed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Blocks.DOLExternal.PlusOB;
using Siemens.Welrator.PlcLanguages.PLCrossRef;
using Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener.EventListener.Base;
using Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener.EventListener.FailsafeObjectListener;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.Common.EventHandling;


namespace Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener
{
    internal class ChangeListenerBlFactory : AbstractFactory, IChangeListenerBlFactory, IDisposable
    {
        /// <summary>
        /// Created on first use by GetChangeListenerEventHandler and shared by every listener;
        /// disposed together with the factory.
        /// </summary>
        private IFailsafeOverallSignatureEventProvider m_EventProvider;

        public ChangeListenerBlFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        protected override void RegisterServices()
        {
            Register<ICoreContext>(Dlcs.CoreContext);
            Register<IClassifier>(Dlcs.FailsafeClassifierService);
            Register<IXRefInformation>(Dlcs.IecplXrefInformationService);
            Register<IFailsafeData>(Dlcs.Failsafe);
            Register<IFailsafeEventManager>(Dlcs.FailsafeEventManager);
            Register<IFailsafeDevSettingDispatch>(Dlcs.DevSettingDispatch);
            Register<IOBEventSupport>(Dlcs.OBManager);
            Register<IProductExtender>("Siemens.Simatic.Safety.Common.ProductExtender");
        }

        public IOverallSignatureNotificator CreateOverallSignatureNotificator(IFCpu cpu)
        {
            // Classic CPUs reset the signature through IFailsafeData, so that service is resolved
            // and passed along. All other CPUs get the Plus variant, which writes the CPU
            // properties directly.
            if (cpu.TypeInformation.IsClassic)
            {
                return new ClassicOverallSignatureNotificator(this, cpu, Resolve<IFailsafeData>());
            }
            else
            {
                return new PlusOverallSignatureNotificator(this, cpu);
            }
        }

        public IFailsafeOverallSignatureListener CreateFailsafeObjectListener(IFCpu cpu)
        {
            // Each call makes a new listener, but all of them receive the same cached event
            // provider.
            return new FailsafeOverallSignatureListener(this, cpu, GetChangeListenerEventHandler(),
                Resolve<IFailsafeDevSettingDispatch>());
        }

        public IUsedObjectsCollector CreateUsedFObjectsCollector(IFCpu cpu)
        {
            return new UsedFObjectsCollector(Resolve<ICoreContext>(), Resolve<IXRefInformation>(), cpu);
        }

        public IRestoringUsedObjectsCollector CreateRestoringUsedFObjectsCollector(IFCpu cpu)
        {
            return new RestoringUsedFObjectsCollector(Resolve<ICoreContext>(), Resolve<IXRefInformation>(), cpu);
        }

        public IUsedObjectsCollector CreateAllUsedObjectsCollector(IFCpu cpu,
            IEnumerable<IPlainTree> fMakeTrees)
        {
            return CreateAllUsedObjectsCollector(fMakeTrees, CreateUsedFObjectsCollector(cpu));
        }

        public IUsedObjectsCollector CreateAllUsedObjectsCollector(IEnumerable<IPlainTree> fMakeTrees,
            IUsedObjectsCollector usedFObjectsCollector)
        {
            // Collectors from every ISafetyCoreExtension found by the product extender come first,
            // and the given F-object collector is appended last. With no extensions, the result
            // wraps only that collector.
            return new AllUsedObjectsCollector(
                Resolve<IProductExtender>()
                    .Get<ISafetyCoreExtension>()
                    .SelectMany(module => module.GetCollectorsForObjectsUsedInFProgram(fMakeTrees))
                    .Append(usedFObjectsCollector), fMakeTrees);
        }

        public IUsedObjectsReader CreateUsedObjectsReader(IFCpu cpu)
        {
            // The version string recorded at the last compile chooses the reader. "2.0" reads
            // without a collector. "1.0" gets a fresh F-object collector, and so does any other
            // value, including null or an unknown version, which falls to the V0 reader.
            switch (cpu.FailsafeProgram.VersionOfUsedObjectsFromLastCompile)
            {
                case "2.0":
                    return new UsedObjectsReaderV2(Resolve<ICoreContext>(), cpu);
                case "1.0":
                    return new UsedObjectsReaderV1(Resolve<ICoreContext>(), cpu, CreateUsedFObjectsCollector(cpu));
                default:
                    return new UsedObjectsReaderV0(Resolve<ICoreContext>(), cpu, CreateUsedFObjectsCollector(cpu));
            }
        }

        private IFailsafeOverallSignatureEventProvider GetChangeListenerEventHandler()
        {
            // Built on the first call only; the filter factory is created together with it and not
            // kept separately.
            if(m_EventProvider == null)
            {
                m_EventProvider = new FailsafeOverallSignatureEventHandlerPlugin(
                    Resolve<ICoreContext>(),
                    Resolve<IFailsafeObjectFactory>(),
                    Resolve<IClassifier>(),
                    Resolve<IFailsafeEventManager>(),
                    GetFailsafeOverallSignatureEventFilterFactory());
            }

            return m_EventProvider;
        }

        private IFailsafeOverallSignatureEventFilterFactory GetFailsafeOverallSignatureEventFilterFactory()
        {
            return new FailsafeOverallSignatureEventFilterFactory(Resolve<IFailsafeDevSettingDispatch>(),
                Resolve<IOBEventSupport>(),
                Resolve<IFailsafeObjectFactory>());
        }

        void IDisposable.Dispose()
        {
            // Nothing is disposed if no listener was ever created.
            if(m_EventProvider != null)
            {
                m_EventProvider.Dispose();
            }
        }
    }
}
