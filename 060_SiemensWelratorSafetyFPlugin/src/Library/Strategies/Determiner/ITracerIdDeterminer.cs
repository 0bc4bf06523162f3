/*
 * Returns one unique tracer id as a long.
 */
namespace Siemens.Welrator.Safety.FPlugin.Library.Strategies.Determiner
{
    internal interface ITracerIdDeterminer
    {
		long GetUniqueId();
    }
}
