/*
 * Defines three search modes, Fast, PrependIndex and AppendIndex, numbered zero to two.
 */
namespace Siemens.Welrator.Tech.MultiInstanceSupport.DOL
{
	internal enum BinarySearchType
	{
		Fast = 0,
		PrependIndex = 1,
		AppendIndex = 2,
	}
}
