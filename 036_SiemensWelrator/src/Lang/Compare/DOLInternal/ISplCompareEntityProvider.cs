/*
 * Business logic object that offers a typed entity lookup in the TryGet style.
 */
using Siemens.Automation.ObjectFrame.BusinessLogic;


namespace Siemens.Welrator.Lang.Compare.DOLInternal
{
    public interface ISplCompareEntityProvider : IBusinessLogicObject
    {
        bool TryGet<T>(out T entity);
    }
}
