/*
 * Abstract base for logic objects that act as by-copy instances of library types. It lazily
 * resolves a working context and the services reached through it. It limits deletion and
 * disconnection by controller-target support and gathers dependents from interface usages and
 * cross-references. To create a version, it copies the object and client-supplied extra objects
 * into the version object. Consistency checks record ErrorMessageId and MessageParameters as
 * shared state, and ReportErrorsIfAny later turns them into a UserException, so checks must run
 * before it.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.Core;
using Siemens.Automation.DomainServices.UI.CompileService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.LibraryTypes;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using IIECPLObject = Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject;
using ObjectProtection = Siemens.Automation.ObjectFrame.ProtectionMode;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    /// <summary>
    /// Base class for all IECPL logic objects (functions, blocks...) that shall act as instances for library types.
    /// </summary>
    public abstract class ByCopyInstanceLogicObject : ByCopyInstance, IConsistencyCheckable
	{
		#region C'tor / D'tor

		/// <summary>
		/// The facades are stored as given. No null check happens here, so a null facade fails only
		/// when a member first uses it.
		/// </summary>
		protected ByCopyInstanceLogicObject(ICoreObject coreObject, IIecplFacade iecplFacade, IConsistencyCheckHelper consistencyCheckHelper,
            ILibraryTypeHelperFacade libraryTypeHelperFacade)
            : base(coreObject)
		{
			IecplFacade = iecplFacade;
			ConsistencyCheckHelper = consistencyCheckHelper;
			LibraryTypeHelperFacade = libraryTypeHelperFacade;
		}

		#endregion

        #region Properties

		/// <summary>
		/// Resolved from the environment root's IWorkingContextProvider core service and cached. If
		/// no provider is found the property returns null, and the lookup is tried again on the
		/// next access.
		/// </summary>
		protected IWorkingContext WorkingContext
		{
			get
			{
                if (m_WorkingContext == null)
                {
                    var workingContextProvider = CoreObject.Context.Persistence.ProjectContext.EnvironmentRootObject.GetCoreService(typeof(IWorkingContextProvider)) as IWorkingContextProvider;
                    if (workingContextProvider != null)
                    {
                        m_WorkingContext = workingContextProvider.WorkingContext;
                    }
                }

                return m_WorkingContext;
			}
		}

		/// <summary>
		/// Fetched through WorkingContext on every access rather than cached.
		/// </summary>
		protected IFeedbackService FeedbackService
		{
			get { return WorkingContextExtensionFacade.Instance.GetCommonService<IFeedbackService>(WorkingContext); }
		}

		/// <summary>
		/// Resolved anew on each access from the current WorkingContext.
		/// </summary>
		protected ICommandProcessor CommandProcessor
		{
			get { return WorkingContextExtensionFacade.Instance.GetCommonService<ICommandProcessor>(WorkingContext); }
		}

		protected ICompileViewLogic CompileViewLogic
		{
			// Loaded by type name through LoadDlc and cached. Because of the null-coalescing
			// assignment, a null result is loaded again on the next access.
			get { return m_CompileViewLogic ?? (m_CompileViewLogic = WorkingContextExtensionFacade.Instance.LoadDlc<ICompileViewLogic>(WorkingContext, "Siemens.Automation.DomainServices.UI.CompileService.CompileViewLogic")); }
		}

		protected IFeedbackContext CompileOutputViewFeedbackContext
        {
			get
			{
				// Prefers the compile view's own feedback context and falls back to the feedback
				// service's default context. A null pair is looked up again next time.
				if (m_CompileOutputViewFeedbackContext == null)
				{
					m_CompileOutputViewFeedbackContext = CompileViewLogic.FeedbackContext;
					if (m_CompileOutputViewFeedbackContext == null)
					{
						m_CompileOutputViewFeedbackContext = FeedbackService.DefaultContext;
					}
				}

				return m_CompileOutputViewFeedbackContext;
			}
        }

		protected IList<IHandleClientSpecificObjects> ClientDlcsAddingDependencies
        {
			get
			{
				// The client DLC list is retrieved once for this CoreObject and then reused by
				// every later version creation.
				return m_ClientDlcsAddingDependencies ?? (m_ClientDlcsAddingDependencies = LibraryTypeHelperFacade.RetrieveClientDlcsAddingDependencies(CoreObject));
			}
        }

		protected IIecplFacade IecplFacade { get; }

        private IConsistencyCheckHelper ConsistencyCheckHelper { get; }

        protected ILibraryTypeHelperFacade LibraryTypeHelperFacade { get; }

        /// <summary>
        /// Set by the failing consistency checks and read by ReportErrorsIfAny. Successful checks
        /// leave earlier values untouched.
        /// </summary>
        protected IEnumerable<MultilingualText> MessageParameters { get; set; }

        /// <summary>
        /// The last failing check wins, because each failure overwrites this id. An empty or null
        /// value means ReportErrorsIfAny throws nothing.
        /// </summary>
        protected string ErrorMessageId { get; set; }
		#endregion

		#region Additional
		/// <summary>
		/// Supplies the flags that the CheckConsistency methods test, such as IsUpToDate,
		/// IsSupported and HasAccessToGlobalConstant.
		/// </summary>
		public abstract LibraryConformanceProviderBase LibraryConformanceProvider { get; }
	    
		protected bool IsOpennessMode
		{
			get { return OpnsStaticHelper.IsOpennessModeActive(WorkingContext); }
		}
		#endregion

		#region InstanceObject overrides

		/// <summary>
		/// Indirectly used when determining DLC CommandFacility state, see class "FolderDlc", method "DoIsReadOnly".
		/// </summary>
		public override bool GetCanDelete()
		{
			// This can only narrow the base answer. When the controller target exists but is
			// unsupported, the block is deletable only while that target itself is being deleted.
			// Example: base true, unsupported target, IsDeleting false gives false.
			bool result = base.GetCanDelete();

			if (result)
			{
				// If the controller target is not supported for library type handling the block remains deletable.
				ICoreObject controllerTarget = IecplFacade.GetControllerTarget(CoreObject);
				if (controllerTarget != null && !LibraryTypeHelperFacade.IsControllerTargetSupported(controllerTarget))
				{
					result = controllerTarget.IsDeleting;
				}
			}
			return result;
		}

		public override bool CanDisconnect()
		{
	    	// Disconnecting is allowed only when the base allows it and the helper facade supports
	    	// the block's controller target.
	    	bool result = base.CanDisconnect();

			if (result)
			{
				// If the controller target is not supported for library type handling the block can not be "by copy".
				var controllerTarget = IecplFacade.GetControllerTarget(CoreObject);
				result = LibraryTypeHelperFacade.IsControllerTargetSupported(controllerTarget);
			}

			return result;
		}

		/// <summary>
		/// Factory hook for the base class, so dependency lookup uses the by-copy provider with
		/// this object's helper facade.
		/// </summary>
		protected override IInstanceDependencyProvider CreateInstanceDependencyProvider()
		{
			return new ByCopyInstanceDependencyProvider(this, this.LibraryTypeHelperFacade);
		}

		protected override IEnumerable<IInstanceObject> PerformGetDependents()
		{
			// The hash set removes duplicates when several core objects map to the same instance
			// object.
			var dependents = new PEHashSet<IInstanceObject>();

			var dependentCoreObjects = new PEList<ICoreObject>();
			// Released library-type instances are matched through their library interface. Other
			// objects are matched through their plain interface.
			if (IecplLibraryTypeHelperInternal.IsReleasedLibraryTypeInstance(CoreObject))
			{
				dependentCoreObjects.AddRange(InterfaceModelHelper.EnumerateBlocksWhereLibraryInterfaceIsUsed(CoreObject));
			}
			else
			{
				dependentCoreObjects.AddRange(InterfaceModelHelper.EnumerateBlocksWhereInterfaceIsUsed(CoreObject));
			}

			// User data types skip the cross-reference scan. Only blocks can be used by calls and
			// instance DBs.
			if (!CoreObject.IsExactTypeOf(UserTypeData.TypeId))
			{
				IIdentManagerProgramXRef xRef = CoreObject.GetCommonService<IIdentManagerProgramXRef>();
				foreach (var xRefEntry in xRef.DetermineUsagesOfBlock(CoreObject))
				{
					// A null block logic counts as not a DB. Instance DBs of this block always
					// become dependents. Other usages qualify only if the helper facade finds a
					// link with idents relevant for library types.
					bool isThisInstanceDbInstance = xRefEntry.GetBlockBL()?.Language == Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.DB;
					if (isThisInstanceDbInstance && !dependentCoreObjects.Contains(xRefEntry))
					{
						dependentCoreObjects.Add(xRefEntry);
					}
					else if (LibraryTypeHelperFacade.IsSourceLinkedToTargetWithIdentsRelevantForLibraryTypeHandling(xRefEntry, CoreObject))
					{
						if (!dependentCoreObjects.Contains(xRefEntry))
						{
							dependentCoreObjects.Add(xRefEntry);
						}
					}
				}
			}

            // Core objects with no by-copy instance object are dropped silently.
            dependentCoreObjects.ForEach(dependentCoreObject =>
            {
                IByCopyInstanceObject libraryTypeObject = IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject(dependentCoreObject);
                if (libraryTypeObject != null)
                {
                    dependents.Add(libraryTypeObject);
                }
            });

			return dependents;
		}

		protected override IBatch<IByCopyInstanceObject> CreatePreparationBatch(IEnumerable<IByCopyInstanceObject> instances)
		{
			// CommandProcessor, CompileViewLogic and the feedback context are resolved from the
			// working context at this point and handed to the batch.
			var nameText = MultilingualTextFactory.CreateStringBased("Prepare this instance and its dependencies prior to type creation");
			var batch = new ByCopyPrepareInstancesBatch(instances, nameText, CommandProcessor, CompileViewLogic, CompileOutputViewFeedbackContext, FeedbackService, ConsistencyCheckHelper);

			return batch;
		}

		/// <summary>
		/// The subclass hook runs only after the base preparation has succeeded, and in Prepare
		/// mode.
		/// </summary>
		protected override bool PerformPrepare()
		{
			bool result = base.PerformPrepare();
			if (result)
			{
				result = DoPerformPrepare(ConsistencyCheckMode.Prepare);
			}

			return result;
		}

		/// <summary>
		/// The default accepts everything. Overrides run the mode-specific CheckConsistency
		/// methods.
		/// </summary>
		protected virtual bool DoPerformPrepare(ConsistencyCheckMode consistencyCheckMode)
		{
			return true;
		}

		/// <summary>
		/// The checks run in order: base, then enabled core type, then not derived from system. Any
		/// false skips the rest.
		/// </summary>
		protected override bool PerformCanCreateVersion()
		{
			bool result = base.PerformCanCreateVersion();
			if (result)
			{
				result = LibraryTypeHelperFacade.EnabledCoreObjectType(this.CoreObject);
			}
            if (result)
            {
                result = !LibraryTypeHelperFacade.IsDerivedFromSystem(this.CoreObject);
            }
            return result;
		}

		protected override void PerformDisconnect()
		{
			// Build state is changed first: make-block is switched off and the load-relevant
			// timestamp is triggered. Then the interface is cut from its type library element.
			IIECPLObject iecplObj = IecplUtilities.GetIECPLObject(CoreObject);
			iecplObj.BuildInfo.SetMakeBlock(false);
			LibraryTypeHelperFacade.TriggerLoadRelevantTimeStampOnCoreObject(iecplObj);
			IBLBlockInterfaceInternal blockInterface = (IBLBlockInterfaceInternal)iecplObj.BlockInterface;
			blockInterface.DisconnectTypeLibraryElement();

			// Core text access rights are refreshed only after the base disconnect has finished.
			base.PerformDisconnect();
			((IUpdateAllCoreTextsAccessRights)iecplObj).UpdateAllCoreTextAccessRights();
		}

		protected override void PerformCreateVersionContent(IByCopyVersionObject versionObject)
        {
            // The IsInstanceOf link is removed for the copy and added again after CopyObjects
            // returns. If the copy throws, the link stays removed.
            CoreObject.RemoveLink(Siemens.Automation.ObjectFrame.CoreObject.IsInstanceOf, versionObject.CoreObject);

			// Visible parts are copied into the version object with parent hierarchy and can-hooks
			// enabled. This object is added first.
			ICopyParams copyMoveSet = new CopyParams(versionObject.CoreObject) { ParentHierarchy = true, InvokeCanHooks = true };
			copyMoveSet.Add(this.CoreObject, CoreLibraryObject.VisibleParts);

            IList<IHandleClientSpecificObjects> handledClientDlcsAddingDependencies = new List<IHandleClientSpecificObjects>();
            IGenericAttributeSet blockExpandoAttributes = versionObject.CoreObject.GetExpandoAttributes();
			// Responsible clients contribute extra objects and are remembered, so only they get
			// AfterCreateVersionContent.
			foreach (var clientDlcAddingDependencies in ClientDlcsAddingDependencies)
			{
				if (clientDlcAddingDependencies.IsResponsible(this.CoreObject))
				{
					handledClientDlcsAddingDependencies.Add(clientDlcAddingDependencies);
					GetAdditionalObjectsFromClient(copyMoveSet, clientDlcAddingDependencies);
				}
			}

			var lookupContainer = new CoreCopyLookupContainer();
			// This object is registered as the copy source in the lookup container used by
			// CopyObjects.
			lookupContainer.RegisterSource(this.CoreObject);

			copyMoveSet.SetCopyLookupContainer(lookupContainer);

			var newObjects = versionObject.CoreObject.Context.CopyObjects(copyMoveSet);

			CoreObject.AddLink(Siemens.Automation.ObjectFrame.CoreObject.IsInstanceOf, versionObject.CoreObject);

			// Index zero is taken as the copied instance because this object was the first entry
			// added to the copy set.
			var  visibleVersionPart = newObjects[0];
			foreach (var clientDlcAddingDependencies in handledClientDlcsAddingDependencies)
			{
				clientDlcAddingDependencies.AfterCreateVersionContent(visibleVersionPart);
			}
        }

        protected virtual void GetAdditionalObjectsFromClient(ICopyParams copyMoveSet, IHandleClientSpecificObjects clientDlcAddingDependencies)
        {
            // Throws if two clients return the same extra object. A null from the client adds
            // nothing.
            if (copyMoveSet == null)
            {
                throw new ArgumentNullException("copyMoveSet");
            }

			var additionalCoreObject = LibraryTypeHelperFacade.RetrieveAdditionalObjectFromClient(clientDlcAddingDependencies, CoreObject, AdditionalObjectsRetrivalMode.DuringReleaseForLibraryType);
            if (additionalCoreObject != null)
            {
                if (copyMoveSet.CopyObjectList.Contains(additionalCoreObject))
                {
                    throw new InvalidOperationException("Two DLCs returned the same additional objects!");
                }

                copyMoveSet.Add(additionalCoreObject, CoreLibraryObject.VisibleParts);
            }
        }

		/// <summary>
		/// The default is an empty name in message parameters. Subclasses return the block name.
		/// </summary>
		protected virtual string GetObjectName()
		{
			return String.Empty;
		}

        /// <summary>
        /// A public entry point that runs only the subclass checks for the given mode, without
        /// base.PerformPrepare.
        /// </summary>
        public bool PrepareInstance(ConsistencyCheckMode mode)
        {
            return DoPerformPrepare(mode);
        }

        /// <summary>
		/// Checks, if instance is up-to-date with respect to the library type version.
		/// </summary>
		/// <returns><c>true</c>, if is up-to-date</returns>
		protected bool CheckConsistency_IsUpToDate()
		{
			return LibraryConformanceProvider.IsUpToDate;
		}

        /// <summary>
        /// Checks, if the instance has enabled core object type.
        /// </summary>
        /// <returns><c>true</c>, if this instance object  has an enabled core object type</returns>
        protected bool CheckConsistency_HasEnabledCoreObjectType()
        {
            bool res = true;
			// Failure records the error id and one text parameter built from GetObjectName.
			if (!LibraryConformanceProvider.HasEnabledObjectType)
			{
				res = false;
				ErrorMessageId = "BL_LIBRARY_UTC_NOTENABLEDCORETYPE";

				string blockName = GetObjectName();
				MessageParameters = new MessageCellParameters(null, blockName).GetParameters().Select(i => (MultilingualText)i.ToString()).ToArray();
			}

			return res;
        }

		/// <summary>
		/// Checks, if the instance is supported.
		/// </summary>
		/// <returns><c>true</c>, if the instance object is supported</returns>
		protected bool CheckConsistency_IsSupported()
		{
			bool res = true;
			// Same pattern as the other checks: a false IsSupported sets the id and the name
			// parameter, and a true one changes nothing.
			if (!LibraryConformanceProvider.IsSupported)
			{
				res = false;
				ErrorMessageId = "BL_LIBRARY_UTC_NOTSUPPORTED";

				string blockName = GetObjectName();
				MessageParameters = new MessageCellParameters(null, blockName).GetParameters().Select(i => (MultilingualText)i.ToString()).ToArray();
			}

			return res;
		}

		/// <summary>
		/// Checks, if the instance is derived from system.
		/// </summary>
		/// <returns><c>true</c>, if the is not derived from system.</returns>
		protected bool CheckConsistency_IsDerivedFromSytem()
		{
			bool res = true;
			// The result is false when LibraryConformanceProvider.IsLibraryElement is true.
			if (LibraryConformanceProvider.IsLibraryElement)
			{
				res = false;
				ErrorMessageId = "BL_LIBRARY_UTC_DERIVEDFROMSYSTEM";

				string blockName = GetObjectName();
				MessageParameters = new MessageCellParameters(null, blockName).GetParameters().Select(i => (MultilingualText)i.ToString()).ToArray();
			}

			return res;
		}

		/// <summary>
        /// Checks, if instance has access to global constants.
        /// </summary>
        /// <returns><c>true</c>, if this instance does not access global constants</returns>
        protected bool CheckConsistency_HasAccessToGlobalConstant(ConsistencyCheckMode mode)
		{
			bool isConsistent = true;

			var messageId = string.Empty;
			var checkMessageId = string.Empty;
			var errorId = string.Empty;
			// Direct access takes precedence over interface or indirect body access. With neither,
			// no dialog is shown and the result is true.
			if (LibraryConformanceProvider.HasAccessToGlobalConstant)
			{
				messageId = "BL_LIBRARY_UTC_ACCESSTOCONSTANTS_WARNING";
				checkMessageId = "BL_LIBRARY_UTC_ACCESSTOCONSTANTS_CHECK_WARNING";
				errorId = "BL_LIBRARY_UTC_ACCESSTOCONSTANTS_ERROR";
			}
			else if (LibraryConformanceProvider.HasAccessToGlobalConstantInInterface || LibraryConformanceProvider.HasIndirectAccessToGlobalConstantInBody)
			{
				messageId = "BL_LIBRARY_UTC_ACCESSTOCONSTANTS_EXTERNAL_WARNING";
				checkMessageId = "BL_LIBRARY_UTC_ACCESSTOCONSTANTS_EXTERNAL_CHECK_WARNING";
				errorId = "BL_LIBRARY_UTC_ACCESSTOCONSTANTS_EXTERNAL_ERROR";
			}

			if (!string.IsNullOrEmpty(messageId))
			{
				isConsistent = ShowConsistencyCheckDialog(mode, messageId, checkMessageId, errorId);
			}

			return isConsistent;
		}


		/// <summary>
		/// Checks, if block has dependencies which are in a version definition (do not have a new version) and the version definition CPL has structural changes.
		/// If true, a warning is shown in release mode.
		/// </summary>
		/// <returns>True, if not dependencies with structural changes found. False otherwise</returns>
		protected bool CheckConsistency_HasDependenciesWithStructuralChanges()
		{
			// Feedback messages are logged only when the release check fails.
			var releaseCheck = new InterfaceModelHelper.TypeLibraryReleaseCheck(CoreObject, FeedbackService);
			bool canRelease = releaseCheck.CanReleaseTypeLibraryElement();

			if (canRelease)
			{
				return true;
			}

			releaseCheck.LogFeedbackMesssages();
			return false;
		}

		#region Helper

		private string DeterminePathToRootFolder(ICoreObject coreObject)
		{
			// Prepends parent folder names, separated by backslashes, until a non-folder, null or
			// the root folder is reached. Example: block B in F2 inside F1 inside the root gives
			// F1\F2\B.
			var path = coreObject.GetName();

			var controllerTarget = IecplFacade.GetControllerTarget(coreObject);
			var rootFolder = (ICoreObject)LibraryTypeHelperFacade.FindAppropriateRootFolder(controllerTarget, coreObject);
			for (ICoreObject current = coreObject.GetParent();
				current != null && current.IsTypeOf(Automation.DomainModel.FolderData.FullName) && current != rootFolder;
				current = current.GetParent())
			{
				path = current.GetName() + "\\" + path;
			}

			return path;
		}

		#endregion

		protected override bool IsInstanceCompatible(IVersionObject previousVersionObject)
		{
			// Compatible means this object's fingerprint matches the main visible part of the
			// previous version.
			var previousCoreObject = previousVersionObject.CoreObject.GetMainVisiblePartOfVersionCoreObject();

			return this.CoreObject.CompareFingerprint(previousCoreObject);
		}

        /// <summary>
        /// Show consistency check message box.
        /// </summary>
        /// <param name="mode">The consistency check mode</param>
        /// <param name="warningMessageId">The warning message id</param>
        /// <param name="checkWarningMessageId">The check warning message id</param>
        /// <param name="errorMessageId">The error message id</param>
        /// <returns><c>true</c>, if there was no check and after a check an warning has been occurred</returns>
        protected bool ShowConsistencyCheckDialog(ConsistencyCheckMode mode, string warningMessageId, string checkWarningMessageId, string errorMessageId)
        {
            // The message cell is discarded and only the consistency flag is returned.
            bool isConsistent = true;
            IMessageCell feedback = GetFeedbackMessage(mode, warningMessageId, checkWarningMessageId, errorMessageId, out isConsistent);

            return isConsistent;
        }

        /// <summary>
        /// Validate the consistency check message box.
        /// </summary>
        /// <param name="mode">The consistency check mode</param>
        /// <param name="warningMessageId">The warning message id</param>
        /// <param name="checkWarningMessageId">The check warning message id</param>
        /// <param name="errorMessageId">The error message id</param>
        /// <param name="isConsistent">Indicate that the data is consistent when there was no proof or the user has clicked 'ok' in the dialog</param>
        /// <returns>The message cell. Can be null when there is no feedback message logged</returns>
        protected IMessageCell GetFeedbackMessage(ConsistencyCheckMode mode, string warningMessageId, string checkWarningMessageId, string errorMessageId, out bool isConsistent)
		{
			// Protected objects fail silently with the error id set. Openness mode clears
			// ErrorMessageId, dropping ids from earlier checks, and passes. Otherwise a warning is
			// logged unless suppressed. A suppressed warning returns null and passes.
			IMessageCell feedback = null;
			isConsistent = true;
			string blockName = GetObjectName();
			var coreAttributes = CoreObject.GetCoreAttributes();		
			
			//In OM we always want to keep checks silent for writeprotected objects
			if (coreAttributes.Protection >= ObjectProtection.ReadWriteProtected)
			{
				isConsistent = false;
				ErrorMessageId = errorMessageId;
				MessageParameters = new MessageCellParameters(null, blockName).GetParameters().Select(i => (MultilingualText)i.ToString()).ToArray();
			}			
			//Overriding checks that otherwise handled by messagebox
			else if (IsOpennessMode)
			{
				ErrorMessageId = string.Empty;
  			}
			else if (!FeedbackService.GetDoNotShowAgainState(new FeedbackId("FeedbackBlocklogic", warningMessageId)))
			{
			    // Prepare and PrepareFailure show warningMessageId, and every other mode shows
			    // checkWarningMessageId. The do-not-show-again state is always keyed by
			    // warningMessageId.
			    feedback = (mode == ConsistencyCheckMode.Prepare || mode == ConsistencyCheckMode.PrepareFailure) ? FeedbackService.DefaultContext.Log("FeedbackBlocklogic", warningMessageId,
					DisplayStrategy.WarningAndCheckbox, new MessageCellParameters(null, blockName)) : FeedbackService.DefaultContext.Log("FeedbackBlocklogic", checkWarningMessageId, DisplayStrategy.WarningAndCheckbox, new MessageCellParameters(null, blockName));
				// Answering No fails the check. Any other answer passes and stores the
				// do-not-show-again choice if the checkbox is ticked.
				if (feedback.ConfirmationResult == Siemens.Automation.CommonServices.FeedbackService.ConfirmationResult.No)
				{
					isConsistent = false;
				}
				else if (FeedbackService.MessageBoxObject.CheckboxValue)
				{
					FeedbackService.AddDoNotShowAgainEntry(new FeedbackId("FeedbackBlocklogic", warningMessageId));
				}
			}

			return feedback;
		}

		/// <summary>
        /// Checks if the version has the same namespace as the type.
		/// </summary>
		/// <returns><c>true</c>, if namespaces are the same.</returns>
		protected bool CheckConsistency_VersionHasSameNamespacesAsOfTheType()
		{
			bool res = true;
			// On a namespace mismatch MessageParameters is set to null, so ReportErrorsIfAny
			// passes null parameters through the null-conditional call.
			if (this.LibraryConformanceProvider.HasDifferentNamespaceThanTheType)
            {
                //block is inconsistent, we cannot create new version
				ErrorMessageId = "ReleaseOfNewVersionFailed";
				MessageParameters = null;

				res = false;
			}

			return res;
		}

		/// <summary>
		/// Throws a user exception for the detected inconsistency, if any.
		/// </summary>
		protected void ReportErrorsIfAny()
		{
			// Throws only when a check left a non-empty id. The exception carries the latest
			// parameters.
			if (!string.IsNullOrEmpty(ErrorMessageId))
			{
				throw new UserException("FeedbackBlocklogic", ErrorMessageId, MessageParameters?.ToArray());
			}
		}

		#endregion

		#region Member
		/// <summary>
		/// Backing fields for the lazily resolved properties. They stay null until first successful
		/// resolution.
		/// </summary>
		private IWorkingContext m_WorkingContext;
		private ICompileViewLogic m_CompileViewLogic;
		private IFeedbackContext m_CompileOutputViewFeedbackContext;
		private IList<IHandleClientSpecificObjects> m_ClientDlcsAddingDependencies;
		#endregion

	}
}
