/*
 * Captures a target's feature flags. The online tag table flag is read from the external feature
 * set on every access. Byte order, byte-bool support and the OMS version are read once from the
 * MDD service in the constructor. A missing service or attribute block makes the constructor throw
 * ArgumentNullException.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.DomainObject;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLInternal.SwTarget;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.SwTarget.PeDomainObject.DOL
{
  /// <summary>
  /// This interface describes the services of target features (if an target supports an
  /// feature or not).
  /// </summary>
  internal class SplSwTargetFeatures
    : ISplSwTargetFeatures
  {
    internal SplSwTargetFeatures(DomainEntityId entityId, IExternalFeatureSet externalFeatureSet, IMDDService mddService)
    {
      EntityId = entityId;
      m_ExternalFeatureSet = externalFeatureSet ?? throw new ArgumentNullException("externalFeatureSet");
      if (mddService == null)
      {
        throw new ArgumentNullException("mddService");
      }

      if (mddService.TisAttributes == null)
      {
        throw new ArgumentNullException("TisAttributes");
      }

      // LittleEndian is assigned before the EditAttributes check, but a throw there still discards
      // the whole instance.
      LittleEndian = mddService.TisAttributes.LittleEndian;
      if (mddService.EditAttributes == null)
      {
        throw new ArgumentNullException("EditAttributes");
      }

      // Support for byte-sized bools is taken from one bit of the edit attributes' DataTypes
      // array.
      ByteBool = SupportsByteBool(mddService.EditAttributes);

      OmsVersion = GetOmsVersion(mddService);
    }

    public DomainEntityId EntityId { get; }

    public bool IsOnlineTagTableSupported
    {
      get
      {
        return m_ExternalFeatureSet.IsOnlineTagTableSupported;
      }
    }

    public bool LittleEndian { get; }

    public IOMSVersion OmsVersion { get; }

    public bool ByteBool { get; }

    [SuppressMessage("csharpsquid", "S3267:Loops should be simplified with LINQ expressions",
      Justification = "Loop access MDD service")]
    private static IOMSVersion GetOmsVersion(IMDDService mddService)
    {
      // Both values come from the out parameters; the calls' return values are not checked.
      mddService.IntegerDirectAccess("AsModelIdentifier", out int moduleVersion);
      mddService.IntegerDirectAccess("OMSVersionIdentifier", out int projectOmsVersion);
      // The two ints are cast to uint when stored in OMSVersion.
      return new OMSVersion { ProjectOMS = (uint)projectOmsVersion, ProjectVersion = (uint)moduleVersion };

    }
    private static bool SupportsByteBool(IMDDServiceEdit mddServiceEdit)
    {
      // Index 40 is bit 8 of DataTypes[1], because BitArray takes 32 bits per int, starting from
      // the lowest bit of element 0.
      return RetrieveOperandTypes(mddServiceEdit.DataTypes)[40];
    }

    private static System.Collections.BitArray RetrieveOperandTypes(int[] dataTypes)
    {
      // Arrays of eight or fewer ints are padded with zeros to eight ints, 256 bits, so index 40
      // always exists; for example, a one-element array yields ByteBool false. Longer arrays are
      // passed through unchanged.
      if (dataTypes.Length <= 8)
      {
        var tmp = new int[8];
        Array.Copy(dataTypes, 0, tmp, 0, dataTypes.Length);
        dataTypes = tmp;
      }

      return new System.Collections.BitArray(dataTypes);
    }

    private readonly IExternalFeatureSet m_ExternalFeatureSet;
  }
}
