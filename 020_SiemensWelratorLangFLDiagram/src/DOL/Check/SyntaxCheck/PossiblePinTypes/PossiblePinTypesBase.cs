/*
 * Works out which data types one pin of a diagram gate may accept and records the matching check
 * flags, all in one PossiblePinTypesResult. GetPinType is the entry point and runs four steps in
 * order. It sets the implicit-conversion flags, seeds the possible types from the pin's declared
 * type and data type conditions, and hands off to one Determine routine chosen by the gate family.
 * It then runs AdaptLibraryCondition, which rewrites the result from the conditions gathered so
 * far. Ident info, the ident manager, the parent block and settings come from the
 * IForPossiblePinTypeBase given at construction. Subclasses implement the abstract hooks, above
 * all DetermineType, which fills the possible types for a pin.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.PossiblePinTypes
{
  using System;
  using System.Linq;
  using System.Collections.Generic;
  using Siemens.Automation.Api.BlockCompiler;
  using Siemens.Welrator.Lang.API.TypeSystem;
  using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
  using Siemens.Welrator.Lang.FLD.TextLad.Internal;
  using Siemens.Welrator.Lang.FLD.TextLad.Parser.Impl.Serializer;
  using Siemens.Welrator.Lang.FLD.TextLad.Parser.Interface.KnowHowUnitUIDGenerationHelper;
  using Siemens.Welrator.Lang.FLDiagram.DOL.DOLInternal.FLDPartGateInfo;
  using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate;
  using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
  using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
  using Siemens.Welrator.Lang.FLDiagram.DOL.LADTypes.IECTimerTypes;
  using Siemens.Welrator.Lang.FLDiagram.MethodInfos;
  using Siemens.Welrator.Lang.FLDiagram.MethodInfos.BranchHelper;
  using Siemens.Welrator.Lang.FLDiagram.Settings;
  using Siemens.Welrator.Lang.FLDiagram.Utilities;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
  using Siemens.Welrator.Lang.IdentManager.DOLInternal.ACCInterface;
  using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
  using Siemens.Welrator.Lang.Model;
  using Siemens.Welrator.Lang.OutputCheck;
  using Siemens.Welrator.Lang.PLInterface.FLDInterface;
  using Siemens.Welrator.Lang.Types.DOLExternal.LibraryBlock;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
  using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
  using Siemens.Welrator.Lang.TypeSystem.DOLInternal;
  using Siemens.Welrator.PlcLanguages.BlockLogic;
  using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
  using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
  using Siemens.Welrator.PlcLanguages.BlockLogic.Trc.FLDiagram;
  using Siemens.Welrator.PlcLanguages.Compiler.BlockDiagram;
  using Siemens.Welrator.PlcLanguages.Compiler.BlockDiagram.Settings.ConfigurableCheck;
  using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
  using Siemens.Welrator.PlcLanguages.Public.BlockInterface.Family;
  using Siemens.Welrator.PlcLanguages.Public.BlockInterface.Versions;
  using Siemens.Welrator.PlcLanguages.PLInterface;

  /// <summary>
  /// Shared pin-type logic for every gate family. Subclasses supply the abstract hooks. IsFLG
  /// changes the behaviour of several routines: many return early when Owner is null, and compare
  /// boxes pick their expected type another way.
  /// </summary>
  internal abstract class PossiblePinTypesBase
  {
    /// <summary>
    /// Every environment query goes through this object. The constructor rejects null, so the
    /// forwarding members below never dereference a null provider.
    /// </summary>
    private readonly IForPossiblePinTypeBase m_ForPossiblePinTypeBase;

    /// <summary>
    /// isFLG is stored once and cannot change for the life of the instance; only the provider is
    /// null-checked.
    /// </summary>
    protected PossiblePinTypesBase(IForPossiblePinTypeBase forPossiblePinTypeBase, bool isFLG)
    {
      if (forPossiblePinTypeBase == null) throw new ArgumentNullException("forPossiblePinTypeBase");
      this.m_ForPossiblePinTypeBase = forPossiblePinTypeBase;
      this.IsFLG = isFLG;
    }

    /// <summary>
    /// Read from the provider on every access rather than stored, so it always reflects the
    /// provider's current value.
    /// </summary>
    protected IIdentInfo IdentInfo
    {
      get { return this.m_ForPossiblePinTypeBase.IdentInfo; }
    }

    protected bool IsFLG { get; }

    protected IForPossiblePinTypeBase ForPossiblePinTypeBase
    {
      get { return this.m_ForPossiblePinTypeBase; }
    }

    /// <summary>
    /// Forwarded on each access like the other provider-backed properties.
    /// </summary>
    protected IIdentManager IdentManager
    {
      get { return this.ForPossiblePinTypeBase.IdentManager; }
    }

    /// <summary>
    /// Parent.PLC supplies the feature set, the PlcScope and the type-name resolution used by
    /// several routines below.
    /// </summary>
    protected IBlock Parent
    {
      get { return this.ForPossiblePinTypeBase.Parent; }
    }

    protected bool IecTypecheckInFLG
    {
      get { return this.ForPossiblePinTypeBase.IecTypecheckInFLG; }
    }

    /// <summary>
    /// ridNumber is an out value filled by the provider together with the returned type name.
    /// </summary>
    protected string GetTypeNameFromIdent(IIdent ident, out int ridNumber)
    {
      return this.ForPossiblePinTypeBase.GetTypeNameFromIdent(ident, out ridNumber);
    }

    /// <summary>
    /// Writes the nav item found for the ident into result.PinNavItem. AdaptLibraryCondition reads
    /// it later for the CONDITION_25 reference handling, and the result-based
    /// CheckArraysSubTypeOnMove overload passes it on.
    /// </summary>
    protected bool GetArrayTypeInfoFromIdent(IIdent ident, PossiblePinTypesResult result, out bool childExist)
    {
      IMemberContainer temp;
      // temp is needed because a property such as result.PinNavItem cannot be passed directly as
      // an out argument.
      var returnValue = this.GetArrayTypeInfoFromIdent(ident, out temp, out childExist);
      result.PinNavItem = temp;
      return returnValue;
    }

    protected bool GetArrayTypeInfoFromIdent(IIdent ident, out IMemberContainer navItem, out bool childExist)
    {
      return this.ForPossiblePinTypeBase.GetArrayTypeInfoFromIdent(ident, out navItem, out childExist);
    }

    /// <summary>
    /// Reads result.Pin.Direction, so result.Pin must already be set when this overload is used.
    /// </summary>
    protected bool CheckArraysSubTypeOnMove(PossiblePinTypesResult result)
    {
      return this.CheckArraysSubTypeOnMove(result.PinNavItem, result.Pin.Direction, result.GateException);
    }

    protected bool CheckArraysSubTypeOnMove(IMemberContainer identNavItem, PinDirection pinDir,
      GateCheckExceptionRule gateException)
    {
      return this.ForPossiblePinTypeBase.CheckArraysSubTypeOnMove(identNavItem, pinDir, gateException);
    }

    /// <summary>
    /// Replaces PossibleTypes entirely with the provider's list for the plus-target flag, pin
    /// direction and gate exception. Callers therefore set GateException before calling, because it
    /// changes the list returned.
    /// </summary>
    protected void GetMoveTypes(PossiblePinTypesResult result)
    {
      result.SetPossibleTypes(
        this.ForPossiblePinTypeBase.GetMoveTypes(result.IsPlusTarget, result.Pin.Dir, result.GateException));
    }

    #region Abstract functions

    /// <summary>
    /// Called from AdaptLibraryCondition right after PossibleTypes has been replaced by the single
    /// Array of Bool type. That happens when CONDITION_23 and CONDITION_22 are both present.
    /// </summary>
    protected abstract void SetOriginalTypeInputLenEqualsOutputLen(PossiblePinTypesResult result);

    /// <summary>
    /// Called from AdaptLibraryCondition only under CONDITION_2, after any single possible type has
    /// been copied to OriginalPinType. The caller then compares the outcome with that copy.
    /// </summary>
    protected abstract void CheckAndResolveSpecificPolymorphicBox(PossiblePinTypesResult result);

    /// <summary>
    /// Fills PossibleTypes for the current pin. Callers pass a template name such as "SrcType",
    /// "DestType", "str_type" or "src_type", or nothing. DetermineAssignmentAttempt indexes
    /// PossibleTypes[0] right after calling this without checking the length.
    /// </summary>
    protected abstract void DetermineType(PossiblePinTypesResult result, string typeName = null);

    /// <summary>
    /// Used by DetermineMove and by the block move and fill branch of DetermineBinaryType. When it
    /// leaves PossibleTypes empty, both callers fall back to GetMoveTypes.
    /// </summary>
    protected abstract void GetExpectedDatatypeFromMove(PossiblePinTypesResult result);

    /// <summary>
    /// Called by DetermineCompareType in two cases only: for the IN pin number 2 outside FLG, or in
    /// FLG when the original pin type is ANY.
    /// </summary>
    protected abstract void GetExpectedDatatypeFromCompareBox(PossiblePinTypesResult result);

    /// <summary>
    /// Reached from the IecTimer family, and from the IEC timer coils of DetermineSuperCoil when no
    /// possible type is present yet.
    /// </summary>
    protected abstract void DetermineIecTimer(PossiblePinTypesResult result);

    protected abstract void DetermineCallBox(PossiblePinTypesResult result);

    protected abstract void DetermineIecCounter(PossiblePinTypesResult result);

    /// <summary>
    /// Consulted only by InitIsImplicitConversionSupported, and only after conversion on the gate
    /// has been found allowed.
    /// </summary>
    protected abstract bool BoxSupportesImplicitConversionErrorPossibleSupported(PossiblePinTypesResult result);

    #endregion

    #region Helper functions for Determine functions

    /// <summary>
    /// The UNDEF type marks "no distinct original type". AdaptLibraryCondition and
    /// DetermineCompareType reset OriginalPinType to it when the resolved type has the same class
    /// as the original.
    /// </summary>
    protected ISplSwType GetSplTypeForUndef()
    {
      return TypeSystemUtilities.ToOperandSoftwareType(TypeClass.UNDEF, false);
    }

    /// <summary>
    /// Keeps the Rid and TypeClass and changes only the display name. AdaptLibraryCondition uses
    /// this to widen the name shown for a single allowed type.
    /// </summary>
    protected ISplSwType GetSplTypeReplaceName(ISplSwType splType, string newName)
    {
      return this.GetSplType(splType.Rid, splType.TypeClass, newName);
    }

    /// <summary>
    /// The int is converted to UInt32. In the default unchecked context a negative value wraps
    /// around, for example -1 becomes 4294967295.
    /// </summary>
    protected ISplSwType GetSplType(int number, TypeClass type, string name)
    {
      return this.GetSplType((UInt32) number, type, name);
    }

    /// <summary>
    /// Types built only from class and name get Rid 0. Most fixed types in the Determine routines
    /// are built this way.
    /// </summary>
    protected ISplSwType GetSplTypeNoRid(TypeClass type, string name)
    {
      return this.GetSplType(0, type, name);
    }

    /// <summary>
    /// Every GetSplType overload ends here, so any change to how types are created happens in this
    /// one place.
    /// </summary>
    protected ISplSwType GetSplType(UInt32 number, TypeClass type, string name)
    {
      return SplTypes.GetCompatibilityWrapperFactory().CreateType(type, number, name);
    }

    /// <summary>
    /// Post-pass run last by GetPinType. It applies its rules in a fixed order: name widening,
    /// conversion flags, a default gate exception, the Array of Bool override, reference type
    /// replacement and polymorphic resolution. Each later rule sees what the earlier ones changed.
    /// For example, the CONDITION_2 step reads PossibleTypes after the Array of Bool step may
    /// already have replaced them.
    /// </summary>
    protected void AdaptLibraryCondition(PossiblePinTypesResult result)
    {
      // Renames only when exactly one type is possible; with two or more, the names stay. If
      // CONDITION_1 and CONDITION_11 are both present, the second rename overwrites the first name
      // but keeps the same Rid and class.
      if ((result.PossibleTypes.Length == 1) &&
          (result.DataTypeConditionsList.Contains(DataTypeConditions.CONDITION_1)))
      {
        result.SetPossibleTypes(new[]
          {GetSplTypeReplaceName(result.PossibleTypes[0], "Variant, Array of Char, Array of Byte")});
      }

      if ((result.PossibleTypes.Length == 1) &&
          (result.DataTypeConditionsList.Contains(DataTypeConditions.CONDITION_11)))
      {
        result.SetPossibleTypes(new[]
          {GetSplTypeReplaceName(result.PossibleTypes[0], "Variant, Array of WChar, Array of Word")});
      }

      if (result.DataTypeConditionsList.Contains(DataTypeConditions.CONDITION_10) ||
          result.DataTypeConditionsList.Contains(DataTypeConditions.CONDITION_2) ||
          result.DataTypeConditionsList.Contains(DataTypeConditions.CONDITION_25))
      {
        //contains CONDITION_10 or CONDITION_2 or CONDITION_25-->no implizit conversion
        result.IsImplicitConversionSupported = false;

        result.IsImplicitConversionErrorPossibleSupported = false;
      }
      else if (result.DataTypeConditionsList.Contains(DataTypeConditions.CONDITION_5))
      {
        // CONDITION_5 alone turns off only the error-possible variant.
        // IsImplicitConversionSupported keeps the value it already had.
        result.IsImplicitConversionErrorPossibleSupported = false;
      }

      // Sets this default only while no exception has been chosen, so an exception set earlier by
      // a Determine routine is never overwritten here.
      if (result.GateException == GateCheckExceptionRule.NONE)
      {
        if (result.DataTypeConditionsList.Contains(DataTypeConditions.CONDITION_13) ||
            result.DataTypeConditionsList.Contains(DataTypeConditions.CONDITION_12))
        {
          result.GateException = GateCheckExceptionRule.ALLOW_FB_CAPS_ANY_TYPE_EXPECTED;
        }
      }

      // Needs both CONDITION_23 and CONDITION_22. All earlier types are dropped for a single Array
      // of Bool. The hook runs while that is still the only entry, and Struct is appended after it
      // only under CONDITION_27.
      if (result.DataTypeConditionsList.Contains(DataTypeConditions.CONDITION_23) &&
          result.DataTypeConditionsList.Contains(DataTypeConditions.CONDITION_22))
      {
        result.SetPossibleTypes(new[] {this.GetSplTypeNoRid(TypeClass.ARRAY_OF_BOOL, "Array of Bool")});
        this.SetOriginalTypeInputLenEqualsOutputLen(result);
        if (result.DataTypeConditionsList.Contains(DataTypeConditions.CONDITION_27))
        {
          result.AddPossibleType(this.GetSplTypeNoRid(TypeClass.STRUCT, "Struct"));
        }
      }

      // Acts only when the pin's nav item has a reference type. Slot 0 of PossibleTypes is
      // replaced in place and other entries stay, so the array must already hold at least one
      // entry.
      if (result.DataTypeConditionsList.Contains(DataTypeConditions.CONDITION_25) &&
          result.PinNavItem != null)
      {
        var splType = result.PinNavItem.SplType;
        if (splType is ISplReferenceType)
        {
          var referencedType = ((ISplReferenceType) splType).ReferencedType.TypeClass;
          // OB_REF is mapped to FB_REF before the type is built. A nav item referencing OB_REF
          // therefore yields slot 0 with class FB_REF and the FB_REF Rid from
          // SimpleTypeToLowWordRid, while the name is still the nav item's own TypeName.
          if (referencedType == TypeClass.OB_REF)
          {
            referencedType = TypeClass.FB_REF;
          }

          string typeName = "";
          if (result.PinNavItem != null)
          {
            typeName = result.PinNavItem.TypeName;
          }
          result.PossibleTypes.SetValue(GetSplType(IdentInfo.SimpleTypeToLowWordRid(referencedType), referencedType, typeName),
            0);
          // ExpectedType is set to the replaced slot, so it follows the reference's class and not
          // the class found earlier.
          result.ExpectedType = result.PossibleTypes[0].TypeClass;
        }
      }

      // OriginalPinType is recorded only when exactly one type is possible. Otherwise it keeps
      // what earlier routines left, and the comparison after the hook uses that value.
      if (result.DataTypeConditionsList.Contains(DataTypeConditions.CONDITION_2))
      {
        if (result.PossibleTypes.Length == 1)
        {
          result.OriginalPinType = result.PossibleTypes[0];
        }

        this.CheckAndResolveSpecificPolymorphicBox(result);
        // The hook left one type with the original's class, meaning it changed nothing.
        // OriginalPinType goes back to the UNDEF marker so later checks see no distinct original.
        if ((result.PossibleTypes.Length == 1) &&
            (result.PossibleTypes[0].TypeClass == result.OriginalPinType.TypeClass))
        {
          result.OriginalPinType = this.GetSplTypeForUndef();
        }
      }
    }

    #endregion

    #region Determine functions named with the convention "Determine"+DetermineFunctionType

    /// <summary>
    /// Clears the possible types and the expected type first, so any declared pin type seeded by
    /// GetPinType is dropped for this family. Pin names other than IN, OUT and ENO end with no
    /// types and UNDEF.
    /// </summary>
    private void DetermineAssignmentAttempt(PossiblePinTypesResult result)
    {
      result.ResetPossibleTypes();
      result.ExpectedType = TypeClass.UNDEF;
      switch (result.Pin.UId.Name)
      {
        case PinNames.IN:
          // The parent PLC's feature set chooses between resolving the type from the template and
          // a fixed fallback.
          if (this.IsNonPersistentFbtReferenceSupported())
          {
            this.DetermineType(result);
            result.ExpectedType = result.PossibleTypes[0].TypeClass;
            // An ANY input adds CONDITION_12; the gate exception is set for every resolved input.
            if (result.ExpectedType == TypeClass.ANY)
            {
              result.AddDataTypeConditions(DataTypeConditions.CONDITION_12);
            }

            result.GateException = GateCheckExceptionRule.ALLOW_FB_CAPS_INVALID_ANY1_ANY2_AND_DIFFERENT_REFERENCE_TYPES_WITH_ANYPOINTER;
          }
          else
          {
            result.SetPossibleTypes(new ISplSwType[]
              {TypeSystemUtilities.ToOperandSoftwareType(TypeClass.ANY, false)});
            result.AddDataTypeConditions(DataTypeConditions.CONDITION_12);
            result.ExpectedType = TypeClass.ANY;
          }

          break;
        case PinNames.OUT:
          if (this.IsNonPersistentFbtReferenceSupported())
          {
            // The "src_type" template is resolved only to read the source class. PossibleTypes is
            // then replaced by the pin's declared type. An INVALID source leaves ExpectedType
            // UNDEF and sets neither an exception nor a condition.
            this.DetermineType(result, "src_type");
            var srcType = result.PossibleTypes[0].TypeClass;
            result.SetPossibleTypes(new ISplSwType[]
              {TypeSystemUtilities.ToOperandSoftwareType(result.Pin.Type, false)});
            if (srcType != TypeClass.INVALID)
            {
              if (srcType == TypeClass.DB_ANY)
              {
                result.AddDataTypeConditions(DataTypeConditions.CONDITION_30);
              }

              result.ExpectedType = TypeClass.FB;
              result.GateException =
                GateCheckExceptionRule.ALLOW_FB_CAPS_INVALID_ANY1_ANY2_AND_DIFFERENT_REFERENCE_TYPES_WITH_ANYPOINTER;
              result.AddDataTypeConditions(DataTypeConditions.CONDITION_25);
            }
          }
          else
          {
            // Without the feature, OUT takes its declared type, expects ANY and always gets
            // CONDITION_25, whatever the source.
            result.SetPossibleTypes(new ISplSwType[]
              {TypeSystemUtilities.ToOperandSoftwareType(result.Pin.Type, false)});
            result.AddDataTypeConditions(DataTypeConditions.CONDITION_25);
            result.ExpectedType = TypeClass.ANY;
          }

          break;
        // ENO keeps its declared type but is always expected as BOOL.
        case PinNames.ENO:
          result.SetPossibleTypes(new ISplSwType[]
            {TypeSystemUtilities.ToOperandSoftwareType(result.Pin.Type, false)});
          result.ExpectedType = TypeClass.BOOL;
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Asks Parent.PLC for its feature set on every call; the answer is not cached.
    /// </summary>
    protected bool IsNonPersistentFbtReferenceSupported()
    {
      return Parent.PLC.GetFeatureSet<IInternalFeatureSet>().IsNonPersistentFbtReferenceSupported();
    }

    /// <summary>
    /// Resolves the type only when the pin has no declared type; a declared type seeded by
    /// GetPinType stays. Conditions are then added by gate type and pin. In the type comparison
    /// gates, IN pin 1 gets CONDITION_12 and IN pin 2 gets CONDITION_13, and a pin with no number
    /// gets neither.
    /// </summary>
    private void DetermineVariantCount(PossiblePinTypesResult result)
    {
      if (result.Pin.Type == default(TypeClass))
      {
        this.DetermineType(result);

        if (result.PossibleTypes.Length > 0)
        {
          result.ExpectedType = result.PossibleTypes[0].TypeClass;
        }

        if (result.ExpectedType == TypeClass.ANY)
        {
          result.GateException = GateCheckExceptionRule.ALLOW_FB_CAPS_ANY_TYPE_EXPECTED;
        }
      }


      switch (result.Gate.Type)
      {
        case GateTypeInternal.IS_NULL:
        case GateTypeInternal.NOT_NULL:
          // Only the CTRL pin of the null tests gets conditions; other pins keep what the
          // resolution above gave them.
          if ((result.Pin.PinName == PinNames.CTRL))
          {
            result.AddDataTypeConditions(DataTypeConditions.CONDITION_12);
            result.AddDataTypeConditions(DataTypeConditions.CONDITION_25);
          }

          break;
        case GateTypeInternal.IS_ARRAY:
          if ((result.Pin.PinName == PinNames.CTRL))
          {
            result.AddDataTypeConditions(DataTypeConditions.CONDITION_12, DataTypeConditions.CONDITION_32);
          }

          break;
        case GateTypeInternal.EQ_Type:
        case GateTypeInternal.EQ_ElemType:
        case GateTypeInternal.NE_Type:
        case GateTypeInternal.NE_ElemType:
          if ((result.Pin.UId.Name == PinNames.IN) && (result.Pin.UId.PinNumber.HasValue) &&
              (result.Pin.UId.PinNumber.Value == 1))
          {
            result.AddDataTypeConditions(DataTypeConditions.CONDITION_12);
          }
          else if ((result.Pin.UId.Name == PinNames.IN) && (result.Pin.UId.PinNumber.HasValue) &&
                   (result.Pin.UId.PinNumber.Value == 2))
          {
            result.AddDataTypeConditions(DataTypeConditions.CONDITION_13);
          }

          break;
        case GateTypeInternal.CountOfElements:
          if (result.Pin.PinName == PinNames.IN)
          {
            result.AddDataTypeConditions(DataTypeConditions.CONDITION_12, DataTypeConditions.CONDITION_32);
          }
          break;

        case GateTypeInternal.EQ_TypeOfDB:
        case GateTypeInternal.NE_TypeOfDB:
          if ((result.Pin.UId.Name == PinNames.IN) && (result.Pin.UId.PinNumber.HasValue) &&
              (result.Pin.UId.PinNumber.Value == 1))
          {
            // Slot 0 is overwritten with DB_ANY whatever DetermineType or the declared type put
            // there, so PossibleTypes must hold at least one entry. Pin 2 is handled the same way
            // with DB_TYPE and also gets CONDITION_24.
            result.PossibleTypes.SetValue(TypeSystemUtilities.ToOperandSoftwareType(TypeClass.DB_ANY, false), 0);
            result.ExpectedType = TypeClass.DB_ANY;
          }
          else if ((result.Pin.UId.Name == PinNames.IN) && (result.Pin.UId.PinNumber.HasValue) &&
                   (result.Pin.UId.PinNumber.Value == 2))
          {
            result.AddDataTypeConditions(DataTypeConditions.CONDITION_24);
            result.PossibleTypes.SetValue(TypeSystemUtilities.ToOperandSoftwareType(TypeClass.DB_TYPE, false),
              0);
            result.ExpectedType = TypeClass.DB_TYPE;
          }
          break;
      }
    }

    /// <summary>
    /// OUT, IN1 and IN2 are resolved from the template. IN3 and IN4 become UInt with ALLOW_FB_CAPS
    /// on a plus target, or Int otherwise. The types are not reset first, so any other pin name
    /// keeps its seeded type, and ExpectedType is then taken from it again.
    /// </summary>
    private void DetermineABCDOutType(PossiblePinTypesResult result)
    {
      result.ExpectedType = TypeClass.UNDEF;
      switch (result.Pin.UId.Name)
      {
        case PinNames.OUT:
        case PinNames.IN1:
        case PinNames.IN2:
          this.DetermineType(result);
          break;
        case PinNames.IN3:
        case PinNames.IN4:
          if (result.IsPlusTarget)
          {
            result.SetPossibleTypes(new[] {this.GetSplTypeNoRid(TypeClass.UINT, "UInt")});
            result.GateException = GateCheckExceptionRule.ALLOW_FB_CAPS;
          }
          else
          {
            result.SetPossibleTypes(new[] {this.GetSplTypeNoRid(TypeClass.INT, "Int")});
          }

          break;
      }

      if (result.PossibleTypes.Length > 0)
      {
        result.ExpectedType = result.PossibleTypes[0].TypeClass;
      }
    }

    /// <summary>
    /// Seeds the type like DetermineVariantCount, then adds conditions by port. For VariantGet,
    /// SRC_PORT_1 gets CONDITION_12 and SRC_PORT_2 gets CONDITION_13 and CONDITION_15. VariantPut
    /// flips this: SRC_PORT_1 gets CONDITION_13, CONDITION_15 and CONDITION_17, and SRC_PORT_2 gets
    /// CONDITION_12.
    /// </summary>
    private void DetermineVariantGetPut(PossiblePinTypesResult result)
    {
      if (result.Pin.Type == default(TypeClass))
      {
        this.DetermineType(result);

        if (result.PossibleTypes.Length > 0)
        {
          result.ExpectedType = result.PossibleTypes[0].TypeClass;
        }

        if (result.ExpectedType == TypeClass.ANY)
        {
          result.GateException = GateCheckExceptionRule.ALLOW_FB_CAPS_ANY_TYPE_EXPECTED;
        }
      }


      switch (result.Gate.Type)
      {
        case GateTypeInternal.VariantGet:
          if ((result.Pin.UId.Name == PinNames.SRC_PORT_1))
          {
            result.AddDataTypeConditions(DataTypeConditions.CONDITION_12);
          }
          else if ((result.Pin.UId.Name == PinNames.SRC_PORT_2))
          {
            result.AddDataTypeConditions(DataTypeConditions.CONDITION_13);
            result.AddDataTypeConditions(DataTypeConditions.CONDITION_15);
          }
          break;

        case GateTypeInternal.VariantPut:
          if ((result.Pin.UId.Name == PinNames.SRC_PORT_1))
          {
            result.AddDataTypeConditions(DataTypeConditions.CONDITION_13);
            result.AddDataTypeConditions(DataTypeConditions.CONDITION_15);
            result.AddDataTypeConditions(DataTypeConditions.CONDITION_17);
          }
          else if ((result.Pin.UId.Name == PinNames.SRC_PORT_2))
          {
            result.AddDataTypeConditions(DataTypeConditions.CONDITION_12);
          }
          break;
      }
    }

    /// <summary>
    /// Only IN and OUT are reset and resolved, even if a type was declared. Other pins keep the
    /// seeded types and ExpectedType from GetPinType.
    /// </summary>
    private void DetermineSelect(PossiblePinTypesResult result)
    {
      switch (result.Pin.UId.Name)
      {
        case PinNames.IN:
        case PinNames.OUT:
          result.ResetPossibleTypes();
          result.ExpectedType = TypeClass.UNDEF;
          this.DetermineType(result);
          if (result.PossibleTypes.Length > 0)
          {
            result.ExpectedType = result.PossibleTypes[0].TypeClass;
          }

          break;
        default:
          break;
      }
    }

    /// <summary>
    /// IN and OUT are fixed to Bool, but ExpectedType is not set here. Every other pin keeps its
    /// types and only gets the port-type exception.
    /// </summary>
    private void DetermineJoker(PossiblePinTypesResult result)
    {
      switch (result.Pin.UId.Name)
      {
        case PinNames.IN:
        case PinNames.OUT:
          result.SetPossibleTypes(new[] {this.GetSplTypeNoRid(TypeClass.BOOL, "Bool")});
          break;
        default:
          result.GateException = GateCheckExceptionRule.ALLOW_FB_CAPS_ANYTYPE_PORTTYPE_DIFFERENT;
          break;
      }
    }

    /// <summary>
    /// In FLG without an Owner this returns before touching the result, so the seeded types remain.
    /// The types are cleared only for pins with no declared type.
    /// </summary>
    private void DetermineABCOutType(PossiblePinTypesResult result)
    {
      if (this.IsFLG && result.Owner == null)
      {
        return;
      }

      if (result.Pin.Type == default(TypeClass))
      {
        result.ResetPossibleTypes();
        result.ExpectedType = TypeClass.UNDEF;
      }

      switch (result.Gate.Type)
      {
        // Limit resolves OUT and all three inputs from "SrcType", so they share one type.
        case GateTypeInternal.Limit:
          switch (result.Pin.UId.Name)
          {
            case PinNames.OUT:
            case PinNames.IN1:
            case PinNames.IN2:
            case PinNames.IN3:
              this.DetermineType(result, "SrcType");
              break;
            default:
              break;
          }

          break;
        // Insert resolves the string pins from "str_type", while IN3 is always Int.
        case GateTypeInternal.Insert:
          switch (result.Pin.UId.Name)
          {
            case PinNames.OUT:
            case PinNames.IN1:
            case PinNames.IN2:
              this.DetermineType(result, "str_type");
              break;
            case PinNames.IN3:
              result.SetPossibleTypes(new[] {this.GetSplTypeNoRid(TypeClass.INT, "Int")});
              break;
            default:
              break;
          }

          break;
        case GateTypeInternal.Mid:
        case GateTypeInternal.Delete:
          switch (result.Pin.UId.Name)
          {
            case PinNames.OUT:
            case PinNames.IN1:
              this.DetermineType(result);
              break;
            // Mid and Delete take their IN2 and IN3 numbers as UInt with ALLOW_FB_CAPS on a plus
            // target, otherwise as Int.
            case PinNames.IN2:
            case PinNames.IN3:
              if (result.IsPlusTarget)
              {
                result.SetPossibleTypes(new[] {this.GetSplTypeNoRid(TypeClass.UINT, "UInt")});
                result.GateException = GateCheckExceptionRule.ALLOW_FB_CAPS;
              }
              else
              {
                result.SetPossibleTypes(new[] {this.GetSplTypeNoRid(TypeClass.INT, "Int")});
              }

              break;
            default:
              break;
          }

          break;
        case GateTypeInternal.Scale:
        case GateTypeInternal.Normalize:
          switch (result.Pin.UId.Name)
          {
            case PinNames.OUT:
            case PinNames.IN1:
            case PinNames.IN2:
            case PinNames.IN3:
              this.DetermineType(result);
              break;
            default:
              break;
          }

          break;
        default:
          // Gates not listed choose the template by direction: "SrcType" for inputs and "DestType"
          // for outputs. A pin with neither direction gets a single Undef type.
          if (result.Pin.Dir == PinDirection.INPUT)
          {
            this.DetermineType(result, "SrcType");
          }
          else if (result.Pin.Dir == PinDirection.OUTPUT)
          {
            this.DetermineType(result, "DestType");
          }
          else
          {
            result.SetPossibleTypes(new[] {this.GetSplTypeNoRid(TypeClass.UNDEF, "Undef")});
          }

          break;
      }

      if (result.PossibleTypes.Length > 0)
      {
        result.ExpectedType = result.PossibleTypes[0].TypeClass;
      }
    }

    /// <summary>
    /// RegNr1 and EN_LOP are marked ALWAYS_VALID; no pin's types are changed here.
    /// </summary>
    private void DetermineJump(PossiblePinTypesResult result)
    {
      switch (result.Pin.UId.Name)
      {
        case PinNames.RegNr1:
        case PinNames.EN_LOP:
          result.GateException = GateCheckExceptionRule.ALWAYS_VALID;
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Returns early in FLG without an Owner. ELSE and EN_LOP are always valid. OUT1 and DST1 are
    /// reset and resolved even when a type is declared.
    /// </summary>
    private void DetermineSwitch(PossiblePinTypesResult result)
    {
      if (this.IsFLG && result.Owner == null)
      {
        return;
      }

      switch (result.Pin.UId.Name)
      {
        case PinNames.ELSE:
        case PinNames.EN_LOP:
          result.GateException = GateCheckExceptionRule.ALWAYS_VALID;
          break;
        case PinNames.OUT1:
        case PinNames.DST1:
          result.ResetPossibleTypes();
          result.ExpectedType = TypeClass.UNDEF;
          this.DetermineType(result);
          if (result.PossibleTypes.Length > 0)
          {
            result.ExpectedType = result.PossibleTypes[0].TypeClass;
          }

          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Virtual so subclasses can change binary gate handling. For pins with no declared type, the
    /// types and the output RefID/UId arrays are cleared and IsMultipleOutputMove is set false
    /// before the gate-specific branch runs.
    /// </summary>
    protected virtual void DetermineBinaryType(PossiblePinTypesResult result)
    {
      if (result.Pin.Type == default(TypeClass))
      {
        result.ResetPossibleTypes();
        result.ExpectedType = TypeClass.UNDEF;
        result.RefIDsPinsOutput = new int[] { };
        result.UIdsPinsOutput = new int[] { };
        result.IsMultipleOutputMove = false;
      }

      switch (result.Gate.Type)
      {
        case GateTypeInternal.Expt:
          if (result.Pin.Type == default(TypeClass))
          {
            this.DetermineType(result);
            if (result.PossibleTypes.Length > 0)
            {
              result.ExpectedType = result.PossibleTypes[0].TypeClass;
            }
          }

          break;
        case GateTypeInternal.MoveBlockI:
        case GateTypeInternal.MoveBlockU:
        case GateTypeInternal.FillBlockI:
        case GateTypeInternal.FillBlockU:
          // Block move and fill decide by FldConnectionUId, the connection that was passed in, not
          // by the pin itself. Nothing happens when the pin has a declared type or no connection.
          if (result.Pin.Type == default(TypeClass) && result.FldConnectionUId != null)
          {
            // IN pin 2 takes USInt, UInt and UDInt, plus ULInt on the one PlcScope family tested.
            // ExpectedType is UINT even though the first entry is USInt, for example four entries
            // with UINT expected on that family.
            if ((result.FldConnectionUId.Name == PinNames.IN) && (result.FldConnectionUId.PinNumber.HasValue) &&
                (result.FldConnectionUId.PinNumber.Value == 2))
            {
              result.SetPossibleTypes(new[]
                {
                  this.GetSplTypeNoRid(TypeClass.USINT, "USInt"), this.GetSplTypeNoRid(TypeClass.UINT, "UInt"),
                  this.GetSplTypeNoRid(TypeClass.UDINT, "UDInt")
                });
              if (Parent.PLC.PlcScope == PlcScope.FamilyS7_1500)
              {
                result.AddPossibleType(this.GetSplTypeNoRid(TypeClass.ULINT, "ULInt"));
              }

              result.ExpectedType = TypeClass.UINT;
            }
            else
            {
              // The exception is chosen before the move types are looked up, because GetMoveTypes
              // uses GateException. A fill pin that is neither input nor output keeps its earlier
              // exception.
              if ((result.Gate.Type == GateTypeInternal.MoveBlockI) ||
                  (result.Gate.Type == GateTypeInternal.MoveBlockU))
              {
                result.GateException = GateCheckExceptionRule.ALLOW_FB_CAPS_ANY16_32_AND_VALUES_OUT;
                result.AddDataTypeConditions(DataTypeConditions.CONDITION_6);
              }
              else if ((result.Gate.Type == GateTypeInternal.FillBlockI) ||
                       (result.Gate.Type == GateTypeInternal.FillBlockU))
              {
                if (result.Pin.Direction == PinDirection.OUTPUT)
                {
                  result.GateException = GateCheckExceptionRule.ALLOW_FB_CAPS_ANY16_32_AND_VALUES_IN;
                  result.AddDataTypeConditions(DataTypeConditions.CONDITION_7);
                }
                else if (PinDirection.INPUT == result.Pin.Direction)
                {
                  result.GateException = GateCheckExceptionRule.ALLOW_FB_CAPS_ANY_32_INT_INT_VALUESIN;
                }
              }

              this.GetExpectedDatatypeFromMove(result);
              if (result.PossibleTypes.Length == 0)
              {
                this.GetMoveTypes(result);
              }
            }
          }

          break;
        case GateTypeInternal.Find:
          // Find's unnumbered OUT is its Int result. This also runs when a declared type exists,
          // replacing it with Int; a null connection goes to the else branch.
          if ((null != result.FldConnectionUId) && (result.FldConnectionUId.Name == PinNames.OUT) &&
              (!result.FldConnectionUId.PinNumber.HasValue))
          {
            result.SetPossibleTypes(new[] {this.GetSplTypeNoRid(TypeClass.INT, "Int")});
          }
          else
          {
            if (result.Pin.Type == default(TypeClass))
            {
              this.DetermineType(result);
            }
          }

          if (result.PossibleTypes.Length > 0)
          {
            result.ExpectedType = result.PossibleTypes[0].TypeClass;
          }

          break;
        case GateTypeInternal.Left:
        case GateTypeInternal.Right:
          // The IN pin 2 of Left and Right is fixed to Int. Every other pin is resolved only when
          // it has no declared type.
          if ((null != result.FldConnectionUId) && (result.FldConnectionUId.Name == PinNames.IN) &&
              (result.FldConnectionUId.PinNumber.HasValue) && (result.FldConnectionUId.PinNumber.Value == 2))
          {
            result.SetPossibleTypes(new[] {this.GetSplTypeNoRid(TypeClass.INT, "Int")});
          }
          else
          {
            if (result.Pin.Type == default(TypeClass))
            {
              this.DetermineType(result);
            }
          }

          if (result.PossibleTypes.Length > 0)
          {
            result.ExpectedType = result.PossibleTypes[0].TypeClass;
          }

          break;
        default:
          // Any other binary gate resolves only untyped pins, so a declared type stays as seeded.
          if (result.Pin.Type == default(TypeClass))
          {
            this.DetermineType(result);
            if (result.PossibleTypes.Length > 0)
            {
              result.ExpectedType = result.PossibleTypes[0].TypeClass;
            }
          }

          break;
      }
    }

    /// <summary>
    /// Acts only on pins with no declared type, and never sets ExpectedType. For call boxes, the
    /// first entry depends on the plus target (DB_ANY, else Block_DB) and Block_SDB is always
    /// second.
    /// </summary>
    private void DetermineBlockCoil(PossiblePinTypesResult result)
    {
      if (result.Pin.Type == default(TypeClass))
      {
        switch (result.Gate.Type)
        {
          case GateTypeInternal.CallBox:
          case GateTypeInternal.CallSymbolicBox:
            result.SetPossibleTypes(new[]
            {
              result.IsPlusTarget ? this.GetSplTypeNoRid(TypeClass.DB_ANY, "DB_ANY") : this.GetSplTypeNoRid(TypeClass.BLOCK_DB, "Block_DB"),
              this.GetSplTypeNoRid(TypeClass.BLOCK_SDB, "Block_SDB")
            });
            break;
          case GateTypeInternal.FcCoil:
            result.SetPossibleTypes(new[]
              {this.GetSplTypeNoRid(TypeClass.BLOCK_FC, "Block_FC"), this.GetSplTypeNoRid(TypeClass.BLOCK_SFC, "Block_SFC")});
            result.GateException = GateCheckExceptionRule.ALLOW_FB_CAPS_AND_SPINPUT;
            break;
          default:
            break;
        }
      }
    }

    /// <summary>
    /// Types are cleared for pins with no declared type, so a coil gate not listed below ends with
    /// no possible types.
    /// </summary>
    private void DetermineCoilType(PossiblePinTypesResult result)
    {
      if (result.Pin.Type == default(TypeClass))
      {
        result.ResetPossibleTypes();
      }

      switch (result.Gate.Type)
      {
        case GateTypeInternal.Coil:
        case GateTypeInternal.SCoil:
          if (result.Pin.UId.Name == PinNames.CTRL)
          {
            result.SetPossibleTypes(new[] {this.GetSplTypeNoRid(TypeClass.BOOL, "Bool")});
            result.GateException = GateCheckExceptionRule.ALLOW_FB_CAPS_EXCLUDING_TARGET_POINTER_ANYPOINTER_POINTER_AND_LIBBI;
          }

          break;
        case GateTypeInternal.RCoil:
          if (result.Pin.UId.Name == PinNames.CTRL)
          {
            // RCoil's CTRL allows Bool, Counter and Timer on every PlcScope except the one
            // compared here, where it allows only Bool.
            if (Parent.PLC.PlcScope != PlcScope.FamilyS7_1200)
            {
              result.SetPossibleTypes(new[]
              {
                this.GetSplTypeNoRid(TypeClass.BOOL, "Bool"), this.GetSplTypeNoRid(TypeClass.CT, "Counter"),
                this.GetSplTypeNoRid(TypeClass.TIMER, "Timer")
              });
            }
            else
            {
              result.SetPossibleTypes(new[] {this.GetSplTypeNoRid(TypeClass.BOOL, "Bool")});
            }

            result.GateException = GateCheckExceptionRule.ALLOW_FB_CAPS_EXCLUDING_TARGET_POINTER_ANYPOINTER_POINTER_AND_LIBBI;
          }

          break;
        case GateTypeInternal.ResetIECTimerCoil:
          if (result.Pin.UId.Name == PinNames.CTRL)
          {
            // Parent must implement IIECPLObject here, because the direct cast throws
            // InvalidCastException otherwise. The timer list comes from IdentInfo.
            result.SetPossibleTypes(this.IdentInfo.GetPlusTimerTypes((IIECPLObject) Parent, true));
            result.GateException = GateCheckExceptionRule.ALLOW_ANY_TARGET_ANY_CTRL;
          }

          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Clears all move, output, nav, block and type state on every call, even when a type was
    /// declared. The FLG check comes after the clearing, so FLG without an Owner returns with an
    /// empty result.
    /// </summary>
    private void DetermineCompareType(PossiblePinTypesResult result)
    {
      result.RefIdsMove = new int[] { };
      result.ResetPossibleTypes();
      result.RefIDsPinsOutput = new int[] { };
      result.UIdsPinsOutput = new int[] { };
      result.PinNavItem = null;
      result.PinBlockBL = null;
      result.ExpectedType = TypeClass.UNDEF;
      result.OriginalPinType = this.GetSplTypeForUndef();
      if (this.IsFLG && result.Owner == null)
      {
        return;
      }

      // This exception is set before DetermineType, so the type can be resolved with it in place.
      result.GateException = GateCheckExceptionRule.ALLOW_ALL_TYPES_ONLY_WITH_CONVERSION_FB_CAPS;
      this.DetermineType(result);
      if (result.PossibleTypes.Length == 1)
      {
        result.OriginalPinType = result.PossibleTypes[0];
      }

      // The compare hook runs for IN pin 2 outside FLG. In FLG it runs whenever the single
      // resolved type was ANY; a pin with no number counts as 0 through GetValueOrDefault.
      if ((!this.IsFLG && ((result.Pin.UId.Name == PinNames.IN) && (result.Pin.UId.PinNumber.GetValueOrDefault() == 2))) ||
          (this.IsFLG && (result.OriginalPinType.TypeClass == TypeClass.ANY)))
      {
        this.GetExpectedDatatypeFromCompareBox(result);
      }

      // With one or two types, a first entry matching the original's class resets the marker.
      // Otherwise, unless POINTER is expected, Variant and CONDITION_12 are added. Example:
      // original Int, hook gives [Real], result [Real, Variant] with REAL expected. Three or more
      // types are left as they are.
      if (result.PossibleTypes.Length > 0)
      {
        result.ExpectedType = result.PossibleTypes[0].TypeClass;
        if (result.PossibleTypes.Length <= 2)
        {
          if (result.PossibleTypes[0].TypeClass == result.OriginalPinType.TypeClass)
          {
            result.OriginalPinType = this.GetSplTypeForUndef();
          }
          else if ((result.ExpectedType != TypeClass.POINTER))
          {
            result.AddPossibleType(this.GetSplTypeNoRid(TypeClass.ANY, "Variant"));
            result.AddDataTypeConditions(DataTypeConditions.CONDITION_12);
          }
        }
      }

      // Any ANY involvement turns off both conversion flags and adds CONDITION_21.
      if ((result.ExpectedType == TypeClass.ANY) || (result.OriginalPinType.TypeClass == TypeClass.ANY))
      {
        result.IsImplicitConversionSupported = false;
        result.IsImplicitConversionErrorPossibleSupported = false;
        result.AddDataTypeConditions(DataTypeConditions.CONDITION_21);
      }
    }

    /// <summary>
    /// Serves both FieldRead and FieldWrite. Only untyped pins are resolved, and Mask and PT get
    /// special exceptions whether or not a type was declared.
    /// </summary>
    private void DetermineFieldWrite(PossiblePinTypesResult result)
    {
      if (this.IsFLG && result.Owner == null)
      {
        return;
      }

      if (result.Pin.Type == default(TypeClass))
      {
        result.ResetPossibleTypes();
        result.ExpectedType = TypeClass.UNDEF;
        this.DetermineType(result);
        if (result.PossibleTypes.Length > 0)
        {
          result.ExpectedType = result.PossibleTypes[0].TypeClass;
        }
      }

      switch (result.Pin.UId.Name)
      {
        case PinNames.Mask:
          result.GateException = GateCheckExceptionRule.ALLOW_FB_CAPS_MASK_CONDITION_ONLY;
          break;
        case PinNames.PT:
          result.GateException = GateCheckExceptionRule.ALLOW_FB_CAPS_DIAG_CONDITIONS;
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// ExpectedType is cleared for untyped pins but PossibleTypes is not. CONVERT_BOX_ONLY is set
    /// only for the Convert gate, so other gates of the family keep their earlier exception.
    /// </summary>
    private void DetermineConvertType(PossiblePinTypesResult result)
    {
      if (result.Pin.Type == default(TypeClass))
      {
        result.ExpectedType = TypeClass.UNDEF;
      }

      switch (result.Pin.UId.Name)
      {
        case PinNames.IN:
        case PinNames.OUT:
          this.DetermineType(result);
          if (result.Gate.Type == GateTypeInternal.Convert)
          {
            result.GateException = GateCheckExceptionRule.CONVERT_BOX_ONLY;
          }

          break;
        default:
          break;
      }

      if (result.PossibleTypes.Length > 0)
      {
        result.ExpectedType = result.PossibleTypes[0].TypeClass;
      }
    }

    /// <summary>
    /// Unlike most routines, this clears the types before the FLG check. An untyped pin in FLG
    /// without an Owner therefore returns with no possible types.
    /// </summary>
    private void DetermineExtensibleInput(PossiblePinTypesResult result)
    {
      if (result.Pin.Type == default(TypeClass))
      {
        result.ResetPossibleTypes();
        result.ExpectedType = TypeClass.UNDEF;
      }

      if (this.IsFLG && result.Owner == null)
      {
        return;
      }

      switch (result.Pin.UId.Name)
      {
        case PinNames.IN:
        case PinNames.OUT:
          // The LREF exception is set before DetermineType so resolution sees it.
          if (result.Gate is IFLDLREFGate)
          {
            result.GateException = GateCheckExceptionRule.ALLOW_FB_CAPS_DIFFERENT_LRECL_LREAL_REAL_OR_TIME_DATE_DT;
          }

          this.DetermineType(result);
          break;
        default:
          break;
      }

      if (result.PossibleTypes.Length > 0)
      {
        result.ExpectedType = result.PossibleTypes[0].TypeClass;
      }
    }

    /// <summary>
    /// The CTRL pin accepts Real or LReal, expects REAL and is limited to the OK box by its
    /// exception.
    /// </summary>
    private void DetermineOK(PossiblePinTypesResult result)
    {
      switch (result.Pin.UId.Name)
      {
        case PinNames.CTRL:
          result.SetPossibleTypes(new[]
            {this.GetSplTypeNoRid(TypeClass.REAL, "Real"), this.GetSplTypeNoRid(TypeClass.LREAL, "LReal")});
          result.ExpectedType = TypeClass.REAL;
          result.GateException = GateCheckExceptionRule.OK_BOX_ONLY;
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Only RET_VAL changes: it becomes Variant with CONDITION_19, and ExpectedType is not set.
    /// </summary>
    private void DetermineFamilyTypeLowerUpperBound(PossiblePinTypesResult result)
    {
      switch (result.Pin.UId.Name)
      {
        case PinNames.RET_VAL:
          result.SetPossibleTypes(new[] {this.GetSplTypeNoRid(TypeClass.ANY, "Variant")});
          result.AddDataTypeConditions(DataTypeConditions.CONDITION_19);
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Only CTRL is reset and resolved; other pins keep their seeded types.
    /// </summary>
    private void DetermineInc(PossiblePinTypesResult result)
    {
      if (this.IsFLG && result.Owner == null)
      {
        return;
      }

      switch (result.Pin.UId.Name)
      {
        case PinNames.CTRL:
          result.ResetPossibleTypes();
          result.ExpectedType = TypeClass.UNDEF;
          this.DetermineType(result);
          break;
        default:
          break;
      }

      if (result.PossibleTypes.Length > 0)
      {
        result.ExpectedType = result.PossibleTypes[0].TypeClass;
      }
    }

    /// <summary>
    /// IN, First and Last are each reset and resolved on their own.
    /// </summary>
    private void DetermineRange(PossiblePinTypesResult result)
    {
      if (this.IsFLG && result.Owner == null)
      {
        return;
      }

      switch (result.Pin.UId.Name)
      {
        case PinNames.IN:
        case PinNames.First:
        case PinNames.Last:
          result.ResetPossibleTypes();
          result.ExpectedType = TypeClass.UNDEF;
          this.DetermineType(result);
          break;
        default:
          break;
      }

      if (result.PossibleTypes.Length > 0)
      {
        result.ExpectedType = result.PossibleTypes[0].TypeClass;
      }
    }

    /// <summary>
    /// IN, OUT and ELSE are reset and resolved. Other pins, such as the selector, keep their seeded
    /// types.
    /// </summary>
    private void DetermineMux(PossiblePinTypesResult result)
    {
      if (this.IsFLG && result.Owner == null)
      {
        return;
      }

      switch (result.Pin.UId.Name)
      {
        case PinNames.IN:
        case PinNames.OUT:
        case PinNames.ELSE:
          result.ResetPossibleTypes();
          result.ExpectedType = TypeClass.UNDEF;
          this.DetermineType(result);
          break;
        default:
          break;
      }

      if (result.PossibleTypes.Length > 0)
      {
        result.ExpectedType = result.PossibleTypes[0].TypeClass;
      }
    }

    /// <summary>
    /// Has no reset and no FLG check, so DetermineType runs on top of any seeded types.
    /// </summary>
    private void DetermineExtensibleOutput(PossiblePinTypesResult result)
    {
      switch (result.Pin.UId.Name)
      {
        case PinNames.IN:
        case PinNames.OUT:
          this.DetermineType(result);
          break;
        default:
          break;
      }

      if (result.PossibleTypes.Length > 0)
      {
        result.ExpectedType = result.PossibleTypes[0].TypeClass;
      }
    }

    /// <summary>
    /// OUT's type comes from the source template. WString gives DInt, and anything else gives Int,
    /// including no result. For example, a String input gives an Int OUT.
    /// </summary>
    private void DetermineMax_Len(PossiblePinTypesResult result)
    {
      switch (result.Pin.UId.Name)
      {
        case PinNames.IN:
          this.DetermineType(result);
          break;
        case PinNames.OUT:
          {
            this.DetermineType(result, "SrcType");

            if ((result.PossibleTypes.Length > 0) && (result.PossibleTypes[0].TypeClass == TypeClass.WSTRING))
            {
              result.SetPossibleTypes(new[] {this.GetSplTypeNoRid(TypeClass.DINT, "DInt")});
            }
            else
            {
              result.SetPossibleTypes(new[] {this.GetSplTypeNoRid(TypeClass.INT, "Int")});
            }
          }

          break;
      }

      if (result.PossibleTypes.Length > 0)
      {
        result.ExpectedType = result.PossibleTypes[0].TypeClass;
      }
    }

    /// <summary>
    /// Virtual. S_Conv gets its exception before resolving; other pins keep their types and only
    /// have ExpectedType refreshed.
    /// </summary>
    protected virtual void DetermineUnaryType(PossiblePinTypesResult result)
    {
      switch (result.Pin.UId.Name)
      {
        case PinNames.IN:
        case PinNames.OUT:
          {
            result.ExpectedType = TypeClass.UNDEF;
            if (result.Gate.Type == GateTypeInternal.S_Conv)
            {
              result.GateException = GateCheckExceptionRule.ALLOW_FB_CAPS_DIFFERENT_LRECL_LREAL_REAL_OR_TIME_DATE_DT;
            }

            this.DetermineType(result);
          }

          break;
        default:
          break;
      }

      if (result.PossibleTypes.Length > 0)
      {
        result.ExpectedType = result.PossibleTypes[0].TypeClass;
      }
    }

    /// <summary>
    /// Follows the same rules as DetermineMux for IN, OUT and ELSE.
    /// </summary>
    private void DetermineDemux(PossiblePinTypesResult result)
    {
      if (this.IsFLG && result.Owner == null)
      {
        return;
      }

      switch (result.Pin.UId.Name)
      {
        case PinNames.IN:
        case PinNames.OUT:
        case PinNames.ELSE:
          result.ResetPossibleTypes();
          result.ExpectedType = TypeClass.UNDEF;
          this.DetermineType(result);
          break;
        default:
          break;
      }

      if (result.PossibleTypes.Length > 0)
      {
        result.ExpectedType = result.PossibleTypes[0].TypeClass;
      }
    }

    /// <summary>
    /// Shared by the Timer family and the classic timer coils. CTRL and QU become Timer with
    /// ExpectedType left UNDEF, while PT and ET are S5Time.
    /// </summary>
    protected void DetermineTimer(PossiblePinTypesResult result)
    {
      switch (result.Pin.UId.Name)
      {
        case PinNames.CTRL:
        case PinNames.QU:
          result.ExpectedType = TypeClass.UNDEF;
          result.SetPossibleTypes(new[] {this.GetSplTypeNoRid(TypeClass.TIMER, "Timer")});
          break;

        case PinNames.PT:
        case PinNames.ET:
          result.SetPossibleTypes(new[] {this.GetSplTypeNoRid(TypeClass.S5TIME, "S5Time")});
          result.ExpectedType = TypeClass.S5TIME;
          break;

        case PinNames.Q:
        case PinNames.VALUE:
          // Q and VALUE keep their types but lose both implicit-conversion flags.
          result.IsImplicitConversionSupported = false;
          result.IsImplicitConversionErrorPossibleSupported = false;
          break;
      }
    }

    private void DetermineSuperCoil(PossiblePinTypesResult result)
    {
      switch (result.Gate.Type)
      {
        // ScCoil's CTRL is a Counter. PT is a Word with conversion turned off and the null-error
        // exception.
        case GateTypeInternal.ScCoil:
          switch (result.Pin.UId.Name)
          {
            case PinNames.CTRL:
              result.SetPossibleTypes(new[] {this.GetSplTypeNoRid(TypeClass.CT, "Counter")});
              break;

            case PinNames.PT:
              result.SetPossibleTypes(new[] {this.GetSplTypeNoRid(TypeClass.WORD, "Word")});
              result.ExpectedType = result.PossibleTypes[0].TypeClass;
              result.GateException = GateCheckExceptionRule.ALLOW_FB_CAPS_IMPLICIT_CONVERSION_ERROR_IF_NULL;
              result.IsImplicitConversionErrorPossibleSupported = false;
              result.IsImplicitConversionSupported = false;
              break;

            default:
              break;
          }

          break;

        case GateTypeInternal.SpCoil:
        case GateTypeInternal.SeCoil:
        case GateTypeInternal.SdCoil:
        case GateTypeInternal.SsCoil:
        case GateTypeInternal.SfCoil:
          this.DetermineTimer(result);
          break;

        case GateTypeInternal.CoilTP:
        case GateTypeInternal.CoilTON:
        case GateTypeInternal.CoilTOF:
        case GateTypeInternal.CoilTONR:
        case GateTypeInternal.PtCoil:
          switch (result.Pin.UId.Name)
          {
            case PinNames.CTRL:
            case PinNames.PT:
              // The IEC coils resolve CTRL and PT only when no possible type is present. A
              // declared type seeded by GetPinType is therefore kept, and only the exception
              // changes.
              result.GateException = GateCheckExceptionRule.ALLOW_ANY_TARGET_ANY_CTRL;
              if (result.PossibleTypes.Length == 0)
              {
                this.DetermineIecTimer(result);
              }
              break;
            default:
              break;
          }

          break;

        default:
          break;
      }
    }

    /// <summary>
    /// CTRL and CTRL2 are Counter with ExpectedType UNDEF. PV is a Word with both conversion flags
    /// off.
    /// </summary>
    private void DetermineCounter(PossiblePinTypesResult result)
    {
      switch (result.Pin.UId.Name)
      {
        case PinNames.CTRL:
        case PinNames.CTRL2:
          result.ExpectedType = TypeClass.UNDEF;
          result.SetPossibleTypes(new[] {this.GetSplTypeNoRid(TypeClass.CT, "Counter")});
          break;

        case PinNames.PV:
          result.SetPossibleTypes(new[] {this.GetSplTypeNoRid(TypeClass.WORD, "Word")});
          result.ExpectedType = TypeClass.WORD;
          result.GateException = GateCheckExceptionRule.ALLOW_FB_CAPS_IMPLICIT_CONVERSION_ERROR_IF_NULL;
          result.IsImplicitConversionErrorPossibleSupported = false;
          result.IsImplicitConversionSupported = false;
          break;

        case PinNames.Q:
        case PinNames.VALUE:
          result.IsImplicitConversionSupported = false;
          result.IsImplicitConversionErrorPossibleSupported = false;
          break;
      }
    }

    /// <summary>
    /// Virtual. For untyped IN and OUT, this exception is set before DetermineMove, which keeps it
    /// because it overwrites only other exceptions.
    /// </summary>
    protected virtual void DetermineS_Move(PossiblePinTypesResult result)
    {
      switch (result.Pin.UId.Name)
      {
        case PinNames.IN:
        case PinNames.OUT:
          if (result.Pin.Type == default(TypeClass))
          {
            result.GateException = GateCheckExceptionRule.ALLOW_FB_CAPS_DIFFERENT_REF_TYPES;
            this.DetermineMove(result);
          }

          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Only IN and OUT are handled; any other pin name leaves the result unchanged.
    /// </summary>
    private void DetermineMove(PossiblePinTypesResult result)
    {
      switch (result.Pin.UId.Name)
      {
        case PinNames.IN:
        case PinNames.OUT:
        {
          // Any exception other than the S_Move one is replaced by the default move exception.
          if (result.GateException != GateCheckExceptionRule.ALLOW_FB_CAPS_DIFFERENT_REF_TYPES)
          {
            result.GateException = GateCheckExceptionRule.ALLOW_PAREN_FB_CAPS_DIFFERENT_LRECL_LREAL_REAL_OR_TIME_DATE_DT;
          }

          this.GetExpectedDatatypeFromMove(result);

          if (result.PossibleTypes.Length > 0)
          {
            // Variant anywhere in the list makes ANY the expected type, whatever its position.
            if (result.PossibleTypes.Contains(this.GetSplTypeNoRid(TypeClass.ANY, "Variant")))
            {
              result.ExpectedType = TypeClass.ANY;
            }
            else
            {
              result.ExpectedType = result.PossibleTypes[0].TypeClass;
            }
          }
          else
          {
            // The fallback list does not set ExpectedType, so a stale ANY from earlier steps is
            // reset to UNDEF here.
            this.GetMoveTypes(result);
            if (result.ExpectedType == TypeClass.ANY)
            {
              result.ExpectedType = TypeClass.UNDEF;
            }

            // An output gets CONDITION_25 on a plus target only in this fallback branch, while an
            // input gets it in both branches below.
            if ((result.Pin.Direction == PinDirection.OUTPUT) &&
                (result.GateException == GateCheckExceptionRule.ALLOW_PAREN_FB_CAPS_DIFFERENT_LRECL_LREAL_REAL_OR_TIME_DATE_DT) &&
                (result.IsPlusTarget))
            {
              result.DataTypeConditionsList.Add(DataTypeConditions.CONDITION_25);
            }
          }

          if ((result.Pin.Direction == PinDirection.INPUT) &&
              (result.GateException == GateCheckExceptionRule.ALLOW_PAREN_FB_CAPS_DIFFERENT_LRECL_LREAL_REAL_OR_TIME_DATE_DT) &&
              (result.IsPlusTarget))
          {
            result.AddDataTypeConditions(DataTypeConditions.CONDITION_25);
          }

          // An expected ANY adds CONDITION_25 and CONDITION_12 and records ANY, named by AsString,
          // as the original pin type.
          if (result.ExpectedType == TypeClass.ANY)
          {
            result.AddDataTypeConditions(DataTypeConditions.CONDITION_25, DataTypeConditions.CONDITION_12);
            result.OriginalPinType =
              this.GetSplTypeNoRid(result.ExpectedType, OperandTypeUtilites.AsString(result.ExpectedType));
          }

          break;
        }
      }
    }

    /// <summary>
    /// Contacts only get an exception; their types stay as GetPinType seeded them.
    /// </summary>
    private void DetermineContact(PossiblePinTypesResult result)
    {
      result.GateException = GateCheckExceptionRule.ALLOW_FB_CAPS_EXCLUDING_CTRL_TARGET_POINTER;
    }

    private void DetermineLogic(PossiblePinTypesResult result)
    {
      result.GateException = GateCheckExceptionRule.ALLOW_FB_CAPS_INOUT;
    }

    /// <summary>
    /// ENO is left alone, and every other pin gets the exception excluding old pointers.
    /// </summary>
    private void DetermineBitField(PossiblePinTypesResult result)
    {
      switch (result.Pin.UId.Name)
      {
        case PinNames.ENO:
          break;
        default:
          result.GateException = GateCheckExceptionRule.ALLOW_FB_CAPS_EXCLUDING_OLD_POINTER;
          break;
      }
    }

    /// <summary>
    /// IN and CTRL get different dominance exceptions; other pins are left unchanged.
    /// </summary>
    private void DetermineFlipFlop(PossiblePinTypesResult result)
    {
      switch (result.Pin.UId.Name)
      {
        case PinNames.IN:
          result.GateException = GateCheckExceptionRule.DIRECT_DOMINATE_ONLY;
          break;
        case PinNames.CTRL:
          result.GateException = GateCheckExceptionRule.RESET_DOMINATE_ONLY;
          break;
      }
    }

    /// <summary>
    /// Acts only when the pin's declared type is ANY.
    /// </summary>
    private void DetermineVariantTypeIdContacts(PossiblePinTypesResult result)
    {
      if (result.Pin.Type == TypeClass.ANY)
      {
        result.GateException = GateCheckExceptionRule.ALLOW_FB_CAPS_ANY_TYPE_EXPECTED;
      }
    }

    private void DetermineTriggerBox(PossiblePinTypesResult result)
    {
      switch (result.Pin.UId.Name)
      {
        case PinNames.GlobalParameter:
          result.GateException = GateCheckExceptionRule.TR_INSTR;
          break;
      }
    }

    /// <summary>
    /// Unlike the trigger box and coil, every pin other than GlobalParameter gets the contact
    /// exception too.
    /// </summary>
    private void DetermineTriggerContact(PossiblePinTypesResult result)
    {
      switch (result.Pin.UId.Name)
      {
        case PinNames.GlobalParameter:
          result.GateException = GateCheckExceptionRule.TR_COUNTER;
          break;
        default:
          result.GateException = GateCheckExceptionRule.ALLOW_FB_CAPS_EXCLUDING_CTRL_TARGET_POINTER;
          break;
      }
    }

    private void DetermineTriggerCoil(PossiblePinTypesResult result)
    {
      switch (result.Pin.UId.Name)
      {
        case PinNames.GlobalParameter:
          result.GateException = GateCheckExceptionRule.TR_ASSIGN;
          break;
      }
    }

    #endregion

    /// <summary>
    /// The error-possible flag is computed only when conversion is allowed. Otherwise it keeps
    /// whatever value result already held.
    /// </summary>
    protected void InitIsImplicitConversionSupported(PossiblePinTypesResult result)
    {
      result.IsImplicitConversionSupported =
        IdentInfoForSyntaxCheck.IsImplicitConversionOnGateAllowed(result.Gate, result.IsPlusTarget);
      if (result.IsImplicitConversionSupported)
      {
        result.IsImplicitConversionErrorPossibleSupported =
          this.BoxSupportesImplicitConversionErrorPossibleSupported(result);
      }
    }

    /// <summary>
    /// Returns true for an ident that is not a DB, for classic-access DBs, and for DBs without a
    /// structural view. Otherwise it is false if two neighbouring children both have a defined
    /// remanence and they differ. Example: [A, UNDEF, B] gives true, while [A, B] gives false.
    /// </summary>
    protected bool CheckOptimizedDBRemanenceValueSettingsAreEqual(IIdent ident)
    {
      var resultType = ident as IDBBlock;
      return
        resultType == null ||
        this.IdentInfo.IsClassicAccess(resultType) ||
        resultType.GetMemberDataView()?.CreateStructuralView(ViewElements.View5) is not IMemberStructuralView view
        || !view.Children.Where((t, loop) => loop >= 1 && t.Remanence != ParameterArea.UNDEF && view.Children[loop - 1].Remanence != ParameterArea.UNDEF && t.Remanence != view.Children[loop - 1].Remanence).Any();
    }

    /// <summary>
    /// Checks if defined type is valid.
    /// </summary>
    ///
    /// <param name="result">The result.</param>
    protected bool IsTypeOperandValid(PossiblePinTypesResult result)
    {
      // A null TypeOperand, or one whose block is null, counts as invalid.
      return result.TypeOperand?.GetBlockBL() != null;
    }

    /// <summary>
    /// Order matters here. The conversion flags are set first so Determine routines and the
    /// post-pass can clear them. A declared pin type is seeded before the family routine, which may
    /// keep or reset it. AdaptLibraryCondition runs last on everything gathered.
    /// </summary>
    protected virtual void GetPinType(PossiblePinTypesResult result)
    {
      this.InitIsImplicitConversionSupported(result);
      //check for set pin type
      if ((result?.Pin != null) && (result.Pin.Type != default(TypeClass)))
      {
        // The display name comes from the PLC's resolution of the type class string, and the Rid
        // from SimpleTypeToLowWordRid.
        var pinTypeName = Parent.PLC.ResolveType(
            OperandTypeUtilites.AsString(result.Pin.Type)).Name;
        result.SetPossibleTypes(new[]
        {
          this.GetSplType(
            this.IdentInfo.SimpleTypeToLowWordRid(result.Pin
              .Type), result.Pin.Type, pinTypeName)
        });
        //set expected type
        result.ExpectedType = result.PossibleTypes[0].TypeClass;
      }

      //a pin can contains some DataTypeConditions that must be added
      if (result?.Pin?.DataTypeConditions?.Count > 0)
      {
        // Pin-level conditions are added before the family routine runs, so the post-pass sees
        // them together with the ones the routines add.
        result.AddDataTypeConditions(result.Pin.DataTypeConditions);
      }

      // A gate with no family skips the routine but still goes through AdaptLibraryCondition.
      if (result.Gate?.Family != null)
      {
        switch (result.Gate.Family.Type)
        {
          case FamilyType.ABCDOut:
            this.DetermineABCDOutType(result);
            break;
          case FamilyType.ABCOutScale:
          case FamilyType.ABCOutNorm:
          case FamilyType.ABCOut:
            this.DetermineABCOutType(result);
            break;
          case FamilyType.AssignmentAttempt:
            this.DetermineAssignmentAttempt(result);
            break;
          case FamilyType.Binary:
          case FamilyType.BinaryExpt:
          case FamilyType.BinaryFixedIN2:
          case FamilyType.BinaryNoTemplates:
            this.DetermineBinaryType(result);
            break;
          case FamilyType.BitField:
            this.DetermineBitField(result);
            break;
          case FamilyType.FcCoil:
          case FamilyType.OpenCoil:
            this.DetermineBlockCoil(result);
            break;
          case FamilyType.FlipFlop:
            this.DetermineFlipFlop(result);
            break;
          case FamilyType.CallBox:
            this.DetermineCallBox(result);
            break;
          case FamilyType.Coil:
            this.DetermineCoilType(result);
            break;
          case FamilyType.Compare:
            this.DetermineCompareType(result);
            break;
          case FamilyType.Contact:
            this.DetermineContact(result);
            break;
          case FamilyType.Convert:
            this.DetermineConvertType(result);
            break;
          case FamilyType.Counter:
          case FamilyType.CounterCoil:
            this.DetermineCounter(result);
            break;
          case FamilyType.Demux:
            this.DetermineDemux(result);
            break;
          case FamilyType.ExtensibleInput:
          case FamilyType.ExtensibleInputOneOrMany:
          case FamilyType.LREFExtensibleInputTwoOrMany:
            this.DetermineExtensibleInput(result);
            break;
          case FamilyType.ExtensibleOutput:
            this.DetermineExtensibleOutput(result);
            break;
          case FamilyType.FieldRead:
          case FamilyType.FieldWrite:
            this.DetermineFieldWrite(result);
            break;
          case FamilyType.IecCounter:
            this.DetermineIecCounter(result);
            break;
          case FamilyType.IecTimer:
            DetermineIecTimer(result);
            break;
          case FamilyType.Inc:
            this.DetermineInc(result);
            break;
          case FamilyType.Joker:
            this.DetermineJoker(result);
            break;
          case FamilyType.Jump:
          case FamilyType.JumpNot:
          case FamilyType.JumpList:
            this.DetermineJump(result);
            break;
          case FamilyType.Logic:
            this.DetermineLogic(result);
            break;
          case FamilyType.LowerUpperBound:
            this.DetermineFamilyTypeLowerUpperBound(result);
            break;
          case FamilyType.Max_Len:
            this.DetermineMax_Len(result);
            break;
          case FamilyType.Move:
            this.DetermineMove(result);
            break;
          case FamilyType.Mux:
            this.DetermineMux(result);
            break;
          case FamilyType.OK:
            this.DetermineOK(result);
            break;
          case FamilyType.Range:
            this.DetermineRange(result);
            break;
          case FamilyType.Select:
            this.DetermineSelect(result);
            break;
          case FamilyType.SuperCoil:
          case FamilyType.SuperCoilIECTimer:
          case FamilyType.SuperCoilUnconditional:
            this.DetermineSuperCoil(result);
            break;
          case FamilyType.S_Move:
            this.DetermineS_Move(result);
            break;
          case FamilyType.Switch:
            this.DetermineSwitch(result);
            break;
          case FamilyType.Timer:
            DetermineTimer(result);
            break;
          case FamilyType.TriggerBox:
            this.DetermineTriggerBox(result);
            break;
          case FamilyType.TriggerCoil:
            this.DetermineTriggerCoil(result);
            break;
          case FamilyType.TriggerContact:
            this.DetermineTriggerContact(result);
            break;
          case FamilyType.Unary:
            this.DetermineUnaryType(result);
            break;
          case FamilyType.VariantCount:
          case FamilyType.VariantContacts2INs:
          case FamilyType.VariantContactsSingleOperand:
            this.DetermineVariantCount(result);
            break;
          case FamilyType.VariantGet:
          case FamilyType.VariantPut:
            this.DetermineVariantGetPut(result);
            break;
          case FamilyType.VariantTypeIdContacts:
            this.DetermineVariantTypeIdContacts(result);
            break;
          // Families not listed keep only the seeded type and the pin conditions.
          default:
            break;
        }
      }

      this.AdaptLibraryCondition(result);
    }

    /// <summary>
    /// Always returns six counter types, or eight on the PlcScope family compared, in this order:
    /// CTD, CTU, CTUD, then CTUD_INT if present, IEC_COUNTER, IEC_COUNTER_INT, IEC_COUNTER_DINT,
    /// then IEC_COUNTER_LINT if present.
    /// </summary>
    protected ISplSwType[] GetPlusCounterTypes()
    {
      var typeAreOnTarget = Parent.PLC.PlcScope == PlcScope.FamilyS7_1500;
      // A capacity of 8 matches the largest list, so the list never has to grow.
      var counterTypes = new List<ISplSwType>(8);
      counterTypes.Add(this.GetSplCounterType(TypeClass.CTD));
      counterTypes.Add(this.GetSplCounterType(TypeClass.CTU));
      counterTypes.Add(this.GetSplCounterType(TypeClass.CTUD));
      if (typeAreOnTarget)
      {
        counterTypes.Add(this.GetSplCounterType(TypeClass.CTUD_INT));
      }

      counterTypes.Add(this.GetSplCounterType(TypeClass.IEC_COUNTER));
      counterTypes.Add(this.GetSplCounterType(TypeClass.IEC_COUNTER_INT));
      counterTypes.Add(this.GetSplCounterType(TypeClass.IEC_COUNTER_DINT));
      if (typeAreOnTarget)
      {
        counterTypes.Add(this.GetSplCounterType(TypeClass.IEC_COUNTER_LINT));
      }

      return counterTypes.ToArray();
    }

    /// <summary>
    /// Uses the numeric TypeClass value itself as the Rid, not SimpleTypeToLowWordRid as GetPinType
    /// does.
    /// </summary>
    private ISplSwType GetSplCounterType(TypeClass type)
    {
      return this.GetSplType((UInt32) type, type, OperandTypeUtilites.AsString(type));
    }
  }
}
