using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.Interfaces.UI
{
	/// <summary>
	/// The keyboard's input language, by the name of its culture (for example "de-DE").
	/// </summary>
	public static class Keyboard
	{
		/// <summary>
		/// The culture name of the current input language; setting it switches to the installed input
		/// language of that culture (a name of no installed one leaves the language as it is).
		/// </summary>
		public static string ActiveKeyboardLanguageName
		{
			get
			{
				InputLanguage current = InputLanguage.CurrentInputLanguage;
				return current != null ? current.Culture.Name : string.Empty;
			}
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					return;
				}
				foreach (InputLanguage language in InputLanguage.InstalledInputLanguages)
				{
					if (string.Equals(language.Culture.Name, value, System.StringComparison.OrdinalIgnoreCase))
					{
						InputLanguage.CurrentInputLanguage = language;
						return;
					}
				}
			}
		}

		/// <summary>Switches back to the system's default input language.</summary>
		public static void Reset()
		{
			InputLanguage defaultLanguage = InputLanguage.DefaultInputLanguage;
			if (defaultLanguage != null)
			{
				InputLanguage.CurrentInputLanguage = defaultLanguage;
			}
		}
	}
}
