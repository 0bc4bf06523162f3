using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Fingerprints.Discovery;
using Siemens.Welrator.PlcLanguages.Fingerprints.Serialization;
using Siemens.Welrator.PlcLanguages.Interfaces;
using Siemens.Welrator.PlcLanguages.SplTagService;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using PlcContentFingerprintInfo = Siemens.Welrator.Lang.Infrastructure.Fingerprints.DOLInternal.Serialization.PlcContentFingerprintInfo;
using ICoreExtensionServiceFacade = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.ICoreExtensionServiceFacade;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo
{
  /// <summary>
  /// The class is used for creating plc tag table objects for a plc content info tree.
  /// </summary>
  internal class PlcTagTableFactory
  {
    /// <summary>
    /// The static constructor creates the shared factory instance once, before first use of
    /// Instance.
    /// </summary>
    static PlcTagTableFactory()
    {
      Instance = new PlcTagTableFactory();
    }

    /// <summary>
    /// Private, to disable creation of class instances from outside.
    /// </summary>
    private PlcTagTableFactory()
    {
    }

    /// <summary>
    /// Gets the singleton instance of the plc tag table factory.
    /// </summary>
    public static PlcTagTableFactory Instance { get; }

    /// <summary>
    /// Creates a new plc tag table instance.
    /// </summary>
    /// <param name="parentContainer">The parent container of the plc tag table.</param>
    /// <param name="tagTable">The tag table to transform.</param>
    /// <param name="coreExtensionFacade">The core extension facade for the core object.</param>
    /// <returns></returns>
    public VelvoTroTagTable Create([NotNull] VelvoTroTagTablesContainer parentContainer, [NotNull] ICoreObject tagTable, [NotNull] ICoreExtensionServiceFacade coreExtensionFacade)
    {
      if (parentContainer == null)
      {
        throw new ArgumentNullException(nameof(parentContainer));
      }

      if (tagTable == null)
      {
        throw new ArgumentNullException(nameof(tagTable));
      }

      if (coreExtensionFacade == null)
      {
        throw new ArgumentNullException(nameof(coreExtensionFacade));
      }

      // Tables of any other type yield null, so callers must expect a null result.
      if (!tagTable.IsTypeOf(typeof(EAMTZTagTableData)))
      {
        // Plclib 
        return null;
      }

      var plcTagTable = new PlcTagTable { TagTablesContainer = parentContainer };

      var splTagService = (ISplTagService)tagTable.GetWorkingContext().DlcManager.Load("Siemens.Simatic.PlcLanguages.SplTagService");

      plcTagTable.IsDefault = splTagService.IsDefaultTagTable(tagTable);

      var swUnitCodeElement = coreExtensionFacade.GetUnitService<ISplSwUnitCodeElement>(tagTable);

      // Stays null when the table has no unit code element service.
      plcTagTable.AccessQualifier = (Siemens.Automation.DomainModel.UnitElementAccess?)swUnitCodeElement?.AccessQualifier;

      plcTagTable.Name = tagTable.GetAttributeSet<ICoreAttributes>().Name;

      plcTagTable.LastLoadRelevantModified = splTagService.GetLoadRelevantModifiedTime(tagTable, SimaticAddressRange.None);

      // Only tags with a data type are kept below; the others are dropped without error.
      var blTags = splTagService.GetTags(tagTable, true, true, false);

      // Key is the area number as int, value maps tag name to tag within that area.
      Dictionary<int, IDictionary<string, VelvoTroTag>> plcTags = new Dictionary<int, IDictionary<string, VelvoTroTag>>();

      foreach (var blTag in blTags)
      {
        if (IsDownloadableTag(blTag))
        {
          // Creating the tag also updates the table's last-modified value for that tag's area, so
          // the table must be set up before this call.
          VelvoTroTag tag = PlcTagFactory.Instance.Create(plcTagTable, blTag);
          AddToAreaTags(tag, (int)tag.Area, plcTags);
        }
      }

      // The cast succeeds because Dictionary implements IReadOnlyDictionary; the inner
      // dictionaries stay mutable.
      plcTagTable.Tags = (IReadOnlyDictionary<int, IDictionary<string, VelvoTroTag>>)plcTags;

      plcTagTable.Fingerprints = new FingerprintInfoContainer
      {
        FingerprintInfos = CreateTagTableFingerprints(tagTable)
      };

      return plcTagTable;
    }

    /// <summary>
    /// Creates the per-area dictionary on first use. Two tags with the same name in one area make
    /// Add throw ArgumentException.
    /// </summary>
    private void AddToAreaTags(VelvoTroTag tag, int area, IDictionary<int, IDictionary<string, VelvoTroTag>> alltags)
    {
      IDictionary<string, VelvoTroTag> areaTags;
      if (!alltags.TryGetValue(area, out areaTags))
      {
        areaTags = new Dictionary<string, VelvoTroTag>();
        alltags.Add(area, areaTags);
      }

      areaTags.Add(tag.Name, tag);
    }

    /// <summary>
    /// Only tags with a data type are downloadable.
    /// </summary>
    /// <param name="tag"></param>
    /// <returns></returns>
    private static bool IsDownloadableTag(IBLTag tag)
    {
      return tag.DataType != null;
    }

    private static IEnumerable<FingerprintInfo> CreateTagTableFingerprints(ICoreObject tagTableObject)
    {
      if (tagTableObject == null)
      {
        return null;
      }

      IWorkingContext workingContext = tagTableObject.GetWorkingContext();

      // Look for a fingerprint reader.
      IFingerprintContainerDiscoveryService service = GetRequiredService<IFingerprintContainerDiscoveryServiceFactory>(workingContext).GetInstance();
      DiscoveryResult discoveryResult = service.DiscoverContainer(tagTableObject);
      // Without a provider the table gets null fingerprints rather than an empty list.
      if (discoveryResult.Provider == null)
      {
        // No Fingerprint provider, no fingerprints to compare.
        return null;
      }

      return CreateTagTableFingerprints(discoveryResult, workingContext, GetTargetCultureInfos(tagTableObject.GetTarget()));
    }

    private static IEnumerable<FingerprintInfo> CreateTagTableFingerprints(DiscoveryResult discoveryResult, IWorkingContext workingContext, IEnumerable<System.Globalization.CultureInfo> targetCultures)
    {
      if (discoveryResult.Container != null)
      {
        // Get fingerprint reader
        VelvoTroContentFingerprintReaderFactory fpReaderFactory = GetRequiredService<VelvoTroContentFingerprintReaderFactory>(workingContext);
        VelvoTroContentFingerprintReader fpReader = fpReaderFactory.GetInstance();

        // The language ids are taken from the target device configuration.
        int[] targetCultureIds = targetCultures.Select(b => b.LCID).ToArray();
        // Each fingerprint's fragments are re-keyed to the target's language ids, and missing
        // languages take the default fragment.
        FingerprintTransferConfiguration dlSpecification = new FingerprintTransferConfiguration(b => SpreadFragmentValue(targetCultureIds, b.Fragments), true);

        // This operation can also deliver no fingerprints at all (fragments) if we have a localizer.
        IEnumerable<PlcContentFingerprintInfo> plcContentFingerprintInfos =
          fpReader.Retrieve(discoveryResult.Container, dlSpecification);

        // Transfer the serialization fingerprints, which the data layer provider can handle,
        // into the fingerprints of the plc content structure.
        IEnumerable<FingerprintInfo> plcFingerprintInfos = ConvertToFingerprintInfos(plcContentFingerprintInfos);

        return plcFingerprintInfos;
      }

      return null;
    }

    private static IEnumerable<FingerprintInfo> ConvertToFingerprintInfos(IEnumerable<PlcContentFingerprintInfo> plcContentFingerprintInfos)
    {
      // Converted eagerly with ToList, so the reader's results are read once here and later
      // enumeration does not read them again.
      return plcContentFingerprintInfos.Select(fp => new FingerprintInfo
      {
        Id = fp.Id,
        IsValid = fp.IsValid,
        IsEnabled = fp.IsEnabled,
        Data = fp.Data,
        Fragments = fp.Fragments?.Select(fragment => new FingerprintFragment { Id = fragment.Id, RawData = fragment.RawData }).ToList<IFingerprintFragment>()
      }).ToList<FingerprintInfo>();
    }

    /// <summary>
    /// Example: ids 1031 and 1033 with fragments {0:A, 1031:B} give {1031:B, 1033:A}. Ids that are
    /// not targets are dropped. With no key 0 and no match, the value is null. A duplicate key
    /// makes SingleOrDefault throw.
    /// </summary>
    private static IEnumerable<KeyValuePair<int, byte[]>> SpreadFragmentValue(IEnumerable<int> fragmentIDs, IEnumerable<KeyValuePair<int, byte[]>> fragments)
    {

      // Get the default, we need it if a fragment not found or the value is null.
      byte[] defaultFragment = fragments.Where(b => b.Key == 0).Select(b => b.Value).SingleOrDefault();

      // Spread the found fragment id by the fragments.
      foreach (int tmpFragmentId in fragmentIDs)
      {
        byte[] fragmentValue = fragments.Where(b => b.Key == tmpFragmentId).Select(b => b.Value).SingleOrDefault(); 
        yield return new KeyValuePair<int, byte[]>(tmpFragmentId, fragmentValue ?? defaultFragment);
      }
    }

    private static System.Globalization.CultureInfo[] GetTargetCultureInfos(ICoreObject targetDevice)
    {
      var workingContext = targetDevice.GetWorkingContext();

      var hwcnMethodFacade = HwcnMethodFacade.Create(workingContext);

      // An unavailable facade gives an empty culture list, so no language fragments are produced.
      return hwcnMethodFacade?.GetTargetCultureList(targetDevice).ToArray() ?? new System.Globalization.CultureInfo[0];
    }

    private static T GetRequiredService<T>(IWorkingContext workingContext)
      where T : class
    {
      var loadFilter = new DlcLoadFilter { InterfaceIds = new[] { typeof(T).FullName } };
      // Single throws unless exactly one service for the interface is loaded.
      var service = workingContext.DlcManager.Load(loadFilter).Cast<T>().Single();
      return service;
    }
  }
}
