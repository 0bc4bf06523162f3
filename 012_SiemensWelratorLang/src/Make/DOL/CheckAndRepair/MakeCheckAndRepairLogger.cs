/*
 * Turns findings from the make check-and-repair steps into consistency log entries by passing an
 * inconsistency type, a message context and message arguments to the base Log method. The context
 * chosen from the repair flag at construction is used only by the wrong-sequence entry; the two
 * make-level propagation entries each use a fixed context of their own.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Make.DOLInternal.CheckAndRepair;
using Siemens.Welrator.PlcLanguages.Consistency;

namespace Siemens.Welrator.Lang.Make.DOL.CheckAndRepair
{
	class MakeCheckAndRepairLogger : ConsistencyLoggerBase,
		IMakeCheckAndRepairLogger
	{
		public MakeCheckAndRepairLogger ( IConsistencyMessageProvider messageProvider,
			ICheckConsistencyLogger logService, bool repair )
			: base ( messageProvider, logService )
		{
			m_MessageContext = repair ? MessageContext.repair : MessageContext.check;
		}

		void IMakeCheckAndRepairLogger.LogWrongMakeSequence (
			ICoreObject checkObject, ICoreObject external )
		{
			// Arguments, in order: the checked object's make sequence ID string, the external
			// object's name and the external object's make sequence ID string.
			Log ( Div.Andvari.Log.InconsistencyType.error, m_MessageContext,
				MakeUtilities.GetMakeSeqIDString ( checkObject ),
				external.GetName (), MakeUtilities.GetMakeSeqIDString ( external ) );
		}

		void IMakeCheckAndRepairLogger.LogSuccessForMakeLevelPropagationRepair ( string coreObjectName )
		{
			Log ( Div.Andvari.Log.InconsistencyType.correction,
				MessageContext.repair, coreObjectName );
		}

		void IMakeCheckAndRepairLogger.LogErrorForMakeLevelPropagationCheck ( string coreObjectName )
		{
			// Uses the check context whatever repair flag the logger was built with.
			Log ( Div.Andvari.Log.InconsistencyType.correction,
				MessageContext.check, coreObjectName );
		}

		private readonly MessageContext m_MessageContext;
	}
}
