using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Security;

namespace Siemens.Welrator.Safety.Common.KnowHowProtection.PasswordIdentifierDeterminer
{
    /// <summary>
    /// <see cref="IPasswordIdentifierDeterminer"/> implementation for F-blocks (fbt and fb) of library generation 'PLUS'.
    /// </summary>
    class PlusPasswordIdentifierDeterminer : PasswordIdentifierDeterminerBase
    {
        /// <summary>
        ///  Initializes an instance of the <see cref="PlusPasswordIdentifierDeterminer"/> class.
        /// </summary>
        /// <param name="fBlock">F-block instance.</param>
        /// <param name="securityStrings">Security strings, language-specific resources of the security strings.</param>
        public PlusPasswordIdentifierDeterminer(IFBlock fBlock, ISecurityStringsWrapper securityStrings) : base(fBlock, securityStrings)
        {
        }

        /// <summary>
        /// <see cref="PasswordIdentifierDeterminerBase.DeterminePasswordIdentifier(IFBlock)"/>.
        /// </summary>
        protected override KnowHowProtectionPasswordIdentifier DeterminePasswordIdentifier(IFBlock fBlock)
        {
            // The fBlock argument is not inspected here, so every PLUS F-block, whether fbt or fb,
            // reports CommentPassword. Nothing about the block's content or the security strings
            // changes the result of this override.
            return KnowHowProtectionPasswordIdentifier.CommentPassword;
        }
    }
}
