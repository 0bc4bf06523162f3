namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Keeps the back references of the object a handle names: the referring object adds (or
	/// removes) itself there when it starts (or stops) referring to it.
	/// </summary>
	public static class HmiObjectHandleBackReferences
	{
		public static void AddBackReference(this HmiObjectHandle handle, IHmiObject referrer)
		{
			if (!handle.IsEmpty && referrer != null && handle.GetHmiBaseObject(referrer.Context) is HmiObject referred)
			{
				referred.AddBackReference(referrer.Handle);
			}
		}

		public static void RemoveBackReference(this HmiObjectHandle handle, IHmiObject referrer)
		{
			if (!handle.IsEmpty && referrer != null && handle.GetHmiBaseObject(referrer.Context) is HmiObject referred)
			{
				referred.RemoveBackReference(referrer.Handle);
			}
		}
	}
}
