/*
 * Copies a data block's start values or snapshot values into the actual values held on the online
 * controller. Each public method checks its preconditions in order and returns an
 * ActualValuesLoadDetails carrying the error code of the first check that fails. Unless the caller
 * passes false, it then asks the user to confirm through a message box. Both methods end in
 * WriteBinaryToActualValues, which resolves the online counterpart of the declaration's target and
 * writes through a service loaded by name. Expected failures come back as error codes rather than
 * exceptions.
 */
using System;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Definitions;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.FeedbackService;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.BlockInterface;
using Siemens.Welrator.Lang.Commons.Facilities;
using Siemens.Welrator.Lang.Online;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockInterface.Std;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.DataAccess;

namespace Siemens.Welrator.Lang.BlockInterface.Online
{
    internal class ActualValuesLoader : IActualValuesLoader
    {
        private IDeclaration m_Declaration;
		/// <summary>
		/// The feedback wrapper is bound to the declaration's working context and used here only
		/// for the confirmation prompts.
		/// </summary>
		private BlockInterfaceFeedback m_BlockInterfaceFeedback;

		public ActualValuesLoader(IDeclaration decl)
        {
            // This check runs before the next line dereferences decl.WorkingContext, so a null
            // argument raises ArgumentNullException instead of a null reference error.
            m_Declaration = decl ?? throw new ArgumentNullException("decl");
			m_BlockInterfaceFeedback = new BlockInterfaceFeedback(decl.WorkingContext);
		}

        /// <summary>
        /// The checks run in this order: missing source block, no start values, null binary, then
        /// refusal by the user. The controller's online state is only tested afterwards, so a user
        /// can confirm and still get ControllerNotOnline.
        /// </summary>
        public ActualValuesLoadDetails LoadAllStartValuesToActualValues(bool askForConfirmation = true)
        {
            IValuePartManager valuePartManager = m_Declaration.ValueAccess;

            if (m_Declaration.IsInstanceDB &&
                Utilities.GetSourceDeclaration(m_Declaration) == null)
            {
                // we need to have the declaration from fb
                return new ActualValuesLoadDetails(ActualValuesLoadErrors.MissingSourceBlock);
            }

            if (!valuePartManager.CanProvideOnlineBinary())
            {
                // we have no start values
                return new ActualValuesLoadDetails(ActualValuesLoadErrors.NoStartValues);
            }

            // CanProvideOnlineBinary returning true does not rule out a null binary, which gets
            // its own NoOnlineBinary code.
            OnlineBinary binary = valuePartManager.GetOnlineBinary();
            if (binary == null)
            {
                return new ActualValuesLoadDetails(ActualValuesLoadErrors.NoOnlineBinary);
            }

            if (askForConfirmation)
            {
                // ask if we can overwrite the online values with the start values
                IMessageCell cell = m_BlockInterfaceFeedback.LogMessageBox("MsgOverwriteOnlineValuesWithStartValues", "MsgOverwriteOnlineValuesWithStartValues_Title");
                // Any confirmation result other than Yes counts as a refusal and returns FromUser.
                if (cell.ConfirmationResult != ConfirmationResult.Yes)
                {
                    return new ActualValuesLoadDetails(ActualValuesLoadErrors.FromUser);
                }
            }

			ICoreObject target = m_Declaration.Target;
			return WriteBinaryToActualValues(target, m_Declaration.CoreObject, binary);
		}

        /// <summary>
        /// An unavailable snapshot reports NoStartValues, the same code as missing start values.
        /// There is no instance-DB source check here.
        /// </summary>
        public ActualValuesLoadDetails LoadAllSnapshotValuesToActualValues(bool askForConfirmation = true)
        {
			SnapshotDataProvider provider = (SnapshotDataProvider)m_Declaration.StorageManager.GetSnapshotValueProvider();

            // The out value is discarded; only the returned boolean decides whether loading
            // continues.
            if (!provider.CanProvideOnlineBinary(out _))
            {
                // we have no snapshot values
                return new ActualValuesLoadDetails(ActualValuesLoadErrors.NoStartValues);
            }

            if (askForConfirmation)
            {
                // ask if we can overwrite the online values with the snapshot values
                IMessageCell cell = m_BlockInterfaceFeedback.LogMessageBox("MsgOverwriteOnlineValuesWithSnapshotValues", "MsgOverwriteOnlineValuesWithSnapshotValues_Title");
                if (cell.ConfirmationResult != ConfirmationResult.Yes)
                {
                    return new ActualValuesLoadDetails(ActualValuesLoadErrors.FromUser);
                }
            }

			ICoreObject target = m_Declaration.Target;
			return WriteBinaryToActualValues(target, m_Declaration.CoreObject, provider.GetOnlineBinary());
		}

		private ActualValuesLoadDetails WriteBinaryToActualValues(ICoreObject controllerTarget, ICoreObject db, OnlineBinary binary)
		{
			ICoreObject onlineTarget = GetOnlineControllerTarget(controllerTarget);
			if (onlineTarget == null)
			{
				return new ActualValuesLoadDetails(ActualValuesLoadErrors.ControllerNotOnline);
			}

			// The modification service is looked up by its string id in the controller's working
			// context and cast. Its result is returned unchanged.
			IOnlineDbValuesModifyer actualValueModifyer = (IOnlineDbValuesModifyer)controllerTarget.GetWorkingContext().DlcManager.Load("PlcLanguages.BlockLogic.OnlineBlockModificationService");
			return actualValueModifyer.WriteActualValuesToDb(onlineTarget, binary, db);
		}

		/// <summary>
		/// Returns null unless the target is Online; any other state, such as
		/// ConnectedWithConflict, leads to ControllerNotOnline. A target that is already the online
		/// controller is returned as is.
		/// </summary>
		private static ICoreObject GetOnlineControllerTarget(ICoreObject controllerTarget)
		{
			ISplOnlineService onlineService = controllerTarget.GetCommonService<ISplOnlineService>();
			TargetOnlineState onlineState = onlineService.GetOnlineState(controllerTarget);
			if (onlineState != TargetOnlineState.Online)
			{
				return null;
			}

			if (onlineService.IsOnlineController(controllerTarget))
			{
				return controllerTarget;
			}

			// NormalOnlineMode finds an existing online object without creating one;
			// CreateIfNotOnline is the creating mode. A null result here also ends in
			// ControllerNotOnline.
			return onlineService.GetOnlineObject(controllerTarget, false, OnlineCreateMode.NormalOnlineMode);
		}
	}
}
