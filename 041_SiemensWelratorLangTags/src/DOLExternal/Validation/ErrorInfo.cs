using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Tags.DOLExternal.Validation
{
    /// <summary>
    /// Data structure for error information due to a validation. 
    /// </summary>
    public struct ErrorInfo
    {
        #region C'tor

        /// <summary>
        /// Instantiates a new instance of <see cref="ErrorInfo"/>.
        /// </summary>
        /// <param name="error">The block-logic error code.</param>
        /// <param name="messageParameter">The message parameters.</param>
        /// <param name="messageType">The message type.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="messageParameter"/> is <see langword="null"/>.
        /// </exception>
        public ErrorInfo(BlockLogicError error, object[] messageParameter, MessageType messageType)
        {
            // The parameter array is stored as given, not copied, so changes the caller makes to
            // it later show through MessageParameter.
            if (messageParameter == null)
            {
                throw new ArgumentNullException(nameof(messageParameter));
            }
            this.BlockLogicError = error;
            this.MessageParameter = messageParameter;
            this.MessageType = messageType;
        }
        #endregion
        #region Public Properties

        /// <summary>
        /// Gets the message parameters.
        /// </summary>
        public object[] MessageParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the block-logic error code.
        /// </summary>
        public BlockLogicError BlockLogicError
        {
            get;
            private set;
        }
        
        /// <summary>
        /// Gets the message type.
        /// </summary>
        public MessageType MessageType
        {
            get;
            private set;
        }
        #endregion
    }
}
