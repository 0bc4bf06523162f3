namespace Siemens.Welrator.HwConfiguration.Basics.SystemData
{
    /// <summary>Writes a cached object to a stream and reads it back.</summary>
    public interface ICacheObjectSerializer
    {
        void Serialize(object objectToSerialize, System.IO.Stream stream);

        object Deserialize(System.IO.Stream stream);
    }
}
