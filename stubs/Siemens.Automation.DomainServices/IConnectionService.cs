// Stands in for the host framework's Siemens.Automation.DomainServices interface IConnectionService, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public interface IConnectionService
    {
        /// <summary>A connection of that type to the device, opened in the mode; null where none can be opened.</summary>
        Siemens.Automation.OnlineAccess.OnlineInterface.IConnection Connect(Siemens.Automation.ObjectFrame.ICoreObject target, string connectionType, OnlineConnectionModes mode, object connectionParameters);

        /// <summary>A connection to the device as <see cref="Connect"/> opens it, without asking the user; null where none can be opened.</summary>
        Siemens.Automation.OnlineAccess.OnlineInterface.IConnection TryConnect(Siemens.Automation.ObjectFrame.ICoreObject target, string connectionType, OnlineConnectionModes mode);

        /// <summary>Starts to connect to the device without a callback; <see cref="EndTryConnectToOnline"/> ends it.</summary>
        System.IAsyncResult BeginTryConnectToOnline(Siemens.Automation.ObjectFrame.ICoreObject target, string connectionType);

        /// <summary>Starts to connect to the device; the callback ends it with <see cref="EndTryConnectToOnline"/>.</summary>
        System.IAsyncResult BeginTryConnectToOnline(Siemens.Automation.ObjectFrame.ICoreObject target, string connectionType, OnlineConnectionModes mode, object connectionParameters, System.AsyncCallback callback, object state);

        /// <summary>As the other overload, for a session of the kind.</summary>
        System.IAsyncResult BeginTryConnectToOnline(Siemens.Automation.ObjectFrame.ICoreObject target, string connectionType, OnlineConnectionModes mode, object connectionParameters, Siemens.Automation.OnlineAccess.OnlineInterface.OmsSessionType sessionType, System.AsyncCallback callback, object state);

        Siemens.Automation.OnlineAccess.OnlineInterface.IConnection EndTryConnectToOnline(System.IAsyncResult asyncResult);

        void CloseConnection(Siemens.Automation.OnlineAccess.OnlineInterface.IConnection connection);

        void DisposeConnection(Siemens.Automation.OnlineAccess.OnlineInterface.IConnection connection);

        /// <summary>A connection of that type to the device, opened in the mode for a session of the kind; null where none can be opened.</summary>
        Siemens.Automation.OnlineAccess.OnlineInterface.IConnection ConnectToOnline(Siemens.Automation.ObjectFrame.ICoreObject target, string connectionType, OnlineConnectionModes mode, object connectionParameters, Siemens.Automation.OnlineAccess.OnlineInterface.OmsSessionType sessionType);

        /// <summary>As the other, for a session of the default kind.</summary>
        Siemens.Automation.OnlineAccess.OnlineInterface.IConnection ConnectToOnline(Siemens.Automation.ObjectFrame.ICoreObject target, string connectionType, OnlineConnectionModes mode, object connectionParameters);

        /// <summary>As the other, with further named parameters of the connection.</summary>
        Siemens.Automation.OnlineAccess.OnlineInterface.IConnection ConnectToOnline(Siemens.Automation.ObjectFrame.ICoreObject target, string connectionType, OnlineConnectionModes mode, object connectionParameters, Siemens.Automation.Basics.NameObjectCollection parameters);

        /// <summary>As <see cref="ConnectToOnline"/>, without asking the user.</summary>
        Siemens.Automation.OnlineAccess.OnlineInterface.IConnection TryConnectToOnline(Siemens.Automation.ObjectFrame.ICoreObject target, string connectionType, OnlineConnectionModes mode, object connectionParameters, Siemens.Automation.OnlineAccess.OnlineInterface.OmsSessionType sessionType);

        /// <summary>As the other; no session type (or none given) leaves the kind of session to the service.</summary>
        Siemens.Automation.OnlineAccess.OnlineInterface.IConnection TryConnectToOnline(Siemens.Automation.ObjectFrame.ICoreObject target, string connectionType, OnlineConnectionModes mode, object connectionParameters, Siemens.Automation.OnlineAccess.OnlineInterface.OmsSessionType? sessionType = null);

        /// <summary>Closes the connection where it is open.</summary>
        void TryCloseConnection(Siemens.Automation.OnlineAccess.OnlineInterface.IConnection connection);

        /// <summary>The device the connection was opened to (null for a connection this service did not open).</summary>
        Siemens.Automation.ObjectFrame.ICoreObject GetTargetFromConnection(Siemens.Automation.OnlineAccess.OnlineInterface.IConnection connection);

        /// <summary>Whether the object is of a type one can connect to.</summary>
        bool IsConnectableType(Siemens.Automation.ObjectFrame.ICoreObject target);

        /// <summary>Whether the object can be connected to with a connection of that type.</summary>
        bool SupportsConnectionType(Siemens.Automation.ObjectFrame.ICoreObject target, string connectionType);
    }
}
