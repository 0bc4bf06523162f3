/*
 * Collects the parts of one instruction call in a ladder network through a series of Add calls,
 * then exposes them read-only through its data interfaces. Each scalar Add call overwrites one
 * field. Each list Add call asks the injected factory for a data object and appends it, so
 * repeated calls pile up in call order. AddInstanceReference creates a nested converter, keeps its
 * read side, and hands its write side back to the caller. Purge drops the lists, so it belongs
 * after all adding and reading is done.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeImpl.Factory;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeImpl {
/// <summary>
/// One object serves as both writer and reader. The Add methods are public, while every data
/// property is implemented explicitly, so values are visible only through a data interface, and
/// IFldElement hands out this same object for both sides.
/// </summary>
internal class InstructionPartLibraryElementCallConverter : IExchangeInstructionPartLibraryElementCallConverter, IExchangePartLibraryElementCallConverter, IInstructionPartLibraryElementCallData, IPartLibraryElementCallData, IPartLibraryElementCallBaseData, IPurgeDataTextLad, IFldElement<IExchangeInstructionPartLibraryElementCallConverter, IInstructionPartLibraryElementCallData> {
  /// <summary>
  /// The factory builds every list entry and the nested instance reference. The constructor rejects
  /// null, so the Add methods can call it without checking.
  /// </summary>
  private readonly ILibraryElementCallConverterFactory m_LibraryElementCallConverterFactory;

  /// <summary>
  /// Stays 0 until AddUid is called; no other member changes it.
  /// </summary>
  private int m_UId;
  string IPartLibraryElementCallData.Gate { get { return m_Gate; } }
  bool IPartLibraryElementCallData.DisableENO { get { return m_DisableEno; } }
  int IPartLibraryElementCallData.CommentId { get { return m_CommentId; } }
  IList<ITemplateCardinalityData> IPartLibraryElementCallData.TemplateCardinalities { get { return m_TemplateCardinalities; } }
  IList<ITemplateOperationData> IPartLibraryElementCallData.TemplateOperations { get { return m_TemplateOperations; } }
  IList<ITemplateTypeData> IPartLibraryElementCallData.TemplateTypes { get { return m_TemplateTypes; } }
  IList<IEquationData> IPartLibraryElementCallData.Equations { get { return m_Equations; } }
  IList<INegationData> IPartLibraryElementCallData.Negations { get { return m_Negations; } }
  int IInstructionPartLibraryElementCallData.RefId { get { return m_RefId; } }
  bool IInstructionPartLibraryElementCallData.IsEnPinDisplayed { get { return m_IsEnPinDisplayed; } }
  bool IInstructionPartLibraryElementCallData.IsEnoPinDisplayed { get { return m_IsEnoPinDisplayed; } }
  ICallPartReferenceLibraryElementCallData IInstructionPartLibraryElementCallData.InstanceReference { get { return m_InstanceReference; } }
  int IPartLibraryElementCallBaseData.UId { get { return m_UId; } }
  private string m_Gate;
  private bool m_DisableEno;
  private int m_CommentId;
  /// <summary>
  /// The five lists start empty, so a reader gets an empty list rather than null until Purge runs;
  /// after Purge each of these properties returns null.
  /// </summary>
  private IList<ITemplateCardinalityData> m_TemplateCardinalities = new List<ITemplateCardinalityData>();
  private IList<ITemplateOperationData> m_TemplateOperations = new List<ITemplateOperationData>();
  private IList<ITemplateTypeData> m_TemplateTypes = new List<ITemplateTypeData>();
  private IList<IEquationData> m_Equations = new List<IEquationData>();
  private IList<INegationData> m_Negations = new List<INegationData>();
  private int m_RefId;
  private bool m_IsEnPinDisplayed;
  private bool m_IsEnoPinDisplayed;
  /// <summary>
  /// Null until AddInstanceReference is called; Purge leaves it in place.
  /// </summary>
  private ICallPartReferenceLibraryElementCallData m_InstanceReference;

  public InstructionPartLibraryElementCallConverter(ILibraryElementCallConverterFactory libraryElementCallConverterFactory) {
    m_LibraryElementCallConverterFactory = libraryElementCallConverterFactory ?? throw new ArgumentNullException(nameof(libraryElementCallConverterFactory));
  }
  /// <summary>
  /// Exchange and Access are the same object, so anything written through Exchange is visible
  /// through Access at once, with no copy step.
  /// </summary>
  IExchangeInstructionPartLibraryElementCallConverter IFldElement<IExchangeInstructionPartLibraryElementCallConverter, IInstructionPartLibraryElementCallData>.Exchange => this;
  IInstructionPartLibraryElementCallData IFldElement<IExchangeInstructionPartLibraryElementCallConverter, IInstructionPartLibraryElementCallData>.Access => this;
  /// <summary>
  /// Every Add method returns true unconditionally. A later call for the same scalar overwrites the
  /// earlier value: AddCommentId(3) followed by AddCommentId(7) leaves CommentId at 7.
  /// </summary>
  public bool AddCommentId(int commentId) {
    m_CommentId = commentId;
    return true;
  }
  public bool AddDisableENO(bool disableEno) {
    m_DisableEno = disableEno;
    return true;
  }
  public bool AddEn(bool isEnPinDisplayed) {
    m_IsEnPinDisplayed = isEnPinDisplayed;
    return true;
  }
  public bool AddEno(bool isEnoPinDisplayed) {
    m_IsEnoPinDisplayed = isEnoPinDisplayed;
    return true;
  }
  /// <summary>
  /// Each call appends one new entry, so two calls with the same text give two equal entries in
  /// insertion order; nothing checks for duplicates.
  /// </summary>
  public bool AddEquation(bool valid, string equation) {
    IEquationData equationData = m_LibraryElementCallConverterFactory.CreateEquation(valid, equation);
    m_Equations.Add(equationData);
    return true;
  }
  public bool AddGate(string gate) {
    m_Gate = gate;
    return true;
  }
  /// <summary>
  /// Each call builds a fresh nested converter and replaces any earlier reference. The stored
  /// Access side and the returned Exchange side come from the same created element, and the caller
  /// fills the nested part through the returned side.
  /// </summary>
  public IExchangeCallPartReferenceLibraryElementCallConverter AddInstanceReference() {
    var partLibraryElementCallConverter = m_LibraryElementCallConverterFactory.CreateCallPartReferenceLibraryElementCallConverter();
    m_InstanceReference = partLibraryElementCallConverter.Access;
    return partLibraryElementCallConverter.Exchange;
  }
  public bool AddInstructionRefId(int refId) {
    m_RefId = refId;
    return true;
  }
  /// <summary>
  /// A negation is recorded by pin name only, and the name is passed to the factory unchanged.
  /// </summary>
  public bool AddNegationForConnection(string pinName) {
    INegationData negationData = m_LibraryElementCallConverterFactory.CreateNegation(pinName);
    m_Negations.Add(negationData);
    return true;
  }
  public bool AddTemplateCardinality(string variableName, int cardinality) {
    ITemplateCardinalityData templateCardinalityData = m_LibraryElementCallConverterFactory.CreateTemplateCardinality(variableName, cardinality);
    m_TemplateCardinalities.Add(templateCardinalityData);
    return true;
  }
  public bool AddTemplateOperation(string variableName, string operation) {
    ITemplateOperationData templateOperationData = m_LibraryElementCallConverterFactory.CreateTemplateOperation(variableName, operation);
    m_TemplateOperations.Add(templateOperationData);
    return true;
  }
  /// <summary>
  /// ost and isAuto are forwarded to the factory without any checks.
  /// </summary>
  public bool AddTemplateType(string variableName, ISplSwType ost, bool isAuto) {
    ITemplateTypeData templateTypeData = m_LibraryElementCallConverterFactory.CreateTemplateType(variableName, ost, isAuto);
    m_TemplateTypes.Add(templateTypeData);
    return true;
  }
  public bool AddUid(int uId) {
    m_UId = uId;
    return true;
  }
  /// <summary>
  /// Only the five lists are set to null; the gate, ids, flags and instance reference survive. A
  /// list Add method called after Purge appends to a null list and throws NullReferenceException,
  /// so Purge must follow all adding and reading of the lists.
  /// </summary>
  public bool Purge() {
    m_Equations = null;
    m_Negations = null;
    m_TemplateCardinalities = null;
    m_TemplateTypes = null;
    m_TemplateOperations = null;
    return true;
  }
}
}
