/*
 * Declares an empty public class whose only member is a parameterless constructor.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    public class FlgNetOpns
    {
        public FlgNetOpns()
        { }
    }
}
