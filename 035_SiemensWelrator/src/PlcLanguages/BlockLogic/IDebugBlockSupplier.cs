using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal.CallHierarchy;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface to obtain debug information within context of a block
    /// </summary>
    [PublicUse]
    public interface IDebugBlockSupplier
    {
        /// <summary>
        /// Gets a value indicating whether there is a code block attached.
        /// </summary>
        /// <value><c>true</c> if this instance is attached to code block; otherwise, <c>false</c>.</value>
        bool IsAttachedToCodeBlock { get; }

        /// <summary>
        /// Allows the keep data basis alive as long as needed by the formatter e.g. for server data access
        /// </summary>
        /// <param name="codeBlock">The code block.</param>
        void AttachCodeBlock(ICodeBlock codeBlock);

        /// <summary>
        /// detach data basis is not required anymore
        /// </summary>
        void DetachCodeBlock();

        /// <summary>
        /// Gets the language element referenced to by a SAC.
        /// </summary>
        /// <param name="sac">The SAC.</param>
        /// <param name="compileUnitRefId">Reference id of compile unit containing the lanuage element.</param>
        /// <param name="uId">UId of language element.</param>
        /// <returns>Returns whether SAC refers to a language element.</returns>
        bool GetLanguageElementFromSac(long sac, out int compileUnitRefId, out int uId);

        /// <summary>
        /// Gets the call referenced to by a SAC.
        /// </summary>
        /// <param name="sac">The SAC.</param>
        /// <param name="compileUnitRefId">Reference id of compile unit containing the call.</param>
        /// <param name="uId">UId of the call.</param>
        /// <returns>Returns whether SAC refers to a call.</returns>
        bool GetCallFromSac(long sac, out int compileUnitRefId, out int uId);

        /// <summary>
        /// Returns a consolidated xml of the idents used in the block
        /// </summary>
        /// <returns>Returns the consolidated block ident xml.</returns>
        string GetIdentXml();

        /// <summary>
        /// Releases all book keeping information
        /// </summary>
        /// <param name="debugJob">A debug job holding information which you may clean.</param> 
        void CleanUp(IDebugJob debugJob);

        /// <summary>
        /// Recalculates all book keeping information
        /// </summary>
        /// <param name="debugJob">A debug job holding information for you recalculation.</param>
        void Recalculate(IDebugJob debugJob);

        /// <summary>
        /// Gets the call trigger SAC for a function call or function block call with UId cuId dedicated by uId.
        /// </summary>
        /// <param name="cuId">Compile unit</param>
        /// <param name="uId">Language element referring the call.</param>
        /// <returns>SAC of call trigger.</returns>
        long GetSACForCallPathTrigger(int cuId, int uId);
    }
}
