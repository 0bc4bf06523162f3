namespace Siemens.Welrator.Lang.Upgrade.DOL.UpgradeService.Configuration.ModelMapping
{
    /// <summary>
    /// A client's mapping of old model types and attributes to the new model's, as the upgrade reads it from the client's
    /// mapping file (INullConvertFactory.CreateModelMapping); a null converter works by it.
    /// </summary>
    public interface IModelMapping
    {
    }
}
