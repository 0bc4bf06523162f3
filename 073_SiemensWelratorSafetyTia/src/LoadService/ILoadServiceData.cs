/*
 * Carries the state of one load: the connection and its id, the command, the headline, the F load
 * data and its description, the download type, the objects to load for consistency, the offline
 * target data and the message path factory. It also offers lookups over the online F blocks.
 * ResetCachedData is the only method here that takes no arguments and returns nothing.
 */
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.SystemData;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal interface ILoadServiceData
    {
        string FLoadConnectionId { get; }
        ILoadConnectionDecorator LoadConnection { get; }
        /// <summary>
        /// Follows the Try pattern, so fConnection is only meaningful when the result is true.
        /// </summary>
        bool TryGetFailsafeConnection(out IFailsafeConnection fConnection);
        ILoadMessageHeadline LoadMessageHeadline { get; }
        ICommand LoadCommand { get; }       
        IFLoadData FLoadData { get; }
        IFLoadDescription FailsafeLoadDescription { get; }
        IDownloadType DownloadType { get; }
        IList<ICoreObject> ObjectsToLoadForConsistency { get; }
        /// <summary>
        /// Supplied by a method rather than a property, unlike the other parts of the load.
        /// </summary>
        ISystemDataBlock GetSdb99ToLoad();
        IMessagePathFactory MessagePathFactory { get; }
        ILoadServiceOfflineTargetData LoadServiceOfflineTargetData { get; }

        /// <summary>
        ///    Returns weather the user has manually seleceted (checked) the object
        /// </summary>
        bool HasUserSelected(ICoreObject objectToLoad);

        IEnumerable<IFOnlineBlock> AllFOnlineBlocks { get; }
        /// <summary>
        /// Takes a sequence of uint rids and returns a dictionary of online F blocks keyed by uint.
        /// </summary>
        IDictionary<uint, IFOnlineBlock> GetBlocksByRid(IEnumerable<uint> rids);
        void ResetCachedData();
    }
}
