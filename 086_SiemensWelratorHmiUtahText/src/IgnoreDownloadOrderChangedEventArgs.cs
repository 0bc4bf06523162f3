using System;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Event arguments carrying whether the download order is to be ignored.
	/// </summary>
	public class IgnoreDownloadOrderChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Defaults to false when the parameterless constructor is used.
		/// </summary>
		private bool ignore;

		/// <summary>
		/// Creates a new instance of <see cref="IgnoreDownloadOrderChangedEventArgs"/>.
		/// </summary>
		public IgnoreDownloadOrderChangedEventArgs()
		{
		}

		/// <summary>
		/// Creates a new instance of <see cref="IgnoreDownloadOrderChangedEventArgs"/>.
		/// </summary>
		/// <param name="ignore">Wheter to ignore the next download sequence.</param>
		public IgnoreDownloadOrderChangedEventArgs(bool ignore)
		{
			this.ignore = ignore;
		}

		/// <summary>
		/// Gets or sets the member that stores the bool flag.
		/// </summary>
		public bool Ignore
		{
			get
			{
				return ignore;
			}
			// The setter lets a handler change the flag after the event is raised, so the sender
			// can read it back.
			set
			{
				ignore = value;
			}
		}
	}
}
