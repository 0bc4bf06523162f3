namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.Security;

    /// <summary>
    /// Provides functionality to read the PLUS password
    /// </summary>
    internal class PlusPasswordReader : PlusPasswordBase, IPasswordReader
    {
        #region construction and destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="PlusPasswordReader"/> class.
        /// </summary>
        /// <param name="cpu">The F-CPU.</param>
        /// <param name="failsafePasswordManager">Offers access to functionalities of the F-Password-Manager.</param>
        public PlusPasswordReader(IFCpu cpu, IPasswordManager failsafePasswordManager)
            : base(cpu, failsafePasswordManager)
        {
        }

        #endregion construction and destruction

        #region IPasswordReader Members

        /// <summary>
        /// Reads the PLUS password
        /// </summary>
        /// <returns>Returns the PLUS password.</returns>
        IPassword IPasswordReader.Read()
        {
            // The stored text goes to the password manager unchanged, so the result depends on
            // what the writer stored: ASCII text from the password bytes, or empty text after a
            // null password was written.
            return this.PasswordManager.GetPassword(this.FCpu.FProgramSettings.FProgramPasswordPlus);
        }

        #endregion
    }
}
