using System;

using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.PriSecGridsViewBase
{
	/// <summary>
	/// Abstract class that all grids that are connected to secondary views classes have to
	/// derive from. This is the base implementation that is read agnostic that means no
	/// direct assumptions are made about the db layer that is used.
	/// To derive a grid that uses a db layer it is recommended to derive a db layer specific
	/// intermediate class from this class and then to derive the grids from those intermediate
	/// classes instead of deriving the grid from this class.
	/// </summary>
	public abstract class SecondaryGridBase : GridBase , ISecondaryGridBase
	{
		/// <summary>
		/// constructor that takes the type of the hmi class that is derived from
		/// <see cref="Siemens.Welrator.Hmi.Utah.Common.Base.IHmiObject"/>
		/// </summary>
		/// <param name="hmiType"> the class that is used for data access</param>
		public SecondaryGridBase (Type hmiType):base(hmiType){}
		/// <summary>
		/// Constructor that takes the related hmi type as well as a specific resource manager into account
		/// </summary>
		/// <param name="hmiType"> the class that is used for data access</param>
		/// <param name="resourceManager">the ressourcemanager to be used for object resources</param>
		public SecondaryGridBase (Type hmiType, System.Resources.ResourceManager resourceManager):base(hmiType,resourceManager){}
		
		#region ISecondaryGridBase Interface definition
		/// <summary>
		/// Just forwards the leftSelect handle to the grid that is holding the 
		/// SecondaryGridBaseViewData instance
		/// </summary>
		public virtual object LeftSelectHmiObjectHandle
		{
			get
			{
				// Only view data implementing ISecondaryGridBaseViewData keeps a selection; any
				// other view data reports the empty handle.
				ISecondaryGridBaseViewData vdata = this.ViewData as ISecondaryGridBaseViewData;
				if (vdata != null)
				{
					return vdata.SelectedHandle;
				}
				else
				{
					return HmiObjectHandle.Empty;
				}
			}
			set
			{
				ISecondaryGridBaseViewData vdata = this.ViewData as ISecondaryGridBaseViewData;
				if (vdata != null)
				{
					// Setting the handle on other view data does nothing.
					vdata.SelectedHandle=value;
				}
			}
		}
		#endregion

	}
}
