namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.ProjectOpenSync
{
    /// <summary>
    /// The named value type fingerprint invalidation support, as its users call it.
    /// </summary>
    public interface INamedValueTypeFingerprintInvalidationSupport
    {
        void SubscribeToNamedValueTypesNotifications();

        void UnsubscribeFromNamedValueTypesNotifications();
    }
}
