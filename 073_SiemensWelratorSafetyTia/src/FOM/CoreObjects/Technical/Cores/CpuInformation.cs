using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Common;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
  /// <summary>
  /// Class providing information about a CPU.
  /// </summary>
  internal class CpuInformation : ICpuInformation
  {
    /// <summary>
    /// The factory is not null-checked; a null one fails only when IsFailsafeInUnitsEnvironment is
    /// first read.
    /// </summary>
    public CpuInformation([NotNull] ICoreObject cpuCore, [NotNull] IHwcnInfo hwcnInfo, [NotNull] IBlockRangeExtractor blockRangeExtractor, [NotNull] IClassifier classifier, IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory)
    {
      m_CpuCore = cpuCore ?? throw new ArgumentNullException(nameof(cpuCore));
      m_HwcnInfo = hwcnInfo ?? throw new ArgumentNullException(nameof(hwcnInfo));
      m_BlockRangeExtractor = blockRangeExtractor ?? throw new ArgumentNullException(nameof(blockRangeExtractor));
      m_Classifier = classifier ?? throw new ArgumentNullException(nameof(classifier));
      m_FomTechnicalCoreObjectsBlFactory = fomTechnicalCoreObjectsBlFactory;
      // Deferred so the software unit facade is only created if the flag is read, and then only
      // once.
      m_IsSafetyInUnitsEnvironment = new Lazy<bool>(() => m_FomTechnicalCoreObjectsBlFactory.CreateSwUnitFacade(m_CpuCore).IsSafetyInUnitsEnvironment);
    }

    #region Public properties

    /// <summary>
    /// HwcnInformation: BlockRange of function blocks
    /// </summary>
    public BlockRange FunctionBlockRange => CreateBlockRange("FBBlockNumberMinimum", "FBBlockNumberMaximum");

    /// <summary>
    /// HwcnInformation: BlockRange of functions
    /// </summary>
    public BlockRange FunctionsRange => CreateBlockRange("FCBlockNumberMinimum", "FCBlockNumberMaximum");

    /// <summary>
    /// HwcnInformation: BlockRange of data blocks
    /// </summary>
    public BlockRange DataBlockRange => CreateBlockRange("DBBlockNumberMinimum", "DBBlockNumberMaximum");

    /// <summary>
    /// HwcnInformation: Organization block ranges
    /// </summary>
    public IEnumerable<BlockRange> OrganisationBlockRanges
    {
      get
      {
        var blockRangesString = GetCpuAttributeString("IecplOBNumbers");
        // A missing attribute yields an empty string, giving an empty list without calling the
        // extractor.
        return string.IsNullOrEmpty(blockRangesString) ? new List<BlockRange>() : m_BlockRangeExtractor.Extract(blockRangesString);
      }
    }

    /// <summary>
    /// HwcnInformation: IsSafetyInUnitsEnvironment flag.
    /// </summary>
    public bool IsFailsafeInUnitsEnvironment => m_IsSafetyInUnitsEnvironment.Value;

    /// <summary>
    /// HwcnInformation: IsSafetyFunctionalityActive flag.
    /// </summary>
    public bool IsFailsafeFunctionalityActive => GetCpuAttributeInt("Failsafe_SafetyMode") == 1;

    /// <summary>
    /// HwcnInformation: IsSafetyCapable flag.
    /// </summary>
    public bool IsFailsafeCapable => m_Classifier.IsInDomain(m_CpuCore) == ClassifierResult.Present;

    /// <summary>
    /// HwcnInformation: FailsafeCapable feature flag.
    /// </summary>
    public bool IsFailsafeFeatureSet => GetCpuAttributeInt("FailsafeCapable") == 1;

    /// <summary>
    /// Maximum size of a f-data block in bytes.
    /// </summary>
    public long MaximumDbSize => GetCpuAttributeLong("DBBlockSizeMaximum");

    /// <summary>
    /// Maximum size of a f-function block in bytes.
    /// </summary>
    public long MaximumFbSize => GetCpuAttributeLong("FBBlockSizeMaximum");

    /// <summary>
    /// Maximum size of a f-function in bytes.
    /// </summary>
    public long MaximumFcSize => GetCpuAttributeLong("FCBlockSizeMaximum");
    #endregion // Public properties

    /// <summary>
    /// Returns an enumeration of the fAdminWeb users
    /// </summary>
    public IEnumerable<string> GetFAdminWebUsers()
    {
      var success = SuccessCode.SUCCESS;

      // The empty enumerable is the fallback when the attribute cannot be read.
      return (IEnumerable<string>)m_HwcnInfo.GetCpuAttribute("GetWebServerUsers", m_CpuCore, ref success, Enumerable.Empty<string>());
    }

    /// <summary>
    /// Get the CPU attribute as integer value. If it can't be retrieved, 0 will be returned
    /// </summary>
    private int GetCpuAttributeForBlockRange(string value)
    {
      var blockRangeAttribute = GetCpuAttributeInt(value);
      // Negative values, including the -1 fallback, become 0, so a missing attribute gives a range
      // bound of 0.
      return blockRangeAttribute >= 0 ? blockRangeAttribute : 0;
    }

    /// <summary>
    /// Creates a block range from the given minimum and maximum CPU attributes.
    /// </summary>
    private BlockRange CreateBlockRange(string minimum, string maximum)
    {
      var minRange = GetCpuAttributeForBlockRange(minimum);
      var maxRange = GetCpuAttributeForBlockRange(maximum);

      return new BlockRange(minRange, maxRange);
    }

    /// <summary>
    /// Get the CPU attribute as int value. If it can't be retrieved, -1 will be returned
    /// </summary>
    private int GetCpuAttributeInt(string attributeName)
    {
      var success = SuccessCode.SUCCESS;
      return m_HwcnInfo.GetCpuInt32Attribute(attributeName, m_CpuCore, ref success, -1);
    }

    /// <summary>
    /// Get the CPU attribute as long value. If it can't be retrieved, -1 will be returned
    /// </summary>
    private long GetCpuAttributeLong(string attributeName)
    {
      var success = SuccessCode.SUCCESS;
      // The -1 fallback is passed on unchanged, so callers of the size properties see -1 when the
      // size is unknown.
      return m_HwcnInfo.GetCpuInt64Attribute(attributeName, m_CpuCore, ref success, -1L);
    }

    /// <summary>
    /// Get the CPU attribute as string value. If it can't be retrieved, an empty string will be returned
    /// </summary>
    private string GetCpuAttributeString(string attributeName)
    {
      var success = SuccessCode.SUCCESS;
      return (string)m_HwcnInfo.GetCpuAttribute(attributeName, m_CpuCore, ref success, string.Empty);
    }

    #region Private data

    private readonly Siemens.Welrator.Safety.Interfaces.IClassifier m_Classifier;
    private readonly ICoreObject m_CpuCore;
    private readonly IHwcnInfo m_HwcnInfo;
    private readonly IBlockRangeExtractor m_BlockRangeExtractor;
    private readonly IFomTechnicalCoreObjectsBlFactory m_FomTechnicalCoreObjectsBlFactory;

    private readonly Lazy<bool> m_IsSafetyInUnitsEnvironment;

    #endregion // Private data
  }
}
