using System;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>Whether the adapter's collection is shown as a hierarchy (children under their parents) or flat.</summary>
	public partial class HmiObjectCollectionAdapter
	{
		public bool UseHierarchy { get; set; }

		/// <summary>The type of the children in the hierarchy: the manager's own type.</summary>
		protected Type childHmiType
		{
			get { return (this.Manager as IHmiObjects)?.HmiType; }
		}
	}
}
