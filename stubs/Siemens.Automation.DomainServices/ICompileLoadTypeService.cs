// Stand-in for the host framework: Siemens.Automation.DomainServices interface ICompileLoadTypeService, where an
// object registers the load type (e.g. S7BLOCK, PLUSBLOCK) it is downloaded and uploaded as.
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.DomainServices
{
    public interface ICompileLoadTypeService
    {
        void RegisterLoadType4Download(ICoreObject coreObject, string loadType);

        void RegisterLoadType4Upload(ICoreObject coreObject, string loadType);

        /// <summary>The load types registered for the object's download.</summary>
        System.Collections.Generic.IList<string> GetLoadTypes4Download(ICoreObject coreObject);

        void UnRegisterLoadType4Download(ICoreObject coreObject, string loadType);

        void UnRegisterLoadType4Upload(ICoreObject coreObject, string loadType);
    }
}
