namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckUnconnectedConnections.Current
{
	/// <summary>
	/// Marks whether the unconnected-connection check runs before the update or after it is done.
	/// </summary>
	internal enum CheckPosition
	{
		BeforeUpdate,
		AfterDone,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		AfterFldData = 2,
		CheckOnRead = 3,
	}
}
