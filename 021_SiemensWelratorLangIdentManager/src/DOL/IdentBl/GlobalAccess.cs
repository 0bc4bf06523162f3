/*
 * Models an access into the data area of a global data block, with the owning block found on
 * demand through the ident manager by DBRefID. It builds display strings, a four-word any-pointer
 * and cross-reference entries from that block and the access's offset and type. During a
 * check/adapt cycle, CheckInternal copies the block's modification flags into IdentModifiedState.
 * AdaptInternal then turns those flags into ChangeTypes, so it depends on CheckInternal having run
 * first. AdaptAbsoluteAccess looks up the block member at the access's absolute offset and either
 * merges this ident into an existing one with the same path or rebuilds its own attributes from
 * that member.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.DataManagement.DOLInternal.Locking;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Model.Fields;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Model.Types;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.NamedValueTypes;
using Siemens.Welrator.Lang.NamedValueTypes.Interfaces;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PLInternal.CrossReference;
using Siemens.Welrator.Lang.TagSystem.Internal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.TypeSystem.DOLInternal;
using Siemens.Welrator.Lang.XRef.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using OperandWidth = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth;
using OperandRange = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange;
using ParameterArea = Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea;
using Section = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;
using AccessModifier = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.AccessModifier;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl {
  [System.Diagnostics.DebuggerDisplay("[GlobalAccess] {Name}  refId={RefId}  state={IdentState}")]
  internal class GlobalAccess : BlockAccess, IGlobalAccessInternal, IDebugMark {

    /// <summary>
    /// Backing field for the online-adaption helper; it stays null until AdaptFromOnline first
    /// needs it.
    /// </summary>
    private GlobalAccessOnlineAdaption m_GlobalAccessOnlineAdaption;
    private GlobalAccessOnlineAdaption GlobalAccessOnlineAdaption {
      get {
        // Creates the helper bound to this instance on first use and returns the same helper on
        // every later call.
        return m_GlobalAccessOnlineAdaption ?? (m_GlobalAccessOnlineAdaption = new GlobalAccessOnlineAdaption(this));
      }
    }

    #region Constructor/Destructor

    internal GlobalAccess(TempBlockAccessData tempGlobalAccessData)
      : base(tempGlobalAccessData) {
      if(tempGlobalAccessData == null) {
        throw new ArgumentNullException("tempGlobalAccessData");
      }

      // Selects the global-access business logic and then links the access objects to this
      // instance as their storage ident.
      IdentBl = IdentBusinessLogics.GlobalAccess;
      SetSimaticStorageIdentAtAccessObjects();
    }

    #endregion Constructor/Destructor

    #region Properties

    /// <summary>
    /// Id of the global DB that contains the accessed symbolic data area.
    /// </summary>
    public int DBRefID {
      // DBRefID is another name for BlockIdentRefID, so setting it changes the block that
      // GetDepDB, DBNumber and the cross-reference code resolve.
      get {
        return BlockIdentRefID;
      }

      internal set {
        BlockIdentRefID = value;
      }
    }

    /// <summary>
    /// Number of the global DB that contains the accessed symbolic data area.
    /// </summary>
    public int DBNumber => GetDepDB().Number;

    /// <summary>
    /// Bit address of this GlobalAccess in its "classic" format (2.0 area internal pointer, "AnyPointer").
    /// Only applicable for global accesses to byte aligned data (Width >= 8 bit).
    /// </summary>
    /// <returns>"Classic" 4-word AnyPointer for use with WR_LIB.WRIT_DBL etc.</returns>
    public S7Any GetClassicAnyPointer() {


      byte datatype;
      ushort len;



      // Picks the any-pointer data type code and element count. Bool, counter and timer types use
      // the byte size derived from BitSize, Any and Unknown give zero for both, and every other
      // class casts its TypeClass value and uses a count of 1.
      switch (Type.TypeClass) {
        case TypeClass.Bool:
        case TypeClass.IEC_Count:
        case TypeClass.IEC_Timer:
          datatype = 0x2;
          len = (ushort)PlusExpandStaticUtilities.CalcSizeInBytes((int)BitSize);
          break;
        case TypeClass.Any:
        case TypeClass.Unknown:
          datatype = 0x0;
          len = 0;
          break;
        default:
          datatype = (byte)Type.TypeClass;
          len = 1;
          break;
      }


      // Splitting and recombining gives back AbsOffset for a non-negative offset. For example,
      // AbsOffset 8227 gives byteOffset (1028 << 3) = 8224 and bitOffset 3, so the pointer part
      // adds 8227.
      var byteOffset = (AbsOffset / 8) << 3;
      var bitOffset = AbsOffset % 8;


      // DbNumber comes from DBNumber, which dereferences GetDepDB(), so the data block must
      // resolve when this is called.
      return new S7Any {
        syntax_id = 0x10,
        datatyp = datatype,
        count = len,
        pointer_val = {
          Ptr = 0x84000000 + byteOffset + bitOffset,
          DbNumber = (ushort)DBNumber
        }
      };
    }

    /// <summary>
    /// Is the concerned DB read-only for the current user?
    /// </summary>
    public bool ReadOnlyBlock => ((IDBBlock)GetBlockIdent()).ReadOnly;

    /// <summary>
    /// Is the address unlinked?
    /// </summary>
    public bool UnlinkedBlock => ((IDBBlock)GetBlockIdent()).Unlinked;

    /// <summary>
    /// Returns the DB business logic object of the DB that is the container of the symbolic data area.
    /// </summary>
    /// <returns>
    /// DB business logic object or null in case the referenced DB is
    /// not existing (e.g. during compilation)
    /// </returns>
    public IDataBlock GetBlockBL() {
      return GetDbBusinessLogic();
    }

    public bool IsInOutComponent {
      get {
        // This check runs before the member is read. The property returns false when no member is
        // found.
        EnsureNotInReadOnlyMode();

        IMember member = GetMember();
        if (member == null)
          return false;

        // The result is true only for a path of more than two ids that ends in an InOut member. A
        // two-element path to an InOut member gives false.
        return IdPath.Length > 2 && member.Section == Section.InOut;
      }
    }

    #endregion Properties

    #region Public
    /// <summary>
    /// Returns the Datablock type of the datablock of the variable.
    /// </summary>
    /// <returns>Datablock type of the Dtablock of the global access</returns>
    public DatablockType GetTypeofDb() {
      var depBlock = GetDepDB() as DepDBBlock;
      // The "as" cast yields null for a missing block and for any block that is not a DepDBBlock,
      // and both cases report Unspecific.
      return depBlock != null ? depBlock.TypeOfDB : DatablockType.Unspecific;
    }

    public override bool IsValid() {
      // An ident counts as valid when the Valid bits are set, or when the state is exactly
      // TempLocatorObject or TempBackwardObject. An Invalid ident with no access objects also
      // counts as valid when its data block is itself invalid or is not a symbolic-only block.
      if ((IdentState & IdentStates.Valid) == IdentStates.Valid ||
          IdentState == IdentStates.TempLocatorObject ||
          IdentState == IdentStates.TempBackwardObject ||
          (IdentState == IdentStates.Invalid && AccessObjects == null && (
            GetDepDB().IdentState == IdentStates.Invalid ||
            !IdentManagerInternalHelper.IsSymbolicOnlyBlock(GetBlock()))
          )
         ) {
        return true;
      }

      return false;
    }

    public override TypeClass ParentOperandType {
      get {
        if (AccessObjects != null) {
          // if it is a structured global access (DB0.my_struct.my_component) - do not consider the relation with the symbolic table
          // if more component are not specified (DB0.my_struct) - use of the access object type
          if (AccessObjects.Length > 2 || (AccessObjects.Length == 2 && AccessObjects[1].RefIdIndices != null && AccessObjects[1].RefIdIndices.Length > 0)) {
            return base.ParentOperandType;
          }
        }

        // A symbolic data block with a core object takes its type from the name of the master it
        // was generated from. A data block of struct type takes its type from its own type name.
        var db = (IDBBlock)((IBaseIdentManager)BaseIdentManagerPrivate).Get(DBRefID);
        if ((db is DBBlock) && (((DBBlock)db).TypeOfDB == DatablockType.Symbolic) && (db.GetBlock() != null)) {
          var dbMasterBlock = db.GetBlock().GetGeneratedFromMasterCoreObject();
          if (dbMasterBlock == null) {
            // Only master core objects are supported. This is the only possible valid
            // block that can be seen in symbolic server errors i.e. mass change table list.
            return TypeClass.Unknown;
          }

          var type = BaseIdentManagerPrivate.PLC.ResolveType(dbMasterBlock.GetName()).TypeClass;
          // An Unknown result from resolving the name does not end the method; it falls through to
          // the base logic at the end.
          if (type != TypeClass.Unknown) {
            return type;
          }
        }
        else if (db != null && db.Type.TypeClass == TypeClass.Struct) {
          var type = BaseIdentManagerPrivate.PLC.ResolveType(db.Type.Name).TypeClass;
          if (type != TypeClass.Unknown) {
            return type;
          }
        }

        return base.ParentOperandType;
      }
    }

    public override string GetDisplay(IdentDisplayStringStrategies strategy) {
      string disp = base.GetDisplay(strategy);
      // The absolute string is used only when the base gives a null or empty display.
      if (string.IsNullOrEmpty(disp)) {
        return AbsDispString;
      }
      else {
        return disp;
      }
    }

    /// <summary>
    /// Calculates the absolute display string for an global access. e.g. "DB4.1028.0".
    /// </summary>
    public override string GetAbsDispString(Mnemonic mnemonic = Mnemonic.Siemens) {
      // These areas, and any access modifier, have no absolute address, so the result is empty.
      // Indexed accesses below are handled the same way.
      if ((AccessedArea == ParameterArea.Output) ||
          (AccessedArea == ParameterArea.Input) ||
          (AccessedArea == ParameterArea.Temporary) ||
          (AccessModifier != AccessModifier.None)) {
        return String.Empty;
      }

      if (HasIndex == HasIndex.HasIndexAccess) {
        return String.Empty;
      }

      string absString = String.Empty;
      // A symbolic-only access with access objects has no absolute form and keeps the empty
      // string.
      if (IsSymbolicOnly && AccessObjects != null) {

        absString = String.Empty;
      }
      else {
        OperandWidth width = IIECPLTypeSystemExtensions.TypeToWidth(Type.TypeClass);
        bool explicitBitAccess = true;
        if ((width == OperandWidth.Bit) || (width == OperandWidth.StringChar)) // QuadStrings do not specify bit as standard and we need to fake this here with missing length code
        {
          // avoid output of bit length
          explicitBitAccess = false;
          width = OperandWidth.Byte;
        }

        // If the data block does not resolve, absString stays empty and is returned unchanged.
        var db = GetDepDB();
        if (db != null) {
          // If this global data is part of a structure we will refill the display in the adaption phase into a better format: From DBX0.1 BOOL TO DBX1.0 STRUCT{BOOL} 
          if (((IdentState & IdentStates.TempLocatorObject) == IdentStates.TempLocatorObject) || (AccessObjects != null && (IdentState & IdentStates.Invalid) != 0)) {
            // A locator object, or an invalid access that has access objects, shows only the block
            // number, for example "DB4.???".
            absString = "DB" + db.Number + ".???";
          }
          else {
            absString = DisplayStringUtilities.GetAbsString(db.Number, OperandRange.DataBlock, width, (int)AbsOffset, explicitBitAccess, BaseIdentManagerPrivate.ExtractionInterface.MNemonicConstants);
            // This tests the Width property rather than the local width, which was already forced
            // to Byte. Bit and string-char accesses therefore get the "P#" prefix.
            if (Width == OperandWidth.Bit || Width == OperandWidth.StringChar) {
              return "P#" + absString;
            }
          }
        }
      }
      return absString;
    }


    /// Checks IECPLTimeStamps
    public override bool CheckTimeStamps(IIECPLTimeStamps iecplTimestamps) {
      var iDep = GetDepDB();
      // Both stamps must equal the data block's stamps. GetDepDB() must resolve here because its
      // result is dereferenced without a null check.
      return iecplTimestamps.InterfaceModified == iDep.InterfaceModified &&
             iecplTimestamps.StructureModified == iDep.StructureModified;
    }

    public override bool RecheckIdent(bool eventing) {
      // Only a DBBlock can have its stamp changed, so any other block (or none) returns false
      // without checking.
      var depDB = GetDepDB() as DBBlock;
      if (depDB == null)
        return false;

      var oldStructureModified = depDB.StructureModified;
      // Moving StructureModified forward one day makes it differ from any stamp stored earlier, so
      // a comparison like CheckTimeStamps treats the structure as changed during the check.
      depDB.StructureModified = depDB.StructureModified.AddDays(1);

      if (eventing) {
        Check(false, true);
      } else {
        CheckInternal();
      }

      // Restores the real stamp so the artificial change does not outlive this recheck.
      depDB.StructureModified = oldStructureModified;

      return true;
    }

    internal override void CheckInternal(bool checkDeep = false) {
      base.CheckInternal(checkDeep);

      var depDB = GetDepDB() as DepDBBlock;
      if (depDB == null) {
        // Assigning replaces the whole temporary state with Invalid instead of adding a flag.
        TempIdentState = IdentStates.Invalid;
      }
      else {
        // The block's Renamed flag becomes Title on this access, and AdaptInternal later turns it
        // into title, locked and block-rename changes.
        if ((depDB.IdentModifiedState & IdentModified.Renamed) != 0) {
          IdentModifiedState |= IdentModified.Title;
        }

        if ((depDB.IdentModifiedState & IdentModified.StructureModified) != 0) {
          IdentModifiedState |= IdentModified.StructureModified;
        }

        if ((depDB.IdentModifiedState & IdentModified.Locked) != 0) {
          IdentModifiedState |= IdentModified.Locked;
        }

        if ((depDB.IdentModifiedState & IdentModified.InterfaceModified) != 0 ||
            (depDB.ExtendedChangeTypes & ExtendedIdentChangeTypes.Change_Interface) != 0) {
          // Relevant to update the Signature.
          IdentModifiedState |= IdentModified.InterfaceModified;
        }

        if (TempMember != null) {
          // When a temporary member exists, a mismatch between the block's failsafe status and
          // FailSafe is recorded as Locked. AdaptInternal then flips FailSafe to match.
          IBlock depBlock = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(GetBlock()) as IBlock;
          if (BaseIdentManagerPrivate.IsFailsafeBlock(depBlock) != FailSafe) {
            IdentModifiedState |= IdentModified.Locked;
          }
        }

        // Mirrors the block's Partial flag, setting it or clearing it so it never stays set after
        // the block drops it.
        if((depDB.TempIdentState & IdentStates.Partial) == IdentStates.Partial) {
          TempIdentState |= IdentStates.Partial;
        }
        else {
          TempIdentState &= ~IdentStates.Partial;
        }

      }
    }

    internal override void AdaptInternal(IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList, bool adaptDeep = false) {
      base.AdaptInternal(adaptedIdentList, mergedIdentList, adaptDeep);

      // Each modification flag set by CheckInternal maps to ChangeTypes and ExtendedChangeTypes
      // here, so CheckInternal must run before this method.
      if ((IdentModifiedState & IdentModified.Title) != 0) {
        ChangeTypes |= IdentChangeTypes.Change_Title | IdentChangeTypes.Change_Locked;
        ExtendedChangeTypes |= ExtendedIdentChangeTypes.Change_BlockRename;
      }

      if ((IdentModifiedState & IdentModified.StructureModified) != 0) {
        ChangeTypes |= IdentChangeTypes.Change_Title | IdentChangeTypes.Change_Locked;
        ExtendedChangeTypes |= ExtendedIdentChangeTypes.Change_StructureModified;
      }

      // Any Locked flag flips FailSafe. The flag may come from the block's own Locked state or
      // from the failsafe mismatch found in CheckInternal.
      if ((IdentModifiedState & IdentModified.Locked) == IdentModified.Locked) {
        FailSafe = !FailSafe;
        ChangeTypes |= IdentChangeTypes.Change_RelevantFailsafeProperty;
        ExtendedChangeTypes |= ExtendedIdentChangeTypes.Change_RelevantFailsafeProperty;
      }

      var depDB = (Ident)((IBaseIdentManager)BaseIdentManagerPrivate).Get(DBRefID);
      if ((IdentModifiedState & IdentModified.InterfaceModified) != 0 ||
          (depDB != null && (depDB.ExtendedChangeTypes & ExtendedIdentChangeTypes.Change_Interface) != 0)) {
        // Only InterfaceModified is cleared here. Title, StructureModified and Locked stay set in
        // IdentModifiedState.
        IdentModifiedState &= ~IdentModified.InterfaceModified;
        ChangeTypes |= IdentChangeTypes.Change_Title | IdentChangeTypes.Change_Locked;
        ExtendedChangeTypes |= ExtendedIdentChangeTypes.Change_Interface;
      }
    }


    internal override void AdaptFromOnline(Func<BlockClass, int, IIECPLObject> func) {
      // Hands the work to the lazily created helper, which was built with a reference to this
      // instance.
      GlobalAccessOnlineAdaption.AdaptFromOnline(func);
    }


    #endregion

    #region Private
    protected override IWelratorStorageInternal ToTemp() {
      // The copy is built from this ident's temporary data and gets the same ident manager so it
      // can resolve its data block.
      var tempIdent = new GlobalAccess(GetTempData() as TempBlockAccessData);
      tempIdent.SetIdentManager(BaseIdentManagerPrivate);
      return tempIdent;
    }
    #endregion

    #region Cross reference
    public override void AddLocationToXrefDataBase(CrossRefLocation xrefLocation) {
      // Nothing is recorded when either the CrossReferenceRelevant bit or an Invalid bit is set in
      // IdentState.
      if ((IdentState & IdentStates.CrossReferenceRelevant) > 0 ||
          (IdentState & IdentStates.Invalid) > 0)
        return;

      // The source side describes the external context object (the user of the access) together
      // with the location.
      var srcObjectDesc = new XrefSourceObjectDescription(
              IecplXRefSupportUtil.GetSupportedXRefObjectType((BaseIdentManagerPrivate.ExternalContext.ContextObject as IBrowsable), null),
              BaseIdentManagerPrivate.ExternalContext.ContextObject,
              xrefLocation);

      var idPath = new ArrayOfUInt(IdPath);

      var indexInformation = XRefIndexInformationHelper.GetXRefIndexInformation(this, 1);

      // The target side is the data block's core object found by DBRefID, narrowed by the id path
      // and index information.
      var dbRefCoreObject = XRefDataSourceServiceCoordinator.LookupDbBlockByDbRefId(BaseIdentManagerPrivate, DBRefID);

      var refObjectDesc = new XrefObjectDescription(
              IecplXRefSupportUtil.GetSupportedXRefObjectType(dbRefCoreObject as IBrowsable, idPath),
              dbRefCoreObject,
              idPath,
              indexInformation);

      var usageKind = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLocation.AccessKind);

      // Records the context as using the target, with the usage kind taken from the location's
      // access kind.
      XRefDataSourceServiceCoordinator.AddLocation(srcObjectDesc, refObjectDesc, XRefRelationType.UsedByRelation, usageKind);
    }

    public override void DeleteLocationFromXrefDataBase(CrossRefLocation xrefLocation) {

      // Deletion works only from the source and location, removing the entry for the Symbol object
      // type without looking up the data block.
      var xrefSource = new XrefSourceObjectDescription(IecplXRefSupportUtil.GetSupportedXRefObjectType(BaseIdentManagerPrivate.ExternalContext.ContextObject as IBrowsable, null), BaseIdentManagerPrivate.ExternalContext.ContextObject, xrefLocation);
      XRefDataSourceServiceCoordinator.DeleteSourceEntryWithLocation(xrefSource, XRefObjectType.Symbol);
    }

    #endregion

    #region Internal

    internal IDBBlock GetDepDB() {
      // Returns null when no ident has this id, or when the ident is not an IDBBlock.
      return ((IBaseIdentManager)BaseIdentManagerPrivate).Get(DBRefID) as IDBBlock;
    }

    /// <summary>
    /// Get the member corresponding to the absolute offset of the symbol
    /// </summary>
    internal IMember GetMemberByAddress() {
      IBlock db = GetDbBusinessLogic();

      if (db == null) {
        return null;
      }

      // 1. find the DB member with the variable's address
      var foundMemberByAddr = ((IBLBlockInterfaceInternal)db.BlockInterface).PerformAbsoluteLookup(AbsoluteAccess.GeneralAccess(Type.TypeClass, (int)AbsOffset).HavingSize(BitSize));
      // Bad bit, indirect and plain bad matches all return null, as does a missing business logic
      // block.
      if (foundMemberByAddr.State != AccessLookupResult.Match) {
        return null;
      }

      return foundMemberByAddr.Member;
    }

    internal IDataBlock GetDbBusinessLogic() {
      // Returns null when the block ident is missing, has no core object, or its core object is a
      // TRef. Otherwise it returns the business logic block cast to IDataBlock.
      var block = GetDepDB()?.GetBlock();

      // Core object is null if the DB does not exist
      if (block == null || block.IsTRef) {
        return null;
      }

      return IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(block) as IDataBlock;
    }

    /// <summary>
    /// Find out if this global access has changed.
    /// </summary>
    /// <remarks>
    /// If an instance-specific structure enclosing this access is modified in the referenced
    /// DB then we need to find the new matching member for this global access based on its address.
    /// </remarks>
    /// <param name="typeOperand"></param>
    /// <param name="mergedIdentList">Store for idents (self) that will be replaced by other merged ident</param>
    internal override void AdaptAbsoluteAccess(TypeOperand typeOperand, IList<IIdent> mergedIdentList) {

      // process only absolute accesses that are not symbolic only
      var depDB = typeOperand as DepDBBlock;
      // Only pure absolute accesses to a DepDBBlock are handled here: no access objects and no
      // SymbolicAccess flag. All other cases leave the state untouched.
      if (AccessObjects != null || (TempIdentState & IdentStates.SymbolicAccess) != 0 || depDB == null) { // operands without id path
        return;
      }

      // db is null if the iecpl doesn't exists
      IBlock db = GetDbBusinessLogic();
      if (db == null) {
        // A missing business logic block replaces the temporary state with Invalid and skips the
        // lookup.
        TempIdentState = IdentStates.Invalid;
        return;
      }

      var memberAccessResult = ((IBLBlockInterfaceInternal)db.BlockInterface).PerformAbsoluteLookup(AbsoluteAccess.GeneralAccess(Type.TypeClass, (int)AbsOffset).HavingSize(Width));
      // The default case leaves this at zero. The final block applies a state only when the value
      // differs from IdentStates.Unspecified.
      IdentStates newTempIdentState = 0x00000000;
      switch (memberAccessResult.State) {
        case AccessLookupResult.Match:
          if (!IdentManagerInternalHelper.IsSimpleMemberNavigator(memberAccessResult.Member)) { // a member that does not start on the bit boundary
            newTempIdentState = IdentStates.Invalid;
            break;
          }

          // Builds static-area attributes for the matched member, using the current locations, and
          // then replaces the access objects. This turns the absolute access into a path-based
          // one.
          GlobalAttributesStruct adaptFromBL = ((IdentFactory.IdentFactory)(((IIdentManagerExternal)BaseIdentManagerPrivate).IdentFactory)).InterfaceSubsystem.GetBlockAttributes(depDB, memberAccessResult.Member, null, AccessModifier.None, IdentStates.Valid, Locations.ToList(), ParameterArea.Static);
          AccessObjects = IdentManagerInternalHelper.SetSimaticStorageIdentForAccessObjects(adaptFromBL.BaseAttributes.AccessObjects, this);
          AddInternalReferencesToAccessObjects();

          // Looks for an ident that already has the same structure path, scope and access
          // modifier.
          var result = ((IdentManager.DOL.Workflow.IdentManager)BaseIdentManagerPrivate)
            .FindIdentByStructurePath(
              IdentManagerStaticHelper.AccessObjects2PathElements(AccessObjects),
              Scope,
              AccessModifier,
              false) as Ident;

          if (result != null) // in case this ident exists, merge the entire structure
          {
            // This instance leaves the ref-id dictionary before merging, so only the existing
            // ident stays registered under the path. mergedIdentList is passed into the merge.
            RemoveFromRefIdDictionary(IdentDictionaryFacade);
            result.MergeIdent(this, mergedIdentList, false, true);
          }
          else // if not, update the object normally
          {
            // With no existing ident, this ident takes the member's type, size, path, area and
            // failsafe status, and then registers itself in the symbolic dictionary.
            ImType = adaptFromBL.BaseAttributes.SwType;
            BitSize = adaptFromBL.BaseAttributes.BitSize;
            Accessibility = adaptFromBL.BaseAttributes.Accessibility;
            ParentSpecificStatement = adaptFromBL.BaseAttributes.ParentSpecificStatement;
            IdPath = adaptFromBL.IdPath;
            IsReadOnly = adaptFromBL.IsReadOnly;
            AccessedArea = adaptFromBL.AccessedArea;
            FailSafe = BaseIdentManagerPrivate.IsFailsafeBlock(db);
            newTempIdentState = IdentStates.Valid;
            BlockAccessData.Section = memberAccessResult.Member.Section;
            // everything might have changed
            ChangeTypes |= IdentChangeTypes.Change_Title |
                           IdentChangeTypes.Change_Locked |
                           IdentChangeTypes.Change_Type |
                           IdentChangeTypes.Change_Hidden |
                           IdentChangeTypes.Change_Text |
                           IdentChangeTypes.Change_Label |
                           IdentChangeTypes.Change_ParentAccessObjectRenamed;

            AddToSymbolicDictionary(IdentDictionaryFacade);
          }


          break;
        case AccessLookupResult.BadBitMatch:
          // A bad bit match does not make the access invalid; it is turned into a backward object
          // instead.
          newTempIdentState = IdentStates.TempBackwardObject;
          break;
        case AccessLookupResult.BadIndirectMatch:
          newTempIdentState = IdentStates.InvalidIndirectAccess;
          break;
        case AccessLookupResult.BadMatch:
          newTempIdentState = IdentStates.Invalid;
          break;
        default:
          break;
      }

      if (newTempIdentState != IdentStates.Unspecified) {
        // The Incomplete flag and the unit states of the previous temporary state are carried
        // over. All other previous bits are replaced by the new state.
        if (TempIdentState.Has(IdentStates.Incomplete)) {
          newTempIdentState = newTempIdentState.AddState(IdentStates.Incomplete);
        }


        TempIdentState = newTempIdentState.AddState(TempIdentState.UnitStates());
      }
    }

    internal void AddInternalReferencesToAccessObjects() {
      // AccessObjects and each RefIdIndices must be non-null here, since foreach over null throws.
      foreach (AccessObject accO in AccessObjects) {
        accO.SimaticStorageIdent = this;
        foreach (var refIndex in accO.RefIdIndices) {
          // With no ident manager, or an id that is not an Ident, the reference is skipped without
          // error.
          var refObj = m_IdentManager?.Get(refIndex) as Ident;
          if (refObj != null) {
            // Each referenced ident records this access's RefId, and the dependency change is then
            // post-processed for that ident.
            refObj.AddInternalReference(RefId);
            PostProcessDependencyChange(refObj.RefId);
          }
        }
      }
    }
    #endregion
    public override void Accept(IIdentVisitor tdv) {
      // Double dispatch lets the visitor run its global-access handler for this object.
      tdv.Visit_GlobalAccess(this);
    }
  }
}
