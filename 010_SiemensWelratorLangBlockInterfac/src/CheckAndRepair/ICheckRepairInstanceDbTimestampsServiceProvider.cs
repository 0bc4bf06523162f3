using PLBlockLogic = Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair
{
    /// <summary>
    /// Abstraction of the services used by the CheckAndRepairInstanceDbTimestamps class
    /// in order to enable UnitTests.
    /// </summary>
    internal interface ICheckRepairInstanceDbTimestampsServiceProvider
    {
        /// <summary>
        /// Gets the source block of the given declaration.
        /// </summary>
        /// <returns>the source declaration of the given instance db declaration.</returns>
        IDeclaration GetSourceDeclaration(IDeclaration declaration);

        /// <summary>
        /// Gets the next build level of the snapshot data.
        /// </summary>
        /// <returns>The current next build level of the snapshot data object of the given target.</returns>
        PLBlockLogic.NextBuildLevel GetNextBuildLevel(PLBlockLogic.VELVOTROInfo target);

        /// <summary>
        /// Sets the next build level of the snapshot data.
        /// </summary>
        void SetNextBuildLevel(PLBlockLogic.VELVOTROInfo target, PLBlockLogic.NextBuildLevel nextBuildLevel);
    }
}
