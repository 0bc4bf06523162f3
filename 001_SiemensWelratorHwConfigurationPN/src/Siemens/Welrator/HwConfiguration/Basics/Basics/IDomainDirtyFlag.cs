/*
 * Shared store of dirty flags for domains, keyed by int domain keys, and of PROFINET planning
 * results: Pn23 values and possible send clock factors per object id, frame lists,
 * SlcAndCytatoResults per sync domain core id, and guilty devices. A domain is marked dirty one at
 * a time or all at once, then queried and reset. GetDomainObserver hands out an observer per
 * domain key for notice by event.
 */
using Siemens.Automation.ObjectFrame;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    public interface IDomainDirtyFlag
    {
        void ResetDomainDirtyFlag(int domainKey);

        bool IsDomainDirty(int domainKey);

        List<long> GetPnIoPossibleSendClockFactors(ObjectId controllerId);

        void SetPn23(ObjectId objectId, IPn23 newValue);

        /// <summary>Sets one of the object's PN 2/3 values (the attribute of the name).</summary>
        void SetPn23(ObjectId objectId, string attributeName, uint newValue);

        void SetAllDomainsDirty();

        IPn23 GetPn23(ObjectId objectId);

        IDomainDirtyFlagObserver GetDomainObserver(int domainKey);

        bool UseGuiltyManagement { get; set; }

        void SetSlcAndCytatoResults(int syncDomainCoreId, SlcAndCytatoResults slcAndCytatoResults);

        void SetPnIoPossibleSendClockFactors(ObjectId controllerId, List<long> possibleSendClockFactors);

        void SetFrameListInitialized(int controllerObjectId, bool initValue);

        void SetDomainDirty(int domainKey);

        SlcAndCytatoResults GetSlcAndCytatoResults(int syncDomainCoreId);

        Dictionary<int, List<IPnFrameData>> GetPnFrameList();

        Dictionary<int, List<GuiltyPart>> GetGuiltyDevices();

        bool FrameListInitialized(int controllerObjectId);

        void ClearGuiltyDevices();
    }
}
