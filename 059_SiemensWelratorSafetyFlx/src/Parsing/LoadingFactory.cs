/*
 * Joins the two parsing steps: it opens the resource file and passes the stream to the
 * deserializer, which produces the T.
 */
namespace Siemens.Welrator.Safety.Flx.Parsing
{
    public sealed class LoadingFactory<T>: ILoadingFactory<T>
    {
        private readonly IDeserializer<T> m_Deserializer;
        
        public LoadingFactory(IDeserializer<T> deserializer)
        {
            m_Deserializer = deserializer;
        }

        T ILoadingFactory<T>.Load(IResourceFile resourceFile)
        {
            // The stream is disposed once Deserialize returns or throws, so the deserializer must
            // not keep it.
            using (var stream = resourceFile.Open())
            {
              return m_Deserializer.Deserialize(stream);
            }
        }
    }
}
