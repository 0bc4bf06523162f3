using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// One object was copied (or renamed while copying): its source and the copy, whether it is a
	/// root object of the copy, and its number among the copied objects.
	/// </summary>
	public class AfterCopyingEventArgs : EventArgs
	{
		public AfterCopyingEventArgs(ICopier copier, IHmiObject source, IHmiObject target, bool isRootObject, int objectIndex)
		{
			this.Copier = copier;
			this.Source = source;
			this.Target = target;
			this.IsRootObject = isRootObject;
			this.ObjectIndex = objectIndex;
		}

		public ICopier Copier { get; }

		public IHmiObject Source { get; }

		public IHmiObject Target { get; }

		public bool IsRootObject { get; }

		public int ObjectIndex { get; }
	}
}
