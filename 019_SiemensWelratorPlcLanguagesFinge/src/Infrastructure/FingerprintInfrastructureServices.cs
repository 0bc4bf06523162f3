/*
 * Fingerprint infrastructure DLC that, once attached, reads the FingerprintService meta files into
 * a FingerprintConfiguration and answers later requests from it. Data-source requests look up the
 * DLC ids configured for the requested configuration levels, and on the internal path also for the
 * fingerprint id. Each DLC is loaded as an IFingerprintDataSourceFactory, and all the sources it
 * creates are wrapped in one FingerprintDataSourceProxy. Data-sink requests go through a lazily
 * built host that maps a fingerprint id to a sink-factory DLC id. OnPostAttach has to run before
 * the other members, since they all read m_FingerprintConfiguration.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.MetaService;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.FingerprintService.Extensions;
using Siemens.Welrator.PlcLanguages.FingerprintService.Trace;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.Infrastructure
{
  internal class FingerprintInfrastructureServices : 
    AbstractDlc,
    IFingerprintInfrastructureServices,
    IFingerprintInfrastructureServicesInternal
  {
    private FingerprintConfiguration m_FingerprintConfiguration;
    private FingerprintInfrastructureServices.DataSinkFactoryHost m_DataSinkFactoryHost;

    /// <summary>
    /// Built on first use from the configuration's fingerprint-to-sink mapping and then reused.
    /// Only the host is cached: each indexer lookup asks the DLC manager for the sink factory
    /// again.
    /// </summary>
    private FingerprintInfrastructureServices.DataSinkFactoryHost DataSinkFactory
    {
      get
      {
        if (this.m_DataSinkFactoryHost == null)
        {
          this.m_DataSinkFactoryHost = new FingerprintInfrastructureServices.DataSinkFactoryHost(this.WorkingContext, this.m_FingerprintConfiguration.FingerprintToDataSinkConfiguration);
        }
        return this.m_DataSinkFactoryHost;
      }
    }

    /// <summary>
    /// The configuration receives the streams as a lazy sequence. A non-null DLC that does not
    /// implement ICorePersistence makes this cast throw InvalidCastException.
    /// </summary>
    protected override void OnPostAttach()
    {
      ICorePersistence dlcImplementation = (ICorePersistence) this.WorkingContext.DlcManager.Load("Siemens.Automation.ObjectFrame.CorePersistence");
      this.m_FingerprintConfiguration = new FingerprintConfiguration(this.GetConfigurationStreams(), dlcImplementation);
    }

    IFingerprintDataSource IFingerprintInfrastructureServices.CreateDataSource(
      ConfigurationData configurationData,
      IFingerprintComputationContext computationContext)
    {
      if (computationContext == null)
        throw new ArgumentNullException(nameof (computationContext), "The parameter must not be NULL!");
      // Lookup by levels alone. An empty result becomes a FingerprintException naming the levels
      // rather than an empty proxy.
      IList<string> dlcIds = this.m_FingerprintConfiguration.GetDlcIds(configurationData.Levels);
      if (dlcIds.Count == 0)
      {
        string message = string.Format("No data source dlc defined for configuration level: {0}", (object) configurationData.Levels);
        throw new FingerprintException(message, (Exception) null);
      }
      return (IFingerprintDataSource) this.GetFingerprintDataSourceProxy(dlcIds, configurationData, computationContext);
    }

    IFingerprintDataSinkWithResult IFingerprintInfrastructureServices.CreateDataSink(
      ConfigurationData configData,
      IFingerprintComputationContext computationContext)
    {
      if (computationContext == null)
        throw new ArgumentNullException(nameof (computationContext), "The parameter must not be NULL!");
      // The sink factory is chosen per computationContext.FingerprintId. GetRequiredDlc loads it
      // with throwing enabled, so a missing factory DLC fails here rather than returning null.
      return this.DataSinkFactory[computationContext.FingerprintId].CreateDataSink(computationContext.FingerprintId, configData);
    }

    bool IFingerprintInfrastructureServices.IsSupported(
      FingerprintId fingerprintId,
      ConfigurationData configurationData)
    {
      return this.m_FingerprintConfiguration.IsSpecificationExists(fingerprintId, configurationData.Levels);
    }

    IFingerprintDataSource IFingerprintInfrastructureServicesInternal.CreateDataSourceForFingerprint(
      ConfigurationData configurationData,
      IFingerprintComputationContext computationContext)
    {
      if (computationContext == null)
        throw new ArgumentNullException(nameof (computationContext), "The parameter must not be NULL!");
      // Same lookup as CreateDataSource, narrowed to the DLCs configured for this fingerprint id.
      // The error text lists the fingerprint id, the levels and, when the raw object is an
      // ICoreObject, its trace info.
      IList<string> dlcIds = this.m_FingerprintConfiguration.GetDlcIds(configurationData.Levels, computationContext.FingerprintId);
      if (dlcIds.Count == 0)
      {
        string errormessage = "FingerprintDataSource request with the following input is not supported:\r\n" + string.Format("FingerprintId: {0}\r\n", (object) computationContext.FingerprintId) + string.Format("Configuration: {0}\r\n", (object) configurationData.Levels) + "Object: " + FingerprintInfrastructureServices.ConfigurationObjectInfo(configurationData.RawObject);
        throw new FingerprintException(errormessage, (Exception) null);
      }
      return (IFingerprintDataSource) this.GetFingerprintDataSourceProxy(dlcIds, configurationData, computationContext);
    }

    IEnumerable<FingerprintId> IFingerprintInfrastructureServicesInternal.GetSupportedFingerprintIds(
      ConfigurationLevels configurationLevels)
    {
      return this.m_FingerprintConfiguration.GetSupportedFingerprintIds(configurationLevels);
    }

    /// <summary>
    /// Walks dlcIds in order, so the proxy holds one source per id in that same order. The first id
    /// whose DLC is missing or is not an IFingerprintDataSourceFactory ends the loop with a
    /// FingerprintException, and no proxy is returned.
    /// </summary>
    private FingerprintDataSourceProxy GetFingerprintDataSourceProxy(
      IList<string> dlcIds,
      ConfigurationData configurationData,
      IFingerprintComputationContext computationContext)
    {
      IList<IFingerprintDataSource> fingerprintDataSourceList = (IList<IFingerprintDataSource>) new List<IFingerprintDataSource>();
      foreach (string dlcId in (IEnumerable<string>) dlcIds)
      {
        IDlc dlc = (IDlc) this.WorkingContext.DlcManager.Load(dlcId);
        if (dlc == null)
        {
          string message = string.Format("Dlc {0} does not exists.", (object) dlcId);
          throw new FingerprintException(message, (Exception) null);
        }
        IFingerprintDataSourceFactory sourceFactory = dlc as IFingerprintDataSourceFactory;
        if (sourceFactory == null)
        {
          string message = string.Format("The dlc with id {0} does not implement the IFingerprintDataSourceFactory interface.", (object) dlcId);
          throw new FingerprintException(message, (Exception) null);
        }
        fingerprintDataSourceList.Add(sourceFactory.CreateDataSource(configurationData, computationContext));
      }
      return new FingerprintDataSourceProxy(fingerprintDataSourceList);
    }

    /// <summary>
    /// As an iterator, this opens the meta access only when enumeration starts and disposes it when
    /// the enumerator finishes or is disposed. Each stream opened here is handed on inside an
    /// entry, and the consumer owns it from then on.
    /// </summary>
    private IEnumerable<FingerprintConfigurationMetaDataEntry> GetConfigurationStreams()
    {
      using (IMetaAccess metaAccess = MetaServiceFacade.InstallationMetaService.GetServiceMetaFromInstallAndAllUsers("FingerprintService"))
      {
        foreach (string file in metaAccess.GetFiles())
          yield return new FingerprintConfigurationMetaDataEntry(metaAccess.Open(file), file);
      }
    }

    /// <summary>
    /// Pattern matching fails for null as well as for other types, so both give an empty string.
    /// </summary>
    private static string ConfigurationObjectInfo(object configurationObject)
    {
      if (configurationObject is ICoreObject coreObject)
        return TraceFormatter.BuildTraceInfo(coreObject, true);
      return string.Empty;
    }

    private class DataSinkFactoryHost
    {
      private readonly IWorkingContext m_WorkingContect;
      private readonly IDictionary<FingerprintId, string> m_FingerprintToDataSinkDlcIdDict;

      public DataSinkFactoryHost(
        IWorkingContext workingContect,
        IDictionary<FingerprintId, string> fingerprintToDataSinkDlcId)
      {
        this.m_WorkingContect = workingContect;
        this.m_FingerprintToDataSinkDlcIdDict = fingerprintToDataSinkDlcId;
      }

      public IFingerprintDataSinkFactory this[FingerprintId fingerprintId]
      {
        get
        {
          string dlcId;
          // Any fingerprint that is not in the dictionary uses the default id. With an empty
          // mapping, every fingerprint goes to BlockLogic.FingerprintDataSinkFactory.
          if (!this.m_FingerprintToDataSinkDlcIdDict.TryGetValue(fingerprintId, out dlcId))
            dlcId = "BlockLogic.FingerprintDataSinkFactory";
          return this.m_WorkingContect.GetRequiredDlc<IFingerprintDataSinkFactory>(dlcId);
        }
      }
    }
  }
}
