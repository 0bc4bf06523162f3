/*
 * Answers how many simple propagations a gate has for a source and destination type. It builds the
 * gate's compiler macro description for the configured CPU and reads the propagations of the macro
 * the code generator returns. Target information is fetched once in the constructor. Each gate and
 * type triple is resolved once and memoized, including zero results. A missing macro, signalled by
 * NoMacroFoundException or by a null propagation list, counts as zero propagations.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ProtectionSignature
{
  /// <summary>
  ///   Provides information about (Simple) Propagations from compiler macros
  /// </summary>
  [SuppressMessage("Microsoft.Design", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Instantiated via IOC")]
  internal class PropagationInformationCacheFromMacros : IPropagationInformationCache
  {
    private const int NoPropagations = 0;
    /// <summary>
    /// Keyed by a value-type triple whose default equality compares all three properties. The field
    /// is assigned only in the constructor.
    /// </summary>
    private Dictionary<MacroInformation, int> m_SimplePropagationsCount;
    private readonly IMacroCodeGenerator m_MacroCodeGenerator;
    private readonly ICompilerMacroTargetInformation m_TargetInfo;

    public PropagationInformationCacheFromMacros(IMacroCodeGenerator macroCodeGenerator, IFCpu fCpu)
    {
      if (macroCodeGenerator == null)
      {
        throw new System.ArgumentNullException("macroCodeGenerator");
      }
      if (macroCodeGenerator == null)
      {
        throw new System.ArgumentNullException("macroCodeGenerator");
      }
      if (fCpu == null)
      {
        throw new System.ArgumentNullException("fCpu");
      }

      // The target info is captured once, so every later macro lookup uses the CPU passed here.
      m_TargetInfo = macroCodeGenerator.GetTargetInfo(fCpu);
      m_SimplePropagationsCount = new Dictionary<MacroInformation, int>();
      m_MacroCodeGenerator = macroCodeGenerator;
    }

    public int GetSimplePropagationsCount(GateType gateType, TypeClass srcType, TypeClass destType)
    {
      var macro = MacroInformation.Create(gateType, srcType, destType);
      var count = GetCountForAndAdd(macro);
      return count;
    }

    public int GetSimplePropagationsCount(IFNode fNode)
    {
      if (fNode == null)
      {
        throw new System.ArgumentNullException("fNode");
      }
      // The node's source type is passed in the source-type position, and its destination type in
      // the destination-type position.
      return GetSimplePropagationsCount(fNode.GateType, fNode.SrcType, fNode.DestType);
    }

    public bool HasSimplePropagations(GateType gateType, TypeClass srcType, TypeClass destType)
    {
      var macro = MacroInformation.Create(gateType, srcType, destType);
      var propagationsCount = GetCountForAndAdd(macro);
      return propagationsCount > 0;
    }

    public bool HasSimplePropagations(IFNode fNode)
    {
      return HasSimplePropagations(fNode.GateType, fNode.SrcType, fNode.DestType);
    }

    private int GetCountForAndAdd(MacroInformation macro)
    {
      int count;
      // Only a miss builds a macro description and asks the generator; later calls for the same
      // triple return the stored count.
      if (!m_SimplePropagationsCount.TryGetValue(macro, out count))
      {
        count = GetCountFor(macro);
        m_SimplePropagationsCount.Add(macro, count);
      }

      return count;
    }

    private int GetCountFor(MacroInformation macro)
    {
      IEnumerable<ICompilerMacroPropagation> propagation;
      if (!TryGetPropagationFor(macro, out propagation))
      {
        return NoPropagations;
      }

      // Counts only entries of type Simple that match both the source and destination type of the
      // key.
      int count = propagation.Count(p => IsSimplePropagationFor(macro, p));
      return count;
    }

    private bool IsSimplePropagationFor(MacroInformation macro, ICompilerMacroPropagation propagation)
    {
      return propagation.PropagationType == PropagationType.Simple && propagation.IsPropagationOfType(macro.SrcType, macro.DestType);
    }

    private bool TryGetPropagationFor(MacroInformation macroInformation, out IEnumerable<ICompilerMacroPropagation> propagation)
    {
      propagation = null;

      IFCompilerIntrinsicInstruction macroImplementation;
      try
      {
        // Every gate's description uses selector None and false as its final argument, together
        // with the key's gate and types.
        var compilerMacroInformation = Siemens.Welrator.Safety.Interface.CodeGeneration.CompilerMacroInformation.CreateGateMacro(m_TargetInfo, macroInformation.GateType, MacroSelectorIds.None, macroInformation.SrcType, macroInformation.DestType, false);
        macroImplementation = m_MacroCodeGenerator.GetMacro(compilerMacroInformation);
      }
      catch (NoMacroFoundException)
      {
        // Only NoMacroFoundException is absorbed here. Any other exception from building or
        // fetching the macro reaches the caller, and nothing is cached for that triple.
        macroImplementation = null;
      }
      // A found macro whose Propagations is null also counts as having no propagations.
      propagation = macroImplementation != null ? macroImplementation.Propagations : null;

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
