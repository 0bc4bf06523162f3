using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Table of failsafe blocks for one controller target, online or offline.
    /// </summary>
    public interface IFailsafeBlockTable
    {
        #region Public Properties

        /// <summary>
        ///     Gets the all blocks.
        /// </summary>
        /// <value>The all blocks.</value>
        IFailsafeBlockList AllBlocks { get; }

        /// <summary>
        ///     Gets the fail safe filter.
        /// </summary>
        /// <value>The fail safe filter.</value>
        IFailsafeBlockTableFilter FailsafeFilter { get; }

        /// <summary>
        ///     Gets the KnowHow for this block table.
        /// </summary>
        /// <value>The KnowHow for this block table.</value>
        IFailsafeKnowHow KnowHow { get; }

        /// <summary>
        ///     Gets all runtimegroups containing blocks in this block table
        /// </summary>
        /// <value>all runtimegroups in this block table</value>
        IEnumerable<IFRuntimegroup> Runtimegroups { get; }

        /// <summary>
        ///     Gets all runtimegroup block names in this block table
        /// </summary>
        /// <value>all runtimegroup block names in this block table</value>
        HashSet<string> RuntimegroupBlockNames { get; }

        /// <summary>
        ///     Gets the controller target (Programmable device). It is connected to this block table.
        /// </summary>
        /// <value>The connected controller target.</value>
        ICoreObject ControllerTargetCore { get; }

        /// <summary>
        ///     Gets the controller target (Programmable device). It is connected to this block table.
        /// </summary>
        /// <value>The connected controller target.</value>
        IProgrammableDevice ControllerTarget { get; }

        /// <summary>
        ///     Gets the connection state.
        /// </summary>
        /// <value>The connection state.</value>
        ConnectionState ConnectionState { get; }

        /// <summary>
        ///     Gets the object factory for the <code>ControllerTarget</code> of the failsafe block table.
        ///     The object factory should not be cached but obtained directly from the block table.
        /// </summary>
        /// <value>
        ///     The object factory.
        /// </value>
        IFailsafeObjectFactory ObjectFactory { get; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     Initializes the block table.
        /// </summary>
        /// <param name="controllerTarget"> The controller target. </param>
        void Init(ICoreObject controllerTarget);
        /// <summary>
        ///     Initializes the block table.
        /// </summary>
        /// <param name="controllerTarget"> The controller target. </param>
        void Init(IProgrammableDevice controllerTarget);

        /// <summary>
        ///     Initializes the block table.
        /// </summary>
        /// <param name="device">The controller target.</param>
        /// <param name="blockTableFilter">The failsafe block table filter</param>
        /// <param name="connectionState">The connection state (online/offline).</param>
        void Init(IProgrammableDevice device, IFailsafeBlockTableFilter blockTableFilter, ConnectionState connectionState);


        /// <summary>
        ///     Resets the cache for the CPU.
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        void ResetCache(ICoreObject controllerTarget);

        /// <summary>
        ///     Adds a block in the block table.
        /// </summary>
        /// <param name="block">The block which will be add.</param>
        void AddBlock(IFailsafeBlockListElement block);

        /// <summary>
        ///     Returns the IFailsafeblock with the defined name.
        /// </summary>
        /// <param name="name">The name of the block.</param>
        /// <returns> The block. </returns>
        IFailsafeBlockListElement GetBlock(string name);

        /// <summary>
        ///     Returns the IFailsafeblock with the defined type and number.
        /// </summary>
        /// <param name="type">The block type.</param>
        /// <param name="number">The number.</param>
        /// <returns>The block.</returns>
        IFailsafeBlockListElement GetBlock(BlockClass type, int number);

        /// <summary>
        ///     Get online block which belongs to the offline block .
        /// </summary>
        /// <param name="block">The offline block.</param>
        /// <returns>The online block.</returns>
        IFOnlineBlock GetOnlineBlock(IFailsafeBlockListElement block);

        /// <summary>
        ///     Refresh the collection of blocks which belong to runtimegroups
        /// </summary>
        void RefreshRuntimgroupBlockNames();

        #endregion
    }
}
