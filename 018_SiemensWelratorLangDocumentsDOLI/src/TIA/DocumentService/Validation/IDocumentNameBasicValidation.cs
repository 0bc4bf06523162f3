using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Validation
{
	/// <summary>
	/// Represents the basic <see langword="interface"/>s for the document name validation.
	/// </summary>
	public interface IDocumentNameBasicValidation
	{
		/// <summary>
		/// Validates the specified input value.
		/// </summary>
		/// <param name="inputValue">The input value.</param>
		/// <param name="typeContext">The type context.</param>
		/// <param name="cultureInfo">The culture information.</param>
		/// <param name="errorInfo">The error information.</param>
		/// <returns>
		/// <see langword="true"/> if verification successful; Otherwise, <see langword="false"/>.
		/// </returns>
		bool ValidateName(string inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo);
	}
}
