/*
 * Hooks the OPC UA restart check into the check-before-download phase of a load. Init builds and
 * stores a PlusLoadContext per download id unless the target is non-programmable or IECPL is
 * disabled. CheckBeforeDownload later fetches that context and returns early when the CPU is not
 * running, the server reports itself inactive, or the StopModule condition makes the check moot.
 * Otherwise it computes the restart mode through OpcUaCheckDataProvider and OpcUaChecker and sets
 * a load condition when a restart is required.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.RidService;
// The languages' DLC base; 001's hardware-configuration namespace keeps one of the same name.
using DlcBase = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DlcBase;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    /// <summary>
    /// The built in DLC that will register a given CheckBeforeDownloadProvider.
    /// </summary>
    internal class PlusCheckBeforeDownloadProviderForOpcUaDlc : DlcBase, ICheckBeforeDownload, IDisposable
    {
        /// <summary>
        /// Name of the load condition set in LogDownloadMessage when a restart is required.
        /// </summary>
        public const string c_OpcUaServerRestartRequiredLoadCondition = "OpcUaServerRestartRequiredLoadCondition";

        /// <summary>
        /// Holds one context per download id between Init and CheckBeforeDownload, and is disposed
        /// together with this instance.
        /// </summary>
        private readonly PlusLoadContextStore m_PlusLoadContextStore = new PlusLoadContextStore();

        /// <summary>
        /// The null checks cover every reference argument except command, so a null command is
        /// passed into the context unchecked.
        /// </summary>
        void ICheckBeforeDownload.Init(int id, 
                                       ICommand command, 
                                       IMessagePathFactory messagePathFactory,
                                       ILoadMessageHeadline loadMessageHeadline, 
                                       ILoadConnection loadConnection, 
                                       ILoadData loadData,
                                       ILoadCommonData loadCommonData)
        {
            if (messagePathFactory == null)
            {
                throw new ArgumentNullException(nameof(messagePathFactory));
            }

            if (loadConnection == null)
            {
                throw new ArgumentNullException(nameof(loadConnection));
            }

            if (loadData == null)
            {
                throw new ArgumentNullException(nameof(loadData));
            }

            if (loadCommonData == null)
            {
                throw new ArgumentNullException(nameof(loadCommonData));
            }

            if (loadMessageHeadline == null)
            {
                throw new ArgumentNullException(nameof(loadMessageHeadline));
            }

            if (loadConnection.OnlineTarget != null && loadConnection.OnlineTarget.IsTypeOf(typeof(ConfigNonProgrammableTargetData)))
            {
                // For non-programmable targets, do not execute the PLUS checks.
                return;
            }

            // The connection is wrapped with the resolver so the IECPL check and the context see
            // the feature set that the decorator supplies.
            var swTargetResolver = ((IDlc)this).WorkingContext.DlcResolver.Get<ISWTargetResolver>();
            var plusFeatureSetSupplyingLoadConnectionDecorator = new LoadConnectionDecorator(loadConnection, swTargetResolver);
            // With IECPL disabled no context is stored, so a later CheckBeforeDownload for this id
            // finds nothing and does nothing.
            if (PlusLoadContextData.IECPLIsDisabled(plusFeatureSetSupplyingLoadConnectionDecorator))
            {
                return;
            }

            var plusLoadContext = new PlusLoadContext(this,
                                                      command,
                                                      messagePathFactory,
                                                      loadMessageHeadline,
                                                      plusFeatureSetSupplyingLoadConnectionDecorator,
                                                      null,
                                                      loadData,
                                                      loadCommonData,
                                                      CoreExtensionFacade.Instance,
                                                      IecplUtilitiesFacade.Instance);
            // The RID service depends on the feature-set provider of the just-built context, so it
            // can only be assigned after construction.
            plusLoadContext.RidService = new RidServiceFactory().GetRidService(plusLoadContext.FeatureSetProvider);
            // The context is keyed by id, and CheckBeforeDownload must be called with the same id
            // to find it.
            m_PlusLoadContextStore.AddContext(id, plusLoadContext);
        }

        void ICheckBeforeDownload.CheckBeforeDownload(int id)
        {
            // A null context, as left by an early return in Init, ends the check with no restart
            // mode set.
            var plusLoadContext = m_PlusLoadContextStore.GetContext(id);
            if (plusLoadContext == null)
            {
                return;
            }
            
            // Without online item access, or with the CPU not in run, no restart mode is computed
            // at all.
            if (plusLoadContext.LoadConnection.OnlineItemAccess == null || !plusLoadContext.CPUinRun)
            {
                // nothing to do
                return;
            }

            // Stays null when the provider cannot be loaded or the call sets no value.
            object opcUaServerActive = null;
            var genericMethodProvider = ((IDlc)this).WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Diagnostic.GenericMethodProvider") as IGenericMethodProvider;
            if (genericMethodProvider != null)
            {
                genericMethodProvider.CallMethod("GetOpcUaServerIsActive", new NameObjectCollection {{"Controller", plusLoadContext.LoadConnection.OnlineTarget}}, out opcUaServerActive);
            }

            // Only an explicit false stops the check. A null answer is treated as a possibly
            // active server, and the check goes on.
            if (opcUaServerActive != null && (bool) opcUaServerActive == false)
            {
                return;
            }

            // The status of the StopModule condition on this connection decides whether the
            // restart check is needed at all.
            var loadConditionSetStatus = plusLoadContext.LoadConditionService.GetSetConditionStatus("StopModule", plusLoadContext.LoadConnection.DomainServiceLoadConnection);
            if (loadConditionSetStatus == SetConditionStatus.Blocked || 
                loadConditionSetStatus == SetConditionStatus.ExecutionBlockingDisabled ||
                loadConditionSetStatus == SetConditionStatus.MustBeExecutedManually)
            {
                // If a false StopCPU condition is disabled, the OPCUa restart restriction condition doesn't cause any harm
                // because it is also disabled. If the PLC doesn't support the StopCPU condition or if the StopCPU
                // is reached, a retain reset will be executed, which also restarts the OPCUa server anyway.
                return;
            }

            // The load data's business-logic info is expected to be the PLUS load context data, on
            // which the resulting mode is stored.
            var plusLoadContextData = (IPlusLoadContextData) plusLoadContext.LoadData.BusinessLogicLoadInfo;
            var mddPlusServiceDownload = plusLoadContextData.MddService.DownloadAttributes as IMDDPlusServiceDownload;
            // When the device's download attributes do not support an OPC UA server restart, the
            // mode is forced to NoRestartNecessary without inspecting any items.
            plusLoadContextData.OpcUaServerRestartMode =
                mddPlusServiceDownload.SupportsOPCUAServerRestart ? DetermineRestartModeFromLoadContextData(plusLoadContextData) : OpcUaServerRestartModes.NoRestartNecessary;
            // Called after the mode is stored, so the condition is set only for a mode other than
            // NoRestartNecessary.
            LogDownloadMessage(plusLoadContext, plusLoadContextData.OpcUaServerRestartMode);

        }

        bool ICheckBeforeDownload.CheckForNeedCompile(int id, IList<NeedCompile> objectsToCompileList)
        {
            // There is no need for compiling any blocks because the 'special consideration of safety or security'
            // does apply here.
            return false;
        }

        /// <summary>
        /// No extra objects are ever added to the download.
        /// </summary>
        bool ICheckBeforeDownload.ExpandDownload(int id, IList<ExpandDownload> additionalObjectsToDownloadList)
        {
            return false; // nothing to do
        }

        /// <summary>
        /// Both Dispose entry points route to the same private method, so disposing through either
        /// interface releases the stored contexts.
        /// </summary>
        void ICheckBeforeDownload.Dispose()
        {
            Dispose();
        }

        void IDisposable.Dispose()
        {
            Dispose();
        }

        /// <summary>
        /// Disposes the context store that holds every context stored by Init.
        /// </summary>
        private void Dispose()
        {
            m_PlusLoadContextStore.Dispose();
        }

        /// <summary>
        /// Collects check data from the load context and lets a new OpcUaChecker decide; both
        /// objects live only for this call.
        /// </summary>
        private OpcUaServerRestartModes DetermineRestartModeFromLoadContextData(IPlusLoadContextData plusLoadContextData)
        {
            IOpcUaCheckDataProvider opcUaCheckDataProvider = new OpcUaCheckDataProvider(plusLoadContextData);
            var opcUaChecker = new OpcUaChecker();
            OpcUaServerRestartModes restartMode = opcUaChecker.CheckOpcUaServerRestartMode(opcUaCheckDataProvider.GetOpcUaCheckData());
            return restartMode;
        }

        private void LogDownloadMessage(IPlusLoadContext plusLoadContext, OpcUaServerRestartModes opcUaServerRestartMode)
        {
            // No condition is set when no restart is necessary.
            if (opcUaServerRestartMode == OpcUaServerRestartModes.NoRestartNecessary)
            {
                return;
            }

            // The condition is raised on the same connection and headline used by the load, under
            // the name in c_OpcUaServerRestartRequiredLoadCondition.
            SetConditionStatus result = plusLoadContext.LoadConditionService.SetCondition(c_OpcUaServerRestartRequiredLoadCondition,
                                                                                          plusLoadContext.LoadConnection.DomainServiceLoadConnection,
                                                                                          plusLoadContext.LoadMessageHeadline,
                                                                                          null);
        }
    }
}
