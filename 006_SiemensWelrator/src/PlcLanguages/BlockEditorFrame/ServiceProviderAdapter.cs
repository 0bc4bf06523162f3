using System;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
	/// <summary>
	/// IServiceProvider adapter, needed to access IBrowsableGridTextualCopyPasteHandler.
	/// </summary>
	/// <remarks>
	/// Adapter because we normally access language services through
	/// <see cref="Siemens.Simatic.PlcLanguages.PLInterface.ILanguageServiceProvider"/>, but
	/// <see cref="Siemens.Automation.FrameApplication.BrowsableGridSupport.CopyPaste.IBrowsableGridTextualCopyPasteHandler"/>
	/// is accessed via service provider.
	/// </remarks>
	public class ServiceProviderAdapter : IServiceProvider
	{
		private readonly ILanguageServiceProvider m_LanguageServiceProvider;

		/// <summary>
		/// Initializes a new instance of the <see cref="ServiceProviderAdapter"/> class,
		/// given an ILanguageServiceProvider.
		/// </summary>
		/// <param name="languageServiceProvider">
		/// Instance of an ILanguageServiceProvider.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="languageServiceProvider"/> is <see langref="null"/>.
		/// </exception>
		public ServiceProviderAdapter(ILanguageServiceProvider languageServiceProvider)
		{
			if (languageServiceProvider == null)
			{
				throw new ArgumentNullException("languageServiceProvider");
			}
			m_LanguageServiceProvider = languageServiceProvider;
		}

		#region IServiceProvider Members
		object IServiceProvider.GetService(Type serviceType)
		{
			// Every request is forwarded unchanged, so the result for an unknown type is whatever
			// GetLanguageService returns.
			return m_LanguageServiceProvider.GetLanguageService(serviceType);
		}
		#endregion
	}
}
