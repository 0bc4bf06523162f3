namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    using System.Text;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.Security;

    /// <summary>
    /// Provides functionality to write the PLUS password
    /// </summary>
    internal class PlusPasswordWriter : PlusPasswordBase, IPasswordWriter
    {
        #region construction and destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="PlusPasswordWriter"/> class.
        /// </summary>
        /// <param name="cpu">The F-CPU.</param>
        /// <param name="failsafePasswordManager">Offers access to functionalities of the F-Password-Manager.</param>
        public PlusPasswordWriter(IFCpu cpu, IPasswordManager failsafePasswordManager)
            : base(cpu, failsafePasswordManager)
        {
        }

        #endregion construction and destruction

        #region IPasswordWriter Members

        /// <summary>
        /// Writes the specified new password.
        /// </summary>
        /// <param name="newPassword">The new password.</param>
        void IPasswordWriter.Write(IPassword newPassword)
        {
            // A null password is stored as empty text, not as null.
            var passwordText = string.Empty;

            if (newPassword != null)
            {
                // Each byte maps to one ASCII character; Encoding.ASCII decodes bytes above 127 as
                // '?'.
                passwordText = Encoding.ASCII.GetString(newPassword.ToByteArray());
            }

            // The changed flag is raised on every write, even when the password is null.
            this.FCpu.FProgramSettings.FProgramPasswordChanged = true;
            this.FCpu.FProgramSettings.FProgramPasswordPlus = passwordText;
        }

        #endregion
    }
}
