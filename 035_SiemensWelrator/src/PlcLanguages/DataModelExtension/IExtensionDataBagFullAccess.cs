using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.DataModelExtension
{
	/// <summary>
	/// Holds extension plugin properties and provides full access for customized data.
	/// </summary>
	/// <remarks>
	/// Follows facade pattern for easy data management.
	/// </remarks>
	[PublicUse]
	public interface IExtensionDataBagFullAccess
	{
		/// <summary>
		/// Stores the binary block created by a customized PIL source.
		/// </summary>
		CoreBlob Data
		{
			// Holds the compiled binary block, whereas ExtensionData holds plugin data that is not
			// compiled.
			get;
			set;
		}
		/// <summary>
		/// Stores additional binary plugin data, which is not compiled by the PIL Compiler.
		/// </summary>
		CoreBlob ExtensionData
		{
			get;
			// Kept separate from Data so that plugin data the compiler never sees stays apart from
			// the compiled block.
			set;
		}

		/// <summary>
		/// Stores information about the origin of binary data.
		/// </summary>
		Signature Signature
		{
			get;
			// Records where the binary data came from, so it should be kept in step with Data when
			// either is replaced.
			set;
		}

		/// <summary>
		/// Creates new CoreText on first free Index.
		/// Attention: CoreText is registered as module.
		/// If you are not disposing CoreText objects in a proper way it can case huge memory loss.
		/// </summary>
		/// <param name="categoryName">Name of the category for ICoreText to associate.</param>
		/// <param name="createdText">Out parameter. On success contains created <see cref="ICoreText"/>.</param>
		/// <returns>Index of created text. Returned value is in range of [0..(<see cref="IExtensionDataBagHostServices.MaximumTextCount"/> - 1)] if text was successfully created. Otherwise <see cref="uint.MaxValue"/>.</returns>
		uint CreateLinkedText(string categoryName, out ICoreText createdText);

		/// <summary>
		/// Creates new CoreText on first free Index.
		/// Attention: CoreText is registered as module.
		/// If you are not disposing CoreText objects in a proper way it can case huge memory loss.
		/// </summary>
		/// <param name="category">Category for CoreText to associate.</param>
		/// <param name="createdText">Out parameter. On success contains created <see cref="ICoreText"/>.</param>
		/// <returns>Index of created text. Returned value is in range of [0..(<see cref="IExtensionDataBagHostServices.MaximumTextCount"/> - 1)] if text was successfully created. Otherwise <see cref="uint.MaxValue"/>.</returns>
		uint CreateLinkedText(ICoreObject category, out ICoreText createdText);

		/// <summary>
		/// Gets <see cref="ICoreText"/> from specified Index.
		/// </summary>
		/// <param name="index">CoreText Index.</param>
		/// <returns>On success, the registered <see cref="ICoreText"/>. Null otherwise.</returns>
		ICoreText GetLinkedText(uint index);

		/// <summary>
		/// Deletes certain CoreText for specified Index.
		/// If there is no CoreText at that Index it does nothing.
		/// </summary>
		/// <param name="index">An Index to delete. Must conform to [0..(<see cref="IExtensionDataBagHostServices.MaximumTextCount"/> - 1)] range.</param>
		void DeleteLinkedText(uint index);
	}
}
