using System;
using System.Collections.Generic;
using System.Globalization;

using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.PlcServices.ErrorHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.CrossReference.DOLExternal;
using Siemens.Welrator.PlcServices.CompileService.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.Information.DOLExternal.MakeInformation;
using Siemens.Welrator.PlcLanguages.MnemonicsConversion.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Consistency;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcServices.Information.DOLExternal;

using Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.Logger;
using Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.XmlVersion;
using Siemens.Welrator.Lang.FLD.TextLad.DOLExternal.Operation;
using Siemens.Welrator.Lang.FLDiagram.SwTarget;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.XmlVersion
{
    /// <summary>
    /// Implementation of IConsistencyCheck to check the current FLD-Xml-Version
    /// </summary>
    internal class FLDXmlCheckAndRepairDlc : BaseConsistencyProviderDlc, ICheckObject, ICheckOnTransaction
    {
        #region Constructor, Fields, ICheckOnTransaction

        /// <summary>
        /// The short id and the identifier string are both set before any check runs.
        /// </summary>
        public FLDXmlCheckAndRepairDlc()
        {
            ComponentIdentifier = m_ComponentIdentifier;
            ComponentShortId = m_ComponentShortId;
        }
        
        private static string m_ComponentShortId = "FLD";

        /// <summary>
        /// Expands to "FLD Xml Version Check And Repair (C0022:FLD:0012)".
        /// </summary>
        private string m_ComponentIdentifier = string.Format(CultureInfo.InvariantCulture,
            "FLD Xml Version Check And Repair (C0022:{0}:0012)", m_ComponentShortId);

        protected override IDlc CloneDlc(IWorkingContext workingContext)
        {
            if (workingContext == null)
                throw new ArgumentNullException("workingContext");

            FLDXmlCheckAndRepairDlc clone = new FLDXmlCheckAndRepairDlc();

            if (!clone.Attach(workingContext))
            {
                throw new DlcManagerException("FLDXmlCheckAndRepairDlc.Attach method failed.");
            }
            return clone;
        }
        #endregion

        #region CanDo, Do

        /// <summary>
        /// Checks whether the can do method can be invoked on the given instance.
        /// </summary>
        /// <param name="splObject">The instance to do the check on.</param>
        /// <param name="service">The check consistency service identifying the action to execute.</param>
        /// <returns>True if the Do-Method can be executed afterwards, otherwise false.</returns>
        private static bool CanDo(ISplObjectInfo splObject, ICheckConsistencyService service)
        {
            // Unlike the ZI order check, there is no enable switch here. Only the low-level
            // language test decides.
            if (!CheckLanguageAffected.CanDoLowLevel(splObject, service, true))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Check whether a function can be executed on the given object
        /// </summary>
        /// <param name="splObject">Object to be checked</param>
        /// <param name="service">Service indentifying the check to do</param>
        /// <returns>true when check can be done</returns>
        private static bool DoLowLevel(ISplObjectInfo splObject, ICheckConsistencyService service)
        {
            return true;
        }

        /// <summary>
        /// Executes the check on the given SplObject.
        /// </summary>
        /// <param name="splObject">The SplObject which should be checked.</param>
        /// <param name="repair">Repair if inconsistencies are found</param>
        /// <param name="service">The check consistency service identifying the action to execute.</param>
        /// <returns>true if the check succeeded, otherwise false.</returns>
        private bool Do(ISplObjectInfo splObject, bool repair, ICheckConsistencyService service)
        {
            if (splObject == null)
            {
                throw new ArgumentNullException("splObject");
            }
            if (service == null)
            {
                throw new ArgumentNullException("service");
            }
            // Objects rejected by the high-level filter count as passed.
            if (!CheckLanguageAffected.CanDoHighLevel(splObject, service, true, false, true))
            {
                return true;
            }

            bool result = true;

            IFLDCheckAndRepairLogger diagnosticLogger = GetNewFLDCheckAndRepairLogger(service, repair);

            ICodeBlock block = GetCodeBlock(splObject);

            // Non-FLD block languages leave result true and report success.
            if (IsBlockLanguageWhereFLDCompileUnitsCanExist(splObject))
            {
                FLDXmlCheckAndRepair xmlCheckAndRepair = new FLDXmlCheckAndRepair(diagnosticLogger);
                // Although named CheckAndRepair, only the version check runs. The repair flag
                // reaches only the logger.
                result &= xmlCheckAndRepair.CheckXmlVersionIsV14(block.CompileUnits);
            }

            if (result)
            {
                diagnosticLogger.ReportSuccess();
            }

            return result;
        }

        /// <summary>
        /// Diagnostic Logger factory method
        /// </summary>
        /// <param name="service">check and repair service</param> 
        /// <param name="repair">repair flag</param>
        /// <returns>FLDCheckAndRepairLogger-Object</returns>
        private static IFLDCheckAndRepairLogger GetNewFLDCheckAndRepairLogger(ICheckConsistencyService service, bool repair)
        {
            return CheckLanguageAffected.GetNewFLDCheckAndRepairLogger(service, repair, m_ComponentShortId);
        }

        /// <summary>
        /// Is there block logic where FLD compile units could exist?
        /// </summary>
        /// <param name="splObject">SplObject</param>        
        /// <returns>bool mened</returns>
        private static bool IsBlockLanguageWhereFLDCompileUnitsCanExist(ISplObjectInfo splObject)
        {
            return CheckLanguageAffected.IsBlockLanguageWhereFLDCompileUnitsCanExist(splObject); 
        }

        private static ICodeBlock GetCodeBlock(ISplObjectInfo splObject)
        {
            return CheckLanguageAffected.GetCodeBlock(splObject);
        }

        #endregion

        #region ICheckOnTransaction - Members

        int ICheckOnTransaction.ProductId
        {
            get { return 34; }
        }

        IEnumerable<TypeId> ICheckOnTransaction.SupportedTypes
        {
            get { yield return Siemens.Welrator.Lang.Model.Blocks.CodeBlockData.TypeId; }
        }

        bool ICheckOnTransaction.CanDo(ISplObjectInfo splObject, ICheckConsistencyService checkConsistencyService)
        {
            return CanDo(splObject, checkConsistencyService);
        }

        bool ICheckOnTransaction.Do(ISplObjectInfo splObject, ICheckConsistencyService service)
        {
            // Transaction checks never request repair.
            return Do(splObject, false, service);
        }

        bool ICheckOnTransaction.DoLowLevel(ISplObjectInfo splObject, ICheckConsistencyService service)
        {
            return DoLowLevel(splObject, service);
        }

        bool ICheckObject.CanDo(ISplObjectInfo splObject, ICheckConsistencyService checkConsistencyService)
        {
            return CanDo(splObject, checkConsistencyService);
        }

        bool ICheckObject.Do(ISplObjectInfo splObject, bool repair, ICheckConsistencyService service)
        {
            return Do(splObject, repair, service);
        }

        bool ICheckObject.DoLowLevel(ISplObjectInfo splObject, bool repair, ICheckConsistencyService service)
        {
            return DoLowLevel(splObject, service);
        }

        #endregion
    }
}
