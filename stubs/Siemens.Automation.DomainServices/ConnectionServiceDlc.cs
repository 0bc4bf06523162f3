// Stands in for the host framework's connection service (the DLC Siemens.Automation.DomainServices.ConnectionService):
// opens connections to the stand-in controller (stubs/Devices/Controller.cs). The address of each online target is
// the one the user gives when going online (the framework's connection settings); a target without one, or whose
// address no controller answers at, is not found. The controller is reached by the S7 protocol alone.
using System;
using System.Runtime.CompilerServices;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineAccess.OnlineInterface;

namespace Siemens.Automation.DomainServices
{
    [DlcServiceId("Siemens.Automation.DomainServices.ConnectionService")]
    public sealed class ConnectionServiceDlc : IConnectionService
    {
        static readonly ConditionalWeakTable<ICoreObject, string> s_Addresses = new ConditionalWeakTable<ICoreObject, string>();
        
        /// <summary>The address the user gave for the online target (the framework's connection settings).</summary>
        public static void SetAddress(ICoreObject target, string address)
        {
            s_Addresses.Remove(target);
            s_Addresses.Add(target, address);
        }

        /// <summary>The address the user gave for the online target; null where none is given.</summary>
        public static string GetAddress(ICoreObject target) => target != null && s_Addresses.TryGetValue(target, out string address) ? address : null;

        public IConnection Connect(ICoreObject target, string connectionType, OnlineConnectionModes mode, object connectionParameters)
        {
            return ConnectToOnline(target, connectionType, mode, connectionParameters, default(OmsSessionType));
        }

        public IConnection ConnectToOnline(ICoreObject target, string connectionType, OnlineConnectionModes mode, object connectionParameters, OmsSessionType sessionType)
        {
            if (!s_Addresses.TryGetValue(target, out string address))
            {
                throw new AddressNotFoundException("No address is set for the online target.");
            }
            Stubs.Devices.Controller controller = Stubs.Devices.Controller.At(address);
            if (controller == null)
            {
                throw new AddressNotFoundException($"No device answers at the address '{address}'.");
            }
            return new OnlineConnection(target, controller, connectionType, address);
        }

        public IConnection TryConnect(ICoreObject target, string connectionType, OnlineConnectionModes mode) => throw new NotSupportedException();

        public IConnection ConnectToOnline(ICoreObject target, string connectionType, OnlineConnectionModes mode, object connectionParameters) =>
            ConnectToOnline(target, connectionType, mode, connectionParameters, default(OmsSessionType));

        /// <summary>The named parameters ask nothing of the stand-in's controllers.</summary>
        public IConnection ConnectToOnline(ICoreObject target, string connectionType, OnlineConnectionModes mode, object connectionParameters, Siemens.Automation.Basics.NameObjectCollection parameters) =>
            ConnectToOnline(target, connectionType, mode, connectionParameters, default(OmsSessionType));

        public IAsyncResult BeginTryConnectToOnline(ICoreObject target, string connectionType) => throw new NotSupportedException();

        public IAsyncResult BeginTryConnectToOnline(ICoreObject target, string connectionType, OnlineConnectionModes mode, object connectionParameters, AsyncCallback callback, object state) => throw new NotSupportedException();

        public IAsyncResult BeginTryConnectToOnline(ICoreObject target, string connectionType, OnlineConnectionModes mode, object connectionParameters, OmsSessionType sessionType, AsyncCallback callback, object state) => throw new NotSupportedException();

        public IConnection EndTryConnectToOnline(IAsyncResult asyncResult) => throw new NotSupportedException();

        public void CloseConnection(IConnection connection) => connection.Disconnect();

        /// <summary>The online target a connection of this service was opened for.</summary>
        public ICoreObject GetTargetFromConnection(IConnection connection) => (connection as OnlineConnection)?.Target;

        public void DisposeConnection(IConnection connection)
        {
        }

        public IConnection TryConnectToOnline(ICoreObject target, string connectionType, OnlineConnectionModes mode, object connectionParameters, OmsSessionType sessionType) => throw new NotSupportedException();

        public IConnection TryConnectToOnline(ICoreObject target, string connectionType, OnlineConnectionModes mode, object connectionParameters, OmsSessionType? sessionType = null) =>
            TryConnectToOnline(target, connectionType, mode, connectionParameters, sessionType ?? default(OmsSessionType));

        public void TryCloseConnection(IConnection connection)
        {
            if (connection.State != OamConnectionState.Closed)
            {
                connection.Disconnect();
            }
        }

        /// <summary>The online controller targets are connectable.</summary>
        public bool IsConnectableType(ICoreObject target) => target != null && target.IsTypeOf(DomainModel.OnlineControllerTargetData.FullName);

        /// <summary>The stand-in controller is reached by the S7 protocol (SPS7) alone.</summary>
        public bool SupportsConnectionType(ICoreObject target, string connectionType) => connectionType == "SPS7";
    }
}
