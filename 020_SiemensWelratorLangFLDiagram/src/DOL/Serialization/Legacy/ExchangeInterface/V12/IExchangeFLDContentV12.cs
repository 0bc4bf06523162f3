/*
 * Root of the V12 exchange content; AddNet returns a builder for each net.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12
{
    internal interface IExchangeFLDContentV12
    {
        IExchangeNetV12 AddNet();

        bool Done();
    }
}
