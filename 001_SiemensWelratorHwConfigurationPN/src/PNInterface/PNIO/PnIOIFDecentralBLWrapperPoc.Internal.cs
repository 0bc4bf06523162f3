/*
 * Holds the client callbacks that the outer wrapper relays from model attribute events, link
 * events and connector-wrapper events. Each field is a multicast delegate that clients combine
 * with += and remove with -=. Most Invoke methods are handed to the interface submodule, its ports
 * or the default connector wrapper as fixed method groups, so those registrations stay the same
 * while client delegates come and go. The outer class calls the remaining Invoke methods directly.
 * Invoking with no subscriber does nothing, and Clear drops every subscription during disposal.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.Mrp.Logging;
using Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNBasic;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.MRPDomainConsistencyChecker;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO._Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
    internal partial class PnIOIFDecentralBLWrapperPoc
    {
        /// <summary>
        /// The outer class owns exactly one instance. Dispose clears it and then replaces it with a
        /// fresh one, so the Invoke method groups registered earlier belong to the old instance.
        /// </summary>
        private class ClientEventHandler
        {
            /// <summary>
            /// These are plain public fields rather than events, so the outer class can combine
            /// them, remove from them and reset them to null in Clear.
            /// </summary>
            public ConfigObjectEventHandler WatchdogFactorChangedHandler;
            public ConfigObjectEventHandler PnUpdateTimeModeChangedHandler;
            public ConfigObjectEventHandler IrtSyncRoleChangedHandler;
            public ConfigObjectEventHandler ReductionRatioChangedHandler;
            public ConfigObjectEventHandler IoConnectorConnectionAddedHandler;
            public ConfigObjectEventHandler IoConnectorConnectionDeletedHandler;
            public EventHandler AssignedConnectorsChangedHandler;
            public EventHandler DefaultConnectorChangedHandler;
            /// <summary>
            /// Receives a string and an argument array from the default connector wrapper and
            /// relays the pair unchanged.
            /// </summary>
            public Action<string, object[]> CreateMessageHandler;
            /// <summary>
            /// The outer RefreshGUIAfterCytatoAndSlcSequence invokes this before
            /// CytatoAndSlcSequenceExecutedHandler and passes the same force flag to both.
            /// </summary>
            public Action<bool> AfterCytatoAndSlcSequenceHandler;
            public EventHandler<CytatoExecutedEventArgs> CytatoAndSlcSequenceExecutedHandler;

            /// <summary>
            /// These five are fed by attribute-change subscriptions on the interface submodule and
            /// its port modules. The outer class sets those up only when the first client
            /// registers.
            /// </summary>
            public ConfigObjectEventHandler PnIoDeviceFSUPriorityChangedHandler;
            public ConfigObjectEventHandler MrpDomainChangedHandler;
            public ConfigObjectEventHandler MrpRoleChangedHandler;
            public ConfigObjectEventHandler AlternativeRedundancyChangedHandler;
            public ConfigObjectEventHandler SelectedRingPortChangedHandler;

            /// <summary>
            /// The null-conditional call makes a missing subscriber a no-op. The field is read
            /// once, so a concurrent -= cannot set it to null between the check and the call.
            /// </summary>
            public void InvokeWatchdogFactorChangedHandler(object sender, ConfigObjectEventArgs e)
            {
                WatchdogFactorChangedHandler?.Invoke(sender, e);
            }

            public void InvokePnUpdateTimeModeChangedHandler(object sender, ConfigObjectEventArgs e)
            {
                PnUpdateTimeModeChangedHandler?.Invoke(sender, e);
            }

            public void InvokeIrtSyncRoleChangedHandler(object sender, ConfigObjectEventArgs e)
            {
                IrtSyncRoleChangedHandler?.Invoke(sender, e);
            }

            public void InvokeReductionRatioChangedHandler(object sender, ConfigObjectEventArgs e)
            {
                ReductionRatioChangedHandler?.Invoke(sender, e);
            }

            public void InvokeConnectionAddedHandler(object sender, ConfigObjectEventArgs e)
            {
                IoConnectorConnectionAddedHandler?.Invoke(sender, e);
            }

            public void InvokeConnectionDeletedHandler(object sender, ConfigObjectEventArgs e)
            {
                IoConnectorConnectionDeletedHandler?.Invoke(sender, e);
            }
            /// <summary>
            /// Passes on the force flag of ExecuteCytatoAndSlcSequence unchanged.
            /// </summary>
            public void InvokeRefreshGUIAfterCytatoAndSlcSequenceHandler(bool force)
            {
                AfterCytatoAndSlcSequenceHandler?.Invoke(force);
            }

            public void InvokeCytatoAndSlcSequenceExecutedHandler(object sender, CytatoExecutedEventArgs e)
            {
                CytatoAndSlcSequenceExecutedHandler?.Invoke(sender, e);
            }


            public void InvokeDefaultConnectorChangedHandler(object sender, EventArgs e)
            {
                DefaultConnectorChangedHandler?.Invoke(sender, e);
            }

            public void InvokeCreateMessageHandler(string s, object[] o)
            {
                CreateMessageHandler?.Invoke(s, o);
            }

            /// <summary>
            /// The connector is passed as the sender so that subscribers can tell which connector's
            /// master-system link was created or deleted.
            /// </summary>
            public void InvokeAssignedConnectorsChangedHandler(IPnIOIFDecentralIOConnectorBLWrapper connector, EventArgs e)
            {
                AssignedConnectorsChangedHandler?.Invoke(connector, e);
            }

            public void InvokePnIoDeviceFSUPriorityChangedHandler(object sender, ConfigObjectEventArgs e)
            {
                PnIoDeviceFSUPriorityChangedHandler?.Invoke(sender, e);
            }

            public void InvokeMrpDomainChangedHandler(object sender, ConfigObjectEventArgs e)
            {
                MrpDomainChangedHandler?.Invoke(sender, e);
            }

            public void InvokeMrpRoleChangedHandler(object sender, ConfigObjectEventArgs e)
            {
                MrpRoleChangedHandler?.Invoke(sender, e);
            }

            public void InvokeAlternativeRedundancyChangedHandler(object sender, ConfigObjectEventArgs e)
            {
                AlternativeRedundancyChangedHandler?.Invoke(sender, e);
            }

            public void InvokeSelectedRingPortChangedHandler(object sender, ConfigObjectEventArgs e)
            {
                SelectedRingPortChangedHandler?.Invoke(sender, e);
            }

            /// <summary>
            /// Setting every field to null drops all client subscriptions at once. The outer
            /// Dispose calls this only after it has detached the Invoke methods from the model,
            /// because that detach needs this same instance.
            /// </summary>
            public void Clear()
            {
                WatchdogFactorChangedHandler = null;
                PnUpdateTimeModeChangedHandler = null;
                IrtSyncRoleChangedHandler = null;

                ReductionRatioChangedHandler = null;

                IoConnectorConnectionAddedHandler = null;
                IoConnectorConnectionDeletedHandler = null;
                AssignedConnectorsChangedHandler = null;
                DefaultConnectorChangedHandler = null;
                CreateMessageHandler = null;
                AfterCytatoAndSlcSequenceHandler = null;
                CytatoAndSlcSequenceExecutedHandler = null;

                PnIoDeviceFSUPriorityChangedHandler = null;
                MrpDomainChangedHandler = null;
                MrpRoleChangedHandler = null;
                AlternativeRedundancyChangedHandler = null;
                SelectedRingPortChangedHandler = null;
            }
        }
    }
}
