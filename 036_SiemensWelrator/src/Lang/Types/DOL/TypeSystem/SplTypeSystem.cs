using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Types.DOL.TypeSystem
{
    /// <summary>
    /// The PLC languages' type system, the DLC that 035's SplTypes loads by this id (and 036's service
    /// container registers for ISplTypeSystem): its type factory, predefined types and serializers.
    /// </summary>
    [DlcServiceId("Siemens.Simatic.Lang.Types.DOL.TypeSystem.SplTypeSystem")]
    internal sealed class SplTypeSystem : DlcBase, ISplTypeSystem
    {
        readonly SplTypeFactory m_TypeFactory = new SplTypeFactory();
        readonly SplCommonTypes m_CommonTypes = new SplCommonTypes();
        readonly SplTypeSerializerFactory m_SerializerFactory;

        public SplTypeSystem()
        {
            m_SerializerFactory = new SplTypeSerializerFactory(m_TypeFactory, m_CommonTypes);
        }

        public ISplTypeFactory GetTypeFactory() => m_TypeFactory;

        public ISplCommonTypes GetCommonTypes() => m_CommonTypes;

        public ISplTypeSerializerFactory GetSerializerFactory() => m_SerializerFactory;
    }
}
