/*
 * Returns the system hardware signature that the CPU object already holds as its expected value,
 * without any calculation and without the coded tree or factory that the coded accessor uses.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.HardwareData.System
{
    using global::System;
    using Interface.FOM;

    /// <summary>
    /// Internal accessor to retrieve the system hardware signature
    /// </summary>
    internal class PlainSystemHardwareSignatureAccessor : ISystemHardwareSignatureAccessor
    {
        private readonly IFCpu m_Cpu;

        public PlainSystemHardwareSignatureAccessor(IFCpu cpu)
        {
            if (cpu == null)
            {
                throw new ArgumentNullException(nameof(cpu));
            }

            m_Cpu = cpu;
        }

        /// <inheritdoc />
        public uint GetSystemHardwareSignature()
        {
            // The constructor rejects a null CPU, so this read never runs against a null
            // reference.
            return m_Cpu.SystemHardwareSignatureExpected;
        }
    }
}
