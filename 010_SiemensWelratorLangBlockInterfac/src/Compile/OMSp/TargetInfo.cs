/*
 * Carries the target settings used while building type info. The declaration constructor reads the
 * MDD cache once for LID sorting, compact type info and language level, and computes the structure
 * signature, identification time and derived-behaviour feature flag up front. OmsVersion is
 * instead fetched on first access and then cached. The id-based constructor fills only TargetId,
 * PublicId and CsiMode, so Name and OmsVersion would dereference a null declaration on such an
 * instance.
 */
using System;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.Lang.SharedServices;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.OMSp
{
  /// <summary>
  /// Per-declaration target settings read from the MDD cache, shared by every type info built for
  /// one block; or, made of a PLC's security ids, the target a MAC is computed for (011's know-how protection).
  /// </summary>
  internal sealed class TargetInfo
  {
    /// <summary>
    /// No declaration is stored here, so every declaration-backed property keeps its default value.
    /// </summary>
    public TargetInfo(object targetId, object publicId, int csiMode)
    {
      TargetId = targetId;
      PublicId = publicId;
      CsiMode = csiMode;
    }

    public object TargetId { get; }

    public object PublicId { get; }

    public int CsiMode { get; }

    public TargetInfo(IDeclaration decl)
    {
      m_Declaration = decl;
      IMDDCache mdd = decl.GetMDD();
      m_SortByLID = mdd.LIDSortedConfiguredTypes;
      m_CompactTypeInfo = mdd.CompactTypeInfo;
      m_PlcLanguageLevel = mdd.TargetLanguageLevel;
      IIECPLTimeStamps ts = decl.BlockTimestamps;
      StructureSignature = SignatureUtility.StructureSignatureValueFrom(Declaration);
      IdentificationTime = RetrieveIdentificationTime(ts);
      UseDerivedHmiFlagsAndAccessibility = FeatureBlockInterfaceConfiguredTypesDerivedBehavior.IsFeatureEnabled();
    }

    public bool UseDerivedHmiFlagsAndAccessibility { get; }
    public IDeclaration Declaration
    {
      get { return m_Declaration; }
    }

    public String Name
    {
      get { return m_Declaration.Name; }
    }

    public bool SortByLID
    {
      get { return m_SortByLID; }
    }

    public bool CompactTypeInfo
    {
      get { return m_CompactTypeInfo; }
    }

    public PlcLanguageLevel PlcLanguageLevel
    {
      get { return m_PlcLanguageLevel; }
    }

    /// <summary>
    /// The value is read from the MDD cache on first use and reused afterwards; a null value would
    /// be read again on the next access.
    /// </summary>
    public OMSVersion OmsVersion
    {
      get { return m_OmsVersion ?? (m_OmsVersion = m_Declaration.GetMDD().OmsVersion); }
    }

    public ulong StructureSignature { get; }

    public DateTime IdentificationTime { get; }

    public static DateTime RetrieveIdentificationTime(IIECPLTimeStamps ts)
    {
      return ts.OMSpTypeModified.Year < 1970 ? ts.OMSpTypeModified : ts.OMSpTypeModified;
    }

    private readonly IDeclaration m_Declaration;
    private readonly bool m_SortByLID;
    private readonly bool m_CompactTypeInfo;
    private readonly PlcLanguageLevel m_PlcLanguageLevel;
    private OMSVersion m_OmsVersion;
  }
}
