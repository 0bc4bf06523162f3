/*
 * Wraps a current-format FLD exchange content object and carries a serialization scenario, so that
 * each new net is a compare-text-to-symbol net that knows both its factory and that scenario.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SwitchBox.CompareTextToSymbol.Current
{
  using Decorator.Base.Current;
  using ExchangeInterface.Current;
  using Feedback.Interface;
  using FLDNetSerialization.Interface;

  // ReSharper disable once ClassNeverInstantiated.Global
  internal class FLDCompareTextToSymbolCurrent : FLDBaseCurrent
  {
    public FLDCompareTextToSymbolCurrent(IErrorFeedback errorFeedback, IExchangeFLDContentCurrent fldExchangeToDecorate, SerializationSzenario szenario)
      : base(errorFeedback, fldExchangeToDecorate, szenario)
    {
    }

    /// <summary>
    /// Makes the inherited scenario readable from outside; it reads the base member rather than
    /// keeping a separate copy.
    /// </summary>
    public SerializationSzenario Szenario => base.Szenario;

    protected override Decorator.Base.Current.Impl.NetBaseCurrent GetNewBaseNet()
    {
      // Unlike the V14 decorators, builds a dedicated net type that also takes the scenario.
      return new Impl.NetCompareTextToSymbolCurrent(() => FldExchangeToDecorate.AddNet(), ErrorFeedback, new Impl.FactoryCompareTextToSymbolCurrent(), Szenario);
    }
  }
}
