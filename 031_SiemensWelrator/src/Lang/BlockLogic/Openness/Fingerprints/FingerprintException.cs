/*
 * Carries a fingerprint error code and the name of the affected object, and turns them into an
 * error CommandResult whose UserException is picked by that code.
 */
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;

using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.BlockLogic.Openness.Fingerprints
{
	[Serializable]
	internal class FingerprintException : Exception
	{
		/// <summary>
		/// The service ID and message ID together choose the user-facing text; the object name is
		/// the only argument passed to it.
		/// </summary>
		private static readonly string s_ServiceId = "FeedbackOpenness";
		private static readonly string s_MessageId_NotConsistentBlock = "Opns_Fbk_Fingerprints_NotConsistentBlock";
		private static readonly string s_MessageId_InvalidFingerprints = "Opns_Fbk_Fingerprints_Invalid";
        
        /// <summary>
        /// The base constructor gets no message, so the details travel only in ErrorId and
        /// ObjectName.
        /// </summary>
        internal FingerprintException(ErrorId errorId, string objectName)
            :base()
        {
            ErrorId = errorId;
            ObjectName = objectName;
        }

        /// <summary>
        /// The error ID. For internal use only
        /// </summary>
        public ErrorId ErrorId { get; }

        public string ObjectName { get; }

		public CommandResult CreateCommandResult()
		{
			CommandResult cr = new CommandResult(CommandReturnCodes.Error);
			
			// Any other ErrorId falls through: the result still has the Error return code but no
			// Exception.
			switch (ErrorId)
			{
				case ErrorId.NotConsistent:
					cr.Exception = new UserException(s_ServiceId, s_MessageId_NotConsistentBlock,
												new MultilingualText[] { (MultilingualText)ObjectName });
					break;
				case ErrorId.NotValid:
					cr.Exception = new UserException(s_ServiceId, s_MessageId_InvalidFingerprints,
												new MultilingualText[] { (MultilingualText)ObjectName });
					break;
			}

			return cr;
		}

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        protected FingerprintException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
