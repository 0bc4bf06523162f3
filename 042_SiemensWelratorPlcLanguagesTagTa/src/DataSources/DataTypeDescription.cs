using System;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Toolbox.ObjectModel;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;

using IecplUtilitiesFacade = Siemens.Welrator.PlcLanguages.Utilities.IecplUtilitiesFacade;


namespace Siemens.Welrator.PlcLanguages.TagTableFingerprints.DataSources
{
    /// <summary>
    /// Value-Type to represent a data-type in a more efficient way.
    /// </summary>
    internal struct DataTypeDescription
    {
        /// <summary>
        /// Factory method to create a <see cref="DataTypeDescription"/> object from a given builtin- or user-defined-data-type.
        /// </summary>
        public static DataTypeDescription From(IBLDataType dataType)
        {
            if (dataType == null) throw new ArgumentNullException("dataType", "The parameter must not be NULL!");

            String typeName = dataType.Name;

            // System-defined types carry only their name, and Runtime stays null.
            if (dataType.IsSystemDefined)
            {
                return new DataTypeDescription(typeName);
            }
            else
            {
                // User-defined-data-type-Object.
                ICoreObject userDataTypeCoreObject = ((IBusinessLogicObject)dataType).CoreObject;
                TypeId userDataTypeObjectTypeId = userDataTypeCoreObject.GetObjectType().Id;

                if (userDataTypeObjectTypeId == UserTypeData.TypeId) //For MC7 UDT
                {
                    return new DataTypeDescription(typeName, DataTypeRuntimeFromUserDataType(userDataTypeCoreObject));
                }
                else if (userDataTypeObjectTypeId == SystemDatatypeData.TypeId) //For PCL SDT
                {
                    return new DataTypeDescription(typeName, DataTypeRuntimeFromSystemDataType(userDataTypeCoreObject));
                }
                else
                {
                    // This point should not be reached
                    throw new NotImplementedException();
                }
            }
        }

        /// <summary>
        /// Static guid-array defining a runtime-id-prefix for all builtin-data-types.
        /// </summary>
        private static readonly Byte[] s_SystemDataTypeRuntimePrefix = System.Guid.Parse("{98E48D34-6BB0-4981-8F45-41D78C566FA0}").ToByteArray();

        /// <summary>
        /// Static guid-array defining a runtime-id-prefix for all user-data-types.
        /// </summary>
        private static readonly Byte[] s_UserDataTypeRuntimePrefix = System.Guid.Parse("{86B0A739-E063-4CE6-AB38-AD0F13788023}").ToByteArray();

        /// <summary>
        /// Constructor
        /// </summary>
        public DataTypeDescription(String name, Byte[] runtime = null)
        {
            m_DataTypeName = name;
            m_DataTypeRuntime = runtime;
        }

        /// <summary>
        /// Gets the name of the type.
        /// </summary>
        public String Name { get { return m_DataTypeName; } }

        /// <summary>
        /// When data-type is a user-data-type, the runtime-id of the type is returned; <c>null</c> otherwise.
        /// </summary>
        public Byte[] Runtime { get { return m_DataTypeRuntime; } }

        /// <summary>
        /// Creates a runtime-id-array for the given user defined data type.
        /// </summary>
        private static Byte[] DataTypeRuntimeFromUserDataType(ICoreObject dataTypeCoreObject)
        {
            IIECPLObject userDataType = IecplUtilitiesFacade.Instance.GetIECPLObject(dataTypeCoreObject);
            // Anything other than a UDT is rejected with ArgumentException instead of producing a
            // runtime id.
            if (userDataType.Blocktype != BlockClass.UDT)
            {
                throw new ArgumentException(string.Format("The passed object ObjectID: {0} - Type: {1} is not of BlockClass.UDT!", dataTypeCoreObject.Id, dataTypeCoreObject.GetType().FullName), "dataTypeCoreObject");
            }

            // The result is the 16-byte GUID prefix followed by the machine-order bytes of Number.
            // For a 4-byte number that gives 20 bytes.
            return CombineByteArrays(s_UserDataTypeRuntimePrefix, BitConverter.GetBytes(userDataType.Number));
        }

        /// <summary>
        /// Creates a runtime-id-array for the given system data type.
        /// </summary>
        private static byte[] DataTypeRuntimeFromSystemDataType(ICoreObject dataTypeCoreObject)
        {
            IIECPLObject iecplObject = IecplUtilitiesFacade.Instance.GetIECPLObject(dataTypeCoreObject);

            // IEC-PL-Objecttypes: BlockClass.SDTDataType | BlockClass.SDT
            if (iecplObject.Blocktype != BlockClass.SDT_External_UniqueDataType)
            {
                throw new ArgumentException(string.Format("The passed object ObjectID: {0} - Type: {1} is not of BlockClass.SDT!", dataTypeCoreObject.Id, dataTypeCoreObject.GetType().FullName), "dataTypeCoreObject");
            }

            // A different prefix from the user-type one keeps a system type and a user type with
            // the same number apart.
            return CombineByteArrays(s_SystemDataTypeRuntimePrefix, BitConverter.GetBytes(iecplObject.Number));
        }

        private static Byte[] CombineByteArrays(Byte[] runtimePrefix, Byte[] numberAsBytes)
        {
            // Example: a 16-byte prefix plus 4 number bytes gives a 20-byte array, with the number
            // at offset 16.
            var ret = new Byte[runtimePrefix.Length + numberAsBytes.Length];

            runtimePrefix.CopyTo(ret, 0);
            numberAsBytes.CopyTo(ret, runtimePrefix.Length);

            return ret;
        }

        private readonly String m_DataTypeName;
        private readonly Byte[] m_DataTypeRuntime;
    }
}
