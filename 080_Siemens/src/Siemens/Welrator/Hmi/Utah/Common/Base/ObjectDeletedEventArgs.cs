namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Tells the objects that refer to an object, or contain it, that it was deleted (moved to the recycle state).
	/// </summary>
	public class ObjectDeletedEventArgs : HmiObjectEventArgs
	{
		public ObjectDeletedEventArgs(IHmiObject hmiObject)
			: base(hmiObject)
		{
		}
	}
}
