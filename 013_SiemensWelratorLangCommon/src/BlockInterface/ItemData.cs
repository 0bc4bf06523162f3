using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Common.BlockInterface
{
	/// <summary>Data structure describing a single item of block interface callback execution.</summary>
	[PublicUse]
	public sealed class ItemData
	{
		/// <summary>Creates an instance with given identifiers.</summary>
		/// <param name="id">Id instance.</param>
		/// <param name="changeTypes">Change type.</param>
		public ItemData(
			ItemId id,
			BlockInterfaceNotificationChangeTypes changeTypes)
		{
			// Both values are fixed at construction; the instance cannot change afterwards.
			Id = id;
			ChangeTypes = changeTypes;
		}

		/// <summary>Id of a StructureModel interface instance on which we received the notification.</summary>
		public ItemId Id { get; }

		/// <summary>Type of notification that occurred.</summary>
		public BlockInterfaceNotificationChangeTypes ChangeTypes { get; }
	}
}
