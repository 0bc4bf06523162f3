using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    /// <summary>
    /// Class representing an exception as thrown and handled by class GenerateSource
    /// </summary>
    [Serializable]
    class GenerateSourceException : Exception
    {
        private readonly ErrorID m_ErrorId;
        private readonly MultilingualText[] m_MessageParameters;

        #region Constructor/Destuctor

        /// <summary>
        /// ConstructOR to create a GenerateSourceException for the given message
        /// </summary>
        public GenerateSourceException(ErrorID errorId)
        {
            m_ErrorId = errorId;
        }


        /// <summary>
        /// Constructor to create a GenerateSourceException for the given message and message parameters
        /// </summary>
        public GenerateSourceException(ErrorID errorId, params MultilingualText[] messageParameters)
        {
            m_ErrorId = errorId;
            // With params, a call that lists no texts stores an empty array, not null.
            m_MessageParameters = messageParameters;
        }


        /// <summary>
        /// Passes an empty base message; the error ID and the inner exception carry the details.
        /// </summary>
        public GenerateSourceException(ErrorID errorId, Exception innerException) : base(string.Empty, innerException)
        {
            m_ErrorId = errorId;
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        protected GenerateSourceException( SerializationInfo info, StreamingContext context ) : base(info, context)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Get the error ID
        /// </summary>
        public ErrorID ErrorID
        {
            get
            {
                return m_ErrorId;
            }
        }

        /// <summary>
        /// Enumerator for iteration over all message parameters
        /// </summary>
        public IEnumerable<MultilingualText> MessageParameters
        {
            get
            {
                // Null when built without parameters or with an explicit null array; callers then
                // get an empty sequence instead of an exception.
                if (m_MessageParameters == null)
                {
                    yield break;
                }
                // The array is kept by reference, so later changes to a caller's array show
                // through here.
                foreach (MultilingualText messageParameter in m_MessageParameters)
                {
                    yield return messageParameter;
                }
            }
        }
        #endregion
    }
}
