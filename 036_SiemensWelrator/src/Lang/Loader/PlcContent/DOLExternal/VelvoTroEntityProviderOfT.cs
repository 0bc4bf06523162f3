namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal
{
    /// <summary>
    /// An entity provider for one kind of destination (an XML element or a core object): writes the
    /// entity's data to the destination and reads it back; each returns whether there was data.
    /// </summary>
    public interface VelvoTroEntityProvider<T> : VelvoTroEntityProvider
    {
        bool WriteDestinationData(VelvoTroEntityInfo plcEntity, T destinationData);

        bool ReadDestinationData(VelvoTroEntityInfo plcEntity, T destinationData);
    }
}
