/*
 * Named signature with a long value; both the name and the value can be set.
 */
namespace Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Interfaces
{
	public interface IMultiinstanceSignature
	{
        string Name { get; set; }
		long Value { get; set; }
	}
}
