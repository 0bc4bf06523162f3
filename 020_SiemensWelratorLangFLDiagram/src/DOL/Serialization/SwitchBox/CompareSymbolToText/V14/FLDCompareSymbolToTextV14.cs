/*
 * Wraps a V14 FLD exchange content object so that every new net it hands out comes from a base V14
 * net wired to the compare-symbol-to-text factory.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SwitchBox.CompareSymbolToText.V14
{
  using Decorator.Base.V14;
  using ExchangeInterface.V14;
  using Feedback.Interface;

  // ReSharper disable once ClassNeverInstantiated.Global
  internal class FLDCompareSymbolToTextV14 : FLDBaseV14
  {
    public FLDCompareSymbolToTextV14(IErrorFeedback errorFeedback, IExchangeFLDContentV14 fldExchangeToDecorate)
      : base(errorFeedback, fldExchangeToDecorate)
    {
    }

    protected override Decorator.Base.V14.Impl.NetBaseV14 GetNewBaseNet()
    {
      // Passes AddNet on the decorated content as a delegate, not its result, so the wrapped net
      // comes into being only when the net base invokes it.
      return new Decorator.Base.V14.Impl.NetBaseV14(() => FldExchangeToDecorate.AddNet(), ErrorFeedback, new Impl.FactoryCompareSymbolToTextV14());
    }
  }
}
