using System;
using System.Collections.Generic;
using System.Diagnostics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;

using Siemens.Welrator.Lang.IdentManager.DOL;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;

using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;

using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;

using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;


namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
  /// <summary>
  /// Represents a constant in the expression syntax. Constants are also
  /// identifier instances. The name or the identifier corresponds to the constant's value.
  /// </summary>
  [DebuggerDisplay("[Constant] {Display} value={AbsDispString} refId={RefId}  state={IdentState}")]
  internal abstract class Constant : Operand, IConstantInternal
  {
    #region Members
    protected IdentStates m_ValidityStateAfterCheck;
    #endregion Members

    #region Constructor

    internal Constant(TempConstantData tempConstantData)
      : base(tempConstantData)
    {
      //empty constructor
    }

    #endregion Constructor

    #region Properties
    /// <summary>
    /// access on init value
    /// </summary>
    public IInitInfo ConstantValue
    {
      get { return (ConstantData.InitInfoValue); }
      internal set
      {
        ConstantData.InitInfoValue = value;
        ExtendedChangeTypes |= ExtendedIdentChangeTypes.ConstantValue;
        DirtyAttributes.SetDirty(ConstantAttributes.IdentInitInfo);
      }
    }

    /// <summary>
    /// Gets or sets the number format of this constant.
    /// </summary>
    public Format ConstantFormat
    {
      get { return ConstantData.InitInfoValue.ConstantFormat; }
      internal set
      {
        // The format is written into the shared init info object in place; only the Format
        // attribute is marked dirty, not the init info.
        ConstantData.InitInfoValue.ConstantFormat = value;
        DirtyAttributes.SetDirty(ConstantAttributes.Format);
      }
    }

    /// <summary>
    /// Get the specified format flag.
    /// </summary>
    public FormatFlags FormatFlags
    {
      get { return ConstantData.FormatFlags; }
      internal set
      {
        ConstantData.FormatFlags = value;
        DirtyAttributes.SetDirty(ConstantAttributes.FormatFlags);
      }
    }


    /// <summary>
    /// Gets the external object, for global constants with external type.
    /// For IntLitConstants this will always be null.
    /// </summary>
    public virtual ICoreObject TagRef { get { return (null); } }

    /// <summary>
    /// Get the comment string
    /// </summary>
    /// <returns></returns>
    public virtual string GetComment()
    {
      return string.Empty;
    }
  #endregion Properties

    #region Methods
    /// <summary>
    /// A constant is symbolic if its scope is global or local.
    /// </summary>
    public virtual bool IsSymbolic
    {
      get
      {
        // Any other scope makes the constant a literal rather than a symbol.
        return Scope == OperandScope.ScopeGlobal || Scope == OperandScope.ScopeLocal; 
      }
    }

    public string StringValue
    {
      get { return ConstantData.StringValue; }
      set
      {
        // Assigning an equal string returns early so that no change type or dirty flag is raised
        // for a no-op.
        if (this.StringValue == value)
        {
          return;
        }
        ConstantData.StringValue = value;
        ExtendedChangeTypes |= ExtendedIdentChangeTypes.ConstantValue;
        DirtyAttributes.SetDirty(ConstantAttributes.Value);
      }
    }

    /// <summary>
    /// Based on InitInfo, but only for integral constants
    /// </summary>
    internal long NumericValue
    {
      // The 64-bit value is reinterpreted as signed, so a stored 0xFFFFFFFFFFFFFFFF reads back as
      // -1 and writing -1 stores it again.
      get { return (long)ConstantValue.Value64; }
      set
      {
        ConstantValue.Value64 = (ulong)value;
        ExtendedChangeTypes |= ExtendedIdentChangeTypes.ConstantValue;
        DirtyAttributes.SetDirty(ConstantAttributes.ValueLong);
      }
    }

    protected uint OperandBitSize
    {
      get
      {
        return OperandData.BitSize;
      }
      set
      {
        // Writing goes through BitSize while reading uses OperandData.BitSize directly.
        BitSize = value;
      }
    }

    /// <summary>
    /// IdentData always holds TempConstantData for constants, since the constructor only accepts
    /// that type.
    /// </summary>
    protected TempConstantData ConstantData { get { return (TempConstantData)IdentData; } }

    internal TempOperandData OperandData { get { return ConstantData; } }

    public override string GetAbsDispString(Mnemonic mnemonic = 0)
    {
      //this relies on the idea that ConstantValue is up to date, which should be the case
      //  since that's the whole reason for calling this function "formatting"
      if (!InitInfoUtils.UseValueString(ConstantValue))
      {
        return (StringValue);
      }
      return ConstantValue.ValueString;
    }

    public override bool IsValid()
    {
      if (!base.IsValid())
      {
        // check extra case: character string constant with invalid characters
        if (IdentState == IdentStates.IdentCouldNotBeEvaluated && (  Type.TypeClass == TypeClass.CHAR 
                                                                  || Type.TypeClass == TypeClass.STRING
                                                                  || Type.TypeClass == TypeClass.WCHAR 
                                                                  || Type.TypeClass == TypeClass.WSTRING))
        {
          return (true);
        }

        // For time and clock types a warning alone does not make the constant invalid.
        if ((Type.TypeClass == TypeClass.TimeTyp || Type.TypeClass == TypeClass.SClock_Type) && IdentState == IdentStates.IdentWarning)
        {
          return (true);
        }
        return (false);
      }
      return (true);
    }

    /// <summary>
    /// The derived constants should call this method
    /// </summary>
    internal override void CheckInternal(bool checkDeep = false)
    {
      // The accumulated state is reset before each check unless it carries AdaptedState, so adapt
      // results survive a recheck.
      if ((TempIdentState & IdentStates.AdaptedState) == 0)
      {
        TempIdentState = default(IdentStates);
      }

      // The string check runs for every type; for non-string types the invalid-char and encoding
      // flags are presumably unset, and an IdentIsOk result adds nothing.
      IdentStates StringState = CheckParsedCharString(ConstantValue);

      // overwrite status only if it makes an "error"                 
      if (!StringState.Equals(IdentStates.IdentIsOk))
      {
        TempIdentState |= StringState;
      }
    }

    internal override void AdaptInternal(IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList, bool adaptDeep = false)
    {
      // no def <-> decl change for operands
    }


  
    /// <summary>
    /// Get the interface tag referenced by this constant expression.
    /// For IntLitConstant this will (and
    /// should) always return null.
    /// </summary>
    /// <returns></returns>
    internal override ICoreObject GetExternalObject()
    {
      return (TagRef);
    }

    /// <summary>
    /// This method is partially overwritten in derived constant classes
    /// </summary>
    /// <returns></returns>
    protected virtual TypeClass GetValueOperandType()
    {
      return (Type.TypeClass);
    }

    internal virtual IInitInfo ReparseValue()
    {
      //REMARK: does not modify the state of the constant!      
      return (ParseInitValue(this.StringValue, Type.TypeClass, BaseIdentManagerPrivate.WorkingContext));
    }

    /// <summary>
    /// Determines the init info of a literal of type char string from the given stringValue.
    /// This method never modifies the state of the constant.
    /// </summary>
    internal static void ParseCharString(IInitInfo initInfo, string stringValue, IWorkingContext workingContext)
    {
      // The parser service is resolved from the working context on every call; callers that
      // already hold one can use the other overload.
      var parserUtilities = WorkingContextExtensionFacade.Instance.GetCommonService<IParserUtilities>(workingContext);

      ParseCharString(initInfo,stringValue, parserUtilities);
    }

    internal static void ParseCharString(IInitInfo initInfo, string stringValue, IParserUtilities parserUtilities)
    {
       bool invalidCharFound;
       bool parseFailed;
       char invalidChar;
       bool blockSizeExceeded;

      TypeClass executableClass = initInfo.DataType;
      // Types other than the four char and string classes leave the init info untouched.
      switch (executableClass)
      {
        case TypeClass.CHAR:
        case TypeClass.STRING:
          // The block-size flag and the offending character are received but not stored; only the
          // invalid-char and encoding-failure flags reach the init info.
          initInfo.StringVal = parserUtilities.ParseString(stringValue, out blockSizeExceeded, out parseFailed, out invalidChar, out invalidCharFound);
          initInfo.HasInvalidChar = invalidCharFound;
          initInfo.StrEncodingFailed = parseFailed;
          break;
        case TypeClass.WCHAR:
        case TypeClass.WSTRING:
          initInfo.StringVal = parserUtilities.ParseWString(stringValue, out blockSizeExceeded, out parseFailed, out invalidChar, out invalidCharFound);
          initInfo.HasInvalidChar = invalidCharFound;
          initInfo.StrEncodingFailed = parseFailed;
          break;

      }
    }

    /// <summary>
    /// Check if the constant value can be used for ANY, ANY_POINTER (including derived Timers/Counters)
    /// Has to be called after the value was parsed (i.e. CheckInternal())
    /// </summary>
    protected void CheckAbsAnyPointerConstant()
    {
      IdentStates State = IdentManagerInternalHelper.CheckAbsAnyPointerConstant(Type.TypeClass, ConstantValue, BaseIdentManagerPrivate.Target, BaseIdentManagerPrivate.HasOnlineParent);
      // The warning bit is cleared unless the any-pointer check reports one itself, so a stale
      // warning from an earlier pass does not linger; other bits are only added.
      if ((State & IdentStates.IdentWarning) != IdentStates.IdentWarning)
      {
        TempIdentState &= ~IdentStates.IdentWarning;
      }
      TempIdentState |= State;
    }
    /// <summary>
    /// Assign the type and recalculate memlcode
    /// </summary>
    /// <param name="type"></param>
    protected void SwTypeAdapt(IImType type)
    {
      ImType = type;
      // The bit size follows the newly assigned type, and the lost-qualifier flag is cleared
      // because the type is now set explicitly.
      OperandBitSize = (uint)type.BitSize;
      TempIdentState &= ~IdentStates.LostQualifierRVS;
    }

    protected void MergeAfterNameChange(string newName, IList<IIdent> adaptedIdentList, IList<IIdent> mergedIdentList)
    {
      IIdentPrivate identFromSymbolicDictionary = (IIdentPrivate)((Workflow.IdentManager)BaseIdentManagerPrivate).GetIdentFromSymbolicDictionary(newName, Scope, AccessModifier.AccessConstant, false);

      // Only a different ident registered under the new name in this scope triggers a merge;
      // finding this same constant (equal RefId) means the rename collides with nothing.
      if (identFromSymbolicDictionary != null && identFromSymbolicDictionary.RefId != RefId)
      {
        //if there is an Ident at destination 
        //  -> move it there
        //  -> merge them
        IIdentAdministrationFacade identDictionaryFacade = (IIdentAdministrationFacade)IdentDictionaryFacade;
        // This constant leaves the dictionary first so that it and the destination are never
        // registered under the same name at once.
        identDictionaryFacade.Remove(this);

        //adapt destination before merge
        identFromSymbolicDictionary.Adapt(adaptedIdentList, mergedIdentList);

        //remove destination from structure before merge 
        identFromSymbolicDictionary = (IIdentPrivate)((Ident)identFromSymbolicDictionary).GetMergedIdent(mergedIdentList);

        // The merge happens only if the adapted destination is still a Constant and still carries
        // the new name; otherwise this constant stays out of the dictionary here.
        if ((identFromSymbolicDictionary as Constant != null) && identFromSymbolicDictionary.Name.Equals(newName))
        {
          //in case that the destination Ident that we located in the database is a Constant.
          // -> Merge both into each other
          //  -> After merge the remaining constant gets adapted in the end of the current method by the caller

          identDictionaryFacade.Remove(identFromSymbolicDictionary);

          // This constant takes over the dictionary slot, and the destination's state is then
          // merged into it, so it is the one that remains.
          identDictionaryFacade.Add(this);

          //To have the same state for both constants. -> shift to the consant that stays and is being adapted by the topOrder method structure.
          MergeIdent(identFromSymbolicDictionary, mergedIdentList, false, true);
        }
      }
    }

    /// <summary>
    /// Marks the init info as dirty on a new attribute set.
    /// </summary>
    internal void ReloadInitInfo()
    {
      // The dirty mark is set on a fresh attribute set that is not kept by this constant.
      IdentAttributes attributes = new IdentAttributes();
      attributes.SetDirty(ConstantAttributes.InitInfo);
    }

    /// <summary>
    /// Re-parses a char string constant and revalidates the ident state (removes warnings, errors i.e. ParseFailed or HasInvalidChar).
    /// This method does not modify ValueString, IdentPartName or type of the ident.
    /// </summary>
    internal static IdentStates RevalidateCharStringConstant(IWorkingContext workingContext, IInitInfo initInfo, string stringValue)
    {
      TypeClass execClass = initInfo.DataType;
      // Only char and string types are re-parsed; any other type is just checked on the flags
      // already in the init info.
      switch (execClass)
      {
        case TypeClass.CHAR:
        case TypeClass.STRING:
        case TypeClass.WCHAR:
        case TypeClass.WSTRING:
          ParseCharString(initInfo, stringValue, workingContext);
          break;
      }
      return CheckParsedCharString(initInfo);
    }

    /// <summary>
    /// Checks the validity of a string constant..
    /// </summary>
    internal static IdentStates CheckParsedCharString(IInitInfo initInfo)
    {
      // A bad character gives IdentCouldNotBeEvaluated; an encoding failure additionally adds
      // IdentInvalidStringSyntax, so both can be reported together.
      IdentStates invalidStringState = IdentStates.IdentIsOk;
      if (initInfo.HasInvalidChar)
      {
        invalidStringState = IdentStates.IdentCouldNotBeEvaluated;
      }
      if (initInfo.StrEncodingFailed)
      {
        invalidStringState &= ~IdentStates.IdentIsOk;
        invalidStringState |= IdentStates.IdentInvalidStringSyntax;
      }
      return invalidStringState;
    }

    /// <summary>
    /// Determines the init info of a literal with type determined by given expected type from the given stringValue.
    /// This method never modifies the state of the constant.
    /// </summary>
    internal static IInitInfo ParseInitValue(string valueString, TypeClass expectedType, IWorkingContext workingContext)
    {
      IInitInfo initInfo;
      // The syntax-check component is loaded by its id each time; the parsed init info comes back
      // through the out parameter.
      workingContext.DlcManager.LoadByDlcId<ISyntaxCheck>(DlcIds.Iecpl.BlockLogic.SyntaxCheck).InitValue(valueString, expectedType, out initInfo, false);
      return initInfo;
    }

    public override void Accept(IIdentVisitor visitor)
    {
      visitor.Visit_Constant(this);
    }

    #endregion Methods
  }
}
