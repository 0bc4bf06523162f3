/*
 * Hands out serializers through one shared instance: the private constructor leaves Instance as
 * the only factory, and each Create call builds a new VelvoTroContentSerializer.
 */
namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal
{
    /// <summary>
    /// Creates the serializers of the PLC content.
    /// </summary>
    public sealed class PlcContentSerializerFactory
    {
        public static PlcContentSerializerFactory Instance { get; } = new PlcContentSerializerFactory();

        private PlcContentSerializerFactory()
        {
        }

        public VelvoTroContentSerializer Create()
        {
            return new VelvoTroContentSerializer();
        }
    }
}
