/*
 * Represents an access to a data-type block and plugs it into the ident framework's checking,
 * merging, copying and visitor handling. The constructor requires temp block access data, marks
 * the business logic as a data-type access and sets the storage ident on the access objects.
 * Validation needs at least one access object before the base checks run. A forced re-check moves
 * the block's interface timestamp forward while the check runs, then puts it back.
 */
using System;
using System.Diagnostics;
using Siemens.Welrator.Lang.Common.DOL;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Access;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.NamedValueTypes.BlockIfDB.DOL;
using Siemens.Welrator.Lang.NamedValueTypes.BlockIfDB.DOLInternal;
using Siemens.Welrator.Lang.PLBlocksBL;
using Siemens.Welrator.Lang.PLBlocksBL.Parse;
using Siemens.Welrator.Lang.Types.DOL.BlockIfDB;
using Siemens.Welrator.Lang.Types.DOL.Ident.TypeIdent;
using Siemens.Welrator.Lang.Types.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.DataTypes;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.IdentManager.Errors;
using Siemens.Welrator.PlcLanguages.PLL.DataDescriptions.MemoryDescriptions;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
  [DebuggerDisplay("[DataTypeAccess] {Name}  refId={RefId}  state={IdentState}")]
  sealed class DataTypeAccess : BlockAccess, IDataTypeAccess
  {
    #region create

    internal DataTypeAccess(TempBlockAccessData tempBlockAccess)
      : base(tempBlockAccess)
    {
      if (tempBlockAccess == null)
      {
        throw new ArgumentNullException("tempBlockAccess");
      }

      IdentBl=IdentBusinessLogics.DataTypeAccess;
      // Because ToTemp also uses this constructor, copies get the storage ident set on their
      // access objects as well.
      SetSimaticStorageIdentAtAccessObjects();
    }
    #endregion


    public IDataTypeBlock GetDataTypeBlock()
    {
      // The as cast yields null when the block ident is not an IDataTypeBlock.
      return GetBlockIdent() as IDataTypeBlock;
    }

    internal override void CheckInternal(bool checkDeep = false)
    {
      // A null array and an empty array are both rejected.
      if (AccessObjects == null || AccessObjects.Length == 0)
      {
        throw new IdentManagerException("DataTypeAccess ident has no valid AccessObjects");
      }

      base.CheckInternal(checkDeep);
    }

    //forces a re-check
    public override bool RecheckIdent(bool eventing)
    {
      DataTypeBlock db = GetDataTypeBlock() as DataTypeBlock;
      if (db == null)
      {
        // False tells the caller that no re-check ran, because the block is not a DataTypeBlock.
        return false;
      }

      DateTime lastModified = db.InterfaceModified;
      // The original value is saved first and written back after the check, so InterfaceModified
      // is unchanged when the method returns true.
      db.InterfaceModified = db.InterfaceModified.AddDays(1);
      if (eventing)
      {
        // Only this branch goes through Check; otherwise CheckInternal runs with its default
        // checkDeep of false.
        Check(false, true);
      }
      else
      {
        CheckInternal();
      }

      db.InterfaceModified = lastModified;
      return true;
    }

    public override IIdent GetIdentToMerge(PathElement[] structurePath, OperandScope scope, AccessModifier modifier)
    {
      return ((Workflow.IdentManager)BaseIdentManagerPrivate).FindDataTypeAccess(structurePath, false, AccessModifier);
    }

    protected override IWelratorStorageInternal ToTemp()
    {
      DataTypeAccess at = new DataTypeAccess(GetTempData() as TempBlockAccessData);
      // The copy shares this ident's manager.
      at.SetIdentManager(BaseIdentManagerPrivate);
      return at;
    }

    public override void Accept(IIdentVisitor tdv)
    {
      // Double dispatch hands the visitor the concrete DataTypeAccess type.
      tdv.Visit_DataTypeAccess(this);
    }
  }
}
