/*
 * Drives the client compile phases for one fail-safe CPU. ClientCompileStarted resets the shared
 * Result and decides from the command objects whether this CPU is affected.
 * ValidateClientConfiguration then collects base items from the client configuration into
 * BaseTable and merges the system-interface update feedback into Result. ClientCompileFinished
 * runs only when the CPU is affected and its ID is in the active compile set; it removes consumers
 * that did not pass the frame check and rebuilds the system objects. BaseTable and Result are
 * shared across the phases, so the phases must run in this order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.OpcUa.BusinessLogic.DataHandler;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Client.ConsistencyCheck;
using OpcUa.Itf.Interfaces.ProductExtension;
using OpcUa.Itf.Interfaces.ProductExtension.Server.CompileExtension;
using OpcUa.Itf.Interfaces.Services;
using OpcUa.Itf.Interfaces.DataHandler;
using OpcUa.Itf.Interfaces.ProductExtension.Client;


namespace Siemens.Welrator.Safety.OpcUa.Client.Compile
{
    /// <summary>
    /// Reset lets the same instance serve another CPU or another set of active compile IDs.
    /// </summary>
    internal class FCpuCompileExtension : IOpcUaClientCompileExtension
    {
        /// <summary>
        /// Static and shared, handed out as the output of every phase and never filled in this
        /// class.
        /// </summary>
        private static readonly Dictionary<string, object> EmptyCompileData = new Dictionary<string, object>();

        public IFCpu FCpu { get; private set; }

        /// <summary>
        /// IsCompileActive looks up the string form of FCpu.Id in this set.
        /// </summary>
        public HashSet<string> ActiveCompileIds { get; private set; }

        public IBaseService BaseService { get; private set; }
        public ICoreContext CoreContext { get; private set; }
        public IFailsafeObjectFactory FailsafeObjectFactory { get; private set; }
        public IStructureCheckService StructureCheckService { get; private set; }
        public IClientFactory ClientFactory { get; private set; }
        public ISafetyClientConsistencyCheck ConsistencyCheck { get; private set; }
        public OpcUaFeedbackResult Result { get; private set; }
        public BaseTable BaseTable { get; private set; }
        /// <summary>
        /// Set in ClientCompileStarted; it gates the work done in ValidateClientConfiguration and
        /// ClientCompileFinished.
        /// </summary>
        public bool IsCompileVariantSupported { get; private set; }
        public bool IsRebuildAll { get; set; }

        // constructor
        public FCpuCompileExtension(IFCpu fCpu, HashSet<string> activeCompileIds, IBaseService baseService, ICoreContext coreContext, IFailsafeObjectFactory failsafeObjectFactory, IStructureCheckService structureCheckService, IClientFactory clientFactory)
        {
            FCpu = fCpu ?? throw new ArgumentNullException(nameof(fCpu));
            ActiveCompileIds = activeCompileIds ?? throw new ArgumentNullException(nameof(activeCompileIds));
            BaseService = baseService ?? throw new ArgumentNullException(nameof(baseService));
            CoreContext = coreContext ?? throw new ArgumentNullException(nameof(coreContext));
            FailsafeObjectFactory = failsafeObjectFactory ?? throw new ArgumentNullException(nameof(failsafeObjectFactory));
            StructureCheckService = structureCheckService ?? throw new ArgumentNullException(nameof(structureCheckService));

            ClientFactory = clientFactory ?? throw new ArgumentNullException(nameof(clientFactory));
            // The consistency check is created for a specific CPU, so Reset recreates it whenever
            // the CPU changes.
            this.ConsistencyCheck = this.ClientFactory.CreateConsistencyCheck(this.FCpu);
            // The as cast leaves BaseTable null if the factory returns an IBaseTable
            // implementation of another type.
            this.BaseTable = ClientFactory.Get<IBaseTable>() as BaseTable;
        }

        private ClientService ClientService => (ClientService)BaseService.ClientService;
        /// <summary>
        /// Re-evaluated on every access, so a Reset with a new ID set takes effect at once.
        /// </summary>
        private bool IsCompileActive => ActiveCompileIds.Contains(FCpu.Id.ToString());

        /// <summary>
        /// Each access builds a fresh Ok result, so Result = Ok gives each compile its own instance
        /// to accumulate feedback into.
        /// </summary>
        private OpcUaFeedbackResult Ok => OpcUaFeedbackResult.From(OpcUaCheckState.Ok);


        public void Reset(IFCpu fCpu, HashSet<string> activeCompileIds)
        {
            FCpu = fCpu;
            ActiveCompileIds = activeCompileIds;
            this.ConsistencyCheck = this.ClientFactory.CreateConsistencyCheck(this.FCpu);
            // Discards base items gathered for the previous CPU.
            this.BaseTable.Clear();
        }

        public OpcUaFeedbackResult ClientCompileStarted(IReadOnlyDictionary<string, object> input, out IReadOnlyDictionary<string, object> output)
        {
            output = EmptyCompileData;
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            // Starts the accumulated result that ValidateClientConfiguration later adds to and
            // returns.
            Result = Ok;

            // The unboxing cast throws if the value is null or is not a bool.
            IsRebuildAll = (bool)input["RebuildAll"];
            // A value that is not an IList becomes null, which GetIsCompileVariantSupported treats
            // as not affecting this CPU.
            IList commandObjects = input["CommandObjects"] as IList;

            IsCompileVariantSupported = GetIsCompileVariantSupported(commandObjects);

            if (IsCompileVariantSupported)
            {
                // Only an affected compile empties the table here, so its base items are gathered
                // from scratch.
                BaseTable.Clear();
            }

            return Result;
        }

        public OpcUaFeedbackResult ValidateClientConfiguration(IReadOnlyDictionary<string, object> input, out IReadOnlyDictionary<string, object> output)
        {
            output = EmptyCompileData;
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            if (IsCompileVariantSupported)
            {
                IClientConfigurationDataHandler clientConfigurationDataHandler = (IClientConfigurationDataHandler)input["ClientConfigurationDataHandler"];
                var listHandlers = ClientService.GetListHandlers(clientConfigurationDataHandler);

                UpdateSystemInterface(listHandlers);
            }
            // Returns the accumulated Result; when the CPU is not affected, this is still the Ok
            // set in ClientCompileStarted.
            return Result;
        }

        public OpcUaFeedbackResult CompileClientConfiguration(IReadOnlyDictionary<string, object> input, out IReadOnlyDictionary<string, object> output)
        {
            output = EmptyCompileData;
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }
            return Ok;
        }

        public OpcUaFeedbackResult ClientCompileFinished(IReadOnlyDictionary<string, object> input, out IReadOnlyDictionary<string, object> output)
        {
            output = EmptyCompileData;
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            // Both conditions must hold; otherwise consumers and system objects stay untouched,
            // but the table is still cleared below.
            if (IsCompileVariantSupported && IsCompileActive)
            {
                UpdateConfiguration();
                UpdateSystem();
            }
            // Cleared on every finish, so no base items carry over into the next compile.
            BaseTable.Clear();
            return Ok;
        }

        private OpcUaFeedbackResult UpdateSystemInterface(IEnumerable<IInterfaceListHandler> listHandlers)
        {
            // Materialized once, so the same items go both into BaseTable and into the update
            // call.
            List<BaseItem> baseItems = ClientService.GetBaseItems(listHandlers, IsCompileActive).ToList();
            BaseTable.Add(baseItems);

            Result.Add(ClientService.UpdateSystemInterface(FCpu, baseItems));
            return Result;
        }

        private void UpdateConfiguration()
        {
            // Example: consumers A, B and C, with only A and C in ConsumersThatPassedFrameCheck,
            // leave B to be removed.
            var invalidConsumers = FCpu.FOpcUaConsumers().Except(BaseTable.ConsumersThatPassedFrameCheck).ToList();
            ClientService.RemoveConsumers(invalidConsumers);
        }

        private void UpdateSystem()
        {
            // Existing system objects are removed before new ones are generated from the same
            // BaseTable.
            ClientService.RemoveSystemObjects(FCpu, BaseTable);
            ClientService.GenerateSystemObjects(FCpu, BaseTable, IsCompileActive);
        }

        private bool GetIsCompileVariantSupported(IList commandObjects)
        {
            if (commandObjects == null)
            {
                return false;
            }

            foreach (var commandObject in commandObjects)
            {
                if (commandObject is ICoreObject coreObject && FailsafeObjectFactory.TryCreate(coreObject, out IFObject commandObj))
                {
                    bool isFCpuInCommand = coreObject.Id.Equals(FCpu.Id);
                    // The static Equals also copes with null ID values.
                    bool isFolderInCommand = Equals(coreObject.Id, FCpu.ProgamBlockFolder.Id);
                    // Any command object whose SubType is "S71500.Device" counts, whichever device
                    // it is.
                    bool isInDeviceInCommand = Equals(commandObj.SubType, "S71500.Device");
                    // Also true when the command object has this CPU among its IFCpu children.
                    bool isOtherFCpuInCommand = commandObj.GetChildren<IFCpu>().Any(childCpu => Equals(FCpu.Id, childCpu.Id));

                    if (isFCpuInCommand || isFolderInCommand || isInDeviceInCommand || isOtherFCpuInCommand)
                    {
                        // The first matching command object decides; objects that are not
                        // ICoreObject, or that cannot be created as an IFObject, are skipped.
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
