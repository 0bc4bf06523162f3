/*
 * Builds a check-and-repair manager for one consistency run. The supplied message provider and log
 * service are wrapped in a logger that carries the repair flag, and that logger is paired with a
 * make-sequence step and a make-level propagation step, run in that order. The factory also acts
 * as the sequence step's service and supplies the make internal service, which it resolves lazily
 * from the working context.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Make.DOLInternal.CheckAndRepair;
using Siemens.Welrator.PlcLanguages.Consistency;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.Make.DOL.CheckAndRepair
{
	class MakeCheckAndRepairManagerFactory : IMakeCheckAndRepairManagerFactory,
		MakeSequenceCheckAndRepair.IService
	{
		public MakeCheckAndRepairManagerFactory ( IWorkingContext workingContext )
		{
			m_WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
		}

		/// <summary>
		/// Resolved on first access and then cached; a null result is not cached, so the lookup
		/// runs again on the next access.
		/// </summary>
		public IMakeInternal MakeInternal =>
			m_MakeInternal ?? ( m_MakeInternal =
				WorkingContextExtensionFacade.Instance.GetCommonService<IMakeInternal>(m_WorkingContext) );

		IMakeCheckAndRepairManager IMakeCheckAndRepairManagerFactory.
			CreateMakeCheckAndRepairManager ( IConsistencyMessageProvider consistencyMessageProvider,
			ICheckConsistencyLogger checkConsistencyLogger, bool isRepairRequired )
		{
			if ( consistencyMessageProvider is null )
			{
				throw new ArgumentNullException ( nameof (consistencyMessageProvider) );
			}

			if ( checkConsistencyLogger is null )
			{
				throw new ArgumentNullException ( nameof(checkConsistencyLogger));
			}

			var makeCheckAndRepairLogger = new MakeCheckAndRepairLogger ( consistencyMessageProvider,
				checkConsistencyLogger, isRepairRequired );

			// The list order is the run order in the manager. The sequence step reads MakeInternal
			// in its constructor, so a service that cannot be resolved makes creation throw
			// ArgumentNullException.
			var makeCheckAndRepairs = new List<IMakeCheckAndRepair> ()
			{
				new MakeSequenceCheckAndRepair ( this ),
				new MakeLevelPropagatorCheckAndRepair()
			};

			return new MakeCheckAndRepairManager ( makeCheckAndRepairs, makeCheckAndRepairLogger );
		}

		private readonly IWorkingContext m_WorkingContext;
		private IMakeInternal m_MakeInternal;
	}
}
