using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Siemens.Automation.Basics;
using Siemens.Welrator.Hwcn.Itf;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.Platform.IECTC;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.Platform.IECTC.DataModel;
using Siemens.Welrator.Lang.DOLInternal.PlusObjectDataModel;
using Siemens.Welrator.Lang.FLDiagram;
using Siemens.Welrator.Lang.FLDiagram.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.Gate;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.OpenConnection;
using Siemens.Welrator.Lang.FLDiagram.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.TaskBase;
using Siemens.Welrator.Lang.MC7plus.DOLExternal;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.DataModel;
using Siemens.Welrator.PlcLanguages.BlockLogic.PlcInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic.PlcInfo.MemoryInfo;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.Random;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  public partial class SyntaxCheck : ISyntaxCheck, IDisposable, ISyntaxCheckInternal, IDlc, ISyntaxCheckParserSupplier
  {
    #region ISyntaxCheck Members

    /// <summary>
    /// Is the compare call of the Terminal (pin) with the actual Ident.
    /// </summary>
    /// <param name="uid">The UId for which the check was called</param>
    /// <param name="isInstructionImplementedAsCodeBlock">the instruction is a FB or FC</param>
    /// <param name="instanceIdent">The Ident of the call instance</param>
    /// <param name="isPlusTarget">is a block call ala PLUS</param>
    /// <param name="pinType">the type of the formal type</param>
    /// <param name="pinRidNumber">The rid number of the formal type</param>
    /// <param name="pinVersionGuid">The version guid value of the pin</param>
    /// <param name="pinName">The name of the pin (formal side)</param>
    /// <param name="identType">The type of the Ident (actual side)</param>
    /// <param name="identRidNumber">The rid number of the Ident</param>
    /// <param name="identVersionGuid">The version guid value of the Ident</param>
    /// <param name="identName">The name of the actual side (Ident)</param>
    /// <param name="ignoreSectionCheck">Should or not check of the section the actual side (Ident)</param>
    /// <param name="errorInfo">The Error during the check</param>
    /// <returns>true if success else false</returns>
    public bool CheckInstanceOnCall(   int uid,
                                   bool isInstructionImplementedAsCodeBlock,
                             IIdent instanceIdent,
                              bool isPlusTarget,
                                   TypeClass pinType,
                                   int pinRidNumber,
                                   Guid pinVersionGuid,
                                   string pinName,
                                   TypeClass identType,
                                   int identRidNumber,
                                   Guid identVersionGuid,
                                   string identName,
                              out bool ignoreSectionCheck,
                              out ErrorInfo errorInfo)
    {
      bool functionVersionGuidCheck = true;

      errorInfo = new ErrorInfo();
      // Nothing below sets ignoreSectionCheck again, so it is always false on return.
      ignoreSectionCheck = false;

      // For an FB or FC call where either side has a version guid, only the guids are compared and
      // the type, rid and name checks below are skipped. When both guids are empty, the type
      // comparison applies instead.
      if (isInstructionImplementedAsCodeBlock && (!identVersionGuid.Equals(Guid.Empty) || !pinVersionGuid.Equals(Guid.Empty)))
      {
        if (!identVersionGuid.Equals(pinVersionGuid))
        {
          functionVersionGuidCheck = false;
        }
      }
      else if (pinType != identType && identType != TypeClass.DtAnyPointer && identType != TypeClass.DtFbAny)
      {
        functionVersionGuidCheck = false;
      }
      else if (pinRidNumber != identRidNumber)
      {
        // Only the low 16 bits of the two rid numbers are compared, so 0x00010005 and 0x00020005
        // match while 0x00010005 and 0x00010006 do not.
        if ((pinRidNumber & (0xFFFF)) != (identRidNumber & (0xFFFF)))
          functionVersionGuidCheck = false;
      }
      else if (!String.IsNullOrWhiteSpace(pinName) && !String.IsNullOrWhiteSpace(identName) && !pinName.Equals(identName, StringComparison.InvariantCultureIgnoreCase))
      {
        // Reached only when the rid numbers are equal. The names are compared case-insensitively,
        // and only when both are non-blank. A missing name on either side never fails the check.
        functionVersionGuidCheck = false;
      }

      if (functionVersionGuidCheck && instanceIdent is IInterfaceAccess)
      {
        IInterfaceAccess interfaceAccess = instanceIdent as IInterfaceAccess;
        var section = interfaceAccess.Section;
        if (!(instanceIdent is IMultInstAccess) && section != Section.SectionInstance && section != Section.SectionGlobal)
        {
          errorInfo = new ErrorInfo(uid, BlockLogicError.FB_ON_IN_OUT_IN_PARAM);
          // Attention if you want to check later more, so please consider that errorInfo is a flag too
          functionVersionGuidCheck = false;
        }

        // IEC timer and counter types skip the access object check. It also runs only if the
        // section check above passed.
        if (functionVersionGuidCheck && !IdentInfo.IsIecTimerCounterType(identType))
        {
          ISimaticStorageExtended storageExtended = (ISimaticStorageExtended)interfaceAccess;
          // More than one access object is accepted only on a PLUS PLC, and there only from the
          // global section. Any other case ends in ILLEGAL_ADDRESSING_ON_STRUCTURE_ELEMENT.
          if (storageExtended.AccessObjects != null && storageExtended.AccessObjects.Length > 1)
          {
            if (!IECPLObject.PLC.IsPlusPLC)
            {
              functionVersionGuidCheck = false;
            }
            else if (section != Section.SectionGlobal)
            {
              functionVersionGuidCheck = false;
            }
          }

          if (!functionVersionGuidCheck)
          {
            errorInfo = new ErrorInfo(uid, BlockLogicError.ILLEGAL_ADDRESSING_ON_STRUCTURE_ELEMENT, instanceIdent.Display());
            // Returns at once, so the global access check below never runs for this case.
            return false;
          }
        }
      }

      if (!functionVersionGuidCheck)
      {
        // The generic wrong-type error replaces errorInfo only when its HelpId is empty. An error
        // already stored by the section check above is therefore kept.
        if (string.IsNullOrEmpty(errorInfo.HelpId))
        {
          // DB blocks, multi-instance accesses and ANY or FB_ANY actuals get the message without
          // type names. All other actuals name both the actual and the formal type.
          if (instanceIdent is IDBBlock || instanceIdent is IMultInstAccess || identType == TypeClass.DtAnyPointer || identType == TypeClass.DtFbAny)
            errorInfo = new ErrorInfo(uid, BlockLogicError.WRONG_TYPE_AT_CALL_INSTANCE);
          else
            errorInfo = new ErrorInfo(uid, BlockLogicError.WRONG_TYPE_AT_CALL_INSTANCE_NAME, identType, pinType);
        }
      }
      else if (instanceIdent is ISimaticStorage && instanceIdent is IGlobalAccess)
      {
        // A global actual that passed the type checks must still be in the InOut or Global section
        // and be of type Int, DInt, FB_ANY or ANY pointer.
        ISimaticStorage globalAccess = instanceIdent as ISimaticStorage;
        if (((globalAccess.Section != Section.SectionInOut) && (globalAccess.Section != Section.SectionGlobal))
          || (globalAccess.Type.TypeClass != TypeClass.DtInt
          && globalAccess.Type.TypeClass != TypeClass.DtDint
          && globalAccess.Type.TypeClass != TypeClass.DtFbAny
          && globalAccess.Type.TypeClass != TypeClass.DtAnyPointer))
        {
          errorInfo = new ErrorInfo(uid, BlockLogicError.ILLEGAL_ADDRESSING_ON_GLOBAL_VARIABLE, ((IIdent)globalAccess).Display());
          functionVersionGuidCheck = false;
        }
      }

      return functionVersionGuidCheck;
    }

    /// <summary>Checks an array actual parameter against the array type of the pin.</summary>
    public bool CheckArrayDataType(int uid, IIdent ident, ISplSwType[] pinType, IMemberContainer pinNavItem,
      GateCheckExceptionRule gateException, bool isPlusTarget, PinDirection pinDir,
      IList<DataTypeConditions> dataTypeConditionsList, string formalName, ISplSwType originalPinType, out ErrorInfo errorInfo)
    {
      if (pinType == null)
      {
        throw new ArgumentNullException("pinType");
      }

      if (ident == null)
      {
        throw new ArgumentNullException("ident");
      }

      errorInfo = new ErrorInfo();
      bool isArrayAny;
      IMemberContainer identNavItem;
      if (!GetArrayTypeInfoFromIdent(ident, out identNavItem, out isArrayAny))
      {
        // When the conditions allow an array, ANY, struct or UDT and the actual is a user type,
        // the ident is accepted here. The final type is decided elsewhere.
        if (dataTypeConditionsList != null && dataTypeConditionsList.Contains(DataTypeConditions.DtcArrayAnyOrStructOrUDT) && identNavItem != null && IdentInfo.IsUserType(identNavItem.TypeData.OperandType))
        {
          // SyntaxCheckForFormalVtOHasIdentVtStructOrArray will determine the correct type
          return true;
        }

        errorInfo = new ErrorInfo(uid, BlockLogicError.FAILED_SYMBOLIC_NAME_WITH_USER_POSTFIX_FOR_ARRAY, IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident, identNavItem));
        return false;
      }
      else
      {
        // Under the array-or-element rule the element type and the fixed dimensions are checked
        // first. A pin type chain longer than 2 is then accepted without the remaining checks.
        if(gateException == GateCheckExceptionRule.DtcArrayOrElement)
        {
          if(!CheckArraysSubTypeOnMove(identNavItem, isPlusTarget, pinDir, gateException))
          {
            errorInfo = new ErrorInfo(uid, BlockLogicError.FAILED_SYMBOLIC_NAME_WITH_USER_POSTFIX_FOR_ARRAY, IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident, identNavItem));
            return false;
          }
          if (!CheckArrayDimensionsOnMove(identNavItem, gateException))
          {
            errorInfo = new ErrorInfo(uid, BlockLogicError.FAILED_SYMBOLIC_NAME_WITH_USER_POSTFIX_FOR_ARRAY, IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident, identNavItem));
            return false;
          }
          if(pinType.Length > 2)
          {
            return true;
          }
        }

        // For a Bool array condition, the element type must be Bool and the array must have
        // exactly one dimension. Its length must also equal the bit length of the original pin
        // type.
        if(dataTypeConditionsList != null && dataTypeConditionsList.Contains(DataTypeConditions.DtcArrayBool))
        {
          if(!CheckArraysSubType(identNavItem, TypeClass.DtBool))
          {
            errorInfo = new ErrorInfo(uid, BlockLogicError.FAILED_SYMBOLIC_NAME_WITH_USER_POSTFIX_FOR_ARRAY, identNavItem.TypeName);
            return false;
          }

          // CheckArrayLength writes errorInfo itself, so its error is returned unchanged.
          if(!CheckArrayLength(uid, identNavItem, originalPinType.TypeClass, out _, out errorInfo))
          {
            return false;
          }
          return true;
        }
        else if(!CompareNavigatorItem(uid, ident, pinNavItem, gateException, pinDir, dataTypeConditionsList, formalName, out errorInfo))
        {
          return false;
        }
      }
      return true;
    }

    private bool CheckArrayLength(int uid, IMemberContainer identNavItem, TypeClass expectedType, out int expectedLength, out ErrorInfo errorInfo)
    {
      // Set before any check, so the caller also gets the expected length when the check fails.
      expectedLength = IdentInfo.BitLength(expectedType);
      errorInfo = new ErrorInfo();
      // Dynamic dimensions are rejected first, so the bounds below are read only from fixed
      // dimensions.
      if(IdentInfo.CheckHaveIdentDynamicDimension(identNavItem.TypeData.ArrayDimensions))
      {
        errorInfo = new ErrorInfo(uid, BlockLogicError.FAILED_SYMBOLIC_NAME_WITH_USER_POSTFIX_FOR_ARRAY, identNavItem.TypeName);
        return false;
      }
      // Bounds are inclusive, so both [0..7] and [1..8] give a length of 8.
      var length = identNavItem.TypeData.ArrayDimensions[0].UpperBound -
                   identNavItem.TypeData.ArrayDimensions[0].LowerBound + 1;
      // A multi-dimensional array fails even when its first dimension has the expected length. The
      // error carries the expected length, e.g. "16" when BitLength returns 16.
      if(length != expectedLength || identNavItem.TypeData.ArrayDimensions.Length != 1)
      {
        errorInfo = new ErrorInfo(uid, BlockLogicError.ARRAY_DIMENSION_IS_ONE_BIT, expectedLength.ToString());
        return false;
      }

      return true;
    }

    /// <summary>Determines whether the element type of the parameter identNavItem is equal to parameter expectedType.</summary>
    /// <param name="identNavItem">The ident to be compared.</param>
    /// <param name="expectedType">The expected type.</param>
    /// <returns>True if the type matches, otherwise false.</returns>
    /// <remarks>This Method accepts only 1 d arrays as input!</remarks>
    private bool CheckArraysSubType(IMemberContainer identNavItem, TypeClass expectedType)
    {
      // Null or non-array idents never match.
      if (identNavItem != null && identNavItem.TypeData.IsArray)
      {
        TypeClass actualType = identNavItem.TypeData.ElementType.OperandType;

        if (actualType == expectedType)
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>Checks if the base type of the array matches the expected type for the move call.</summary>
    /// <param name="identNavItem">The ident of the pin to be compared.</param>
    /// <param name="isPlusTarget">true if we deal with a PLUS target.</param>
    /// <param name="pinDir">The direction of the pin.</param>
    /// <param name="gateException">The exception rule of the gate check.</param>
    /// <returns>True if the types matches, otherwise false.</returns>
    /// <remarks>This Method accepts only 1 d arrays as input!</remarks>
    public bool CheckArraysSubTypeOnMove(IMemberContainer identNavItem, bool isPlusTarget, PinDirection pinDir, GateCheckExceptionRule gateException)
    {
      // A null ident fails before the rule is looked at, so it fails under every rule.
      if(identNavItem == null)
      {
        return false;
      }

      // Only the array-or-element rule restricts the element type. Every other rule accepts any
      // array.
      if (gateException != GateCheckExceptionRule.DtcArrayOrElement)
      {
        return true;
      }

      if(identNavItem != null && identNavItem.TypeData.IsArray)
      {
        bool isValid = false;
        TypeClass actualType = identNavItem.TypeData.ElementType.OperandType;

        var typesToBeChecked =
        GetMoveTypes(isPlusTarget, pinDir, TypeClass.DtArray, gateException);

        for(int i = 0; i < typesToBeChecked.Length; i++)
        {
          if(actualType == typesToBeChecked[i].TypeClass)
          {
            isValid = true;
            break;
          }
        }
        // On a PLUS target, Bool, UDInt and LWord elements are accepted even when GetMoveTypes
        // does not list them.
        if(isPlusTarget)
        {
          switch(actualType)
          {
            case TypeClass.DtBool:
            case TypeClass.DtUdInt:
            case TypeClass.DtLWord:
              isValid = true;
            break;
          }
        }
        return isValid;
      }
      // An ident that is not an array passes this check.
      return true;
    }

    public bool CheckArrayDimensionsOnMove(IMemberContainer identNavItem, GateCheckExceptionRule gateException)
    {
      if (identNavItem == null)
      {
        return false;
      }

      if (gateException != GateCheckExceptionRule.DtcArrayOrElement)
      {
        return true;
      }

      // Only dynamic dimensions are rejected. Non-arrays and fixed-size arrays pass.
      if (identNavItem != null && identNavItem.TypeData.IsArray && IdentInfo.CheckHaveIdentDynamicDimension(identNavItem.TypeData.ArrayDimensions))
      {
          return false;
      }
      return true;
    }

    /// <summary>
    /// Checks if a the access to a IEC_DB is the first element of an array.
    /// </summary>
    /// <param name="ident"></param>
    /// <param name="uid"></param>
    /// <returns></returns>
    public bool CheckIsArrayAccessToFirstElementOfArray(IIdent ident, int uid, out ErrorInfo errorInfo)
    {
      errorInfo = new ErrorInfo();

      // Inform the customer to use ARRAY variables and to give access to the first ARRAY element

      bool checkIsOk = false;
      int arrayIndex;
      int arrayLength;
      int arrayDim;
      bool isArray;

      //Check if it is the Access to a Array Element and the first Element is used?
      if (ident != null && (ident is ISimaticStorage))
      {
        ISimaticStorage simaticStorage = ident as ISimaticStorage;
        if (simaticStorage.BaseAccessObjects != null && simaticStorage.BaseAccessObjects.Length > 0)
        {
          #region Syntax Check for overlapping data types

          int lastObjIndex = simaticStorage.BaseAccessObjects.Length - 1;
          // An access whose last base object carries more than one index is rejected before the
          // array info is read.
          if (simaticStorage.BaseAccessObjects[lastObjIndex].RefIdIndices != null &&
            simaticStorage.BaseAccessObjects[lastObjIndex].RefIdIndices.Length > 1)
          {
            errorInfo = new ErrorInfo(uid, BlockLogicError.ILLEGAL_ADDRESSING_ON_ARRAY_ELEMENT);
            return false;
          }

          #endregion
        }
      }

      // arrayIndex is an out parameter, so it is assigned here even when this call returns false.
      // The char-in-string branch below relies on that value.
      isArray = IdentInfo.GetArrayInfo(IdentManager, ident, out arrayIndex, out arrayLength, out arrayDim);
      if (isArray)
      {
        IMemberContainer interfaceMember = GetInterfaceMember(ident);
        if (interfaceMember != null && interfaceMember.Parent != null)
        {
          var parentOfInterfaceMember = (IMember)interfaceMember.Parent;
          // The array holding the accessed element must not have variable limits.
          if (parentOfInterfaceMember != null && parentOfInterfaceMember.TypeData.IsArray && IdentInfo.CheckHaveIdentDynamicDimension(parentOfInterfaceMember.TypeData.ArrayDimensions))
          {
            errorInfo = new ErrorInfo(uid, BlockLogicError.ARRAY_WITH_VARIABLE_LIMITS_NOT_ALLOWED, parentOfInterfaceMember.TypeName);
            return false;
          }
        }
        // Only the first element, index 0, is accepted.
        if (arrayIndex == 0)
        {
          checkIsOk = true;
        }
        else
        {
          errorInfo = new ErrorInfo(uid, BlockLogicError.READ_ADDRESS_OUT_OF_RANGE);
        }
      }
      else if (IdentInfo.IsCharInString(ident))
      {
        if (arrayIndex == 0)
        {
          checkIsOk = true;
        }
        else
        {
          errorInfo = new ErrorInfo(uid, BlockLogicError.READ_ADDRESS_OUT_OF_RANGE);
        }
      }
      else
      {
        // Neither an array element nor a character in a string.
        errorInfo = new ErrorInfo(uid, BlockLogicError.INDEX_ACCESS_WITH_WIDTH_BUT_IDENT_IS_NOT_AN_ARRAY);
      }
      if (checkIsOk)
      {
        return checkIsOk;
      }
      return false;
    }

    /// <summary>
    /// Is the compare call of the Terminal (pin) with the actual Ident for a DB_ANY-pin. So only FBT, MULTI_FB 
    /// and Array [0..n] of FBT is allowed.
    /// </summary>
    /// <param name="ident">The actual Ident</param>
    /// <param name="uid">The UId for which the check was called</param>
    /// <param name="pinName">The pin Name</param>
    /// <param name="pinType">The type of the formal type</param>
    /// <param name="pinBlock">the object of the Instruction for a Pin with FBT</param>
    /// <param name="errorInfo">The Error during the check</param>
    /// <returns>true if success else false</returns>
    public bool CheckFBTDataType(IIdent ident, int uid, string pinName, ISplSwType[] pinType, IIECPLObject pinBlock, GateCheckExceptionRule gateException,
      TypeClass identType, PinDirection pinDir, uint pinRid, out ErrorInfo errorInfo)
    {
      if (pinType == null)
      {
        throw new ArgumentNullException("pinType");
      }

      errorInfo = new ErrorInfo();

      // If the pin is of an array type we need to accept this even if it is not a FBT itself
      // ARRAY [*] OF MULT_FB means that the data type of the block element of the array is ANY
      // So we accept everything in this case
      if (gateException == GateCheckExceptionRule.DtcArrayOrElement && pinType.Length > 2)
      {
        return true;
      }

      // An untyped address whose SimaticStorageRefID is 0 is handled as a null actual. It is
      // accepted only on In, InOut and dynamic InOut pins, and only if CheckNullAsFBTDataType
      // allows it. On any other direction it is rejected.
      if (identType == TypeClass.DtNone && ident is IAddress && ((IAddress)ident).SimaticStorageRefID == 0)
      {
        if (pinDir == PinDirection.PinDirectionIn ||
             pinDir == PinDirection.PinDirectionInOut ||
             pinDir == PinDirection.PinDirectionInOutDynamicType)
        {
          return CheckNullAsFBTDataType(uid, pinRid, out errorInfo);
        }
        errorInfo = new ErrorInfo(uid, BlockLogicError.POINTER_TO_NULL_ON_INOUT);
        return false;
      }

      IIECPLObject identBlock = IdentInfo.GetFBTObjectFromIdent(ident);
      string identBlockName, pinBlockName;
      bool isOk = IdentInfo.ImplementsFBT(identBlock, pinBlock, out identBlockName, out pinBlockName);

      // this only checks the direct formal-to-actual relation. In case of REF_TO anything this
      // check will fail. Therefore we have to check the content (the variables) of the actual FBT too
      if (!isOk)
      {
        // Fallback for actuals that are variables of a DB_ANY on the FBT. Here the context is this
        // block.
        isOk = IdentInfo.IsIdentVariableOfDBAnyOnFBT(ident, identType, IECPLObject, pinBlock);
      }

      if (!isOk)
      {
        // Array pins report a formal/actual type mismatch instead of a block type error.
        if (gateException == GateCheckExceptionRule.DtcArrayOrElement && pinType.Length > 0)
        {
          errorInfo = new ErrorInfo(uid, BlockLogicError.FORMAL_ACTUAL_TYPE_MISMATCH,
                                       IdentInfo.GetTypeNameFormalSideArray(pinType, TypeClass.DtBlockAny) + pinBlockName,
                                       IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident, null) + identBlockName);
        }
        else if (string.IsNullOrEmpty(identBlockName) || string.IsNullOrEmpty(pinBlockName))
        {
          errorInfo = new ErrorInfo(uid, BlockLogicError.BLOCK_TYPE_ERROR, IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident, null), IdentInfo.GetTypeNameFormalSideArray(pinType, TypeClass.DtBlockAny), pinName);
        }
        else
        {
          errorInfo = new ErrorInfo(uid, BlockLogicError.BLOCK_TYPE_ERROR, IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident, null) + identBlockName, IdentInfo.GetTypeNameFormalSideArray(pinType, TypeClass.DtBlockAny) + pinBlockName, pinName);
        }
      }
      else
      {
        // Even when the block type matches, a global access is only accepted from the global
        // section.
        if (ident is IGlobalAccess)
        {
          if ((ident as IGlobalAccess).Section != Section.SectionGlobal)
          {
            isOk = false;
          }
        }
        if (!isOk)
        {
          errorInfo = new ErrorInfo(uid, BlockLogicError.ILLEGAL_ADDRESSING_OF_FBT_VARIABLE, pinName);
        }
      }

      // For array-or-element pins a match can still be turned into a failure: the type names must
      // also be equal, unless the ident is a variable of a DB_ANY on the FBT.
      if (isOk && gateException == GateCheckExceptionRule.DtcArrayOrElement && !IdentInfo.IsIdentVariableOfDBAnyOnFBT(ident, identType, IECPLObject, pinBlock))
      {
        string identName = GetTypeNameFromIdent(ident);
        string formalName = IdentInfo.GetTypeNameFormalSideArray(pinType, TypeClass.DtBlockAny);
        if (!IdentInfo.IsNameEqual(identName, formalName))
        {

          errorInfo = new ErrorInfo(uid, BlockLogicError.FORMAL_ACTUAL_TYPE_MISMATCH, formalName, identName);
          isOk = false;
        }
      }

      return isOk;
    }

    /// <summary>
    /// A null multi-instance actual is judged by the same rule as a null FBT actual.
    /// </summary>
    public bool CheckNullMultiFb(int uid, uint pinRid, out ErrorInfo errorInfo)
    {
      return CheckNullAsFBTDataType(uid, pinRid, out errorInfo);
    }

    /// <summary>
    /// Is the compare call of the Terminal (pin) with the actual Ident (only for BRIVOBEX.Host).
    /// </summary>
    /// <param name="ident">The actual Ident</param>
    /// <param name="pinUId">The UId for which the check was called</param>
    /// <param name="pinFormalName">The name of the pin (formal side)</param>
    /// <param name="pinType">The type of the pin (formal side)</param>
    /// <param name="pinBlock">The object of the Instruction for a Pin with FBT</param>
    /// <param name="errorInfo">The error during the check</param>
    /// <returns>True if success else false</returns>
    public static bool CheckFBTDataType_BRIVOBEX(IIdent ident, int pinUId, string pinFormalName, ISplSwType pinType, IIECPLObject pinBlock, out ErrorInfo errorInfo)
    {
      IIECPLObject identBlock = null;
      errorInfo = new ErrorInfo();

      if (ident == null)
        throw new ArgumentNullException("ident");
      // A type operand supplies its block directly. An interface or global access takes the
      // external block logic of its member, and identBlock stays null when there is no member.
      if (ident is ITypeOperand)
        identBlock = ((ITypeOperand)ident).GetBlockBL();
      else if (ident is IInterfaceAccess || ident is IGlobalAccess)
      {
        IMember im = ((ISimaticStorage)ident).GetMember();
        if(im != null)
          identBlock = im.TypeData.GetExternalBlockLogic();
      }

      TypeClass identType = IdentInfo.TypeFromIdent(ident);
      // A null actual is validated here without regard to pin direction, unlike the instance
      // method, which also checks the direction.
      if (identType == TypeClass.DtNone && ident is IAddress && ((IAddress)ident).SimaticStorageRefID == 0)
        return CheckNullAsFBTDataType(pinUId, pinType.Rid, out errorInfo);

      string identBlockName, pinBlockName;
      bool isOk = IdentInfo.ImplementsFBT(identBlock, pinBlock, out identBlockName, out pinBlockName);

      // this only checks the direct formal-to-actual relation. In case of REF_TO anything this
      // check will fail. Therefore we have to check the content (the variables) of the actual FBT too
      if (!isOk && ident is IOperand)
      {
        // This method is static, so the context block comes from the ident's own manager.
        isOk = IdentInfo.IsIdentVariableOfDBAnyOnFBT(ident, ((IOperand)ident).Type.TypeClass, (ICodeBlock)ident.IdentManager.ExternalContext.ContextBL, pinBlock);
      }

      if (!isOk)
      {
        errorInfo = new ErrorInfo(pinUId, BlockLogicError.BLOCK_TYPE_ERROR,
                                              IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident, null) + identBlockName,
                                              pinType.Name + pinBlockName,
                                              pinFormalName);
      }
      else
      {
        if (ident is IGlobalAccess)
        {
          // As in the instance method, a global access must be in the global section.
          if ((ident as IGlobalAccess).Section != Section.SectionGlobal)
            isOk = false;
        }
        if (!isOk)
          errorInfo = new ErrorInfo(pinUId, BlockLogicError.ILLEGAL_ADDRESSING_OF_FBT_VARIABLE, pinFormalName);
      }

      return isOk;
    }

    /// <summary>
    /// This check make sure that a FormalParameter (InOut) has to be an Instance or a GlobalDB. So this kind of
    /// accessing should be forbade by means of the general MC7-plus type system.
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="formalMember"></param>
    /// <param name="actualIdent"></param>
    /// <param name="errorInfo"></param>
    /// <returns></returns>
    public bool CheckReferenceToFbtCall(int uid, IMember formalMember, IIdent actualIdent, out ErrorInfo errorInfo)
    {
      errorInfo = new ErrorInfo();

      IIECPLObject actualBlock = GetIdentBlock(actualIdent);
      IIECPLObject formalBlock = GetBlock(formalMember);

      // If either block cannot be resolved, the call is reported as an illegal addressing of an FB
      // variable.
      if (formalBlock == null || actualBlock == null)
      {
        errorInfo = new ErrorInfo(uid, BlockLogicError.ILLEGAL_ADDRESSING_OF_FB_VARIABLE_CALL);
        return false;
      }

      // For a Static or Temp formal member the two blocks swap roles, so the formal block must
      // implement the actual one. After the swap, formalBlock holds the actual side's block, and
      // that is the name that goes into the error message.
      if (formalMember.Section == Section.SectionStatic || formalMember.Section == Section.SectionTemp)
      {
        IIECPLObject tmp;
        tmp = formalBlock;
        formalBlock = actualBlock;
        actualBlock = tmp;
      }


      if (!(IdentInfo.ImplementsFBT(actualBlock, formalBlock, out _, out _)))
      {
        errorInfo = new ErrorInfo(uid, BlockLogicError.BLOCK_TYPE_WRONG_PATTERN, formalBlock.Name);
        return false;
      }
      return true;
    }
    #endregion
  }
}
