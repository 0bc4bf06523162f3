/*
 * Declares what an image manager offers, all read-only: a language manager, a collection of
 * languages and a system folder.
 */
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Project;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Summary description for IImageManager.
	/// </summary>
	public interface IImageManager
	{
		ILanguageManager LanguageManager { get; }

		IHmiObjectCollection LanguageCollection { get; }

		IHmiFolder	SystemFolder { get; }
	}
}
