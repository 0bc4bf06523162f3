/*
 * Service-locating factory for the CPU wipe. It registers the services FWipe needs and builds
 * FWipe with them resolved. It passes itself in, so FWipe can later ask for the runtime-group wipe
 * strategy that matches a CPU's type.
 */
using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.UserAction;
using Siemens.Welrator.Safety.Interface.SwUnit;

namespace Siemens.Welrator.Safety.Core
{
    internal class FWipeFactory : AbstractFactory, IFWipeFactory
    {
        public FWipeFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        protected override void RegisterServices()
        {
            // Maps each service interface to its container name so that the Resolve calls below
            // can find it.
            Register<ICoreUserActionService>(Dlcs.CoreUserActionService);
            Register<IFailsafeBlockManager>(Dlcs.FailsafeBlockManager);
            Register<IFailsafeData>(Dlcs.Failsafe);
            Register<IRevalidateFTagOnModuleInfoChanges>(Dlcs.RevalidateFTagOnModuleInfoChanges);
            Register<ISafetySwUnitService>(Dlcs.SafetySwUnitService);
            Register<IProductExtender>("Siemens.Welrator.Safety.Common.ProductExtender");
        }

        public IFWipe CreateFWipe()
        {
            // Each call builds a new FWipe. Passing this lets the wipe request per-CPU
            // runtime-group strategies from this same factory.
            return new FWipe(Resolve<IFailsafeObjectFactory>(),
                Resolve<ICoreUserActionService>(),
                Resolve<IFailsafeData>(),
                Resolve<IRevalidateFTagOnModuleInfoChanges>(),
                Resolve<IFailsafeBlockManager>(), 
                Resolve<ISafetySwUnitService>(),
                Resolve<IProductExtender>(),
                this
                );
        }

        public IRuntimegroupWipe CreateRuntimegroupWipe(IFCpu fCpu)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException("fCpu");
            }
            // Plus CPUs get a strategy that deletes each runtime group outright. Every other CPU
            // gets the classic strategy, which only removes the stored runtime-group info.
            if (fCpu.TypeInformation.IsPlus)
            {
                return new PlusRuntimegroupWipe(Resolve<IFailsafeData>());
            }
            return new ClassicRuntimegroupWipe(Resolve<IFailsafeData>());
        }
    }
}
