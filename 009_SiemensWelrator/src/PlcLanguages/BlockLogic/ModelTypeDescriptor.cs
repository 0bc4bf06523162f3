/*
 * Holds a NotificationConverter, the TypeId used for subscribing, and the object type infos
 * accepted as valid; none can be replaced after construction.
 */
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class ModelTypeDescriptor
    {
        private readonly NotificationConverter m_Converter;
        private readonly TypeId m_TypeId;
        private readonly IObjectTypeInfo[] m_ValidTypeInfos;

        public ModelTypeDescriptor(NotificationConverter converter, TypeId subscriptionTypeId,
            params IObjectTypeInfo[] validTypeInfos)
        {
            m_Converter = converter;
            m_TypeId = subscriptionTypeId;
            // The params array is stored by reference. A call with no type infos stores an empty
            // array, and an array the caller keeps stays shared.
            m_ValidTypeInfos = validTypeInfos;
        }

        public TypeId TypeId
        {
            get { return m_TypeId; }
        }

        public NotificationConverter Converter
        {
            get { return m_Converter; }
        }

        public IObjectTypeInfo[] ValidTypeInfos
        {
            get { return m_ValidTypeInfos; }
        }
    }
}
