using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>
	/// The snap-in as its handlers reach each other and the workbench: the integrated HMI projects, the
	/// handlers, the frame and menu generators, the host's constants and type ids, and the events
	/// (progress, finish, online state) it passes on to the workbench.
	/// </summary>
	public interface IOEMSimotionIntegration
	{
		IntegratedUtahProjectList IntegratedUtahProjects { get; }

		ITreeHandler TreeHandler { get; }

		IOnlineManager OnlineManager { get; }

		IScreenModuleHandler ScreenModuleHandler { get; }

		ITreeDragDropManager TreeDragDropManager { get; }

		IOEMSymbolHandler SymbolHandler { get; }

		ICommandMap CommandMap { get; }

		IResourceGenerator FrameGenerator { get; }

		IResourceGenerator EditFrameGenerator { get; }

		IResourceGenerator MenuGenerator { get; }

		/// <summary>The text shown when a consistency check found nothing.</summary>
		string CheckConsistencySuccessText { get; }

		/// <summary>Whether the workbench's next save request is to be skipped (set after a compile or download saved already).</summary>
		bool IgnoreNextSave { get; set; }

		/// <summary>The workbench's progress display of the running command (null when none runs).</summary>
		MCOEMBasisESLib.IMCOEM_ProcessProgress OEMProgressBar { get; set; }

		void FireProcessProgress(object sender, ProgressEventArgs e);

		void FireProcessFinish(object sender, StatusEventArgs e);

		void FireOnlineStateEvent(object sender, OnlineStateEventArgs e);

		/// <summary>Shows the memory display at zero percent while the project is rebuilt.</summary>
		void FreezeMemoryZeroPercent();

		void RefreshMemoryToolbar();

		/// <summary>The host's named constant of the id (e.g. 5 and 6 the clipboard formats of its objects and symbols).</summary>
		string GetConstant(uint id);

		/// <summary>The workbench's type id of an object kind (e.g. 6 library, 7 watch table, 8 single drive).</summary>
		Guid GetGUIDForType(uint oemType);

		/// <summary>The id of the workbench's common global object.</summary>
		Guid GetGuidForPmGlobCommon();

		/// <summary>Shows a message box of the host; type and icon as the Windows message box takes them.</summary>
		int MessageBox(MsgBoxCaptions caption, uint type, uint icon, MsgBoxMessages[] lines);
	}
}
