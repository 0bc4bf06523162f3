/*
 * Reports whether a warning has been confirmed.
 */
namespace Siemens.Welrator.Safety.UI
{
	internal interface IWarningProvider
	{
		bool Confirmed { get; }
	}
}
