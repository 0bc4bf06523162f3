/*
 * Builds debug information for classic PLC targets in two phases. The base class's pre-compile
 * step calls DoPreBlockCompileProceduresInternal, which gets a fresh block supplier from the
 * factory, attaches the code block to it, and registers one unit creator per FLD, STL or STSCL
 * compile unit, keyed by RefID. After compilation, DoPostBlockCompileProcedures passes each unit's
 * offsets and lengths to those creators and to the supplier. It then writes the supplier's XML
 * together with the ident XML from the shared ident cache. Abort detaches the supplier before the
 * base class aborts the unit creators and unregisters the cache.
 */
using System;
using System.Xml;

using Siemens.Automation.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;

using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.UnitInformationCreator;


namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0
{
  internal class DebugBlockInformationCreatorClassicV12_0 : DebugBlockInformationCreatorBaseV12_0, IDebugBlockInformationCreatorClassic
  {
    // ---------------------------------------------------------------------------------------- //
    #region Lifetime

    public DebugBlockInformationCreatorClassicV12_0(ICodeBlock codeBlock, IDebugInformationFactory debugInformationFactory)
      : base(codeBlock, debugInformationFactory)
    {
    }

    #endregion

    // ---------------------------------------------------------------------------------------- //
    #region Create debug information
    protected override void DoPreBlockCompileProceduresInternal()
    {
      // The cast requires the factory to return the V12_0 classic internal supplier type; any
      // other type throws InvalidCastException.
      m_DebugBlockSupplierClassic = (IDebugBlockSupplierClassicInternalV12_0)DebugInformationFactory.GetNewDebugBlockSupplier();
      m_DebugBlockSupplierClassic.AttachCodeBlock(CodeBlock);
      CreateDebugUnitInformationCreatorForAllCompileUnits();
    }

    /// <remarks>
    /// TT164016_CP1516A_PLCC_MasterControlLoop: For extracting the debug unit information creator login to method needed for easier overwriting.
    /// </remarks>
    protected virtual void CreateDebugUnitInformationCreatorForAllCompileUnits()
    {
      if (CodeBlock.HasCompileUnits)
      {
        foreach (ICompileUnit compileUnit in CodeBlock.CompileUnits)
        {
          IDebugUnitInformationCreator debugUnitInformationCreator = null;

          // Units with any other debug language get no creator, so the lookup in
          // CreateBlockDebugInfo skips them, though they still get a network entry.
          ProgrammingLanguage programmingLanguageForDebugInfo = DebugInformationCommonHelper.GetProgrammingLanguageForDebugInfo(compileUnit);
          switch (programmingLanguageForDebugInfo)
          {
            default:
              break;
            case ProgrammingLanguage.FLD:
            case ProgrammingLanguage.STL:
            case ProgrammingLanguage.STSCL:
              debugUnitInformationCreator = new DebugUnitInformationCreatorFLDAndSTLClassicV12_0(compileUnit, DebugBlockIdentCache, DebugInformationFactory);
              break;
          }

          if (debugUnitInformationCreator != null)
          {
            // Add throws ArgumentException if two compile units share a RefID.
            DebugUnitInformationCreators.Add(compileUnit.RefID, debugUnitInformationCreator);
          }
        }
      }
    }

    /// <summary>
    /// The three arrays are parallel, and position i becomes the network index passed to
    /// AppendNetwork. The offset and length arrays must be at least as long as compileUnits. Null
    /// units are skipped entirely, so network indices can have gaps.
    /// </summary>
    protected bool CreateBlockDebugInfo(ICompileUnit[] compileUnits, int[] mc7OffsetOfCompileUnit, int[] mc7LengthOfCompileUnit)
    {
      for (Int32 i = 0; i < compileUnits.Length; i++)
      {
        ICompileUnit compileUnit = compileUnits[i];
        if (compileUnit != null)
        {
          IDebugUnitInformationCreator debugUnitInformationCreator;
          if (DebugUnitInformationCreators.TryGetValue(compileUnit.RefID, out debugUnitInformationCreator))
          {
            // The cast relies on every registered creator being of this type, which is the only
            // type the registration method above creates; an override that registers other types
            // would throw here.
            DebugUnitInformationCreatorFLDAndSTLClassicV12_0 debugUnitInformationCreatorCastedToFLDAndSTLClassic = (DebugUnitInformationCreatorFLDAndSTLClassicV12_0)debugUnitInformationCreator;
            debugUnitInformationCreatorCastedToFLDAndSTLClassic.IntegrateDebugInformation(compileUnits, mc7OffsetOfCompileUnit, mc7LengthOfCompileUnit);
            // Each unit is integrated, saved and purged in that order before its network is
            // appended.
            debugUnitInformationCreatorCastedToFLDAndSTLClassic.SaveDI(DebugInformationCreatorFLDVersion.V11);
            debugUnitInformationCreatorCastedToFLDAndSTLClassic.Purge();
          }

          Int32 sacStart = mc7OffsetOfCompileUnit[i];
          Int32 lengthUsedForDebugging = mc7LengthOfCompileUnit[i];
          // The end SAC is inclusive: offset 100 with length 20 gives end 100 + 19 = 119, while a
          // length of zero or less makes the end equal the start.
          Int32 sacOffset = (lengthUsedForDebugging > 0) ? lengthUsedForDebugging - 1 : 0;
          m_DebugBlockSupplierClassic.AppendNetwork(i, compileUnit.RefID, sacStart, sacStart + sacOffset, lengthUsedForDebugging);
        }
      }

      // Every path shown here returns true; a false result from an override makes
      // DoPostBlockCompileProcedures throw.
      return true;
    }

    protected override void InitForLanguageConvertWithDebugInfoInternal()
    {
      CreateDebugUnitInformationCreatorForAllCompileUnits();
    }

    public override void DoPostUnitCompileProcedures(ICompileUnit compileUnit)
    {
    }

    public void DoPostBlockCompileProcedures(ICompileUnit[] compileUnits, int[] mc7OffsetOfCompileUnit, int[] mc7LengthOfCompileUnit,
      int mc7OffsetOfLastStatement, int mc7LengthOfLastStatement)
    {
      // Nothing is written if no supplier was created, as after
      // InitForLanguageConvertWithDebugInfo alone.
      if (m_DebugBlockSupplierClassic != null)
      {
        m_DebugBlockSupplierClassic.Reset();

        if (!CreateBlockDebugInfo(compileUnits, mc7OffsetOfCompileUnit, mc7LengthOfCompileUnit))
        {
          throw new DebugInformationException("");
        }

        // Update supplier for usage in statistics tool etc:
        m_DebugBlockSupplierClassic.SetSACOfLastStatement(mc7OffsetOfLastStatement, mc7LengthOfLastStatement);

        // DebugBlockIdentCache comes from the cache that the base pre-compile step creates, so its
        // ident XML is read here before CleanUp unregisters it.
        using (XmlWriter writer = CodeBlock.DebugBlockInformation.WriteToXmlWriter(new Version("13.0.0.1")))
        {
          m_DebugBlockSupplierClassic.WriteXml(writer, DebugBlockIdentCache.IdentXml);
        }

        CleanUp();
      }
    }

    #endregion

    public override void Abort()
    {
      // Detaching drops the supplier's block reference and disposes its ident cache facade; this
      // only happens while it is still attached.
      if ((m_DebugBlockSupplierClassic != null) && (m_DebugBlockSupplierClassic.IsAttachedToCodeBlock))
      {
        m_DebugBlockSupplierClassic.DetachCodeBlock();
      }

      // The base class then aborts every unit creator, clears the dictionary and unregisters the
      // ident cache.
      base.Abort();
    }

    private IDebugBlockSupplierClassicInternalV12_0 m_DebugBlockSupplierClassic;
  }
}
