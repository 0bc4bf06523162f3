namespace Siemens.Welrator.Lang.Upgrade.DOL.UpgradeService.Configuration.ModelMapping
{
    /// <summary>
    /// What the upgrade offers a client for converting its objects one to one into the new model: its default converter
    /// of the model's data types (053's model conversion wraps it in its own for the safety program's custom types).
    /// </summary>
    public interface INullConvertFactory
    {
        Siemens.Welrator.Lang.Upgrade.DOL.ModelUpgrade.IDataTypeConverter DefaultDataTypeConverter { get; }
    }
}
