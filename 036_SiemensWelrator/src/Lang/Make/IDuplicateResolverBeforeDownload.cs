using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
namespace Siemens.Welrator.Lang.Make;

/// <summary>
/// This interface resolves IDB numbers duplicates that have been allocated during the Compile mid-process by
/// FB/FC master-master copies.
/// </summary>
public interface IDuplicateResolverBeforeDownload
{
    /// <summary>
    /// Registers a blockIdentifier / Duplicate for later (= after Compile) resolving
    /// </summary>
    /// <param name="block"> Block to resolve</param>
    void AddDuplicate(IIECPLObject block);

    /// <summary>
    /// This function register the allocated maximum number for a given blocktype
    /// </summary>
    /// <param name="blockType">block type for allocated maximum number</param>
    /// <param name="number">allocated maximum number for a given blocktype</param>
    void SetMaximalAllocatedNumber(BlockClass blockType, int number);

    /// <summary>
    /// Resolves block ID duplicates that goes back from FB/FC master-master copies that allocated block id during the Compile mid-process.
    /// If some new InstanceDB were generated, then these new ones also get resolved using this IDB-related services (e.g. ResolveDuplicateIdbId).
    /// Only if a block (typed as InstanceDB) was found as such duplicate then this InstanceDB get resolved and the original block bound to this IDB get appropriate options for force-update.
    /// </summary>
    /// <param name="feedbackContext">Feedback handler for messages.</param>
    /// <returns>Make State</returns>
    MakeState PostProcessing(IFeedbackContext feedbackContext);
}
