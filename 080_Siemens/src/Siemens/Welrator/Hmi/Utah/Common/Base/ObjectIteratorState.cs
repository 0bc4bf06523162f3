namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Where an object iterator stands: the object it started from, the object it is at and the
	/// reference (property) it follows.
	/// </summary>
	public class ObjectIteratorState
	{
		public ObjectIteratorState(IHmiObject root, IHmiObject current, string propertyName)
		{
			this.Root = root;
			this.Current = current;
			this.PropertyName = propertyName;
		}

		public IHmiObject Root { get; }

		public IHmiObject Current { get; }

		public string PropertyName { get; }
	}
}
