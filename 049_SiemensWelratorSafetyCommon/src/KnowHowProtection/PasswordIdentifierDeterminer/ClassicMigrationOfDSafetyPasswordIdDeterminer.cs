using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Security;

namespace Siemens.Welrator.Safety.Common.KnowHowProtection.PasswordIdentifierDeterminer
{
    /// <summary>
    /// Determines the password identifier for the vorgänger technologies that were migrated to ZA form.
    /// Most of them do not use ZA, so no additional parameters can be retrieved from the resulting password identifier.
    /// This class is necessary so that we can identify passwords with wrong password identifier for Extended Password Checks.
    /// </summary>
    class ClassicMigrationOfDSafetyPasswordIdDeterminer : PasswordIdentifierDeterminerBase
    {
        public ClassicMigrationOfDSafetyPasswordIdDeterminer(IFBlock fBlock, ISecurityStringsWrapper securityStrings) : 
            base(fBlock, securityStrings)
        {
        }

        /// <summary>
        /// The block is not inspected. Every migrated block reports the same identifier, because no
        /// further parameters can be derived from it.
        /// </summary>
        protected override Interface.KnowHowProtection.KnowHowProtectionPasswordIdentifier DeterminePasswordIdentifier(IFBlock fBlock)
        {
            return Siemens.Welrator.Safety.Interface.KnowHowProtection.KnowHowProtectionPasswordIdentifier.DSafetyWithDesignReferences;
        }

        /// <summary>
        /// Nothing is appended for migrated blocks, so the suffix below stays empty and the fixed
        /// identifier is used as it stands.
        /// </summary>
        protected override bool AppendIsNeeded => false;
        protected override string GetPasswordSuffix()
        {
            return string.Empty;
        }
    }
}
