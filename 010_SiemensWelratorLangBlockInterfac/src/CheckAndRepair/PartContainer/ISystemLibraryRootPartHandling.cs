using Automation = Siemens.Automation;
using PB = Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using PEDictionary = Siemens.Automation.Basics.Collections.Generic.PEDictionary<string, Siemens.Automation.ObjectFrame.ICoreObject>;
using COStorage = Siemens.Welrator.Lang.BlockInterface.Core.Storage;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.PartContainer
{
    /// <summary>
    /// The interface for the system library root part handling.
    /// </summary>
    internal interface ISystemLibraryRootPartHandling
    {
        /// <summary>
        /// Tries to replace existing system library root part with new one.
        /// </summary>
        /// <remarks>
        /// In case the structure modified of the system library part is older than the structure modified
        /// required by the actual user library part (dependent user library parts call getType with PLCLibraryService) then the
        /// system library part is replaced with link to user library part. If the system library part structure modified is newer
        /// then the current link is repaired. This operations is done once per repair session.
        /// </remarks>
        /// <param name="interfacePart">The interface part.</param>
        /// <returns>
        ///   <c>true</c> if the system library part was replaced with user library part; otherwise <c>false</c>.
        /// </returns>
        bool TryReplaceWithNewSystemLibRootPart(Automation::ObjectFrame.ICoreObject interfacePart);

        /// <summary>
        /// Tries to replace and get duplicated library root part.
        /// </summary>
        /// <remarks>
        /// As an optimization, the existing lib partakes are checked if
        /// they are affected by the replacement of the rootpart.
        /// In this case we can skip the complete graph search for type duplicates for this rootpart.
        /// </remarks>
        /// <param name="existingElements">The existing system library root parts.</param>
        /// <param name="rootPart">The root part.</param>
        /// <returns>CoreObject if a dupliacted lib part was found; otherwise <c>null</c>.</returns>
        Automation::ObjectFrame.ICoreObject TryReplaceAndGetDuplicatedLibRootPart(
            PEDictionary existingElements,
            Automation::ObjectFrame.ICoreObject rootPart);
    }
}
