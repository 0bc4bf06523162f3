/*
 * Creates or deletes the transient online partner of a CPU's failsafe info object for a given
 * online target. Both paths first turn the target into a failsafe online CPU, then read the
 * failsafe info core object from its CPU model. If either step yields nothing, the call quietly
 * does nothing.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using ServiceContainer = global::Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Factories
{
    internal class FailsafeInfoOnlineObjectFactory : AbstractFactory, IFailsafeInfoOnlineObjectFactory
    {
        /// <summary>
        /// Resolved again on every read rather than stored.
        /// </summary>
        private IFOnlineDlc FOnlineDlc
        {
            get { return Resolve<IFOnlineDlc>(); }
        }

        public FailsafeInfoOnlineObjectFactory(ServiceContainer.IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }

        protected override void RegisterServices()
        {
            Register<IFOnlineDlc>(Dlcs.FOnlineDlc);
        }

        /// <summary>
        /// Raises no error when the target is not a failsafe online CPU or has no failsafe info
        /// object; the call simply returns.
        /// </summary>
        public void TryCreateFailsafeInfoOnlineObject(ICoreObject onlineTarget)
        {
            if (TryGetUnspecificOnlineCpu(onlineTarget, out IUnspecificOnlineCpu unspecificOnlineCpu) && TryGetFailsafeInfoObject(unspecificOnlineCpu.Cpu.CpuModel, out ICoreObject failsafeInfoObject))
            {
                FOnlineDlc.CreateTransientOnlinePartnerWhenNotExisting(failsafeInfoObject, onlineTarget);
            }
        }

        public void TryDeleteFailsafeInfoOnlineObject(ICoreObject onlineTarget)
        {
            if (TryGetUnspecificOnlineCpu(onlineTarget, out IUnspecificOnlineCpu unspecificOnlineCpu) && TryGetFailsafeInfoObject(unspecificOnlineCpu.CpuModel, out ICoreObject failsafeInfoObject))
            {
                FOnlineDlc.DeleteOnlineObject(failsafeInfoObject);
            }
        }

        private bool TryGetFailsafeInfoObject(IFCpuModel cpuModel, out ICoreObject failsafeInfoObject)
        {
            failsafeInfoObject = cpuModel?.FailsafeInfoCore;
            return failsafeInfoObject != null;
        }

        /// <summary>
        /// A null target throws. Otherwise the boolean returned by TryCreate is ignored, and
        /// success is judged only by whether the out value is non-null.
        /// </summary>
        private bool TryGetUnspecificOnlineCpu(ICoreObject onlineTarget, out IUnspecificOnlineCpu unspecificOnlineCpu)
        {
            if (onlineTarget == null)
            {
                throw new System.ArgumentNullException(nameof(onlineTarget));
            }
            Resolve<IFailsafeObjectFactory>().TryCreate(onlineTarget, out unspecificOnlineCpu);
            return unspecificOnlineCpu != null;
        }
    }
}
