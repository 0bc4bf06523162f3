namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// What the property editors ask an object.
	/// </summary>
	public abstract partial class HmiObject
	{
		/// <summary>
		/// Whether the types of an ApplicableTypes attribute of the property may be chosen for this
		/// object; objects that allow only some of them override this.
		/// </summary>
		public virtual bool IsValidApplicableType(string propertyName, ApplicableTypes applicableTypes)
		{
			return true;
		}
	}
}
