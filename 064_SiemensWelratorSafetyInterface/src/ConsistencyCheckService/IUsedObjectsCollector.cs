/*
 * Collect returns nothing; the properties expose sets of object ids, block-number-related object
 * ids, type ids and NVT id strings, plus library Guids mapped to Guid sets.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.Safety.Interface.ConsistencyCheckService;

public interface IUsedObjectsCollector
{
    void Collect();
    HashSet<ObjectId> UsedObjectIds { get; }
    HashSet<ObjectId> UsedObjectIdsBlockNumberRelated { get; }
    HashSet<TypeId> UsedTypeIds { get; }
    Dictionary<Guid, HashSet<Guid>> UsedLibraryGuids { get; }
    HashSet<string> UsedNvtIds { get; }
}
