/*
 * Copies an F-program's global context into plain serializable objects. It walks the block
 * contexts, their call contexts, and each call context's formula contexts, call links, calls and
 * jump-label correction links. Map is the only public entry point. Each private Create method
 * builds one serializable node from one interface object and adds its children with Add, in the
 * order the source enumerates them. The whole context is passed down so call links can look up the
 * data block of their called block context.
 */
namespace Siemens.Welrator.Safety.FPlugin.CodedTreeExport.ContextTreeExport
{
  using System;
  using System.Runtime.CompilerServices;

  using Siemens.Welrator.Safety.Common.Qualifiers;
  using Siemens.Welrator.Safety.Compiler.Plus.AutomaticCodeGenerator;
  using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData;
  using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
  using Siemens.Welrator.Safety.Compiler.Plus.Messages;
  using Siemens.Welrator.Safety.Interface.FOM;
  using Siemens.Welrator.Safety.Interface.Trees.Coded;
  using Siemens.Welrator.Safety.Interface.Trees.Std;
  using Siemens.Welrator.Safety.Utilities.FOMLink;

  /// <summary>
  /// Besides the qualifier converter it holds no state, and mapping does not modify it.
  /// </summary>
  internal class GlobalFProgramContextSerializationMapper
  {
    /// <summary>
    /// Returns a new container with one block entry per block context, in the order BlockContexts
    /// yields them. An empty context gives an empty container.
    /// </summary>
    public SerializableGlobalFProgramContext Map(IGlobalFProgramContext globalFProgramContext)
    {
      var convertedContext = new SerializableGlobalFProgramContext();
      foreach (var globalFProgramBlockContext in globalFProgramContext.BlockContexts)
      {
        convertedContext.Add(CreateSerializableGlobalFProgramBlockContext(globalFProgramBlockContext, globalFProgramContext));
      }

      return convertedContext;
    }

    private SerializableGlobalFProgramBlockContext CreateSerializableGlobalFProgramBlockContext(
      IGlobalFProgramBlockContext globalFProgramBlockContext,
      IGlobalFProgramContext globalFProgramContext)
    {
      // Both names are read from the same block object behind the block context group.
      var convertedBlockContext = new SerializableGlobalFProgramBlockContext
                                    {
                                      BlockName = globalFProgramBlockContext.BlockContextGroup.Block.Block.Name,
                                      BlockAbsoluteName = globalFProgramBlockContext.BlockContextGroup.Block.Block.BlockAbsoluteName
                                    };

      foreach (var globalFProgramCallContext in globalFProgramBlockContext.CallContexts)
      {
        convertedBlockContext.Add(CreateSerializableGlobalFProgramCallContext(globalFProgramCallContext, globalFProgramContext));
      }

      return convertedBlockContext;
    }

    /// <summary>
    /// This method converts the IGlobalFProgramCallContext to the SerializableGlobalFProgramCallContext.
    /// </summary>
    /// <returns>The converted FProgramCallContext.</returns>
    private SerializableGlobalFProgramCallContext CreateSerializableGlobalFProgramCallContext(
      IGlobalFProgramCallContext globalFProgramCallContext,
      IGlobalFProgramContext globalFProgramContext)
    {
      // The bool result is discarded, so CallNumber is formatted from the out value either way.
      globalFProgramCallContext.BlockContext.TryGetCallerNumberOf(globalFProgramCallContext, out uint callNumber);
      // PropagationExpectation and CalculationContextDebug are copied as they are. The two call
      // numbers and the calculation sum are formatted as strings.
      var convertedContext = new SerializableGlobalFProgramCallContext
                               {
                                 CallNumber = callNumber.ToString(),
                                 PropagationExpectation = globalFProgramCallContext.PropagationExpectationSignature,
                                 LocalCallNumberOfCallable = globalFProgramCallContext.LocalCallNumberOfCallable.ToString(),
                                 CalculationContextDebug = globalFProgramCallContext.CalculationContext.Debug,
                                 CalculationContextSum = globalFProgramCallContext.CalculationContext.Sum.ToString()
                               };

      // Children are added in five passes by kind: formula contexts, calls with global context,
      // calls with propagations only, plain calls, then jump-label correction links.
      foreach (var readAccessContext in globalFProgramCallContext.GlobalFormulaContexts)
      {
        convertedContext.Add(CreateSerializableCalculationFormulaContext(readAccessContext));
      }

      foreach (var callLink in globalFProgramCallContext.CallsWithGlobalContext)
      {
        convertedContext.Add(CreateSerializableGlobalFProgramCallLink(callLink, globalFProgramContext));
      }

      foreach (var globalFProgramWithPropagation in globalFProgramCallContext.CallsWithPropagationsOnly)
      {
        convertedContext.Add(CreateGlobalFProgramCallWithPropagation(globalFProgramWithPropagation));
      }

      foreach (var globalFProgramCall in globalFProgramCallContext.CallsWithoutPropagationAndWithoutGlobalContext)
      {
        // These calls carry nothing else, so only the called block's name is added, as a string.
        convertedContext.Add(globalFProgramCall.BlockContext.BlockContextGroup.Block.Name);
      }

      foreach (var globalFProgramJumpLabelCorrectionLink in globalFProgramCallContext.GlobalJumpLabelCorrectionLinks)
      {
        convertedContext.Add(CreateSerializableGlobalFProgramJumpLabelCorrectionLink(globalFProgramJumpLabelCorrectionLink));
      }

      return convertedContext;
    }

    private SerializableGlobalFProgramWithPropagation CreateGlobalFProgramCallWithPropagation(
      IGlobalFProgramCallWithPropagation globalFProgramCallWithPropagation)
    {
      // The called block context is recorded by its block name, together with its propagation
      // expectation index.
      return new SerializableGlobalFProgramWithPropagation
               {
                 OfCalledBlockContext = globalFProgramCallWithPropagation.CalledBlockContext.BlockContextGroup.Block.Name,
                 GlobalContextDbPropagationExpectationIndex = globalFProgramCallWithPropagation.GlobalContextDbPropagationExpectationIndex
               };
    }

    private SerializableCalculationFormulaContext CreateSerializableCalculationFormulaContext(
      ICodeRepresentingCalculationFormulaContext readAccessContext)
    {
      // CorrectionValue is computed by a method on the context and formatted as a string.
      // DirectionTypes holds the direction type's ToString text.
      var convertedContext = new SerializableCalculationFormulaContext
                               {
                                 DebugName = readAccessContext.ReadContextElement.DebugName,
                                 CorrectionValue = readAccessContext.CorrectionValue().ToString(),
                                 DirectionTypes = readAccessContext.ReadContextElement.DirectionType.ToString()
                               };

      // Only memory held in a data-block array contributes a correction index. Other memory kinds
      // add nothing to DataMemberCorrectionIndices here.
      if (readAccessContext.TryGetMemory<IGlobalContextCorrectionMemoryInDataBlockArray>(out var globalContextCorrectionMemoryInDataBlockArray))
      {
        convertedContext.DataMemberCorrectionIndices.Add(globalContextCorrectionMemoryInDataBlockArray.CorrectionIndex);
      }

      readAccessContext.TryGetMemory<IGlobalContextCorrectionMemoryInCcorr>(out var _);

      return convertedContext;
    }

    private SerializableGlobalFProgramCallLink CreateSerializableGlobalFProgramCallLink(
      IGlobalFProgramCallLink callLink,
      IGlobalFProgramContext globalFProgramContext)
    {
      // DbLink is the name of the data block that globalFProgramContext assigns to the called
      // block context. The caller number becomes a string, and the two indices are assigned
      // without conversion.
      var convertedCallLink = new SerializableGlobalFProgramCallLink
                                {
                                  DbLink = globalFProgramContext.GetDataBlockOf(callLink.CalledBlockContext).BlockName,
                                  OfCalledBlockContext = callLink.CalledBlockContext.BlockContextGroup.Block.Name,
                                  GlobalContextDbDIntOffsetIndex = callLink.GlobalContextDbDIntOffsetIndex,
                                  GlobalContextDbPropagationExpectationIndex = callLink.GlobalContextDbPropagationExpectationIndex,
                                  CallerNumber = callLink.CallerNumber.ToString()
                                };

      return convertedCallLink;
    }

    private SerializableGlobalFProgramJumpLabelCorrectionLink CreateSerializableGlobalFProgramJumpLabelCorrectionLink(
      IGlobalFProgramJumpLabelCorrectionLink globalFProgramJumpLabelCorrectionLink)
    {
      // The label name and the block-calls flag come from the correction block context group, and
      // the three indices come from the link itself.
      var convertedCorrectionLink = new SerializableGlobalFProgramJumpLabelCorrectionLink
                                      {
                                        CorrectionBlockNumberIndex = globalFProgramJumpLabelCorrectionLink.CorrectionBlockNumberIndex,
                                        CorrectionDbNumberIndex = globalFProgramJumpLabelCorrectionLink.CorrectionDbNumberIndex,
                                        CorrectionStartOffsetInDbIndex = globalFProgramJumpLabelCorrectionLink.CorrectionStartOffsetInDbIndex,
                                        CorrectionLabelName = globalFProgramJumpLabelCorrectionLink.CorrectionBlockContextGroup.CorrectionLabelName,
                                        ContainsBlockCalls = globalFProgramJumpLabelCorrectionLink.CorrectionBlockContextGroup.ContainsBlockCalls
                                      };

      // Data block entries are added before data member entries.
      foreach (var correctionDataBlockEntry in globalFProgramJumpLabelCorrectionLink.CorrectionDataBlockEntries)
      {
        convertedCorrectionLink.Add(CreateSerializableCorrectionDataBlockEntry(correctionDataBlockEntry));
      }

      foreach (var correctionDataMemberEntry in globalFProgramJumpLabelCorrectionLink.CorrectionDataMemberEntries)
      {
        convertedCorrectionLink.Add(CreateSerializableCorrectionDataMemberEntry(correctionDataMemberEntry));
      }

      return convertedCorrectionLink;
    }

    private SerializableCorrectionDataBlockEntry CreateSerializableCorrectionDataBlockEntry(
      ICorrectionDataBlockEntry correctionDataBlockEntry)
    {
      var convertedEntry = new SerializableCorrectionDataBlockEntry
                             {
                               DataBlockName = correctionDataBlockEntry.DataBlock.Name,
                               IsEnabled = correctionDataBlockEntry.IsEnabled
                             };

      // FirstDataMemberEntry is treated as a head whose own values are not exported, so conversion
      // starts at its NextEntry. A head without a next entry leaves the list empty.
      if (correctionDataBlockEntry.FirstDataMemberEntry.HasNextEntry)
      {
        ICorrectionDataMemberEntry dataMemberEntry = correctionDataBlockEntry.FirstDataMemberEntry.NextEntry;
        convertedEntry.Add(CreateSerializableCorrectionDataMemberEntry(dataMemberEntry));
        // Follows the chain until an entry reports no successor. For head → A → B, A is added
        // before the loop and B inside it.
        while (dataMemberEntry.HasNextEntry)
        {
          dataMemberEntry = dataMemberEntry.NextEntry;
          convertedEntry.Add(CreateSerializableCorrectionDataMemberEntry(dataMemberEntry));
        }
      }

      return convertedEntry;
    }

    private SerializableCorrectionDataMemberEntry CreateSerializableCorrectionDataMemberEntry(ICorrectionDataMemberEntry dataMemberEntry)
    {
      // The global value's qualifier goes through the qualifier converter, and the correction
      // value is computed and formatted as a string.
      var convertedEntry =
        new SerializableCorrectionDataMemberEntry
          {
            EvtalinbleValue = m_QualifiersConvert.Convert(dataMemberEntry.GlobalValue.Qualifier),
            CorrectionValue = dataMemberEntry.CorrectionValue.CorrectionValue().ToString(),
            IsEnabled = dataMemberEntry.IsEnabled
          };

      return convertedEntry;
    }

    /// <summary>
    /// Created once per mapper and reused for every data member entry.
    /// </summary>
    private readonly IQualifiersConvert m_QualifiersConvert = new QualifiersConvert();
  }
}
