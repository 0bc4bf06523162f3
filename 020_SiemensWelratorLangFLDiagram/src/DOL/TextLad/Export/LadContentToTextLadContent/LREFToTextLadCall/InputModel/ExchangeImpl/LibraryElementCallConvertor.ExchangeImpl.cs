/*
 * Bundles the two services a LibraryElementCallConvertor needs, the text LAD builder and the call
 * converter factory, into one holder with read-only properties.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.ExchangeInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeImpl {
/// <summary>
/// The constructor rejects null for either argument, and the properties have no setters, so neither
/// is ever null once an instance exists.
/// </summary>
internal class ExchangeLibraryElementCallConverterServices : LibraryElementCallConvertor.IServices {
  public IExchangeFldTextLadBuilder FldTextLadBuilder { get; }
  public ILibraryElementCallConverterFactory LibraryElementCallConverterFactory { get; }
  public ExchangeLibraryElementCallConverterServices(IExchangeFldTextLadBuilder fldTextLadBuilder, ILibraryElementCallConverterFactory factory) {
    FldTextLadBuilder = fldTextLadBuilder ?? throw new ArgumentNullException(nameof(fldTextLadBuilder));
    LibraryElementCallConverterFactory = factory ?? throw new ArgumentNullException(nameof(factory));
  }
    }
}
