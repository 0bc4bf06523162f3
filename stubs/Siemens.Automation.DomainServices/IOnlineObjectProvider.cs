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
        System.IAsyncResult BeginUpdateDependantOnlineObjects(ICoreObject rootObject, System.AsyncCallback callback, object state);
        System.IAsyncResult BeginUpdateDependantOnlineObjects(ICoreObject rootObject, IObjectTypeInfoCollection desiredTypes,
            System.AsyncCallback callback, object state);
        OnlineErrorState EndUpdateDependantOnlineObjects(System.IAsyncResult asyncResult);
        System.IAsyncResult BeginCompareOnlineObject(ICoreObject offlineObject, ICoreObject onlineObject, OnlineCompareMode compareMode,
            System.AsyncCallback callback, object state);
        OnlineErrorState EndCompareOnlineObject(System.IAsyncResult asyncResult);
        OnlineErrorState CompareOnlineObject(ICoreObject offlineObject, ICoreObject onlineObject, OnlineCompareMode compareMode);
    }
}
