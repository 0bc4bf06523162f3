/*
 * Keeps the safety provider objects of an F-CPU in step with the node set of an OPC UA server
 * configuration across its lifecycle: import, copy check, delete and attribute change. Each public
 * entry point reads fixed keys from `inputData` and tries to build an `IFCpu` from the controller
 * target through `FailsafeObjectFactory`, acting only when that succeeds. Services are registered
 * in `OnPostAttach` and resolved again on every property access, so that registration has to
 * happen before any entry point runs. New providers are created only after a consistency check,
 * and the first error found comes back as feedback; on import it is written into the import
 * result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OpcUa.Itf.Interfaces.ProductExtension.Base;
using OpcUa.Itf.Interfaces.ProductExtension.Server;
using OpcUa.Itf.Interfaces.Services;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.OpcUa.Base.Types;
using Siemens.Welrator.OpcUa.BusinessLogic;
using Siemens.Welrator.OpcUa.BusinessLogic.Base;
using Siemens.Welrator.OpcUa.Common;
using Siemens.Welrator.PlcLanguages.BlockHandling;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Model;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using Siemens.Welrator.Safety.OpcUa.Server.ConsistencyCheck;
using IImportResult = global::Siemens.Welrator.OpcUa.Base.Types.IImportResult;
using CompileExtension = global::OpcUa.Itf.Interfaces.ProductExtension.Server.CompileExtension;

namespace Siemens.Welrator.Safety.OpcUa.Server
{
    /// <summary>
    /// Entry point that the OPC UA integration calls with string-keyed dictionaries; every handler
    /// reports its outcome through the bool return and the `outputData` out parameter.
    /// </summary>
    public class ServerBusinessLogicExtension : AbstractDlc, IServerBusinessLogicExtension
    {
        /// <summary>
        /// Because this is the only constructor and it is private, no code outside the class can
        /// create instances with `new`.
        /// </summary>
        private ServerBusinessLogicExtension() { }

        /// <summary>
        /// Maps each service interface to a concrete type name; the private properties below
        /// resolve these registrations by interface.
        /// </summary>
        protected override void OnPostAttach()
        {
            Register<IBaseService>(typeof(Base.BaseService).FullName);
            Register<IServerService>(typeof(ServerService).FullName);
            Register<ISafetyDetector>(typeof(Base.Integration.SafetyDetector).FullName);
            Register<INodesetAccess>(typeof(Base.NodesetAccess).FullName);
            Register<IOpcUaService>(typeof(OpcUaServiceDlc).FullName);
        }

        private IBaseService BaseService => Resolve<IBaseService>();
        private IServerService ServerService => Resolve<IServerService>();
        /// <summary>
        /// The resolved service is cast to the concrete `NodesetAccess`, so an `INodesetAccess`
        /// registration of any other type would throw `InvalidCastException` here.
        /// </summary>
        private NodesetAccess NodesetAccess => (NodesetAccess)Resolve<INodesetAccess>();
        private ISafetyDetector SafetyDetector => Resolve<ISafetyDetector>();
        private IOpcUaService OpcUaService => Resolve<IOpcUaService>();

        /// <summary>
        /// Import flow: detect whether the node set is safety relevant, and reject it if the CPU
        /// lacks the feature. Otherwise mark the configuration subtype, drop providers whose nodes
        /// are gone, then create or update providers from the filtered node set. Missing keys in
        /// `inputData` throw `KeyNotFoundException` from the indexer.
        /// </summary>
        public bool ImportInterface(IReadOnlyDictionary<string, object> inputData, out IReadOnlyDictionary<string, object> outputData)
        {
            outputData = null;

            if (inputData == null)
            {
                throw new InvalidOperationException(nameof(inputData));
            }

            var controllerTarget = inputData["ControllerTarget"] as ICoreObject;
            var serverConfigurationObject = inputData["ServerConfigurationObject"] as ICoreObject;
            // The `TryCreate` return value is ignored; the later null check on `fCpu` decides
            // whether any provider work happens.
            FailsafeObjectFactory.TryCreate(controllerTarget, out IFCpu fCpu);

            var uaNodeSet = inputData["UaNodeSet"] as UaNodeSet;
            var importResult = inputData["ImportResult"] as IImportResult;

            // Without a controller target or an F-CPU, nothing is changed and the import result is
            // passed back as is with `true`.
            if (controllerTarget is not null && fCpu is not null)
            {
                var isSupportedFCpu = fCpu.FOpcUaFeatureStatus() is FeatureStatus.Enabled;
                // The detector receives the node set wrapped under the key "nodeData" rather than
                // the raw `inputData`.
                var samplePayload = new Dictionary<string, object>
                {
                    ["nodeData"] = uaNodeSet
                };
                
                var isSafetyRelevant = SafetyDetector.IsSafetyRelevant(samplePayload);
                // Returns `false` only in the unsupported case; `outputData` has already been
                // filled by the helper with the import result carrying the `CpuNotSupported`
                // error.
                if (HandleUnsupportedFCpu(inputData, out outputData, isSafetyRelevant, isSupportedFCpu))
                {
                    return false;
                }

                SetSafetySubType(serverConfigurationObject, isSafetyRelevant);

                // Stale providers are removed first, using the unfiltered node set, so that the
                // create or update step below only has to add or refresh providers for the current
                // nodes.
                DeleteProvidersByNodeSet(fCpu, uaNodeSet);

                CreateOrUpdateProvidersByServerInterface(fCpu, serverConfigurationObject, uaNodeSet, out var feedback);
                if (feedback is not null)
                {
                    // Only the first error feedback from the consistency checks is converted into
                    // the import result.
                    importResult.ErrorInformation = ConvertFeedbackToErrorInfo(feedback);
                }
            }

            outputData = new Dictionary<string, object>
            {
                {"ImportResult", importResult}
            };
            return true;
        }
        /// <summary>
        /// Returns `true` only when the node set is safety relevant and the F-CPU feature is not
        /// enabled. For example, relevant=true with supported=false gives `true`, while
        /// relevant=false gives `false` whatever the support is. In the `true` case it tags the
        /// node set with `CpuNotSupported` and copies that into the import result.
        /// </summary>
        private bool HandleUnsupportedFCpu(
            IReadOnlyDictionary<string, object> inputData,
            out IReadOnlyDictionary<string, object> outputData,
            bool isSafetyRelevant,
            bool isSupportedFCpu)
        {
            outputData = null;
            if (isSafetyRelevant && !isSupportedFCpu)
            {
                var uaNodeSet = inputData["UaNodeSet"] as UaNodeSet;
                var importResult = inputData["ImportResult"] as IImportResult;
                uaNodeSet?.SetExtensionErrorInfo(UaNodeSet.ExtensionErrorInformation.ExtensionErrorType.CpuNotSupported);
                if (importResult is not null)
                {
                    importResult?.UpdateExtensionErrorInfo(uaNodeSet?.ExtensionErrorInfo);
                }

                outputData = new Dictionary<string, object>
                {
                    { "ImportResult", importResult }
                };
                return true;


            }
            return false;
        }
        /// <summary>
        /// The subtype is changed only from the exact base value "OpcUa.ServerConfiguration". Other
        /// subtypes are left untouched, and a non-relevant import never reverts a subtype that was
        /// already changed.
        /// </summary>
        private void SetSafetySubType(ICoreObject serverConfigurationObject, bool isSafetyRelevant)
        {
        
            if (!isSafetyRelevant) 
            {
                return;
            }
            if (serverConfigurationObject.GetSubtype() == "OpcUa.ServerConfiguration")
            {
                serverConfigurationObject.SetSubType("OpcUa.ServerConfiguration.Safety");
            }
        }


        /// <summary>
        /// Copy is refused only when a source object is linked to a provider and the target lies
        /// outside a library. It must also not be a document-scope operation or a `ProjectData`
        /// target, and its controller must lack an F-CPU with the feature enabled. An empty source
        /// array allows the copy at once.
        /// </summary>
        public bool CanCopyInterface(IReadOnlyDictionary<string, object> inputData, out IReadOnlyDictionary<string, object> outputData)
        {
            outputData = null;

            var sourceObjects = inputData["SourceObjects"] as ICoreObject[];
            var targetObject = inputData["TargetObject"] as ICoreObject;
            var copyContext = (ICopyContext)inputData["CopyContext"];

            if (!sourceObjects.Any())
            {
                return true;
            }

            var isProviderLinked = false;
            // The loop stops at the first source object that has a linked provider; one link is
            // enough to require the feature check.
            foreach (var sourceObject in sourceObjects)
            {
                var providerLink = sourceObject.GetFirstLinkedObject(SafetyOverOpcUaProvider.InRelations.ServerInterfaceToProvider);

                if (providerLink != null)
                {
                    isProviderLinked = true;
                    break;
                }
            }

            if (targetObject.IsInsideLibaryEnvironment())
            {
                return true;
            }

            if (isProviderLinked)
            {
                if (copyContext.OperationScope == Scope.Document || targetObject.IsTypeOf(typeof(ProjectData)))
                {
                    return true;
                }

                // Allowed only if the target's controller yields an F-CPU and that CPU's feature
                // status is `Enabled`.
                return FailsafeObjectFactory.TryCreate(targetObject.GetTarget(), out IFCpu fCpu) && fCpu.FOpcUaFeatureStatus() is FeatureStatus.Enabled;
            }

            return true;
        }

        /// <summary>
        /// Accepts every copy without producing output data.
        /// </summary>
        public bool CopyInterface(IReadOnlyDictionary<string, object> inputData, out IReadOnlyDictionary<string, object> outputData)
        {
            outputData = null;

            return true;
        }

        /// <summary>
        /// Needs the node set, the configuration, the controller and an F-CPU all present;
        /// otherwise no provider is touched. The method always returns `true`.
        /// </summary>
        public bool DeleteInterface(IReadOnlyDictionary<string, object> inputData, out IReadOnlyDictionary<string, object> outputData)
        {
            outputData = null;

            if (inputData == null)
            {
                throw new InvalidOperationException(nameof(inputData));
            }

            var controllerTarget = inputData["ControllerTarget"] as ICoreObject;
            var serverConfigurationObject = inputData["ServerConfigurationObject"] as ICoreObject;
            FailsafeObjectFactory.TryCreate(controllerTarget, out IFCpu fCpu);

            var uaNodeSet = inputData["UaNodeSet"] as UaNodeSet;

            if (uaNodeSet != null
                && serverConfigurationObject != null
                && controllerTarget != null
                && fCpu != null)
            {
                // The broad removal runs first: if this interface holds only the safety namespace,
                // every provider of the CPU goes. The second call then removes providers bound to
                // this specific interface.
                DeleteProvidersIfServerInterfaceIsSafetyReferenceNamespace(fCpu, serverConfigurationObject, uaNodeSet);

                DeleteProvidersByServerInterface(fCpu, serverConfigurationObject);
            }

            return true;
        }

        public bool ChangeInterface(IReadOnlyDictionary<string, object> inputData, out IReadOnlyDictionary<string, object> outputData)
        {
            outputData = null;

            if (inputData == null)
            {
                throw new InvalidOperationException(nameof(inputData));
            }

            var controllerTarget = inputData["ControllerTarget"] as ICoreObject;

            // Unlike `ImportInterface`, this method uses the `TryCreate` result directly as the
            // guard.
            if (controllerTarget != null && FailsafeObjectFactory.TryCreate(controllerTarget, out IFCpu fCpu))
            {
                var serverConfigurationObject = inputData["ServerConfigurationObject"] as ICoreObject;
                var attribute = inputData["Attribute"] as String;

                // Only changes to `IncludeForDownload` cause provider work; every other attribute
                // is ignored and returns `true`.
                if (attribute == nameof(OpcUaServerConfigurationAttributes.IncludeForDownload))
                {

                    var uaNodeSet = inputData["UaNodeSet"] as UaNodeSet;
                    var genericAttributeSet = inputData["GenericAttributeSet"] as IGenericAttributeSet;

                    if (uaNodeSet != null && genericAttributeSet != null)
                    {
                        // The unboxing cast throws if the attribute value is null or not a `bool`.
                        var includeForDownload = (bool)genericAttributeSet.GetAttribute(nameof(OpcUaServerConfigurationAttributes.IncludeForDownload));

                        if (includeForDownload)
                        {
                            // Any consistency feedback is discarded here, so a failed check leaves
                            // the providers uncreated without reporting an error.
                            CreateOrUpdateProvidersByServerInterface(fCpu, serverConfigurationObject, uaNodeSet, out var feedback);
                        }
                        else
                        {
                            // Excluding the interface from download removes providers in the same
                            // two steps as `DeleteInterface`.
                            DeleteProvidersIfServerInterfaceIsSafetyReferenceNamespace(fCpu, serverConfigurationObject, uaNodeSet);
                            DeleteProvidersByServerInterface(fCpu, serverConfigurationObject);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Relevant only when a controller target exists, the changed attribute is
        /// `IncludeForDownload` and an F-CPU can be built; this matches the condition under which
        /// `ChangeInterface` acts.
        /// </summary>
        public bool IsChangeRelevant(IReadOnlyDictionary<string, object> inputData, out IReadOnlyDictionary<string, object> outputData)
        {
            outputData = null;

            if (inputData == null)
            {
                throw new InvalidOperationException(nameof(inputData));
            }

            var controllerTarget = inputData["ControllerTarget"] as ICoreObject;
            var attribute = inputData["Attribute"] as String;

            return controllerTarget is not null && attribute == nameof(OpcUaServerConfigurationAttributes.IncludeForDownload) && FailsafeObjectFactory.TryCreate(controllerTarget, out IFCpu _);
        }

        /// <summary>
        /// Removes the providers whose `UaNodeId` matches no node id in the node set. For example,
        /// providers with ids A and B and nodes containing only A leave B to be removed.
        /// `ignoreFilter: true` compares against all provider nodes, not just the filtered ones.
        /// </summary>
        private void DeleteProvidersByNodeSet(IFCpu fCpu, UaNodeSet nodeSet)
        {
            var providers = fCpu.FOpcUaProviders().ToList();
            if (providers.Any())
            {
                var providerNodes = NodesetAccess.GetProviderNodesFromNodeSet(nodeSet, ignoreFilter: true).ToList();

                // A deferred query over the snapshot lists; it is evaluated again each time it is
                // enumerated.
                var providersToRemove = providers.Where(p => !providerNodes.Select(n => n.NodeId).Contains(p.UaNodeId));
                if (providersToRemove.Any())
                {
                    ServerService.RemoveProviders(providersToRemove);
                }
            }
        }

        private void DeleteProvidersByServerInterface(IFCpu fCpu, ICoreObject serverConfigurationObject)
        {
            var providers = fCpu.FOpcUaProviders().ToList();
            if (providers.Any())
            {
                // Interfaces are compared by reference, so only providers bound to this exact
                // configuration object are selected.
                var providersToRemove = providers.Where(p => p.HasServerInterface && p.ServerInterface == serverConfigurationObject);
                if (providersToRemove.Any())
                {
                    ServerService.RemoveProviders(providersToRemove);
                }
            }
        }

        /// <summary>
        /// When the interface is the safety namespace one, every provider of the CPU is removed,
        /// not only those linked to this interface.
        /// </summary>
        private void DeleteProvidersIfServerInterfaceIsSafetyReferenceNamespace(
            IFCpu fCpu,
            ICoreObject serverConfigurationObject,
            UaNodeSet nodeSet)
        {
            if (IsSafetyServerInterface(serverConfigurationObject, nodeSet))
            {
                var providers = fCpu.FOpcUaProviders().ToList();
                if (providers.Any())
                {
                    ServerService.RemoveProviders(providers);
                }
            }
        }

        /// <summary>
        /// True only when filtering by the configuration's id yields exactly one namespace and its
        /// name equals the safety namespace URI, ignoring case. Zero or two namespaces, or a null
        /// node set, give `false`.
        /// </summary>
        private bool IsSafetyServerInterface(ICoreObject serverConfigurationObject, UaNodeSet nodeSet)
        {
            var isSafetyNodeset = false;

            var referencedNamespaces = nodeSet?.GetFilteredNamespaces(serverConfigurationObject.Id.ToString())?.ToList();
            if (referencedNamespaces != null && referencedNamespaces.Count == 1)
            {
                isSafetyNodeset = string.Equals(referencedNamespaces[0]?.Name, "http://opcfoundation.org/UA/Safety", StringComparison.OrdinalIgnoreCase);
            }

            return isSafetyNodeset;
        }

        /// <summary>
        /// When the F-CPU feature is not `Enabled`, nothing is created and the feedback stays null.
        /// Here the node set is read with its filter applied.
        /// </summary>
        private void CreateOrUpdateProvidersByServerInterface(
            IFCpu fCpu,
            ICoreObject serverConfigurationObject,
            UaNodeSet nodeSet,
            out OpcUaFeedbackMeta errorFeedback)
        {
            errorFeedback = null;

            if (fCpu.FOpcUaFeatureStatus() is FeatureStatus.Enabled)
            {
                var providerNodes = NodesetAccess.GetProviderNodesFromNodeSet(nodeSet, ignoreFilter: false).ToList();
                CreateOrUpdateProvider(fCpu, serverConfigurationObject, providerNodes, out errorFeedback);
            }
        }

        /// <summary>
        /// All or nothing: provider data is built for every node first, and if any check fails, no
        /// provider at all is created. Each new provider then has its UDT usage updated straight
        /// after creation.
        /// </summary>
        private void CreateOrUpdateProvider(
            IFCpu fCpu,
            ICoreObject serverConfigurationObject,
            IEnumerable<UaObject> providerNodes,
            out OpcUaFeedbackMeta errorFeedback)
        {
            errorFeedback = null;

            if (providerNodes.Any())
            {
                var providerDatas = new List<IProviderData>();
                foreach (var providerNode in providerNodes)
                {
                    var providerData = BaseService.CreateProviderData(providerNode, true);
                    // Each provider is bound to this configuration object;
                    // `DeleteProvidersByServerInterface` later relies on that binding to find it.
                    providerData.ServerInterface = serverConfigurationObject;
                    providerDatas.Add(providerData);
                }

                if (!TryFindError(fCpu, providerDatas, out errorFeedback))
                {
                    foreach (var providerData in providerDatas)
                    {
                        var provider = ServerService.CreateProvider(fCpu, providerData);
                        ServerService.UpdateUdtUsage(provider);
                    }
                }
            }
        }

        /// <summary>
        /// Two stages. The frame check runs over the whole list and yields the subset that passed.
        /// The transient single check then runs on each item of that subset and stops at the first
        /// result whose state is `Error` or higher. States ordered below `Error` do not count as
        /// failures. Returns `true` when an error feedback was captured.
        /// </summary>
        private bool TryFindError(IFCpu fCpu, List<IProviderData> providerDatas, out OpcUaFeedbackMeta errorFeedback)
        {
            errorFeedback = null;

            var consistencyCheck = ServerService.CreateConsistencyCheck(fCpu);

            // FrameLevelCheck
            CompileExtension.OpcUaFeedbackResult result = consistencyCheck.RunFrameCheck(providerDatas, out var validProviderDatas);
            if (result.State >= global::OpcUa.Itf.Interfaces.ProductExtension.OpcUaCheckState.Error)
            {
                errorFeedback = result.FeedbackMetas.First();
            }
            else
            {
                foreach (var validProviderData in validProviderDatas)
                {
                    // TransientSingleCheck
                    result = consistencyCheck.RunTransientSingleChecks(fCpu, validProviderData);
                    if (result.State >= global::OpcUa.Itf.Interfaces.ProductExtension.OpcUaCheckState.Error)
                    {
                        errorFeedback = result.FeedbackMetas.First();
                        break;
                    }
                }
            }

            return errorFeedback != null;
        }

        /// <summary>
        /// Resolves the message text from the feedback's id and parameters; the result is always
        /// typed `ConsistencyFailed`, whatever check produced it.
        /// </summary>
        private UaNodeSet.ErrorInformation ConvertFeedbackToErrorInfo(OpcUaFeedbackMeta feedback)
        {
            string messageId = feedback.MessageId;
            object[] parameters = feedback.Parameters.ToArray();

            string message = OpcFeedback.GetMessage(messageId, parameters).ToString();

            return new UaNodeSet.ErrorInformation()
            {
                AdditionalInfo = message,
                Type = UaNodeSet.ErrorInformation.ErrorType.ConsistencyFailed,
            };
        }
    }
}
