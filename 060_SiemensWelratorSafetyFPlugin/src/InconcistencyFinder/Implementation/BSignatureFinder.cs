/*
 * Builds a list of B-signature records for the coded safety program by merging signatures stored
 * in precompiled library blocks with coded values found along the runtime call tree.
 * SearchAndCollect sets the order: read library signatures from the program folder and turn them
 * into template entries, walk each runtime group's call tree from its root, then drop the
 * templates. The walk adds propagation expectations, instance signatures and per-member
 * signatures. Every step adds to or removes from the caller's list m_BSignaturesPlc.
 * m_LastCodeBlock carries the block being walked from CalculateValues into AddBSignature and
 * TryTakeLibSignatures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.FPlugin.Forms;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Implementation
{
  internal class BSignatureFinder
  {
    private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
    private readonly ICodedTree m_CodedTree;
    /// <summary>
    /// The caller's list, changed in place; the results reach the caller only through it, since no
    /// method returns them.
    /// </summary>
    private readonly List<BSignature> m_BSignaturesPlc;
    private readonly IIdentifierMappingFactory m_IMF;
    private readonly IDataMemberResolver m_DataMemberResolver = new DataMemberResolver();
    /// <summary>
    /// Visits per coded member over all call paths; a new dictionary is made for each walk and is
    /// only printed.
    /// </summary>
    private Dictionary<ICompileInterfaceMember, int> m_CallCount;
    /// <summary>
    /// Set at the start of every CalculateValues through AddPropagationExpectation; AddBSignature
    /// and TryTakeLibSignatures read it, so it has to be set before they run.
    /// </summary>
    private IFBlock m_LastCodeBlock;

    /// <summary>
    /// Entries with an empty Index come from AddInstanceSignature; every other path gives an Index.
    /// </summary>
    public IEnumerable<BSignature> InstanceBList
    {
      get
      {
        return m_BSignaturesPlc.Where(b=>string.IsNullOrEmpty(b.Index));
      }
    }

    public IEnumerable<BSignature> ExpectationValueList
    {
      get
      {
        return m_BSignaturesPlc.Where(b => !string.IsNullOrEmpty(b.Index) && b.Index.Equals("dnPE_LOCAL"));
      }
    }

    public BSignatureFinder(ICodedTree codedTree, IIdentifierMappingFactory imf, IFailsafeObjectFactory failsafeObjectFactory, List<BSignature> bSignaturesPlc)
    {
      m_FailsafeObjectFactory = failsafeObjectFactory;
      m_CodedTree = codedTree;
      m_BSignaturesPlc = bSignaturesPlc;
      m_IMF = imf;
    }

    /// <summary>
    /// PrepareSignatureList must come before the walk, because TryTakeLibSignatures and the
    /// fallback in AddBSignature look up the templates it adds (block name set, no instance name).
    /// ClearLibSignature must come last, because it removes those templates.
    /// </summary>
    public void SearchAndCollect()
    {
      var mySignatures =
        FindSignatures(m_CodedTree.FCpu.ProgamBlockFolder.BlocksDeep).OrderBy(x => x.Block.Name);
      PrepareSignatureList(mySignatures);
      CollectAllDataFromAllIdbsOverCallTree();
      ClearLibSignature();
    }


    private void CollectAllDataFromAllIdbsOverCallTree()
    {
      this.m_CallCount = new Dictionary<ICompileInterfaceMember, int>();
      foreach (var runtimeGroup in this.m_CodedTree.RuntimeGroups)
      {
        var fob = this.m_CodedTree.GetFob(runtimeGroup);
        // A null call memory marks a root, so CalculateValues reads the root block's own compile
        // interface.
        this.CalculateValues(fob, null);
      }

      foreach (var keyValuePair in this.m_CallCount)
      {
        Console.WriteLine("" + PrintParents(keyValuePair.Key) + (keyValuePair.Key.Name) + " Called: " + keyValuePair.Value);
      }
    }

    private void PrepareSignatureList(IEnumerable<BSignatureFinderResult> mySignatures)
    {
      // Leaves out Instance, PropagationExpectation and IfStructure types and entries with no
      // local constant name. Names ending in "_T" or containing "CACHE" are dropped only when the
      // type is exactly "NotExistingPlainVariable".
      foreach (var signature in mySignatures.Where(s => !new[] { "Instance", "PropagationExpectation", "IfStructure" }.Any(s.SignatureType.Contains) && !string.IsNullOrEmpty(s.LocalConstantName) && (!s.Name.EndsWith("_T") && !s.Name.Contains("CACHE") || !s.SignatureType.Equals("NotExistingPlainVariable"))))
      {
        var myBSignature = new BSignature();
        // Takes the text before the first space and removes a trailing "_C", so "speed_C x" gives
        // "speed".
        myBSignature.VariableName = signature.Name.Split(' ')[0];
        myBSignature.VariableName = myBSignature.VariableName.EndsWith("_C")
          ? myBSignature.VariableName.Substring(0, myBSignature.VariableName.LastIndexOf("_C", StringComparison.Ordinal))
          : myBSignature.VariableName;
        var localSplit = signature.LocalConstantName.Split('_');
        // Index is the last two underscore parts, so "blk_speed_L_B" gives "L_B". A constant name
        // with no underscore makes the index -1 and throws IndexOutOfRangeException.
        myBSignature.Index = localSplit[localSplit.Length - 2] + '_' + localSplit[localSplit.Length - 1];
        myBSignature.Name = signature.LocalConstantName;
        // When Name has more than a separator beyond index plus variable, the variable is cut
        // again from its first match up to "_Index". For example, "x_speed_max_L_B" (15) with
        // "speed" (5) and "L_B" (3) gives 7 > 2, start 2 and length 9, so "speed_max".
        if ((myBSignature.Name.Length - myBSignature.Index.Length - myBSignature.VariableName.Length) > 2)
        {
          int variableNameStart = myBSignature.Name.IndexOf(myBSignature.VariableName, StringComparison.Ordinal);
          myBSignature.VariableName = myBSignature.Name.Substring(variableNameStart, myBSignature.Name.Length - variableNameStart - 1 - myBSignature.Index.Length);
        }
        myBSignature.Value = signature.Value;
        myBSignature.BlockName = signature.Block.BlockName;
        if (!string.IsNullOrEmpty(myBSignature.Name) && !string.IsNullOrEmpty(signature.Name) &&
            !string.IsNullOrEmpty(myBSignature.Index) && !myBSignature.VariableName.StartsWith("If"))
        {
          m_BSignaturesPlc.Add(myBSignature);
        }
      }
    }

    /// <summary>
    /// Pairs each persisted signature of each precompiled library block with the block of its
    /// descriptor.
    /// </summary>
    private IEnumerable<BSignatureFinderResult> FindSignatures(IEnumerable<IOfflineBlockBase> blocks)
    {
      return from t in blocks.Where(IsPreCompiledLibraryBlock)
             from c in this.m_FailsafeObjectFactory.Create<IPersistedSignatureDescriptorDeterminer>(t).AllSignatures
             select new BSignatureFinderResult(c.SignatureDescriptor.DescriptorDeterminer.Block, c);
    }

    /// <summary>
    /// Removes the library templates: an Index other than "dnPE_LOCAL", a block name and no
    /// instance name. Per-instance copies, propagation expectations and instance entries stay.
    /// </summary>
    private void ClearLibSignature()
    {
      m_BSignaturesPlc.RemoveAll(b =>
        !String.IsNullOrEmpty(b.Index) && !b.Index.Equals("dnPE_LOCAL") && !string.IsNullOrEmpty(b.BlockName) &&
        string.IsNullOrEmpty(b.InstanceName));
    }

    private void PrintParameterForABlockEvtalinble(IBlockEvtalinble instanceBlockCallable)
    {
      this.PrintParameters(instanceBlockCallable.CompileInterfaceMembers.Children);
    }

    /// <summary>
    /// Walks down recursively. An instance member ending in "_C" goes into that instance's own
    /// interface, and a struct goes into its children. A coded leaf ("_C" suffix, or a static array
    /// element holding "_C[") becomes a B-signature when the global context has a last written
    /// state for it.
    /// </summary>
    private void PrintParameters(IEnumerable<ICompileInterfaceMember> compileInterfaceMembers)
    {
      foreach (ICompileInterfaceMember interfaceMember in compileInterfaceMembers)
      {
        if (interfaceMember.AreYouA(DataMemberContext.Instance))
        {
          if (interfaceMember.Name.EndsWith("_C")) this.PrintParameterForABlockEvtalinble(this.m_CodedTree.GetEvtalinbleFor<IBlockEvtalinble>(interfaceMember));
        }
        else if (interfaceMember.AreYouA(DataMemberContext.Struct))
          this.PrintParameters(interfaceMember.Children);
         else
         {
           var s = PrintParents(interfaceMember) + interfaceMember.Name;
           if (interfaceMember.Name.EndsWith("_C") ||
               (interfaceMember.DataMemberContext == DataMemberContext.StaticVariable &&
                interfaceMember.Name.Contains("_C[")))
           {
             // SingleOrDefault throws if the member has more than one last written state across
             // all contexts.
             var tuple = this.m_CodedTree.GlobalFProgramContext.ContextStates.SelectMany(t => t.LastWrittenStates)
               .SingleOrDefault(t =>
                 t.Item1.CompileIntefaceMember.Equals(interfaceMember));
             if (tuple == null)
             {
               s += " no init!";
             }
             else
             {
               s = s + " Init-Value = " + tuple.Item2.Sum;
               AddBSignature(tuple.Item1.CompileIntefaceMember, tuple.Item2.Sum);
             }
           }
           else
           {
             s += " no coded!";
           }
         }
      }
    }

    /// <summary>
    /// Block name, then parents from outermost to innermost, each followed by '.'. For example,
    /// block DB1 with parents s1 then s2 gives "DB1.s1.s2.".
    /// </summary>
    private string PrintParents(ICompileInterfaceMember cim)
    {
      string s = "";
      if (cim.HasBlock)
      {
        s += cim.Block.Name;
        s += '.';
      }
      foreach (var c in cim.Parents.Reverse())
      {
        s += c.Name;
        s += '.';
      }

      return s;
    }

    /// <summary>
    /// Returns the instance path and gives the variable name, with array parents left out. Block
    /// "B" and member "speed_C" give "B" and "speed". With multi-instance parent "inst", the
    /// variable becomes "inst.speed". Under one array parent, "val_C[3]" becomes "val_3". Two array
    /// parents switch multiLevel back off.
    /// </summary>
    private string PrintFullMember(ICompileInterfaceMember cim, out string varName)
    {
      string s = "";
      var instancePosition = -1;
      var multiLevel = false;
      if (cim.HasBlock)
      {
        s += cim.Block.Name + '.';
      }
      foreach (ICompileInterfaceMember cimParent in cim.Parents.Reverse())
      {
        if (cimParent.DataMemberContext == DataMemberContext.MultiInstance && instancePosition == -1)
        {
          // Marks where the first multi-instance parent begins; the returned instance path ends
          // just before it.
          instancePosition = s.Length; ;
        }
        if (cimParent.DataMemberContext != DataMemberContext.Array)
          s += cimParent.Name + '.';
        else
          multiLevel = !multiLevel;
      }
      if (instancePosition == -1)
      {
        // With no multi-instance parent, the split falls after the block prefix. A member with no
        // block and no parents gives position 0, and the final Substring throws.
        instancePosition = s.Length;
      }
      s += cim.Name;

      if (multiLevel)
      {
        varName = s.Substring(instancePosition, s.Length - 1 - instancePosition);
        varName = varName.Replace("_C[", "_");
      }
      else
      {
        // Removing the last two characters strips the "_C" suffix, as in "speed_C" to "speed".
        varName = s.Substring(instancePosition, s.Length - 2 - instancePosition);
      }
      return s.Substring(0, (instancePosition - 1));
    }

    /// <summary>
    /// Depth-first walk of one call path. All member work for a block happens before the call loop,
    /// because recursion leaves m_LastCodeBlock at the last callee visited. With instance memory,
    /// this call also reads accesses to shared data blocks. No visited set is kept, so every path
    /// to a block is walked again.
    /// </summary>
    private void CalculateValues(IInstructionBlock calledBlock, IBlockEvtalinble callMemory)
    {
      this.AddPropagationExpectation((IFBlock) calledBlock.Block);
      if (callMemory == null)
        this.PrintParametersOverCalls(calledBlock.CompileInterface.Children);
      else
      {
        this.PrintParametersOverCalls(callMemory.CompileInterfaceMembers.Children);
        foreach (IEvtalinbleValue evtalinbleValue in calledBlock.GlobalAccesses.Where(t =>
          t.CompileIntefaceMember.HasBlock && t.CompileIntefaceMember.Block is IFSharedDataBlock))
        {
          ICompileInterfaceMember interfaceMember = evtalinbleValue.CompileIntefaceMember;
          var s = PrintParents(interfaceMember) + interfaceMember.Name;
          if (interfaceMember.Name.EndsWith("_C"))
          {
            var tuple = this.m_CodedTree.GlobalFProgramContext.ContextStates.SelectMany(t => t.LastWrittenStates).SingleOrDefault(t => t.Item1.CompileIntefaceMember.Equals(interfaceMember));
            // With no last written state, the first registered undetermined context for the member
            // gives the value instead.
            if (tuple == null)
            {
              var covalue = this.m_CodedTree.GlobalFProgramContext.ContextStates
                .SelectMany(t => t.RegisteredUndeterminedContexts)
                .FirstOrDefault(t => t.Item2.CompileIntefaceMember.Equals(interfaceMember));
              if (covalue == null)
              {
                s += " no init!";
              }
              else
              {
                s = s + " Read-Value = " + covalue.Item1.Sum;
                AddBSignature(covalue.Item2.CompileIntefaceMember, covalue.Item1.Sum);
              }
            }
            else
            {
              s = s + " Init-Value = " + tuple.Item2.Sum;
              AddBSignature(tuple.Item1.CompileIntefaceMember, tuple.Item2.Sum);
            }

            int storageValue;
            // TryGetValue leaves 0 for a new key, so the first visit stores 1.
            this.m_CallCount.TryGetValue(interfaceMember, out storageValue);
            this.m_CallCount[interfaceMember] = storageValue + 1;
          }
          else
            s += " no coded!";
        }
      }
      foreach (var call in calledBlock.Calls.Where(t => t.HasCallable))
      {
        if (call.Callable.HasMultiInstance && call.Callee.Block is IFBlock)
        {
          // A multi-instance resolves against the caller's memory, so this branch needs
          // callMemory; from a runtime group root it is null and the call is skipped.
          if (callMemory == null)
            continue;
          var instanceCim = m_DataMemberResolver.Resolve<ICompileInterfaceMember>(
            callMemory.CompileInterfaceMembers, call.Callable.MultiInstance);
          var blockEvtalinbleWithIdb = this.m_CodedTree.GetEvtalinbleFor<IBlockEvtalinble>(instanceCim);
          CalculateValues(call.Callee, blockEvtalinbleWithIdb);
        }
        else if (calledBlock.Block is IFBlock && call.Callee.Block is IFBlock)
        {
          // Records the caller's signature for this instance before going down into the callee
          // with the callable as its memory.
          AddInstanceSignature((IFBlock)calledBlock.Block, call.Callable);
          CalculateValues(call.Callee, call.Callable);
        }
      }
    }

    /// <summary>
    /// Top-level instance members are skipped here because the call loop in CalculateValues reaches
    /// them. Struct members go through PrintParameters.
    /// </summary>
    private void PrintParametersOverCalls(IEnumerable<ICompileInterfaceMember> compileInterfaceMembers)
    {
      foreach (var interfaceMember in compileInterfaceMembers)
      {
        if (!interfaceMember.AreYouA(DataMemberContext.Instance))
        {
          if (interfaceMember.AreYouA(DataMemberContext.Struct))
            this.PrintParameters(interfaceMember.Children);
          else
          {
            var s = PrintParents(interfaceMember) + interfaceMember.Name;
            if (interfaceMember.Name.EndsWith("_C"))
            {
              var tuple = this.m_CodedTree.GlobalFProgramContext.ContextStates.SelectMany(t => t.LastWrittenStates).SingleOrDefault(t => t.Item1.CompileIntefaceMember.Equals(interfaceMember));
              if (tuple == null)
              {
                s += " no init!";
                if (IsPreCompiledLibraryBlock(m_LastCodeBlock))
                {
                  // A zero sum in a library block makes AddBSignature add only template copies,
                  // and nothing if no template matches.
                  AddBSignature(interfaceMember, 0);
                }
              }
              else
              {
                s = s + " Init-Value = " + tuple.Item2.Sum;
                AddBSignature(tuple.Item1.CompileIntefaceMember, tuple.Item2.Sum);
              }

              int storageValue;
              this.m_CallCount.TryGetValue(interfaceMember, out storageValue);
              this.m_CallCount[interfaceMember] = storageValue + 1;
            }
            else
              s += " no coded!";
          }
        }
      }
    }

    /// <summary>
    /// Output members get index "F_B" with OutputLength mapping, and all others get "L_B" with
    /// InputLength, giving names such as "speed_L_B". Members of shared data blocks skip the value
    /// lookup, so they keep the default Value and no BlockName.
    /// </summary>
    private void AddBSignature(ICompileInterfaceMember cim, long sum)
    {
      var myBSignature = new BSignature();
      var isN = cim.Section == Section.Output;
      myBSignature.Index = isN ? "F_B" : "L_B";
      string varName;
      myBSignature.InstanceName = PrintFullMember(cim, out varName);
      myBSignature.VariableName = varName;
      myBSignature.Name = myBSignature.VariableName + "_" + myBSignature.Index;
      if (!(cim.Block is IFSharedDataBlock))
      {
        if (IsPreCompiledLibraryBlock(m_LastCodeBlock))
        {
          // Once template copies are added, or the sum is zero, nothing more is added for this
          // member.
          if (TryTakeLibSignatures(myBSignature.InstanceName, myBSignature.VariableName, sum) || sum == 0) return;
        }

        try
        {
          myBSignature.Value = m_IMF.CreateBSignatureMapping(cim,
                                isN
                                  ? FailsafeFixedBSignatureType.OutputLength
                                  : FailsafeFixedBSignatureType.InputLength).GetOrCreateBSignature().BSignatureValue;
        }
        catch (Exception)
        {
          // If the mapping throws, the value falls back to a template of the current block with
          // the same variable name. Without one, nothing is added.
          Console.WriteLine($"B's of: {m_LastCodeBlock.Name} => {myBSignature.VariableName} = {sum}");
          var theOne =
            m_BSignaturesPlc.FirstOrDefault(
              b => !string.IsNullOrEmpty(b.Index)
                   && b.VariableName.Equals(myBSignature.VariableName)
                   && m_LastCodeBlock.Name.Equals(b.BlockName)
                   && string.IsNullOrEmpty(b.InstanceName)
                   );
          if (theOne != null)
          {
            myBSignature.Value = theOne.Value;
            myBSignature.Name = theOne.Name;
            myBSignature.Index = theOne.Index;
          }
          else
            return;
        }

        myBSignature.BlockName = m_LastCodeBlock.Name;
      }

      // Offset and NoBI are set in every case except "dnONE_Q_POS" in a block whose name starts
      // with "F_PS_INOUT_S" and whose instance name has no '.'.
      if (!varName.Equals("dnONE_Q_POS") || !m_LastCodeBlock.Name.StartsWith("F_PS_INOUT_S") || myBSignature.InstanceName.Contains("."))
      {
        myBSignature.NoBI = true;
        // Offset is the observed sum minus the mapped value, e.g. sum 1000 and value 940 give 60;
        // when the mapping threw, Value comes from the matching library entry.
        myBSignature.GlobalOffset = (sum - myBSignature.Value);
      }

      // Leaves out duplicates that match on Index, Name and InstanceName.
      if (!m_BSignaturesPlc.Exists(b =>
        !String.IsNullOrEmpty(b.Index) && !String.IsNullOrEmpty(b.InstanceName) && b.Index.Equals(myBSignature.Index) &&
        b.Name.Equals(myBSignature.Name) && b.InstanceName.Equals(myBSignature.InstanceName)
      ))
      {
        m_BSignaturesPlc.Add(myBSignature);
      }
    }

    /// <summary>
    /// Copies each template of the current block with this variable name onto the instance. When
    /// the sum is non-zero, a second copy carries NoBI and the offset. The copies are gathered and
    /// added after the loop, since adding to the list while it is being enumerated would throw.
    /// Returns true if any copy was added.
    /// </summary>
    private bool TryTakeLibSignatures(string instanceName, string varName, long sum)
    {
      List<BSignature> bSignaturesForAdding = new List<BSignature>();
      foreach (var bSignature in m_BSignaturesPlc.Where(b =>
         !String.IsNullOrEmpty(b.Index) && !b.Index.Equals("dnPE_LOCAL") && !string.IsNullOrEmpty(b.BlockName) &&
        b.BlockName.Equals(m_LastCodeBlock.Name) && b.VariableName.Equals(varName) && string.IsNullOrEmpty(b.InstanceName)))
      {
        var libSignature = new BSignature();
        libSignature.VariableName = bSignature.VariableName;
        libSignature.Index = bSignature.Index;
        libSignature.InstanceName = instanceName;
        libSignature.Name = bSignature.Name;
        libSignature.Value = bSignature.Value;
        libSignature.BlockName = bSignature.BlockName;
        // The duplicate check compares against the copy's instance name, so copies for an
        // instance are added only once.
        if (!m_BSignaturesPlc.Exists(b =>
              !String.IsNullOrEmpty(b.Index) && !String.IsNullOrEmpty(b.InstanceName) && b.Index.Equals(bSignature.Index) &&
              b.Name.Equals(bSignature.Name) && b.InstanceName.Equals(libSignature.InstanceName)
              ))
        {
          bSignaturesForAdding.Add(libSignature);
          if (sum != 0)
          {
            libSignature = new BSignature();
            libSignature.VariableName = bSignature.VariableName;
            libSignature.Index = bSignature.Index;
            libSignature.InstanceName = instanceName;
            libSignature.Name = bSignature.Name;
            libSignature.Value = bSignature.Value;
            libSignature.BlockName = bSignature.BlockName;
            libSignature.NoBI = true;
            libSignature.GlobalOffset = (sum - libSignature.Value);
            bSignaturesForAdding.Add(libSignature);
          }
        }
      }
      m_BSignaturesPlc.AddRange(bSignaturesForAdding);
      return bSignaturesForAdding.Count > 0;
    }

    /// <summary>
    /// Keeps at most one "dnPE_LOCAL" entry per plain block name. Any exception is swallowed, so a
    /// failure just leaves the entry out.
    /// </summary>
    private void AddPropagationExpectation(IFBlock codeBlock)
    {
      try
      {

        // Set before the existence check, so the current block is updated even when the method
        // returns early.
        m_LastCodeBlock = TryGetPlainBlock(codeBlock) ?? codeBlock;
        var blockName = m_LastCodeBlock.Name;
        string index = "dnPE_LOCAL";
        if (m_BSignaturesPlc.Exists(b =>
              !string.IsNullOrEmpty(b.BlockName) &&
              (b.BlockName.Equals(blockName) && !String.IsNullOrEmpty(b.Index) && b.Index.Equals(index))
            ))
        {
          // No new BS. 
          return;
        }

        var result = new BSignature();
        result.Index = index;
        result.VariableName = result.Name = "_" + result.Index;
        var isPropagation = blockName.StartsWith("F_SENDDP") || blockName.StartsWith("F_RCVDP");
        // F_SENDDP and F_RCVDP blocks map with (2, 0); all others map with (0, the block's 64-bit
        // functional signature).
        result.Value = m_IMF.CreateBSignaturePropagationMapping(codeBlock,
            isPropagation ? 2 : 0, isPropagation ? 0 : m_LastCodeBlock.GetSupplement<IBlockSignatureSupplement>().FunctionalSignature64.Value)
          .GetOrCreateBSignature()
          .BSignatureValue;
        result.BlockName = blockName;
        m_BSignaturesPlc.Add(result);
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Name and InstanceName are the plain name of the called data block, the value comes from the
    /// caller and callable mapping, and BlockName is the caller's plain name.
    /// </summary>
    private void AddInstanceSignature(IFBlock callingCd, ICallable callable)
    {
      var newSignature = new BSignature();
      var calleeCodeBlock = TryGetPlainBlock(callable.DataBlock) ?? callable.DataBlock;
      newSignature.Name = newSignature.InstanceName = calleeCodeBlock.Name;
      newSignature.Value = m_IMF.CreateBSignatureMapping(callingCd, callable, 0).GetOrCreateBSignature().BSignatureValue;
      var callingCdPlain = TryGetPlainBlock(callingCd);
      if (callingCdPlain == null)
      {
        callingCdPlain = callingCd;
      }
      if (callingCdPlain != null)
      {
        newSignature.BlockName = callingCdPlain.Name;
        // Adds the entry only when none has the same value, an empty index, the same instance and
        // the same block.
        if (!this.m_BSignaturesPlc.Exists(b => b.Value == newSignature.Value && String.IsNullOrEmpty(b.Index) &&
            b.InstanceName.Equals(newSignature.InstanceName) && b.BlockName.Equals(newSignature.BlockName)
            ))
          this.m_BSignaturesPlc.Add(newSignature);
      }
    }

    /// <summary>
    /// False for null and for anything that is not an IFBlock with library origin.
    /// </summary>
    private bool IsPreCompiledLibraryBlock(IOfflineBlockBase block)
    {
      var plainBlock = block as IFBlock;
      return (plainBlock != null) && (plainBlock.FBlockExtension.Origin == BlockOrigin.PreCompiledLibrary);
    }

    /// <summary>
    /// Returns the plain block for a coded block that has one, the block itself for a coded block
    /// without one, and null for non-coded blocks. Callers use "??" to fall back to the block they
    /// passed in.
    /// </summary>
    private IFBlock TryGetPlainBlock(IFBlock callingCd)
    {
      if (callingCd.HasBlockExtension && callingCd.FBlockExtension is IFCodedBlock)
      {
        var plainCodedBlockExtension = callingCd.GetFBlockExtension<IFCodedBlock>();
        if (plainCodedBlockExtension.HasPlainBlock)
        {
          return plainCodedBlockExtension.PlainBlock.FBlock;
        }
        return callingCd;
      }
      return null;
    }
  }
}
