namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckUnconnectedConnections.Current
{
	/// <summary>
	/// Marks whether the unconnected-connection check runs before the update or after it is done.
	/// </summary>
	internal enum CheckPosition
	{
		BeforeUpdate,
		AfterDone
	}
}
