namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    using System;
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

    /// <summary>
    /// Provides info about a single error
    /// For flexibility the single error info is generic and should not contain specific references to the BlockLogic
    /// To allow making the Exception dependent only on PLInterface, auxiliaries are used
    /// This allows to use ErrorInfo locally in BlockLogic w/o local need of a BlockLogicException
    /// </summary>
    [PublicUse]
    public struct ErrorInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorInfo"/> struct.
        /// </summary>
        /// <param name="uid">UId of referenced block coresponding to error</param>
        /// <param name="blockLogicError">The block logic error.</param>
        /// <param name="param">Additional parameters needed for the formatting</param>
        public ErrorInfo(int uid, BlockLogicError blockLogicError, params object[] param)
        {
            // we need them separately ...
            if (param == null)
            {
                // A null array is replaced by an empty one so the copy steps below always have a
                // length to work with.
                param = new object[0];
            }

            m_Uid = uid;

            m_NetId = -1;

            m_BlockLogicError = blockLogicError;

            // The feedback number is the numeric value of the enum member.
            m_FeedbackNumber = (int)blockLogicError;

            m_HelpId = BlockLogicErrorConverter.GetString(blockLogicError);

            switch (blockLogicError)
            {
                // these messages reflect references only in body and decl -> assumed to be done explicitly
                case BlockLogicError.BL_LABEL_MISSING_DEFINITION:
                // These errors keep the caller's parameters unchanged, with no uid prepended.
                case BlockLogicError.BL_CALL_UPDATED:
                case BlockLogicError.BL_OBJECT_NOT_SUPPORTED_IN_PLC:
                case BlockLogicError.BL_ACCESS_VIOLATION_DB:
                case BlockLogicError.BL_LIBRARYVERSIONCONFLICT_EX:
                case BlockLogicError.BL_WiringIllegal:
                    m_Param = new object[param.Length];
                    param.CopyTo(m_Param, 0);
                    break;
                default:
                    // All other errors get the uid at index 0 and the caller's parameters shifted
                    // by one, e.g. two params become three with the uid first.
                    m_Param = new object[param.Length + 1];
                    param.CopyTo(m_Param, 1);
                    // Formatting for these errors relies on the uid being the first parameter.
                    m_Param[0] = uid; // invariant about m_Param for displaying due to symbolic addressing
                    break;
            }

            if (!BlockLogicErrorConverter.TryGetMessageClass(blockLogicError, out MessageClass messageClass))
            {
                // Errors without a registered message class fall back to the default MessageClass
                // value.
                messageClass = default(MessageClass);
            }

            m_MessageClass = messageClass;
        }

        /// <summary>
        /// The help id of the error
        /// </summary>
        public string HelpId
        {
            get
            {
                return m_HelpId;
            }
        }

        /// <summary>
        /// The feedback number of the error
        /// </summary>
        public int FeedbackNumber
        {
            get
            {
                return m_FeedbackNumber;
            }
        }

        /// <summary>
        /// The block logic error
        /// more precise specification of the error by auxiliary (to allow generic specification )
        /// -> foundation for independent processing
        /// </summary>
        public BlockLogicError BlockLogicError
        {
            get
            {
                return m_BlockLogicError;
            }
        }

        /// <summary>
        /// Gets the MessageClass of the message.
        /// </summary>
        /// <value>
        /// The <see cref="MessageClass" /> of the message.
        /// </value>
        public MessageClass MessageClass
        {
            get
            {
                return m_MessageClass;
            }
        }

        /// <summary>
        /// The formatting parameters
        /// </summary>
        public object[] Params
        {
            get
            {
                return m_Param;
            }
        }

        /// <summary>
        /// Service id for the feedback
        /// let Feedback want to know about it for enabling showing lookup info; decoupled
        /// </summary>
        public string ServiceId { get { return "FeedbackBlocklogic"; } }

        /// <summary>
        /// UId of corresponding block
        /// If no UId was given explicitly, the UId is taken from Params [0]
        /// </summary>
        public int UId
        {
            get
            {
                // A uid set explicitly, whether in the constructor or through the setter, takes
                // precedence over the parameters.
                if (this.m_Uid != 0)
                {
                    return this.m_Uid;
                }

                // A default-constructed struct has a null parameter array, so it is checked before
                // indexing.
                if (this.m_Param != null && this.m_Param.Length > 0)
                {
                    // The parsed value is cached in m_Uid, so later reads return it directly; the
                    // getter therefore mutates the struct.
                    if (int.TryParse(this.m_Param[0].ToString(), out this.m_Uid))
                    {
                        return this.m_Uid;
                    }
                }

                // A value of 0 means that no uid could be determined.
                return 0;
            }
            set
            {
                this.m_Uid = value;
            }
        }

        /// <summary>
        /// Gets or sets the net id.
        /// </summary>
        /// <value>
        /// The net id.
        /// </value>
        public int NetId { get => m_NetId; set => m_NetId = value; }

        private int m_Uid;
        private object[] m_Param;
        private string m_HelpId;
        private int m_FeedbackNumber;
        private BlockLogicError m_BlockLogicError;
        private MessageClass m_MessageClass;
        /// <summary>
        /// This field holds the NetId of this ErrorInfo only; -1 is the starting value set by the
        /// constructor.
        /// </summary>
        private int m_NetId;
    }
}
