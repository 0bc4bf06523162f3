using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    /// <summary>
    /// Implements a password cryptography service on a CPU with legacy FKey handling (i.e. no FKeyNg support).
    /// </summary>
    internal class ClassicPasswordWriter : ClassicPasswordBase, IPasswordWriter
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="cpuModel">The CPU model to attach instance to.</param>
        /// <param name="failsafePasswordManager">Failsafe password manager instance.</param>
        public ClassicPasswordWriter(IFCpuModel cpuModel, IPasswordManager failsafePasswordManager) : base(cpuModel, failsafePasswordManager)
        {
        }

        /// <summary>
        /// Implements a modification of the FKeys stored on this CPU in accordance with the provided failsafe password.
        /// </summary>
        /// <param name="password">The password from which to create the FKeys on this CPU; may be null to delete the FKeys.</param>
        void IPasswordWriter.Write(IPassword password)
        {
            // Delete the FKey if no password is given. Otherwise store the crypted password in the control program's FKEY.
            if (password == null)
            {
                DeleteKeyCore();
            }
            else
            {
                // Create a key structure from the plain text password.
                byte[] act = password.ToByteArray();
                int numBytes = act.Length;
                // An odd byte count is rounded up so the last byte still gets a key of its own,
                // with a zero low byte.
                if ((numBytes % 2) != 0)
                {
                    ++numBytes;
                }

                // The key object is created only when none exists, so the assignment below has a
                // target. An existing object is reused.
                if (!HasPassword)
                {
                    CreateKeyCore();
                }

                FKeyStructure[] structs = new FKeyStructure[numBytes / 2];
                for (int loop = 0; loop < (numBytes / 2); ++loop)
                {
                    // Each key packs two bytes, high byte first. For example, bytes 0x12 0x34 0x56
                    // give the keys 0x1234 and 0x5600.
                    int lowByte = ((loop * 2) + 1) < act.Length ? act[(loop * 2) + 1] : 0;
                    structs[loop].Key = (act[loop * 2] << 8) + lowByte;
                }

                // This replaces the whole key array, so no earlier keys survive. An empty byte
                // array stores zero keys.
                FKey.Keys = new ArrayOfKeys(structs);
            }
        }

        /// <summary>
        /// Creates a simple FKey object on the CPU.
        /// </summary>
        private void CreateKeyCore()
        {
            global::Siemens.Welrator.Safety.Model.FKey.CreateInstance(CpuModel.FailsafeInfoCore.Context, CpuModel.FailsafeInfoCore);
        }

        /// <summary>
        /// Deletes the simple FKey object from this CPU.
        /// </summary>
        private void DeleteKeyCore()
        {
            FKey.CoreObject.Delete();
        }
    }
}
