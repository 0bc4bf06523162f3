/*
 * Declares the contract for a disposable offline model of one target object, together with the
 * status enum it reports. The model exposes three dictionaries keyed by OnlineID, for program
 * units, tag tables and documents. Its lookup methods take either an OnlineID or a name and return
 * core objects, descriptions or documents. Its enumerating methods return whole sequences of
 * entities, blocks, events, core objects or documents.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Context.LifetimeUncontrolled;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model
{
    /// <summary>
    /// Backed by a byte, so the values are 0 for NotInitialized, 1 for Initialized, 2 for
    /// DuplicateBlocks and 3 for Invalid.
    /// </summary>
    internal enum ModelStatus : byte
    {
        NotInitialized,
        Initialized,

        /// <summary>
        /// Should be set if we have at least one duplicate block for a given name
        /// </summary>
        DuplicateBlocks,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        Invalid = 3,
    }

    internal interface IOfflineModel : IDisposable
    {
        ICoreObject Target { get; }

        ModelStatus ActualModelStatus { get; }

        bool HasCPUDB { get; }

        IRidService RidService { get; }

        IContextCache ModelInfo { get; }

        /// <summary>
        /// This is the only dictionary here with a setter, so the whole program-unit map can be
        /// replaced through this interface. The tag-table and document maps can only be changed
        /// through the dictionary instances they return.
        /// </summary>
        IDictionary<OnlineID, IProgramUnitDescription> OfflineProgramUnits { get; set; }

        IDictionary<OnlineID, VelvoTroTagTable> OfflineTagTables { get; }

        IDictionary<OnlineID, VelvoTroDocument> OfflineDocuments { get; }

        ICoreObject GetOfflineObject(OnlineID id);

        ICoreObject GetOfflineObject(string name);

        ICoreObject GetOfflineEvent(string name);

        IBlockDescription GetBlockDescription(OnlineID id);

        ITagTableDescription GetTagTableDescription(OnlineID id);

        IProgramUnitDescription GetProgramUnitDescription(OnlineID id);

        IObjectDescription GetEventDescription(OnlineID id);

        VelvoTroDocument GetDocument(OnlineID id);

        IEnumerable<IObjectDescription> GetModelEntities();

        IEnumerable<IBlockDescription> GetAllBlocks();

        IEnumerable<IObjectDescription> GetAllEvents();

        IEnumerable<ICoreObject> GetAllCoreObjects();

        IEnumerable<VelvoTroDocument> GetAllDocuments();
    }
}
