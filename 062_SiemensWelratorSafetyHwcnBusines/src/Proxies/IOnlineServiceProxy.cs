namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies
{
    using System;
    using System.ComponentModel;
    using Siemens.Automation.DomainServices;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies.ReaderWriter;

    /// <summary>
    /// Handles all tasks related to online connections.
    /// </summary>
    internal interface IOnlineServiceProxy : INoDilProxyBase, IDisposable
    {
        /// <summary>
        /// Gets the synchronize invoke.
        /// Use this to call a method synchronized with the method calls of the online proxy.
        /// </summary>
        /// <value>
        /// The synchronize invoke.
        /// </value>
        ISynchronizeInvoke SynchronizeInvoke { get; }

        /// <summary>
        /// Gets or sets the type of the online connection.
        /// </summary>
        /// <value>
        /// The type of the online connection.
        /// </value>
        string OnlineConnectionType { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is connected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is connected; otherwise, <c>false</c>.
        /// </value>
        bool IsConnected { get;  }

        /// <summary>
        /// Gets the platform online service.
        /// </summary>
        /// <value>
        /// The platform online service.
        /// </value>
        IOnlineService PlatformOnlineService { get; }

        /// <summary>
        /// Gets or sets the adapter for target info because there are differences between the transport connection of step 7 and the
        /// target info in plaftform.
        /// </summary>
        INoDilTargetConnectionInfo NoDilTargetInfo { get; set; }

        /// <summary>
        /// Open online connection to the CPU, with the given connection string.
        /// </summary>
        /// <returns>
        /// Return TRUE if the operation was successful. Otherwise FALSE.
        /// </returns>
        bool Connect();

        /// <summary>
        /// Changes the parent target.
        /// </summary>
        /// <param name="partner">The partner.</param>
        /// <returns>
        /// Return TRUE if the operation was successful. Otherwise FALSE.
        /// </returns>
        /// <remarks>
        /// If the Nodil device is used for ISA, the target is the Caller instead of the actual cpu behind ISA System.
        /// </remarks>
        bool ChangeParentTarget(IConfigBase partner);

        /// <summary>
        /// Disconnect the online connection.
        /// </summary>
        /// <returns>
        /// Return TRUE if the operation was successful. Otherwise FALSE.
        /// </returns>
        bool Disconnect();

        /// <summary>
        /// Gets the geo address proxy.
        /// </summary>
        /// <value>
        /// The geo address proxy.
        /// </value>
        IGeoAddressProxy GeoAddressProxy { get; }
    }
}
