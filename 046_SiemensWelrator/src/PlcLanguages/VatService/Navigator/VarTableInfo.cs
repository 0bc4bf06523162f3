/*
 * Collects the header data of a watch or force table and its lines into a read-only object and
 * decides whether the table is consistent. Lines are read through the factory while the ident
 * manager is in register mode, and the consistency check runs on the ident check results inside
 * that same registration scope. The lines are exposed once as ILineInfo and once as an array of
 * the device-side IVarLineInfo.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.Utilities;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Model.Blocks;
using IVarTableInfo = Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices.IVarTableInfo;
using IVarLineInfo = Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices.IVarLineInfo;
using Siemens.Welrator.Lang.VAT.DOL.Navigator;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;

namespace Siemens.Welrator.PlcLanguages.VatService.Navigator
{
  internal class VarTableInfo : ITableInfo, IVarTableInfo
  {
    public string Name { get; }

    public string Comment { get; }

    public string TableType { get; }

    private IEnumerable<ILineInfo> Lines { get; }

    public bool IsConsistent { get; }

    public ObjectId CoreobjectId { get; }

    IEnumerable<ILineInfo> ITableInfo.Lines
    {
      get { return Lines; }
    }

    public string Author { get; }

    public string Created { get; }

    public string LastChanged { get; }

    public string MonOptLevel { get; }

    public long WebServerProperties { get; }
    
    /// <summary>
    /// Each line is cast to IVarLineInfo, and a line that does not implement it makes ToArray throw
    /// InvalidCastException.
    /// </summary>
    IVarLineInfo[] IVarTableInfo.Lines
    {
      get
      {
        // A new array is built on each access.
        var result = Lines.Cast<IVarLineInfo>().ToArray();
        return result;
      }
    }

    internal VarTableInfo(
      // used to get refIds of operand, user input and VATLine
      IVarTableStorage storage,
      // used to get idents for RefIds
      IIdentManager identManager,
      // used to pass through for DisplayName in AutoImportUseCase
      ObjectId watchTableCoreObjectId,
      // used to read lines
      IVarLineInfoFactory varLineInfoFactory,
      // used to load business logic objects from CoreObjects
      IIecplBusinessLogicFacade businessLogicFacade)
    {
      // The table type is only ever "Force" or "Watch", chosen by IsForceTable.
      if (storage.IsForceTable)
      {
        TableType = "Force";
      }
      else
      {
        TableType = "Watch";
      }

      Name = storage.Name;
      Author = storage.Author;
      // Created and LastChanged keep the default ToString rendering of the stored values.
      Created = storage.Created.ToString();
      LastChanged = storage.LastChanged.ToString();
      CoreobjectId = watchTableCoreObjectId;

      Comment = storage.GetCommentOfDefaultLanguage();
      MonOptLevel = storage.MonitorOptimizeLevel.ToString();

      WebServerProperties = storage.WebServerProperties;

      // The registration scope covers both reading the lines and checking the idents, and it ends
      // when the using block disposes the object that Register returns.
      using (identManager.Register(IdentManagerRegisterMode.Register))
      {
        Lines = varLineInfoFactory.ReadLines(storage, identManager);

        IsConsistent = IsVarTableConsistent(identManager, businessLogicFacade);
      }
    }

    /// <summary>
    /// Returns true when CheckIdents gives null or no result matches the filter, and false as soon
    /// as one ident is judged inconsistent.
    /// </summary>
    private bool IsVarTableConsistent(IIdentManager identManager, IIecplBusinessLogicFacade businessLogicFacade)
    {
      IList<IdentCheckResult> result = identManager.CheckIdents();

      if (result == null)
      {
        return true;
      }

      IEnumerable<IdentCheckResult> inconsistentIdents = result.Where(
        checkResult =>
        {
          // For a global access, InconsistancyPossible counts as inconsistent only if it has base
          // access objects, or if its DB ident's state is not exactly InconsistancyPossible and
          // the block allows only symbolic access. For such global accesses the error mask below
          // is not checked.
          if ((checkResult.IdentState & IdentStates.InconsistancyPossible) ==
              IdentStates.InconsistancyPossible)
          {
            IIdent ident = identManager.Get(checkResult.RefId);

            if (ident is IGlobalAccess globalAccess)
            {
              return globalAccess.BaseAccessObjects != null ||
                (identManager.Get(globalAccess.DBRefID).IdentState != IdentStates.InconsistancyPossible && IsSymbolicOnlyBlock(globalAccess, businessLogicFacade));
            }
          }

          // Other idents are inconsistent when any of these flags is set. For example, a state
          // with only NotFound gives a non-zero mask and makes the table inconsistent, while a
          // non-global ident with only InconsistancyPossible does not.
          const IdentStates inconsistancyError =
            IdentStates.MultipleCreatedVersions | IdentStates.NamingError
            | IdentStates.NotFound | IdentStates.TypeError;
          return (checkResult.IdentState & inconsistancyError) != 0;
        });
      if (inconsistentIdents.Any())
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Returns false for a null core object, a TRef, or an object not of GeneralBlockSourceData
    /// type, and throws ArgumentException when the block object has no business logic.
    /// </summary>
    private static bool IsSymbolicOnlyBlock(IGlobalAccess globalAccess, IIecplBusinessLogicFacade businessLogicFacade)
    {
      var coreObject = ((IBusinessLogicObject)globalAccess.GetBlockBL()).CoreObject;
      if (coreObject == null)
      {
        return false;
      }
      if (coreObject.IsTRef)
      {
        return false;
      }
      if (!coreObject.IsTypeOf(GeneralBlockSourceData.FullName))
      {
        return false;
      }

      var blockBL = businessLogicFacade.GetBlockBL(coreObject);

      if (blockBL == null)
      {
        throw new System.ArgumentException("Block without BusinessLogic");
      }

      return blockBL.OnlySymbolicAccess;
    }
  }
}
