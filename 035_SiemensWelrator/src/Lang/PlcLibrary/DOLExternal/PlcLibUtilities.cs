/*
 * Extension helpers around library access and lookups. One runs a lookup and keeps the result only
 * if it is an instruction, and one checks a library element through its version guid and part
 * name. Others test option bits, join an element's PLC scopes into one string, and cut a Version
 * down to major.minor.
 */
#region Using Directives

using System;
using System.Diagnostics;
using System.Linq;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;

#endregion

namespace Siemens.Welrator.Lang.PlcLibrary.DOLExternal
{
    [PublicUse]
    public static class PlcLibUtilities
    {
        #region Convenience methods

        public static VelvoTroLibInstruction LookupInstruction(this VelvoTroLibTargetAccess access, LookupCriteria criteria, LookupContext context = null)
        {
            if(access == null)
            {
                throw new ArgumentNullException("access");
            }
            if(criteria == null)
            {
                throw new ArgumentNullException("criteria");
            }

            // The context may be null and is passed through. The "as" cast gives null when the
            // element found is not a VelvoTroLibInstruction.
            return access.LookupInLibrary(criteria, context) as VelvoTroLibInstruction;
        }

        public static ValidationResult IsValid(this VelvoTroLibTargetAccess access, VelvoTroLibraryInfo libElement)
        {
            if(access == null)
            {
                throw new ArgumentNullException("access");
            }
            if(libElement == null)
            {
                // A missing element counts as valid; otherwise validity is decided by its version
                // guid and part name.
                return ValidationResult.Valid;
            }
            return access.IsValid(libElement.VersionGuid, libElement.PartName);
        }

        [DebuggerStepThrough]
        public static bool HasAny(this LookupOption options, LookupOption flag)
        {
            // With flag None the mask is 0, so this is always false. Callers test for None
            // separately.
            return ((options & flag) != 0); // at least one is set
        }

        [DebuggerStepThrough]
        public static string GetPlcFamilyString(this VelvoTroLibElement libElement)
        {
            // Scopes are joined with commas and no spaces.
            return string.Join(",", libElement.PlcScopes);
        }

        [DebuggerStepThrough]
        public static Version StripSubMinor(this Version v)
        {
            return v.Build <= -1 ? v : new Version(v.Major, v.Minor);
        }

        #endregion
    }
}
