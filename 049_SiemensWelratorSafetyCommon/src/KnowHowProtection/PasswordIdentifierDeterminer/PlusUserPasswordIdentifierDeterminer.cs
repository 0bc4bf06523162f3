/*
 * Extends the plus determiner so the caller's user password becomes the suffix. The base class
 * fetches the password for the identifier chosen by PlusPasswordIdentifierDeterminer, then appends
 * the user password's characters to it.
 */
using System;
using System.Security;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Security;

namespace Siemens.Welrator.Safety.Common.KnowHowProtection.PasswordIdentifierDeterminer
{
    using Safety.Interface.Utilities;

    internal class PlusUserPasswordIdentifierDeterminer : PlusPasswordIdentifierDeterminer
    {
        private readonly SecureString m_UserPassword;

        public PlusUserPasswordIdentifierDeterminer(IFBlock fBlock, SecureString userPassword, ISecurityStringsWrapper securityStrings)
            : base(fBlock, securityStrings)
        {
            // A null user password is rejected here, at construction, rather than when the suffix
            // is built.
            this.m_UserPassword = userPassword ?? throw new ArgumentNullException(nameof(userPassword));
        }

        protected override bool AppendIsNeeded => true;

        protected override string GetPasswordSuffix()
        {
            // Converts the secure user password to a plain string only to copy its characters into
            // the result.
            return this.m_UserPassword.ConvertToUnsecrureString();
        }
    }
}
