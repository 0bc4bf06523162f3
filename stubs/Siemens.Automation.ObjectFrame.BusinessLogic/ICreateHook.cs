// Stands in for the host framework's Siemens.Automation.ObjectFrame.BusinessLogic interface ICreateHook, as the PLC languages name it.
using Siemens.Automation.ObjectFrame;
namespace Siemens.Automation.ObjectFrame.BusinessLogic
{
    public interface ICreateHook
    {
        void OnCreate(ICoreObject createdObject, object customInitializer);
    }
}
