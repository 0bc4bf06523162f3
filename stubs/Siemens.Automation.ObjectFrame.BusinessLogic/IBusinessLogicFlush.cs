// Stands in for the host framework's Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicFlush.
namespace Siemens.Automation.ObjectFrame.BusinessLogic
{
    public interface IBusinessLogicFlush
    {
        bool IsFlushFlagSet(int serviceCookie);
        void SetFlushFlag(int serviceCookie);
        void ResetFlushFlag(int serviceCookie);
        void Flush();
    }
}
