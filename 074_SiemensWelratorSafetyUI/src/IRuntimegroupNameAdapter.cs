/*
 * Gives a runtime group's name and its extended name.
 */
namespace Siemens.Welrator.Safety.UI
{
	internal interface IRuntimegroupNameAdapter
	{
		string RuntimegroupName { get; }
		string RuntimegroupNameExtended { get; }
	}
}
