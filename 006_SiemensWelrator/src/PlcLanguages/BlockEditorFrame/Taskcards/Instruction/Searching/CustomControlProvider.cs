using System;
using Siemens.Automation.FrameApplication.Toolbar;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.UI.Controls;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.Searching
{
	/// <summary>
	/// Service Provider that contains an implementiation of ICustomControlProvider.
	/// This contains methods used to create a custom control and its associated
	/// controller and facade.
	/// </summary>
	class CustomControlProvider : DlcBase, ICustomControlProvider 
	{
        #region ICustomControlProvider Members

		/// <summary>
		/// Creates a custom control
		/// </summary>
		/// <returns>The custom control.</returns>
		public Siemens.Automation.UI.Controls.UserControl CreateControl()
		{
			return new CustomControl();
		}
  
		/// <summary>
		/// Provides an object controller that controls the items that is added
		/// by the ICustomControlProvider.
		/// </summary>
		/// <param name="renderableObject">An object that should be considered
		/// to be controlled.</param>
		public IObjectController CreateObjectController(IRenderableObject renderableObject)
		{
			// The object itself is not used; it is only checked so that a null argument fails
			// here.
			if (renderableObject == null)
			{
				throw new ArgumentNullException("renderableObject");
			}
			// Every item gets its own controller, which is what makes Return commit the text and
			// run the action.
			return new CustomBarItemController();
		}

		#endregion

	}
}
