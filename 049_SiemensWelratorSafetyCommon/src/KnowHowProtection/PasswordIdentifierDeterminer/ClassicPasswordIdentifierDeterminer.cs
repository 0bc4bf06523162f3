/*
 * Chooses which built-in know-how protection password applies to a classic F-block and what text
 * is appended to it. Checks on the block's origin and role run in a fixed order, and the first
 * match wins. The base class then fetches the password for the chosen identifier and appends
 * GetPasswordSuffix, which this class always requests.
 */
using System;
using System.Globalization;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Security;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Common.KnowHowProtection.PasswordIdentifierDeterminer
{
    internal class ClassicPasswordIdentifierDeterminer : PasswordIdentifierDeterminerBase
    {
        /// <summary>
        /// Set by the factory caller; when true it overrides all origin checks for both the
        /// identifier and the suffix.
        /// </summary>
        private readonly bool m_IsInsideCreateSysLib;

        public ClassicPasswordIdentifierDeterminer(IFBlock fBlock, ISecurityStringsWrapper securityStrings, bool isInsideCreateSysLib)
            : base(fBlock, securityStrings)
        {
            this.m_IsInsideCreateSysLib = isInsideCreateSysLib;
        }

        protected override KnowHowProtectionPasswordIdentifier DeterminePasswordIdentifier(IFBlock fBlock)
        {
            // A system-library run or a know-how-protected origin wins before any role is looked
            // at.
            if (this.m_IsInsideCreateSysLib || fBlock.FBlockExtension.Origin == FBlockExtensions.BlockOrigin.KNOW_HOW_PROTECTED)
            {
                return KnowHowProtectionPasswordIdentifier.KopId_Safety;
            }

            // Local blocks map to KopId_Library only for the safety program or parameter manager
            // role. A local block with any other role falls through to the exception, since the
            // later checks require LIBRARY origin.
            if (fBlock.FBlockExtension.Origin == FBlockExtensions.BlockOrigin.LOCAL)
            {
                if (fBlock.FBlockExtension.Role == FBlockExtensions.BlockMainRole.SAFETY_PROGRAM
                    || fBlock.FBlockExtension.Role == FBlockExtensions.BlockMainRole.PARAMETER_MANAGER)
                {
                    return KnowHowProtectionPasswordIdentifier.KopId_Library;
                }
            }

            // Every library-origin block returns here, regardless of role or group.
            if (fBlock.FBlockExtension.Origin == FBlockExtensions.BlockOrigin.LIBRARY)
            {
                return KnowHowProtectionPasswordIdentifier.KopId_Password;
            }

            if (fBlock.FBlockExtension.Origin == FBlockExtensions.BlockOrigin.LIBRARY
                && fBlock.FBlockExtension.Role == FBlockExtensions.BlockMainRole.PARAMETER_MANAGER
                && fBlock.FBlockExtension.Group == FBlockExtensions.BlockGroup.SIEMENS)
            {
                return KnowHowProtectionPasswordIdentifier.KopId_Library;
            }

            // Reached for origins not handled above, for example a local block whose role is
            // neither safety program nor parameter manager.
            throw new InvalidOperationException("No KnowHowProtectionPasswordIdentifier");
        }

        protected override bool AppendIsNeeded => true;

        protected override string GetPasswordSuffix()
        {
            // The suffix is the current UTC time in invariant format, so two calls at different
            // moments give different passwords.
            if (this.m_IsInsideCreateSysLib)
            {
                return DateTime.UtcNow.ToString(CultureInfo.InvariantCulture);
            }

            if (this.m_FBlock.FBlockExtension.Origin == FBlockExtensions.BlockOrigin.LOCAL)
            {
                if (this.m_FBlock.FBlockExtension.Role == FBlockExtensions.BlockMainRole.SAFETY_PROGRAM
                    || this.m_FBlock.FBlockExtension.Role == FBlockExtensions.BlockMainRole.PARAMETER_MANAGER)
                {
                    // The block's absolute name ties the password to that one local safety program
                    // or parameter manager.
                    return m_FBlock.AbsoluteName;
                }
            }
            // An empty suffix leaves the fetched password unchanged, e.g. for library or
            // know-how-protected blocks outside a system-library run.
            return string.Empty;
        }
    }
}
