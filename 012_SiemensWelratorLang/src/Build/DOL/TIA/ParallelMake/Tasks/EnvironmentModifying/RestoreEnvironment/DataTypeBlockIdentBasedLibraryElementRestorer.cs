/*
 * For a block's data type and FB type idents that have no compiled block logic, copies the
 * matching library element version back into the PLC. Each version GUID becomes a library element
 * version id, and the copy goes through the target's PLC library. Any invalid id or failed copy
 * marks the block with the changed-interface make level.
 */
using System;
using System.Linq;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.EnvironmentModifying.RestoreEnvironment
{
  internal class DataTypeBlockIdentBasedLibraryElementRestorer : IEnvironmentRestorer
  {
    public void Restore(IBlockInfo blockInfo, ICompileLogger compileLogger)
    {
      if (blockInfo == null)
      {
        throw new ArgumentNullException(nameof(blockInfo));
      }

      if (compileLogger == null)
      {
        throw new ArgumentNullException(nameof(compileLogger));
      }

      var success = true;
      var identManager = (IIdentManager)blockInfo.IECPLObject.IdentManager;
      var enumerateIdents = identManager.EnumerateIdents<ITypeOperand>();

      var dataTypesWithoutBL = enumerateIdents.Where(ident => ident is IDataTypeBlock || ident is IFBTBlock);
      foreach (var dataTypeWithoutBl in dataTypesWithoutBL)
      {
        var varTypeBlBlockCompiled = dataTypeWithoutBl.GetBlockBL();
        // Types that already have compiled block logic are skipped.
        if (varTypeBlBlockCompiled == null)
        {
          var id = new PlcLibElementVersionId(dataTypeWithoutBl.VersionGUID);
          if (id.IsValid)
          {
            var element = identManager.Target.GetTargetInfo()?.PlcLibrary.CopyToPlc(id, null);
            // The &= keeps any earlier failure. A null target info also yields null here and
            // counts as a failure.
            success &= element != null;
          }
          else
          {
            success = false;
          }
        }
      }

      // When every copy succeeds, the block's make level is left untouched.
      if (!success)
      {
        blockInfo.SetMakeLevel(Model.Structures.MakeLevel.ChangedInterfaceNeeded);
      }

    }
  }
}
