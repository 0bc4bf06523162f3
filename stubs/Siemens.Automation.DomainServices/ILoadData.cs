// Stands in for the host framework's Siemens.Automation.DomainServices interface ILoadData: the context of one load
// (download or upload) that the framework hands to each load participant.
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.DomainServices
{
    public interface ILoadData
    {
        object BusinessLogicLoadInfo { get; set; }
        string LoadType { get; }
        IList<ICoreObject> ObjectsToLoad { get; }
        Dictionary<string, object> BusinessLogicData { get; }
    }
}
