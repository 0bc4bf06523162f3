namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Selects the members of an HMI object that are shown or edited.
	/// </summary>
	public interface IHmiObjectMemberSelector
	{
	}
}
