/*
 * Wraps a target-info object for a CPU and exposes it through ITypeInformation, mostly by passing
 * values straight through. TargetFamily folds several subtypes into fewer family names, and the
 * firmware members depend on the version info being a VelvoTroVersionInfoAllPlcs.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.Common.Implementation
{
  internal class TypeInformation : ITypeInformation
  {
    #region Constructors

    public TypeInformation(VELVOTROInfo targetInfoContainer)
    {
      m_TargetInfoContainer = targetInfoContainer;
    }

    #endregion Constructors

    #region Methods (implementing ITypeInformation interface)

    /// <summary>
    /// A null subtype becomes an empty string. Unmapped values, including that empty string, are
    /// returned unchanged, so "ET200SP.CPU" gives "S71500.CPU" while an unlisted subtype comes back
    /// as it is.
    /// </summary>
    public string TargetFamily => MapToKnownFamily(Subtype ?? string.Empty);

    private static string MapToKnownFamily(string value)
    {
      switch (value)
      {
        case "S7300.CPU.Unspecific":
        case "ET200S.CPU":
        case "ET200S.CPU.Unspecific":
        case "ET200Pro.CPU":
        case "ET200Pro.CPU.Unspecific":
          return "S7300.CPU";

        case "S7400.CPU.Unspecific":
          return "S7400.CPU";

        case "ET200SP.CPU":
        case "ET200MP.CPU":
        case "PC.CPU.WinAC1500":
          return "S71500.CPU";

        case "PC.CPU.Unspecific":
          return "PC.CPU.WinLC";
      }

      return value;
    }

    public string Subtype => m_TargetInfoContainer.SubType;

    /// <summary>
    /// Check HasFirmwareVersion first. The direct cast throws for other version-info types, and a
    /// null FwVersion throws at TrimStart. Leading 'V' characters are stripped, so "V2.9" parses to
    /// 2.9.
    /// </summary>
    public Version FirmwareVersion => Version.Parse(((VelvoTroVersionInfoAllPlcs)m_TargetInfoContainer.VersionInfo).FwVersion.TrimStart('V'));

    /// <summary>
    /// Also false when VersionInfo is not an VelvoTroVersionInfoAllPlcs, because the cast then gives
    /// null.
    /// </summary>
    public bool HasFirmwareVersion => (m_TargetInfoContainer.VersionInfo as VelvoTroVersionInfoAllPlcs)?.FwVersion != null;

    public PlcScope PlcType => m_TargetInfoContainer.PlcScope;

    public bool Is1500HSystem
    {
      get
      {
        var plcScopeIsS7 = PlcType.HasFlag(PlcScope.S7);
        if (plcScopeIsS7)
        {
          // True only when the scope has the S7 flag and the H-system value is H1 or Hot2. Any
          // other scope yields false, whatever the H-system value.
          return m_TargetInfoContainer.HSystem.Equals(HSystem.H1) ||
                 m_TargetInfoContainer.HSystem.Equals(HSystem.Hot2);
        }

        return false;
      }
    }

    public bool IsPlus => m_TargetInfoContainer.IsPlusPLC;

    public bool IsClassic => m_TargetInfoContainer.IsClassicPLC;

    public bool IsVPlc => m_TargetInfoContainer.IsVPlc;

    #endregion Methods (implementing ITypeInformation interface)

    #region Members

    private readonly VELVOTROInfo m_TargetInfoContainer;

    #endregion Members
  }
}
