/*
 * Lets a holder replace the object that caused a change, keyed by its string id.
 */
namespace Siemens.Welrator.Safety.Tia.Common.EventHandling
{
    public interface IFailsafeObjectChangeObjectExchange
    {
        void ExchangeCausingObject(string id, object causingObject);
    }
}
