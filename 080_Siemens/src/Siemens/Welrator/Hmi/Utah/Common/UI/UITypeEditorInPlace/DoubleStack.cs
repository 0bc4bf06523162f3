using System.Collections.Generic;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// A stack of limited size for the undo and redo steps of a text box: pushing onto a full
	/// stack drops its oldest entry, at the other end.
	/// </summary>
	public class DoubleStack
	{
		private readonly LinkedList<object> items = new LinkedList<object>();
		private readonly int maxSize;

		public DoubleStack(int maxSize)
		{
			this.maxSize = maxSize;
		}

		public int Count
		{
			get { return this.items.Count; }
		}

		public void Push(object item)
		{
			this.items.AddFirst(item);
			while (this.maxSize > 0 && this.items.Count > this.maxSize)
			{
				this.items.RemoveLast();
			}
		}

		public object Pop()
		{
			object item = this.Peek();
			this.items.RemoveFirst();
			return item;
		}

		public object Peek()
		{
			if (this.items.Count == 0)
			{
				throw new System.InvalidOperationException("The stack is empty.");
			}
			return this.items.First.Value;
		}

		public void Clear()
		{
			this.items.Clear();
		}
	}
}
