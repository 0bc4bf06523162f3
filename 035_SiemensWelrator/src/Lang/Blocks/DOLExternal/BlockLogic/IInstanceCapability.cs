using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Blocks.DOLExternal.BlockLogic
{
    /// <summary>
    /// Defines methods for char check of instance capability for global instance,  multi and parameter instance
    /// </summary>
    [PublicUse]
    public interface IInstanceCapability
    {
        /// <summary>
        /// Determines if the block is capable to be used as global instance.
        /// </summary>
        /// <returns><c>true</c> if it is, otherwise <c>false</c></returns>
        bool IsGlobalInstanceCapable();

        /// <summary>
        /// Determines if calling block may use this block as multi instance.
        /// </summary>
        /// <param name="usingBlock">The calling block.</param>
        /// <returns>
        ///     <c>true</c> if the calling block may use this block as  multi instance;
        ///     <c>false</c> if block is not marked as multi-instance capable.
        /// </returns>
        bool IsMultiInstanceCapable(ICodeBlock usingBlock);

        /// <summary>
        /// Determines if calling block may pass this block to the specified section as param instance.
        /// </summary>
        /// <param name="usingBlock">The calling block.</param>
        /// <param name="parameterSection">The param inst section.</param>
        /// <returns>
        /// <c>true</c> if the calling block may pass this block to the specified section as  param instance;
        /// <c>false</c> if block is not marked as param-instance capable or given section is not param instance capable.
        /// </returns>
        bool IsParameterInstanceCapable(ICodeBlock usingBlock, Section parameterSection = Section.InOut);
    }
}
