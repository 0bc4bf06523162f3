namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>A generator of the motion link that finds the resources it made by their id.</summary>
	public interface IResourceHelpers
	{
		/// <summary>The resource of the id that the generator made (null for none).</summary>
		object GetResource(string resourceId);
	}
}
