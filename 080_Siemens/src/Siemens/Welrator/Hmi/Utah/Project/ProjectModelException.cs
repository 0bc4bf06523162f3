using System;


namespace Siemens.Welrator.Hmi.Utah.Project
{
	/// <summary>An operation on the objects of the project model (e.g. pasting library objects) that failed.</summary>
	[Serializable]
	public class ProjectModelException : Exception
	{
		public ProjectModelException(string message)
			: base(message)
		{
		}
	}
}
