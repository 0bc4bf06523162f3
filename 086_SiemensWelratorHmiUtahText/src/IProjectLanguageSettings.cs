/*
 * Holds the editing and reference language names as writable settings, with two events tied to a
 * change of the editing language.
 */
using System;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Description of IProjectLanguageSettings.
	/// </summary>
	public interface IProjectLanguageSettings
	{
		string EditingLanguageName			{ get; set; }
		string ReferenceLanguageName		{ get; set; }

		event EventHandler EditingLanguageChanging;
		event EventHandler EditingLanguageChanged;
	}
}
