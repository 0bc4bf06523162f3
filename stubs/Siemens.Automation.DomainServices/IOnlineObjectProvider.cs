// Stands in for the host framework's Siemens.Automation.DomainServices interface IOnlineObjectProvider, as the PLC languages name it.
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
namespace Siemens.Automation.DomainServices
{
    public interface IOnlineObjectProvider
    {
        void DeleteDependantOnlineObjects(ICoreObject rootObject);
        OnlineErrorState UpdateDependantOnlineObjects(ICoreObject rootObject);
        OnlineErrorState UpdateDependantOnlineObjects( ICoreObject rootObject, IObjectTypeInfoCollection desiredTypes);
    }
}
