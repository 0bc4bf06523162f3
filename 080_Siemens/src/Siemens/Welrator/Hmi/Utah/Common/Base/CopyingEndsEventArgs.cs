using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A copy ended ("CopyPaste.CopyingEnds").
	/// </summary>
	public class CopyingEndsEventArgs : EventArgs
	{
		public CopyingEndsEventArgs(ICopier copier)
		{
			this.Copier = copier;
		}

		public ICopier Copier { get; }
	}
}
