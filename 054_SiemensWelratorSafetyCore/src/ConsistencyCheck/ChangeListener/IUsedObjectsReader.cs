using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener
{
    /// <summary>
    /// Provides a method to determine ids of used object in failsafe program (based on saved knowhowdata).
    /// </summary>
    interface IUsedObjectsReader
    {
        /// <summary>
        /// Sets are used so that repeated uses of the same type or object are stored once and
        /// membership tests stay cheap.
        /// </summary>
        HashSet<TypeId> UsedTypeIds { get; }
        /// <summary>
        /// Object ids found in the saved know-how data. This is the set the used-object check looks
        /// up against.
        /// </summary>
        HashSet<ObjectId> UsedObjectIds { get; }
        /// <summary>
        /// A dictionary of all used instances of any library by library guid and version guid.
        /// </summary>
        Dictionary<Guid, HashSet<Guid>> UsedLibraryGuids { get; }

        /// <summary>
        /// A **superset** of all (FObject) ids used which are releval at BlockNumberChange: FBState, FArea
        /// The **superset** consists of all ids.
        /// </summary>
        HashSet<ObjectId> UsedObjectIdsBlockNumberRelated { get; }

        /// <summary>
        /// A **superset** of nvt ids of FroupMembers: A FGE can have as members signals or errors, warnings from nvt
        /// </summary>
        HashSet<string> UsedNvtIds { get; }
        /// <summary>
        /// Fills all sets above from the saved know-how data.
        /// </summary>
        void Read();
    }
}
