/*
 * Classifies a stored proxy format version as current, older or unrecognised.
 */
namespace Siemens.Welrator.Tech.MultiInstanceSupport.DOL
{
	internal enum TOProxyVersionState
	{
		Last = 0,
		Outdated = 1,
		Invalid = 2,
	}
}
