using Siemens.Automation.Basics.DataBinding;
using System.ComponentModel;
using System.Globalization;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
	/// <summary>
	///     EOM component for RSI strategy
	/// </summary>
	internal interface IUseRsiProtocolEomPropertyAdapterComponent
	{
		/// <summary>
		///     Return handler for the UI component, indicating whether the RSI checkbox is enabled or not
		/// </summary>
		object GetHandler(IPropertyAdapter propertyAdapter);

		/// <summary>
		/// Counterpart of GetHandler; receives the new checkbox value from the property adapter.
		/// Whether it is accepted is decided by ValidateInputValue, not here.
		/// </summary>
		void SetHandler(IPropertyAdapter propertyAdapter, object propertyValue);

		/// <summary>
		///     Validate whether the RSI checkbox can be enabled
		/// </summary>
		bool ValidateInputValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo);
	}
}
