using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Types.DOL.TypeSystem
{
    /// <summary>
    /// Hands out the type system's serializers: the string serializer (ISplTypeStringSerializer) the
    /// ident manager writes its reference operands' types with; null for a serializer it has none of.
    /// </summary>
    internal sealed class SplTypeSerializerFactory : ISplTypeSerializerFactory
    {
        readonly SplTypeStringSerializer m_StringSerializer;

        internal SplTypeSerializerFactory(SplTypeFactory typeFactory, ISplCommonTypes commonTypes)
        {
            m_StringSerializer = new SplTypeStringSerializer(typeFactory, commonTypes);
        }

        public T GetSerializer<T>() where T : class
        {
            return m_StringSerializer as T;
        }
    }
}
