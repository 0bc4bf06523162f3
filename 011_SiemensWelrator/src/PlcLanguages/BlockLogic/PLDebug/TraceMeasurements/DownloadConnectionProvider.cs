/*
 * Declares result codes and a contract for opening and closing a download connection; Connect
 * reports its outcome, the connection and the caller's state object through a callback.
 */
using System;

using Siemens.Automation.OnlineAccess.OnlineInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug.TraceMeasurements {

    public enum DownloadConnectionCreationResult

    {

        None,

        Success,

        ConnectionFailure,

        TokenFailure

    }

    internal interface IDownloadConnectionProvider

    {

        void Connect(

            Action<DownloadConnectionCreationResult, IConnection, object> userCallback,

            object asyncState,

            int operationID);

        void Disconnect(IConnection connectionToClose);

    }

}
