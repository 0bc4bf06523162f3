namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.RepairCallBoxUsage.Algorithm.Interface
{
    /// <summary>
    /// The interface to be implemented by sources holding CallPart information.
    /// </summary>
    interface ICallPartRepairCallBoxUsageAlgo
	{
		/// <summary>
		/// Null when the call part has no block interface info.
		/// </summary>
		int? BlockInterfaceInfoIdentRefId { get; }
		/// <summary>
		/// Settable so the repair step can write the derived usage back.
		/// </summary>
		CallBoxUsage? CallBoxUsage { get; set; }
		/// <summary>
		/// Null when the call has no instance reference.
		/// </summary>
		int? InstanceReferenceIdentRefId { get; }
	}
}
