namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal
{
    /// <summary>
    /// Holds the properties of an entity of the PLC content of a device by property id.
    /// </summary>
    public interface VelvoTroPropertyContainer
    {
        /// <summary>The value stored under the id, or the default of <typeparamref name="T"/>.</summary>
        T GetPropertyValue<T>(string propertyId);

        /// <summary>Stores the value under the id; true once stored.</summary>
        bool SetPropertyValue<T>(string propertyId, T value);
    }
}
