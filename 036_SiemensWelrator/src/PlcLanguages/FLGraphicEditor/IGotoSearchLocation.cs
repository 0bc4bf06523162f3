namespace Siemens.Welrator.PlcLanguages.FLGraphicEditor
{
	using Siemens.Automation.CommonServices;
	using Siemens.Automation.UI.Controls;
	using Siemens.Welrator.PlcLanguages.BlockLogic;
	using Siemens.Welrator.PlcLanguages.IdentCopyResolve;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Welrator.PlcLanguages.PLRegEx;
	using Siemens.Automation.Basics;
	using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

	/// <summary>
	/// Arguments containing the results for the search
	/// </summary>
	public interface IGotoSearchLocationEventArgs
	{
		/// <summary>
		/// Active view is the primary view
		/// </summary>
		bool PrimaryView
		{
			// Tells the handler whether the primary view is the active one, so it can choose where
			// to present the result.
			get;
		}

		/// <summary>
		/// Selection start
		/// </summary>
		int SelectionStart
		{
			// Start of the text selection for the found location. Read it together with
			// SelectionLength.
			get;
		}

		/// <summary>
		/// Selection length
		/// </summary>
		int SelectionLength
		{
			get;
		}

		/// <summary>
		/// Code of last command replace or replace all
		/// </summary>
		bool LastCommandReplace
		{
			// True when the last command was replace or replace all. The replaced-count is then
			// meaningful.
			get;
		}

		/// <summary>
		/// Goto Usages
		/// </summary>
		bool Usage
		{
			get;
		}

		/// <summary>
		/// Found position within logic
		/// </summary>
		IFLGObject LocationInLogic
		{
			// Found object within the logic. Handlers should not assume it is set when only a
			// network or rung was searched.
			get;
		}

		/// <summary>
		/// Associated BE frame action behavior
		/// </summary>
		ActionBehaviour ActionBehaviour
		{
			get;
		}
		/// <summary>
		/// Returns number of the items replaced duly providing the same in the debug log 
		/// however, if undisplayed secondary BE frame already is unloaded, or if there is information only about network or rung being searched
		/// therefore no need to provide replaced items count. 
		/// </summary>
		int NumberOfItemsReplaced
		{
			// Count only for logging. It may be left unset when the secondary frame is unloaded or
			// only the network or rung is known.
			get;
		}
	}

	/// <summary>
	/// Decleares that object can goto search locations
	/// </summary>
	public interface IGotoSearchLocation
	{
		/// <summary>
		/// Handles GotoSearchLocation event
		/// </summary>
		/// <param name="e">Arguments object with all data for presentation</param>
		void OnGotoSearchLocation(IGotoSearchLocationEventArgs e);
	}
}
