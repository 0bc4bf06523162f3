namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>What a manager tells its objects about a copy: the situation the copier copies in.</summary>
	public interface IHmiObjectManagerCopySupport
	{
		CopyScenarios GetCopyScenario(IHmiObject source, ICopier copier);
	}
}
