namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>
	/// A generator whose resources are made only when they are first needed: the frame generator
	/// of the motion link makes its frames once the HMI editors are first shown.
	/// </summary>
	public interface IDelayedStartUp
	{
		/// <summary>Makes (again) the resources that were left out at start-up.</summary>
		void RecreateResources();
	}
}
