/*
 * Adds the Plus-only compile attributes to the shared feature flags. They are read once from the
 * MDD service, after the base constructor has checked that service for null.
 */
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.DomainObject;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLInternal.SwTarget;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.SwTarget.PeDomainObject.DOL
{
  /// <summary>
  /// This interface describes the services of target features (if an target supports an
  /// feature or not).
  /// </summary>
  internal class SplSwTargetFeaturesPlus
    : SplSwTargetFeatures, ISplSwTargetFeaturesPlus
  {
    [SuppressMessage("csharpsquid", "S3267:Loops should be simplified with LINQ expressions",
      Justification = "Loop access MDD service")]
    public SplSwTargetFeaturesPlus(DomainEntityId entityId, IExternalFeatureSet externalFeatureSet, IMDDService mddService)
      : base(entityId, externalFeatureSet, mddService)
    {
      // Because of the as cast, CompileAttributes must implement IMDDPlusServiceCompile. If it
      // does not, or if it is null, mddPlusService is null and the next line throws
      // NullReferenceException.
      IMDDPlusServiceCompile mddPlusService = mddService.CompileAttributes as IMDDPlusServiceCompile;
      LIDSortedConfiguredTypes = mddPlusService.LIDSortedConfiguredTypes;
      CompactTypeInfo = mddPlusService.CompactTypeInfo;
      TargetLanguageLevel = mddPlusService.LanguageLevel;
    }

    public bool LIDSortedConfiguredTypes { get; }

    public bool CompactTypeInfo { get; }

    /// <summary>
    /// Stored as the raw LanguageLevel value taken from the compile attributes.
    /// </summary>
    public long TargetLanguageLevel { get; }
  }
}
