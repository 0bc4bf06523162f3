/*
 * An in-place editor whose Copy builds a MessageIndicatorCheckList from the current UtahContext
 * and returns null when there is no context.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// UIMessageIndicatorCheckList
	/// </summary>
	public class UIMessageIndicatorCheckList : UIInPlaceControlBase
	{
		#region Construction and Destruction

		/// <summary>
		/// constructor
		/// </summary>
		public UIMessageIndicatorCheckList()
		{
			borderStyle = BorderStyle.None;
		}
		#endregion

		#region Public and Internals methods
		/// <summary>
		/// Copy
		/// </summary>
		/// <returns></returns>
		public override Control Copy()
		{
			IHmiUITypeEditorControl checklist = null;


			// With UtahContext null, checklist stays null and Copy returns null.
			if (UtahContext != null)
			{
				checklist = new MessageIndicatorCheckList(UtahContext);

			}

			// The "as" cast yields null rather than an exception if the created control is not a
			// Control.
			return (checklist as Control);
		}
		#endregion
	}
}
