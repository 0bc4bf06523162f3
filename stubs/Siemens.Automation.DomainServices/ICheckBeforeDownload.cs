// Stands in for the host framework's Siemens.Automation.DomainServices interface ICheckBeforeDownload: a load
// participant that checks a download before it starts, and names what must be compiled or downloaded with it.
using System.Collections.Generic;
using Siemens.Automation.CommonServices;

namespace Siemens.Automation.DomainServices
{
    public interface ICheckBeforeDownload
    {
        void Init(int id, ICommand command, IMessagePathFactory messagePathFactory, ILoadMessageHeadline loadMessageHeadline, ILoadConnection loadConnection, ILoadData loadData, ILoadCommonData loadCommonData);
        bool CheckForNeedCompile(int id, IList<NeedCompile> objectsToCompileList);
        bool ExpandDownload(int id, IList<ExpandDownload> additionalObjectsToDownloadList);
        void CheckBeforeDownload(int id);
        void Dispose();
    }
}
