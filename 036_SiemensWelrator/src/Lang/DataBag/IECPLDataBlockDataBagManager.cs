using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.DataBag;
using Siemens.Welrator.PlcLanguages.DataModelExtension;

namespace Siemens.Welrator.Lang.DataBag
{
    /// <summary>
    /// The manager class for the generic parameters of a data block and the corresponding DataBag implementation
    /// </summary>
    public class IECPLDataBlockDataBagManager : IECPLAbstractDataBagManager<IDataBlock, IDataBlockDataBag, IDataBlockDataBagHost>
    {
        /// <summary>
        /// Client, package and GUID together identify the data bag. Changing any of them stops data
        /// bags that were already stored from being found.
        /// </summary>
        private const string m_Client = "DataBlockEditor";
        private const string m_ClientPackage = "DataBlock";
        private const string m_DataBagGuidAsString = "9D9EA9E6-2BD5-4DF8-ADF0-4F7C66267C7F";

        /// <summary>
        /// Initializes a new instance of the <see cref="IECPLDataBlockDataBagManager"/> class.
        /// </summary>
        /// <param name="dataBlock">The data block</param>
        public IECPLDataBlockDataBagManager(IDataBlock dataBlock)
            : base(dataBlock, m_Client, m_ClientPackage, m_DataBagGuidAsString)
        {
        }

        /// <summary>
        /// The identifier of the data block databag
        /// </summary>
        public static string DataBagGuidAsString
        {
            // These static accessors expose the same constants passed to the base class, so other
            // code can locate the data bag without an instance.
            get { return m_DataBagGuidAsString; }
        }

        /// <summary>
        /// Gets the client package for the data block databag
        /// </summary>
        public static string ClientPackage
        {
           get { return m_ClientPackage; }
        }

        /// <summary>
        /// Gets the client that is manipulating the data block databag
        /// </summary>
        public static string Client
        {
           get { return m_Client; }
        }
    }
}
