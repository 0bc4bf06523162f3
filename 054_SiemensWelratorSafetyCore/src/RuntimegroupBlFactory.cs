/*
 * Builds runtime group managers for an F-CPU, choosing Plus or Classic implementations from
 * cpu.TypeInformation.IsPlus. RegisterServices maps each service interface to a named container
 * entry, and CreateRuntimegroupManager resolves those services by interface to wire a core
 * lifecycle, a block creator and the manager together. The dev-logic support service is registered
 * and resolved only when the F plug-in reports itself installed; otherwise a new support object is
 * built. The factory passes itself into each manager it creates.
 */
using System;
using Siemens.Automation.Security.AuditLog;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.Core
{
    internal class RuntimegroupBlFactory : Safety.Interface.AbstractFactory, Safety.Interface.IRuntimegroupBlFactory
    {
        /// <summary>
        /// True only when the resolved dev setting is an IFailsafeDevSettingDispatch that reports
        /// the plug-in installed; the service is resolved on every read.
        /// </summary>
        private bool IsFPluginInstalled
        {
            get
            {
                return (Resolve<IFailsafeDevSetting>() is IFailsafeDevSettingDispatch) &&
                       (Resolve<IFailsafeDevSetting>() as IFailsafeDevSettingDispatch).IsFPlugInInstalled;
            }
        }

        public RuntimegroupBlFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }

        protected override void RegisterServices()
        {
            Register<IBlockService>("PlcLanguages.BlockLogic.BlockService");
            Register<IFailsafeBlockManager>(Dlcs.FailsafeBlockManager);
            Register<IDefaultBlocknameService>(Dlcs.DefaultBlocknameService);
            Register<IFailsafeLibraryService>(Dlcs.FailsafeLibraryService);
            Register<IFailsafeKnowHowProtection>(Dlcs.FailsafeKnowHowProtectionService);
            Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
            Register<IBlockGenerationService>(Dlcs.BlockGenerationService);
            Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);
            Register<IHwcnInfo>(Dlcs.FEngineFacadeDlc);
            Register<IFailsafeData>(Dlcs.Failsafe);
            Register<IBlocksFinder>("Siemens.Simatic.Safety.Core.BlocksFinder");
            // This runs after IFailsafeDevSetting is registered because the plug-in check resolves
            // that service.
            RegisterDevLogicSupportIfPossible();
        }

        private void RegisterDevLogicSupportIfPossible()
        {
            if (!IsFPluginInstalled)
            {
                return;
            }

            Register<IRuntimeGroupManagerSupport>(Dlcs.RuntimeGroupManagerDevSupport);
        }

        public IRuntimegroupManager CreateRuntimegroupManager(IFCpu cpu)
        {
            if (cpu == null)
            {
                throw new ArgumentNullException("cpu");
            }

            var runtimeGroupCoreLifeCycle = CreateRuntimegroupCoreLifeCycle(cpu);
            // The same IsPlus flag selects the lifecycle in CreateRuntimegroupCoreLifeCycle, so
            // the lifecycle and the manager are always of the same kind.
            if (cpu.TypeInformation.IsPlus)
            {
                var runtimeGroupValues = CreateRuntimegroupValues(cpu);
                return new PlusRuntimegroupManager(
                    runtimeGroupCoreLifeCycle,
                    new PlusRuntimeGroupBlockCreator(Resolve<IBlockGenerationService>(),
                        Resolve<IFailsafeKnowHowProtection>(), Resolve<IDefaultBlocknameService>()),
                    Resolve<IFailsafeObjectFactory>(),
                    Resolve<IBlockService>(), Resolve<IDefaultBlocknameService>(), this,
                    Resolve<IFailsafeLibraryService>(), Resolve<IFailsafeKnowHowProtection>(),
                    runtimeGroupValues,
                    Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus,
                    GetRuntimeGroupManagerSupport(),
                    Resolve<IBlocksFinder>());
            }

            // The classic manager gets no runtime group values, no library know-how and no dev
            // support; its block creator works through the fail-safe block manager.
            return new ClassicRuntimegroupManager(runtimeGroupCoreLifeCycle,
                new ClassicRuntimeGroupBlockCreator(Resolve<IFailsafeBlockManager>()),
                Resolve<IFailsafeObjectFactory>(),
                Resolve<IBlockService>(), Resolve<IDefaultBlocknameService>(), this,
                Resolve<IFailsafeLibraryService>(),
                Resolve<IFailsafeKnowHowProtection>(),
                Resolve<IBlocksFinder>());
        }

        public IRuntimegroupValues CreateRuntimegroupValues(IFCpu cpu)
        {
            return new RuntimegroupValues(cpu);
        }

        private IRuntimeGroupManagerSupport GetRuntimeGroupManagerSupport()
        {
            var protection = Resolve<IFailsafeKnowHowProtection>();
            // Without the plug-in, IRuntimeGroupManagerSupport was never registered, so a new
            // instance is created instead of being resolved.
            if (!IsFPluginInstalled)
            {
                return new RuntimeGroupManagerSupport().SetFailsafeKnowHowProtection(protection);
            }

            var runtimeGroupManagerSupport = Resolve<IRuntimeGroupManagerSupport>();
            if (runtimeGroupManagerSupport == null)
            {
                // With the plug-in installed, the registered support service is required, and a
                // failed resolution ends manager creation here.
                throw new InvalidOperationException();
            }

            return runtimeGroupManagerSupport.SetFailsafeKnowHowProtection(protection);
        }

        private IRuntimegroupCoreLifeCycle CreateRuntimegroupCoreLifeCycle(IFCpu cpu)
        {
            if (cpu.TypeInformation.IsPlus)
            {
                return new PlusRuntimegroupCoreLifeCycle(Resolve<IBlockService>(), Resolve<IFailsafeData>(),
                    new CoreObjectCreator(Resolve<IFailsafeObjectFactory>()));
            }

            // The classic lifecycle additionally needs the fail-safe block manager and the
            // hardware configuration info, which the Plus lifecycle does not take.
            return new ClassicRuntimegroupCoreLifeCycle(Resolve<IBlockService>(), Resolve<IFailsafeData>(),
                Resolve<IFailsafeBlockManager>(),
                new CoreObjectCreator(Resolve<IFailsafeObjectFactory>()),
                Resolve<IHwcnInfo>());
        }
    }
}
