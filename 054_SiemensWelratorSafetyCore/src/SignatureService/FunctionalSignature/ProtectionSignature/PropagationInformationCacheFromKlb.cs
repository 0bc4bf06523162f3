/*
 * Answers how many simple propagations a gate has for a given source and destination type. The
 * count comes from the propagation data that the library know-how lookup returns for the gate on
 * the configured CPU. Each gate and type triple is resolved once and memoized, and a stored zero
 * is reused like any other count. The Has and Get queries share the same cached path, so calling
 * either one fills the cache for the other.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ProtectionSignature
{
  [SuppressMessage("Microsoft.Design", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Instantiated via IOC")]
  internal class PropagationInformationCacheFromKlb : IPropagationInformationCache
  {
    private const int NoPropagations = 0;

    private readonly ILibraryKnowHowPlus m_KnowHowPlus;
    private readonly IFCpu m_FCpu;

    /// <summary>
    /// Keyed by a value-type triple; default struct equality compares all three properties, so
    /// equal triples share one entry.
    /// </summary>
    private readonly Dictionary<MacroInformation, int> m_SimplePropagationsCount;

    public PropagationInformationCacheFromKlb(ILibraryKnowHowPlus knowHowPlus, IFCpu fCpu)
    {
      m_KnowHowPlus = knowHowPlus;
      m_FCpu = fCpu;

      m_SimplePropagationsCount = new Dictionary<MacroInformation, int>();
    }

    public int GetSimplePropagationsCount(GateType gateType, TypeClass srcType, TypeClass destType)
    {
      var macro = MacroInformation.Create(gateType, srcType, destType);
      var count = GetCountForAndAdd(macro);
      return count;
    }

    public int GetSimplePropagationsCount(IFNode fNode)
    {
      // The node's source type is passed in the source-type position, and its destination type in
      // the destination-type position.
      return GetSimplePropagationsCount(fNode.GateType, fNode.SrcType, fNode.DestType);
    }

    public bool HasSimplePropagations(GateType gateType, TypeClass srcType, TypeClass destType)
    {
      var macro = MacroInformation.Create(gateType, srcType, destType);
      var propagationsCount = GetCountForAndAdd(macro);
      // Any positive count answers true; a gate without propagation data counts as zero.
      return propagationsCount > 0;
    }

    public bool HasSimplePropagations(IFNode fNode)
    {
      return HasSimplePropagations(fNode.GateType, fNode.SrcType, fNode.DestType);
    }

    private int GetCountForAndAdd(MacroInformation macro)
    {
      int count;
      // Only a miss queries the know-how; a cached count, including zero, is returned without a
      // new lookup.
      if (!m_SimplePropagationsCount.TryGetValue(macro, out count))
      {
        count = GetCountFor(macro);
        m_SimplePropagationsCount.Add(macro, count);
      }

      return count;
    }

    private int GetCountFor(MacroInformation macro)
    {
      IPropagations propagation;
      if (!TryGetPropagationFor(macro.GateType, out propagation))
      {
        return NoPropagations;
      }

      // Counts only entries of type Simple that match both the source and destination type. For
      // example, two such simple entries plus one non-simple entry give 2.
      int count = propagation.Count(p => IsSimplePropagationFor(macro, p));
      return count;
    }

    private bool IsSimplePropagationFor(MacroInformation macro, IPropagation propagation)
    {
      return propagation.PropagationType == PropagationType.Simple && propagation.IsPropagationOfType(macro.SrcType, macro.DestType);
    }

    private bool TryGetPropagationFor(GateType gateType, out IPropagations propagation)
    {
      //lookup by gateType name
      propagation = null;
      // The gate is looked up by its enum name in upper case; for example, Jmp is looked up as
      // JMP.
      ILibElementInfo libElementInfo = m_KnowHowPlus.GetLibElementInfo(m_FCpu, gateType.ToString().ToUpperInvariant(), false);
      // Missing info and info without propagations both yield false, which the caller turns into a
      // count of zero.
      if (libElementInfo != null && libElementInfo.HasPropagations)
      {
        propagation = libElementInfo.Propagations;
      }

      return propagation != null;
    }

    /// <summary>
    /// Immutable cache key built only through Create.
    /// </summary>
    private struct MacroInformation
    {
      public GateType GateType { get; private set; }
      public TypeClass SrcType { get; private set; }
      public TypeClass DestType { get; private set; }

      public static MacroInformation Create(GateType gateType, TypeClass srcType, TypeClass dstType)
      {
        return new MacroInformation { GateType = gateType, SrcType = srcType, DestType = dstType };
      }
    }
  }
}
