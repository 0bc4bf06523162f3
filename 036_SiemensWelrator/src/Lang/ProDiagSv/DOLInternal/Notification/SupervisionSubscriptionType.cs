namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Notification
{
    /// <summary>
    /// What a supervision subscription is told of: supervisions added, removed, or both (the property
    /// adapters subscribe to each and to both at once).
    /// </summary>
    [System.Flags]
    public enum SupervisionSubscriptionType
    {
        None = 0,
        SupervisionAdded = 1,
        SupervisionRemoved = 2,
        SubscribeOnAddRemoveSupervisions = SupervisionAdded | SupervisionRemoved,
    }
}
