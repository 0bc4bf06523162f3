namespace Siemens.Welrator.Lang.Upgrade.DOL.UpgradeService.Configuration.ModelMapping
{
    public interface INullConverter
    {
    }
}
