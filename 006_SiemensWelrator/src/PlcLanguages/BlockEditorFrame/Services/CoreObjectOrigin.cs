namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services
{
    /// <summary>
    /// Where the object an editor shows comes from (see CoreObjectOriginProvider).
    /// </summary>
    public enum CoreObjectOrigin
    {
        Unkown,
        OfflineProject,
        OnlineProject,
        Lifelist,
        Library,
        MemoryCard,
        MicroMemoryCard,
        SecureDigitalCard
    }
}
