/*
 * Provides a drop-down editor whose grid check-list control is built on first demand from an
 * IContext service, looked up first on the edited instance and then on its container, each through
 * IServiceProvider.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using System.ComponentModel;
using System.Drawing.Design;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	public class UIFacePlateGridCheckList : UIInPlaceControlBase
	{
		public UIFacePlateGridCheckList() : base()
		{
			editStyle = UITypeEditorEditStyle.DropDown;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if (context != null && context.Instance != null)
			{
				IContext myContext = GetContext(context.Instance);
				if (myContext == null)
				{
					myContext = GetContext(context.Container);
				}
				// The control is created only once and reused by later calls; if neither object
				// yields a context it stays null, yet the drop-down style is still returned.
				if (myContext != null && EditorControl == null)
				{
					EditorControl = new GridCheckList(myContext);
				}
				return editStyle;
			}
			return base.GetEditStyle(context);
		}

		private IContext GetContext(object selectedObject)
		{
			IContext context = null;
			IServiceProvider provider = selectedObject as IServiceProvider;
			if (provider != null)
			{
				context = provider.GetService(typeof(IContext)) as IContext;
			}
			return context;
		}
	}
}
