namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Chooses which object events a dynamic object collection follows.
	/// </summary>
	public interface IHmiObjectCollectionEventFilter
	{
		bool Matches(object sender, HmiObjectEventArgs args);
	}
}
