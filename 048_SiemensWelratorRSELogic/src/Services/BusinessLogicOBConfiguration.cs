/*
 * Runs the OB (organisation block) steps of the RSE build: it checks OB rules through an OB
 * configuration service, creates missing OBs, inserts and removes RSE calls in OBs, and finds OBs
 * that are flagged as not supported after upload. Init must run exactly once before any other
 * member, because it fills the four service fields that every later step uses. Each public build
 * step first resolves the target's folder through GetParentForBlockCreation. It then works on OB
 * number lists read from the settings proxy and writes changed lists back through the proxy's
 * Replace methods. Insertion and deletion share HandleTheRSECalls, which returns the numbers it
 * could not handle, and these are logged as comma-separated lists. DeleteRseCallsfromOBs swaps the
 * proxy's lists for a delete-only pair before calling that shared routine, then puts the original
 * lists back.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Welrator.Lang.BlockHandling;
using DOLExternal = Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Rse.Interfaces;
using Siemens.Welrator.Rse.Interfaces.Exceptions;
using Siemens.Welrator.Rse.Interfaces.Logic;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Logic;
using Siemens.Welrator.Rse.Logic.Services;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.RSE.Interfaces;

namespace Siemens.Welrator.Rse.Logic.Services
{
    /// <summary>
    /// Contains all business logic for the OB check during the build process.
    /// </summary>
    public class BusinessLogicOBConfiguration : IBusinessLogicOBConfiguration
    {
        /// <summary>
        /// Used to find and create blocks by type and number; it stays null until Init has run.
        /// </summary>
        IBlockService m_BlockService;
        IFolderService m_FolderService;
        IRSECallServiceProvider m_RSECallServiceProvider;
        IOBConfigurationService m_OBConfigurationService;
        /// <summary>
        /// Once set, any further Init call throws, so the service fields are assigned only once per
        /// instance.
        /// </summary>
        bool m_InitCalled = false;

        #region  Construction
        /// <summary>
        /// Construction
        /// </summary>
        public BusinessLogicOBConfiguration()
        { }
        #endregion

        #region Init
        /// <summary>
        /// Initializes the Services.
        /// </summary>
        /// <param name="serviceProvider">ServiceProvider with all wanted services.</param>
        public void Init(IServiceProvider serviceProvider)
        {
            if (serviceProvider == null)
            {
                throw new ArgumentNullException("serviceProvider");
            }
            if (this.m_InitCalled)
            {
                throw new InvalidOperationException("Allready initalised. Reinit not supported.");
            }
            // The flag is set before the services are resolved, so even a failing lookup below
            // counts as the one allowed initialisation.
            this.m_InitCalled = true;

            // A provider that lacks a service returns null, and casting null succeeds, so a
            // missing service is not caught here; it only shows up when a method uses that field.
            this.m_BlockService = (IBlockService)serviceProvider.GetService(typeof(IBlockService));
            this.m_FolderService = (IFolderService)serviceProvider.GetService(typeof(IFolderService));
            this.m_OBConfigurationService = (IOBConfigurationService)serviceProvider.GetService(typeof(IOBConfigurationService));
            this.m_RSECallServiceProvider = (IRSECallServiceProvider)serviceProvider.GetService(typeof(IRSECallServiceProvider));
        }
        #endregion

        #region IBusinessLogicOBConfiguration Members

        /// <summary>
        /// Passes the configured FB and DB block names and numbers, plus both RSE call OB lists, to
        /// the OB configuration service. The service result is returned only when its state equals
        /// searchedErrorState; otherwise the caller gets a fresh ErrorInfo with ErrorState.None and
        /// an empty description. For example, if the service reports a state other than the
        /// searched one, the caller sees None and no text.
        /// </summary>
        public IErrorInfo CheckOBRules(IRSECoreObject plcCoreObject, IRseSettingsProxy rseSettings, IList<int> plcSupportedObs, ErrorState searchedErrorState)
        {
            #region parameter check
            if (plcCoreObject == null)
            {
                throw new ArgumentNullException("plcCoreObject");
            }
            if (rseSettings == null)
            {
                throw new ArgumentNullException("rseSettings");
            }
            if (plcSupportedObs == null)
            {
                throw new ArgumentNullException("plcSupportedObs");
            }
            #endregion

            // This neutral result is what callers receive whenever the service reports some other
            // state than the one searched for.
            IErrorInfo returnErrorInfo = new ErrorInfo();
            returnErrorInfo.ErrorState = ErrorState.None;
            returnErrorInfo.ErrorDescription = string.Empty;

            IErrorInfo errorInfoService = m_OBConfigurationService.CheckOBRules(plcCoreObject, plcSupportedObs, rseSettings.DBBlockName, rseSettings.DBBlockNumber, rseSettings.FBBlockName, rseSettings.FBBlockNumber, rseSettings.OBNumbersToDeleteRSECall, rseSettings.OBNumbersToInsertRSECall);

            if (errorInfoService.ErrorState == searchedErrorState)
            {
                returnErrorInfo = errorInfoService;
            }

            return returnErrorInfo;
        }

        /// <summary>
        /// Creates the OBs listed in the settings' OBsToCreate in the target's folder. It returns
        /// false and logs a message when no folder can be resolved. A null target throws from
        /// GetParentForBlockCreation.
        /// </summary>
        public bool GenerateOBs(IRSECoreObject controllerTargetCoreObject, IRseSettingsProxy settingsProxy, IFeedbackLog compileOutputLog)
        {
            #region parameter check
            if (settingsProxy == null)
            {
                throw new ArgumentNullException("settingsProxy");
            }
            #endregion

            bool allUnitsGeneratedSuccessfully = true;
            IRSECoreObject folder = this.GetParentForBlockCreation(controllerTargetCoreObject);
            if (folder != null)
            {
                allUnitsGeneratedSuccessfully = this.HandleTheBlocksToCreate(controllerTargetCoreObject, settingsProxy, folder);
            }
            else
            {
                #region parameter check
                // The log is only required on this branch, so a null log is accepted when a folder
                // exists.
                if (compileOutputLog == null)
                {
                    throw new ArgumentNullException("compileOutputLog");
                }
                #endregion

                compileOutputLog.LogGoto("MsgGenerationErr_RSENoProgramBlockFolder", RseSection.None, "");
                allUnitsGeneratedSuccessfully = false;
            }
            return allUnitsGeneratedSuccessfully;
        }

        /// <summary>
        /// Runs both the insertion and the deletion pass of HandleTheRSECalls with the proxy's
        /// current lists. The result is true unless no folder was found or either list still holds
        /// unhandled numbers afterwards. The boolean that HandleTheRSECalls returns is not used
        /// here.
        /// </summary>
        public bool InsertRSECallInObs(IRSEIecplFacade rseIecplFacade, IRSECoreObject controllerTargetCoreObject, IRseSettingsProxy settingsProxy, IFeedbackLog compileOutputLog)
        {
            #region parameter check
            if(settingsProxy == null)
            {
                throw new ArgumentNullException("settingsProxy");
            }
            if(compileOutputLog == null)
            {
                throw new ArgumentNullException("compileOutputLog");
            }
            #endregion

            bool allUnitsGeneratedSuccessfully = true;
            IRSECoreObject folder = this.GetParentForBlockCreation(controllerTargetCoreObject);
            if (folder != null)
            {
                List<int> insertErrors;
                List<int> deleteErrors;
                this.HandleTheRSECalls(rseIecplFacade, controllerTargetCoreObject, settingsProxy, folder, out insertErrors, out deleteErrors, compileOutputLog);

                // insertErrors is the insert list with the handled entries removed. For example,
                // with [1, 35] where only OB 35 gets its call, "1" is logged and false is
                // returned.
                if (insertErrors != null && insertErrors.Count > 0)
                {
                    this.LogErrorMessageForOBNumbers(insertErrors, "MsgGenerationErr_RSECallNotInserted", compileOutputLog);
                    allUnitsGeneratedSuccessfully = false;
                }

                if (deleteErrors != null && deleteErrors.Count > 0)
                {
                    this.LogErrorMessageForOBNumbers(deleteErrors, "MsgGenerationErr_RSECallHandlingNotPossible", compileOutputLog);
                    allUnitsGeneratedSuccessfully = false;
                }
            }
            else
            {
                #region parameter check
                if(compileOutputLog == null)
                {
                    throw new ArgumentNullException("compileOutputLog");
                }
                #endregion

                // As in GenerateOBs, a missing folder here returns false.
                compileOutputLog.LogGoto("MsgGenerationErr_RSENoProgramBlockFolder", RseSection.None, "");
                allUnitsGeneratedSuccessfully = false;
            }

            return allUnitsGeneratedSuccessfully;
        }

        /// <summary>
        /// Removes RSE calls from every OB that appears in either settings list, and inserts
        /// nothing. The result starts as false and is set only from HandleTheRSECalls, so it is
        /// true only when at least one call was actually deleted. It is also false when no folder
        /// exists.
        /// </summary>
        public bool DeleteRseCallsfromOBs(IRSEIecplFacade rseIecplFacade, IRSECoreObject controllerTargetCoreObject, IRseSettingsProxy settingsProxy, IFeedbackLog compileOutputLog)
        {
            #region parameter check
            if (compileOutputLog == null)
            {
                throw new ArgumentNullException("compileOutputLog");
            }
            #endregion

            bool allUnitsGeneratedSuccessfully = false;
            IRSECoreObject folder = this.GetParentForBlockCreation(controllerTargetCoreObject);
            if (folder != null)
            {
                #region parameter check
                if (settingsProxy == null)
                {
                    throw new ArgumentNullException("settingsProxy");
                }
                #endregion

                // Do not create or insert anything!!!
                List<int> toInsert = settingsProxy.OBNumbersToInsertRSECall;
                List<int> toDelete = settingsProxy.OBNumbersToDeleteRSECall;

                // With the insert list emptied and the merged list set as the delete list, the
                // shared routine only deletes. For example, insert [1, 35] and delete [35, 80]
                // give the delete list [1, 35, 80].
                settingsProxy.ReplaceOBNumbersToInsertRSECall(new List<int>());
                settingsProxy.ReplaceOBNumbersToDeleteRSECall((MergeLists<int>(toInsert, toDelete)));

                List<int> missingOBs;
                List<int> erroneousOBs;
                allUnitsGeneratedSuccessfully = this.HandleTheRSECalls(rseIecplFacade, controllerTargetCoreObject, settingsProxy, folder, out missingOBs, out erroneousOBs, compileOutputLog);

                // The lists read before the pass are put back, so this removal pass does not leave
                // the swapped lists in the settings.
                settingsProxy.ReplaceOBNumbersToInsertRSECall(toInsert);
                settingsProxy.ReplaceOBNumbersToDeleteRSECall(toDelete);

                // Insert errors are not logged, because the insert list was empty during the pass;
                // only OBs whose call could not be removed are reported.
                if (erroneousOBs != null && erroneousOBs.Count > 0)
                {
                    this.LogErrorMessageForOBNumbers(erroneousOBs, "MsgGenerationErr_RSECallHandlingNotPossible", compileOutputLog);
                }
            }
            else
            {
                #region parameter check
                if (compileOutputLog == null)
                {
                    throw new ArgumentNullException("compileOutputLog");
                }
                #endregion

                compileOutputLog.LogGoto("MsgGenerationErr_RSENoProgramBlockFolder", RseSection.None, "");
            }
            return allUnitsGeneratedSuccessfully;
        }

        /// <summary>
        /// Returns false, and logs the OB number, when an OB in the folder whose number is in
        /// either RSE call list is flagged by the RSE call service as not supported after upload.
        /// Only the first such OB is reported. The result is true in every other case, including
        /// when no folder can be resolved; nothing is logged then.
        /// </summary>
        public bool NotExistNotSupportedBrivobexOBsAfterUpload
            (
                IRSECoreObject instanceDataCpuCoreObject,
                IRseSettingsProxy rseSettingsProxy,
                IFeedbackLog compileOutputLog
            )
        {
            #region parameter check
            if (rseSettingsProxy == null)
            {
                throw new ArgumentNullException("rseSettingsProxy");
            }
            if (compileOutputLog == null)
            {
                throw new ArgumentNullException("compileOutputLog");
            }
            #endregion

            bool isOk;
            List<int> toInsert = rseSettingsProxy.OBNumbersToInsertRSECall;
            List<int> toDelete = rseSettingsProxy.OBNumbersToDeleteRSECall;

            // A null folder short-circuits the check below, so the method returns true without
            // searching.
            IRSECoreObject folder = GetParentForBlockCreation(instanceDataCpuCoreObject);

            int faultyOBNumber;
            if (folder != null && ExistsOBNotSupportedAfterUpload(folder, toInsert, toDelete, out faultyOBNumber))
            {
                LogErrorMessageForOBNumbers(faultyOBNumber, "MsgGenerationErr_UploadedBRIVOBEXBlockFound", compileOutputLog);
                isOk = false;
            }
            else
            {
                isOk = true;
            }

            return isOk;
        }
        #endregion

        /// <summary>
        /// Get the destination parent to generate OBs into.
        /// </summary>
        /// <param name="controllerTarget">PLC target, temporary target cpu object, temporary instance data cpu object or destinatation folder</param>
        /// <returns>The parent, therefore return null or valid parent</returns>
        private IRSECoreObject GetParentForBlockCreation(IRSECoreObject controllerTarget)
        {
            #region parameter check
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }
            #endregion

            // A null result means the target has no folder to work in. The public methods treat
            // that as an error that is logged, except the upload check, which treats it as nothing
            // to check.
            return controllerTarget.GetAppropriateFolder(this.m_FolderService);
        }

        /// <summary>
        /// This methode merges two lists and deletes double entries.
        /// </summary>
        /// <typeparam name="T">Type of the entries</typeparam>
        /// <param name="list1">List 1</param>
        /// <param name="list2">List 2</param>
        /// <returns></returns>
        private static List<T> MergeLists<T>(List<T> list1, List<T> list2)
        {
            // The result keeps list1 in order and then appends each element of list2 that is not
            // in list1. For example, [1, 2] and [2, 3] give [1, 2, 3]. A null list throws.
            List<T> mergedList = new List<T>(list1);
            foreach (T element in list2)
            {
                if (false == list1.Contains(element))
                {
                    mergedList.Add(element);
                }
            }
            return mergedList;
        }

        /// <summary>
        /// Joins the numbers with commas and no spaces, for example [1, 35, 80] gives "1,35,80".
        /// The text goes out through LogGoto with RseSection.None. Callers pass only non-empty
        /// lists.
        /// </summary>
        private void LogErrorMessageForOBNumbers(List<int> obNumbers, string messageId, IFeedbackLog compileOutputLog)
        {
            StringBuilder obNumberSeparatedByCommas = new StringBuilder();
            var count = obNumbers.Count;
            for (int i = 0; i < count; i++)
            {
                if (i > 0)
                {
                    obNumberSeparatedByCommas.Append(",");
                }

                obNumberSeparatedByCommas.Append(obNumbers[i]);
            }

            compileOutputLog.LogGoto(messageId, RseSection.None, obNumberSeparatedByCommas.ToString());
        }

        /// <summary>
        /// Method for logging an error for a single OB number.
        /// </summary>
        /// <param name="obNumber">OB number.</param>
        private void LogErrorMessageForOBNumbers(int obNumber, string messageId, IFeedbackLog compileOutputLog)
        {
            // This overload uses Log rather than LogGoto. The invariant culture keeps the number
            // text independent of the current culture.
            compileOutputLog.Log(messageId, obNumber.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Walks the union of both lists in order and looks each number up as an OB in the folder.
        /// Only the first match for a number is asked whether it is not supported after upload. The
        /// loop stops at the first OB flagged that way and reports that OB's own BlockNumber; -1
        /// remains when none is found. Numbers with no OB in the folder are skipped.
        /// </summary>
        private bool ExistsOBNotSupportedAfterUpload(IRSECoreObject folder, List<int> obNumbersToInsertRSECall, List<int> obNumbersToDeleteRseCall, out int firstOBNumberFound)
        {
            bool returnValue = false;
            firstOBNumberFound = -1;
            List<int> obNumbersWithRSEInvolved = GetOBNumbersToInsertAndDelete(obNumbersToInsertRSECall, obNumbersToDeleteRseCall);
            foreach (int obNumber in obNumbersWithRSEInvolved)
            {
                IRSECoreObject[] obsWithNumber = folder.FindBlockByAddress(m_BlockService, RseBlockClassType.OB, obNumber);
                if (obsWithNumber != null && obsWithNumber.Length > 0)
                {
                    IRSECoreObject ob = obsWithNumber[0];
                    returnValue = this.m_RSECallServiceProvider.IsNotSupportedAfterUpload(ob);
                    if (returnValue)
                    {
                        firstOBNumberFound = ob.BlockNumber;
                        break;
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Membership is tested against the growing result, so repeated numbers in the delete list
        /// are added once. For example, [1] and [35, 35] give [1, 35]. The insert entries are
        /// copied as they are.
        /// </summary>
        private static List<int> GetOBNumbersToInsertAndDelete(List<int> obNumbersToInsertRSECall, List<int> obNumbersToDeleteRseCall)
        {
            List<int> obNumbersWithRSEInvolved = new List<int>(obNumbersToInsertRSECall);
            foreach (int obNumber in obNumbersToDeleteRseCall)
            {
                if (false == obNumbersWithRSEInvolved.Contains(obNumber))
                {
                    obNumbersWithRSEInvolved.Add(obNumber);
                }
            }
            return obNumbersWithRSEInvolved;
        }

        private bool GetInsertRSECall(int obNumber, List<int> obNumbersToDeleteRSECall, List<int> obNumbersToInsertRSECall, IRSECoreObject cpuCoreObject)
        {
            #region parameter check
            if (obNumbersToDeleteRSECall == null)
            {
                throw new ArgumentNullException("obNumbersToDeleteRSECall");
            }
            if (obNumbersToInsertRSECall == null)
            {
                throw new ArgumentNullException("obNumbersToInsertRSECall");
            }
            if (cpuCoreObject == null)
            {
                throw new ArgumentNullException("cpuCoreObject");
            }
            #endregion

            bool isIn = false;

            bool exists;
            try
            {
                exists = this.m_RSECallServiceProvider.ExistsRSECallInOB(obNumber, cpuCoreObject);
            }
            catch (ArgumentException)
            {
                // OB not in folder
                exists = false;
            }

            bool toDel = obNumbersToDeleteRSECall.Contains(obNumber);
            bool toIns = obNumbersToInsertRSECall.Contains(obNumber);
            if ((!exists) && (!toDel) && (!toIns))
            {
                /* If an OB has no RSE call, so stay the OB as is and so do nothing */
                isIn = false;
            }
            else if ((!exists) && (!toDel) && (toIns))
            {
                isIn = true;
            }
            else if ((!exists) && (toDel) && (!toIns))
            {
                isIn = false;
            }
            else if ((!exists) && (toDel) && (toIns))
            {
                isIn = true;
            }
            else if ((exists) && (!toDel) && (!toIns))
            {
                isIn = true;
            }
            else if ((exists) && (!toDel) && (toIns))
            {
                isIn = true;
            }
            else if ((exists) && (toDel) && (!toIns))
            {
                isIn = false;
            }
            else if ((exists) && (toDel) && (toIns))
            {
                isIn = false;
            }

            return isIn;
        }

        /// <summary>
        /// Creates every number in OBsToCreate that is missing on the target, using the BRIVOBEX
        /// language. The list is then cleared in place, keeping 85 as the only entry if it was
        /// present, and written back through the proxy. For example, [1, 85] becomes [85] and [1,
        /// 35] becomes an empty list.
        /// </summary>
        private bool HandleTheBlocksToCreate(IRSECoreObject controllerTargetCoreObject, IRseSettingsProxy settingsProxy, IRSECoreObject folder)
        {
            List<int> oBsToCreate = settingsProxy.OBsToCreate;
            bool found85 = oBsToCreate.Contains(85);
            bool allOkBlock = this.CreateMissingBlocks(controllerTargetCoreObject, oBsToCreate, folder, RseBlockClassType.OB, DOLExternal.ProgrammingLanguage.BRIVOBEX);

            oBsToCreate.Clear();
            if (found85)
            {
                oBsToCreate.Add(85);
            }
            settingsProxy.ReplaceOBsToCreate(oBsToCreate);

            return allOkBlock;
        }

        /// <summary>
        /// Existence is checked on the controller target object, but new blocks are created in the
        /// folder. Blocks that already exist count as success. The result turns false as soon as
        /// one CreateCodeblock call returns null, and it is true for an empty list.
        /// </summary>
        private bool CreateMissingBlocks(IRSECoreObject controllerTargetCoreObject, List<int> blockNumbersToCreate, IRSECoreObject folder, RseBlockClassType blockType, DOLExternal.ProgrammingLanguage programmingLanguage)
        {
            bool allOkBlock = true;
            foreach (int blockNumber in blockNumbersToCreate)
            {
                IRSECoreObject[] obFromTarget = controllerTargetCoreObject.FindBlockByAddress(this.m_BlockService, blockType, blockNumber);
                if (obFromTarget == null
                    || obFromTarget.Length == 0)
                {
                    ICodeBlock createCodeBlock = folder.CreateCodeblock(this.m_BlockService, null, blockType, blockNumber,
                        programmingLanguage, null);
                    allOkBlock &= createCodeBlock != null;
                }
            }
            return allOkBlock;
        }

        private bool HandleTheRSECalls(IRSEIecplFacade rseIecplFacade, IRSECoreObject controllerTargetCoreObject, IRseSettingsProxy rseSettingsProxy, IRSECoreObject folder, out List<int> insertErrors, out List<int> deleteErrors, IFeedbackLog feedbackLog)
        {
            // Stays false unless at least one call is actually inserted or deleted. OBs that
            // already have a call, or that need no deletion, are dropped from the lists without
            // setting it.
            bool allOkBlock = false;

            List<int> toInsert = rseSettingsProxy.OBNumbersToInsertRSECall;
            List<int> toDelete = rseSettingsProxy.OBNumbersToDeleteRSECall;

            IRSECoreObject[] obFromTarget;
            if (toInsert != null && toInsert.Count > 0)
            {
                List<int> splittedOBsToInsert = new List<int>();
                // Index has to fixed here, because the list can be changed inside the loop.
                for (int i = toInsert.Count - 1; i >= 0; i--)
                {
                    // Walking from the end means RemoveAt(i) only shifts entries that were already
                    // visited. For example, in [1, 35, 80], removing 80 at index 2 leaves 1 and 35
                    // at indexes 0 and 1 for the next steps.
                    int actualObNumber = toInsert[i];

                    // The first lookup goes to the target object. When the OB is missing there, it
                    // is created and then looked up again in the folder, where creation happened.
                    obFromTarget = controllerTargetCoreObject.FindBlockByAddress(m_BlockService, RseBlockClassType.OB, actualObNumber);
                    if (obFromTarget == null
                        || obFromTarget.Length == 0)
                    {
                        // We try to create the OB if it does not exist.
                        splittedOBsToInsert.Clear();
                        splittedOBsToInsert.Add(actualObNumber);
                        // The creation result is not checked here; a failed creation shows up as
                        // an empty lookup below and leaves the number in the list.
                        this.CreateMissingBlocks(controllerTargetCoreObject, splittedOBsToInsert, folder, RseBlockClassType.OB, DOLExternal.ProgrammingLanguage.BRIVOBEX);

                        // try again.
                        obFromTarget = folder.FindBlockByAddress(m_BlockService, RseBlockClassType.OB, actualObNumber);
                    }

                    // This can be more than one OB, is not allowed for compilation.
                    if (obFromTarget != null
                        && obFromTarget.Length == 1)
                    {
                        // Runs for each single-match OB before the check for an existing call.
                        this.m_RSECallServiceProvider.UpdateIdents(actualObNumber, folder);
                        // An OB that already holds a call is removed from the list without
                        // counting as a success.
                        if (!this.m_RSECallServiceProvider.ExistsRSECallInOB(actualObNumber, folder))
                        {
                            bool isSplittedSuccessfull = false;
                            // Only RseException is caught below; any other exception leaves this
                            // method.
                            try
                            {
                                // The title comes from the settings' deleted compile unit titles
                                // for this OB and may be null.
                                IDictionary<CultureInfo, string> multiLanguageTitle = GetDeletedCompileUnitTitleDictionary(rseSettingsProxy, actualObNumber);
                                isSplittedSuccessfull = this.m_RSECallServiceProvider.InsertRSECallInOB(rseIecplFacade, actualObNumber,
                                    rseSettingsProxy.FBBlockNumber, rseSettingsProxy.FBBlockName,
                                    rseSettingsProxy.DBBlockNumber, rseSettingsProxy.DBBlockName,
                                    folder, feedbackLog, rseSettingsProxy.ListMultiLanguageComment, multiLanguageTitle);

                                // After the insert call, the proxy's insert list is read again,
                                // and this OB number is appended and written back only if it is
                                // absent.
                                List<int> toInsertAndCorrect = rseSettingsProxy.OBNumbersToInsertRSECall;
                                if (false == toInsertAndCorrect.Contains(actualObNumber))
                                {
                                    toInsertAndCorrect.Add(actualObNumber);
                                    rseSettingsProxy.ReplaceOBNumbersToInsertRSECall(toInsertAndCorrect);
                                }
                            }
                            catch (RseException)
                            {
                                // nothing to do, the OB number stays in the list, if exception was thrown
                            }

                            // now look if the index has to be decremented.
                            if (isSplittedSuccessfull)
                            {
                                toInsert.RemoveAt(i);
                                allOkBlock = true;
                            }
                        }
                        else
                        {
                            toInsert.RemoveAt(i);
                        }
                    }
                }
            }

            if (toDelete != null && toDelete.Count > 0)
            {
                // Index has to fixed here, because the list can be changed inside the loop.
                for (int i = toDelete.Count - 1; i >= 0; i--)
                {
                    int actObNumber = toDelete[i];
                    // Deletion looks only in the folder. An OB that is not there is dropped from
                    // the list and is not treated as an error.
                    obFromTarget = folder.FindBlockByAddress(m_BlockService, RseBlockClassType.OB, actObNumber);

                    if (obFromTarget != null
                        && obFromTarget.Length > 0)
                    {
                        string fbCallName;
                        string dbCallName;
                        int callableFBNumber;
                        int instanceDBNumber;

                        // The FB and DB names and numbers found in the existing call are what
                        // DeleteRSECallOutOfOB is given, not the configured settings.
                        if (this.m_RSECallServiceProvider.ExistsRSECallInOB(actObNumber, folder, out fbCallName, out dbCallName, out callableFBNumber, out instanceDBNumber))
                        {
                            ICoreText comment;
                            IDictionary<CultureInfo, string> commentMultiLanguage;

                            bool isDeleted = this.m_RSECallServiceProvider.DeleteRSECallOutOfOB(rseIecplFacade, actObNumber,
                                callableFBNumber, fbCallName,
                                instanceDBNumber, dbCallName,
                                folder, out comment, out commentMultiLanguage);

                            // Any comment taken from the removed call is saved into the settings,
                            // whether or not the deletion itself succeeded.
                            if ((comment != null) || (commentMultiLanguage.Count > 0))
                            {
                                RseCallServiceProvider.SaveRSECallComment(actObNumber, comment, commentMultiLanguage, rseSettingsProxy);
                            }

                            // A failed deletion leaves the number in toDelete, so callers report
                            // it.
                            if (isDeleted)
                            {
                                // now look if the index has to be decremented.
                                toDelete.RemoveAt(i);
                                allOkBlock = true;
                            }
                        }
                        else
                        {
                            toDelete.RemoveAt(i);
                        }
                    }
                    else
                    {
                        toDelete.RemoveAt(i);
                    }
                }
            }

            // The out lists are the list objects read from the proxy at the start, now holding
            // only the unhandled numbers; they are null if the proxy returned null.
            insertErrors = toInsert;
            deleteErrors = toDelete;
            return allOkBlock;
        }

        /// <summary>
        /// Returns null when the proxy is null, when its dictionary is empty, or when the
        /// dictionary has no entry for this OB number.
        /// </summary>
        private static IDictionary<CultureInfo, string> GetDeletedCompileUnitTitleDictionary(IRseSettingsProxy rseSettingsProxy, int obNumber)
        {
            IDictionary<CultureInfo, string> multiLanguageTitle = null;
            if (rseSettingsProxy != null && rseSettingsProxy.DeletedCompileUnitTitleDictionary.Count > 0)
            {
                rseSettingsProxy.DeletedCompileUnitTitleDictionary.TryGetValue(obNumber, out multiLanguageTitle);
            }
            return multiLanguageTitle;
        }

    }
}
