using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.Online.Adapters.CardReaders.FileSystemWatcher;
using Siemens.Welrator.Lang.Online.DomainModel;
using ISwControllerPlusTarget = Siemens.Welrator.Lang.Online.RequiredServices.ISwControllerPlusTarget;

namespace Siemens.Welrator.Lang.Online.Adapters.CardReaders
{
	/// <summary>
	/// Facade for the S7 <see cref="ICardReaderService"/> that delegates calls
	/// to the former and also performs connection management.
	/// </summary>
	internal class PlusCardReaderProxy : CardReaderProxyBase
	{
		/// <summary>
		/// Not supported by this card reader; subscriptions are ignored.
		/// </summary>
		public override event System.Action<IEnumerable<ISoftwareBlock>> BlockDeleted
		{
			// The handler is dropped without being stored, so it is never invoked and this proxy
			// keeps no reference to the subscriber.
			add
			{
			}
			// Nothing was stored on add, so removal has nothing to undo.
			remove
			{
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public PlusCardReaderProxy(ICardReaderService realCardReaderService, ISwControllerPlusTarget cardReaderTarget, ICardReaderFileWatcher cardReaderFileWatcher) : base(realCardReaderService, cardReaderTarget, cardReaderFileWatcher)
		{
		}
	}
}
