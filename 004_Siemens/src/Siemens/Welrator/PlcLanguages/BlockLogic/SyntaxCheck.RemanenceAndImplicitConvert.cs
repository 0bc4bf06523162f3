using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Extensions;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal;
using Siemens.Welrator.Lang.PLInternal.DebugInfo;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using IIdent = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent;
using IBlockSymbol = Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck.IBlockSymbol;
using BlockSymbol = Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.BlockSymbol;
using IIdentManager = Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic.Management;
using Siemens.Welrator.PlcLanguages.PLInternal.Diagnostics;
using IDBBlockInternal = Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IDBBlockInternal;
using Siemens.Welrator.PlcLanguages.Internals.DataTypes.DOLExternal.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  public partial class SyntaxCheck
  {
    /// <summary>
    /// If a DB is used inside a block call as parameter then it is not allowed 
    /// that remanent and nonremanent correspondings which are used inside the DB are mixxed.
    /// E.g. the db consist of two remanent and then two nonremanent bits (or the other way around).
    /// This is not allowed due to some technical restrictions regarding the S7-1200 CPU32 (and also minor S7-300/400s).
    /// </summary>
    /// <param name="identType">Type of the call parameter (e.g. TypeClass.ANYDEREFERENCE for a DBany)</param>
    /// <param name="dbIdent">An IIdent which has already been checked for being a DB or structOld</param>
    /// <param name="formalType">Usually TypeClass.BLOCKINPUT, TypeClass.BLOCKOUTPUT or TypeClass.BLOCKINOUT</param>
    public bool CheckRemanenceNotMixedForDbUsedAsCallParam(
      TypeClass identType, IIdent dbIdent, TypeClass formalType)
    {
      // Only dereferenced or old-style struct operands are inspected; every other parameter type
      // passes.
      if (identType == TypeClass.ANYDEREFERENCE 
        || identType == TypeClass.STRUCT /*struct_old == value_type */)
      {
        IDBBlockInternal dbIdentInternal = dbIdent as IDBBlockInternal;
        // The mixing rule is enforced only for a global DB passed at an in/out parameter. Instance
        // DBs and input or output parameters pass.
        if (dbIdentInternal != null
          && dbIdentInternal.TypeOfDB == DatablockType.GlobalDB
          && formalType == TypeClass.BLOCKINOUT)
        {
          // .NET: check if it's an optimized DB
          // the only currently known property which we need to check is
          //   Remanent/Non-Remanent bytes must not be mixed
          // e.g.
          //   DB <Data block_1>
          //     STRUCT
          //       ByteRemanent1: BYTE;
          //       ByteNonRemanent: BYTE;
          //       ByteRemanent2: BYTE;
          //   
          //       dbRemanenceData: REMANENCEDATA;
          //     END_STRUCT;
          //   BEGIN
          //   END_DB;      

          if (!CheckOptimizedDBRemanenceValueSettingsAreEqual(
            dbIdent))
          {
            return false;
          }

        }
      }

      return true;
    }

    public bool CheckOptimizedDBRemanenceValueSettingsAreEqual(IIdent ident)
    {
      // Idents that are not DBs, and DBs with classic access, are accepted without inspecting
      // members, because only optimized DBs may contain REMANENCEDATA.
      IDBBlock dbIdent = ident as IDBBlock;
      // only OPT DB's may contain REMANENCEDATA
      if ((dbIdent == null)
        || IdentInfo.IsClassicAccess(dbIdent))
      {
        return true;
      }

      // .NET: check if it's an optimized DB
      // the only currently known property which we need to check is 
      //   Remanent/Non-Remanent bytes must not be mixed
      // e.g.
      //   DB <Data block_1>
      //     STRUCT
      //       ByteRemanent1: BYTE;
      //       ByteNonRemanent: BYTE;
      //       ByteRemanent2: BYTE;

      //       dbRemanenceData: REMANENCEDATA;
      //     END_STRUCT;
      //   BEGIN
      //   END_DB;

      IMemberStructuralView member = dbIdent.GetMemberDataView()?.CreateStructuralView(
        ViewElements.AllButSections);

      // Without a structural view there is nothing to compare, so the DB is accepted.
      if (member == null)
      {
        return true;
      }

      // Only directly adjacent members are compared, and a pair passes when either member has no
      // remanence setting. With fewer than two children the loop does not run and the DB counts as
      // not mixed.
      for (int i = 1; i < member.Children.Count; ++i)
      {
        // A pair fails only when both members carry a remanence setting and those settings differ.
        if (member.Children[i].Remanence != ParameterArea.None &&
            member.Children[i - 1].Remanence != ParameterArea.None &&
            !(member.Children[i].Remanence == member.Children[i - 1].Remanence))
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    ///Check if the type of identifier can be convert implicitly in the type of pin.
    /// </summary>
    /// <param name="ident">ident for checking</param>
    /// <param name="expectedType">type of the checking pin</param>
    /// <param name="errorInfo">output error info object</param>
    public bool CheckIsImplicitConvertAllowed(
    IIdent ident,//[IN]
    TypeClass expectedType,//[IN], expected type
    out ErrorInfo errorInfo)//[OUT]
    {
      // The out value must be assigned on every path. Success paths return it at its default
      // unless CheckHWTypes set it.
      errorInfo = default(ErrorInfo);
      if (ident == null)
      {
        // A null ident is reported with an empty text because there is nothing to display.
        errorInfo = new ErrorInfo(0, BlockLogicError.PLC_LOGIC_ERROR_EVALUATE_IDENT_CONSTANT, String.Empty);
        return false;
      }

      // With no usable expected type there is nothing to convert to; the ident's display text is
      // put into the error.
      if (expectedType == TypeClass.ERROR || expectedType == TypeClass.UNKNOWN || expectedType == TypeClass.NOTEXISTING)
      {
        // type is not specified, error.
        errorInfo = new ErrorInfo(0, BlockLogicError.PLC_LOGIC_ERROR_EVALUATE_IDENT_CONSTANT, ident.Display());
        return false;
      }

      // The operand type depends on the target PLC family, so the same ident can resolve
      // differently per CPU.
      TypeClass identTypeClass = IdentInfo.TypeFromIdentForSyntaxCheck(ident, IECPLObject.PLC.IsPlusPLC);
      // Identical types need no conversion rule.
      if (expectedType == identTypeClass)
      {
        return true;
      }

      // If either side is a hardware operand type, the hardware type rules decide instead of the
      // implicit conversion table.
      if (HWOperandTypeMapping.IsHWOperandType(expectedType) || HWOperandTypeMapping.IsHWOperandType(identTypeClass))
      {
        ISplSwType splExpectedType = GetSplType(0, expectedType, expectedType.ToString());

        // check hw types
        if (CheckHWTypes(0, identTypeClass, splExpectedType, true,
              out errorInfo))
        {
          return true;
        }
      }
      else
      {
        // Judge whether the type is compatible.
        if (IdentInfoForSyntaxCheck.IsTypesPossibleToImplicitConversion(identTypeClass, expectedType, IECPLObject.PLC.IsClassicPLC,
          true /*isBoolConvertedImplicit*/,
          PinDirection.Input,
          IECPLObject))
        {
          return true;
        }
      }

      // This replaces any error info set by CheckHWTypes, so a failed hardware check always
      // reports the generic conversion error.
      errorInfo = new ErrorInfo(0, BlockLogicError.PLC_LOGIC_ERROR_CAN_NOT_CONVERT_IMPLICITLY, new object[] { });
      return false;
    }

    /// <summary>
    /// Check whether the ident is an accessible variable.
    /// </summary>
    /// <param name="pinDir">The direction of pin. If ident used in pin direction is input, value pin and enable pin; if pin is output, output pin.</param> 
    /// <param name="uid">uid of the pin</param>
    [Obsolete("Use method with defined callee block type")]
    public bool CheckAccessibility(
      IIdent ident,//[IN]
      PinDirection pinDir, int uid, IList<DataTypeConditions> dataTypeConditionsList,
      ISplSwType[] pinTypeArray,//[IN]
      bool isOperandInstanceDB,//[IN]
      GateCheckExceptionRule gateException,//[IN]
      CheckTypeExceptionRule checkTypeException,
      string pinName,//[IN]
      out Siemens.Welrator.PlcLanguages.PLInterface.ErrorInfo errorInfo//[OUT]
      )
    {
      // Without a known callee, the block type is passed as TypeClass.NON and the formal-side
      // member as null.
      IMemberContainer formalSideMember = null;

      return CheckAccessibility(
        ident, pinDir, uid,
        dataTypeConditionsList, pinTypeArray,
        isOperandInstanceDB, gateException, checkTypeException,
        pinName,
        TypeClass.NON, formalSideMember, // no known callee type
        out errorInfo);
    }

    [Obsolete("Use method with defined callee block type")]
    public bool CheckAccessibility(
      IIdent ident,//[IN]
      CrossRefAccessKind CrossRefAccessKind, int uid, IList<DataTypeConditions> dataTypeConditionsList,
      ISplSwType pinType,//[IN]
      GateCheckExceptionRule gateException,//[IN]
      string pinName,//[IN]
      out Siemens.Welrator.PlcLanguages.PLInterface.ErrorInfo errorInfo//[OUT]
      )
    {
      IMemberContainer formalSideMember = null;
      return CheckAccessibility(
        ident, CrossRefAccessKind, uid, dataTypeConditionsList,
        pinType, gateException, pinName, 
        TypeClass.NON, 
        formalSideMember,
        out errorInfo);
    }
    
    /// <summary>
    /// Adapts the cross-reference access kind to a pin direction, a dereference flag and a type
    /// exception rule for the core check.
    /// </summary>
    public bool CheckAccessibility(
      IIdent ident,//[IN]
      CrossRefAccessKind CrossRefAccessKind, int uid, IList<DataTypeConditions> dataTypeConditionsList,
      ISplSwType pinType,//[IN]
      GateCheckExceptionRule gateException,//[IN]
      string pinName,//[IN]      
      TypeClass blockType, /* callee block type used as SyntaxCheckContextWrapper (not available when syntax check API was called) */
      IMemberContainer formalSideMember,
      out Siemens.Welrator.PlcLanguages.PLInterface.ErrorInfo errorInfo//[OUT]
      )
    {
      // convert CrossRefAccessKind to pinDir
      PinDirection pinDir = ConvertCrossRefAccessKindToPinDirection(CrossRefAccessKind, gateException);

      // A dereference access sets the instance-DB flag, which makes the core check report an error
      // for dereference-type idents.
      bool isOperandInstanceDB = false;
      // Whether dereference is allowed, if isOperandInstanceDB is true, the CheckAccessibility function will report error for dereference type ident.
      if (CrossRefAccessKind == CrossRefAccessKind.Dereference)
      {
        isOperandInstanceDB = true;
      }
      // get CheckTypeExceptionRule from pinType.TypeClass
      CheckTypeExceptionRule checkTypeException = IdentInfo.GetCheckExceptionRuleFromType(pinType.TypeClass);

      // The core check takes an array of allowed pin types; here it holds exactly one.
      return CheckAccessibility(
        ident, pinDir, uid, dataTypeConditionsList,
        new ISplSwType[] { pinType }, // only one single type instead of an array containing more than one type
        isOperandInstanceDB,
        gateException, checkTypeException, pinName,
        blockType, 
        formalSideMember,
        out errorInfo);
    }
  }
}
