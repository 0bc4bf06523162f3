namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Logger
{
	// IMappedUIds are applied by the platform after containing the IChangeLogEOM.
	// By calling for each IMappedUIdEOM GetReference(oldUId) in the container currently edited by the user this mapping will be made.
	internal interface IMappedUIdEOM
	{
		/// <summary>
		/// UId as supplied in the exchange data.
		/// </summary>
		int OldUId { get; }
		/// <summary>
		/// UId given to the element after import.
		/// </summary>
		int NewUId { get; }
	}
}
