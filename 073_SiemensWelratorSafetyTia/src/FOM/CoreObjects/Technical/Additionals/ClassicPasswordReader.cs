using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    /// <summary>
    /// Implements a password cryptography service on a CPU with legacy FKey handling (i.e. no FKeyNg support).
    /// </summary>
    internal class ClassicPasswordReader : ClassicPasswordBase, IPasswordReader
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="cpuModel">The CPU model to attach instance to.</param>
        /// <param name="failsafePasswordManager">Failsafe password manager instance.</param>
        public ClassicPasswordReader(IFCpuModel cpuModel, IPasswordManager failsafePasswordManager) : base(cpuModel, failsafePasswordManager)
        {
        }

        /// <summary>
        /// Gets a failsafe password from the FKeys present on the CPU.
        /// </summary>
        /// <returns>A failsafe password calculated from the FKeys.</returns>
        IPassword IPasswordReader.Read()
        {
            // The password manager always receives exactly 30 values. The stored keys fill the
            // front in their stored order, and the rest stay zero.
            int[] cryptedValues = new int[30];
            int loop;
            for (loop = 0; loop < FKey.Keys.Count; loop++)
            {
                cryptedValues[loop] = FKey.Keys[loop].Key;
            }

            // Fill the remaining crypted values with zero (this is the most simplistic padding technique).
            for (int loopNull = loop; loopNull < 30; loopNull++)
            {
                cryptedValues[loopNull] = 0;
            }

            // When no keys are stored, all 30 values passed here are zero.
            return PasswordManager.GetPassword(cryptedValues);
        }
    }
}
