namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// A service as a container keeps it: the instance, or the creator callback that builds it
	/// on first demand and is then replaced by the instance.
	/// </summary>
	public class ServiceEntry
	{
		public ServiceEntry(object service)
		{
			this.Service = service;
		}

		public object Service { get; set; }
	}
}
