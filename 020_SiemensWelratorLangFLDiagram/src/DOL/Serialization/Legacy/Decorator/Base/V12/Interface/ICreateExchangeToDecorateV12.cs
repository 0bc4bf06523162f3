/*
 * Creates the exchange object to decorate and reports success as a bool.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Interface
{
    interface ICreateExchangeToDecorateV12
    {
        bool Create();
    }
}
