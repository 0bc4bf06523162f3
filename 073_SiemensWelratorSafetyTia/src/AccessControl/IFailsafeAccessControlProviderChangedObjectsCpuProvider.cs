/*
 * Identifies one CPU by its object id, answers whether a core object is used by it, and collects
 * orphaned object ids until they are cleared.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Tia.AccessControl
{
    internal interface IFailsafeAccessControlProviderChangedObjectsCpuProvider
    {
        bool UsesObject(ICoreObject coreObject);
        string CpuObjectId { get; }
        void AddOrphanedObjectId(string objectId);
        void ClearOrphanedObjectIds();
    }
}
