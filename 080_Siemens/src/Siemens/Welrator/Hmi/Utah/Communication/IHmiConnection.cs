using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Communication
{
	/// <summary>
	/// A connection of an HMI device to a controller: the driver it talks with (the controller's
	/// id), its parameters (the controller's CPU), and whether it is active and shown.
	/// </summary>
	public interface IHmiConnection : IHmiObject
	{
		string Driver { get; }

		IConnectionParameters ConnParams { get; }

		bool Active { get; }

		bool Visible { get; }
	}

	/// <summary>The parameters of a connection: the CPU of the controller.</summary>
	public interface IConnectionParameters
	{
		string PlcCPU { get; }
	}
}
