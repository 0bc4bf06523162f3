using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// This is the general interface for the ProjectLanguageManager, but some methods may be
	/// implemented only in the configMaster
	/// </summary>
	public interface IProjectLanguageManager : ILanguageManager
	{
		/// <summary>
		/// Narrows the base properties to project languages.
		/// </summary>
		IProjectLanguage EditingLanguage	{ get; set; }
		IProjectLanguage ReferenceLanguage		{ get; set; }
	}
}
