using System;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.DataModelExtension;

namespace Siemens.Welrator.PlcLanguages.DataBag
{
    /// <summary>
    /// Task-specific data bag manager for code blocks.
    /// </summary>
    public class IECPLCodeBlockDataBagManager : IECPLAbstractDataBagManager<ICodeBlock, ICodeBlockDataBag, ICodeBlockDataBagHost>
    {
        /// <summary>
        /// Unique data bag id.
        /// </summary>
        private static string m_DataBagGuidAsString = "8E14151C-F80E-4A16-91F1-70AE9E2557BB";
        /// <summary>
        /// This instance Guid is used instead of the shared base static, so this manager is
        /// unaffected by other managers overwriting it.
        /// </summary>
        private static Guid m_DataBagGuid = new Guid(m_DataBagGuidAsString);

        /// <summary>
        /// Client.
        /// </summary>
        private const string m_Client = "CodeBlockEditor";

        /// <summary>
        /// ClientPackage.
        /// </summary>
        private const string m_ClientPackage = "CodeBlock";

        /// <summary>
        /// Returns the DataBagGuid.
        /// </summary>
        public static string DataBagGuidAsString
        {
            get
            {
                return m_DataBagGuidAsString;
            }
        }

        /// <summary>
        /// Returns the value of clientPackage.
        /// </summary>
        public static string ClientPackage
        {
            get
            {
                return m_ClientPackage;
            }
        }

        /// <summary>
        /// Returns the value of client.
        /// </summary>
        public static string Client
        {
            get
            {
                return m_Client;
            }
        }

        /// <summary>
        /// Initializes an instance of data bag manager type code block.
        /// </summary>
        /// <param name="codeBlock">The corresponding code block.</param>
        public IECPLCodeBlockDataBagManager(ICodeBlock codeBlock)
            : base(codeBlock, m_Client, m_ClientPackage, m_DataBagGuidAsString)
        {
        }


        /// <summary>
        /// Creates a new Data bag with given attribute set.
        /// </summary>
        /// <returns>The new created data bag. If creation has failed, returns null.</returns>
        protected override IExtensionDataBag CreateDataBag()
        {
            if (DataBagHost == null)
            {
                return null;
            }

            // Code block bags are created with MustBeIncluded, unlike the base class, which uses
            // None.
            return DataBagHost.CreateDataBag(m_DataBagGuid, m_Client, m_ClientPackage, DataBagBehavior.MustBeIncluded);
        }

        /// <summary>
        /// Returns the data bag with iecplDataBagGuid.
        /// </summary>
        /// <returns>The data bag.</returns>
        protected override IExtensionDataBag GetDataBag()
        {
            if (DataBagHost == null)
            {
                return null;
            }

            // The lookup uses this class's own Guid, matching CreateDataBag above.
            return DataBagHost.DataBags.Where(a => a.PluginId == m_DataBagGuid).FirstOrDefault();
        }
    }
}
