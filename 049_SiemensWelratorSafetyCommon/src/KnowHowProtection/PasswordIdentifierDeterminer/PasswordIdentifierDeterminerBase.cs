/*
 * Template for turning an F-block into a know-how protection password. Subclasses pick the
 * identifier and may supply a suffix. GetKnowHowProtectionPassword looks up the password for that
 * identifier through the security strings wrapper. When AppendIsNeeded is true, it then appends
 * the suffix characters. Both constructor arguments must be non-null.
 */
using System;
using System.Security;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Security;

namespace Siemens.Welrator.Safety.Common.KnowHowProtection.PasswordIdentifierDeterminer
{
    internal abstract class PasswordIdentifierDeterminerBase : IPasswordIdentifierDeterminer
    {
        protected readonly IFBlock m_FBlock;
        protected readonly ISecurityStringsWrapper m_SecurityStrings;

        protected PasswordIdentifierDeterminerBase(IFBlock fBlock, ISecurityStringsWrapper securityStrings)
        {
            this.m_FBlock = fBlock ?? throw new ArgumentNullException(nameof(fBlock));
            this.m_SecurityStrings = securityStrings ?? throw new ArgumentNullException(nameof(securityStrings));
        }

        public SecureString GetKnowHowProtectionPassword()
        {
            // The identifier property calls DeterminePasswordIdentifier on every access, so a
            // subclass that throws for unhandled blocks throws here.
            var concreteKnowHowProtectionPassword = this.m_SecurityStrings.GetKnowHowProtectionPassword((int)this.KnowHowProtectionPasswordIdentifier);
            return this.AppendSuffixIfNeeded(concreteKnowHowProtectionPassword);
        }

        protected SecureString AppendSuffixIfNeeded(SecureString password)
        {
            if (this.AppendIsNeeded)
            {
                // The suffix is appended in place to the SecureString returned by the wrapper;
                // AppendChar throws if that instance is read-only.
                password = this.AppendToSecureString(password, this.GetPasswordSuffix());
            }

            return password;
        }

        protected virtual string GetPasswordSuffix()
        {
            return string.Empty;
        }

        public KnowHowProtectionPasswordIdentifier KnowHowProtectionPasswordIdentifier => this.DeterminePasswordIdentifier(this.m_FBlock);

        protected abstract KnowHowProtectionPasswordIdentifier DeterminePasswordIdentifier(IFBlock fBlock);

        private SecureString AppendToSecureString(SecureString origin, string addition)
        {
            var additionLocal = addition;

            foreach (var element in additionLocal)
            {
                origin.AppendChar(element);
            }

            return origin;
        }

        /// <summary>
        /// Defaults to false, so the bare password is returned unless a subclass opts in.
        /// </summary>
        protected virtual bool AppendIsNeeded => false;
    }
}
