/*
 * Switches the active keyboard language for the lifetime of an instance, restoring the previous
 * one on Dispose or, failing that, from the finalizer.
 */
using System;
using Siemens.Welrator.Hmi.Utah.Common.Interfaces.UI;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	public class InputLanguageHandler : IDisposable
	{
		private string oldLanguage = String.Empty;

		public InputLanguageHandler(string languageName)
		{
			// Saved before switching so that Cleanup can put it back.
			oldLanguage = Keyboard.ActiveKeyboardLanguageName;
			Keyboard.ActiveKeyboardLanguageName = languageName;
		}

		~InputLanguageHandler()
		{
			Cleanup();
		}

		public void Dispose()
		{
			// tell the gc for not calling the finalizer twice
			GC.SuppressFinalize(this);
			Cleanup();
		}

		private void Cleanup()
		{
			Keyboard.ActiveKeyboardLanguageName = oldLanguage;
		}
	}
}
