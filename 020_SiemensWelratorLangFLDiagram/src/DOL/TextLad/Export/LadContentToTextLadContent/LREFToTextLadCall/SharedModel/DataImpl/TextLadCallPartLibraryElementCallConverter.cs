/*
 * Builds one text LAD call part from a series of Add calls and then serves as its own result,
 * because the class implements both the exchange interface and the output data interface. The
 * injected factory creates the template values and parameters, which are appended in call order.
 * Named parameters are renamed through the instruction parameter mapper, keyed by the current call
 * part name, so AddCallPartName has to come first. Purge drops both lists once they are no longer
 * read.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeImpl.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.OutputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataImpl;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.SharedModel.DataImpl {
/// <summary>
/// Exchange and Access both return this object, so the values read back are exactly the ones
/// written, with no copy in between.
/// </summary>
internal class TextLadCallPartLibraryElementCallConverter : ITextLadCallPartLibraryElementCallData, IPartLibraryElementCallBaseData, IPurgeDataTextLad, IExchangeTextLadCallPartLibraryElementCallConverter, IFldElement<IExchangeTextLadCallPartLibraryElementCallConverter, ITextLadCallPartLibraryElementCallData>, ITextLadCallPartLibraryElementCallOutputData {
  private readonly ILibraryElementCallConverterFactory m_LibraryElementCallConverterFactory;

  /// <summary>
  /// Both lists start empty, and only Purge replaces them, by setting them to null.
  /// </summary>
  public IList<ITemplateValueData> TemplateValues { get; private set; } = new List<ITemplateValueData>();

  public IList<ICallParameterData> Parameters {  get; private set; } = new List<ICallParameterData>();

  public TextLadCallPartLibraryElementCallConverter(ILibraryElementCallConverterFactory libraryElementCallConverterFactory) {
    m_LibraryElementCallConverterFactory = libraryElementCallConverterFactory ?? throw new ArgumentNullException(nameof(libraryElementCallConverterFactory));
    }

  public int UId { get; private set; }

  public string CallPartName { get; private set; }

  public int CommentId { get; private set; }

  IExchangeTextLadCallPartLibraryElementCallConverter IFldElement<IExchangeTextLadCallPartLibraryElementCallConverter, ITextLadCallPartLibraryElementCallData>.Exchange => this;

  ITextLadCallPartLibraryElementCallData IFldElement<IExchangeTextLadCallPartLibraryElementCallConverter, ITextLadCallPartLibraryElementCallData>.Access => this;

  public bool AddCallPartName(string name) {
    CallPartName = name;
    return true;
  }

  public bool AddTemplateValue(string key, string value, string type) {
    ITemplateValueData templateValueData = m_LibraryElementCallConverterFactory.CreateTemplateValue(key, value, type);
    TemplateValues.Add(templateValueData);
    return true;
  }

  public bool AddNameParameter(string name, ParameterDirection direction, string operand, bool negated) {
    // The lookup uses CallPartName as it stands at the time of the call. If the mapper returns
    // null, or the entry gives no new name, the null checks fall back to the given name: with no
    // mapping for the call part, AddNameParameter("IN", ...) stores "IN" unchanged. Called before
    // AddCallPartName, the lookup gets a null CallPartName.
    string newParameterName = InstructionParametersMapper.Instance.GetInstructionParameters(CallPartName)?.GetNewParameterName(name) ?? name;
    ICallParameterData callParameterData = m_LibraryElementCallConverterFactory.CreateCallParameter(newParameterName, direction, operand, negated);
    Parameters.Add(callParameterData);
    return true;
  }

  /// <summary>
  /// A parameter identified by kind skips the renaming step and goes straight to the factory.
  /// </summary>
  public bool AddParameter(ParameterKind kind, ParameterDirection direction, string operand, bool negated) {
    ICallParameterData callParameterData = m_LibraryElementCallConverterFactory.CreateCallParameter(kind, direction, operand, negated);
    Parameters.Add(callParameterData);
    return true;
  }

  public bool AddUid(int uId) {
    UId = uId;
    return true;
  }

  public bool AddCommentId(int commentId) {
    CommentId = commentId;
    return true;
  }

  /// <summary>
  /// After Purge, AddTemplateValue, AddNameParameter and AddParameter throw NullReferenceException
  /// because they append to null lists; UId, CallPartName and CommentId are kept.
  /// </summary>
  public bool Purge() {
    Parameters = null;
    TemplateValues = null;
    return true;
  }
}
}
