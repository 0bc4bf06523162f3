namespace Siemens.Welrator.Safety.Tia.AccessControl.SpecialAccessUseCases;

using Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.InterfaceEditor.InterfaceGrid;

internal partial class SpecialAccessUseCaseDeleteFObject
{
    /// <summary>
    /// Whether the command object answers for the deletion itself: a row of an interface grid
    /// that holds a member deletes that member, not the data type, and the change of the
    /// interface reaches the CPU's access control through the interface change events.
    /// </summary>
    private static bool IsCommandObjResponsible(object commandObj, ICommand command)
    {
        return command != null && commandObj is IInterfaceGridObject interfaceGridObject && interfaceGridObject.Member != null;
    }
}
