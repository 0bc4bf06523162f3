using System;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Online.DomainModel;

namespace Siemens.Welrator.Lang.Online.OfferedServices
{
    /// <summary>
    /// The online objects of one software controller target: updating the objects that depend on
    /// the target (all, or those of the desired types; at once or in the background, reporting the
    /// error state when done) and deleting them.
    /// </summary>
    public interface IOnlineObjectProvider
    {
        OnlineErrorState UpdateDependantOnlineObjects(ISwControllerTarget target);

        OnlineErrorState UpdateDependantOnlineObjects(ISwControllerTarget target, IObjectTypeInfoCollection desiredTypes);

        /// <summary>
        /// False when the update was not started; onCompleted is then not called.
        /// </summary>
        bool UpdateDependantOnlineObjectsAsync(ISwControllerTarget target, Action<OnlineErrorState> onCompleted);

        bool UpdateDependantOnlineObjectsAsync(ISwControllerTarget target, IObjectTypeInfoCollection desiredTypes, Action<OnlineErrorState> onCompleted);

        void DeleteDependantOnlineObjects(ISwControllerTarget target);
    }
}
