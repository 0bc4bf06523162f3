using System;
using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding
{
	/// <summary>
	/// The choices of a cell's combo box: display text by value, with the values in the order
	/// they were added.
	/// </summary>
	[Serializable]
	public class ItemHashtable : Hashtable
	{
		private readonly ArrayList valueOrder = new ArrayList();

		public ArrayList ValueOrder { get { return this.valueOrder; } }

		public override void Add(object key, object value)
		{
			base.Add(key, value);
			this.valueOrder.Add(key);
		}

		public override object this[object key]
		{
			get { return base[key]; }
			set
			{
				if (!this.ContainsKey(key))
				{
					this.valueOrder.Add(key);
				}
				base[key] = value;
			}
		}

		public override void Remove(object key)
		{
			base.Remove(key);
			this.valueOrder.Remove(key);
		}

		public override void Clear()
		{
			base.Clear();
			this.valueOrder.Clear();
		}
	}
}
