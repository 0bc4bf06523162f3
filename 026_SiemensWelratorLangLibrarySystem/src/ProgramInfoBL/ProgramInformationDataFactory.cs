using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.BlockInterface;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.ProgramInfoBL
{
    /// <summary>
    /// BL factory for optimizing the PropertyContainer.
    /// </summary>
    internal sealed class ProgramInformationDataFactory : DlcBase, IBusinessLogicObjectFactory, ICreateHook, ICoreHook, ICopyHook, IProgramInformationDataFactory
    {
        /// <summary>
        /// Caches per controller target whether program information exists; entries stay until the
        /// target is exchanged or deleted, so a stale value is served until one of those
        /// notifications removes it.
        /// </summary>
        private readonly PEDictionary<ICoreObject, bool> m_ControllerTargetProgInfoAvailableHt = new PEDictionary<ICoreObject, bool>();

        /// <summary>
        /// Checks if there is data for the specified PLC Controller Target object - related to pure ProgramInformationData (FB/FC/UDT) and AssignedLibraries - else data isn't available 
        /// </summary>
        /// <param name="controllerTarget">A PLC Controller Target object.</param>
        /// <returns>A bool.</returns>
        public bool ProgramInformationDataIsAvailable(ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }
            // Targets outside offline scope always report false and are never written to the
            // cache.
            if (PlcLibUtils.IsScopeNotOffline(controllerTarget))
            {
                return false;
            }
            bool programInfoIsAvailable;
            if (m_ControllerTargetProgInfoAvailableHt.TryGetValue(controllerTarget, out programInfoIsAvailable))
            {
                return programInfoIsAvailable;
            }
            // Outside the TIA environment the data is assumed to exist without looking up the
            // program information object.
            programInfoIsAvailable = true;
            if (controllerTarget.Context.EnvironmentType == EnvironmentType.TIA)
            {
                ICoreObject programInformationRoot = ProgramInformation.TryGetProgramInformationObject(controllerTarget);
                programInfoIsAvailable = programInformationRoot != null;
            }
            // Add, not an indexer set: the earlier TryGetValue guarantees the key is absent here.
            m_ControllerTargetProgInfoAvailableHt.Add(controllerTarget, programInfoIsAvailable);
            return programInfoIsAvailable;
        }

        private void DeletePLCFromStorage(ICoreObject controllerTarget)
        {
            m_ControllerTargetProgInfoAvailableHt.Remove(controllerTarget);
        }

        /// <summary>
        /// Callback method called by the MDDService, when the valueability of a controller target has changed.
        /// </summary>
        public void PLCExchangedEvent(ICoreObject controllerTarget)
        {
            DeletePLCFromStorage(controllerTarget);
        }

        /// <summary>
        /// Callback method used to notify the database, that this PLC isn't available anymore.
        /// </summary>
        /// <param name="controllerTarget">PLC Controller Target object, that needs to be unregistered.</param>
        public void PLCDeletedNotification(ICoreObject controllerTarget)
        {
            DeletePLCFromStorage(controllerTarget);
        }

        /// <summary>
        /// Method used to create additional BL objects 
        /// </summary>
        /// <param name="coreObject">Related Core Object.</param>
        /// <param name="serviceCookie">Private parameter.</param>
        /// <returns>A new ProgramInformationDataBL object used for maintaining new PropertyContainer interface for all objects.</returns>
        public IBusinessLogicObject CreateBusinessLogicObject(ICoreObject coreObject, int serviceCookie)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }
            // Type references and deleted objects get no business logic object; callers must
            // handle a null result.
            if (coreObject.IsTRef || coreObject.IsDeleted)
            {
                return null;
            }
            return new ProgramInformationDataBL(coreObject, serviceCookie, this, WorkingContext);
        }

        #region ICreateHook Members

        void ICreateHook.OnCreate(ICoreObject createdObject, object customInitializer)
        {
            // Online copies skip data type re-initialization, and this check runs before the null
            // check, so a null object is accepted in that context.
            if (GlobalContext.CurrentContext == OperationContext.OnlineCopy)
            {
                return;
            }

            if (createdObject == null)
            {
                throw new ArgumentNullException("createdObject");
            }

            ReinitiliazeCommonDatatypes(createdObject);
        }

        #endregion

        #region ICopyHook Members

        void ICopyHook.OnCopy(Siemens.Automation.ObjectFrame.Meta.Action action, ICoreObject sourceObject, ICoreObject targetObject, ICopyContext copyContext)
        {
            if (copyContext == null)
            {
                throw new ArgumentNullException("copyContext");
            }
            if (sourceObject == null)
            {
                throw new ArgumentNullException("sourceObject");
            }
            if (targetObject == null)
            {
                throw new ArgumentNullException("targetObject");
            }
            // Only instance-scope copies clean up profiles and re-create data types; other scopes
            // leave the target untouched.
            if (copyContext.OperationScope != Scope.SCOPE_INSTANCE)
            {
                return;
            }

            // No clean up of profiles for Library Master Copy assign/unassign The Library Master Copy should still be showed as profile
            if (!copyContext.TargetParent.IsTypeOf(LibraryMasterCopyData.FullName))
            {
                IInstructionProfileService instructionProfileService = CoreExtensions.GetWorkingContext(targetObject).LoadDlc<IInstructionProfileService>("Siemens.Simatic.PlcLanguages.BlockLogic.InstructionProfileService");
                // The controller target is cleaned up only while an instruction profile is active.
                if (instructionProfileService.ActiveProfile != null)
                {
                    VELVOTROLibraryServicePrivate plcLibService = (VELVOTROLibraryServicePrivate)CoreExtensions.GetWorkingContext(targetObject).GetCommonService<VELVOTROLibraryServiceInternal>();
                    plcLibService.CleanupControllerTarget(targetObject.GetTarget());
                }
            }
            ReinitiliazeCommonDatatypes(targetObject);
        }

        /// <summary>
        /// Only 1500-scope targets re-create the project's common data types; a failed scope
        /// creation throws instead of leaving a partial state.
        /// </summary>
        private void ReinitiliazeCommonDatatypes(ICoreObject programInformationObject)
        {
            ITargetInfoContainer targetInfo = IecplUtilities.GetTargetInfo(programInformationObject);
            if (targetInfo != null && targetInfo.PlcScope == PlcScope.S71500)
            {
                IScopeManagement dataTypeService = WorkingContext.GetCommonService<IElementaryDataTypeService>() as IScopeManagement;
                if (dataTypeService == null)
                {
                    throw new BlockLogicException("Couldn't load scope management instance!");
                }

                if (!dataTypeService.CreateScopeInProject("S71500"))
                {
                    throw new BlockLogicException("Reinitialization of 1500 data types in project failed!");
                }
            }
        }

        #endregion        
    }
}
