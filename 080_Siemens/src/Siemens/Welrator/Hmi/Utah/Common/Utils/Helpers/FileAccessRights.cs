using System;
using System.IO;

namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers
{
	/// <summary>
	/// What the current user may do with a directory.
	/// </summary>
	public class FileAccessRights
	{
		private readonly string path;

		public FileAccessRights(string path)
		{
			this.path = path;
		}

		/// <summary>Whether a file can be written to the directory (tried with a temporary file).</summary>
		public bool CanWrite
		{
			get
			{
				string probe = Path.Combine(this.path, Path.GetRandomFileName());
				try
				{
					using (new FileStream(probe, FileMode.CreateNew, FileAccess.Write, FileShare.None, 1, FileOptions.DeleteOnClose))
					{
					}
					return true;
				}
				catch (Exception e) when (e is UnauthorizedAccessException || e is IOException || e is System.Security.SecurityException)
				{
					return false;
				}
			}
		}
	}
}
