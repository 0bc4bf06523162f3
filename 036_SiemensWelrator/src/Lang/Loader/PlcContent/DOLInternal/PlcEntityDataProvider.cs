using System;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;

namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal
{
    /// <summary>
    /// Base of the PLC entity providers that carry one data object of type T: holds the data
    /// read from the model and the serializer that stores it in the entity.
    /// </summary>
    public abstract class PlcEntityDataProvider<T> : VelvoTroEntityProvider where T : class
    {
        private readonly IXmlSerializer<T> m_Serializer;

        protected PlcEntityDataProvider(IXmlSerializer<T> serializer)
        {
            m_Serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
        }

        /// <summary>The id of the provider; the name of its data type.</summary>
        public virtual string ProviderId
        {
            get { return typeof(T).Name; }
        }

        /// <summary>The data read from the model; null until read.</summary>
        public T Data { get; set; }

        /// <summary>The serializer of the data.</summary>
        protected IXmlSerializer<T> Serializer
        {
            get { return m_Serializer; }
        }

        /// <summary>The XML text of <see cref="Data"/>; null when there is no data.</summary>
        public string SerializeData()
        {
            return m_Serializer.Serialize(Data);
        }

        /// <summary>Replaces <see cref="Data"/> with the value read from XML text.</summary>
        public void DeserializeData(string xml)
        {
            Data = m_Serializer.Deserialize(xml);
        }
    }

    /// <summary>
    /// Base of the provider of a code block's unit membership.
    /// </summary>
    public abstract class PlcBlockUnitProvider : PlcEntityDataProvider<VelvoTroBlockUnit>
    {
        protected PlcBlockUnitProvider(IXmlSerializer<VelvoTroBlockUnit> serializer)
            : base(serializer)
        {
        }
    }

    /// <summary>
    /// Base of the provider of the units of a controller event.
    /// </summary>
    public abstract class PlcUnitEventProvider : PlcEntityDataProvider<VelvoTroUnitEvent>
    {
        protected PlcUnitEventProvider(IXmlSerializer<VelvoTroUnitEvent> serializer)
            : base(serializer)
        {
        }
    }
}
