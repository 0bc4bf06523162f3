// Stands in for the host framework's Siemens.Automation.DomainServices interface ISynchronizeBeforeDownload: a load
// participant that names the objects to synchronize with the device before a download.
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.DomainServices
{
    public interface ISynchronizeBeforeDownload
    {
        bool CheckForNeedSynchronization(int id, bool onlyCheck, ILoadMessageHeadline synchronizeMessageHeadline);
        void GetObjectsToSynchronize(int id, IList<ICoreObject> objectsToSynchronize);
    }
}
