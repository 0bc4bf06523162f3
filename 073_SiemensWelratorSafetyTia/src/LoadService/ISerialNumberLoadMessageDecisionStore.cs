/*
 * Exposes one read-only serial number load message decision object.
 */
namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal interface ISerialNumberLoadMessageDecisionStore
    {
        ISerialNumberLoadMessageDecision SerialNumberLoadMessageDecision { get; }
    }
}
