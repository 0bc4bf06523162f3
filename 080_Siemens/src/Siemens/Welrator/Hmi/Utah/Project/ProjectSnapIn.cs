namespace Siemens.Welrator.Hmi.Utah.Project
{
	/// <summary>
	/// The snap-in of the project (the project type's snap-in of the snap-in host).
	/// </summary>
	public abstract class ProjectSnapIn
	{
		/// <summary>Compresses the project and saves it; false where that failed.</summary>
		public abstract bool CompressAndSaveProject();
	}
}
