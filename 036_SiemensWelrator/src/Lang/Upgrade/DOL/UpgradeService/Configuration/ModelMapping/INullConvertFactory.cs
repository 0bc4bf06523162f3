namespace Siemens.Welrator.Lang.Upgrade.DOL.UpgradeService.Configuration.ModelMapping
{
    /// <summary>
    /// What the upgrade offers a client for converting its objects one to one into the new model: its default converter
    /// of the model's data types (053's model conversion wraps it in its own for the safety program's custom types), the
    /// reading of a client's mapping file and the null converter that makes the new objects by it.
    /// </summary>
    public interface INullConvertFactory
    {
        Siemens.Welrator.Lang.Upgrade.DOL.ModelUpgrade.IDataTypeConverter DefaultDataTypeConverter { get; }

        /// <summary>Reads a client's mapping of old model types and attributes to new ones (a mapping file's content).</summary>
        IModelMapping CreateModelMapping(System.IO.Stream mappingStream);

        /// <summary>A null converter that makes new objects by the mapping, converting attribute values with the given converter.</summary>
        INullConverter CreateNullConverter(IModelMapping modelMapping, Siemens.Welrator.Lang.Upgrade.DOL.ModelUpgrade.IDataTypeConverter dataTypeConverter);
    }
}
