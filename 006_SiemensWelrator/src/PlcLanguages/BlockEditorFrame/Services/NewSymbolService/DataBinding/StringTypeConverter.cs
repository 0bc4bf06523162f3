using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Interfaces;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.DataBinding
{
	/// <summary>
	/// Identity converter for the name property. It exists only to satisfy TypeConverterBase.
	/// </summary>
	internal sealed class StringTypeConverter : TypeConverterBase<string>
	{
		#region Construction

		public StringTypeConverter(NewSymbolObject newSymbolObject)
			: base(newSymbolObject)
		{
		}

		#endregion

		#region TypeConverterBase<string> overrides

		/// <summary>
		/// from String -> String
		/// just copies the string
		/// </summary>
		protected override string ConvertFrom(string value)
		{
			return value;
		}

		/// <summary>
		/// from string -> string
		/// just copies the string
		/// </summary>
		protected override string ConvertTo(string value)
		{
			return value;
		}

		#endregion
	}
}
