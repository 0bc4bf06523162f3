using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature;
using Siemens.Welrator.Lang.CheckImpl;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Compiler.Plus.CalleeList
{
  /////////////////////////////////////////////////////////////////////////
  // START OF CALLEE LIST CHECKER
  /////////////////////////////////////////////////////////////////////////
  /// <summary>
  /// Static class for Callee list check of all plus complex blocks
  /// </summary>
  internal static class CalleeListChecker
  {
    /////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Check if the callee list of all plus code blocks is consistent
    /// </summary>
    /////////////////////////////////////////////////////////////////////////
    public static MakeState CheckCalleeListOfPlusCodeBlocks(
      IMakeSelection selection,
      IMakeLogging logger)
    {
      if (selection == null)
      {
        throw new ArgumentNullException("selection");
      }

      if (logger == null)
      {
        throw new ArgumentNullException("logger");
      }

      var lookUp = new LookupBlocksByTypeAndNumber(selection);

      StringBuilder errorMatches = new StringBuilder();

      foreach (IPlusCodeBlock block in lookUp.CodeBlocks)
      {
        // Protected blocks that are out of date are skipped because their callee list cannot be
        // trusted. SDB blocks are checked even in that state.
        if (MakeUtilities.IsS7ObjectProtectedOutOfDate(block) && (block.Kind != BlockKind.SDB))
        {
          continue;
        }

        // A consistent block has its inconsistency marker cleared, so a block that was flagged on
        // an earlier run gets unflagged.
        if (CheckCalleeList(block, lookUp.GetSignature))
        {
          block.CoreObject.SetIECPLExpandoData("CalleeList_IsInconsistent", null);
          continue;
        }

        if (block.Kind == BlockKind.PRG)
        {
          // A program block with a stale callee list resets the program-wide library version
          // marker.
          ICoreObject progInfo = block.PLC.ProgramInfo;
          if (progInfo != null)
          {
            progInfo.SetIECPLExpandoData("LastLibVersionChange", null);
          }
        }

        // Know-how protected blocks cannot simply be invalidated. They are flagged out of date
        // instead, and their make body is disabled.
        if (block.IsKnowHowProtectionActive(false))
        {
          // Mark the object as out of date in order to show the unsafe state of that object in know how protetectio editor
          // TIALANG-30501 [KHP][Coexistence] KHP editor should report as inconsistent in library version coexistence cases
          block.CoreObject.SetIECPLExpandoData("KHP_OutOfDate", true);
          block.BuildInfo.SetMakeBody(false);
        }
        else
        {
          block.CurrentChangeState = ChangeState.INVALID;
        }

        // The marker is set on both paths, protected or not, so the editor can report the block
        // either way.
        block.CoreObject.SetIECPLExpandoData("CalleeList_IsInconsistent", true);

        // build message and continue to hunt errors
        errorMatches.Append(block.GetExtendedName()).Append("; ");
      }

      // All failing blocks are collected first, so one error names every one of them instead of
      // stopping at the first.
      if (errorMatches.Length > 0)
      {
        // The third argument holds the names joined as "A; B; ".
        return logger.LogError("BL_COMPILE_BLOCK_CALLEELIST_IS_INCONSISTENT", null, errorMatches);
      }

      return MakeState.OK;
    }

    /////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Check the callee list of a block. 
    /// Inconsistency cannot be persisted. Should be called after compilation
    /// </summary>
    /////////////////////////////////////////////////////////////////////////
    public static bool CheckCalleeList(IPlusCodeBlock block)
    {
      // A null block counts as consistent, so callers need no guard.
      if (block == null)
        return true;

      // This path asks the PLC lookup live on every entry and does not use the cache built for a
      // whole selection.
      return CheckCalleeList(block, (type, number) => GetSignature(block.PLC.Lookup, type, number));
    }

    /////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Check the callee list of a block. 
    /// Inconsistency cannot be persisted. Should be called after compilation
    /// </summary>
    /////////////////////////////////////////////////////////////////////////
    private static bool CheckCalleeList(IPlusCodeBlock block, Func<BlockClass, ushort, ulong?> blockByAddressFinder)
    {
      // The entries come in stored order, and the method check below relies on that order.
      IList<CalleeListEntry> calleeListEntries =
        AddInfoManager.DisassembleCalleeList(block);
      bool checkResult = CheckCalleeListEntries(block, calleeListEntries, blockByAddressFinder);

      return checkResult;
    }

    internal static ulong? GetSignature(IBlockLookup lookup, BlockClass type, ushort number)
    {
      var blocks = lookup.FindBlocksByAddress(type, number);

      // Both a missing block and an ambiguous number (two or more blocks) yield null, which the
      // caller treats as a failed check.
      if (blocks.Count != 1)
      {
        return default(ulong?);
      }

      IMemoryLayoutSignature signature = CalleeListImpl.GetMemorySignatureService(blocks[0].CoreObject);

      if (signature == null)
      {
        return default(ulong?);
      }

      // Classes, DBs, UDTs and global DBs compare their structure signature. All other types
      // compare their caller signature.
      var result = UseStructureModified(type) ? signature.StructureSignature.SignatureValue : signature.CallerSignature.SignatureValue;
      return result;
    }

    internal static bool CheckCalleeListEntries(
      IPlusCodeBlock block,
      IList<CalleeListEntry> calleeListEntries,
      Func<BlockClass, ushort, ulong?> blockByAddressFinder)
    {
      int index = 0;
      /////////////////////////////////////////////////////////////////////////
      // For each callee list entry:
      // Find the corresponding block in the compile working set.
      // Check that the current signature of the block is equal 
      // to the callee signature of the entry.
      /////////////////////////////////////////////////////////////////////////
      foreach (CalleeListEntry calleeListEntry in calleeListEntries)
      {
        // Entries whose operand type maps to NotAllowed or BRIVOBEX are skipped without a check.
        BlockClass blockType = BlockUtilities.OperandTypeToBlockType(calleeListEntry.BlockType);

        switch (blockType)
        {
          case BlockClass.NotAllowed:
          case BlockClass.BRIVOBEX:
            // these blocks are not supported in the plus scope
            index++;
            continue;
        }

        ulong blockSignature;
        if (blockType == BlockClass.IMethod)
        {
          // A method entry is followed by an entry for its class. The class entry gives the class
          // number, and the method entry's own BlockNumber indexes into that class's MethodBlocks.
          CalleeListEntry classEntry = calleeListEntries[index + 1];
          var possibleClasses = block.PLC.Lookup.FindBlocksByAddress(BlockClass.Cls, classEntry.BlockNumber);
          // A class number that matches no class, or more than one, fails the whole block.
          if (possibleClasses.Count != 1)
          {
            Trace("Class for callee {0} not found!", classEntry);
            // block with id classEntry.Operand does not exists, check fails
            return false;
          }

          IClassBlock instanceClassBlock = (IClassBlock)possibleClasses[0];
          IMethodBlock method = instanceClassBlock.MethodBlocks[(int)calleeListEntry.BlockNumber];

          IMemoryLayoutSignature signature = CalleeListImpl.GetMemorySignatureService(method.CoreObject);
          if (signature == null)
          {
            Trace("Callee {0} lookup fails!", calleeListEntry);
            return false;
          }

          // Methods always compare the caller signature, never the structure signature.
          blockSignature = signature.CallerSignature.SignatureValue;
        }
        else
        {
          // When the finder is the cache lookup, a duplicated type and number yields null here, so
          // the block fails.
          var signature = blockByAddressFinder(blockType, calleeListEntry.BlockNumber);
          if (signature == null)
          {
            var blocksTest = block.PLC.Lookup.FindBlocksByAddress(blockType, calleeListEntry.BlockNumber);
            Trace("Callee {0} lookup fails!", calleeListEntry);
            return false;
          }

          blockSignature = signature.Value;
        }

        // A single mismatched entry ends the check. The remaining entries are not examined.
        if (calleeListEntry.Signature != blockSignature)
        {
          var blocksTest = block.PLC.Lookup.FindBlocksByAddress(blockType, calleeListEntry.BlockNumber);
          Trace("Callee {0} is inconsistent!", calleeListEntry);
          return false;
        }

        index++;
      }

      return true;
    }


    /// <summary>
    /// This must agree with the switch in RetrieveBlockSignatures so that cached and live
    /// signatures are of the same kind.
    /// </summary>
    private static bool UseStructureModified(BlockClass type)
    {
      // we use the structure signature for classes, dbs, udts and global dbs
      switch (type)
      {
        case BlockClass.Cls:
        case BlockClass.CallableDB:
        case BlockClass.IDB:
        case BlockClass.UDT:
        case BlockClass.GlobalCallableDB:
          return true;
        default:
          return false;
      }
    }

    /////////////////////////////////////////////////////////////////////////
    // END OF CALLEE LIST CHECKER
    /////////////////////////////////////////////////////////////////////////

    /// <summary>
    /// Fetches the memory layout signature of an object on first use
    /// </summary>
    private class SignatureHost
    {
      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="coreObject">The <see cref="T:ICoreObject"/></param>
      public SignatureHost(ICoreObject coreObject)
      {
        this.m_CoreObject = coreObject;
      }

      /// <summary>
      /// The <see cref="ulong"/> calleeSignature value 
      /// </summary>
      public ulong CalleeSignature
      {
        get
        {
          return GetMemorySignature().CallerSignature.SignatureValue;
        }
      }

      public ulong StructureSignature
      {
        get
        {
          return GetMemorySignature().StructureSignature.SignatureValue;
        }
      }

      private IMemoryLayoutSignature GetMemorySignature()
      {
        // The null test also means a service that returned null is asked again on the next read.
        if (this.m_MemoryLayoutSignature == null)
          this.m_MemoryLayoutSignature = CalleeListImpl.GetMemorySignatureService(this.m_CoreObject);

        return this.m_MemoryLayoutSignature;
      }

      private readonly ICoreObject m_CoreObject;
      private IMemoryLayoutSignature m_MemoryLayoutSignature;
    }

    internal sealed class LookupBlocksByTypeAndNumber
    {
      public LookupBlocksByTypeAndNumber(
        IMakeSelection selection)
      {
        // The capacities are only starting sizes. Both collections grow as needed.
        this.m_Cache = new Automation.Basics.Collections.Generic.PEDictionary<uint, ulong?>(1024);
        this.m_CodeBlocks = new List<ICoreObject>(256);

        this.RetrieveBlockSignatures(selection);
      }

      public IEnumerable<IPlusCodeBlock> CodeBlocks
      {
        // Only core objects that map to plus code blocks are yielded. Other objects are dropped
        // silently.
        get { return this.m_CodeBlocks.ToIECPLObject().OfType<IPlusCodeBlock>(); }
      }
      /// <summary>
      /// Determins the CalleeListSignature of the specified Block
      /// </summary>
      /// <param name="selection">targeted selection for build process</param>
      private void RetrieveBlockSignatures(IMakeSelection selection)
      {
        var target = selection.PLC.ControllerTarget;
        var cts = target.Context;

        // SFC and SFB blocks are excluded in the query itself, so they never enter the cache or
        // the code block list.
        var queryString = "USING Siemens.Automation.ObjectFrame " +
          " USING Siemens.Welrator.Lang.Model.Blocks USING Siemens.Welrator.Lang.Model.Idents USING Siemens.Welrator.Lang.Model.Structures USING Siemens.Welrator.Lang.Model.OOP " +
          "SELECT block.ID, block.IGeneralBlockSourceData.BlockType, block.IGeneralBlockSourceData.Number, block.IGeneralBlockSourceData.CompileArtifacts, " +
          "block.ITimestampData.StructureModified, block.ITimestampData.ParameterModified, block.ICoreTypeObjectAttributes.VersionId" +
          " FROM OBJECTS (" + target.GetObjectType().FullName + ") target, " +
          " target->SWObjectsBelongingToMe<CodeBlockData,DataBlockData,UserTypeData,FunctionBlockTemplateData> block" +
          " WHERE block.IGeneralBlockSourceData.BlockType <> Enum(BlockType.SFC)" +
          "   AND block.IGeneralBlockSourceData.BlockType <> Enum(BlockType.SFB)";

        var query = cts.CreateQuery(queryString);
        // The column indexes below follow the SELECT order: 0 ID, 1 BlockType, 2 Number, 3
        // CompileArtifacts, 6 VersionId.
        using (var resultReader = cts.ExecuteValueQuery(query, new[] { target }, GenericAccessMode.Read, ReaderBehavior.UnlockObjects))
        {
          while (resultReader.Read())
          {
            var blockId = (ObjectId)resultReader[0];
            var blockType = (BlockClass)resultReader[1];
            // The boxed value is an int, so it must be unboxed as int before narrowing. Unboxing
            // straight to ushort would throw InvalidCastException.
            var number = (ushort)(int)resultReader[2];
            var isCodeBlock = ((ChangeState)resultReader[3]) == ChangeState.MODIFIED;
            // A non-empty VersionId marks an element that may exist in several versions at the
            // same time.
            var hasParameterModified = ((Guid)resultReader[6]) != Guid.Empty; // for type coexistence
            var signatureHost = new SignatureHost(cts.LookupInstance(blockId));


            ulong? checkSignature;
            ICoreObject current = null;
            switch (blockType)
            {
              // all use 'StructureModified'
              case BlockClass.CallableDB:
              case BlockClass.IDB:
              case BlockClass.UDT:
              case BlockClass.Cls:
              case BlockClass.GlobalCallableDB:
              {
                checkSignature = signatureHost.StructureSignature;
                break;
              }

              case BlockClass.InstructionDB:
              {
                checkSignature = signatureHost.CalleeSignature;
                break;
              }

              default:
              {
                // check if the block is a codeblocks that is part of the current compile selection
                if (isCodeBlock)
                {
                  current = cts.LookupInstance(blockId);
                  if (selection.InSelection(current))
                  {
                    m_CodeBlocks.Add(current);
                  }
                }

                checkSignature = signatureHost.CalleeSignature;

                break;
              }
            }

            var cachingKey = new RId2(blockType, number);
            // dlls could use the same callee/Signature/memoryLayout
            if (m_Cache.ContainsKey(cachingKey))
            {
              // The current object is non-null only for modified code blocks found in the default
              // branch, so data blocks and UDTs always take the ambiguous path on duplicates.
              if (hasParameterModified && (current != null) && (IsInsideSafetyLibFolder(current)))
              {
                if (m_Cache[cachingKey] != checkSignature
                && IsLibElementInUse(current, selection.PLC.Services.Get<IIdentManagerProgramXRef>()))
                {
                  m_Cache[cachingKey] = checkSignature;
                }

              }
              else
              {
                m_Cache[cachingKey] = default(ulong?);
              }
            }
            else
            {
              m_Cache[cachingKey] = checkSignature;
            }
          }
        }
      }

      private static bool IsLibElementInUse(ICoreObject block, IIdentManagerProgramXRef imXref)
      {
        var version = block.GetLinkedObject(CoreObject.IsDerivedFrom);
        // An element counts as in use if any usage of the instruction proxy it is derived from
        // exists.
        return imXref.DetermineUsagesOfInstructionProxy(version).Any();
      }
      /// <summary>
      /// Returns true if containing SafetyResourcesFolder as parent
      /// </summary>
      /// <param name="libElement"></param>
      private static bool IsInsideSafetyLibFolder(ICoreObject libElement)
      {
        var parent = libElement.GetParent();
        var subtype = parent.GetCoreSubtype();

        // Only the direct parent is tested, not any folder further up.
        return subtype == "SafetyResourcesFolder";
      }


      /// <summary>
      /// Get the signature of the block from the cache. Returns null if it's not available in the cache.
      /// </summary>
      /// <param name="type"></param>
      /// <param name="number"></param>
      /// <returns>Block signature or null</returns>
      public ulong? GetSignature(BlockClass type, ushort number)
      {
        ulong? val;
        var cachingKey = new RId2(type, number);
        // Both an absent key and a key that was marked ambiguous return null.
        if (m_Cache.TryGetValue(cachingKey, out val))
        {
          return val;
        }

        return default(ulong?);
      }

      /// <summary>
      /// don't use it to fill the production wcfg.
      /// </summary>
      private List<ICoreObject> m_CodeBlocks;

      /// <summary>
      /// dictionary that is storing the callee signatures for fast lookup
      /// </summary>
      private Automation.Basics.Collections.Generic.PEDictionary<uint, ulong?> m_Cache;
    }


    /// <summary>
    /// In non-DEBUG builds the calls to this method are removed, and their arguments are not
    /// evaluated.
    /// </summary>
    [Conditional("DEBUG")]
    [ExcludeFromCodeCoverage]
    private static void Trace(string format, params object[] args)
    {
      // Without arguments the text is written as is, so braces in it are not treated as format
      // items.
      string message = (args == null || args.Length == 0) ? format : string.Format(format, args);
      System.Diagnostics.Trace.WriteLine(message);
    }
  }
}
