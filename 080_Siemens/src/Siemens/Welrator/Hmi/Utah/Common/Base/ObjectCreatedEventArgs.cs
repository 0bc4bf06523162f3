namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The arguments of the event of a created object: whether it was created anew or recreated
	/// (by undo or by loading).
	/// </summary>
	public class ObjectCreatedEventArgs : HmiObjectEventArgs
	{
		public ObjectCreatedEventArgs(IHmiObject hmiObject, bool recreated)
			: base(hmiObject)
		{
			this.Recreated = recreated;
		}

		public bool Recreated { get; }
	}
}
