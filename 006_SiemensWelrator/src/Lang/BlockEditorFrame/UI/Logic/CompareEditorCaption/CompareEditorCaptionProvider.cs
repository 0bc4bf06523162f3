/*
 * Builds the captions for a compare view from the child views of a page frame. GetProviders walks
 * every view frame below the page frame and keeps the views that can supply an entity name. It
 * yields at most two of them, the first in source mode and then the first in target mode.
 * CreateCompareEditorCaptions reads each one's symbolic name into the matching side and formats a
 * short "source - target" caption. It also appends the same pair in parentheses to the compare
 * caption.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics;
using Siemens.Automation.FrameApplication;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.CompareEditorCaption
{
	/// <summary>
	/// Provides caption for compare view
	/// </summary>
	public static class CompareEditorCaptionProvider
	{
		/// <summary>
		/// Generates compare editor names and caption from pageFrame
		/// </summary>
		public static void CreateCompareEditorCaptions(IEditorPageFrame pageFrame, MultiLanguageString compareCaption, out MultiLanguageString shortCaption, out MultiLanguageString commonEditorViewCaption )
		{
			if(pageFrame == null) {
				throw new ArgumentNullException("pageFrame");
			}

			// Both sides start empty, so a side with no provider leaves a blank part; only a
			// source named FB1 gives "FB1 - ".
			MultiLanguageString targetModeCaption = string.Empty;
			MultiLanguageString sourceModeCaption = string.Empty;

			foreach(ICompareEditorSourceOrTargetThatProvidesEntityNameProvider viewServiceProvider
				in GetProviders(pageFrame).Where(a => a != null)) {

				switch(viewServiceProvider.EditorMode) {
					case EditorMode.CompareSource:
						sourceModeCaption = viewServiceProvider?.EntityNameProvider.GetSymbolicName();
						break;

					case EditorMode.CompareTarget:
						targetModeCaption = viewServiceProvider?.EntityNameProvider.GetSymbolicName();
						break;

					default:
						break;
				}
			}
			shortCaption = new MultiLanguageString($"{sourceModeCaption} - {targetModeCaption}");
			// A null compare caption is treated as empty; "Compare" with FB1 and FB2 gives
			// "Compare (FB1 - FB2)".
			commonEditorViewCaption = (compareCaption ?? new MultiLanguageString(string.Empty)) +
				 new MultiLanguageString($" ({sourceModeCaption} - {targetModeCaption})");
		}

		private static IEnumerable<ICompareEditorSourceOrTargetThatProvidesEntityNameProvider> GetProviders(IEditorPageFrame pageFrame)
		{
			var nameProvider = pageFrame?.GetChildFramesRecursive<IViewFrame>().Where(a => a.View is ICompareEditorSourceOrTargetThatProvidesEntityNameProvider).Select(a => a.View as ICompareEditorSourceOrTargetThatProvidesEntityNameProvider);

			// nameProvider is a lazy query, so this lookup and the target lookup each walk the
			// frame tree again.
			ICompareEditorSourceOrTargetThatProvidesEntityNameProvider sourceModeProvider = nameProvider.FirstOrDefault(a => a.EditorMode == EditorMode.CompareSource);
			if (sourceModeProvider != null) {
				yield return sourceModeProvider;
			}

			ICompareEditorSourceOrTargetThatProvidesEntityNameProvider targetModeProvider = nameProvider.FirstOrDefault(a => a.EditorMode == EditorMode.CompareTarget);
			if (targetModeProvider != null) {
				yield return targetModeProvider;
			}
		}
	}
}
