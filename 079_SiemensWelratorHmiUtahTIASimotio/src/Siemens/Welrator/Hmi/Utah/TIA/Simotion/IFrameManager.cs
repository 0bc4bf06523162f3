using System;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>Keeps the HMI editors' frames in the motion-control workbench in step with its focus, menus and snap-ins.</summary>
	public interface IFrameManager
	{
		/// <summary>The class id of the workbench snap-in that is active now.</summary>
		string ClsidCurrentSimotionSnapIn { get; }

		/// <summary>Takes note that the focus moved to the given frame.</summary>
		void OnFocusChanged(object pObj1);

		/// <summary>Lets go of the frames of the snap-in that is unloaded.</summary>
		void UnloadSnapIn(object pSnapIn);

		/// <summary>Removes the frames that no longer show.</summary>
		void RemoveUnusedActiveFrames();

		/// <summary>Brings the menus under the given menu up to date.</summary>
		void UpdateActiveMenues(int parentMenuId);

		/// <summary>Makes the HMI frame take over menus and toolbars from the workbench.</summary>
		void EnforceTakeover();
	}
}
