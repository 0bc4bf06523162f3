/*
 * Declares activation of frame resources by view type: a table of flags by resource id is
 * supplied, a view type is selected, and active ids are listed per snap-in type and view type.
 */
using System;
using System.Collections.Generic;


namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// Which frame resources are active for the current view type.
	/// </summary>
	public interface IActiveResources
	{
		/// <summary>
		/// Write-only; no getter exposes the table.
		/// </summary>
		Dictionary<string, bool> ActiveResources { set; }
		string ActiveViewType { get; set; }
		bool IsActive(string resID);
		bool CanActivateFrame(string resourceID);
		List<string> GetActiveCurrentViewTypeResources();
		List<string> GetActiveResources(Type snapInType, string viewType, string suffix);
		void SetActiveResources(string descriptionFile);
		List<string> GetActiveResources(Type snapInType, string viewType);
		void ResetDefaultToolbars(string viewType, ResourceType resourceType);
		void ResetDefaultLayout();
	}
}
