using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Caches one block table per controller target.
    /// </summary>
    public interface IFailsafeBlockTableFactory
    {
        #region Public Methods and Operators

        /// <summary>
        ///     Gets the failsafe block table for the controller target.
        ///     Gets it from cache if available or creates a new one based light weighted on IFailsafeBlockTable implementation
        ///     decision
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <param name="blockTableContext">Identifies the context for which the block table with the controller target is
        /// desired</param>
        /// <returns> The failsafe block list. </returns>
        IFailsafeBlockTable GetOrCreateBlockTable(ICoreObject controllerTarget, FailsafeBlockTableContext blockTableContext);
        /// <summary>
        ///     Gets the failsafe block table for the controller target.
        ///     Gets it from cache if available or creates a new one based light weighted on IFailsafeBlockTable implementation
        ///     decision
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <param name="blockTableContext">Identifies the context for which the block table with the controller target is
        /// desired</param>
        /// <returns>The failsafe block list.</returns>
        IFailsafeBlockTable GetOrCreateBlockTable(IProgrammableDevice controllerTarget, FailsafeBlockTableContext blockTableContext);

        /// <summary>
        ///     Gets the failsafe block table for the controller target.
        ///     Gets it from cache if available or creates a new one based light weighted on IFailsafeBlockTable implementation decision
        /// </summary>
        /// <param name="controllerTarget">
        ///     The device (normally a cpu) where the blocks are located.
        /// </param>
        /// <param name="blockTableFilter">
        ///     The block table filter.
        /// </param>
        /// <param name="connectionState">The connection state (online or offline)</param>
        /// <param name="blockTableContext">Identifies the context for which the block table with the controller target is
        /// desired</param>
        /// <returns>
        ///     The failsafe block list.
        /// </returns>
        IFailsafeBlockTable GetOrCreateBlockTable(
            ICoreObject controllerTarget, 
            IFailsafeBlockTableFilter blockTableFilter,
            ConnectionState connectionState,
            FailsafeBlockTableContext blockTableContext );

        /// <summary>
        ///     Removes the failsafe block table.
        ///     It requests the block table from cache and removes it if available.
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        void RemoveBlockTable(ICoreObject controllerTarget);

        /// <summary>
        ///     Recreate the block table on next get request.
        ///     This is helpfull, if you remove failsafe parts in the plc and the block table must renew his structure.
        /// </summary>
        void RecreateTableOnNextInit();

        #endregion
    }
}
