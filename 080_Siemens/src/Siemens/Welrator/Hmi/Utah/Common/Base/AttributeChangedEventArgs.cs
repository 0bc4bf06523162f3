using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// An attribute of a property (e.g. read-only or browsable) was changed at run time.
	/// </summary>
	public class AttributeChangedEventArgs : EventArgs
	{
		public AttributeChangedEventArgs(Attribute attribute)
		{
			this.Attribute = attribute;
		}

		public Attribute Attribute { get; }
	}
}
