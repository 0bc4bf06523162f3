/*
 * Runs a server compile for a fail-safe CPU. At compile start it rebuilds a ProviderBaseTable from
 * the incoming UA objects and the CPU's existing providers. It then runs a fixed pipeline: frame
 * check, removal of providers that failed it, creation or update of those that passed, a check on
 * each single provider, and, only for an active compile, regeneration of system blocks. Each step
 * filters on flags the step before wrote into the table items (PassedFrameCheck, then
 * PassedSingleCheck), so the steps must keep this order. The table is cleared at every compile
 * start, on Reset and when the compile finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OpcUa.Itf.Interfaces.ProductExtension;
using OpcUa.Itf.Interfaces.Services;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.OpcUa.Base.Types;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.ConsistencyCheck;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;
using Siemens.Welrator.Safety.OpcUa.Server.ConsistencyCheck;
using OpcUa.Itf.Interfaces.ProductExtension.Server.CompileExtension;
using Siemens.Welrator.OpcUa.BusinessLogic;

namespace Siemens.Welrator.Safety.OpcUa.Server.Compile
{
  internal class FCpuCompileExtension : IOpcUaServerCompileExtension
  {
    private IFCpu FCpu { get; set; }

    private HashSet<string> ActiveCompileIds { get; set; }

    private IBaseService BaseService { get; }
    private IServerFactory ServerFactory { get; }

    private ISafetyServerConsistencyCheck ConsistencyCheck { get; set; }

    private ProviderBaseTable BaseTable { get; set; }

    /// <summary>
    /// Rejects null for each of the five arguments with an ArgumentNullException named after the
    /// argument's type, then creates a consistency check for this CPU through the base service's
    /// server service.
    /// </summary>
    public FCpuCompileExtension(IFCpu fCpu, HashSet<string> activeCompileIds, IBaseService baseService, IServerFactory serverFactory, ProviderBaseTable baseTable)
    {
      FCpu = Throw(fCpu);
      ActiveCompileIds = Throw(activeCompileIds);
      BaseService = Throw(baseService);
      ServerFactory = Throw(serverFactory);
      BaseTable = Throw(baseTable);

      ConsistencyCheck = ServerService.CreateConsistencyCheck(FCpu);
    }

    private T Throw<T>(T arg) where T : class
    {
      if (arg == null)
        throw new ArgumentNullException(typeof(T).Name);
      return arg;
    }

    private IServerService ServerService => BaseService.ServerService;

    /// <summary>
    /// Reuses this instance for another CPU and set of active compile ids: it clears the table and
    /// creates the consistency check again so that it works on the new CPU and not the previous
    /// one.
    /// </summary>
    public void Reset(IFCpu fCpu, HashSet<string> activeCompileIds)
    {
      FCpu = fCpu;
      ActiveCompileIds = activeCompileIds;
      BaseTable.Clear();

      ConsistencyCheck = ServerService.CreateConsistencyCheck(FCpu);
    }

    public IEnumerable<string> NodeFilter => s_NodeFilter;

    public void ServerCompileStarted(IReadOnlyDictionary<string, object> input, out IReadOnlyDictionary<string, object> output)
    {
      output = null;

      if (input == null)
        throw new ArgumentNullException(nameof(input));

      // The dictionary indexer throws KeyNotFoundException when "UaObjects" is missing; a value
      // that is not a List<UaObject> gives null, and the compile then only clears the table.
      var uaObjects = input?["UaObjects"] as List<UaObject>;

      BaseTable.Clear();

      if (uaObjects != null)
      {
        InitBaseTable(uaObjects);

        FrameCheck();

        RemoveProviders();

        UpdateProviders();

        SingleCheck();

        // System blocks are removed and regenerated only when this CPU's id is in the active
        // compile set; otherwise providers are still checked and updated, but no blocks are
        // touched.
        if (IsCompileActive)
        {
          RemoveSystem();

          CreateSystem();
        }
      }
    }

    /// <summary>
    /// Only clears the table and always reports Ok; outputData is always null.
    /// </summary>
    public OpcUaFeedbackResult ServerCompileFinished(IReadOnlyDictionary<string, object> inputData, out IReadOnlyDictionary<string, object> outputData)
    {
      outputData = null;
      if (inputData == null)
        throw new ArgumentNullException(nameof(inputData));

      BaseTable.Clear();

      return OpcUaFeedbackResult.From(OpcUaCheckState.Ok);
    }

    /// <summary>
    /// Fills the table in three passes. The first keeps incoming nodes whose FilterId resolves to a
    /// core object that is not of subtype "OpcUa.ReferenceNamespace". The second adds every
    /// provider the CPU already has. The third creates provider data for each node kept in the
    /// table, attaching the resolved server interface when the lookup succeeds.
    /// </summary>
    private void InitBaseTable(IEnumerable<UaObject> providerNodes)
    {
      foreach (var node in providerNodes)
      {
        ICoreObject serverInterface;

        if (BaseService.TryCoreLookup(node?.FilterId, out serverInterface) && serverInterface.GetSubtype() != "OpcUa.ReferenceNamespace")
          BaseTable.AddProviderNode(node);
      }

      foreach (var provider in FCpu.FOpcUaProviders().ToList())
      {
        BaseTable.AddProvider(provider);
      }

      foreach (var providerItem in BaseTable.ProviderNodes)
      {
        var providerData = BaseService.CreateProviderData(providerItem, true);

        ICoreObject serverInterface;
        if (BaseService.TryCoreLookup(providerItem?.FilterId, out serverInterface))
          providerData.ServerInterface = serverInterface;

        BaseTable.AddProviderData(providerData);
      }
    }
    /// <summary>
    /// Runs the frame check over all provider data at once; each successful entry is found in the
    /// table by the node id derived from its UaNodeId and marked as passed, and all other items
    /// keep the flag unset.
    /// </summary>
    private void FrameCheck()
    {
      IEnumerable<IProviderData> success;

      ConsistencyCheck.RunFrameCheck(BaseTable.ProviderDatas, out success); // success for checks following checks

      foreach (var item in success)
      {
        var id = ProviderBaseTable.GetNodeId(item.UaNodeId);
        BaseTable[id].PassedFrameCheck = true;
      }
    }

    /// <summary>
    /// Existing providers whose item did not pass the frame check are removed from the CPU in a
    /// single call, before UpdateProviders touches the ones that passed.
    /// </summary>
    private void RemoveProviders()
    {
      var providersToRemove = BaseTable.Items.Where(x => x.Provider != null && !x.PassedFrameCheck)
        .Select(x => x.Provider).ToList();

      ServerService.RemoveProviders(providersToRemove);
    }

    /// <summary>
    /// For each item that has provider data and passed the frame check, a provider is created when
    /// none exists yet and stored back into the item, so that SingleCheck and the system steps see
    /// it; then UDT usage is updated and the data is pushed into the provider.
    /// </summary>
    private void UpdateProviders()
    {
      foreach (var item in BaseTable.Items.Where(x => x.ProviderData != null && x.PassedFrameCheck).ToList())
      {
        var provider = item.Provider;
        if (provider == null)
        {
          provider = ServerService.CreateProvider(FCpu, item.ProviderData);
          item.Provider = provider;
        }
        ServerService.UpdateUdtUsage(provider);
        ((ProviderData)item.ProviderData).Push(provider);
      }
    }


    /// <summary>
    /// Only providers that passed the frame check get a single check; its result becomes
    /// PassedSingleCheck, which RemoveSystem and CreateSystem filter on.
    /// </summary>
    private void SingleCheck()
    {
      foreach (var item in BaseTable.Items.Where(x => x.Provider != null && x.PassedFrameCheck).ToList())
      {
        item.PassedSingleCheck = ConsistencyCheck.RunSingleProviderCheck(FCpu, item.Provider);
      }
    }

    /// <summary>
    /// Removes the system blocks of every provider that passed the single check, so that
    /// CreateSystem can generate them again.
    /// </summary>
    private void RemoveSystem()
    {
      var providersToRemove = BaseTable.Items.Where(x => x.Provider != null && x.PassedSingleCheck)
        .Select(x => x.Provider).ToList();

      ServerService.RemoveSystemBlocks(FCpu, providersToRemove);
    }

    /// <summary>
    /// Providers are grouped by their ISchemaSelector view, so each group shares one diagnostic
    /// schema and one provider schema. The diagnostic schema is built first because the provider
    /// cover generator is given it before its own UpdateSchema call. One block generator serves all
    /// groups, while both schema generators are disposed for each group.
    /// </summary>
    private void CreateSystem()
    {
      var providers = BaseTable.Items.Where(x => x.Provider != null && x.PassedSingleCheck)
        .Select(x => x.Provider).ToList();

      var blockGenerator = ServerFactory.CreateProviderBlockGenerator(FCpu);

      foreach (var group in providers.GroupBy(p => (ISchemaSelector)p))
      {
        ISchemaSelector schemaSelector = group.Key;
        IFOpcUaDiagnosticProviderSchema diagnosticSchema = null;
        using (var diagnosticGenerator = ServerFactory.CreateDiagnosticCoverGenerator(FCpu, schemaSelector, IsCompileActive))
        {
          diagnosticGenerator.UpdateSchema();
          diagnosticSchema = diagnosticGenerator.DiagnosticCoverSchema;
        }

        IFOpcUaProviderSchema schema = null;
        // The structure signature of the group's first provider is used for the whole group.
        uint signature = ((IProviderData)group.First()).StructureSignature;
        using (var coverGenerator = ServerFactory.CreateProviderCoverGenerator(FCpu, schemaSelector, signature, IsCompileActive))
        {
          coverGenerator.DiagnosticSchema = diagnosticSchema;
          coverGenerator.UpdateSchema();
          schema = coverGenerator.ProviderSchema;
        }

        foreach (var provider in group)
        {
          blockGenerator.UpdateProvider(provider, diagnosticSchema, schema);
        }
      }
    }

    /// <summary>
    /// Compares the string form of the CPU id with the active compile ids.
    /// </summary>
    private bool IsCompileActive => ActiveCompileIds.Contains(FCpu.Id.ToString());

    private static readonly string[] s_NodeFilter = new string[] { string.Format("ns={0};i={1}", "http://opcfoundation.org/UA/Safety", 1003u) };
  }
}
