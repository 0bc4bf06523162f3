/*
 * Reports whether an object is know-how protected.
 */
namespace Siemens.Welrator.Safety.UI
{
	internal interface IFailsafeKnowhowProtected
	{
		bool IsKnowhowProtected { get; }
	}
}
