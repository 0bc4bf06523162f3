/*
 * Wraps a V14 FLD exchange content object so that every new net it hands out comes from a base V14
 * net wired to the compare-text-to-symbol factory.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SwitchBox.CompareTextToSymbol.V14
{
  using Decorator.Base.V14;
  using ExchangeInterface.V14;
  using Feedback.Interface;

  // ReSharper disable once ClassNeverInstantiated.Global
  internal class FLDCompareTextToSymbolV14 : FLDBaseV14
  {
    public FLDCompareTextToSymbolV14(IErrorFeedback errorFeedback, IExchangeFLDContentV14 fldExchangeToDecorate)
      : base(errorFeedback, fldExchangeToDecorate)
    {
    }

    protected override Decorator.Base.V14.Impl.NetBaseV14 GetNewBaseNet()
    {
      // Only the factory differs from the symbol-to-text V14 decorator; AddNet is again passed as
      // a delegate.
      return new Decorator.Base.V14.Impl.NetBaseV14(() => FldExchangeToDecorate.AddNet(), ErrorFeedback, new Impl.FactoryCompareTextToSymbolV14());
    }
  }
}
