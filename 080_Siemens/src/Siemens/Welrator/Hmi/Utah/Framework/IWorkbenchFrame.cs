using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Framework.Resources;


namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// The main window of the engineering: its form, commands, window messages and the cultures
	/// its user interface can switch to.
	/// </summary>
	public interface IWorkbenchFrame
	{
		Form MainFrame { get; }
		IWin32Window MainWindow { get; }
		IContainer Components { get; }
		bool Exiting { get; }
		bool Locked { get; set; }
		bool IsSessionEndingCanceled { get; }
		CultureInfo[] InstalledUtahCultures { get; }
		CultureInfo[] LanguageChoice { get; }
		CultureInfo[] PossibleCultures { get; }
		CultureInfo NextUICulture { get; }
		CultureSwitchResults CanSwitch(CultureInfo newCulture);
		void SaveCurrentUserLanguage();
		bool DispatchCommand(CommandArgs args, bool fDeferred);
		void RegisterForSpecificMessage(int message, EventHandler handler);
		void UnRegisterForSpecificMessage(int message, EventHandler handler);
		void MinimizeWorkbenchFrame();
		void RefreshFloatingWindow(string resId);
		void SetName(string newName, string filePath);
		/// <summary>The control in the title bar that holds the main menu.</summary>
		DevExpress.XtraBars.ToolbarForm.ToolbarFormControl ToolbarControl { get; }
		/// <summary>The item in the title bar that shows the project's name.</summary>
		DevExpress.XtraBars.BarStaticItem StaticItem { get; }
	}
}
