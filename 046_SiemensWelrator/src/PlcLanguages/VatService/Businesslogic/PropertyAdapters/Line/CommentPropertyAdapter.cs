using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices.Environment;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Infrastructure;
using Siemens.Welrator.Lang.Model.TagSystem.Source;
using Siemens.Welrator.Lang.TagSystem.Internal;
using Siemens.Welrator.Lang.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.VatService.Converter;
using Siemens.Welrator.PlcLanguages.VatService.Jobs;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.PropertyAdapters.Line
{
  /// <summary>
  /// Comment Property
  /// </summary>
  internal sealed class CommentPropertyAdapter : CommentPropertyAdapterBase
  {
    #region Constants

    /// <summary>
    /// Property id
    /// </summary>
    public override string AttributeId
    {
      get { return "Comment"; }
    }

    #endregion

    #region Construction

    /// <summary>
    /// Creates an instance of the <see cref="CommentPropertyAdapter"/> class.
    /// </summary>
    /// <param name="varLine">The var line property is based on.</param>
    /// 
    public CommentPropertyAdapter(IVarLineInternal varLine)
      : base(varLine)
    {
    }

    #endregion
  }

  /// <summary>
  /// Describes a base class for all comment property adapter (normal, forcevalue).
  /// </summary>
  internal abstract class CommentPropertyAdapterBase : VarLinePropertyAdapterBase
  {
    #region Construction

    /// <summary>
    /// Creates an instance of the <see cref="CommentPropertyAdapterBase"/> class.
    /// </summary>
    /// <param name="varLine">The var line property is based on.</param>
    /// 
    protected CommentPropertyAdapterBase(IVarLineInternal varLine)
      : base(varLine)
    {
    }

    #endregion

    /// <summary>
    /// Determines the error state for the given comment; a comment is always ok.
    /// </summary>
    /// <param name="strVal">The comment-text string</param>
    /// <param name="ident">no operand is required</param>
    /// <returns>Returns the an <see cref="IVatErrorInfo"/>Information about the error state of the given parameters</returns>
    public override IVatErrorInfo DetermineErrorDescription(string strVal, IIdent ident)
    {
      // always ok
      return new VatErrorInfo(ErrorState.Ok, string.Empty, 0);
    }

    /// <summary>
    /// Returns whether editors for this property will be readonly.
    /// </summary>
    public override bool ReadOnly
    {
      get { return this.Line.IsReadOnly; }
    }

    /// <summary>
    /// Returns an ok result since no check is required.
    /// </summary>
    /// <param name="inputValue">the new value</param>
    /// <param name="typeContext">the type descriptor context, contains the complete datat the grid needs to process the new value</param>
    /// <param name="cultureInfo">the current culture info</param>
    /// <returns>An ok result</returns>
    protected override IVatErrorInfo ValidateValueBeforeAssignment(
      object inputValue,
      ITypeDescriptorContext typeContext,
      CultureInfo cultureInfo)
    {
      // A comment is never rejected; any text, including empty text, is accepted.
      return new VatErrorInfo(ErrorState.Ok, string.Empty, 0);
    }

    /// <summary>
    /// Returns the result from <see cref="IVarLinePropertyAdapter.DetermineErrorDescription(string, Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent)"/>.
    /// </summary>
    /// <returns><see cref="IVarLinePropertyAdapter.DetermineErrorDescription(string, Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent)"/></returns>
    protected override IVatErrorInfo ReValidateCurrentValue()
    {
      // No operand is passed, because the comment check does not look at the address.
      return DetermineErrorDescription(this.Line.Comment, null);
    }
  }
}
