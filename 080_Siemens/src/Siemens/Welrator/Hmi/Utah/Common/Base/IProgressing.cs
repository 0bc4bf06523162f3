namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The progress display of a long import or export: its text (a resource name, optionally
	/// with the number of steps), the steps done, and whether the user cancelled.
	/// </summary>
	public interface IProgressing
	{
		void SetProgressTextResource(string resourceName);
		void SetProgressTextResource(string resourceName, int count);
		void ProgressSteps(int step, int count);
		bool IsCanceled { get; }
	}
}
