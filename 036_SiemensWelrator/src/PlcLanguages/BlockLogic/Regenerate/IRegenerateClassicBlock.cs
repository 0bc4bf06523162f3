using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Blocks.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Regenerate
{
    /// <summary>
    /// Each check pairs with its regeneration call: if InterfaceNeedsRegeneration returns true,
    /// call RegenerateInterface, and if BodyNeedsRegeneration returns true, call RegenerateBody.
    /// The interface check covers language-specific changes only. The body check also covers
    /// changes that depend on the block technology, so the two checks can give different answers
    /// for the same block.
    /// </summary>
    public interface IRegenerateClassicBlock
    {
        /// <summary>
        /// Checks, whether the interface (M12) of a block needs regeneration.
        /// This is the case, if its language version is old or some language specific, but not block technology specific initialization has to be done.
        /// E.g.
        /// - to handle a newly introduced BRIVOBEX keyword 
        /// - add an interface section which appeared in newer language versions (e.g. from V6 to V7: add Stat)
        /// </summary>
        /// <returns>if true, regeneration has to be done be calling 'RegenerateInterface'</returns> 
        bool InterfaceNeedsRegeneration();

        /// <summary>
        /// Checks, whether the body (M14) of a block needs regeneration.
        /// This is the case, if its language version is old or some language specific but also some block technology specific initialization has to be done.
        /// E.g.
        /// - to handle different startup units of MC7 and MC7plus CPUs between versions
        /// - to handle interf-read/write-distinction change in compile units between versions
        /// </summary>
        /// <returns>if true, regeneration has to be done be calling 'RegenerateBody'</returns>
        bool BodyNeedsRegeneration();

        /// <summary>
        /// Regenerates the interface (M12).
        /// </summary>
        /// <returns>if the interface has been regenerated</returns> 
        bool RegenerateInterface();

        /// <summary>
        /// Regenerates the body (M14).
        /// </summary>
        /// <param name="loadableBinary">
        /// As regenerating requires parsing it needs to be aware which code binary it has to read, 
        /// i.e. this is usually the one as returned by block.Code.</param>
        /// <returns>if the body has been regenerated</returns>
        bool RegenerateBody(IClassicLoadableBinary loadableBinary);
    }
}
