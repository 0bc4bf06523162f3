using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;

namespace Siemens.TechTrace.Editor.Common.Umac
{
    /// <summary>
    /// Provides interface between core/sa/... and ACP
    /// </summary>
    interface IAcpSupport: IAcpMappingProvider
    {
        /// <summary>
        /// HasUiRestrictions for any root for the provided command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="workingContext">Working context</param>
        /// <returns>true if any root has defined some UI restrictions</returns>
        bool HasCommandUiRestrictions(ICommand command, IWorkingContext workingContext);

        /// <summary>
        /// Check access per root object and operation.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="onlineObject">onlineObject for that validation is done</param>
        /// <param name="functionRightName">functionRight Name</param>
        /// <returns>true, if the command can be executed.</returns>
        bool CheckObject(ICommand command, ICoreObject onlineObject, MultiLanguageString functionRightName);
    }
}
