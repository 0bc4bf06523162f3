/*
 * Runs every configured make check-and-repair step against one core object, hands each step the
 * same logger, and reports true only if every step returned true.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Make.DOLInternal.CheckAndRepair;

namespace Siemens.Welrator.Lang.Make.DOL.CheckAndRepair
{
	class MakeCheckAndRepairManager : IMakeCheckAndRepairManager
	{
		public MakeCheckAndRepairManager ( IEnumerable<IMakeCheckAndRepair> makeCheckAndRepairs,
			IMakeCheckAndRepairLogger makeCheckAndRepairLogger )
		{
			m_MakeCheckAndRepairs = makeCheckAndRepairs
				?? throw new ArgumentNullException ( nameof(makeCheckAndRepairs) );

			m_MakeCheckAndRepairLogger = makeCheckAndRepairLogger
				?? throw new ArgumentNullException ( nameof ( makeCheckAndRepairLogger ) );
		}

		bool IMakeCheckAndRepairManager.RunCheckAndRepair ( ICoreObject coreObject,
			bool repair )
		{
			if ( coreObject is null )
			{
				throw new ArgumentNullException ( nameof ( coreObject ) );
			}

			bool result = true;
			foreach ( var check in m_MakeCheckAndRepairs )
			{
				// The non-short-circuit &= makes every step run, log and possibly repair even
				// after an earlier step failed; for example, results true, false, true give false.
				result &= check.CheckAndRepair ( coreObject, repair, m_MakeCheckAndRepairLogger );
			}

			return result;
		}

		/// <summary>
		/// Stored as given and enumerated again on each RunCheckAndRepair call.
		/// </summary>
		private readonly IEnumerable<IMakeCheckAndRepair> m_MakeCheckAndRepairs;
		private readonly IMakeCheckAndRepairLogger m_MakeCheckAndRepairLogger;
	}
}
