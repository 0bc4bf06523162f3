using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>The objects a paste made (or a delete left selected), handed to what follows the operation.</summary>
	public class ReproductionResultArgs
	{
		public enum ReproductionOperation
		{
			Paste,
			Delete
		}

		public ReproductionResultArgs(IList objects, ReproductionOperation operation)
		{
			this.Operation = operation;
			ArrayList handles = new ArrayList();
			foreach (object o in objects ?? new ArrayList())
			{
				if (o is HmiObjectHandle handle)
				{
					handles.Add(handle);
				}
				else if (o is IHmiObject hmiObject)
				{
					handles.Add(hmiObject.Handle);
				}
			}
			this.HandleArray = (HmiObjectHandle[])handles.ToArray(typeof(HmiObjectHandle));
		}

		public ReproductionOperation Operation { get; }

		/// <summary>The handles of the objects.</summary>
		public HmiObjectHandle[] HandleArray { get; }
	}
}
