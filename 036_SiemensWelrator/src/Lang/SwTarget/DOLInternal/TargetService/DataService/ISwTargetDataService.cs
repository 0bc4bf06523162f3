using System.Collections.Generic;

namespace Siemens.Welrator.Lang.SwTarget.DOLInternal.TargetService.DataService
{
    /// <summary>
    /// Lists the data of the software targets and tells subscribed handlers when targets are created,
    /// deleted or renamed; a subscription is identified by the cookie it returns.
    /// </summary>
    public interface ISwTargetDataService
    {
        IEnumerable<SwTargetData> GetTargetData();

        int SubscribeForTargetDataChanges(ISwTargetDataChangeHandler handler);

        void UnSubscribeForTargetDataChanges(int cookie);
    }
}
