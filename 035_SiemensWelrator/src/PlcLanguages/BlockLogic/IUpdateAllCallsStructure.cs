using System.Collections.Generic;
using JetBrains.Annotations;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Structure holding the required information to update all calls within the compileUnit.
    /// </summary>
    [PublicUse]
    public interface IUpdateAllCallsStructure
    {
        /// <summary>
        /// Get the list of instances to update.
        /// </summary>
        IList<IInstanceToUpdateInfo> InstanceToUpdateInfo { [NotNull, ItemNotNull]get; }

        /// <summary>
        /// Dictionary which holds the relation old to new ref. id's
        /// </summary>
        [NotNull]
        IDictionary<int, int> OldRefIdNewRefId { get; }

        /// <summary>
        /// Creates an <see cref="IInstanceToUpdateInfo"/>
        /// </summary>
        /// <param name="instanceIdentRefId">the ref id of the new instance, i.e. DB or idb</param>
        /// <param name="instructionIdentRefId">the ref id of the new instruction, i.e. &quot;#myDb&quot;</param>
        /// <param name="netId">the network id of the new instruction</param>
        /// <param name="uId">the operation uid of the new instance</param>
        IInstanceToUpdateInfo AddInstanceToUpdateInfo(int instanceIdentRefId, int instructionIdentRefId, int netId, int uId);
    }
}
