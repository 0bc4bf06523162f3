/*
 * Turns each plain tree into instruction blocks and instructions on a coded tree. Build handles
 * the trees in order. For each tree it first requests instruction blocks and creates callables and
 * evaluables for every plain block. It then emits instructions net by net for each code block
 * content, and finally records the cover items the tree uses for its runtime group. The request
 * pass must come first, because the emit pass fetches each instruction block with
 * GetInstructionBlock. Each node is handled in two steps: the node factory maps the node to macro
 * instructions, then a value mapper fills their values through a value builder tied to the current
 * block content.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.Factories;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.Factories;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup
{
  /// <summary>
  /// Builds Graph (instructions and blocks) from given FTree(Represents a .KHP in a .X)
  /// </summary>
  class InstructionsMake : IFInstructionsMake
  {
    readonly INodeInstructionsFactory m_BlFactory;
    readonly IInstructionsMakeFactory m_FInstructionsFactory;
    readonly string m_BlockEndLabelName;
    /// <summary>
    /// Contents already emitted. The set lives as long as this object, so a content reached from
    /// several trees, or from later Build calls, is emitted only once.
    /// </summary>
    readonly HashSet<IPlainSourceBlockContent> m_FinishedPlains;

    /// <summary>
    /// Set when any node of the current content is a LABEL gate, which causes one trailing label
    /// named m_BlockEndLabelName to be appended.
    /// </summary>
    bool m_NeedsEndLablel;
    readonly ICoverDriverCodedTreeRegistration m_CoverDriverCodedTreeRegistration;

    public InstructionsMake(INodeInstructionsFactory blFactory, IInstructionsMakeFactory fInstructionsFactory, string blockEndLabelName,
      ICoverDriverCodedTreeRegistration coverDriverCodedTreeRegistration)
    {
      if (blFactory == null)
      {
        throw new ArgumentNullException(nameof(blFactory));
      }

      if (fInstructionsFactory == null)
      {
        throw new ArgumentNullException(nameof(fInstructionsFactory));
      }

      m_BlFactory = blFactory;
      m_FInstructionsFactory = fInstructionsFactory;
      m_BlockEndLabelName = blockEndLabelName;
      m_CoverDriverCodedTreeRegistration = coverDriverCodedTreeRegistration;
      // Two contents count as equal when their FPlainSourceBlock values are equal, so different
      // content objects for the same source block are treated as duplicates.
      m_FinishedPlains = new HashSet<IPlainSourceBlockContent>(
        new LambdaComparer<IPlainSourceBlockContent>((l, r) => l.FPlainSourceBlock.Equals(r.FPlainSourceBlock),
          plsbc => plsbc.FPlainSourceBlock.GetHashCode()));
    }

    public void Build(IEnumerable<IPlainTree> plainTrees, ICodedTree codedTree)
    {
      if (plainTrees == null)
      {
        throw new ArgumentNullException(nameof(plainTrees));
      }

      if (!plainTrees.Any())
      {
        // An empty sequence is rejected rather than silently producing nothing.
        throw new ArgumentException("Plain trees are empty.");
      }

      foreach (IPlainTree plainTree in plainTrees)
      {
        BuildInstructionBlocks(plainTree, codedTree);
        BuildInstructions(plainTree, codedTree);
        // Runs after both passes for the tree, using that tree's runtime group.
        codedTree.SetUsedCoverItems(plainTree.Runtimegroup, plainTree.UsedFModules, plainTree.UsedFCommunications);
      }
    }

    void BuildInstructionBlocks(IPlainTree plainTree, ICodedTree codedTree)
    {
      AddAllPlains(plainTree, codedTree);
    }

    void AddAllPlains(IPlainTree plainTree, ICodedTree codedTree)
    {
      // Local to one tree, so requests are deduplicated within a tree, including the recursion
      // through multi-instances, but are repeated for the next tree.
      var instructionBlocksOnCodedTree = new HashSet<IFCodeBlock>();
      foreach (IFBlock fBlock in plainTree.GetAllPlainBlocks().Select(t => t.CodedBlock.FBlock))
      {
        if (fBlock is IFInstanceDataBlock instanceDataBlock)
        {
          // An instance data block requests the instruction block of its function block and gets a
          // callable for the instance itself.
          RequestInstructionBlock(instanceDataBlock.FunctionBlock, codedTree, instructionBlocksOnCodedTree);
          codedTree.GetOrCreateCallable(plainTree.Runtimegroup, instanceDataBlock);
        }

        if (fBlock is IFSharedDataBlock sharedDataBlock)
        {
          codedTree.GetOrCreateEvtalinble<IBlockEvtalinble>(sharedDataBlock);
        }

        if (fBlock is IFCodeBlock codeBlock)
        {
          RequestInstructionBlock(codeBlock, codedTree, instructionBlocksOnCodedTree);
          if (IsMainSafetyFC(fBlock.GetFBlockExtension<IFCodedBlock>()))
          {
            // The cast throws unless the coded block is a function block, and Single throws unless
            // it has exactly one instance data block.
            codedTree.GetOrCreateCallable(plainTree.Runtimegroup, ((IFFunctionBlock)fBlock).InstanceDataBlocks.Single());
          }
        }
      }
    }

    bool IsMainSafetyFC(IFCodedBlock coded)
    {
      IFBlock plainBlock = coded.PlainBlock.FBlock;
      // True only when the plain block is a function and some runtime group declares it as its
      // main safety block.
      return plainBlock is IFFunction && coded.FBlock.FCpu.FailsafeProgram.Runtimegroups.Any(t => t.MainBlocks.HasMainSafetyBlock && t.MainBlocks.MainSafetyBlock.Equals(plainBlock));
    }

    void RequestInstructionBlock(IFCodeBlock codeBlock, ICodedTree codedTree, HashSet<IFCodeBlock> codedsWhichHaveRequestedInstructionBlocks)
    {
      // Add returns false for a block already seen, which stops both repeats and cycles. Example:
      // FB A has two multi-instances of FB B, so B is requested once.
      if (codedsWhichHaveRequestedInstructionBlocks.Add(codeBlock))
      {
        foreach (ICompileInterfaceMember member in codedTree
          .RequestIntructionBlockFor(codeBlock, IsGenerationNeeded(codeBlock))
          .CompileInterface
          .GetSection(Section.Static).Children.Where(t => t.AreYouA(DataMemberContext.MultiInstance)))
        {
          // Recurses into every static multi-instance member, so nested instance blocks get
          // instruction blocks too.
          RequestInstructionBlock((IFCodeBlock)member.MultiInstanceBlock, codedTree, codedsWhichHaveRequestedInstructionBlocks);
        }
      }
    }

    bool IsGenerationNeeded(IFCodeBlock codeBlock)
    {
      // Generation is requested only for coded system blocks whose plain code is not know-how
      // protected and locked.
      return (codeBlock.FBlockExtension is IFCodedSystemBlock && !codeBlock.FBlockExtension.IsPlainCodeBlockUserKnowHowProtectedAndLocked);
    }

    void BuildInstructions(IPlainTree plainTree, ICodedTree codedTree)
    {
      foreach (IPlainSourceBlockContent plainSourceBlockContent in plainTree.GetAllCodeBlocksAndSystemPlains())
      {
        if (m_FinishedPlains.Contains(plainSourceBlockContent))
        {
          continue;
        }

        // A fresh value builder is created per content and disposed after it, so value state does
        // not carry over between contents.
        using (IValueBuilder valueBuilderToCurrentPlain = m_FInstructionsFactory
          .CreateValueBuilder(plainSourceBlockContent.FPlainSourceBlock.CodedBlock, plainTree.Runtimegroup, codedTree))
        {
          BuildInstructions(plainSourceBlockContent, codedTree.GetInstructionBlock(plainSourceBlockContent.FPlainSourceBlock.CodedBlock.FBlock),
            valueBuilderToCurrentPlain);
          RegisterUsedFModulesForKhp(plainSourceBlockContent, plainTree.Runtimegroup, codedTree);
          // The content is marked finished only after its instructions and module registration
          // have completed, so a throw leaves it unmarked.
          m_FinishedPlains.Add(plainSourceBlockContent);
        }
      }
    }

    void BuildInstructions(IPlainSourceBlockContent blockContent, IInstructionBlock coded, IValueBuilder valueBuilderToCurrentPlain)
    {
      // Reset for each content, so an end label depends only on this content's nodes.
      m_NeedsEndLablel = false;
      foreach (IFNet fNet in blockContent.Nets)
      {
        if (fNet.StartsWithLabel)
        {
          // The label instruction is added before the net's nodes, so it marks the start of the
          // net.
          BuildLabel(fNet, coded, valueBuilderToCurrentPlain);
        }

        foreach (IFNode fNode in fNet.FNodes)
        {
          if (fNode.GateType == GateType.LABEL)
          {
            m_NeedsEndLablel = true;
          }

          BuildInstructionsFromNode(fNode, coded, valueBuilderToCurrentPlain);
        }
      }

      // At most one end label is appended, after all nets, however many LABEL nodes were seen.
      if (m_NeedsEndLablel)
      {
        IMacroInstruction targetLabel = GetLabelInstruction(coded);
        coded.Add(targetLabel);
        valueBuilderToCurrentPlain.SetValueForLabel(targetLabel, m_BlockEndLabelName);
      }
    }

    void BuildLabel(IFNet fNet, IInstructionBlock coded, IValueBuilder valueBuilderToCurrentPlain)
    {
      var label = fNet.Label;
      IMacroInstruction targetLabel = GetLabelInstruction(coded);
      coded.Add(targetLabel);
      valueBuilderToCurrentPlain.SetValueForLabel(targetLabel, label, fNet.LabelLocation);
    }

    void BuildInstructionsFromNode(IFNode fNode, IInstructionBlock coded, IValueBuilder valueBuilderToCurrentPlain)
    {
      // The first step creates the instructions, and the second fills their values from the node
      // that produced each one.
      IDictionary<IMacroInstruction, IFNode> unmappedValues = GetInstructionsFromNode(fNode, coded);
      MapValuesFromNodeToInstructions(unmappedValues, valueBuilderToCurrentPlain);
    }

    IDictionary<IMacroInstruction, IFNode> GetInstructionsFromNode(IFNode fNode, IInstructionBlock coded)
    {
      return m_BlFactory.CreateNodeInstructionsMapper(fNode, coded).MapNode();
    }

    void MapValuesFromNodeToInstructions(
      IEnumerable<KeyValuePair<IMacroInstruction, IFNode>> instructions, IValueBuilder valueBuilderToCurrentPlain)
    {
      foreach (KeyValuePair<IMacroInstruction, IFNode> valuePair in instructions)
      {
        MapValuesFromNodeToInstruction(valuePair, valueBuilderToCurrentPlain);
      }
    }

    void MapValuesFromNodeToInstruction(
      KeyValuePair<IMacroInstruction, IFNode> valuePair, IValueBuilder valueBuilderToCurrentPlain)
    {
      m_BlFactory.CreateNodeInstructionsValueMapper(valuePair.Value, valuePair.Key, valueBuilderToCurrentPlain).Map();
    }

    IMacroInstruction GetLabelInstruction(IInstructionBlock coded)
    {
      return m_FInstructionsFactory.CreateGateMacroInstruction(FGateType.Label, TypeClass.BOOL, TypeClass.BOOL, coded, true,
        coded.CodedTree.MacroTargetInformation, MacroSelectorIds.None);
    }

    void RegisterUsedFModulesForKhp(IPlainSourceBlockContent plain, IFRuntimegroup runtimegroup, ICodedTree codedTree)
    {
      // Only know-how protected and locked contents register their modules here: every F-module
      // used by any net registers cover schemata and instances on the coded tree.
      if (plain.FPlainSourceBlock.IsPlainCodeBlockUserKnowHowProtectedAndLocked)
      {
        plain.Nets.SelectMany(t => t.UsedFModules).ForEach(t => m_CoverDriverCodedTreeRegistration
          .RegisterCoverSchemataAndInstancesOnCodedTreeFor(t.FModule.GetDriverConceptModule<ICoverModule>(), codedTree, runtimegroup, true));
      }
    }
  }
}
