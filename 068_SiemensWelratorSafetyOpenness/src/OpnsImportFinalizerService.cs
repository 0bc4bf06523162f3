/*
 * Runs only in Openness external-application mode, never during migration. Each import root object
 * that converts to a failsafe object first goes through the license check and the import checks,
 * and then through its update actions. Work runs item by item, so when a later root fails a check
 * and throws, the roots before it have already been updated.
 */
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DataExchange.Import;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.Openness.ObjectModel.DataExchange;
using Siemens.Automation.Openness.State;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Openness.Exceptions;

namespace Siemens.Welrator.Safety.Openness
{
	/// <summary>
	/// This service is executed as last step in an import process.
	/// At this point the original references are recovered in case a parameter has been changed.
	/// </summary>
	internal class OpnsImportFinalizerService : AbstractDlc, IImportFinalize
	{
		private OpnsImportFinalizerService()
		{
		}

		protected override void OnPostAttach()
		{
			// Both registrations are needed before Process runs, because it resolves IImportState
			// and the factory.
			Register<IImportState>("Siemens.Automation.Openness.ObjectModel.DataExchange.ImportState");
			Register<IOpennessFactory, OpennessFactory>();
		}

		public int Priority
		{
			get { return 300000; }
		}

		public void Process()
		{
			// Outside Openness mode the finalizer does nothing at all.
			if (!IsOpennessMode)
				return;

			var importState = Resolve<IImportState>();
			foreach (IBrowsable item in importState.RootObjects)
			{
				ExecuteImportChecks(item);
				ExecuteUpdate(item);
			}
		}

		private void ExecuteImportChecks(IBrowsable item)
		{
			if (TryGetFObject(item, out IFObject fObject) )
			{
				var factory = Resolve<IOpennessFactory>();

				//Check license
				if(factory.CheckForValidSafetyLicense(fObject).Any(t => !t.IsAllowed))
				{
					// The license is checked before the other import checks, so a block without a
					// license reports this exception even if the import checks would fail as well.
					throw new EngineeringMissingLicenceException();
				}

				//Executing specific checks for imports
				if (factory.CreateImportChecks(fObject).Any(t => !t.IsAllowed))
				{
					// Any single disallowed import check aborts the whole import with this user
					// exception.
					throw new FailsafeUserException("FeedbackSafetyTia", FeedbackMessage.OpnsSafetyObjectsCouldNotBeImported);
				}
			}
		}

		private void ExecuteUpdate(IBrowsable item)
		{
			if (TryGetFObject(item, out IFObject fObject))
			{
				// Update actions run only for failsafe objects, and only after ExecuteImportChecks
				// has passed for the same item.
				foreach (var actions in Resolve<IOpennessFactory>().CreateUpdateActions(fObject))
				{
					actions.DoUpdate();
				}
			}
		}

		private bool IsOpennessMode
		{
			get
			{
				IEngineeringState openessState = OpennessStateFactoryWrapper.GetInstance().CreateEngineeringStateInstance(WorkingContext, true);
				// Both conditions must hold: an external application is driving the engineering
				// session and migration is not in progress.
				return ! openessState.MigrationMode && openessState.ExternalApplicationMode ;
			}
		}


		private bool TryGetFObject(IBrowsable item, out IFObject fObject)
		{
			fObject = null;
			// Both steps must succeed; a browsable item that is neither a core object nor a
			// business-logic wrapper gives false.
			return TryGetCoreObject(item, out ICoreObject coreObject) && ((IAbstractFailsafeObjectFactory<ICoreObject>)FailsafeObjectFactory).TryCreate<IFObject>(coreObject, out fObject);
		}

		private bool TryGetCoreObject(IBrowsable item, out ICoreObject coreObject)
		{
			coreObject = item as ICoreObject;
			// A business-logic wrapper is replaced by its underlying CoreObject; a plain core
			// object is used directly.
			if (item is IBusinessLogicObject businessLogic)
			{
				coreObject = businessLogic.CoreObject;
			}

			return coreObject != null;
		}
	}
}
