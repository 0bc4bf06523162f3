using System.Collections.Generic;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model
{
    /// <summary>
    /// Computes the diff between a <seealso cref="IOfflineModel"/> and a <seealso cref="IOnlineModel"/>. Used to the the Downloadset
    /// </summary>
    internal interface IModelDiff
    {
        /// <summary>
        /// Performs the matching of blocks of both models
        /// </summary>
        bool MatchBlocks();

        /// <summary>
        /// Performs the matching of documents of both models
        /// </summary>
        bool MatchDocuments();

        /// <summary>
        /// Performs the matching of events of both models
        /// </summary>
        bool MatchEvents();

        /// <summary>
        /// Performs the matching of constants of both models
        /// </summary>
        bool MatchConstants();

        /// <summary>
        /// Performs the matching of the compile order of both models
        /// </summary>
        bool MatchProgramUnits();

        /// <summary>
        /// Performs the download diff of blocks of both models
        /// </summary>
        bool DiffBlocks();

        /// <summary>
        /// Performs the download diff of events of both models
        /// </summary>
        bool DiffEvents();

        /// <summary>
        /// Performs the download diff of the cpu change of both models
        /// </summary>
        bool DiffPlcProgramChange();
        
        /// <summary>
        /// Performs the download diff of the compile order of both models
        /// </summary>
        bool DiffProgramUnits();

        /// <summary>
        /// Performs the download diff of tags of both models
        /// </summary>
        bool DiffTags();

        /// <summary>
        /// Performs the download diff of constants of both models
        /// </summary>
        bool DiffConstants();

        /// <summary>
        /// Compares the document sections.
        /// </summary>
        bool DiffDocuments();

        /// <summary>
        /// Performs the filter unit of offline model
        /// </summary>
        bool FilterUnit();

        /// <summary>
        /// Blocks that only exist offline
        /// </summary>
        List<IBlockDescription> OnlyOfflineBlocks { get; }

        /// <summary>
        /// Blocks that only exist online
        /// </summary>
        List<IBlockDescription> OnlyOnlineBlocks { get; }

        /// <summary>
        /// Blocks that exist online and offline and don't have any differences between any properties (not even the content properties)
        /// </summary>
        List<IBlockDescription> EqualBlocks { get; }

        /// <summary>
        /// Blocks that exist online and offline and have differences 
        /// </summary>
        List<IBlockDescription> DifferentBlocks { get; }

        /// <summary>
        /// Events that only exist offline
        /// </summary>
        List<IObjectDescription> OnlyOfflineEvents { get; }

        /// <summary>
        /// Events that only exist online
        /// </summary>
        List<IObjectDescription> OnlyOnlineEvents { get; }
        
        /// <summary>
        /// Events that exist online and offline and don't have any differences between any properties (not even the content properties)
        /// </summary>
        List<IObjectDescription> EqualEvents { get; }

        /// <summary>
        /// Events that exist online and offline and have differences 
        /// </summary>
        List<IObjectDescription> DifferentEvents { get; }

        /// <summary>
        /// The initial offline model
        /// </summary>
        IOfflineModel OfflineModel { get; }

        /// <summary>
        /// Tag tables that only exist offline
        /// </summary>
        Dictionary<OnlineID, VelvoTroTagTable> OnlyOfflineTagTables { get; }

        /// <summary>
        /// Tag tables that only exist online
        /// </summary>
        Dictionary<OnlineID, VelvoTroTagTable> OnlyOnlineTagTables { get; }

        /// <summary>
        /// Tag tables that exist online and offline and don't have any differences (not even the content properties)
        /// </summary>
        Dictionary<OnlineID, VelvoTroTagTable> EqualTagTables { get; }
        
        /// <summary>
        /// Tag tables that exist online and offline and have differences 
        /// </summary>
        Dictionary<OnlineID, VelvoTroTagTable> DifferentTagTables { get; }
        
        /// <summary>
        /// Program units that only exist offline
        /// </summary>
        Dictionary<OnlineID, IProgramUnitDescription> OnlyOfflineProgramUnits { get; }

        /// <summary>
        /// Program units that only exist online
        /// </summary>
        Dictionary<OnlineID, IProgramUnitDescription> OnlyOnlineProgramUnits { get; }

        /// <summary>
        /// Program units that exist online and offline and don't have any differences between any properties (not even the content properties)
        /// </summary>
        Dictionary<OnlineID, IProgramUnitDescription> EqualProgramUnits { get; }
        
        /// <summary>
        /// Program units that exist online and offline and have differences 
        /// </summary>
        Dictionary<OnlineID, IProgramUnitDescription> DifferentProgramUnits { get; }

        /// <summary>
        /// Documents that exist online and offline and have differences 
        /// </summary>
        Dictionary<OnlineID, VelvoTroDocument> DifferentDocuments { get; }

        /// <summary>
        /// Documents that only exist online.
        /// </summary>
        Dictionary<OnlineID, VelvoTroDocument> OnlineOnlyDocuments { get; }

        /// <summary>
        /// Documents that only exist offline.
        /// </summary>
        Dictionary<OnlineID, VelvoTroDocument> OfflineOnlyDocuments { get; }
    }
}
