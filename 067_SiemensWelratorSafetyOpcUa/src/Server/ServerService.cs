/*
 * Manages the OPC UA server objects of a failsafe CPU. It creates and initialises providers, keeps
 * their UDT references in line with their object mapping, and removes providers together with the
 * instances and schemas linked to them. It also deletes system blocks that no valid provider can
 * use, and hands out compile extensions and load-time consistency checks chosen by the kind of CPU
 * a controller id resolves to. Dependencies are registered in OnPostAttach and resolved on each
 * property access, except the server model, which is created once and kept. Provider links are
 * removed through the server model before the unlinked blocks are deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.UI;
using Siemens.Welrator.Safety.OpcUa.Server.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Server.Compile;
using OpcUa.Itf.Interfaces.ProductExtension.Server.CompileExtension;
using OpcUa.Itf.Interfaces.Services;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.OpcUa.Server
{
    /// <summary>
    /// Service that holds the OPC UA server registrations and a per-controller cache of compile
    /// extensions.
    /// </summary>
    public class ServerService : AbstractDlc, IServerService
    {
        #region Registry

        /// <summary>
        /// Lazily created by the ServerModel property and then reused for the lifetime of this
        /// service.
        /// </summary>
        private IServerModel m_ServerModel;

        /// <summary>
        /// Compile extensions keyed by CPU id string, or by a fixed key for the idle extension, so
        /// repeated compile requests reuse and reset one object per controller instead of building
        /// a new one.
        /// </summary>
        private readonly Dictionary<string, object> m_ServerCompileExtensions = new Dictionary<string, object>();

        private ServerService()
        {
        }

        /// <summary>
        /// Some services are registered by type name string and others by implementing type; the
        /// properties below resolve them on demand, so these registrations must be in place before
        /// any of those properties is read.
        /// </summary>
        protected override void OnPostAttach()
        {
            base.Register<IServerFactory>("Siemens.Welrator.Safety.OpcUa.Server.ServerFactory");
            base.Register<IServerCheckFactory, ServerCheckFactory>();
            base.Register<ICommandProcessor>(Dlcs.CommandProcessor);
            base.Register<ICoreContext>(Dlcs.CoreContext);
            base.Register<IBaseService>("Siemens.Welrator.Safety.OpcUa.Base.BaseService");
            base.Register<global::OpcUa.Itf.Interfaces.Services.IOpcUaFeedbackService>("Siemens.Welrator.OpcUa.ExtensionPointService");
            base.Register<IUiFactory, UiFactory>();
        }

        public IUiFactory UiFactory
        {
            get { return base.Resolve<IUiFactory>(); }
        }

        public ICommandProcessor CommandProcessor
        {
            get { return base.Resolve<ICommandProcessor>(); }
        }

        public IFailsafeObjectFactory FailsafeObjectFactory
        {
            get { return base.FailsafeObjectFactory; }
        }

        private ICoreContext CoreContext
        {
            get { return base.Resolve<ICoreContext>(); }
        }

        private IServerFactory ServerFactory
        {
            get { return base.Resolve<IServerFactory>(); }
        }

        private IServerCheckFactory CheckFactory
        {
            get { return base.Resolve<IServerCheckFactory>(); }
        }

        private global::OpcUa.Itf.Interfaces.Services.IOpcUaFeedbackService FeedbackService
        {
            get { return base.Resolve<global::OpcUa.Itf.Interfaces.Services.IOpcUaFeedbackService>(); }
        }

        private IServerModel ServerModel
        {
            // Created by the server factory on first access and cached; later calls return the
            // same model.
            get { return m_ServerModel ?? (m_ServerModel = ServerFactory.CreateServerModel()); }
        }

        private IBaseService BaseService
        {
            get { return base.Resolve<IBaseService>(); }
        }

        #endregion  

        #region Providers
        public IFOpcUaProvider CreateProvider(IFCpu fCpu, IProviderData providerData)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException("fCpu");
            }
            if (providerData == null)
            {
                throw new ArgumentNullException("providerData");
            }

            // Reuses the CPU's existing provider whose node id equals the one in providerData;
            // SingleOrDefault throws if more than one provider on the CPU has that node id.
            var provider = fCpu.FOpcUaProviders().SingleOrDefault(t => t.UaNodeId.Equals(providerData.UaNodeId));
            if (provider == null)
            {
                // No match, so a fresh provider is created on the CPU through the server model.
                provider = ServerModel.CreateProvider(fCpu);
            }

            // Runs for both reused and new providers, so a reused provider is re-initialised with
            // the incoming data.
            provider.InitProvider(providerData);

            return provider;
        }

        public void RemoveProviders(IEnumerable<IFOpcUaProvider> providers)
        {
            // remove all items from the OPC server
            if (providers.Any())
            {
                foreach (var provider in providers)
                {
                    if (provider.HasSafetyDataUdt)
                    {
                        // Each link is removed only if the provider has it, and the UDT, signal
                        // and server interface links are only unlinked, not deleted.
                        ServerModel.RemoveLinkProviderToSafetyUdt(provider);
                    }

                    if (provider.HasNonSafetyDataUdt)
                    {
                        ServerModel.RemoveLinkProviderToNonSafetyDataUdt(provider);
                    }

                    if (provider.HasInputSignalsUdt)
                    {
                        ServerModel.RemoveLinkProviderToInputSignals(provider);
                    }

                    if (provider.HasOutputSignalsUdt)
                    {
                        ServerModel.RemoveLinkProviderToOutputSignalsUdt(provider);
                    }

                    if (provider.HasServerInterface)
                    {
                        ServerModel.RemoveLinkProviderToServerInterface(provider);
                    }

                    if (provider.HasInstance)
                    {
                        // The instance is held in a local before its link is removed, then deleted
                        // itself, because an instance belongs to a single provider.
                        var instance = provider.Instance;
                        ServerModel.RemoveLinkProviderToInstance(provider);
                        instance.Delete();
                    }

                    if (provider.HasSchema)
                    {
                        var schema = provider.Schema;
                        ServerModel.RemoveLinkProviderToSchema(provider);
                        // A schema can be shared by several providers; it is deleted only after
                        // the last provider link to it is gone.
                        if (!schema.Providers.Any())
                        {
                            schema.Delete();
                        }
                    }

                    if (provider.HasDiagnosticSchema)
                    {
                        var schema = provider.DiagnosticSchema;
                        ServerModel.RemoveLinkProviderToDiagnosticSchema(provider);
                        if (!schema.Providers.Any())
                        {
                            schema.Delete();
                        }
                    }

                    // The provider itself is deleted last, after every link it held has been
                    // dropped.
                    provider.Delete();
                }
            }
        }

        private void RemoveProviderLibBlock(IFCpu fCpu)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException("fCpu");
            }

            // Selects only OPC UA system library blocks with a block present; a CPU without a
            // failsafe program yields an empty sequence instead of throwing.
            var blocks = fCpu.FailsafeProgram?.GetAllFExtensionBlocks().Where(x => x.Block != null && x.Group == BlockGroup.System && x.Origin == BlockOrigin.OpcUa && x.Role == BlockMainRole.Blocklibrary) ?? Enumerable.Empty<IFBlockExtension>();
            if (blocks.Any())
            {
                FailsafeObjectFactory.Delete(blocks);
            }
        }

        /// <summary>
        /// Resolves each mapped data member to its UDT and writes the result back to the provider,
        /// so UDT references follow the current object mapping.
        /// </summary>
        public void UpdateUdtUsage(IFOpcUaProvider provider)
        {
            if (provider == null)
            {
                throw new ArgumentNullException("provider");
            }
            // These stay null when a mapping flag is off or the member is not found or is not a
            // UDT, and a null then clears the matching UDT on the provider. For example, if the
            // safety data member was changed to a plain type, SafetyDataUdt becomes null.
            IUdt newSafetyDataUdt = null;
            IUdt newInputSignalsUdt = null;
            IUdt newNonSafetyDataUdt = null;
            IUdt newOutputSignalsUdt = null;

            var fcpu = provider.FCpu;
            var providerMapping = provider.ObjectMapping;

            if (providerMapping.HasSafetyData)
            {
                TryFindUdt(fcpu, providerMapping.SafetyData, out newSafetyDataUdt);
            }
            if(providerMapping.HasNonSafetyData)
            {
                TryFindUdt(fcpu, providerMapping.NonSafetyData, out newNonSafetyDataUdt);
            }
            if(providerMapping.HasInputSignals)
            {
                TryFindUdt(fcpu, providerMapping.InputSignals, out newInputSignalsUdt);
            }
            if(providerMapping.HasOutputSignals)
            {
                TryFindUdt(fcpu, providerMapping.OutputSignals, out newOutputSignalsUdt);
            }
            // Reference comparison; each setter below runs only when the UDT actually changes, so
            // unchanged providers are left untouched.
            var isSafetyDataDifferent = provider.SafetyDataUdt != newSafetyDataUdt;
            var isInputSignalsUdtDifferent = provider.InputSignalsUdt != newInputSignalsUdt;
            var isNonSafetyDataDifferent = provider.NonSafetyDataUdt != newNonSafetyDataUdt;
            var isOutputSignalsDataDifferent = provider.OutputSignalsDataUdt != newOutputSignalsUdt;

            if (isSafetyDataDifferent)
                provider.SafetyDataUdt = newSafetyDataUdt;
            if (isInputSignalsUdtDifferent)
                provider.InputSignalsUdt = newInputSignalsUdt;
            if (isNonSafetyDataDifferent)
                provider.NonSafetyDataUdt = newNonSafetyDataUdt;
            if (isOutputSignalsDataDifferent)
                provider.OutputSignalsDataUdt = newOutputSignalsUdt;
        }

        /// <summary>
        /// Returns true and the member's UDT only when the mapping names a data member of the
        /// failsafe program that is a UDT; otherwise udt is null and the result is false.
        /// </summary>
        private bool TryFindUdt(IFCpu fCpu, string mapping, out IUdt udt)
        {
            udt = null;
            if (fCpu.FailsafeProgram.TryFindDataMember(mapping, out IFDataMember dataMember)
                && dataMember.IsUdt)
            {
                udt = dataMember?.Udt;
                return true;
            }
            return false;
        }

        #endregion

        #region Schemas
        /// <summary>
        /// Prunes OPC UA system blocks that no longer match any of the valid providers.
        /// </summary>
        public void RemoveSystemBlocks(IFCpu fCpu, IEnumerable<IFOpcUaProvider> validProviders)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException("fCpu");
            }

            if (validProviders == null)
            {
                throw new ArgumentNullException("validProviders");
            }

            // Instances are pruned first, then provider schemas, then diagnostic schemas.
            RemoveProviderInstances(fCpu, validProviders);
            RemoveProviderSchemas(fCpu, validProviders);
            RemoveProviderDiagnosticSchemas(fCpu, validProviders);
            // The shared library block is removed only when no valid provider remains; one valid
            // provider is enough to keep it.
            if (!validProviders.Any())
            {
                RemoveProviderLibBlock(fCpu);
            }
        }

        private void RemoveProviderDiagnosticSchemas(IFCpu fCpu, IEnumerable<IFOpcUaProvider> validProviders)
        {
            // The ToList snapshots the block list, but the Where stays deferred, so the filter is
            // evaluated again by each enumeration below. A schema is kept if at least one valid
            // provider has the same safety and non-safety UDTs.
            var diagnosticSchemas = fCpu.FailsafeProgram.GetAllFExtensionBlocks().OfType<IFOpcUaDiagnosticProviderSchema>().ToList()
                .Where(s => !validProviders.Any(p =>
                    CanUseSchema(p, s)));
            foreach (var schema in diagnosticSchemas)
            {
                // Every provider still linked to a schema being deleted is unlinked first,
                // including providers not in the valid set.
                foreach (var providerWithSchema in schema.Providers)
                {
                    ServerModel.RemoveLinkProviderToDiagnosticSchema(providerWithSchema);
                }
            }
            if (diagnosticSchemas.Any())
            {
                FailsafeObjectFactory.Delete(diagnosticSchemas);
            }
        }

        private void RemoveProviderSchemas(IFCpu fCpu, IEnumerable<IFOpcUaProvider> validProviders)
        {
            // Same selection as for diagnostic schemas: a schema survives only if some valid
            // provider matches its safety and non-safety UDTs.
            var providerSchemas = fCpu.FailsafeProgram.GetAllFExtensionBlocks().OfType<IFOpcUaProviderSchema>().ToList()
                .Where(s => !validProviders.Any(p =>
                    CanUseSchema(p, s)));
            foreach (var schema in providerSchemas)
            {
                foreach (var providerWithSchema in schema.Providers)
                {
                    ServerModel.RemoveLinkProviderToSchema(providerWithSchema);
                }
            }
            if (providerSchemas.Any())
            {
                FailsafeObjectFactory.Delete(providerSchemas);
            }
        }

        private void RemoveProviderInstances(IFCpu fCpu, IEnumerable<IFOpcUaProvider> validProviders)
        {
            var providerInstances = fCpu.FailsafeProgram.GetAllFExtensionBlocks().OfType<IFOpcUaProviderInstance>().ToList();
            var invalidInstances = new List<IFOpcUaProviderInstance>();
            foreach (var instance in providerInstances)
            {
                // An instance is invalid if it lacks a provider or schema, its UDTs no longer
                // match its provider's, or its provider is not among the valid ones. For example,
                // a valid provider whose SafetyDataUdt was changed by UpdateUdtUsage loses its old
                // instance here.
                if (!instance.HasProvider || !instance.HasSchema ||
                    !CanProviderUseInstance(instance.Provider, instance) ||
                    !validProviders.Contains(instance.Provider))
                {
                    invalidInstances.Add(instance);
                }
            }
            if (invalidInstances.Any())
            {
                foreach (var invalidInstance in invalidInstances)
                {
                    // Instances without a provider have no link to remove and are only deleted.
                    if (invalidInstance.HasProvider)
                    {
                        ServerModel.RemoveLinkProviderToInstance(invalidInstance.Provider);
                    }
                }
                FailsafeObjectFactory.Delete(invalidInstances);
            }
        }

        /// <summary>
        /// Only safety and non-safety data UDTs decide reuse; input and output signal UDTs are not
        /// compared.
        /// </summary>
        private bool CanProviderUseInstance(IFOpcUaProvider provider, IFOpcUaProviderInstance instance)
        {
            return provider.SafetyDataUdt == instance.SafetyDataUdt &&
                   provider.NonSafetyDataUdt == instance.NonSafetyDataUdt;
        }

        /// <summary>
        /// Works on any schema selector, so a provider can be compared with a schema. Two selectors
        /// match only when both UDT pairs are identical, where null equals null.
        /// </summary>
        private bool CanUseSchema(ISchemaSelector source, ISchemaSelector target)
        {
            return source.SafetyDataUdt == target.SafetyDataUdt &&
                   source.NonSafetyDataUdt == target.NonSafetyDataUdt;
        }
        #endregion
        #region OpcUaServerCompileExtension
        /// <summary>
        /// Picks the failsafe extension for a failsafe CPU and the standard one for any other CPU.
        /// The idle extension is returned when the controller object cannot be turned into a CPU.
        /// </summary>
        public IOpcUaServerCompileExtension GetCompileExtension(string controllerId, HashSet<string> activeCompileIds)
        {
            if (TryGetCpu(controllerId, out IUnspecificCpu cpu))
            {
                if(cpu is IFCpu fCpu)
                {
                    return CreateFailsafeCompileExtension(fCpu, activeCompileIds);
                }
                else
                {
                    return CreateStandardCompileExtension(cpu);
                }
            }
            return CreateIdleCompileExtension();
        }

        public IOpcUaServerCompileExtension CreateFailsafeCompileExtension(IFCpu fCpu, HashSet<string> activeCompileIds)
        {
            // The CPU's Id is the cache key; an entry under this key that is not a failsafe
            // extension is replaced.
            var key = fCpu.Id.ToString();
            if (!m_ServerCompileExtensions.TryGetValue(key, out object compileExtension) || !(compileExtension is FCpuCompileExtension))
            {
                compileExtension = new FCpuCompileExtension(fCpu, activeCompileIds, BaseService, ServerFactory, CreateBaseTable());
                // A new failsafe extension gets a fresh provider base table; a cached one keeps
                // its table and only receives the new CPU and active compile ids through Reset.
                m_ServerCompileExtensions[key] = compileExtension;
            }
            else
            {
                ((FCpuCompileExtension)compileExtension).Reset(fCpu, activeCompileIds);
            }
            return (FCpuCompileExtension)compileExtension;
        }

        public IOpcUaServerCompileExtension CreateStandardCompileExtension(IUnspecificCpu cpu)
        {
            // Keyed by ObjectId rather than Id; a cached entry of another extension type under the
            // same key is overwritten.
            var key = cpu.ObjectId.ToString();
            if (!m_ServerCompileExtensions.TryGetValue(key, out object compileExtension) || !(compileExtension is StandardCpuCompileExtension))
            {
                compileExtension = new StandardCpuCompileExtension(cpu, CommandProcessor);
                m_ServerCompileExtensions[key] = compileExtension;
            }
            else
            {
                ((StandardCpuCompileExtension)compileExtension).Reset(cpu);
            }
            return (IOpcUaServerCompileExtension)compileExtension;
        }

        public IOpcUaServerCompileExtension CreateIdleCompileExtension()
        {
            // One idle extension is shared under a fixed key and, unlike the others, is never
            // reset.
            var key = "IdleCompileExtension";
            if (!m_ServerCompileExtensions.TryGetValue(key, out object compileExtension) || !(compileExtension is IdleCompileExtension))
            {
                compileExtension = new IdleCompileExtension();
                m_ServerCompileExtensions[key] = compileExtension;
            }
            return (IOpcUaServerCompileExtension)compileExtension;
        }

        #endregion

        #region Loadtime Checks

        public ISafetyServerConsistencyCheck CreateConsistencyCheck(string controllerId)
        {
            // A real check is built only for a failsafe CPU that has F program settings. Anything
            // else gets the idle check, except an unknown controller id, which throws in
            // TryGetCpu.
            if (TryGetCpu(controllerId, out IFCpu fCpu) && fCpu.HasFProgramSettings)
            {
                return CreateConsistencyCheck(fCpu);
            }
            return CreateIdleNodeConsistencyCheck();
        }

        public ISafetyServerConsistencyCheck CreateConsistencyCheck(IFCpu fCpu)
        {
            // A new check and a new data member cache for this CPU are built on every call;
            // nothing is cached here.
            return new SafetyServerConsistencyCheck(fCpu, CheckFactory, FeedbackService, new MappingDataMemberCache(fCpu));
        }

        internal ISafetyServerConsistencyCheck CreateIdleNodeConsistencyCheck()
        {
            return new IdleServerConsistencyCheck();
        }

        #endregion

        private ProviderBaseTable CreateBaseTable()
        {
            return new ProviderBaseTable();
        }

        /// <summary>
        /// Resolves the controller id to a core object and asks the failsafe object factory to wrap
        /// it as T. A missing controller is an error rather than a false result, so callers get
        /// false only when the object exists but is not a T.
        /// </summary>
        private bool TryGetCpu<T>(string controllerId, out T cpu) where T : class, ICpuBase
        {
            ICoreObject controller = CoreContext.LookupInstance(ObjectId.Parse(controllerId));
            if (controller == null)
            {
                throw new InvalidOperationException();
            }
            return FailsafeObjectFactory.TryCreate(controller, out cpu);
        }
        public void RemoveSafety(IFCpu fCpu)
        {
            // Materialised once so the server interface query and RemoveProviders work on the same
            // provider list.
            var providers = fCpu.FOpcUaProviders().ToList();
            // remove server items
            var toRemove = providers.Where(p => p.HasServerInterface).Select(p => p.ServerInterface).Distinct();
            if (toRemove.Any())
            {
                // Server interfaces are deleted through the core context before the providers are
                // removed.
                CoreContext.DeleteObjects(toRemove.ToArray());
            }

            // remove provider items
            if (providers.Any())
            {
                RemoveProviders(providers);
            }
        }
    }
}
