/*
 * Exposes the CPU of an IHasUnspecificCpu as an IFCpu by casting on every access; a CPU that is
 * not an IFCpu raises InvalidCastException, and null passes through as null.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal class FCpuWrapper : IHasFcpu
    {
        private readonly IHasUnspecificCpu m_HasUnspecificCpu;

        public FCpuWrapper(IHasUnspecificCpu hasUnspecificCpu)
        {
            if (hasUnspecificCpu == null)
            {
                throw new ArgumentNullException("hasUnspecificCpu");
            }

            m_HasUnspecificCpu = hasUnspecificCpu;
        }

        public IFCpu FCpu
        {
            get
            {
                return (IFCpu)m_HasUnspecificCpu.Cpu;
            }
        }
    }
}
