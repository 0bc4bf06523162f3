/*
 * Creates, for a single online target, the card reader service that raises content-change and
 * block-deletion events.
 */
using Siemens.Welrator.Lang.Online.DomainModel;

namespace Siemens.Welrator.Lang.Online.RequiredServices
{
    internal interface ICardReaderServiceFactory
    {
        ICardReaderService CreateCardReaderService(ISwControllerTarget onlineTarget);
    }
}
