using System;
using System.Runtime.Serialization;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    /// <summary>
    /// Implements the storage contract for data on plain block usage information
    /// </summary>
    [DataContract(Name = "PlainBlockUsageInformation", Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData")]
    public class PlainBlockUsageInformationStorage : PlainBlockUsageStorageBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PlainBlockUsageInformationStorage"/> class.
        /// </summary>
        /// <param name="usage">the usage.</param>
        /// <param name="usedinblock">the used in block.</param>
        /// <param name="islibraryparameterwithallowedstandardreadwrite">the is library parameter with allowed standard read write.</param>
        /// <param name="isackopparameter">the is ack op parameter.</param>
        /// <param name="networkdisplaynumber">the network display number.</param>
        /// <param name="identrefid">the ident ref id.</param>
        internal PlainBlockUsageInformationStorage(UsageType usage, PlainBlockReferenceStorageBase usedinblock, bool islibraryparameterwithallowedstandardreadwrite,
            bool isackopparameter, int networkdisplaynumber, int identrefid)
        {
            // Only the block reference is required. The flags and the two numbers are value types
            // and are stored without a range check, so negative numbers are kept too.
            if (usedinblock == null)
            {
                throw new ArgumentNullException("usedinblock");
            }

            m_Usage = usage;
            m_UsedInBlock = usedinblock;
            // The two flags are independent. Both may be true for the same usage, because the
            // constructor does not check them against each other.
            m_IsLibraryParameterWithAllowedStandardReadWrite = islibraryparameterwithallowedstandardreadwrite;
            m_IsAckOpParameter = isackopparameter;
            // The network display number and the ident ref id are stored as given. Zero is not
            // treated as "missing".
            m_NetworkDisplayNumber = networkdisplaynumber;
            m_IdentRefId = identrefid;
        }

        /// <summary>
        /// Gets the usage.
        /// </summary>
        /// <value>The usage.</value>
        public UsageType Usage
        {
            get
            {
                return m_Usage;
            }
        }

        /// <summary>
        /// Gets the used in block.
        /// </summary>
        /// <value>The used in block.</value>
        public PlainBlockReferenceStorageBase UsedInBlock
        {
            get
            {
                return m_UsedInBlock;
            }
        }

        /// <summary>
        /// Gets the is library parameter with allowed standard read write.
        /// </summary>
        /// <value>The is library parameter with allowed standard read write.</value>
        public bool IsLibraryParameterWithAllowedStandardReadWrite
        {
            get
            {
                return m_IsLibraryParameterWithAllowedStandardReadWrite;
            }
        }

        /// <summary>
        /// Gets the is ack op parameter.
        /// </summary>
        /// <value>The is ack op parameter.</value>
        public bool IsAckOpParameter
        {
            get
            {
                return m_IsAckOpParameter;
            }
        }

        /// <summary>
        /// Gets the network display number.
        /// </summary>
        /// <value>The network display number.</value>
        public int NetworkDisplayNumber
        {
            get
            {
                return m_NetworkDisplayNumber;
            }
        }

        /// <summary>
        /// Gets the ident ref id.
        /// </summary>
        /// <value>The ident ref id.</value>
        public int IdentRefId
        {
            get
            {
                return m_IdentRefId;
            }
        }

        /// <summary>
        /// Accepts the specified dispatcher.
        /// </summary>
        /// <typeparam name="TIn">The type of the in.</typeparam>
        /// <typeparam name="TOut">The type of the out.</typeparam>
        /// <param name="dispatcher">The dispatcher.</param>
        /// <param name="data">The data.</param>
        /// <returns>The return value.</returns>
        public override TOut Accept<TIn, TOut>(IPlainBlockUsageDispatcher<TIn, TOut> dispatcher, TIn data)
        {
            if (dispatcher == null)
            {
                throw new ArgumentNullException("dispatcher");
            }
            // The call goes to the block-usage Visit overload.
            return dispatcher.Visit(this, data);
        }

        /// <summary>
        /// The usage.
        /// </summary>
        [DataMember(Name="Usage")]
        private readonly UsageType m_Usage;

        /// <summary>
        /// The used in block.
        /// </summary>
        [DataMember(Name="UsedInBlock")]
        private readonly PlainBlockReferenceStorageBase m_UsedInBlock;

        /// <summary>
        /// The is library parameter with allowed standard read write.
        /// </summary>
        [DataMember(Name="IsLibraryParameterWithAllowedStandardReadWrite")]
        private readonly bool m_IsLibraryParameterWithAllowedStandardReadWrite;

        /// <summary>
        /// The is ack op parameter.
        /// </summary>
        [DataMember(Name="IsAckOpParameter")]
        private readonly bool m_IsAckOpParameter;

        /// <summary>
        /// The network display number.
        /// </summary>
        [DataMember(Name="NetworkDisplayNumber")]
        private readonly int m_NetworkDisplayNumber;

        /// <summary>
        /// The ident ref id.
        /// </summary>
        [DataMember(Name="IdentRefId")]
        private readonly int m_IdentRefId;
    }
}
