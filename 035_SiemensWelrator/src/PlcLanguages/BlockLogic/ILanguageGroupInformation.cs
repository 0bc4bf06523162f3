using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for providing group information.
    /// </summary>
    [PublicUse]
    public interface ILanguageGroupInformation
    {
        /// <summary>
        /// Check if group should be shown or not.
        /// </summary>
        /// <param name="controllerTarget">Controller as it is required to determine correct translation.</param>
        /// <param name="blockType">The type of the code block.</param>
        /// <returns>True if group should be shown, false otherwise.</returns>
        bool ShowGroup(ICoreObject controllerTarget, BlockClass blockType);

        /// <summary>
        /// Get the group information based upon general information data structure.
        /// </summary>
        /// <param name="controllerTarget">Controller as it is required to determine correct translation.</param>
        /// <param name="blockType">The type of the code block.</param>
        /// <returns>Group information.</returns>
        GroupInfoData GetGroupInfoData(ICoreObject controllerTarget, BlockClass blockType);
    }
}
