using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.DataBag;
using Siemens.Welrator.PlcLanguages.DataModelExtension;

namespace Siemens.Welrator.Lang.DataBag
{
    /// <summary>
    /// The manager class for a user-defined data type and the corresponding DataBag implementation
    /// </summary>
    public class IECPLUdtDatabagManager : IECPLAbstractDataBagManager<IUserDataType, IUserDataTypeDataBag, IUserDataTypeDataBagHost>
    {
        /// <summary>
        /// Editor technology name to identify the databag robustly.
        /// </summary>
        public const string IECPLDatabagClient = "UserDataTypeEditor";

        /// <summary>
        /// EngineeringPackageName part for UDT package.
        /// </summary>
        public const string IECPLDataBagClientPackage = "IECPL";

        /// <summary>
        /// GUID part for UDT .
        /// </summary>
        public const string IECPLUserDatatypeDataBagGuid = "8563641B-CBC1-49FA-84AF-4A4524225330";

        /// <summary>
        /// Initializes a new instance of the <see cref="IECPLUdtDatabagManager"/> class.
        /// </summary>
        /// <param name="userDataType">The user-defined data type</param>
        public IECPLUdtDatabagManager(IUserDataType userDataType)
            : base(userDataType, IECPLDatabagClient, IECPLDataBagClientPackage, IECPLUserDatatypeDataBagGuid)
        {
        }
    }
}
