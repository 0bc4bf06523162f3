using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener.EventListener.Base
{
    /// <summary>
    /// stateful class for performance reasons
    /// provide a resource class with failsafe objects id and failsafe overallsignature oject id
    /// sufficient:
    /// CPU, FCPU, RT-group, G-function(and artefacts within FB), Functionblock(and artefacts within FB), FDB(instance, types), user (action)TO(type objects)
    /// Message an alle Objekte, welche (OfflineOnlyObject)ObjectChangedInOffline werfen und id des overallsignature overall-siganture-objektes enthalten (einfach auf composition, etc. prüfen)
    /// </summary>
    internal interface IFailsafeOverallSignatureChangedObjectsCpuProvider
    {
        /// <summary>
        /// d.h. FProgramme gehören nicht zum Provider
        /// (SwUnit vorrangig für Telemetry, de facto paralleles Gefäß zu Overallsignature-Provider)
        /// </summary>
        string CpuObjectId { get; }

        /// <summary>
        /// Check HasOverallSignatureObject before reading this property, because a CPU provider may
        /// exist without such an object.
        /// </summary>
        ICoreObject OverallSignatureObject { get; }
        /// <summary>
        /// Reports whether OverallSignatureObject is available for this CPU.
        /// </summary>
        bool HasOverallSignatureObject { get; }

        /// <summary>
        /// Is object id used by failsafe program? Object is defined as container for blocks, interfaces..., code etc.
        /// Typically object id
        /// - only for non-(core)objects like failsafe object initialized with null core object id
        /// - or other ids from failsafe program of cpu 
        /// not only for core objects, as failsafe program may contain self generated blocks
        /// </summary>
        bool UsesObjectId(string objectId);

        /// <summary>
        /// The block-number-related counterpart of UsesObjectId. It answers against the superset of
        /// ids that matter when a block number changes, so it may report true for ids that do not
        /// affect the signature.
        /// </summary>
        bool UsesObjectIdBlockNumberRelated(string objectId);

        /// <summary>
        /// Returns a dict libraryVersionGuid->... of used library versions by failsafe program - see UsedObjectsReader.UsedLibraryGuids
        /// </summary>
        Dictionary<Guid, HashSet<Guid>> UsedLibraryGuids { get; }
    }
}
