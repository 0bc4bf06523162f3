/*
 * Holds two namespace-qualified identifier strings: FeedbackService as a const,
 * FormatSignalsClipboardResolver as a readonly field.
 */
namespace Siemens.TechTrace.Editor.Common
{
	static class EditorCommonIds
	{
		public const string FeedbackService = "Siemens.TechTrace.Editor.FeedbackService";
		public static readonly string FormatSignalsClipboardResolver = "Siemens.TechTrace.Editor.UserInterface.Views.FormatView.FormatSignalsClipboardResolver";
	}
}
