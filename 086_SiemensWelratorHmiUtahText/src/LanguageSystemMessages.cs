using System;
using System.Resources;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	public enum ReasonId
	{
		CreateNotPossible,                  // The specific language cannot be created.
		DeleteNotPossible,                  // The specific language cannot be deleted.
		LanguageSettingChangeNotPossible,   // The language setting cannot be changed.
		MaximumLanguagesCreated,            // The maximum number of allowable languages have been created.
		LanguagebeyondLimit,
		CanNotDeleteEditingOrReferenceLanguage,
		PropertyProhibitsOperation,
		ThisLanguageIsNotInstalledOnTheSystem,
		NoResult
	}

	/// <summary>
	/// Language System messages.
	/// </summary>
	public class LanguageSystemMessages
	{
		private static ResourceManager resourceManager = null;

		/// <summary>
		/// Get the message for the reason and any additional information that was given.
		/// </summary>
		public static string GetMessage(ReasonId reason, object obj)
		{
			// The resource key is the enum member name, so renaming a member changes the lookup.
			string val = TheResourceManager.GetString(reason.ToString());
			switch (reason)
			{
				case ReasonId.MaximumLanguagesCreated:
					// The built-in English text is used only when the resource is missing and the
					// argument has the expected type.
					if (obj != null && obj is int)
					{
						if (val == null)
							val = "In a project; more than {0} project languages cannot be created.";
						// A wrongly typed or null argument skips formatting, so a localized text
						// keeps its "{0}" placeholder.
						val = String.Format(val, (int)obj);
					}
					break;

				case ReasonId.CreateNotPossible:
					if (obj != null && obj is string)
					{
						if (val == null)
							val = "The name '{0}' is not valid language name.";
						val = String.Format(val, (string)obj);
					}
					break;

				case ReasonId.DeleteNotPossible:
					if (obj != null && obj is CultureInfoX)
					{
						if (val == null)
							val = "The language '{0}' is an editing language or a reference language or both and cannot be deleted.";
						val = String.Format(val, ((CultureInfoX)obj).DisplayName);
					}
					break;

				case ReasonId.LanguageSettingChangeNotPossible:
					if (obj != null && obj is CultureInfoX)
					{
						if (val == null)
							val = "The language '{0}' is not installed on the system.";
						val = String.Format(val, ((CultureInfoX)obj).DisplayName);
					}
					break;
			}
			// A missing resource with no usable argument yields an empty string, never null.
			if (val == null)
				return String.Empty;
			return val;
		}

		/// <summary>
		/// Disposes resource manager obtained for getting different messages.
		/// </summary>
		public static void Dispose()
		{
			if (resourceManager != null)
			{
				resourceManager.ReleaseAllResources();
				// Clearing the field makes the next lookup create a fresh manager.
				resourceManager = null;
			}
		}

		/// <summary>
		/// The resource manager that manages all the language system message resource.
		/// </summary>
		private static ResourceManager TheResourceManager
		{
			get
			{
				if (resourceManager == null)
					resourceManager = new ResourceManager(typeof(LanguageSystemMessages));
				return resourceManager;
			}
		}
	}
}
