namespace Siemens.Welrator.Lang.Upgrade.DOL.ModelUpgrade
{
    public interface IDataTypeConverter
    {
        /// <summary>Converts a value of an older version's custom data type to the value the upgraded model stores.</summary>
        object Convert(object value);
    }
}
