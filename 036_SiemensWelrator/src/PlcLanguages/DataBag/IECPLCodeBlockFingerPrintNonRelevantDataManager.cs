/*
 * Manages a code block's fingerprint non-relevant data bag, which is identified by a fixed GUID,
 * client name and client package handed to the shared base manager. The two overrides either
 * create that bag on the code block's host or look it up among the host's bags. Both return null
 * when the block has no host.
 */
using System;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.DataModelExtension;

namespace Siemens.Welrator.PlcLanguages.DataBag
{
    public class IECPLCodeBlockFingerPrintNonRelevantDataManager : IECPLAbstractDataBagManager<ICodeBlock, ICodeBlockDataBag, ICodeBlockDataBagHost>
    {
        private const string m_Client = "TextualInterfaceEditor";
        private const string m_ClientPackage = "IECPL";

        /// <summary>
        /// The Id of the IECPL NonRelevant-DataBag as Guid.
        /// </summary>
        public static Guid IECPLCodeBlockFingerPrintNonRelevantDataBagGuid
        {
            get
            {
                return IECPLCodeBlockFingerPrintNonRelevantDataManager.m_DataBagGuid;
            }
        }

        /// <summary>
        /// Declared before m_DataBagGuid because static initializers run in textual order; if the
        /// two were swapped, a null string would be parsed and type initialization would throw.
        /// </summary>
        static private readonly string m_DataBagGuidAsString = "81340122-F615-4D85-9D93-AA48454BF077";
        static private Guid m_DataBagGuid = new Guid(m_DataBagGuidAsString);

        public IECPLCodeBlockFingerPrintNonRelevantDataManager(ICodeBlock codeBlock)
            : base(codeBlock, m_Client, m_ClientPackage, IECPLCodeBlockFingerPrintNonRelevantDataManager.m_DataBagGuidAsString)
        {
        }

        protected override IExtensionDataBag CreateDataBag()
        {
            if (this.DataBagHost == null)
            {
                return null;
            }

            return this.DataBagHost.CreateDataBag(IECPLCodeBlockFingerPrintNonRelevantDataManager.m_DataBagGuid, m_Client, m_ClientPackage, default(DataBagBehavior));
        }
        
        protected override IExtensionDataBag GetDataBag()
        {
            if (this.DataBagHost == null)
            {
                return null;
            }

            // Matches PluginId against the fixed GUID and takes the first hit, so duplicates are
            // ignored and a missing bag yields null.
            return this.DataBagHost.DataBags.Where(a => a.PluginId == IECPLCodeBlockFingerPrintNonRelevantDataManager.m_DataBagGuid).FirstOrDefault();
        }
    }
}
