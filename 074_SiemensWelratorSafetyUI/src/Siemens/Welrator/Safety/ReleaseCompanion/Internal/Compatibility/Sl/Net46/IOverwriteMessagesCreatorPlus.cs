namespace Siemens.Welrator.Safety.ReleaseCompanion.Internal.Compatibility.Sl.Net46
{
    public interface IOverwriteMessagesCreatorPlus
    {
    }
}
