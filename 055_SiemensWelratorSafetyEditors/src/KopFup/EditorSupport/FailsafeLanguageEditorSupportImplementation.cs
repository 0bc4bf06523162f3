using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Editors.KopFup.ConnectionRules;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.PlcLanguages.TechnologicalService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Editors.KopFup.EditorSupport
{
    /// <summary>
    /// LanguageEditorSupport for Failsafe KOP and FUP editor
    /// </summary>
    internal class FailsafeLanguageEditorSupportImplementation : AbstractDlc, IServiceProvider, ILanguageEditorSupport
    {
        /// <summary>
        /// Enumeration describing the state of a runtime group (failsafe dependent or independent:  default is independent)
        /// </summary>
        private enum RuntimegroupState
        {
            /// <summary>
            /// Runtimegroup status is not determinable
            /// </summary>
            NotDeterminable = 0,

            /// <summary>
            /// Caller/Callee and InstanceDB is valid
            /// </summary>
            Valid,

            /// <summary>
            /// Caller/Callee or InstanceDB is invalid
            /// </summary>
            Invalid
        }

        #region - IComponentEditorServiceProvider
        /// <summary>
        /// Stays null until SetPropertyPageSupport is called with a non-null editor; while it is
        /// null, GetEditorOpenCmdInfos returns an empty list.
        /// </summary>
        private IPropertyPageSupport m_PropertyPageSupport;
        #endregion

        /// <summary>
        /// Resolved once in OnPostAttach, so the runtime group lookups depend on attach having run
        /// first.
        /// </summary>
        private IFailsafeData m_FailsafeData;

        #region - Constructors
        /// <summary>
        /// Hides the parameterless constructor.
        /// </summary>
        private FailsafeLanguageEditorSupportImplementation() : base()
        {
        }
        #endregion

        /// <summary>
        /// Resolved on every access rather than cached, so each online check goes through the
        /// registered service.
        /// </summary>
        private IFOnlineDlc FOnlineDlc
        {
            get
            {
                return Resolve<IFOnlineDlc>();
            }
        }

        #region - IClassFailsafeLanguageEditorSupportImplementation - Properties
        private IClassifier Classifier
        {
            get
            {
                return Resolve<IClassifier>();
            }
        }
        #endregion
        #region - ILanguageEditorSupport - Public interface methods
        /// <summary>
        /// Returns a collection with all infos about the required open commands for generic editors
        /// </summary>
        /// <param name="callee">the object for which to ask for cmds</param>
        /// <returns>the required cmds' infos</returns>
        List<IEditorOpenCmdInfo> ILanguageEditorSupport.GetEditorOpenCmdInfos(ICoreObject callee)
        {
            // An empty list means the generic editors offer no failsafe open command for this
            // callee.
            List<IEditorOpenCmdInfo> result = new List<IEditorOpenCmdInfo>();
            // The null check must come first because every later step dereferences
            // m_PropertyPageSupport. A command is offered only when the target classifies as
            // Siemens and the caller as Customer.
            if ((m_PropertyPageSupport != null)              // Note: m_PropertyPageSupport may not be null, otherwise EnvironmentWorkingContext has an other NullReference exception!
                && (Classifier.IsInDomain(m_PropertyPageSupport.EnvironmentTarget) == ClassifierResult.Siemens)
                && (Classifier.IsInDomain(m_PropertyPageSupport.EnvironmentCaller) == ClassifierResult.Customer))
            {
                // The out values are filled only on the Valid path and stay null or empty
                // otherwise.
                RuntimegroupState runtimeGroupState = DetermineRuntimeGroupState(callee, out string runtimeGroupName, out IFRuntimegroup runtimeGroupInfo);

                IEditorOpenCmdInfo openCmdInfo;
                // Only a fully valid runtime group passes its group and name on to the command
                // info.
                if (runtimeGroupState == RuntimegroupState.Valid)
                {
                    openCmdInfo = new FailsafeEditorOpenCmdInfo(GetCommandProcessor(m_PropertyPageSupport.EnvironmentWorkingContext), FailsafeObjectFactory, runtimeGroupInfo, runtimeGroupName, m_PropertyPageSupport.EnvironmentTarget);
                }
                else
                {
                    // In the other case the command info is built without a group, and the flag
                    // tells it whether the state was undeterminable or invalid.
                    openCmdInfo = new FailsafeEditorOpenCmdInfo(GetCommandProcessor(m_PropertyPageSupport.EnvironmentWorkingContext), FailsafeObjectFactory, m_PropertyPageSupport.EnvironmentTarget, (runtimeGroupState == RuntimegroupState.NotDeterminable));
                }
                result.Add(openCmdInfo);
            }

            return result;
        }

        /// <summary>
        /// Return the default property container
        /// </summary>
        IPropertyContainer ILanguageEditorSupport.GetPropertyContainer()
        {
            // No properties available yet, so no container is returned
            return null;
        }

        /// <summary>
        /// Set the editor
        /// </summary>
        void ILanguageEditorSupport.SetPropertyPageSupport(IPropertyPageSupport theEditor)
        {
            // A null editor is ignored, so an editor that was set earlier is kept rather than
            // cleared.
            if (theEditor == null) // Note:  If we are called with null and we have already assigned a value, this has to be handled separately!
            {
                return;
            }
            m_PropertyPageSupport = theEditor;
        }

        /// <summary>
        /// Get the command processor from the IWorkingContext
        /// </summary>
        private ICommandProcessor GetCommandProcessor(IWorkingContext workingContext)
        {
            // The cast assumes the loaded object implements ICommandProcessor; if it does not, an
            // InvalidCastException is thrown.
            return (ICommandProcessor) workingContext.DlcManager.Load(Dlcs.CommandProcessor, true);
        }

        /// <summary>
        /// Returns the name of the object type used for referencing the editor's properties inside the property view.
        /// See Siemens.Simatic.PlcLanguages.TechnologicalService.ILanguageEditorSupport for details.
        /// </summary>
        /// <remarks>This implementation returns String.Empty, because the class does not have any <see cref="Siemens.Simatic.Safety.Interface.GUIAPI.PropertySheetItem"/> objects.</remarks>
        string ILanguageEditorSupport.GetObjectTypeNameForPropertyTab()
        {
            // Returning an empty string means the editor has no property tab.
            return String.Empty;
        }
        #endregion

        #region - IServiceProvider - Public interface methods
        /// <summary>
        /// Called when a service queries for the object associated with this DLC.
        /// </summary>
        /// <param name="serviceType">Type of the service.</param>
        /// <returns>
        /// An object that implements the requested service.
        /// </returns>
        object IServiceProvider.GetService(Type serviceType)
        {
            // does the requested service type match the type of this object?
            return ((serviceType == typeof(ILanguageEditorSupport)) ? this : null);
        }
        #endregion

        #region - AbstractDlc - Overrides
        /// <summary>
        /// Hook method which is can be overridden by sub classes to implement post attach
        /// behavior.
        /// </summary>
        protected override void OnPostAttach()
        {
            // Register services
            Register<IClassifier>(Dlcs.FailsafeClassifierService);
            // These registrations must come before the Resolve below, because Resolve only finds
            // services that have been registered.
            Register<IFOnlineDlc>(Dlcs.FOnlineDlc);
            Register<IFailsafeData>(Dlcs.Failsafe);
            // Cached here because DetermineRuntimeGroupState reads it on every query.
            m_FailsafeData = Resolve<IFailsafeData>();
        }
        #endregion

        #region - IClassFailsafeLanguageEditorSupportImplementation - Algorithmisches Verhalten
        /// <summary>
        /// Determines the state of a failsafe runtimegroup
        /// </summary>
        /// <param name="callee">the callee of the instance blocks</param>
        /// <param name="runtimeGroupName">output variable for the runtimegroup's name</param>
        /// <param name="runtimeGroupInfo">output variable for the corresponding runtimegroup</param>
        /// <returns>the state of the runtimegroup</returns>
        private RuntimegroupState DetermineRuntimeGroupState(ICoreObject callee, out string runtimeGroupName, out IFRuntimegroup runtimeGroupInfo)
        {
            // The out parameters are set up front so that every early return leaves them defined.
            runtimeGroupInfo = null;
            runtimeGroupName = String.Empty;

            // Life list and card reader scopes are never matched against runtime groups.
            if (IsLifeListOrCardReader(m_PropertyPageSupport.EnvironmentTarget))
            {
                return RuntimegroupState.NotDeterminable;
            }

            // The runtime groups are always looked up on the offline CPU, even when the editor was
            // opened on the online one.
            IEnumerable<IFRuntimegroup> runtimegroups = m_FailsafeData.GetRuntimegroupInfos(GetOfflineTarget(m_PropertyPageSupport.EnvironmentTarget));

            // This occurs in partial projects
            if (runtimegroups == null)
            {
                return RuntimegroupState.NotDeterminable;
            }

            // A group whose caller and callee match but whose instance DB does not still sets the
            // out values, and the loop goes on. The name that is kept is the last such match.
            foreach (IFRuntimegroup runtimegroup in runtimegroups)
            {
                if (IsValidCaller(runtimegroup) && IsValidCallee(callee, runtimegroup))
                {
                    runtimeGroupName = runtimegroup.Name;
                    runtimeGroupInfo = runtimegroup;

                    // The first group that also matches the instance DB wins and ends the search.
                    if (IsValidInstanceDB(runtimegroup))
                    {
                        return RuntimegroupState.Valid;
                    }
                }
            }

            // When nothing matches on an online target, the result is reported as undeterminable
            // rather than invalid.
            if (IsOnlineTarget(m_PropertyPageSupport.EnvironmentTarget))
            {
                return RuntimegroupState.NotDeterminable;
            }

            return RuntimegroupState.Invalid;
        }

        /// <summary>
        /// Tests if the object targeting the cpu is the online one
        /// </summary>
        /// <param name="controllerTarget">the cpu</param>
        /// <returns>if the editor is opened via the online device it returns true otherwise false</returns>
        private bool IsOnlineTarget(ICoreObject controllerTarget)
        {
            return FOnlineDlc.GetOrCreateFailsafeOnlineService(controllerTarget).IsOnlineObject(controllerTarget);
        }

        /// <summary>
        /// Tests if the instance DB and the information hold by fRtgIfo matches
        /// </summary>
        /// <param name="fRtgIfo">the runtimegroup</param>
        /// <returns>true, if this instance DB is valid otherwise false</returns>
        private bool IsValidInstanceDB(IFRuntimegroup fRtgIfo)
        {
            // A missing instance DB, or one that cannot be turned into a block, counts as valid.
            // Only a readable DB with a different number fails.
            return ((m_PropertyPageSupport.EnvironmentInstDB == null) || !FailsafeObjectFactory.TryCreate(m_PropertyPageSupport.EnvironmentInstDB, out ICommonBlockBase instDB) ||
                (instDB.BlockNumber == fRtgIfo.MainBlocks.ProgramBlockIdbNumber));
        }

        /// <summary>
        /// Tests if the caller and the information hold by fRtgIfo match
        /// </summary>
        /// <param name="fRtgIfo">the runtimegroup</param>
        /// <returns>true, if this caller block is valid otherwise false</returns>
        private bool IsValidCaller(IFRuntimegroup fRtgIfo)
        {
            // Without a caller, no runtime group can match.
            if (m_PropertyPageSupport.EnvironmentCaller == null)
            {
                return false;
            }
            if (FailsafeObjectFactory.TryCreate(m_PropertyPageSupport.EnvironmentCaller, out ICommonBlockBase caller))
            {
                IEnumerable<Tuple<BlockClass, int>> runtimeGroupCallers = m_FailsafeData.GetRuntimegroupCallers(fRtgIfo);
                foreach (Tuple<BlockClass, int> x in runtimeGroupCallers)
                {
                    // A caller matches only when both its block number and its block type equal a
                    // registered caller of the group.
                    if (x.Item2 == caller.BlockNumber && x.Item1 == caller.BlockType)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Tests if the callee and the information hold by fRtgIfo match
        /// </summary>
        /// <param name="callee">the object for which to ask for cmds</param>
        /// <param name="fRtgIfo">the runtimegroup</param>
        /// <returns>true, if this callee is valid otherwise false</returns>
        private bool IsValidCallee(ICoreObject callee, IFRuntimegroup fRtgIfo)
        {
            // The callee must be the group's main program block, matched on both number and type.
            return (FailsafeObjectFactory.TryCreate(callee, out ICommonBlockBase module) &&
                (module.BlockNumber == fRtgIfo.MainBlocks.ProgramBlockNumber) && ((int)module.BlockType == fRtgIfo.MainBlocks.ProgramblockType));
        }

        /// <summary>
        /// Tests if the editor is opened in the scope of a failsafe lifelist or cardreader
        /// </summary>
        /// <param name="coreObject">the failsafe lifelist or failsafe cardreader object</param>
        /// <returns>if the editor is opened in the scope of a failsafe lifelist or cardreader it returns true otherwise false</returns>
        private bool IsLifeListOrCardReader(ICoreObject coreObject)
        {
            IIecplUtilitiesWrapper iecplUtil = IecplUtilitiesWrapper.GetInstance();
            return iecplUtil.IsScopeLifeList(coreObject) || iecplUtil.IsScopeCardReader(coreObject);
        }

        /// <summary>
        /// Returns the offline cpu if the actual cpu is online otherwise the actual cpu
        /// </summary>
        /// <param name="controllerTarget">the cpu</param>
        /// <returns>the offline cpu if the actual cpu is online otherwise the actual cpu</returns>
        private IFCpu GetOfflineTarget(ICoreObject controllerTarget)
        {
            // An online CPU is swapped for its offline counterpart so that the failsafe data
            // lookups see the project's offline objects.
            if (FOnlineDlc.GetOrCreateFailsafeOnlineService(controllerTarget).IsOnlineObject(controllerTarget))
            {
                return FailsafeObjectFactory.Create<IFCpu>(FOnlineDlc.GetOfflineObject(controllerTarget));
            }
            return FailsafeObjectFactory.Create<IFCpu>(controllerTarget);
        }
        #endregion

    }
}
