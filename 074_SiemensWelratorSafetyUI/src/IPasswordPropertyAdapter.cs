/*
 * Password adapter contract to validate, read validity and clear state.
 */
namespace Siemens.Welrator.Safety.UI
{
	internal interface IPasswordPropertyAdapter
	{
		bool IsValid { get; }

		void Validate();
		void ClearAdapterState();
	}
}
