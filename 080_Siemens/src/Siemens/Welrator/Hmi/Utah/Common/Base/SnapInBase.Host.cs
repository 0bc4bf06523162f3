namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>The manager host of the snap-in's project: the managers of the HMI types by type.</summary>
	public abstract partial class SnapInBase
	{
		protected IManagerHost ManagerHost
		{
			get { return this.Context?.GetService(typeof(IManagerHost)) as IManagerHost; }
		}
	}
}
