namespace Siemens.Welrator.Lang.Upgrade.DOL
{
    public interface IUpgradeLog
    {
    }
}
