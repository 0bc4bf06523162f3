/*
 * Publishes offline software block changes through the SwBlocksChanged event, using the
 * SwBlocksChangedHandler delegate.
 */
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;

namespace Siemens.Welrator.Lang.Online.RequiredServices
{
    internal interface IOfflineSwBlockChangeObserver
    {
        event SwBlocksChangedHandler SwBlocksChanged;
    }
}
