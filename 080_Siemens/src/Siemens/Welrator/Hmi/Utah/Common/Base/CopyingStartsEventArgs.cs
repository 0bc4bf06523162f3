using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A copy starts ("CopyPaste.CopyingStarts"): the copier, and how many objects and root
	/// objects it will copy (a negative number: not known).
	/// </summary>
	public class CopyingStartsEventArgs : EventArgs
	{
		public CopyingStartsEventArgs(ICopier copier, int numberOfObjects, int numberOfRootObjects)
		{
			this.Copier = copier;
			this.NumberOfObjects = numberOfObjects;
			this.NumberOfRootObjects = numberOfRootObjects;
		}

		public ICopier Copier { get; }

		public int NumberOfObjects { get; }

		public int NumberOfRootObjects { get; }

		/// <summary>A copy that shows no progress (and is not reported).</summary>
		public bool Quiet { get; set; }
	}
}
