namespace Siemens.Welrator.Lang.Upgrade.DOL.ModelUpgrade
{
    public interface ISplClientLocalDataUpgrade
    {
    }
}
