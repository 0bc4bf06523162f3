using Automation = Siemens.Automation;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.PartContainer
{
    /// <summary>
    /// The library container root part handling interface.
    /// </summary>
    internal interface ILibraryContainerRootPartHandling
    {
        /// <summary>
        /// Checks the and repair sub part environment.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <returns>
        ///   <c>true</c> if [check and repair sub part environment] is checked and repaired; otherwise <c>false</c>.
        /// </returns>
        bool CheckAndRepairSubPartEnvironment(Automation::ObjectFrame.ICoreObject root);
    }
}
