namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.TypeLibrary
{
    /// <summary>
    /// The check and repair dependencies TypeLibrary interface.
    /// </summary>
    internal interface ICheckAndRepairDependenciesOfTypeLibrary
    {
        /// <summary>
        /// Checks and repairs the dependencies of a copy version element in a type library instance
        /// as well as the existing libRoot parts to make sure they are up to date.
        /// </summary>
        /// <param name="declaration">The declaration.</param>
        /// <param name="logger">The logger.</param>
        /// <param name="repair">if set to <c>true</c> [repair].</param>
        void CheckAndRepair(IDeclaration declaration, IConsistencyLogger logger, bool repair);
    }
}
