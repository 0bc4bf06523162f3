using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.GraphX
{
	/// <summary>An object placed on a screen (e.g. a screen module instance, a picture view).</summary>
	public interface IHmiScreenItem : IHmiObject, IPropertyTable
	{
		/// <summary>Tells the item's listeners (and the undo) that a property changed; oldValue is its value before.</summary>
		void CallOnObjectChange(string propertyName, object oldValue);
	}
}
