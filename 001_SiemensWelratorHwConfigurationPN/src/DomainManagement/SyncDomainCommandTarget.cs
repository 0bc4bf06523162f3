/*
 * Handles the command Hwcn.PnFunctions.SaveProfinetIOCommunicationData. Execute reads a central
 * interface, an export path and a byte of files to generate from the Parameters argument, and
 * finds the sync domain of the interface. It then increases the SLC counters of its address
 * containers and runs the ACF's Cytato and SLC sequence. The result is OK only if that ACF then
 * reports results. The IDlc members attach and detach the working context, which is also used to
 * load the basics facade on demand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
    /// <summary>
    /// Command target for command "SaveProfinetIOCommunicationData"
    /// </summary>
    public class SyncDomainCommandTarget : ICommandTarget, IDlc
    {
        /// <summary>
        /// Set by Attach and cleared by Detach; it must be set before HwcnBasicsFacade is first
        /// read.
        /// </summary>
        private IWorkingContext m_WorkingContext;

        /// <summary>
        /// Methods for combined functions of HwConfiguration modules.
        /// </summary>
        private IHwcnBasicsFacade m_HwcnBasicsFacade;

        #region Auxiliary methods

        /// <summary>
        /// The facade is loaded through the DLC manager on first use and then cached. It throws
        /// InvalidOperationException when no context is attached or the load does not give an
        /// IHwcnBasicsFacade, and Detach does not clear the cache.
        /// </summary>
        private IHwcnBasicsFacade HwcnBasicsFacade
        {
            get
            {
                if (this.m_HwcnBasicsFacade == null)
                {
                    if (this.m_WorkingContext != null)
                        this.m_HwcnBasicsFacade = this.m_WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade") as IHwcnBasicsFacade;

                    if (this.m_HwcnBasicsFacade == null)
                    {
                        throw new InvalidOperationException("Could not load HwcnBasicsFacade!");
                    }
                }
                return this.m_HwcnBasicsFacade;
            }
        }
        #endregion

        #region ICommandTarget Members

        /// <summary>
        /// No macro is recorded for this command.
        /// </summary>
        public string CreateMacro(ICommand command)
        {
            return null;
        }

        /// <summary>
        /// Returns Invalid for a null or unrelated command. It returns ValidityCheckFailed when the
        /// ID matches but no sync domain ACF with results is reached, for example because
        /// Parameters is missing, there is no usable interface or no sync domain. Otherwise it
        /// returns OK.
        /// </summary>
        public CommandResult Execute(ICommand command)
        {
            CommandReturnCodes result = CommandReturnCodes.Invalid;

            if (command != null )
            {
                if (command.CommandID == "Hwcn.PnFunctions.SaveProfinetIOCommunicationData")
                {
                    AcfSyncDomain domainAcf = null;

                    if (command.Arguments != null && command.Arguments.AllKeys.Contains("Parameters"))
                    {
                        // The argument must be a list of string-object pairs, or the cast throws.
                        // The lookup accepts repeated keys, but Single below throws when a key
                        // occurs more than once.
                        ILookup<string, object> parametersLookup = ((List<KeyValuePair<string, object>>)command.Arguments["Parameters"]).ToLookup(item => item.Key, item => item.Value);

                        IConfigBase centralInterface = null;
                        if (parametersLookup.Contains("centralInterface"))
                        {
                            Siemens.Automation.ObjectFrame.ICoreObject centralInterfaceCoreObject = (Siemens.Automation.ObjectFrame.ICoreObject)parametersLookup["centralInterface"].Single();
                            centralInterface = HwcnBasicsFacade.GetConfigObject(centralInterfaceCoreObject) as IConfigBase;
                        }

                        string exportPath = null;
                        if (parametersLookup.Contains("exportPath"))
                        {
                            exportPath = (string)parametersLookup["exportPath"].Single();

                            //Check backslash at path end of feature path
                            if (!exportPath.EndsWith(@"\"))
                            {
                                exportPath += @"\";
                            }
                        }

                        // This default applies when the parameter is absent. Convert.ToByte throws
                        // for values outside 0 to 255.
                        byte infoXmlFilesToGenerate = 31;

                        if (parametersLookup.Contains("infoXmlFilesToGenerate"))
                        {
                            infoXmlFilesToGenerate = Convert.ToByte(parametersLookup["infoXmlFilesToGenerate"].Single());
                        }

                        IConfigObject syncDomain = null;
                        if (centralInterface != null)
                        {
                            syncDomain = NavigationUtilities.GetSyncDomainOfInterface(centralInterface);
                            if (syncDomain != null)
                            {
                                // The counters are increased before the sequence runs, and only
                                // when a sync domain is found.
                                AttributeUtilities.IncreaseSLCCountersOfAddressContainersInSyncDomain(syncDomain);
                                domainAcf = syncDomain.AcfManager.GetAcfByName("AcfSyncDomain") as AcfSyncDomain;
                                domainAcf.ExecuteCytatoAndSlcSequence(exportPath, infoXmlFilesToGenerate);
                            }
                        }

                    }

                    if (domainAcf != null && domainAcf.SlcAndCytatoResults != null)
                    {
                        result = CommandReturnCodes.OK;
                    }
                    else
                    {
                        // mark the command as failed
                        result = CommandReturnCodes.ValidityCheckFailed;
                    }
                }
            }
            CommandResult commandResult = new CommandResult(result);
            return commandResult;
        }

        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            simpleDescription = null;
            detailedDescription = null;
            tooltipText = null;
        }

        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.NotRequired;
        }

        /// <summary>
        /// Requires the matching ID and at least one command object, although Execute itself reads
        /// only Arguments.
        /// </summary>
        public bool IsResponsible(ICommand command)
        {
            if (command == null) return false;

            bool isResponsible = false;
            if (command.CommandID == "Hwcn.PnFunctions.SaveProfinetIOCommunicationData" && command.CommandObjects != null && command.CommandObjects.Count > 0)
            {
                isResponsible = true;
            }
            return isResponsible;
        }

        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            return false;
        }

        #endregion

        #region IDlc Members

        /// <summary>
        /// Always accepts the context, and does not reset a facade cached earlier.
        /// </summary>
        public bool Attach(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
            return true;
        }

        public Automation.Basics.PreDetachResults CanUnload
        {
            get { return PreDetachResults.Unloadable; }
        }

        public string ClassName
        {
            get { return GetType().FullName; }
        }

        /// <summary>
        /// Returns a fresh instance bound to the given context, with its own empty facade cache.
        /// </summary>
        public IDlc Clone(IWorkingContext workingContext)
        {
            if (workingContext == null)
                throw new ArgumentNullException("workingContext");

            SyncDomainCommandTarget commandTarget = new SyncDomainCommandTarget();

            if (!commandTarget.Attach(workingContext))
            {
                throw new DlcManagerException("SyncDomainCommandTarget.Attach method failed");
            }

            return commandTarget;
        }

        public void Detach()
        {
            m_WorkingContext = null;
        }

        public void PostAttach()
        {
        }

        public void PreDetach()
        {
        }

        public IWorkingContext WorkingContext
        {
            get { return m_WorkingContext; }
        }
        #endregion
    }
}
