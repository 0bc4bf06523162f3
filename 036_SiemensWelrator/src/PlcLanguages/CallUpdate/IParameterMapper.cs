/*
 * Maps old parameter positions to new ones, with a match type.
 */
namespace Siemens.Welrator.PlcLanguages.CallUpdate
{
    public interface IParameterMapper
    {
        int Map(int oldParameterPosition, out BlockLogic.GetNewParaNumMatchType matchType);
    }
}
