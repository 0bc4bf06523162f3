/*
 * Holds two static tables of default column settings, one for force tables and one for watch
 * tables. Callers can test a name against both, get a copy of one column's defaults, or get a
 * complete initial layout blob for a table type name. VarTableLayout uses the first two to answer
 * and fill in columns it has not stored yet.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;

namespace Siemens.Welrator.PlcLanguages.VatService.Layout
{
	internal class VarTableLayoutDefinitions
	{
		/// <summary>
		/// True if either table knows the name. The lookup is case-sensitive, and
		/// Dictionary.ContainsKey throws on a null name.
		/// </summary>
		public static bool IsColumnSupported(string columnName)
		{ 
			return s_WatchTableDefaultColumnSettings.ContainsKey(columnName) ||
				   s_ForceTableDefaultColumnSettings.ContainsKey(columnName);
		}

		private static readonly IDictionary<string, VarTableColumnSettings> s_ForceTableDefaultColumnSettings;
		private static readonly IDictionary<string, VarTableColumnSettings> s_WatchTableDefaultColumnSettings;

		/// <summary>
		/// Both tables share Status2BMP through MonitorTrigger at numbers 0 to 6, then diverge.
		/// Force tables continue with force columns up to 11, watch tables with modify columns up
		/// to 12, so Comment and TagComment sit one place later in the watch table.
		/// </summary>
		static VarTableLayoutDefinitions()
		{
			s_ForceTableDefaultColumnSettings = new Dictionary<string, VarTableColumnSettings>(); 
			s_ForceTableDefaultColumnSettings.Add("Status2BMP", new VarTableColumnSettings("Status2BMP", 0, 22, true));
			s_ForceTableDefaultColumnSettings.Add("Status1BMP", new VarTableColumnSettings("Status1BMP", 1, 22, true));
			s_ForceTableDefaultColumnSettings.Add("TagName", new VarTableColumnSettings("TagName", 2, 110, true));
			s_ForceTableDefaultColumnSettings.Add("Address", new VarTableColumnSettings("Address", 3, 110, true));
			s_ForceTableDefaultColumnSettings.Add("Format", new VarTableColumnSettings("Format", 4, 110, true));
			s_ForceTableDefaultColumnSettings.Add("MonitorValue", new VarTableColumnSettings("MonitorValue", 5, 110, true));
			s_ForceTableDefaultColumnSettings.Add("MonitorTrigger", new VarTableColumnSettings("MonitorTrigger", 6, 110, false));
			s_ForceTableDefaultColumnSettings.Add("ForceValue", new VarTableColumnSettings("ForceValue", 7, 110, true));
			s_ForceTableDefaultColumnSettings.Add("ForceValueCheckBox", new VarTableColumnSettings("ForceValueCheckBox", 8, 37, true));
			s_ForceTableDefaultColumnSettings.Add("ForceValueBMP2", new VarTableColumnSettings("ForceValueBMP2", 9, 20, true));
			s_ForceTableDefaultColumnSettings.Add("Comment", new VarTableColumnSettings("Comment", 10, 240, true));
			s_ForceTableDefaultColumnSettings.Add("TagComment", new VarTableColumnSettings("TagComment", 11, 240, true));

			s_WatchTableDefaultColumnSettings = new Dictionary<string, VarTableColumnSettings>(); 
			s_WatchTableDefaultColumnSettings.Add("Status2BMP", new VarTableColumnSettings("Status2BMP", 0, 22, true));
			s_WatchTableDefaultColumnSettings.Add("Status1BMP", new VarTableColumnSettings("Status1BMP", 1, 22, true));
			s_WatchTableDefaultColumnSettings.Add("TagName", new VarTableColumnSettings("TagName", 2, 110, true));
			s_WatchTableDefaultColumnSettings.Add("Address", new VarTableColumnSettings("Address", 3, 110, true));
			s_WatchTableDefaultColumnSettings.Add("Format", new VarTableColumnSettings("Format", 4, 110, true));
			s_WatchTableDefaultColumnSettings.Add("MonitorValue", new VarTableColumnSettings("MonitorValue", 5, 110, true));
			s_WatchTableDefaultColumnSettings.Add("MonitorTrigger", new VarTableColumnSettings("MonitorTrigger", 6, 110, false));
			s_WatchTableDefaultColumnSettings.Add("ModifyTrigger", new VarTableColumnSettings("ModifyTrigger", 7, 110, false));
			s_WatchTableDefaultColumnSettings.Add("ModifyValue", new VarTableColumnSettings("ModifyValue", 8, 110, true));
			s_WatchTableDefaultColumnSettings.Add("ModifyValueCheckBox", new VarTableColumnSettings("ModifyValueCheckBox", 9, 37, true));
			s_WatchTableDefaultColumnSettings.Add("ModifyValueBMP2", new VarTableColumnSettings("ModifyValueBMP2", 10, 25, true));
			s_WatchTableDefaultColumnSettings.Add("Comment", new VarTableColumnSettings("Comment", 11, 240, true));
			s_WatchTableDefaultColumnSettings.Add("TagComment", new VarTableColumnSettings("TagComment", 12, 240, true));
		}

		/// <summary>
		/// Builds a fresh layout without a store callback and feeds every default through
		/// SetColumnSettings. The new layout's free-number counter starts at 0, so no default
		/// number passes the range check. Each column instead gets the next free number, in the
		/// order the dictionary enumerates its values. An unknown type name throws before anything
		/// is built.
		/// </summary>
		public static CoreXmlBlob CreateInitialLayoutFor(string tableObjectTypeName)
		{
			var varTableLayout = new VarTableLayout();
			var defaultColumnSettings = GetInitialColumnSettingsFor(tableObjectTypeName);

			foreach (var setting in defaultColumnSettings.Values)
			{
				varTableLayout.SetColumnSettings(setting.Name, setting.Width, setting.Visible, setting.ColumnNumber);
			}
			
			return varTableLayout.GetCoreXmlBlobFromLayout();
		}

		private static IDictionary<string, VarTableColumnSettings> GetInitialColumnSettingsFor(string tableObjectTypeName)
		{
			// The name must equal VarTableForceData.FullName or VarTableData.FullName exactly;
			// anything else throws VatServiceInvalidOperationException.
			if (VarTableForceData.FullName.Equals(tableObjectTypeName))
			{
				return s_ForceTableDefaultColumnSettings;
			}
			
			if (VarTableData.FullName.Equals(tableObjectTypeName))
			{
				return s_WatchTableDefaultColumnSettings;
			}

			throw new VatServiceInvalidOperationException("Cannot provide initial column settings for object of type '" + tableObjectTypeName + "'.");
		}

		/// <summary>
		/// Looks in the force table first, so shared names such as Comment always get the force
		/// defaults (number 10), even for a watch table, where Comment is 11. It returns a copy so
		/// edits stay local, or null for an unknown name.
		/// </summary>
		public static VarTableColumnSettings CreateSettingFromDefault(string columName)
		{
			VarTableColumnSettings defaults;
			if (s_ForceTableDefaultColumnSettings.TryGetValue(columName, out defaults))
			{
				return new VarTableColumnSettings(defaults);
			}
			if (s_WatchTableDefaultColumnSettings.TryGetValue(columName, out defaults))
			{
				return new VarTableColumnSettings(defaults);
			}
			return null;
		}
	}
}
