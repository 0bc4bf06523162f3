namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  using Siemens.Automation.Basics;
  using Siemens.Automation.Basics.DataBinding;
  using Siemens.Automation.CommonServices;
  using Siemens.Automation.DomainServices;
  using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
  using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
  using Siemens.Welrator.PlcLanguages.PLInterface;
  using Siemens.Welrator.PlcLanguages.PLInterface.SyntaxCheck;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
  using System;

  /// <summary>
  /// Validates start value text against a data type. It parses the text, checks the parsed
  /// constant, and turns the outcome into an error or warning. One instance holds one syntax check
  /// and must not be used after Dispose.
  /// </summary>
  internal class ValueValidator : IValidateValue, IValueValidator, IInitInfoCreator, IDisposable
  {
    #region Construction and Destruction
    /// <summary>
    /// Initializes a new instance of the <see cref="ValueValidator"/> class.
    /// </summary>
    /// <param name="syntaxCheck">The syntax check instance.</param>
    /// <param name="workingContext">The working context.</param>
    /// <exception cref="System.ArgumentNullException">
    /// <ul>
    /// <li><paramref name="syntaxCheck"/></li>
    /// <li><paramref name="workingContext"/></li>
    /// </ul>
    /// is null.
    /// </exception>
    public ValueValidator(ISyntaxCheck syntaxCheck, IWorkingContext workingContext)
    {
      if (syntaxCheck == null)
      {
        throw new ArgumentNullException("syntaxCheck");
      }

      if (workingContext == null)
      {
        throw new ArgumentNullException("workingContext");
      }

      // Both dependencies are stored as given. The syntax check is disposed together with this
      // validator and must not be shared with code that outlives it.
      this.m_SyntaxCheck   = syntaxCheck;
      this.m_WorkingContext = workingContext;
    }

    /// <summary>
    /// This code added to correctly implement the disposable pattern.
    /// </summary>
    /// <param name="disposing">if set to <c>true</c> [disposing].</param>
    protected virtual void Dispose(bool disposing)
    {
      // Repeat calls do nothing. The syntax check supplied to the constructor is disposed here, so
      // this instance owns it.
      if (!this.m_DisposedValue)
      {
        if (disposing)
        {
          if (this.m_SyntaxCheck != null)
          {
            ((IDisposable)this.m_SyntaxCheck).Dispose();
          }
        }

        this.m_DisposedValue = true;
      }
    }

    #region IDisposable Members

    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }
    #endregion //IDisposable Members
    #endregion // Construction and Destruction

    #region IValidateValue Members

    /// <summary>
    /// Returns a value indicating whether the value represented by the string parameter
    /// <paramref name="valueToValidate"/> is an initialization value eligible as an initial value of type
    /// <paramref name="dataType"/>.
    /// </summary>
    /// <param name="valueToValidate">The value to validate.</param>
    /// <param name="dataType">The data type.</param>
    /// <param name="errorInfo">The information about the validation error.</param>
    /// <returns>
    /// <c>true</c> if the given value is applicable as a data initialization value; otherwise <c>false</c>.
    /// </returns>
    /// <exception cref="System.ArgumentNullException">
    /// <ul>
    /// <li><paramref name="valueToValidate"/></li>
    /// <li><paramref name="dataType"/></li>
    /// </ul>
    /// is null
    /// </exception>
    /// <exception cref="System.ObjectDisposedException"> ist thrown if the current instance has already been disposed</exception>
    public bool IsValid(string valueToValidate, IBLDataType dataType, IErrorInfo errorInfo)
    {
      if (valueToValidate == null)
      {
        throw new ArgumentNullException("valueToValidate");
      }

      if (dataType == null)
      {
        throw new ArgumentNullException("dataType");
      }

      if (errorInfo == null)
      {
        throw new ArgumentNullException("errorInfo");
      }

      // The disposed check comes after the argument checks, so a null argument raises
      // ArgumentNullException even on a disposed instance.
      if (this.m_DisposedValue)
      {
        throw new ObjectDisposedException("This instance is already disposed.");
      }

      // The type from dataType.DataType drives the parse; the type from dataType itself is the one
      // the parsed constant is checked against.
      TypeClass idDatatype = IdentManagerStaticHelper.GetDataType(dataType.DataType);
      TypeClass elementaryDatatype = IdentManagerStaticHelper.GetDataType(dataType);
      bool validWithWarning;
      ErrorInfo? splErrorInfo;
      bool isValid = this.IsValid(valueToValidate, idDatatype, elementaryDatatype, out validWithWarning, out splErrorInfo);

      // Errors and warnings both fill errorInfo; a plain valid result leaves the caller's
      // errorInfo untouched.
      if (!isValid || validWithWarning)
      {
        IMessageCell messageCell = null;

        if (splErrorInfo.HasValue)
        {
          MessageCellParameters parameters = new MessageCellParameters(null, null, true, splErrorInfo.Value.Params);
          messageCell = this.m_SyntaxCheck.FeedbackContext.Log(splErrorInfo.Value.ServiceId, splErrorInfo.Value.HelpId, DisplayStrategy.Normal, parameters);
        }

        errorInfo.ErrorState = (validWithWarning ? ErrorState.Warning : ErrorState.Error);
        // With no logged message, or a message without text, the description is an empty string,
        // never null.
        errorInfo.ErrorDescription = (messageCell != null ? messageCell.Text?.ToString() : null) ?? string.Empty;
      }

      return isValid;
    }

    /// <summary>
    /// Returns a value indicating whether the value represented by the string parameter
    /// <paramref name="valueToValidate"/> is an initialization value eligible as an initial value for type
    /// <paramref name="elementaryDatatype"/>.
    /// </summary>
    /// <param name="valueToValidate">The value to validate.</param>
    /// <param name="elementaryDatatype">The data type.</param>
    /// <param name="expectedType">Type of the expected.</param>
    /// <param name="splErrorInfo">The SPL error information.</param>
    /// <returns>
    /// Returns with a <see cref="ValueIsValid"/> value indicating whether the value represented by the parameter
    /// <paramref name="valueToValidate"/> is an initialization value eligible as an initial value for type
    /// <paramref name="elementaryDatatype"/>.
    /// </returns>
    /// <exception cref="System.ArgumentNullException">valueToValidate is null</exception>
    /// <exception cref="System.ObjectDisposedException"> ist thrown if the current instance has already been disposed</exception>
    public ValueIsValid IsValid(string valueToValidate, TypeClass elementaryDatatype, TypeClass expectedType,
                                out ErrorInfo? splErrorInfo)
    {
      if (valueToValidate == null)
      {
        throw new ArgumentNullException("valueToValidate");
      }

      if (this.m_DisposedValue)
      {
        throw new ObjectDisposedException("This instance is already disposed.");
      }

      bool validWithWarning;
      bool isValid = this.IsValid(valueToValidate, elementaryDatatype, expectedType, out validWithWarning, out splErrorInfo);

      if (isValid)
      {
        return (validWithWarning ? ValueIsValid.ValidWithWarning : ValueIsValid.Valid);
      }
      else
      {
        return ValueIsValid.NotValid;
      }
    }

    private bool IsValid(string valueToValidate, TypeClass elementaryDatatype, TypeClass expectedType,
                         out bool validWithWarning, out ErrorInfo? splErrorInfo)
    {
      // Only set true on the path where the constant is valid but comes back with a HelpId.
      validWithWarning = false;

      // Syntax anaylizes given string and validate its value.
      IInitInfo result;
      bool isValid = this.GetInitInfo(valueToValidate, elementaryDatatype, out result);
      splErrorInfo = null;

      if (isValid)
      {
        ErrorInfo errorInfo;

        if (elementaryDatatype == TypeClass.STRING || elementaryDatatype == TypeClass.WSTRING)
        {
          // STRING and WSTRING constants go through the overload that takes the extra length
          // argument 254; every other type class is checked without it.
          isValid = this.m_SyntaxCheck.CheckConstant(0, result, expectedType, 254, out errorInfo);
        }
        else
        {
          isValid = this.m_SyntaxCheck.CheckConstant(0, result, expectedType, out errorInfo);
        }

        if (!isValid)
        {
          splErrorInfo = errorInfo;
        }
        else if (errorInfo.HelpId != null)
        {
          splErrorInfo = errorInfo;
          validWithWarning = true;
        }
      }
      else
      {
        // A failed parse of an empty string with no parse result is reported as a missing start
        // value.
        if (string.IsNullOrEmpty(valueToValidate) && result == null)
        {
          splErrorInfo = new ErrorInfo(0, BlockLogicError.NoInitvalueFollowsAssign, 0);
        }
        else if (result == null && ParserUtilities.IsRealConst(valueToValidate))
        {
          if (IdentInfo.IsAnyReal(elementaryDatatype))
          {
            splErrorInfo = new ErrorInfo(0, BlockLogicError.InitvalueForRealNotPermitted, 0);
          }
          else if (IdentInfo.IsUnorderedType(elementaryDatatype))
          {
            splErrorInfo = new ErrorInfo(0, BlockLogicError.RealValueInitNotPermitted, 0);
          }
          else if (IdentInfo.IsIntType(elementaryDatatype) || IdentInfo.IsUnsignedType(elementaryDatatype))
          {
            splErrorInfo = new ErrorInfo(0, BlockLogicError.RealValueInitvalue, 0);
          }
        }

        // Fallback so that every failed parse carries an error, naming the rejected text.
        if (splErrorInfo == null)
        {
          splErrorInfo = new ErrorInfo(0, BlockLogicError.NoInitValueForClass, valueToValidate);
        }
      }

      return isValid;
    }

    private bool GetInitInfo(string valueToValidate, TypeClass elementaryDatatype, out IInitInfo initInfo, bool isgnoreTypeQualifier=false)
    {
      // The feedback context is refreshed on the syntax check before each parse, so messages
      // logged later in IsValid go to the default context of this working context's feedback
      // service.
      var service = ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<IFeedbackService>(m_WorkingContext);
      var context = service.DefaultContext;
      m_SyntaxCheck.FeedbackContext = context;
      // A parser is fetched for each call instead of being cached in a field.
      IParserInternal parserInternal = ((ISyntaxCheckParserSupplier)this.m_SyntaxCheck).GetInitValueParser(null);
      parserInternal.ErrorDisplayStrategy = DisplayStrategy.Normal;
      // The validation paths always take the default of isgnoreTypeQualifier (false); only
      // InitValue passes a caller's choice through.
      var isValid = parserInternal.InitValue(valueToValidate, elementaryDatatype, out initInfo, isgnoreTypeQualifier);

      return isValid;
    }

    /// <summary>
    /// Tries to parse the initial value string for the given elementary data type
    /// and calculates its equivalent sequence of bytes.
    /// </summary>
    /// <param name="valueString">The initial value string.</param>
    /// <param name="expectedType">The expected type of the initial value.</param>
    /// <param name="initValue">The initialization value.</param>
    /// <param name="isgnoreTypeQualifier"></param>
    /// <returns>
    /// <c>true</c> if given string can be parsed; otherwise <c>false</c>.
    /// </returns>
    public bool InitValue(string valueString, TypeClass expectedType, out IInitInfo initValue, bool isgnoreTypeQualifier=false)
    {
      if (this.m_DisposedValue)
      {
        throw new ObjectDisposedException("This instance is already disposed.");
      }

      var hasInitValueString = this.GetInitInfo(valueString, expectedType, out initValue, isgnoreTypeQualifier);

      return hasInitValueString;
    }

    /// <summary>
    /// Attempts to get the length of an initial value interpreted as a STRING or WSTRING.
    /// </summary>
    /// <param name="initInfo">The initial value.</param>
    /// <returns>The length of the given STRING/WSTRING; or -1 if the given string does not represent a string
    /// containing a string literal without any user-defined string data type specification.</returns>
    public int GetConstantStringLength(IInitInfo initInfo)
    {
      if (this.m_DisposedValue)
      {
        throw new ObjectDisposedException("This instance is already disposed.");
      }

      return IdentInfo.GetConstantStringLength(initInfo);
    }
    #endregion // IValidateValue Members

    #region Fields
    private readonly ISyntaxCheck m_SyntaxCheck;
    private readonly IWorkingContext m_WorkingContext;
    private bool m_DisposedValue = false;

    #endregion
  }
}
