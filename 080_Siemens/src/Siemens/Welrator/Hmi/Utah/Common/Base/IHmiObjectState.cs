namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>The life state of an HMI object: deleted (can come back), destroyed, or a prototype.</summary>
	public interface IHmiObjectState
	{
		bool Deleted { get; }

		bool Destroyed { get; }

		bool Prototype { get; }

		bool Created { get; }

		bool Modified { get; }
	}
}
