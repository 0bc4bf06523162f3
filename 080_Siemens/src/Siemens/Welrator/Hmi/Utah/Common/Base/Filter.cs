namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>Makes the member selector filters of the usual queries.</summary>
	public static class Filter
	{
		/// <summary>The filter that chooses the children of the parent.</summary>
		public static IMemberSelectorFilter Create(HmiObjectHandle parent)
		{
			return new ParentFilter(parent);
		}
	}
}
