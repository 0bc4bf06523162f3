/*
 * Provides the list grid for text lists, built with a resource manager for this type. It supplies
 * view data over the current HMI object collection and a fixed adapter identifier string.
 */
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using System.Resources;
using ListGridBase = Siemens.Welrator.Hmi.Utah.Text.UI.ListGridBase;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	public class TextListGridBase : ListGridBase
	{
		public TextListGridBase(): base(TypeResolver.TextList, 
																		new ResourceManager(typeof(TextListGridBase)))
		{
		}

		protected override IViewData GridViewData 
		{
			get
			{
				// A new view-data object is created over the collection each time the property is
				// read.
				return new TextListGridViewData(this.GetHmiObjectCollection());
			}
		}

		protected override string UtahGridAdapterId
		{
			get
			{
				return "D7A33078-04C1-4d9f-9ADB-BE60A3FCDCEF";
			}
		}

	}
}
