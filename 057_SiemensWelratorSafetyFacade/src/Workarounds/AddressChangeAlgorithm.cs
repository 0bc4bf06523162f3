/*
 * Four address-change choices; Undefined, listed first, is the default value zero.
 */
namespace Siemens.Welrator.Safety.Facade.Workarounds
{
	internal enum AddressChangeAlgorithm
	{
		Undefined,
		Keep,
		SetActive,
		SetInactive
	}
}
