/*
 * Chooses which consistency check to build for a CPU object. CreateConsistencyCheck tests in a
 * fixed order: first a developer setting that bypasses checking, then fast-commissioning F-CPUs,
 * then online CPUs, then offline CPUs, splitting the last two by whether the type is classic.
 * CreateBeforeDownloadConsistencyCheck adds a classic offline variant and otherwise falls back to
 * CreateConsistencyCheck. The services the checks need are registered in RegisterServices and
 * resolved on each call.
 */
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.ConsistencyCheck
{
    internal class ConsistencyCheckFactory : AbstractFactory, IConsistencyCheckFactory
    {
        public ConsistencyCheckFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }

        protected override void RegisterServices()
        {
            Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);
            Register<IFOnlineDlc>(Dlcs.FOnlineDlc);
            Register<IReleaseManagementService>(Dlcs.ReleaseManagementService);
            Register<IFailsafeSignatureService>(Dlcs.FailsafeSignatureService);
        }

        public IConsistencyCheck CreateConsistencyCheck(ICpuBase cpu)
        {
            // Tested first, so the bypass wins over every CPU type, even a null cpu; the returned
            // NoCheck reports consistent whatever the project holds.
            if (Resolve<IFailsafeDevSetting>().IsDeveloperSettingActive(DevelopmentSettings.DevsetIgnoreConsistencyCheck))
            {
                return new NoCheck();
            }

            // Only F-CPUs compiled as both original and fast-commissioning get
            // FastCommissioningCheck; any other F-CPU falls through to the interface tests below.
            if (cpu is IFCpu iFCpu)
            {
                if (iFCpu.FProgramSettings.FastCommissioningCompileKind.Equals(FastCommissioningCompileKind.OriginalAndFastCommissioning))
                {
                    return new FastCommissioningCheck(cpu, Resolve<IFailsafeSignatureService>());
                }
            }

            // Online is tested before offline, so an object implementing both interfaces gets an
            // online check.
            if (cpu is IUnspecificOnlineCpu)
            {
                // The cast on the second branch gives the conditional expression a common type,
                // because the two check classes differ.
                return cpu.TypeInformation.IsClassic
                           ? new OnlineClassicCheck(cpu, Resolve<IFOnlineDlc>().GetOrCreateFailsafeOnlineService(cpu), Resolve<IFailsafeSignatureService>())
                           : new OnlinePlusCheck(cpu, Resolve<IFOnlineDlc>().GetOrCreateFailsafeOnlineService(cpu), Resolve<IFailsafeSignatureService>()) as IConsistencyCheck;
            }

            if (cpu is IUnspecificCpu)
            {
                return cpu.TypeInformation.IsClassic
                           ? new OfflineClassicCheck(cpu, Resolve<IFailsafeSignatureService>())
                           : new OfflinePlusCheck(cpu, Resolve<IFailsafeSignatureService>()) as IConsistencyCheck;
            }

            // Reached when cpu matches none of the interfaces above, which includes a null cpu.
            throw new System.InvalidOperationException("cpu is of wrong type.");
        }

        public IConsistencyCheck CreateBeforeDownloadConsistencyCheck(ICpuBase cpu)
        {
            // Dereferences cpu directly, so a null cpu throws here. A classic CPU that is not
            // IUnspecificCpu reaches the ArgumentException below, while a non-classic CPU gets the
            // ordinary check.
            if (cpu.TypeInformation.IsClassic)
            {
                if (cpu is IUnspecificCpu)
                {
                    return new OfflineClassicBeforeDownloadModeCheck(cpu, Resolve<IReleaseManagementService>(), Resolve<IFailsafeSignatureService>());
                }
            }
            else
            {
                return CreateConsistencyCheck(cpu);
            }

            throw new System.ArgumentException("The cpu is of the wrong type.");
        }
    }
}
