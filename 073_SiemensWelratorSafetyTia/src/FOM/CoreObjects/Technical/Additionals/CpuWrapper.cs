/*
 * Supplies the CPU belonging to a core object, creating it through the fail-safe object factory
 * from the core object's target and keeping it for later calls.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal class CpuWrapper : IHasUnspecificCpu
    {
        private IUnspecificCpu m_FomCpuObject;
        private readonly ICoreObject m_CoreObject;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        public CpuWrapper(ICoreObject coreObject, IFailsafeObjectFactory failsafeObjectFactory)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException("failsafeObjectFactory");
            }

            m_CoreObject = coreObject;
            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        public IUnspecificCpu Cpu
        {
            get
            {
                return GetCpu();
            }
        }

        /// <summary>
        /// Returns the cached CPU while it reports IsValid; when nothing is cached or the cached
        /// one has become invalid, the factory is asked again with the current GetTarget() result,
        /// so the target is looked up anew on each refresh.
        /// </summary>
        private IUnspecificCpu GetCpu()
        {
            if (m_FomCpuObject != null && m_FomCpuObject.IsValid)
            {
                return m_FomCpuObject;
            }

            m_FomCpuObject = m_FailsafeObjectFactory.Create<IUnspecificCpu>(m_CoreObject.GetTarget());

            return m_FomCpuObject;
        }
    }
}
