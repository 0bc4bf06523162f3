using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Fingerprints;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.Infrastructure
{
  /// <summary>
  /// The fingerprint service's configuration, read from the service's configuration files: which data
  /// source services (dlc ids) deliver the data of which fingerprints for an object of given
  /// configuration levels, and which data sink service computes a fingerprint.
  /// A file holds elements
  /// <c>&lt;DataSource Dlc="…" Root="…" SubLevel="…" DetailsLevel="…"&gt;&lt;Fingerprint Id="…"/&gt;…&lt;/DataSource&gt;</c>
  /// (SubLevel and DetailsLevel optional) and <c>&lt;DataSink Fingerprint="…" Dlc="…"/&gt;</c>.
  /// A request for levels that no source names exactly is answered by the sources of the less
  /// detailed levels (without details level, then without sub level).
  /// </summary>
  internal class FingerprintConfiguration
  {
    private readonly List<DataSourceSpecification> m_DataSources = new List<DataSourceSpecification>();

    public FingerprintConfiguration(IEnumerable<FingerprintConfigurationMetaDataEntry> configurationStreams, ICorePersistence corePersistence)
    {
      if (configurationStreams == null)
        throw new ArgumentNullException(nameof (configurationStreams));
      this.FingerprintToDataSinkConfiguration = (IDictionary<FingerprintId, string>) new Dictionary<FingerprintId, string>();
      foreach (FingerprintConfigurationMetaDataEntry entry in configurationStreams)
      {
        using (entry.Stream)
          this.Read(entry);
      }
    }

    /// <summary>
    /// The data sink service of each fingerprint that names one.
    /// </summary>
    public IDictionary<FingerprintId, string> FingerprintToDataSinkConfiguration { get; }

    /// <summary>
    /// The data source services of the levels, for all fingerprints, in the order of the files.
    /// </summary>
    public IList<string> GetDlcIds(ConfigurationLevels levels)
    {
      return (IList<string>) this.FindSources(levels, null).Select(source => source.DlcId).Distinct().ToList();
    }

    /// <summary>
    /// The data source services of the levels that deliver the given fingerprint.
    /// </summary>
    public IList<string> GetDlcIds(ConfigurationLevels levels, FingerprintId fingerprintId)
    {
      return (IList<string>) this.FindSources(levels, fingerprintId).Select(source => source.DlcId).Distinct().ToList();
    }

    public bool IsSpecificationExists(FingerprintId fingerprintId, ConfigurationLevels levels)
    {
      return this.FindSources(levels, fingerprintId).Any();
    }

    public IEnumerable<FingerprintId> GetSupportedFingerprintIds(ConfigurationLevels levels)
    {
      return this.FindSources(levels, null).SelectMany(source => source.FingerprintIds).Distinct().ToList();
    }

    private IEnumerable<DataSourceSpecification> FindSources(ConfigurationLevels levels, FingerprintId? fingerprintId)
    {
      // From the exact levels to the root alone: the first that has matching sources answers.
      foreach (var candidate in new[]
               {
                 Tuple.Create(levels.SubLevel, levels.DetailsLevel),
                 Tuple.Create(levels.SubLevel, (string) null),
                 Tuple.Create((string) null, (string) null)
               }.Distinct())
      {
        List<DataSourceSpecification> found = this.m_DataSources
          .Where(source => source.Root == levels.Root && source.SubLevel == Normalize(candidate.Item1) && source.DetailsLevel == Normalize(candidate.Item2))
          .Where(source => !fingerprintId.HasValue || source.FingerprintIds.Contains(fingerprintId.Value))
          .ToList();
        if (found.Count > 0)
          return found;
      }
      return Enumerable.Empty<DataSourceSpecification>();
    }

    private static string Normalize(string level)
    {
      return string.IsNullOrEmpty(level) ? null : level;
    }

    private void Read(FingerprintConfigurationMetaDataEntry entry)
    {
      XDocument document;
      try
      {
        document = XDocument.Load(entry.Stream);
      }
      catch (XmlException ex)
      {
        throw new FingerprintConfigurationException(string.Format("The fingerprint configuration file {0} is no valid xml.", (object) entry.ConfigFileName), (Exception) ex);
      }

      foreach (XElement source in document.Descendants("DataSource"))
      {
        string dlcId = (string) source.Attribute("Dlc");
        string root = (string) source.Attribute("Root");
        if (string.IsNullOrEmpty(dlcId) || string.IsNullOrEmpty(root))
          throw new FingerprintConfigurationException(string.Format("A data source in the fingerprint configuration file {0} lacks its Dlc or Root.", (object) entry.ConfigFileName));
        this.m_DataSources.Add(new DataSourceSpecification(
          dlcId, root, Normalize((string) source.Attribute("SubLevel")), Normalize((string) source.Attribute("DetailsLevel")),
          source.Elements("Fingerprint").Select(fingerprint => new FingerprintId((string) fingerprint.Attribute("Id"))).ToList()));
      }

      foreach (XElement sink in document.Descendants("DataSink"))
      {
        string fingerprint = (string) sink.Attribute("Fingerprint");
        string dlcId = (string) sink.Attribute("Dlc");
        if (string.IsNullOrEmpty(fingerprint) || string.IsNullOrEmpty(dlcId))
          throw new FingerprintConfigurationException(string.Format("A data sink in the fingerprint configuration file {0} lacks its Fingerprint or Dlc.", (object) entry.ConfigFileName));
        // A later file names the sink of a fingerprint again: the later one is used.
        this.FingerprintToDataSinkConfiguration[new FingerprintId(fingerprint)] = dlcId;
      }
    }

    private sealed class DataSourceSpecification
    {
      public DataSourceSpecification(string dlcId, string root, string subLevel, string detailsLevel, IList<FingerprintId> fingerprintIds)
      {
        this.DlcId = dlcId;
        this.Root = root;
        this.SubLevel = subLevel;
        this.DetailsLevel = detailsLevel;
        this.FingerprintIds = fingerprintIds;
      }

      public string DlcId { get; }

      public string Root { get; }

      public string SubLevel { get; }

      public string DetailsLevel { get; }

      public IList<FingerprintId> FingerprintIds { get; }
    }
  }
}
