/*
 * Serializes an ICodedTree, together with the block structure of its CPU, into one .b64 file
 * through Bson64Writer. The output is a nest of objects that each carry __type and __name keys;
 * objects that other parts point at also carry a numeric __refid. Generate first writes the CPU
 * with its administration object, runtime groups, folders and blocks. It then writes the coded
 * tree, whose instruction blocks, call tree and program contexts point back at those objects
 * through small __reference objects. Every object and array is opened by BeginObject or BeginArray
 * and closed by disposing the returned handle, which keeps the writer's nesting balanced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Welrator.Safety.Common.Qualifiers;
using Siemens.Welrator.Safety.Compiler.Common.Conventions;
using Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.FPlugin.CodedTreeExport.BSon64;

namespace Siemens.Welrator.Safety.FPlugin.CodedTreeExport
{
  internal class FailsafeCodedProgramExporter
  {
    /// <summary>
    /// Built in the constructor because it needs the two converters below, which field initializers
    /// have already created by the time the constructor body runs.
    /// </summary>
    private readonly BrivobexMacroConvert m_MacroConvert;
    private readonly IQualifiersConvert m_QualifiersConvert = new QualifiersConvert();
    private readonly ITypedConstantConverter m_TypedConstantConverter = new TypedConstantConverter();
    /// <summary>
    /// Maps each referenced object, by that object's own equality, to its sequence number. This map
    /// is what makes a definition and every later reference to the same object share one __refid.
    /// It is never cleared, so ids keep counting across Generate calls on the same exporter.
    /// </summary>
    private readonly IDictionary<object, long> m_RefIds = new Dictionary<object, long>();
    /// <summary>
    /// Starts at 1, so the first object gets sequence 1 and a written id of 1 * 1874339613; no
    /// written id is ever 0.
    /// </summary>
    private long m_NextRefId = 1;

    public FailsafeCodedProgramExporter()
    {
      m_MacroConvert = new BrivobexMacroConvert(m_QualifiersConvert, m_TypedConstantConverter);
    }

    /// <summary>
    /// Writes the whole export to "&lt;outputPath&gt;/&lt;mode&gt;.b64". For example, mode "full"
    /// gives full.b64. Two top-level objects are written: the CPU first, then the tree. Writing the
    /// CPU first puts each block's __refid on its full definition before the tree refers to it.
    /// </summary>
    public void Generate(ICodedTree codedTree, string outputPath, string mode)
    {
      if (codedTree == null)
        throw new ArgumentNullException("codedTree");
      if (outputPath == null)
        throw new ArgumentNullException("outputPath");
      if (mode == null)
        throw new ArgumentNullException("mode");
      
      // FileInfo.OpenWrite does not truncate an existing file, so any bytes past the new content
      // would survive without the SetLength call below.
      using (var stream = new System.IO.BufferedStream(new System.IO.FileInfo(System.IO.Path.Combine(outputPath, mode + ".b64")).OpenWrite()))
      {
        var writer = new Bson64Writer(stream);
        AddCpu(codedTree.FCpu, writer);
        WriteTree(codedTree, writer);
        // Closes the writer's output after both top-level objects have been written and their own
        // handles disposed.
        writer.End();
        // Trims the file to the bytes just written. This drops the tail of a longer file that was
        // there before.
        stream.SetLength(stream.Position);
      }
    }

    /// <summary>
    /// Writes the coded tree object with four keys in a fixed order. FCpu is written only as a
    /// reference, because its full definition was already written by AddCpu.
    /// </summary>
    private void WriteTree(ICodedTree codedTree, Bson64Writer writer)
    {
      using (BeginObject("ICodedTree", "ICodedTree", null, writer))
      {
        writer.AddKey("FCpu");
        ReferTo(codedTree.FCpu, writer);
        writer.AddKey("InstructionBlocks");
        AddInstructionBlocks(codedTree, writer);
        writer.AddKey("GlobalEvtaLinndCallTree");
        AddGlobalCallsAndAccessTree(codedTree.GlobalAndCallTree, writer);
        writer.AddKey("GlobalFProgramContext");
        AddGlobalFProgramContext(codedTree.GlobalFProgramContext, writer);
        
      }
    }

    private void AddGlobalFProgramContext(IGlobalFProgramContext codedTreeGlobalFProgramContext, Bson64Writer writer)
    {
      // The name carries the block-context count; for three block contexts it is
      // "IGlobalFProgramContext(3)". Count() enumerates the sequence once just for this name.
      using (BeginObject("IGlobalFProgramContext", String.Format("{0}({1})", "IGlobalFProgramContext", codedTreeGlobalFProgramContext.BlockContexts.Count()), null, writer))
      {
        writer.AddKey("Children");
        using (BeginArray(writer))
        {
          foreach (var blockContext in codedTreeGlobalFProgramContext.BlockContexts)
          {
            AddFGlobalFProgramBlockContext(blockContext,codedTreeGlobalFProgramContext, writer);
          }
        }
      }
    }

    /// <summary>
    /// Writes one block context: a reference to its block, the propagation expectation, the
    /// optional data block, and then its call contexts as children. The dbMapping argument is
    /// needed only to look up the data block when the group has a global context.
    /// </summary>
    private void AddFGlobalFProgramBlockContext(IGlobalFProgramBlockContext blockContext, IGlobalFProgramContext dbMapping, Bson64Writer writer)
    {
      using (this.BeginObject("IGlobalFProgramBlockContext", blockContext.BlockContextGroup.Block.Name, null, writer))
      {
        writer.AddKey("Block");
        ReferTo(blockContext.BlockContextGroup.Block, writer);

        // Materialized once so that the array can be passed on as an ICollection to the
        // call-context writer.
        var callContexts = blockContext.CallContexts.ToArray();

        // Takes the signature from the first call context only. It writes 0 when the block context
        // has no call contexts.
        writer.AddKeyValue("PropagationExpectation", blockContext.CallContexts.FirstOrDefault()?.PropagationExpectationSignature ?? 0);
        writer.AddKeyValue("HasGlobalContext", blockContext.BlockContextGroup.HasGlobalContext);
        // DataBlockName and DataBlock are written only for groups with a global context. A reader
        // must treat both keys as optional.
        if (blockContext.BlockContextGroup.HasGlobalContext)
        {
          var dataBlock = dbMapping.GetDataBlockOf(blockContext);
          // Joins both names into one string. For example, block name "DB5" with absolute name "X"
          // gives "DB5[X]".
          writer.AddKeyValue("DataBlockName", dataBlock.BlockName + "[" + dataBlock.AbsoluteName + "]");
          writer.AddKey("DataBlock");
          ReferTo(dataBlock, writer);
        }
        
        writer.AddKey("Children");
        AddGlobalFProgramCallContexts(callContexts, writer);
      }
    }

    /// <summary>
    /// Writes one object per call context. Each object holds the caller number, the local call
    /// number and the flattened calculation context. Its Children array always holds exactly two
    /// objects, read accesses first and jump labels second, and either may have an empty Children
    /// list.
    /// </summary>
    private void AddGlobalFProgramCallContexts(ICollection<IGlobalFProgramCallContext> callContexts, Bson64Writer writer)
    {
      using (BeginArray(writer))
      {
        foreach (var callContext in callContexts)
        {
          using (BeginObject("IGlobalFProgramCallContext", "IGlobalFProgramCallContext", null, writer))
          {
            uint callerNumber;
            callContext.BlockContext.TryGetCallerNumberOf(callContext, out callerNumber);
            writer.AddKeyValue("CallerNumber", callerNumber);
            writer.AddKeyValue("LocalCallNumberOfCallable", callContext.LocalCallNumberOfCallable);
            // An empty prefix makes the sum key plain "calculationContextSum" and leaves the entry
            // strings without a prefix.
            AddCalculationContext(writer, callContext.CalculationContext, "");
            
            writer.AddKey("Children");
            using (BeginArray(writer))
            {
              // Both lists come from the same GlobalFormulaContexts sequence and are split by
              // type. A context that implements neither interface is not written at all.
              WriteGlobalReadAccesseContexts(callContext.GlobalFormulaContexts.OfType<ICalculationReadAccessContext>().ToArray(), writer);
              WriteJumpLabelContexts(callContext.GlobalFormulaContexts.OfType<ICodeRepresentingCaluclationJumpLabelCorrectionContext>().ToArray(), writer);
            }
          }
        }
      }
    }

    /// <summary>
    /// Writes the sum under the prefixed key and every sub-context as one string. Each string is
    /// prefix, value, then debug text and direction in brackets. For example, prefix "ReadContext",
    /// value 5, debug "x" and direction Read give "ReadContext5[x, Read]". The array key itself is
    /// always "calculationContext" without the prefix.
    /// </summary>
    private static void AddCalculationContext(Bson64Writer writer, ICalculationContext calculationContext, string prefix)
    {
      writer.AddKeyValue(prefix + "calculationContextSum", calculationContext.Sum);
      writer.AddKey("calculationContext");
      using (BeginArray(writer))
      {
        foreach (var subCalculationContext in calculationContext.Contexts)
        {
          writer.AddValue(string.Format("{0}{1}[{2}, {3}]", prefix, subCalculationContext.Value, subCalculationContext.Debug, subCalculationContext.DirectionType));
        }
      }
    }

    /// <summary>
    /// Wraps all read-access contexts of one call context in a single "GlobalReadAccesses" object.
    /// Each entry is named by the debug name of its read element.
    /// </summary>
    private void WriteGlobalReadAccesseContexts(ICollection<ICalculationReadAccessContext> globalReadAccesseContexts, Bson64Writer writer)
    {
      using (BeginObject("GlobalReadAccesses", "GlobalReadAccesses", null, writer))
      {
        writer.AddKey("Children");
        using (BeginArray(writer))
        {
          foreach (var calculationContext in globalReadAccesseContexts)
          {
            using (BeginObject("ICalculationReadAccessContext", calculationContext.ReadContextElement.DebugName, null, writer))
            {
              writer.AddKey("Value");
              AddValue(writer, calculationContext.ReadContextElement.Value);
              AddMemoryData(writer, calculationContext);
              writer.AddKeyValue("OperandType", calculationContext.ReadContextElement.OperandType.ToString()
                );
              writer.AddKeyValue("DebugName", calculationContext.ReadContextElement.DebugName);
              
              // The read context and the last written context are told apart only by the prefix on
              // their sums and entry strings.
              AddCalculationContext(writer, calculationContext.ReadContext, "ReadContext");
              AddCalculationContext(writer, calculationContext.LastWrittenContext, "LastWrittenContext");
              // CorrectionValue is computed from the context at export time; it is not read from a
              // stored field.
              writer.AddKeyValue("CorrectionValue", calculationContext.CorrectionValue());
            }
          }
        }
      }
    }
    
    /// <summary>
    /// Same layout as the read-access writer, but each entry is named by its correction read
    /// context's debug text. Each entry flattens four calculation contexts: the correction read and
    /// write contexts, and the last written contexts before and inside the jump label.
    /// </summary>
    private void WriteJumpLabelContexts(ICodeRepresentingCaluclationJumpLabelCorrectionContext[] jumpLabelCorrectionContexts, Bson64Writer writer)
    {
      using (BeginObject("JumpLabelContextsInBlock", "JumpLabelContextsInBlock", null, writer))
      {
        writer.AddKey("Children");
        using (BeginArray(writer))
        {
          foreach (var calculationContext in jumpLabelCorrectionContexts)
          {
            using (BeginObject("ICodeRepresentingCaluclationJumpLabelCorrectionContext", calculationContext.CorrectionReadContext.Debug, null, writer))
            {
              AddMemoryData(writer, calculationContext);
              writer.AddKey("Value");
              AddValue(writer, calculationContext.ReadContextElement.Value);
              writer.AddKeyValue("OperandType", calculationContext.ReadContextElement.OperandType.ToString());
              writer.AddKeyValue("DebugName", calculationContext.ReadContextElement.DebugName);
              AddCalculationContext(writer, calculationContext.CorrectionReadContext, "CorrectionReadContext");
              AddCalculationContext(writer, calculationContext.CorrectionWriteContext, "CorrectionWriteContext");
              AddCalculationContext(writer, calculationContext.LastWrittenContextBeforeJumpLabel, "LastWrittenContextBeforeJumpLabel");
              AddCalculationContext(writer, calculationContext.LastWrittenContextInJumpLabel, "LastWrittenContextInJumpLabel");
              writer.AddKeyValue("CorrectionValue", calculationContext.CorrectionValue());
            }
          }
        }
      }
    }

    /// <summary>
    /// Writes the call tree as one object whose children are the block context groups, in
    /// enumeration order.
    /// </summary>
    private void AddGlobalCallsAndAccessTree(IGlobalAndCallTree codedTreeGlobalAndCallTree,
      Bson64Writer writer)
    {
      // The name includes the group count, for example "IGlobalAndCallTree(2)".
      using (BeginObject("IGlobalEvtaLinndCallTree", String.Format("{0}({1})", "IGlobalEvtaLinndCallTree", codedTreeGlobalAndCallTree.Count()), null, writer))
      {
        writer.AddKey("Children");
        using (BeginArray(writer))
        {
          foreach (var contextGroup in codedTreeGlobalAndCallTree)
          {
            AddBlockContextGroup(contextGroup, writer);
          }
        }
      }
    }

    /// <summary>
    /// Writes one block's group with a reference to the block and two flags. Its Children array
    /// always contains exactly one "Groups" object, which in turn lists the global context groups.
    /// </summary>
    private void AddBlockContextGroup(IBlockContextGroup contextGroup, Bson64Writer writer)
    {
      using (BeginObject("IBlockContextGroup", contextGroup.Block.Name, null, writer))
      {
        writer.AddKey("Block");
        ReferTo(contextGroup.Block, writer);
        writer.AddKeyValue("HasPropagationExpectation", contextGroup.HasPropagationExpectation);
        writer.AddKeyValue("HasGlobalContext", contextGroup.HasGlobalContext);

        writer.AddKey("Children");
        using (BeginArray(writer))
        {
          using (BeginObject("Groups", "Groups", null, writer))
          {
            writer.AddKey("Children");
            using (BeginArray(writer))
            {
              foreach (var globalContextGroup in contextGroup)
              {
                AddGlobalContextGroup(globalContextGroup, writer);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Writes one global context group. The casts are tried in a fixed order and only the first
    /// match adds its specific keys, so a group that implements several of these interfaces is
    /// written as a call context group. A group matching none gets only the type, identifiers and
    /// children.
    /// </summary>
    private void AddGlobalContextGroup(IGlobalContextGroup globalContextGroup, Bson64Writer writer)
    {
      using (BeginObject("IGlobalContextGroup", "IGlobalContextGroup", null, writer))
      {
        var callContextGroup = globalContextGroup as ICallContextGroup;
        var correctionBlockCallContextGroup = globalContextGroup as ICorrectionBlockContextGroup;
        var arrayReferenceContextGroup = globalContextGroup as IArrayReferenceContextGroup;

        writer.AddKeyValue("GlobalContextGroupType", globalContextGroup.GlobalContextGroupType.ToString());

        if (callContextGroup != null)
        {
          writer.AddKeyValue("Callable", GetEvtalinbleItem(callContextGroup.Callable));
          writer.AddKey("CalledCodeBlock");
          ReferTo(callContextGroup.CalledCodeBlock, writer);
          writer.AddKeyValue("LocalCallNumberOfCallable", callContextGroup.LocalCallNumberOfCallable.ToString());
          writer.AddKeyValue("CallNumber", callContextGroup.CallNumber);
          // CalculateFbOffset(0) is applied to the call record and to the propagation record.
          // Either key falls back to 0 when its record is null.
          writer.AddKeyValue("DBDIntOffsetIndex", callContextGroup.CallRecord?.CalculateFbOffset(0) ?? 0);
          writer.AddKeyValue("PropagationOffsetIndex", callContextGroup.PropagationRecord?.CalculateFbOffset(0) ?? 0);
        }
        else if (correctionBlockCallContextGroup != null)
        {
          writer.AddKeyValue("ContainsBlockCalls", correctionBlockCallContextGroup.ContainsBlockCalls);
          writer.AddKeyValue("CorrectionBlockNumber", correctionBlockCallContextGroup.CorrectionBlockNumber);
          writer.AddKeyValue("DBDIntOffsetIndex", correctionBlockCallContextGroup.AccessSubRecord?.CalculateFbOffset(0) ?? 0);
          // Both offsets come from the same access sub-record, at index 0 for the DInt offset and
          // index 1 for propagation. Both are 0 when there is no sub-record.
          writer.AddKeyValue("PropagationOffsetIndex", correctionBlockCallContextGroup.AccessSubRecord?.CalculateFbOffset(1) ?? 0);
        }
        else if (arrayReferenceContextGroup != null)
        {
          writer.AddKey("ArrayValue");
          AddValue(writer, arrayReferenceContextGroup.ArrayValue);
        }

        foreach (var identifier in globalContextGroup.Identifiers)
        {
          // Each identifier becomes its own key, named by its Type and holding its Value.
          writer.AddKeyValue(identifier.Type.ToString(), identifier.Value);
        }

        writer.AddKey("Children");
        using (BeginArray(writer))
        {
          foreach (var contextElement in globalContextGroup)
          {
            AddGlobalContextElement(writer, contextElement);
          }
        }
      }
    }

    /// <summary>
    /// Writes one context element, named by its value's converted qualifier. The element's value,
    /// and any additional value, are written through the shared AddValue, so any call targets
    /// inside them become references.
    /// </summary>
    private void AddGlobalContextElement(Bson64Writer writer, IGlobalContextElement contextElement)
    {
      using (BeginObject("IGlobalContextElement", m_QualifiersConvert.Convert(contextElement.Value.Qualifier), null, writer))
      {
        writer.AddKeyValue("HasDetails", contextElement.HasDetails);
        writer.AddKey("Value");
        AddValue(writer, contextElement.Value);
        writer.AddKeyValue("DebugName", contextElement.DebugName);
        writer.AddKeyValue("NodeType", contextElement.NodeType.ToString());
        writer.AddKeyValue("DirectionType", contextElement.DirectionType.ToString());
        // Writes int.MinValue when the sub-record is null or is not a local access sub-record,
        // which keeps the key present in every element.
        writer.AddKeyValue("AccessSubRecord.Position", (contextElement.AccessSubRecord as IGlobalContextLocalAccessSubRecord)?.Position ?? int.MinValue);
        writer.AddKeyValue("Restrictions", contextElement.Restrictions.ToString());
        AddMemoryData(writer, contextElement);
        writer.AddKeyValue("OperandType", contextElement.OperandType.ToString());
        writer.AddKeyValue("BSignatureDebug", contextElement.BSignatureDebug);
        writer.AddKey("InstanceBSignatures");
        using (BeginArray(writer))
        {
          // The instance signatures are written in enumeration order, and the summed signature
          // follows as a separate key.
          foreach (var sig in contextElement.InstanceBSignatures)
            writer.AddValue(sig);
        }

        writer.AddKeyValue("SummedBSignature", contextElement.SummedBSignature);

        // AdditionalValue is written only when the element reports one, so the key is optional in
        // the output.
        if (contextElement.HasAdditionalValue)
        {
          writer.AddKey("AdditionalValue");
          AddValue(writer, contextElement.AdditionalValue);
        }
      }
    }

    /// <summary>
    /// Checks the two kinds of correction memory independently. An element may therefore get
    /// neither key, one of them, or both.
    /// </summary>
    private void AddMemoryData(Bson64Writer writer, IContainsGlobalContextCorrectionMemory contextElement)
    {
      IGlobalContextCorrectionMemoryInDataBlockArray correctionInDataBlock;
      if (contextElement.TryGetMemory(out correctionInDataBlock))
      {
        writer.AddKeyValue("IGlobalContextCorrectionMemoryInDataBlockArray", correctionInDataBlock.CorrectionIndex);
      }

      IGlobalContextCorrectionMemoryInCcorr cCorr;
      if (contextElement.TryGetMemory(out cCorr))
      {
        writer.AddKeyValue("IGlobalContextCorrectionMemoryInCcorr", GetMemberText(cCorr.CCorrInterfaceMember));
      }
    }

    /// <summary>
    /// Builds a quoted block name followed by dotted parent and member names. Parents are reversed
    /// before joining. For example, block "DB1" with Parents [Inner, Outer] and member "M" gives
    /// "DB1".Outer.Inner.M, with the block name in quotes.
    /// </summary>
    private string GetMemberText(IInterfaceMember member)
    {
      var sb = new StringBuilder();
      sb.Append("\"");
      sb.Append(member.Block.Name);
      sb.Append("\"");
      foreach (var parent in member.Parents.Reverse())
      {
        sb.Append(".");
        sb.Append(parent.Name);
      }
      sb.Append(".");
      sb.Append(member.Name);
      return sb.ToString();
    }

    private void AddValue(Bson64Writer writer, IValue value)
    {
      AddValue(writer, value, this);
    }

    /// <summary>
    /// Public and static, with the exporter passed in explicitly. Code that holds an exporter, such
    /// as the instruction generator given `this`, can then write values into the same id table. The
    /// exporter's qualifier converter supplies the object name.
    /// </summary>
    public static void AddValue(Bson64Writer writer, IValue value, FailsafeCodedProgramExporter exporter)
    {
      if (writer == null)
        throw new ArgumentNullException("writer");
      if (value == null)
        throw new ArgumentNullException("value");
      if (exporter == null)
        throw new ArgumentNullException("exporter");

      using (exporter.BeginObject("IValue", exporter.m_QualifiersConvert.Convert(value.Qualifier), null, writer))
      {
        // The signature and call-value checks are independent. A value implementing both
        // interfaces gets both the BSignatures array and the call keys.
        var anyBSignatureValue = value as IBSignatureValue;
        if (anyBSignatureValue != null)
        {
          writer.AddKey("BSignatures");
          using (BeginArray(writer))
          {
            // Each signature becomes its own object inside the BSignatures array. The using
            // statement has no braces, so it is the whole body of the foreach.
            foreach(var sig in anyBSignatureValue.BSignatures)
            using (BeginObject("IBSignatureValue", sig.SignatureName, null, writer, exporter))
            {
              writer.AddKeyValue("SignatureType", sig.SignatureType.ToString());
              writer.AddKeyValue("TempIndex", sig.TempIndex.ToString());
              writer.AddKeyValue("BSignatureValue", sig.BSignatureValue);
              
              var fixedSignature = sig as IFixedBSignature;
              if (fixedSignature != null)
              {
                writer.AddKeyValue("FixedType", fixedSignature.FixedType.ToString());
              }
            }
          }
        }

        var callValue = value as ICallValue;
        if (callValue != null)
        {
          writer.AddKey("CalledCodeBlock");
          // The called block is written as a reference, which ties it to the block definition
          // written under the CPU.
          ReferTo(callValue.CalledCodeBlock, writer, exporter);
          // The data block and IsCoded keys are written only when the call value has a
          // BlockEvtalinble object. DataBlock additionally requires HasDataBlock.
          if(callValue.BlockEvtalinble != null)
         {
            if (callValue.BlockEvtalinble.HasDataBlock)
            {
              writer.AddKey("DataBlock");
              ReferTo(callValue.BlockEvtalinble.DataBlock, writer, exporter);
            }
            writer.AddKeyValue("IsCoded", callValue.BlockEvtalinble.IsCoded);
          }
        }
      }
    }
    /// <summary>
    /// Builds a text path from the optional data block and multi-instance member. With data block
    /// "I" and multi-instance A.B, the result is "I".A.B with the data block name in quotes;
    /// without a data block it is #A.B; with neither it is an empty string. Unlike GetMemberText,
    /// the parents are joined in their given order.
    /// </summary>
    private string GetEvtalinbleItem(IBlockEvtalinble data)
    {
      StringBuilder builder = new StringBuilder("");
      bool shouldBeDot = false;
      if (data.HasDataBlock)
      {
        builder.Append('"');
        builder.Append(data.DataBlock.Name);
        builder.Append('"');
        shouldBeDot = true;
      }
      if (data.HasMultiInstance)
      {
        // The '#' marks a path that has no data block in front of it. In that case the first name
        // gets no leading dot.
        if (!shouldBeDot)
          builder.Append('#');
        foreach (var interfaceMember in data.MultiInstance.Parents.Concat(new[] { data.MultiInstance }))
        {
          if (shouldBeDot)
            builder.Append('.');
          builder.Append(interfaceMember.Name);
          shouldBeDot = true;
        }
      }
      return builder.ToString();
    }

    /// <summary>
    /// Writes every instruction block of the tree as one array, in the tree's enumeration order.
    /// </summary>
    private void AddInstructionBlocks(ICodedTree codedTree, Bson64Writer writer)
    {
      using (BeginArray(writer))
      {
        foreach (var instructionBlock in codedTree)
        {
          AddInstructionBlock(instructionBlock, writer);
        }
      }
    }

    /// <summary>
    /// Registers the instruction block itself for a __refid, so other output can refer to it.
    /// </summary>
    private void AddInstructionBlock(IInstructionBlock instructionBlock, Bson64Writer writer)
    {
      using (BeginObject("IInstructionBlock", instructionBlock.Name, instructionBlock, writer))
      {
        writer.AddKey("Block");
        ReferTo(instructionBlock.Block, writer);
        writer.AddKeyValue("GenerationNeeded", instructionBlock.GenerationNeeded);
        writer.AddKeyValue("CompileSignature", instructionBlock.CompileSignature);
        writer.AddKeyValue("NeedsCodeDeletion", instructionBlock.NeedsCodeDeletion);
        writer.AddKeyValue("ContainsJumpLabel", instructionBlock.ContainsJumpLabel);

        // BRIVOBEX text is generated only for blocks that need generation, so "sclcode" is optional.
        // "Instructions" and the global access lists are always written.
        if (instructionBlock.GenerationNeeded)
        {
          var builder = new StringBuilder();
          var generator = new ProgramCodeGenerator(m_MacroConvert);
          generator.Accept(builder, instructionBlock);
          writer.AddKeyValue("sclcode", builder.ToString());
        }

        writer.AddKey("Instructions");
        // The instruction generator writes the value for the "Instructions" key directly into the
        // same writer. It receives this exporter so its values and references use the same id
        // table.
        new ProgramInstructionsGenerator(m_MacroConvert, this).Accept(writer, instructionBlock);
        AddGlobalsWithKey(instructionBlock, writer);
      }
    }

    /// <summary>
    /// Writes the two global-access lists, each under its key and wrapped in an object of the same
    /// name.
    /// </summary>
    private void AddGlobalsWithKey(IInstructionBlock instructionBlock, Bson64Writer writer)
    {
      writer.AddKey("GlobalAccesses");
      AddGlobals(writer, "GlobalAccesses", instructionBlock.GlobalAccesses);
      
      writer.AddKey("GlobalAccessesWhichAreFlaggedLocalIdb");
      AddGlobals(writer, "GlobalAccessesWhichAreFlaggedLocalIdb", instructionBlock.GlobalAccessesWhichAreFlaggedLocalIdb);
    }

    private void AddGlobals(Bson64Writer writer, string globalDescription, IEnumerable<IEvtalinbleValue> globals)
    {
      using (BeginObject(globalDescription,globalDescription,null, writer))
      {
        writer.AddKey("Children");
        using (BeginArray(writer))
        {
          foreach (IEvtalinbleValue value in globals)
          {
            AddEvtalinble(value, writer);
          }
        }
      }
    }

    /// <summary>
    /// Each global is written as a named object holding only a reference to its data block.
    /// </summary>
    private void AddEvtalinble(IEvtalinbleValue value, Bson64Writer writer)
    {
      using (BeginObject("IEvtalinbleValue", m_QualifiersConvert.Convert(value.Qualifier), null, writer))
      {
        writer.AddKey("DataBlock");
        ReferTo(value.DataBlock, writer);
      }
    }

    /// <summary>
    /// Writes the CPU with a __refid. Its Children array always has two entries: the administration
    /// object and then the top program block folder.
    /// </summary>
    private void AddCpu(IFCpu fCpu, Bson64Writer writer)
    {
      using (BeginObject("IFCpu", fCpu.Name, fCpu, writer))
      {
        writer.AddKey("Children");
        using (BeginArray(writer))
        {
          AddSae(fCpu.FailsafeProgram, writer);
          AddFolder(fCpu.ProgamBlockFolder, writer);
        }
      }
    }
    /// <summary>
    /// The name is the fixed text "Safety Administration"; the object carries the version and one
    /// child per runtime group.
    /// </summary>
    private void AddSae(IFProgram program, Bson64Writer writer)
    {
      using (BeginObject("IFProgram", "Safety Administration", null, writer))
      {
        writer.AddKeyValue("SafetyVersion", program.SafetyVersion.ToString());
        writer.AddKey("Children");
        using (BeginArray(writer))
        {
          foreach (var rtg in program.Runtimegroups)
          {
            AddRtg(rtg, writer);
          }
        }
      }
    }
    private void AddRtg(IFRuntimegroup fRuntimegroup, Bson64Writer writer)
    {
      // Runtime groups are registered for a __refid. Their main safety block is written as a
      // reference that matches the block's definition in the folder tree.
      using (BeginObject("IFRuntimegroup", fRuntimegroup.RuntimegroupToken, fRuntimegroup, writer))
      {
        writer.AddKeyValue("MaximumCycletime", fRuntimegroup.MaximumCycletime);
        writer.AddKeyValue("WarningCycletime", fRuntimegroup.WarningCycletime);
        writer.AddKeyValue("RuntimegroupID", fRuntimegroup.RuntimegroupID);
        writer.AddKey("MainSafetyBlock");
        ReferTo(fRuntimegroup.MainBlocks.MainSafetyBlock, writer);
      }
    }

    /// <summary>
    /// Walks the folder tree depth-first, registering each folder. Within a folder, its blocks are
    /// written before its subfolders.
    /// </summary>
    private void AddFolder(IFolder folder, Bson64Writer writer)
    {
      using (BeginObject("IFolder", folder.Name, folder, writer))
      {
        writer.AddKey("Children");
        using (BeginArray(writer))
        {
          foreach (var e in folder.AllBlocks)
          {
            AddBlock(e, writer);
          }
          foreach (var f in folder.Folders)
          {
            AddFolder(f, writer);
          }
        }
      }
    }

    /// <summary>
    /// Writes the common keys for every block. Only blocks that are IFBlock get the identity,
    /// signature and know-how flags and the cross-links between plain and coded versions.
    /// </summary>
    private void AddBlock(IOfflineBlockBase block, Bson64Writer writer)
    {
      using (BeginObject("IOfflineBlockBase", block.Name, block, writer))
      {
        var fBlock = block as IFBlock;

        writer.AddKey("Cpu");
        ReferTo(block.Cpu, writer);
        writer.AddKeyValue("IsFailsafe", fBlock != null);
        writer.AddKeyValue("BlockType", block.BlockType.ToString());
        writer.AddKeyValue("BlockNumber", block.BlockNumber);
        writer.AddKeyValue("OriginalBlockName", block.OriginalBlockName);

        // Returning here still ends the object, because the using block disposes the handle on the
        // way out.
        if (fBlock == null)
          return;

        writer.AddKeyValue("Identity.Role", fBlock.FBlockExtension.Role.ToString());
        writer.AddKeyValue("Identity.Origin", fBlock.FBlockExtension.Origin.ToString());
        writer.AddKeyValue("Identity.Group", fBlock.FBlockExtension.Group.ToString());
        writer.AddKeyValue("Identity.Name", fBlock.FBlockExtension.BlockName.ToString());
        writer.AddKeyValue("FunctionalSignature", fBlock.GetSupplement<IBlockSignatureSupplement>().FunctionalSignature.Value);
        writer.AddKeyValue("FunctionalSignature64", fBlock.GetSupplement<IBlockSignatureSupplement>().FunctionalSignature64.Value);
        writer.AddKeyValue("IsPlainCodeBlockUserKnowHowProtectedAndUnLocked", fBlock.FBlockExtension.IsPlainCodeBlockUserKnowHowProtectedAndUnLocked);
        writer.AddKeyValue("IsPlainCodeBlockUserKnowHowProtected", fBlock.FBlockExtension.IsPlainCodeBlockUserKnowHowProtected);
        writer.AddKeyValue("IsPlainCodeBlockUserKnowHowProtectedAndLocked", fBlock.FBlockExtension.IsPlainCodeBlockUserKnowHowProtectedAndLocked);

        var libraryBlock = fBlock.FBlockExtension as IFLibraryBlock;
        writer.AddKeyValue("IFLibraryBlock", libraryBlock != null);
        if (libraryBlock != null)
        {
          writer.AddKeyValue("LibraryPartDisplayName", libraryBlock.LibraryPartDisplayName);
          writer.AddKeyValue("VersionGuid", libraryBlock.VersionGuid.ToString());
          writer.AddKeyValue("TypeGuid", libraryBlock.TypeGuid.ToString());
        }
        
        var plainBlock = fBlock.FBlockExtension as IFPlainBlock;
        writer.AddKeyValue("IFPlainBlock", plainBlock != null);
        if (plainBlock != null && plainBlock.HasCodedBlock)
        {
          writer.AddKey("CodedBlock");
          // The plain and coded versions refer to each other through references. Each link
          // resolves to the other block's definition, which the folder walk writes with its own
          // __refid.
          ReferTo(plainBlock.CodedBlock.FBlock, writer);
        }
        
        var codedBlock = fBlock.FBlockExtension as IFCodedBlock;
        writer.AddKeyValue("IFCodedBlock", codedBlock != null);
        if (codedBlock != null && codedBlock.HasPlainBlock)
        {
          writer.AddKey("PlainBlock");
          ReferTo(codedBlock.PlainBlock.FBlock, writer);
        }
      }
    }

    /// <summary>
    /// Writes null in place of a reference for a missing object. Otherwise it writes a
    /// "__reference" object with a null name. The BeginObject call passes no object to register, so
    /// __refid is written once, by the lines below.
    /// </summary>
    private void ReferTo(object referenceableObject, Bson64Writer writer)
    {
      if (referenceableObject == null)
      {
        writer.AddValue((string)null);
      }
      else
      {
        using (BeginObject("__reference", null, null, writer))
        {
          writer.AddKey("__refid");
          writer.AddValue(GetOrCreateRefId(referenceableObject));
        }
      }
    }

    /// <summary>
    /// Static entry point for code outside this class; it forwards to the instance method so the
    /// exporter's id table is used.
    /// </summary>
    public static void ReferTo(object referenceableObject, Bson64Writer writer, FailsafeCodedProgramExporter exporter)
    {
      if (writer == null)
        throw new ArgumentNullException("writer");
      if (exporter == null)
        throw new ArgumentNullException("exporter");

      exporter.ReferTo(referenceableObject, writer);
    }

    private IDisposable BeginObject(string type, string name, object referenceableObject, Bson64Writer writer)
    {
      return BeginObject(type, name, referenceableObject, writer, this);
    }

    /// <summary>
    /// Opens an object and writes __type, __name and, when an object is given, its __refid. The
    /// returned handle must be disposed to end the object. Every caller does this with a using
    /// block, so the nesting stays balanced even when a method returns early.
    /// </summary>
    public static IDisposable BeginObject(string type, string name, object referenceableObject, Bson64Writer writer
      , FailsafeCodedProgramExporter exporter)
    {
      if (writer == null)
        throw new ArgumentNullException("writer");
      if (exporter == null)
        throw new ArgumentNullException("exporter");

      writer.BeginObject();
      writer.AddKey("__type");
      writer.AddValue(type);
      writer.AddKey("__name");
      writer.AddValue(name);
      if (referenceableObject != null)
      {
        writer.AddKey("__refid");
        writer.AddValue(exporter.GetOrCreateRefId(referenceableObject));
      }
      return new WriterEndDisposable(writer);
    }

    public static IDisposable BeginArray(Bson64Writer writer)
    {
      if (writer == null)
        throw new ArgumentNullException("writer");

      writer.BeginArray();
      return new WriterEndDisposable(writer);
    }

    /// <summary>
    /// Looks up or assigns the next sequence number, then scales it by a fixed factor. Sequences 1,
    /// 2 and 3 become 1874339613, 3748679226 and 5623018839. The same object always yields the same
    /// id within one exporter.
    /// </summary>
    private long GetOrCreateRefId(object obj)
    {
      long refid;
      if (!m_RefIds.TryGetValue(obj, out refid))
      {
        refid = m_NextRefId++;
        m_RefIds[obj] = refid;
      }

      return refid * 1874339613;
    }

    /// <summary>
    /// Each Dispose call ends one object or array on the writer. Each instance must therefore be
    /// disposed exactly once, as the using blocks here do.
    /// </summary>
    private class WriterEndDisposable : IDisposable
    {
      private readonly Bson64Writer m_Writer;

      public WriterEndDisposable(Bson64Writer writer)
      {
        if (writer == null)
          throw new ArgumentNullException("writer");
        m_Writer = writer;
      }

      public void Dispose()
      {
        m_Writer.End();
      }
    }
  }
}
