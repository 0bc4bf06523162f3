/*
 * Produces S7 plus type information and checks call stack limits. GenerateOutput builds OMSp type
 * info only when generation is enabled and the declaration is not an instance DB, then derives
 * download keys from it. If building fails, it adds exactly one compiler message.
 * CheckCallStackUsage limits functions to 64 slot pointers and judges function blocks by the slot
 * usage stored with their offsets.
 */
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Common.Output.AsSSB;
using Siemens.Welrator.Lang.BlockInterface.Compile.OMSp;
using static Siemens.Welrator.Lang.BlockInterface.Compile.OMSp.ConfiguredTypes;
using Siemens.Welrator.Lang.BlockInterface.Core;
using Siemens.Welrator.Lang.BlockInterface.Core.Offsets.MemoryLayout;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
  /// <summary>
  /// Implements a block interface builder for S7 plus.
  /// </summary>
  internal class PlusBlockInterfaceBuilder : BlockInterfaceBuilder
  {
    #region Properties
    private bool GenerateTypeInfo { get; }
    #endregion

    #region ctor
    public PlusBlockInterfaceBuilder(IService service, bool generateTypeInfo) : base(service)
    {
      GenerateTypeInfo = generateTypeInfo;
    }
    #endregion

    #region Overrides of BlockInterfaceBuilder
    internal override void GenerateOutput(CompileResult result)
    {
      if (!GenerateTypeInfo)
        return;

      if (Declaration.IsInstanceDB)
        return;

      result.OMSp = ConfiguredTypes.BuildTypeInfo(Declaration, out var errMsg);
      if (result.OMSp != null)
      {
        result.OMSpTypeInfoDownloadKeys = OMSpTypeInfoDownloadKeys.ValidateOMSpTypeInfo(Declaration, result.OMSp);
      }
      else
      {
        CompilerMessage msg;
        // The message is chosen in this order. An error text from BuildTypeInfo comes first. Next,
        // library blocks or their instance DBs get an invalid-library-element message naming the
        // source block. Next, data blocks get an offsets-missing error for the declaration of
        // their source block, or for the DB itself when there is none. Any other block gets an
        // internal synchronization error.
        if (!errMsg.IsEmpty())
        {
          msg = new CompilerMessage("BL_INT_ERROR", errMsg) { ServiceId = "FeedbackBlocklogic" };
        }
        else if (Declaration.IsLibraryBlockOrIDB)
        {
            msg = new CompilerMessage("MsgInvalidLibElement", GetSourceName());
        }
        else msg = Declaration.BlockTypeFamily == BlockTypeFamily.DATA_BLOCK ? CompilerErrorFactory.CreateOffsetsMissingError(Utilities.GetDeclaration(Declaration.SourceBlockOfIDB) ?? Declaration) : CompilerErrorFactory.CreateInternalError(InternalErrorCodes.OMSpSynchronizationFailed);
        result.Messages.Add(msg);
      }
    }

      private string GetSourceName()
      {
          // For an instance DB this uses the name of its source block, and otherwise the
          // declaration's own name.
          return Declaration.SourceBlockOfIDB?.GetName() ?? Declaration.Name;
      }


      protected override bool CheckCallStackUsage()
    {
      switch (Declaration.BlockTypeFamily)
      {
        case BlockTypeFamily.FUNCTION:
        {
          // The memory layout is computed fresh from the declaration to count slot pointers, so 65
          // or more fails.
          var memoryLayout = new BlockMemoryLayout(Declaration);
          return memoryLayout.SlotPointerCount <= 64;
        }
        case BlockTypeFamily.FUNCTION_BLOCK:
        {
                    var usage = Declaration.RootPart.OffsetStorage.SlotUsage;
                    // When no slot usage is stored, the block counts as within limits.
                    return usage == null || usage.CheckLimits();
        }
        default:
          // Block families other than functions and function blocks are never limited here.
          return true;
      }
    }
    #endregion
  }
}
