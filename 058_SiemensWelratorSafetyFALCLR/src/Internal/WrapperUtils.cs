/*
 * An empty class with only a parameterless constructor and no state.
 */
namespace Siemens.Welrator.Safety.FAL.CLR.Internal
{
	public class WrapperUtils
	{
        public WrapperUtils()
        { }
    }
}
