/*
 * Declares the disposable online counterpart of the offline model. It holds OnlineID-keyed maps of
 * tag tables, program units and documents, an OMS client session, and settable guarded objects for
 * the PLC program and the configured types. Type information is fetched by a raw uint rid, while
 * online objects and descriptions are looked up by OnlineID.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model
{
    internal interface IOnlineModel : IDisposable
    {
        IDictionary<OnlineID, VelvoTroTagTable> OnlineTagTables { get; }

        IDictionary<OnlineID, IProgramUnitDescription> OnlineProgramUnits { get; }

        IDictionary<OnlineID, VelvoTroDocument> OnlineDocuments { get; }

        int AomVersion { get; set; }

        GuardedObject PLCProgram { get; set; }

        GuardedObject ConfiguredTypes { get; set; }

        ClientSession ClientSession { get; }

        /// <summary>
        /// Work memory sizes are kept in two separate maps, one for code and one for data, each
        /// keyed by OnlineRid.
        /// </summary>
        Dictionary<OnlineRid, WorkMemorySize> WMSizesCode { get; }

        Dictionary<OnlineRid, WorkMemorySize> WMSizesData { get; }

        TypeInfo GetTypeInfoWithMembers(uint rid);

        TypeInfo GetTypeInfoWithMembersNames(uint rid);

        Siemens.Automation.OMSPlus.Managed.Object GetOnlineObject(OnlineID id);

        IBlockDescription GetBlockDescription(OnlineID id);

        IEnumerable<IBlockDescription> GetAllBlocks();

        IEnumerable<IObjectDescription> GetAllEvents();

        IEnumerable<IBlockDescription> GetAllConstants();

        IObjectDescription GetPlcProgramChange();

        IEnumerable<OnlineRid> GetAllConfiguredTypes();

        /// <summary>
        /// Returns an Error value that the caller inspects.
        /// </summary>
        Error PopulateRids();

        ITagTableDescription GetTagTableDescription(OnlineID id);

        IProgramUnitDescription GetProgramUnitDescription(OnlineID id);

        VelvoTroDocument GetDocument(OnlineID id);

        VelvoTroContentInfo PlcContent { get; }
    }
}
