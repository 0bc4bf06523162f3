namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal
{
    /// <summary>
    /// Creates the entity provider of a PLC entity for a destination (a core object or an XML element).
    /// </summary>
    public interface VelvoTroEntityProviderFactory
    {
        VelvoTroEntityProvider Create<T>(VelvoTroEntityInfo plcEntity, T destination);
    }
}
