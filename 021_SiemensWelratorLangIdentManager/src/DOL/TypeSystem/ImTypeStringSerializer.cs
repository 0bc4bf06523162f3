/*
 * Converts IImType values to and from a format-tagged string pair. Serialize picks the SPLT tag
 * with the SPL string serializer when the type represents an SPL type. Otherwise it picks the OST
 * tag with the software type's own serialization. Deserialize dispatches on the same tag to the
 * matching factory method.
 */
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Provider;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.Serialization;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;

namespace Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem
{
    internal class ImTypeStringSerializer : IImTypeStringSerializer
    {
        private IImTypeFactory m_TypeFactory;
        private ISplTypeStringSerializer m_SplTypeStringSerializer;

        public ImTypeStringSerializer(IImTypeFactory typeFactory, ISplTypeStringSerializer splTypeStringSerializer)
        {
            this.m_TypeFactory = typeFactory;
            this.m_SplTypeStringSerializer = splTypeStringSerializer;
        }

        public IImType Deserialize(ImTypeSerializerData data)
        {
            IImType imType;

            // The tag must match exactly, including case. Any other value, null included, reaches
            // the default branch and throws IdentManagerException.
            switch (data.DataTypeFormat)
            {
                case "OST":
                    imType = ImTypeFactory.CreateImTypeFromOperandSoftwareType(data.DataTypeValue.DeserializeToOperandSoftwareType());
                    break;
                
                case "SPLT":
                    imType = m_TypeFactory.CreateImTypeForSerializedTypeString(data.DataTypeValue);
                    break;
               
                default:
                    throw new IdentManagerException("DataTypeFormat: " + data.DataTypeFormat + "  not supported.");
            }

            return imType;
        }

        public ImTypeSerializerData Serialize(IImType imType)
        {
            string dataType;

            // This check decides the format tag, which is what lets Deserialize choose the
            // matching parser later.
            if (imType.RepresentsAnSplType)
            {
                dataType = m_SplTypeStringSerializer.Serialize(imType.SplType);
                return new ImTypeSerializerData("SPLT", dataType);
            }
            else
            {
                dataType = imType.SplSwType.Serialize();
                return new ImTypeSerializerData("OST", dataType);
            }
        }
    }
}
