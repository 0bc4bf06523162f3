namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// An object came into, went out of or moved within a collection: its position before and
	/// after (-1 where it was not, or is no more, in the collection) and how many objects the event
	/// stands for.
	/// </summary>
	public class HmiObjectCollectionEventArgs : HmiObjectEventArgs
	{
		public HmiObjectCollectionEventArgs(IHmiObject hmiObject, int newPosition, int oldPosition)
			: this(hmiObject, newPosition, oldPosition, 1)
		{
		}

		public HmiObjectCollectionEventArgs(IHmiObject hmiObject, int newPosition, int oldPosition, int count)
			: base(hmiObject)
		{
			this.NewPosition = newPosition;
			this.OldPosition = oldPosition;
			this.Count = count;
		}

		public int NewPosition { get; }

		public int OldPosition { get; }

		public int Count { get; }
	}
}
