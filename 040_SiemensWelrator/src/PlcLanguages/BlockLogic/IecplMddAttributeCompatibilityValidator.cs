/*
 * Checks whether a compatibility hash stored in a controller target's MDD properties matches the
 * copy stored on that target's program information. Both sides use the same attribute key. The MDD
 * value is read through the injected persistent cache, and the program-information value is read
 * and written as an expando attribute. UpdatePlcCompatibilityHash copies the MDD value onto the
 * program information, so a later IsCompatible call returns true unless that value is empty.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class IecplMddAttributeCompatibilityValidator
    {
        private const string MddAttributePCSneoCompatibilityHash = "IecplPCSneoCompatibilityHash";

        private readonly IMddPersistentCache _mddPersistentCache;

        public IecplMddAttributeCompatibilityValidator(
            IMddPersistentCache mddPersistentCache)
        {
            _mddPersistentCache = mddPersistentCache;
        }

        public bool IsCompatible(ICoreObject controllerTarget)
        {
            string programHash = GetPlcCompatibilityHashFromProgramInfo(controllerTarget);
            string plcHash = GetPlcCompatibilityHashFromMdd(controllerTarget);

            // When neither side has a hash, the result is false rather than "equal". When only one
            // side is empty, the Equals call below returns false.
            if (programHash.IsEmpty() && plcHash.IsEmpty())
            {
                return false;
            }

            // string.Equals(string) is an ordinal, case-sensitive comparison, so the hashes must
            // match character for character.
            bool isCompatible = programHash.Equals(plcHash);

            return isCompatible;
        }

        public void UpdatePlcCompatibilityHash(ICoreObject controllerTarget)
        {
            string plcHash = GetPlcCompatibilityHashFromMdd(controllerTarget);
            // If the MDD has no hash, an empty string is written, and IsCompatible will then
            // report false because both sides are empty.
            SetPlcCompatibilityHashAtProgramInfo(controllerTarget, plcHash);
        }

        private string GetPlcCompatibilityHashFromMdd(ICoreObject controllerTarget)
        {
            string hash;
            // A missing MDD property is turned into string.Empty, so callers never receive null
            // from this path.
            if (_mddPersistentCache.GetMddProperties(controllerTarget).TryGetPropertyAsString(MddAttributePCSneoCompatibilityHash, out hash))
            {
                return hash;
            }

            return string.Empty;
        }

        private string GetPlcCompatibilityHashFromProgramInfo(ICoreObject controllerTarget)
        {
            // An absent attribute yields the string.Empty default. The cast throws if a non-string
            // value is stored under this key.
            return (string)ProgramInformation.GetExpandoInformationAttribute(
                controllerTarget,
                MddAttributePCSneoCompatibilityHash,
                string.Empty);
        }

        private void SetPlcCompatibilityHashAtProgramInfo(ICoreObject controllerTarget, string programHash)
        {
            ProgramInformation.SetExpandoInformationAttribute(
                controllerTarget,
                MddAttributePCSneoCompatibilityHash,
                programHash);
        }
    }
}
