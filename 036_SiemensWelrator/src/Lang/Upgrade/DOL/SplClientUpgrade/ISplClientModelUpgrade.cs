namespace Siemens.Welrator.Lang.Upgrade.DOL.SplClientUpgrade
{
    public interface ISplClientModelUpgrade
    {
    }
}
