namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Tells the objects that refer to an object, or contain it, that it was restored after a delete.
	/// </summary>
	public class ObjectUnDeletedEventArgs : HmiObjectEventArgs
	{
		public ObjectUnDeletedEventArgs(IHmiObject hmiObject)
			: base(hmiObject)
		{
		}
	}
}
