/*
 * Validates actual operands against the formal pins of block calls, resolves operands to their
 * owning core objects, type names and interface members, and implements the attach/dispose
 * lifecycle of the syntax check. Each gate check returns a bool and reports failure through an
 * ErrorInfo out parameter that carries the caller's uid. GetTypeNameFromIdent and
 * GetArrayTypeInfoFromIdent both start from GetCoreObject, and reference operands are first
 * resolved to their target through IdentManager. The highlight helpers search for the next text
 * range after the last entry of a highlight list. Attach must supply the working context that
 * GetParser later hands to each parser, and Dispose drops the shared references.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Globalization;
using System.Text.RegularExpressions;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.PlatformServices;
using Siemens.Welrator.PlcLanguages.Internal;
using Siemens.Welrator.PlcLanguages.Internal.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic.Internal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Internal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Bindable.BlockInterface;
using Siemens.Welrator.Lang.Exceptions.Common;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Operand;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Extensions;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.Extensions;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.Block.Compiler.Implementation.Common.AwlCompile;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Bindable.__Platform;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  /// <summary>
  /// SyntaxCheck
  /// </summary>
  public partial class SyntaxCheck : ISyntaxCheck, ISyntaxCheckInternal, IDlc, ISyntaxCheckParserSupplier
  {
    #region IGateSyntaxCheck methods

    /// <summary>
    ///
    /// </summary>
    /// <param name="uid"> </param>
    /// <param name="formalIdent"> </param>
    /// <param name="actualIdent"> </param>
    /// <param name="errorInfo"> </param>
    /// <returns> </returns>
    public bool CheckReferenceToFbtAssignment(int uid, IIdent formalIdent, IIdent actualIdent, out ErrorInfo errorInfo)
    {
      // The out parameter gets an empty ErrorInfo first, so the success path still returns a
      // defined value.
      errorInfo = new ErrorInfo();
      // Both sides are resolved to their blocks, and the actual block is then tested to see
      // whether it implements the formal FBT.
      var actualFbtName = this.GetIdentBlock(actualIdent);
      var formalFbt = this.GetIdentBlock(formalIdent);

      // If either block cannot be resolved, the result is a missing-object error and no interface
      // comparison is done.
      if (formalFbt == null || actualFbtName == null)
      {
        errorInfo = new ErrorInfo(uid, BlockLogicError.ErrAccessObjectNotExist);
        return false;
      }

      // The two out values of ImplementsFBT are discarded; only the yes/no answer matters, and the
      // error names the formal FBT.
      if (!IdentInfo.ImplementsFBT(actualFbtName, formalFbt, out _, out _))
      {
        errorInfo = new ErrorInfo(uid, BlockLogicError.ErrInvalidParameterTypeForFBT, formalFbt.Name);
        return false;
      }

      return true;
    }

    /// <summary>
    ///
    /// </summary>
    /// <param name="uid"> </param>
    /// <param name="ident"> </param>
    /// <param name="identRange"> </param>
    /// <param name="refIdOfInstance"> </param>
    /// <param name="pinDirection"> </param>
    /// <param name="errorInfo"> </param>
    /// <returns> </returns>
    public bool CheckSetResetBitField(int uid, IIdent ident, OperandRange identRange, int refIdOfInstance, PinDirection pinDirection, out ErrorInfo errorInfo)
    {
      // Input pins take a constant start position that is checked against the bit field of the
      // instance; every other direction checks the ident itself as an operand.
      errorInfo = new ErrorInfo();

      if (pinDirection == PinDirection.Input)
      {
        // Only the BitField range is accepted on an input pin; any other range gives the
        // constant-not-allowed error.
        if (identRange != OperandRange.BitField)
        {
          errorInfo = new ErrorInfo(uid, BlockLogicError.ErrConstantNotAllowed);
          return false;
        }

        // The instance is fetched by its reference id, and bounds are checked only when it is an
        // ISimaticStorage.
        IIdent instanceIdent = IdentManager.Get(refIdOfInstance);

        if (instanceIdent != null && instanceIdent is ISimaticStorage)
        {
          // The cast relies on the BitField range check above, which means the ident is a constant
          // here.
          int startBit = ((IConstant)ident).ConstantValue.S7IntVal;
          // The bounds checks run only when the instance passes the operand check and is an array.
          // instanceError is not propagated, so a failed operand check here still ends in true.
          if (CheckSetResetBitFieldOperand(uid, instanceIdent, out ErrorInfo instanceError) &&
            ((ISimaticStorage)instanceIdent).HasIndex == HasIndex.IsArray)
          {
            // If no array info is available, no bounds check runs and the method returns true.
            if (IdentInfo.GetArrayInfo(IdentManager, instanceIdent, out int bitOffset, out int bitCount))
            {
              // On the TIA_1500 and TIA_1200_1500 scopes, a symbolic-only storage has its count
              // divided by 8 using integer division, so 20 becomes 2.
              if (bitCount > 0 && (IECPLObject.PLC.PlcScope == PlcScope.TIA_1500 || IECPLObject.PLC.PlcScope == PlcScope.TIA_1200_1500))
              {
                if (instanceIdent is ISimaticStorage)
                {
                  if (((ISimaticStorage)instanceIdent).IsSymbolicOnly)
                  {
                    bitCount = bitCount / 8;
                  }
                }
              }

              // A start of zero is rejected. The error text gives the range 1 to bitCount minus
              // bitOffset, so a count of 16 with offset 0 reports "1" to "16".
              if (startBit == 0)
              {
                errorInfo = new ErrorInfo(uid, BlockLogicError.ErrInvalidRange, "1", (bitCount - bitOffset).ToString());
                return false;
              }

              // An out-of-bounds error is raised when start plus offset exceeds the count. With
              // count 16 and offset 2, a start of 15 gives 17 and fails, while 14 gives 16 and
              // passes. A count of -1 skips this check.
              if (bitCount < ((IConstant)ident).ConstantValue.S7IntVal + bitOffset && bitCount != -1)
              {
                errorInfo = new ErrorInfo(uid, BlockLogicError.ErrAccessOutOfBoundsAtCompile, ident.Display());
                return false;
              }
            }
          }
        }
      }
      else
      {
        // Output and InOut pins validate the actual operand directly, and its ErrorInfo is
        // returned unchanged.
        if (!CheckSetResetBitFieldOperand(uid, ident, out errorInfo))
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    ///
    /// </summary>
    /// <param name="uid"> </param>
    /// <param name="ident"> </param>
    /// <param name="formalPinName"> </param>
    /// <param name="formalPinTypes"> </param>
    /// <param name="pinNavItem"> </param>
    /// <param name="gateException"> </param>
    /// <param name="formalPinDirection"></param>
    /// <param name="dataTypeConditionsList"> </param>
    /// <param name="errorInfo"> </param>
    /// <returns> </returns>
    public bool CheckUDTDataType(int uid, IIdent ident, string formalPinName, ISplSwType[] formalPinTypes, IMemberContainer pinNavItem, GateCheckExceptionRule gateException,
      PinDirection formalPinDirection, IList<DataTypeConditions> dataTypeConditionsList, out ErrorInfo errorInfo)
    {
      errorInfo = new ErrorInfo();

      // A variadic pin with more than two formal types is accepted without any type comparison.
      bool skipVariadicWithModifiedImportByStepchange = gateException == GateCheckExceptionRule.Variadic && formalPinTypes.Length > 2;
      if (skipVariadicWithModifiedImportByStepchange)
      {
        return true;
      }

      // A simple access that is not a structured tag access is matched by type name instead of
      // through the navigator item.
      bool noCompareForSimpleIdent = (ident is ISimpleAccess && !(ident is IStructuredTagAccess));

      // The name path is taken for DB blocks of external structured object type, for calls without
      // a navigator item, and for simple idents. The ident must be an IOperand here because of the
      // cast below.
      if (((ident is IDBBlock && ((IDBBlock)ident).Type.TypeClass == TypeClass.ExternalStructuredObject) ||
          pinNavItem == null) || noCompareForSimpleIdent)
      {
        var udtName = ((IOperand)ident).Type.Name;

        // The first formal type whose name equals the operand's type name decides the result: it
        // is accepted, except on a classic PLC, where the type is reported as unsupported.
        for (int iformalPinIndex = 0; iformalPinIndex < formalPinTypes.Length; iformalPinIndex++)
        {
          if (IdentInfo.IsNameEqual(formalPinTypes[iformalPinIndex].Name, udtName))
          {
            if (IECPLObject.PLC.IsClassicPLC)
            {
              errorInfo = new ErrorInfo(uid, BlockLogicError.ErrDataTypeNotSupportByCPU, formalPinName);
              return false;
            }
            return true;
          }
        }

        // With no name match, a reference access is rejected against the first formal type. The
        // variadic error lists the formal type first, and the other error lists the operand type
        // first.
        if (IdentInfo.IsRefToAccess(ident) && formalPinTypes.Length > 0)
        {
          if (gateException == GateCheckExceptionRule.Variadic)//variadic
          {
            errorInfo = new ErrorInfo(uid, BlockLogicError.ErrRefToVarNotAllowedForVariadic, formalPinTypes[0].Name, udtName);
          }
          else
          {
            errorInfo = new ErrorInfo(uid, BlockLogicError.ErrRefParamTypeMismatch, udtName, formalPinTypes[0].Name);
          }
          return false;
        }
      }

      // The main compare
      if (!(CompareNavigatorItem(uid, ident, pinNavItem, gateException, formalPinDirection, dataTypeConditionsList, formalPinName, out errorInfo)))
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// get operand core object and get instance name
    /// </summary>
    /// <param name="ident"></param>
    /// <returns></returns>
    public string GetTypeNameFromIdent(IIdent ident)
    {
      // Convenience overload that discards the number.
      return GetTypeNameFromIdent(ident, out int rid);
    }

    /// <summary>
    /// get operand core object and get instance name
    /// </summary>
    /// <param name="ident"></param>
    /// <param name="ridNumber"></param>
    /// <returns></returns>
    public string GetTypeNameFromIdent(IIdent ident, out int ridNumber)
    {
      // A null ident, or one without a core object, yields an empty name and number 0.
      string typeName = "";
      ridNumber = 0;
      if (ident == null)
      {
        return "";
      }

      // get the core object
      var coreObject = GetCoreObject(ident);
      if (coreObject != null)
      {
        // A DB that is not STANDARD, or whose type class is a reference to a type, takes its name
        // from IdentInfo and its number from its type's Rid.
        if (ident is IDBBlockInternal blockIdent)
        {
          IDBBlockInternal iDBBlock = blockIdent;
          if ((IEC_DB_TYPE)iDBBlock.TypeOfDB != IEC_DB_TYPE.STANDARD || IdentInfo.IsTypeRefToType(blockIdent.Type.TypeClass))
          {
            // Shifting left and then right by s_MaxCountAccessPathOnDerefenceAccess keeps only the
            // low-order bits. The arithmetic right shift sign-extends the highest kept bit; with a
            // count of 8, 0x01000005 would become 5.
            ridNumber = (int)((IDBBlock)blockIdent).Type.Rid << s_MaxCountAccessPathOnDerefenceAccess >> s_MaxCountAccessPathOnDerefenceAccess;
            typeName = IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident);
            return typeName;
          }
          // A STANDARD DB reports the name and number of the master object it was generated from.
          // Without a master, the empty name and 0 are returned.
          ICoreObject masterDataBlock = Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities.IdentManagerStaticHelper.GetGeneratedFromMasterCoreObject(coreObject);
          if (masterDataBlock != null)
          {
            IIECPLObject iecplObject = IecplUtilities.GetIECPLObject(masterDataBlock);
            typeName = iecplObject.Name;
            ridNumber = iecplObject.Number;
          }
        }
        else
        {
          // Non-DB idents use the same name helper and the same bit masking of their type Rid.
          typeName = IdentInfo.GetTypeNameFromIdentForSyntaxCheck(ident);
          ridNumber = (int)((IOperand)ident).Type.Rid << s_MaxCountAccessPathOnDerefenceAccess >> s_MaxCountAccessPathOnDerefenceAccess;
        }
      }
      return typeName;
    }

    /// <summary>
    /// get operand core object
    /// </summary>
    /// <param name="ident"> </param>
    /// <returns> </returns>
    public Siemens.Automation.ObjectFrame.ICoreObject GetCoreObject(IIdent ident)
    {
      // When no more specific block is found, the result falls back to this instance's own
      // CoreObject.
      ICoreObject coreObject = this.CoreObject;
      // A global access uses its own block. If it has none, its DBRefID is looked up, and the
      // block of that type operand is used when there is one.
      if (ident is IGlobalAccess)
      {
        ICoreObject dataBlock = ((IGlobalAccess)ident).GetBlock();
        if (dataBlock != null)
        {
          coreObject = dataBlock;
        }
        else
        {
          int refIDOfCoreObject = ((IGlobalAccess)ident).DBRefID;
          IIdent refIdent = IdentManager.Get(refIDOfCoreObject);
          if (refIdent is ITypeOperand && ((ITypeOperand)refIdent).GetBlock() != null)
          {
            coreObject = ((ITypeOperand)refIdent).GetBlock();
          }
        }
      }
      else
      {
        // DB idents whose type is an external structured object, a reference to one, or a timer or
        // counter yield their own block.
        if ((ident is IDBBlock) &&
            ((((IDBBlock)ident).Type.TypeClass == TypeClass.ExternalStructuredObject) ||
            (((IDBBlock)ident).Type.TypeClass == TypeClass.ExternalStructuredObjectReference) ||
              ((IDBBlock)ident).Type.TypeClass.IsTimerOrCounter()))
        {
          IDBBlock dbIdent = ident as IDBBlock;
          coreObject = dbIdent.GetBlock();
        }
        else if (ident is IDBBlockInternal)
        {
          // Other internal DBs yield their block only for the GLOBAL, GlobalTemp and Instance
          // kinds; any other kind keeps the fallback.
          IDBBlockInternal dbIdent = ident as IDBBlockInternal;
          var dbType = dbIdent.TypeOfDB;
          if ((IEC_DB_TYPE)dbType == IEC_DB_TYPE.GLOBAL ||
              dbType == DatablockType.GlobalTemp ||
              dbType == DatablockType.Instance
            )
          {
            coreObject = dbIdent.GetBlock();
          }
        }
      }
      return coreObject;
    }

    /// <summary>
    /// get operand interface member
    /// </summary>
    /// <param name="ident"> </param>
    /// <returns> </returns>
    public IMemberContainer GetInterfaceMember(IIdent ident)
    {
      // A reference operand is replaced by the ident it refers to before the interface member is
      // looked up, using the current PLC and its IsPlusPLC flag.
      IIdent refIdent = ident;
      if (ident is IReferenceOperand)
      {
        refIdent = IdentManager.Get(((IReferenceOperand)ident).ReferenceOperandRefId);
      }

      return IdentInfo.GetInterfaceMember(refIdent, IECPLObject.PLC.IsPlusPLC, IECPLObject.PLC);
    }

    /// <summary>
    /// Gets the pin direction from the section
    /// </summary>
    /// <param name="section">The section.</param>
    /// <returns></returns>
    public PinDirection GetPinDirectionFromSection(Section section)
    {
      // Return is treated as an output pin; any unlisted section maps to Unknown.
      switch (section)
      {
        case Section.Input:
          return PinDirection.Input;
        case Section.Output:
        case Section.Return:
          return PinDirection.Output;
        case Section.InOut:
          return PinDirection.InOut;
        default:
          return PinDirection.Unknown;
      }
    }

    /// <summary>
    ///
    /// </summary>
    /// <param name="ident"> </param>
    /// <param name="navItem"> </param>
    /// <param name="childExist"> </param>
    /// <returns> </returns>
    public bool GetArrayTypeInfoFromIdent(IIdent ident, out IMemberContainer navItem, out bool childExist)
    {
      // A false result can still leave navItem set when the member is found but is not an IMember
      // or not an array.
      navItem = null;
      childExist = false;
      IIdent refIdent = ident;
      if (ident is IReferenceOperand)
      {
        refIdent = IdentManager.Get(((IReferenceOperand)ident).ReferenceOperandRefId);
      }

      // After dereferencing, only ISimaticStorage operands can be arrays here.
      if (!(refIdent is ISimaticStorage))
      {
        return false;
      }

      var coreObject = this.GetCoreObject(refIdent);
      if (coreObject != null)
      {
        // A TRef core object, or a missing one, gives false without a member lookup.
        if (coreObject.IsTRef == false)
        {
          navItem = this.GetInterfaceMember(refIdent);
          if (navItem == null || !(navItem is IMember))
          {
            return false;
          }

          if (!navItem.TypeData.IsArray)
          {
            return false;
          }

          // childExist is true when the array member has children of its own, or when it is a
          // partial array access whose parent has children.
          if (navItem.ChildrenCount > 0)
          {
            childExist = true;
          }
          else
          {
            if (((IMember)navItem).IsPartialArrayAccess())
            {
              if (navItem.Parent != null)
              {
                if (navItem.Parent.ChildrenCount > 0)
                {
                  childExist = true;
                }
              }
            }
          }
        }
        else
        {
          return false;
        }
      }
      else
      {
        return false;
      }

      return true;
    }

    /// <summary>
    ///
    /// </summary>
    /// <param name="uid"> </param>
    /// <param name="ident"> </param>
    /// <param name="dataTypeConditionsList"> </param>
    /// <param name="formalSideDirection"> </param>
    /// <param name="expectedType"> </param>
    /// <param name="errorInfo"> </param>
    /// <returns> </returns>
    public bool CheckIsIdentArrayElementOrStructMember(int uid, IIdent ident, IList<DataTypeConditions> dataTypeConditionsList,
      PinDirection formalSideDirection, TypeClass expectedType, out ErrorInfo errorInfo)
    {
      // Delegates to the internal variant and discards its extra out value.
      return CheckIsIdentArrayElementOrStructMemberInternal(uid, ident, dataTypeConditionsList, formalSideDirection, expectedType, out errorInfo, out var _);
    }
    #endregion

    #region IDlc Members

    /// <summary>
    /// Handle cleanup of the explicit managed and implicit managed resources
    /// </summary>
    public void Dispose()
    {
      // Finalization is suppressed because Dispose(true) has already done the cleanup.
      Dispose(true);
      System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// cleanup resources
    /// </summary>
    /// <param name="disposing"></param>
    protected virtual void Dispose(bool disposing)
    {
      // The shared context, ident manager and object references are only set to null; none of them
      // is disposed here.
      this.m_FeedbackContext = null;
      this.WorkingContext = null;
      this.m_IdentManager = null;
      this.CoreObject = null;
      this.IECPLObject = null;
    }

    /// <summary>
    /// Attach the DLC
    /// </summary>
    /// <param name="workingContext"> Parameter description </param>
    /// <returns> </returns>
    public bool Attach(IWorkingContext workingContext)
    {
      // A null context is rejected, and any previously attached context is kept.
      if (workingContext == null)
      {
        return false;
      }
      else
      {
        this.WorkingContext = workingContext;
      }
      return true;
    }

    /// <summary>
    /// Class name from interface.
    /// </summary>
    public string ClassName
    {
      get
      {
        // Uses the runtime type, so a derived class reports its own name.
        return this.GetType().Name;
      }
    }

    /// <summary>
    ///
    /// </summary>
    /// <param name="workingContext"></param>
    /// <returns></returns>
    public IDlc Clone(IWorkingContext workingContext)
    {
      return null;
    }

    /// <summary>
    /// Detach the DLC
    /// </summary>
    public void Detach()
    {
    }

    public void PostAttach()
    {
    }

    public void PreDetach()
    {
    }

    public PreDetachResults CanUnload
    {
      // Unloading is always reported as possible.
      get { return PreDetachResults.Success; }
    }

    public IWorkingContext WorkingContext { get; set; }
    #endregion

    /// <summary>
    /// Creates a parser that reports its errors to the error logger
    /// </summary>
    /// <param name="compileUnit"> </param>
    /// <param name="mnemonic"> </param>
    /// <param name="uidProvider"> </param>
    /// <returns> </returns>
    protected Parser GetParser(ICompileUnit compileUnit, Mnemonic mnemonic, IUIdProvider uidProvider = null)
    {
      // Each call creates a fresh parser that shares this instance's ident manager, feedback
      // context, working context and error display strategy.
      Parser parser = new Parser(mnemonic, true);
      parser.IdentManager = this.IdentManager;
      parser.FeedbackContext = this.FeedbackContext;
      // The shared error logger is switched to the current feedback context, so reports forwarded
      // from this parser reach the same feedback.
      m_ErrorLogger.FeedbackContext = this.FeedbackContext;
      parser.CompileUnit = compileUnit;
      parser.UIdProvider = uidProvider;
      parser.ErrorDisplayStrategy = m_ErrorLogger.ErrorDisplayStrategy;
      parser.WorkingContext = this.WorkingContext;
      // Errors raised by the parser are forwarded incrementally to the logger through
      // ChildErrorReport.
      parser.SetError += new ErrReportIncremental(m_ErrorLogger.ChildErrorReport);
      return parser;
    }

    /// <summary>
    ///
    /// </summary>
    /// <param name="inputText"> </param>
    /// <param name="findText"> </param>
    /// <param name="highlightList"> </param>
    /// <returns> </returns>
    internal CharacterRange VariableIndexHighlight(string inputText, string findText, List<CharacterRange> highlightList)
    {
      // A result with length 0 means no match; First stays 0 in that case.
      CharacterRange returnResult = default(CharacterRange);
      returnResult.First = 0;
      returnResult.Length = 0;
      int startIndex = 0;

      // The search resumes after the last highlight, so a last entry with First 5 and Length 3
      // starts the search at 8.
      if (highlightList != null && highlightList.Count > 0)
      {
        CharacterRange lastHighlight = highlightList[highlightList.Count - 1];
        startIndex = lastHighlight.First + lastHighlight.Length;
      }

      // Remove "#" from text
      if (findText.IndexOf("#") == 0 && findText.Length > 1)
      {
        findText = findText.Substring(1);
      }

      // match substring (normal search)
      if (!string.IsNullOrEmpty(findText) && !string.IsNullOrEmpty(inputText))
      {
        // Both strings are lowercased with the invariant culture, which makes the search
        // case-insensitive. The length of the stripped search text is used as the match length.
        int matchIndex = inputText.ToLower(CultureInfo.InvariantCulture).IndexOf(findText.ToLower(CultureInfo.InvariantCulture), startIndex);
        int matchLength = findText.Length;

        if (matchIndex > -1 && matchLength > 0)
        {
          returnResult.First = matchIndex;
          returnResult.Length = matchLength;
        }
      }
      return returnResult;
    }

    /// <summary>
    ///
    /// </summary>
    /// <param name="inputText"> </param>
    /// <param name="findText"> </param>
    /// <param name="highlightList"> </param>
    /// <returns> </returns>
    public CharacterRange CountOfAnyHighlight(string inputText, string findText, List<CharacterRange> highlightList = null)
    {
      // Uses the same start position and "#" rules as VariableIndexHighlight, but the search text
      // is used as a case-insensitive regular expression.
      CharacterRange returnResult = default(CharacterRange);
      returnResult.First = 0;
      returnResult.Length = 0;
      int startIndex = 0;

      if (highlightList != null && highlightList.Count > 0)
      {
        CharacterRange lastHighlight = highlightList[highlightList.Count - 1];
        startIndex = lastHighlight.First + lastHighlight.Length;
      }

      // Remove "#" from text
      if (findText.IndexOf("#") == 0 && findText.Length > 1)
      {
        findText = findText.Substring(1);
      }

      Regex rx = new Regex(findText, RegexOptions.IgnoreCase);
      // Matching runs on the text after startIndex, so match indexes are relative to that
      // substring.
      Match matchIdent = rx.Match(inputText.Substring(startIndex));

      if (matchIdent.Success)
      {
        Match finalMatch = matchIdent;
        // Steps through NextMatch until no further match succeeds, so the last match wins.
        // Searching "a1 b a1" for "a1" from 0 gives First 5 and Length 2.
        do
        {
          if (finalMatch.NextMatch().Success)
          {
            finalMatch = finalMatch.NextMatch();
            continue;
          }
          break;
        }
        while (finalMatch.Success);
        // Adds startIndex back so the range refers to the full input text.
        returnResult.First = finalMatch.Index + startIndex;
        returnResult.Length = finalMatch.Length;
      }

      return returnResult;
    }

    #region protected Functions
    /// <summary>
    ///
    /// </summary>
    /// <param name="dataTypeConditionsList"></param>
    /// <param name="pinTypeArray"></param>
    /// <returns></returns>
    public ISplSwType[] GetTypesForVariantCompare(IList<DataTypeConditions> dataTypeConditionsList, ISplSwType[] pinTypeArray)
    {
      // Collects the variant condition types and drops block, block pointer, UDT and Async
      // classes.
      List<ISplSwType> dataTypeConditions = new List<ISplSwType>();
      List<ISplSwType> variantTypes = new List<ISplSwType>();
      variantTypes.AddRange(GetTypesForVariant(dataTypeConditionsList));
      foreach (var type in variantTypes)
      {
        switch (type.TypeClass)
        {
          case TypeClass.BlockDb:
          case TypeClass.BlockDi:
          case TypeClass.BlockFb:
          case TypeClass.BlockFc:
          case TypeClass.BlockOb:
          case TypeClass.BlockSfb:
          case TypeClass.BlockSfc:
          case TypeClass.BlockPointer:
          case TypeClass.BlockUdt:
          case TypeClass.Async:
            continue;
        }
        dataTypeConditions.Add(type);
      }

      // When there are one to three pin types and the first is not already in the list, it is
      // added. DB types are added unchanged; any other type is mapped to its base software type.
      if (pinTypeArray.Length > 0 && pinTypeArray.Length <= 3  && !dataTypeConditions.Contains(pinTypeArray[0]))
      {
        ISplSwType type = GetSplType(0, TypeClass.Void, "");    // use default initailvalue
        if (IdentInfo.IsDBType(pinTypeArray[0].TypeClass) == false)
        {
          type = HWOperandTypeMapping.HWTypeToBaseType(pinTypeArray[0].TypeClass).AsOperandSoftwareType();
        }
        else
        {
          type = pinTypeArray[0];
        }
        dataTypeConditions.Add(type);
      }

      return dataTypeConditions.ToArray();
    }

    /// <summary>
    /// returns true if the ident belongs to a function block
    /// </summary>
    /// <param name="ident"></param>
    /// <returns></returns>
    private static bool IsBlockFbIdent(IIdent ident)
    {
      // Any null along the context chain compares unequal to FunctionBlock and therefore gives
      // false.
      if (ident == null)
      {
        return false;
      }

      return ident.IdentManager?.ExternalContext?.ContextBL?.Blocktype == BlockClass.FunctionBlock;
    }

    private bool IsStUdt(IMemberContainer container)
    {
      // True only when the container's external type carries general block source data whose
      // language is ST; a null anywhere in the chain gives false.
      var blockSourceData = (container?.TypeData?.GetExternalType()?.GetAttributeSet(typeof(Siemens.Welrator.Lang.Model.Blocks.IGeneralBlockSourceData))) as Siemens.Welrator.Lang.Model.Blocks.IGeneralBlockSourceData;

      return blockSourceData != null && blockSourceData.BlockLanguage == Siemens.Welrator.Lang.Model.Blocks.ProgrammingLanguage.ST;
    }

    public bool IsTypeOnCPUSupported(TypeClass type)
    {
      // Converts the type class to its uppercase invariant name for the string check.
      return IsTypeOnCPUSupported(type.AsString().ToUpperInvariant());
    }

    internal bool IsTypeOnCPUSupported(string type)
    {
      // The string comparison is case-sensitive, so callers of this overload must pass uppercase
      // names. LTIME_OF_DAY is looked up as LTOD, and AREF counts as supported on every device.
      if (type.Equals("LTIME_OF_DAY"))
      {
        type = "LTOD";
      }
      else if (type.Equals("AREF"))
      {
        return true;
      }

      // Any other type is supported only if the device's TypesOnTarget list contains its name.
      if (m_DeviceDependencies.TypesOnTarget.Contains(type))
      {
        return true;
      }
      return false;
    }

    #endregion
  }
}
