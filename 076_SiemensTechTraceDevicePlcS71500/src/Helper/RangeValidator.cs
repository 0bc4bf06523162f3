/*
 * Checks an integer against inclusive bounds and returns a localized error text from the
 * resources, using a lazily created shared instance.
 */
namespace Siemens.TechTrace.Device.Plc.S71500.Helper
{
	using Siemens.Automation.Basics;
	using Siemens.Automation.Basics.DataBinding;
	using Siemens.TechTrace.Device.Plc.CultureVariant;

	internal class RangeValidator : IRangeValidator
	{
		private static IRangeValidator s_Instance;

		public static IRangeValidator Instance
		{
			get
			{
				return s_Instance ?? (s_Instance = new RangeValidator());
			}
		}

		private RangeValidator()
		{
		}

		/// <summary>
		/// The bounds are inclusive and the lower bound is checked first. With bounds 1 and 10,
		/// input 0 yields the lower message, 11 yields the upper message, and 10 yields NoError
		/// with an empty description.
		/// </summary>
		public ErrorState ValidateRange(int input, int lowerBound, string lowerErrorResource, int upperBound, string upperErrorResource, out string errorDescription)
		{
			var result = ErrorState.NoError;
			errorDescription = string.Empty;
			if (input < lowerBound)
			{
				errorDescription = new MultiLanguageString(lowerErrorResource, typeof(Resources)).ToString();
				result = ErrorState.Error;
			}
			else if (input > upperBound)
			{
				errorDescription = new MultiLanguageString(upperErrorResource, typeof(Resources)).ToString();
				result = ErrorState.Error;
			}

			return result;
		}
	}
}
