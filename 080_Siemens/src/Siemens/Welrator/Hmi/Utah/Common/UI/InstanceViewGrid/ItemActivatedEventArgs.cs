/*
 * Event data carrying the activated HMI object, set at construction and exposed read-only through
 * ActiveHmiObject.
 */
using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;
namespace Siemens.Welrator.Hmi.Utah.Common.UI.InstanceViewGrid
{
	public class ItemActivatedEventArgs : EventArgs
	{
		private IHmiObject activeHmiObject;

		public IHmiObject ActiveHmiObject => activeHmiObject;

		public ItemActivatedEventArgs(IHmiObject activeHmiObject)
		{
			this.activeHmiObject = activeHmiObject;
		}
	}
}
