using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>
    /// Struct representing one client info.
    ///</summary>
    [PublicUse]
    public sealed class ClientInfo
    {
        ///<summary>
        /// An empty client info indicating "not handled".
        ///</summary>
        public static readonly ClientInfo NotHandled = new ClientInfo(ExtensionReturnCode.NotHandled);

        ///<summary>
        /// An empty client info indicating "success".
        ///</summary>
        public static readonly ClientInfo Success = new ClientInfo(ExtensionReturnCode.Success);

        /// <summary>
        /// Id fields stay null when only the return code is given, as with NotHandled and Success.
        /// </summary>
        private readonly string m_ServiceId;
        private readonly string m_MessageId;
        /// <summary>
        /// Parameter holds the array as passed and is null unless a params constructor was used.
        /// </summary>
        private readonly object[] m_Parameter;
        private readonly ExtensionReturnCode m_ReturnCode;

        /// <summary>
        /// Extension return code. Comes from <see cref="IBlockInterfaceExtensions"/> return code.
        /// </summary>        
        public ExtensionReturnCode Status
        {
            get
            {
                return m_ReturnCode;
            }
        }

        /// <summary>
        /// Ids at which Siemens.Automation.CommonServices.Diagnostics.MessageCell would point to.
        ///</summary>
        public string ServiceId
        {
            get
            {
                return m_ServiceId;
            }
        }

        /// <summary>
        /// Message id.
        ///</summary>
        public string MessageId
        {
            get
            {
                return m_MessageId;
            }
        }

        /// <summary>
        /// Parameters of <see cref="Siemens.Automation.CommonServices.MessageCellParameters"/>.
        ///</summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "User:devuser1 Source:ClientInfo.cs Reason:passed to CommonServices.MessageCellParameters")]
        public object[] Parameter
        {
            get
            {
                return m_Parameter;
            }
        }

        ///<summary>Location refinement on addresses.</summary>
        public ILocationNavigator LocationNavigator { get; set; }

        ///<summary>Is this message a warning?</summary>
        public bool IsWarning { get; set; }

        /// <summary>
        /// Constructor.
        ///</summary>
        ///<param name="returnCode">The return code to be set to this instance.</param>
        public ClientInfo(ExtensionReturnCode returnCode)
        {
            m_ReturnCode = returnCode;
        }

        /// <summary>
        /// Constructor.
        ///</summary>
        ///<param name="returnCode">The return code to be set to this instance.</param>
        ///<param name="serviceId">
        ///An id that servies as an index into a message cell provider.
        ///Pass <see langword="null"/> to indicate that no values shall be provided.
        ///</param>
        ///<param name="messageId">An id of a message in a cell that has been announced by a message cell provider. Convention: Use your loc's namespace.</param>
        public ClientInfo(string serviceId, string messageId, ExtensionReturnCode returnCode = ExtensionReturnCode.HandledWithError)
            : this(returnCode)
        {
            m_ServiceId = serviceId;
            m_MessageId = messageId;
        }

        /// <summary>
        /// Constructor.
        ///</summary>
        ///<param name="returnCode">The return code to be set to this instance.</param>
        ///<param name="serviceId">
        ///An id that is used as an index into a message cell provider.
        ///Hyperlinks pointing to the serviceId will be put on the message.
        ///</param>
        ///<param name="messageId">An id of a message in a cell that has been announced by a message cell provider. Convention: Use your loc's namespace.</param>
        ///<param name="parameter">Parameters for message cell. Their number MUST match those of the message in the messagecell.</param>
        public ClientInfo(string serviceId, string messageId, ExtensionReturnCode returnCode, params object[] parameter)
            : this(serviceId, messageId, returnCode)
        {
            m_Parameter = parameter;
        }

        /// <summary>
        /// Constructor.
        ///</summary>
        ///<param name="serviceId">
        ///An id that is used as an index into a message cell provider.
        ///This parameter can be an URL - Hyperlinks pointing to the serviceId will be put on the message.
        ///</param>
        ///<param name="messageId">An id of a message in a cell that has been announced by a message cell provider. Convention: Use your loc's namespace.</param>
        ///<param name="parameter">Parameters for message cell. Their number MUST match those of the message in the messagecell.</param>
        public ClientInfo(string serviceId, string messageId, params object[] parameter)
            : this(serviceId, messageId, ExtensionReturnCode.HandledNoError, parameter) { }

        /// <summary>
        /// Constructor.
        ///</summary>
        ///<param name="newCreatedMember">The member that needs to be added to an action list.</param>
        public ClientInfo(IMember newCreatedMember)
            : this(null, null, ExtensionReturnCode.Success, new object[] { newCreatedMember })
        {
        }
    }
}
