using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo
{
    /// <summary>
    /// Tag lookup by name over a cached snapshot.
    /// </summary>
    internal interface VelvoTroEntityTagCache
    {
        VelvoTroTag FindTag(string name);
    }

    /// <summary>
    /// The VelvoTroEntityAllTagTables class defines the entity of the tag tables in the configuration.
    /// There is one VelvoTroEntityAllTagTables object per velvoTro target.
    /// </summary>
    internal interface VelvoTroEntityAllTagTables : VelvoTroEntityProvider<System.Xml.Linq.XElement>, VelvoTroEntityProvider, VelvoTroEntityProviderDeferred<ICoreObject>, VelvoTroEntityProvider<ICoreObject>
    {
        /// <summary>
        /// One container for each software unit; AllTagTables gathers the tables from every unit.
        /// </summary>
        IReadOnlyCollection<VelvoTroTagTablesContainer> UnitTagTablesEntities { get; }

        IReadOnlyCollection<VelvoTroTagTable> AllTagTables { get; }

        /// <summary>
        /// Returns the complete cached tag snapshot for given target
        /// </summary>
        /// <param name="target">
        /// velvoTro target.
        /// </param>
        /// <returns>
        /// Returns the tag snapshot for given target
        /// </returns>
        OnlinePlusTargetTagTableCache GetTagTableCache(ICoreObject target);

        /// <summary>
        /// Returns the selected software entity from the tag entity cache
        /// </summary>
        /// <param name="unitName">
        /// Name of the software unit
        /// </param>
        /// <returns>
        /// Returns the entity instance of the selected software unit or null if no such instance
        /// is contained
        /// </returns>
        VelvoTroTagTablesContainer GetUnitTagTablesEntity(string unitName);

        /// <summary>
        /// Removes the selected software unit entity from the entity cache
        /// </summary>
        /// <param name="unitName">
        /// Name of the software unit
        /// </param>
        void RemoveUnitTagTablesEntity(string unitName);

        /// <summary>
        /// Adds a new tag table entity to the tag cache.
        /// </summary>
        /// <param name="unitTagTables">
        /// Entity describing the unit
        /// </param>
        /// <remarks>
        /// If the tag table is already present it will be replaced by the new instance.
        /// </remarks>
        void AddUnitTagTablesEntity(VelvoTroTagTablesContainer unitTagTables);

        /// <summary>
        /// Returns the complete cached tag snapshot for given target
        /// </summary>
        /// <returns>
        /// Returns the tag snapshot for given target
        /// </returns>
        VelvoTroEntityTagCache GetTagSnapshot();

        /// <summary>
        /// Tries to find a tag table with given name.
        /// </summary>
        /// <param name="name">The name to find.</param>
        /// <returns>The found tag table, null if not found.</returns>
        VelvoTroTagTable FindTagTable(string name);
    }
}
