using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Rse.Interfaces.Exceptions;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Logic.__res;
using Siemens.Welrator.RSE.Interfaces;

namespace Siemens.Welrator.Rse.Logic.Services
{
    /// <summary>
    /// Provides actions for insert RSE Call, e.g. checking whether insert RSE Call are allowed.
    /// </summary>
    public class OBConfigurationService : IOBConfigurationService
    {
        /// <summary>
        /// Holds a reference to the service provider.
        /// </summary>
        private IServiceProvider m_ServiceProvider;

        /// <summary>
        /// The call service provider (lazy loaded).
        /// </summary>
        private IRSECallServiceProvider m_LazyLoadedCallServiceProvider;

        /// <summary>
        /// The block service (lazy loaded).
        /// </summary>
        private IRseBlockService m_LazyLoadedRseBlockService;

        /// <summary>
        /// Gets the call service provider.
        /// </summary>
        private IRSECallServiceProvider CallServiceProvider
        {
            // This is resolved on first use and cached, so Init must run before any member that
            // uses it.
            get
            {
                if (m_LazyLoadedCallServiceProvider == null)
                {
                    m_LazyLoadedCallServiceProvider =
                        (IRSECallServiceProvider) m_ServiceProvider.GetService(typeof(IRSECallServiceProvider));
                }

                return m_LazyLoadedCallServiceProvider;
            }
        }

        /// <summary>
        /// Gets the rse block service.
        /// </summary>
        private IRseBlockService RseBlockService
        {
            get
            {
                if (m_LazyLoadedRseBlockService == null)
                {
                    m_LazyLoadedRseBlockService =
                        (IRseBlockService) m_ServiceProvider.GetService(typeof(IRseBlockService));
                }

                return m_LazyLoadedRseBlockService;
            }
        }

        /// <summary>
        /// Inits the service class with the corresponding service provider.
        /// </summary>
        /// <param name="serviceProvider"> The service provider object.</param>
        public void Init(IServiceProvider serviceProvider)
        {
            if (serviceProvider == null)
            {
                throw new ArgumentNullException("serviceProvider");
            }

            m_ServiceProvider = serviceProvider;
        }

        /// <summary>
        /// Checks whether the the OBs between Start-up and the last Cyclic OB are contiguous. 
        /// Only OBs in which an RSE call is already inserted or should be inserted must not contain any gaps. 
        /// </summary>
        /// <param name="obNumber">The to checked OB number.</param>
        /// <param name="newValue">The to be proposed state whether an rse call should be inserted in the OB. </param>
        /// <param name="instanceData">Provides data for executing Insert RSE Call actions.</param>
        /// <param name="supportedOBs">The supported hardware OB numbers.</param>
        /// <param name="errorInfo">Holds error information.</param>
        /// <returns>True, if the proposed serqtting of the OB number would violate the rule, otherwise false.</returns>
        public bool IsInsertRSECallInOBRuleViolated(int obNumber, bool newValue, IRseInstanceData instanceData,
            IList<int> supportedOBs, IErrorInfo errorInfo)
        {
            if (errorInfo == null)
            {
                throw new ArgumentNullException("errorInfo");
            }

            if (instanceData == null)
            {
                throw new ArgumentNullException("instanceData");
            }

            bool isInsertRseCallInOBRuleViolated;
            // OBs outside the known startup, cyclic and error sets are reported as not violating
            // any rule, and errorInfo is reset to the default ErrorInfo state.
            if (GetAllSupportedOBNumbers(supportedOBs).Contains(obNumber))
            {
                try
                {
                    isInsertRseCallInOBRuleViolated = IsInsertRSECallInOBRuleViolated(obNumber, newValue,
                        instanceData.SettingsProxy.OBNumbersToInsertRSECall, instanceData.SettingsProxy.OBNumbersToDeleteRSECall, errorInfo
                        , instanceData.CpuCoreObject, supportedOBs,
                        instanceData.SettingsProxy.FBBlockName, instanceData.SettingsProxy.FBBlockNumber
                        , instanceData.SettingsProxy.DBBlockName, instanceData.SettingsProxy.DBBlockNumber);
                }
                catch (ArgumentNullException argumentNullException)
                {
                    // An ArgumentNullException from the rule check is rethrown as an RseException
                    // that names the OB, keeping the original as the inner exception.
                    throw new RseException(
                        String.Format(CultureInfo.InvariantCulture, "Could not retrieve the information for OB{0}, whether the RSE Call violates the rule in which OB's an Call have to exists.", 
                            obNumber)
                        , argumentNullException);
                }
            }
            else
            {
                IErrorInfo noError = new ErrorInfo();
                // Return a noError object because there are cases (e.g. in the XML test project) where the service container
                // not only includes an RseInstanceData object but also instances of OBErrorHandlingInformation.

                errorInfo.ErrorDescription = noError.ErrorDescription;
                errorInfo.ErrorState = noError.ErrorState;

                isInsertRseCallInOBRuleViolated = false;
            }

            return isInsertRseCallInOBRuleViolated;
        }

        /// <summary>
        /// Get whether an RSE call should be inserted in the given OB.
        /// </summary>
        /// <param name="obNumber">The OB number.</param>
        /// <param name="obNumbersToDeleteRSECall">The OB numbers from which currently RSE calls should be deleted</param>
        /// <param name="obNumbersToInsertRSECall">The OB numbers to which currently RSE calls should be inserted</param>
        /// <param name="cpuCoreObject">The core object of the PLC.</param>
        /// <returns></returns>
        public bool GetInsertRSECall(int obNumber, List<int> obNumbersToDeleteRSECall, List<int> obNumbersToInsertRSECall,
            IRSECoreObject cpuCoreObject)
        {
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

            bool rseCallShouldBeInserted = false;

            bool rseCallExistsInOB;

            try
            {
                rseCallExistsInOB = CallServiceProvider.ExistsRSECallInOB(obNumber, cpuCoreObject);
            }
            catch (ArgumentException)
            {
                // An ArgumentException from the call lookup is treated as the OB having no RSE
                // call. Other exceptions propagate.
                rseCallExistsInOB = false;
            }
            bool rseCallShouldBeDeleted = obNumbersToDeleteRSECall.Contains(obNumber);
            bool rseCallShouldBeInserted1 = obNumbersToInsertRSECall.Contains(obNumber);

            // These eight cases reduce to one rule: the OB ends up with a call when it has one and
            // no delete request, or when it has none and has an insert request. The single
            // exception is an OB that has a call and has both requests, which yields false.
            if (!rseCallExistsInOB && !rseCallShouldBeDeleted && !rseCallShouldBeInserted1)
            {
                rseCallShouldBeInserted = false;
            }
            else if (!rseCallExistsInOB && !rseCallShouldBeDeleted && rseCallShouldBeInserted1)
            {
                rseCallShouldBeInserted = true;
            }
            else if (!rseCallExistsInOB && rseCallShouldBeDeleted && !rseCallShouldBeInserted1)
            {
                rseCallShouldBeInserted = false;
            }
            else if (!rseCallExistsInOB && rseCallShouldBeDeleted && rseCallShouldBeInserted1)
            {
                rseCallShouldBeInserted = true;
            }
            else if (rseCallExistsInOB && !rseCallShouldBeDeleted && !rseCallShouldBeInserted1)
            {
                rseCallShouldBeInserted = true;
            }
            else if (rseCallExistsInOB && !rseCallShouldBeDeleted && rseCallShouldBeInserted1)
            {
                rseCallShouldBeInserted = true;
            }
            else if (rseCallExistsInOB && rseCallShouldBeDeleted && !rseCallShouldBeInserted1)
            {
                rseCallShouldBeInserted = false;
            }
            else if (rseCallExistsInOB && rseCallShouldBeDeleted && rseCallShouldBeInserted1)
            {
                rseCallShouldBeInserted = false;
            }

            return rseCallShouldBeInserted;
        }

        /// <summary>
        /// Changes the insert rse call status associated with the obNumber.
        /// </summary>
        /// <param name="obNumber">The number of the OB.</param>
        /// <param name="add">True, if call should be added, otherwise false.</param>
        /// <param name="obNumbersToDelete">List with OB numbers for which the rse call entry shall be deleted.</param>
        /// <param name="obNumbersToInsert">List with OB numbers for which the rse call entry shall be inserted.</param>
        /// <param name="cpuCoreObject">The core object of the PLC.</param>
        public void HandleInsertRSECallInformation(int obNumber, bool add, List<int> obNumbersToDelete,
            List<int> obNumbersToInsert, IRSECoreObject cpuCoreObject)
        {
            if (obNumbersToDelete == null)
            {
                throw new ArgumentNullException("obNumbersToDelete");
            }

            if (obNumbersToInsert == null)
            {
                throw new ArgumentNullException("obNumbersToInsert");
            }

            var rseCallExistsInOB = false;

            try
            {
                rseCallExistsInOB = CallServiceProvider.ExistsRSECallInOB(obNumber, cpuCoreObject);
            }
            catch (ArgumentException)
            {
                rseCallExistsInOB = false;
            }

            bool rseCallShouldBeDeleted = obNumbersToDelete.Contains(obNumber);

            bool rseCallShouldBeInserted = obNumbersToInsert.Contains(obNumber);

            if (add)
            {
                HandleAddRseCalls(obNumber, obNumbersToDelete,
                    obNumbersToInsert, rseCallExistsInOB, rseCallShouldBeDeleted, rseCallShouldBeInserted);
            }
            else
            {
                HandleDeleteCalls(obNumber, obNumbersToDelete,
                                  obNumbersToInsert, rseCallExistsInOB, rseCallShouldBeDeleted, rseCallShouldBeInserted);
            }
        }

        /// <summary>
        /// Checks, whether the PLC supports the given OB.
        /// </summary>
        /// <param name="obNumber">The corresponding OB number.</param>
        /// <param name="cpuCoreObject">The IRSECoreObject object.</param>
        /// <param name="rseIecplFacade">The rse Iecpl facade.</param>
        /// <returns></returns>
        public bool ExistsOB(int obNumber, IRSECoreObject cpuCoreObject, IRSEIecplFacade rseIecplFacade)
        {
            bool result = false;
            // A null result from the block service is treated as "the OB does not exist".
            IList<int> ListOfExistingOBNumbers = RseBlockService.GetListOfExistingOBNumbers(rseIecplFacade, cpuCoreObject);
            if ((ListOfExistingOBNumbers != null) && ListOfExistingOBNumbers.Contains(obNumber))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Gets the insert RSE Call status associated with the given OB number.
        /// </summary>
        /// <param name="obNumber">The number of the OB.</param>
        /// <param name="add">True, if Insert RSE Call should be added, otherwise false.</param>
        /// <param name="instanceData">The instance data.</param>
        public void SetInsertRSECall(int obNumber, bool add, IRseInstanceData instanceData)
        {
            if (instanceData == null)
            {
                throw new ArgumentNullException("instanceData");
            }

            // These lists are changed in place and then passed back through the Replace methods,
            // so the proxy sees the new state.
            List<int> tmpObNumbersToDeleteRSECall = instanceData.SettingsProxy.OBNumbersToDeleteRSECall;
            List<int> tmpObNumbersToInsertRSECall = instanceData.SettingsProxy.OBNumbersToInsertRSECall;

            try
            {
                HandleInsertRSECallInformation(obNumber, add, tmpObNumbersToDeleteRSECall, tmpObNumbersToInsertRSECall, instanceData.CpuCoreObject);

                instanceData.SettingsProxy.ReplaceOBNumbersToDeleteRSECall(tmpObNumbersToDeleteRSECall);
                instanceData.SettingsProxy.ReplaceOBNumbersToInsertRSECall(tmpObNumbersToInsertRSECall);
            }
            catch (ArgumentNullException argumentNullException)
            {
                throw new RseException("Could not set the Insert RSE Call information."
                                           , argumentNullException);
            }
        }

        /// <summary>
        /// Update OB configuration data based on existing OBs.
        /// </summary>
        /// <param name="instanceData">The instance data.</param>
        public void UpdatedOBConfigurationDataBasedOnExistingOBs(IRseInstanceData instanceData)
        {
            ICommandProcessor commandProcessor =
                (ICommandProcessor)m_ServiceProvider.GetService(typeof(ICommandProcessor));

            // The command carries the instance data first and this service second; the handler for
            // "Rse.UpdateObConfiguration" receives them in that order.
            ICommand command = commandProcessor.CreateCommand("Rse.UpdateObConfiguration");
            command.CommandTarget = null;
            command.CommandObjects = new List<object>(2);
            command.CommandObjects.Add(instanceData);
            command.CommandObjects.Add(this);
            // Init must have been called first, otherwise m_ServiceProvider is null. The command
            // processor itself is not checked for null.
            command = commandProcessor.Execute(command);
        }

        /// <summary>
        /// Update OB configuration data based on existing OBs.
        /// </summary>
        /// <param name="instanceData">The instance data.</param>
        internal void InternallyUpdatedOBConfigurationDataBasedOnExistingOBs(IRseInstanceData instanceData)
        {
            // Write-back order matters: the error OB corrections come first, then the startup and
            // cyclic corrections, then the scan of actual calls, then reconciliation, and finally
            // the removal of the error OBs where a call is not allowed. Only after that are the
            // lists stored back.
            IList<int> existingOBNumbers = RseBlockService.GetListOfExistingOBNumbers(instanceData, instanceData.CpuCoreObject);

            List<int> oBsToCreate = instanceData.SettingsProxy.OBsToCreate;

            List<int> listOfRSECallsInExistingOBs = instanceData.SettingsProxy.OBNumbersToDeleteRSECall;
            List<int> obNumbersToInsertRSECall = instanceData.SettingsProxy.OBNumbersToInsertRSECall;

            EnsureErrorOBSettingsAreCorrect(instanceData, existingOBNumbers, oBsToCreate, obNumbersToInsertRSECall);

            // GetProjectCompatibilityVersion returns -1 when no Version service is registered, so
            // in that case the startup and cyclic corrections are skipped here.
            // CheckForNeedCompile applies them without this gate.
            if (GetProjectCompatibilityVersion() > 11)
            {
                EnsureStartupAndCyclicOBSettingsAreCorrect(instanceData, existingOBNumbers, oBsToCreate, obNumbersToInsertRSECall, listOfRSECallsInExistingOBs);
            }

            // This list holds the calls that really exist in the OBs, while
            // listOfRSECallsInExistingOBs is the stored delete list.
            var tmpListOfRSECallsInExistingOBs = new List<int>();
            foreach (var existingOBNumber in existingOBNumbers)
            {
                if (CallServiceProvider.ExistsRSECallInOB(existingOBNumber, instanceData.CpuCoreObject))
                {
                    tmpListOfRSECallsInExistingOBs.Add(existingOBNumber);
                }
            }

            UpdateOBConfigurationData(existingOBNumbers
                                      , tmpListOfRSECallsInExistingOBs
                                      , oBsToCreate
                                      , listOfRSECallsInExistingOBs
                                      , obNumbersToInsertRSECall
                                      , instanceData.SettingsProxy.EnableRse);

            // The error OBs where a call is not allowed are removed last, so the earlier steps
            // cannot add them back.
            IList<int> tmpErrorOBNumbersWhereAnRSECallIsNotAllowed = GetErrorOBNumbersWhereAnRSECallIsNotAllowed(obNumbersToInsertRSECall);

            foreach (int obNumbersToRemoveFromObNumbersToInsertRSECall in tmpErrorOBNumbersWhereAnRSECallIsNotAllowed)
            {
                obNumbersToInsertRSECall.Remove(obNumbersToRemoveFromObNumbersToInsertRSECall);
            }

            foreach (int obNumbersToRemoveFromListOfRSECallsInExistingOBs in tmpErrorOBNumbersWhereAnRSECallIsNotAllowed)
            {
                listOfRSECallsInExistingOBs.Remove(obNumbersToRemoveFromListOfRSECallsInExistingOBs);
            }

            // The lists from the settings proxy are modified in place and then handed back through
            // the Replace methods, so the stored settings change only here.
            instanceData.SettingsProxy.ReplaceOBsToCreate(oBsToCreate);
            instanceData.SettingsProxy.ReplaceOBNumbersToInsertRSECall(obNumbersToInsertRSECall);
            instanceData.SettingsProxy.ReplaceOBNumbersToDeleteRSECall(listOfRSECallsInExistingOBs);
        }
        /// <summary>
        /// Checks whether activating the OB Configuration is necessary or not.
        /// </summary>
        /// <param name="instanceData">Aggregated object. Provides service information, e.g. Call Service Provider or used RseVersion.</param>
        /// <param name="tmpOBsToCreate">The temporary OBs which should be created. The method works on a copy of the information.</param>
        /// <returns>True, if activation of the OB Configuration is necessary.</returns>
        public bool CheckForNeedCompile(IRseInstanceData instanceData, List<int> tmpOBsToCreate)
        {
            if (instanceData == null)
            {
                throw new ArgumentNullException("instanceData");
            }

            if (tmpOBsToCreate == null)
            {
                throw new ArgumentNullException("tmpOBsToCreate");
            }

            IList<int> existingOBNumbers = RseBlockService.GetListOfExistingOBNumbers(instanceData, instanceData.CpuCoreObject);

            // The settings lists are copied element by element so that the check leaves the stored
            // settings unchanged. Only tmpOBsToCreate, which belongs to the caller, is modified.
            var tmpListOfRSECallsInExistingOBs = new List<int>();
            for (int i = 0; i < instanceData.SettingsProxy.OBNumbersToDeleteRSECall.Count; i++)
            {
                tmpListOfRSECallsInExistingOBs.Add(instanceData.SettingsProxy.OBNumbersToDeleteRSECall[i]);
            }

            var tmpObNumbersToInsertRSECall = new List<int>();
            for (int i = 0; i < instanceData.SettingsProxy.OBNumbersToInsertRSECall.Count; i++)
            {
                tmpObNumbersToInsertRSECall.Add(instanceData.SettingsProxy.OBNumbersToInsertRSECall[i]);
            }

            EnsureErrorOBSettingsAreCorrect(instanceData, existingOBNumbers, tmpOBsToCreate, tmpObNumbersToInsertRSECall);

            EnsureStartupAndCyclicOBSettingsAreCorrect(instanceData, existingOBNumbers, tmpOBsToCreate, tmpObNumbersToInsertRSECall, tmpListOfRSECallsInExistingOBs);

            var tmpListOfRSECallsInExistingOBs2 = new List<int>();
            foreach (int existingOBNumber in existingOBNumbers)
            {
                if (CallServiceProvider.ExistsRSECallInOB(existingOBNumber, instanceData.CpuCoreObject))
                {
                    tmpListOfRSECallsInExistingOBs2.Add(existingOBNumber);
                }
            }

            // Any OB still to be created that does not exist yet forces a compile, but only while
            // RSE is enabled.
            foreach (var obToCreateItem in tmpOBsToCreate)
            {
                bool isOBNumberInListExistingOBNumber = false;
                foreach (var existingOBNumberItem in existingOBNumbers)
                {
                    if (obToCreateItem == existingOBNumberItem)
                    {
                        isOBNumberInListExistingOBNumber = true;
                        break;
                    }
                }

                if (isOBNumberInListExistingOBNumber == false && instanceData.SettingsProxy.EnableRse)
                {
                    return true;
                }
            }

            // The create list is cleared before reconciliation, so UpdateOBConfigurationData sees
            // only existing OBs and the request lists.
            tmpOBsToCreate.Clear();

            if (UpdateOBConfigurationData(existingOBNumbers
                                          , tmpListOfRSECallsInExistingOBs2
                                          , tmpOBsToCreate
                                          , tmpListOfRSECallsInExistingOBs
                                          , tmpObNumbersToInsertRSECall
                                          , instanceData.SettingsProxy.EnableRse))
            {
                return true;
            }

            IList<int> errorOBNumbersWhereAnRSECallIsNotAllowed = GetErrorOBNumbersWhereAnRSECallIsNotAllowed(tmpObNumbersToInsertRSECall);

            foreach (int errorOBNumberItem in errorOBNumbersWhereAnRSECallIsNotAllowed)
            {
                tmpObNumbersToInsertRSECall.Remove(errorOBNumberItem);
            }

            foreach (int errorOBNumberItem in errorOBNumbersWhereAnRSECallIsNotAllowed)
            {
                tmpListOfRSECallsInExistingOBs.Remove(errorOBNumberItem);
            }

            foreach (int obNumber in existingOBNumbers)
            {
                // An existing OB that holds a call and has a pending delete request forces a
                // compile.
                if (tmpListOfRSECallsInExistingOBs.Contains(obNumber) && tmpListOfRSECallsInExistingOBs2.Contains(obNumber))
                {
                    return true;
                }
                if (tmpObNumbersToInsertRSECall.Contains(obNumber))
                {
                    // An existing OB with an insert request but no actual call forces a compile
                    // while RSE is enabled. Otherwise the request is treated as satisfied and
                    // removed.
                    if (!tmpListOfRSECallsInExistingOBs2.Contains(obNumber) && instanceData.SettingsProxy.EnableRse)
                    {
                        return true;
                    }

                    tmpObNumbersToInsertRSECall.Remove(obNumber);
                }
                else
                {
                    tmpListOfRSECallsInExistingOBs2.Contains(obNumber);
                }

                if (tmpListOfRSECallsInExistingOBs2.Contains(obNumber))
                {
                    tmpListOfRSECallsInExistingOBs2.Remove(obNumber);
                }
            }

            // Any insert request left over refers to an OB that does not exist, so a compile is
            // needed.
            if (tmpObNumbersToInsertRSECall.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Ensures that the error OBs are set correct.
        /// </summary>
        /// <param name="instanceData">Aggregated object. Provides service information, e.g. Call Service Provider or used RseVersion.</param>
        /// <param name="listOfExistingOBNumbers">List of OBs, which already exist in the current PLC Configuration.</param>
        /// <param name="tmpOBsToCreate">Temporary list of error OBs which to be created in the PLC Configuration.</param>
        /// <param name="tmpOBNumbersToInsertRSECall">Temporary list of error OBs, in which an RSE call should be inserted (which are not already arleady existing.</param>
        private void EnsureErrorOBSettingsAreCorrect(IRseInstanceData instanceData
                                                     , IList<int> listOfExistingOBNumbers
                                                     , List<int> tmpOBsToCreate
                                                     , List<int> tmpOBNumbersToInsertRSECall)
        {
            // The names say wake-up, but these lists hold the supported error OBs (70 to 86).
            IList<int> supportedWakeUpOBs = GetSupportedErrorOBNumbers(instanceData.ReadPlcSupportedObNumbers());
            IList<int> errorOBNumbersWhereAnRSECallIsNotAllowed = GetErrorOBNumbersWhereAnRSECallIsNotAllowed(supportedWakeUpOBs);
            foreach (int supportedWakeUpOB in supportedWakeUpOBs)
            {
                // A supported error OB where a call is allowed is scheduled for creation and
                // insertion when it is missing, and for insertion when it exists without a call.
                // Duplicates are never added.
                if (!listOfExistingOBNumbers.Contains(supportedWakeUpOB) && !errorOBNumbersWhereAnRSECallIsNotAllowed.Contains(supportedWakeUpOB))
                {
                    if (!tmpOBsToCreate.Contains(supportedWakeUpOB))
                    {
                        tmpOBsToCreate.Add(supportedWakeUpOB);
                    }

                    if (!tmpOBNumbersToInsertRSECall.Contains(supportedWakeUpOB))
                    {
                        tmpOBNumbersToInsertRSECall.Add(supportedWakeUpOB);
                    }
                }
                else if (listOfExistingOBNumbers.Contains(supportedWakeUpOB) && !errorOBNumbersWhereAnRSECallIsNotAllowed.Contains(supportedWakeUpOB)
                         && !CallServiceProvider.ExistsRSECallInOB(supportedWakeUpOB, instanceData.CpuCoreObject))
                {
                    if (!tmpOBNumbersToInsertRSECall.Contains(supportedWakeUpOB))
                    {
                        tmpOBNumbersToInsertRSECall.Add(supportedWakeUpOB);
                    }
                }
            }

            // OB 85 is scheduled for creation when supported and missing, even though it never
            // gets an RSE call.
            if (supportedWakeUpOBs.Contains(85) && !listOfExistingOBNumbers.Contains(85) && !tmpOBsToCreate.Contains(85))
            {
                tmpOBsToCreate.Add(85);
            }
        }

        /// <summary>
        /// Ensures that the Startup and Cyclc OBs are set correctly.
        /// </summary>
        /// <param name="instanceData">Aggregated object. Provides service information, e.g. Call Service Provider or used RseVersion.</param>
        /// <param name="listOfExistingOBNumbers">List of OBs which already exist in the PLC configuration.</param>
        /// <param name="tmpOBsToCreate">Temporary list of Startup and cyclic OBs which are to be created in the PLC configuration.</param>
        /// <param name="tmpOBNumbersToInsertRSECall">Temporary list of Startup and cyclic OBs with an RSE call should be inserted and which does not already exist.</param>
        /// <param name="tmpOBNumbersToDeleteRSECall">Temporary list of OBs in which an RSE call should be inserted but whic do not exist.</param>
        private static void EnsureStartupAndCyclicOBSettingsAreCorrect(IRseInstanceData instanceData, IList<int> listOfExistingOBNumbers, IList<int> tmpOBsToCreate,
            List<int> tmpOBNumbersToInsertRSECall, List<int> tmpOBNumbersToDeleteRSECall)
        {
            List<int> supportedStartupAndCyclicOBNumbers = GetSupportedStartupAndCyclicOBNumbers(instanceData.ReadPlcSupportedObNumbers());
            IList<int> StartupAndCyclicOBNumbersWhereAnRSECallIsNotAllowed = GetStartupAndCyclicOBNumbersWhereAnRSECallIsNotAllowed(supportedStartupAndCyclicOBNumbers);
            foreach (int startupOBNumber in supportedStartupAndCyclicOBNumbers)
            {
                // Is the startup OB
                if (startupOBNumber == 1)
                {
                    if (!listOfExistingOBNumbers.Contains(startupOBNumber) && !tmpOBsToCreate.Contains(startupOBNumber))
                    {
                        tmpOBsToCreate.Add(startupOBNumber);
                    }

                    if (!tmpOBNumbersToInsertRSECall.Contains(startupOBNumber))
                    {
                        tmpOBNumbersToInsertRSECall.Add(startupOBNumber);
                    }

                    if (tmpOBNumbersToDeleteRSECall.Contains(startupOBNumber))
                    {
                        tmpOBNumbersToDeleteRSECall.Remove(startupOBNumber);
                    }
                }
                else if (StartupAndCyclicOBNumbersWhereAnRSECallIsNotAllowed.Contains(startupOBNumber))
                {
                    // OBs where an entry has to be delete
                    if (listOfExistingOBNumbers.Contains(startupOBNumber) && !tmpOBNumbersToDeleteRSECall.Contains(startupOBNumber))
                    {
                        tmpOBNumbersToDeleteRSECall.Add(startupOBNumber);
                    }

                    if (tmpOBsToCreate.Contains(startupOBNumber))
                    {
                        tmpOBsToCreate.Remove(startupOBNumber);
                    }

                    if (tmpOBNumbersToInsertRSECall.Contains(startupOBNumber))
                    {
                        tmpOBNumbersToInsertRSECall.Remove(startupOBNumber);
                    }
                }
            }            
        }

        /// <summary>
        /// This method performs a check of the old OB configuration data.
        /// Checks whether an RSE call in a specific OB (or which should be inserted in suxh an
        /// OB) violates rules or not.
        /// The following rules are checked:
        /// 1.	General rule:
        ///     For further checks it is distinguished between OBs which allow RSE calls in the generc RSE library version 11 and OBs which are allowed as identical OBs
        ///     but which in which an RSE call is not allowed in the generic RSE library version 11.
        /// </summary>
        /// <param name="cpuCoreObject">.</param>
        /// <param name="plcSupportedObs">List of OBs which are supported by the PLC.</param>
        /// <param name="rseDBName">Optional the name of the rse DB in the current PLC configuration.</param>
        /// <param name="rseDBNumber">Optional the number of the rse DB in the current PLC configuration.</param>
        /// <param name="rseFBName">The name of the RSE FB.</param>
        /// <param name="rseFBNumber">The number of the RSE FB.</param>
        /// <param name="tmpOBNumbersToDeleteRSECall">List with the current OBs in which a delete Call OB should be inserted.</param>
        /// <param name="tmpOBNumbersToInsertRSECall">List with the current OBs in which an insert RSE Call should be inserted.</param>
        /// <returns>Rule violation information.</returns>
        public IErrorInfo CheckOBRules(IRSECoreObject cpuCoreObject, IList<int> plcSupportedObs, string rseDBName, int rseDBNumber, string rseFBName, 
                                       int rseFBNumber, List<int> tmpOBNumbersToDeleteRSECall, List<int> tmpOBNumbersToInsertRSECall)
        {
            IErrorInfo errorInformation = new ErrorInfo();

            // Each OB's state is evaluated with GetInsertRSECall, so the result reflects existing
            // calls combined with the pending request lists.
            bool obNumber1Selected = GetInsertRSECall(1, tmpOBNumbersToDeleteRSECall, tmpOBNumbersToInsertRSECall, cpuCoreObject);

            IList<int> supportedWakeUpOBs = GetRseSupportedOBs(GetSupportedWakeUpOBNumbers(plcSupportedObs), OBConfigurationType.Normal);

            int editedWakeUpOBsCount = 0;

            if (supportedWakeUpOBs.Count > 0)
            {
                foreach (int item in supportedWakeUpOBs)
                {
                    if (GetInsertRSECall(item, tmpOBNumbersToDeleteRSECall, tmpOBNumbersToInsertRSECall, cpuCoreObject))
                    {
                        editedWakeUpOBsCount++;
                    }
                }
            }

            // For a startup list, this returns the supported startup OBs (100 to 102) in sorted
            // order, because OB 1 and the wake-up OBs are filtered out.
            IList<int> supportedOBs = GetRseSupportedOBs(GetSupportedStartupOBs(plcSupportedObs), OBConfigurationType.Normal);
            // This flag stays true only while no supported startup OB is selected.
            bool oBNumber100Selected = true;
            bool atLeastOneStartupOBSelected;

            if (supportedOBs.Count > 0)
            {
                // This flag stays true only when every supported startup OB is selected. It is
                // false when the PLC supports none of them.
                atLeastOneStartupOBSelected = true;

                foreach (int item in supportedOBs)
                {
                    if (GetInsertRSECall(item, tmpOBNumbersToDeleteRSECall, tmpOBNumbersToInsertRSECall, cpuCoreObject))
                    {
                        oBNumber100Selected = false;
                    }
                    else
                    {
                        atLeastOneStartupOBSelected = false;
                    }
                }
            }
            else
            {
                atLeastOneStartupOBSelected = false;
            }

            bool ruleViolation;

            if (obNumber1Selected)
            {
                if (editedWakeUpOBsCount == 0 && oBNumber100Selected != false)
                {
                    ruleViolation = true;
                }
                else
                {
                    ruleViolation = false;
                }
            }
            else
            {
                if (editedWakeUpOBsCount == 1 && atLeastOneStartupOBSelected != false)
                {
                    ruleViolation = true;
                }
                else
                {
                    ruleViolation = false;
                }
            }

            // The error text is raised when the computed flag is false. It lists all supported
            // startup OBs, not only the selected ones.
            if (!ruleViolation)
            {
                IList<int> oBNumbersWithInsertRseCall = GetSupportedStartupOBs(plcSupportedObs);
                StringBuilder stringBuilder = new StringBuilder();

                foreach (int obNumber in oBNumbersWithInsertRseCall)
                {
                    if (stringBuilder.Length > 0)
                    {
                        stringBuilder.Append(",");
                    }
                    stringBuilder.Append(obNumber);
                }

                MultiLanguageString multiLanguageString;
                {
                    multiLanguageString = new MultiLanguageString(
                        "BusinessLogicOBConfiguration_ErrorMessageForStartupAndCyclicOBs",
                        Path.GetFileNameWithoutExtension(this.GetType().Assembly.CodeBase),
                        General.ResourceManager.BaseName);

                    // The resource string takes three placeholders, in this order: FB name, DB
                    // name, and the comma-separated OB list, for example "100,101".
                    errorInformation.ErrorDescription = String.Format(CultureInfo.InvariantCulture,
                                                                      multiLanguageString.ToString(
                                                                          CultureInfo.InvariantCulture),
                                                                      rseFBName,
                                                                      rseDBName, 
                                                                      stringBuilder.ToString());
                    
                    errorInformation.ErrorState = ErrorState.Error;
                }
            }

            // The error-OB warning is evaluated only when no error was set above, so at most one
            // message is reported.
            if (errorInformation.ErrorState == ErrorState.OK)
            {
                IList<int> listOfSupportedErrorOBs = GetRseSupportedOBs(GetSupportedErrorOBNumbers(plcSupportedObs), OBConfigurationType.Error);
                IList<int> listOfErrorOBNumbersWhereAnRSECallIsNotAllowed = GetErrorOBNumbersWhereAnRSECallIsNotAllowed(listOfSupportedErrorOBs);

                // OBs 80, 84 and 85 are excluded, so they never appear in the warning even when
                // they are unselected.
                foreach (int obNumber in listOfErrorOBNumbersWhereAnRSECallIsNotAllowed)
                {
                    listOfSupportedErrorOBs.Remove(obNumber);
                }

                if (listOfSupportedErrorOBs.Count > 0)
                {
                    List<int> oBNumbersWithoutInsertRseCall = new List<int>();
                    foreach (int obNumber in listOfSupportedErrorOBs)
                    {
                        if (!GetInsertRSECall(obNumber, tmpOBNumbersToDeleteRSECall,
                                                               tmpOBNumbersToInsertRSECall,
                                                               cpuCoreObject))
                        {
                            oBNumbersWithoutInsertRseCall.Add(obNumber);
                        }
                    }

                    if (oBNumbersWithoutInsertRseCall.Count > 0)
                    {
                        StringBuilder stringBuilder = new StringBuilder();
                        foreach (int obNumber in oBNumbersWithoutInsertRseCall)
                        {
                            if (stringBuilder.Length > 0)
                            {
                                stringBuilder.Append(",");
                            }
                            stringBuilder.Append(obNumber);
                        }

                        MultiLanguageString multiLanguageString;
                        {
                            multiLanguageString = new MultiLanguageString(
                                "BusinessLogicOBConfiguration_WarningMessageForErrorOBs",
                                Path.GetFileNameWithoutExtension(this.GetType().Assembly.CodeBase),
                                General.ResourceManager.BaseName);

                            errorInformation.ErrorDescription = String.Format(CultureInfo.InvariantCulture,
                                                                              multiLanguageString.ToString(
                                                                                  CultureInfo.InvariantCulture), 
                                                                              stringBuilder.ToString());
                            errorInformation.ErrorState = ErrorState.Warning;
                        }
                    }
                }
            }

            return errorInformation;
        }

        /// <summary>
        /// This method performs a check of the old OB configuration data.
        /// Checks whether an RSE call in a specific OB (or which should be inserted in suxh an
        /// OB) violates gernic, PLC spezific or TIA specific rules.
        /// The following rules are checked:
        /// 1.	General rule:
        ///     For further checks it is distinguished between OBs which allow RSE calls in the generc RSE library version 11 and OBs which are allowed as identical OBs
        ///     but which in which an RSE call is not allowed in the generic RSE library version 11.
        /// 2.	Identical OBs
        ///     These are OBs which do exist in both platforms, S7 ANSI C as well as in TIA. E.g. WakeUp OBs
        ///     2.1.	An RSE call can be inserted in each WakeUp OB supported by the PLC.
        ///     2.2.	There is no violation if the user selects to insert an RSE calls in as least one of the Startup OB
        /// 3.  Startup OBs:
        ///     Only insert an RSE Call in exactly one Startup OB. (OB 100, OB 101 or OB 102)
        ///     This case depends also on the selection of an RSE call in OB 1.
        ///         it is not allowed to insert an RSE call in
        ///         Case A) OB1 AND in at least one other Startup OB
        ///         Case B) OB TIA-Startup (OB100, TIA-V13.SP1 or newer)
        /// 4.  Error OBs:
        ///     Inserting an RSE call in this OBs can lead into an error which causes a stop of the PLC
        /// </summary>
        /// <param name="obNumber">The to checked OB number.</param>
        /// <param name="newValue">The to be proposed state whether an rse call should be inserted in the OB. </param>
        /// <param name="obNumbersToInsertRSECall">List of OBs in which should be inserted an RSE call.</param>
        /// <param name="obNumbersToDeleteRSECall">List of OBs in which an RSECall should be deleted.</param>
        /// <param name="cpuCoreObject">ICore object of PLC.</param>
        /// <param name="plcSupportedOBs">List of supported OBs.</param>
        /// <param name="rseFBName">The name of the RSE FB.</param>
        /// <param name="rseFBNumber">The number of the RSE FB.</param>
        /// <param name="rseDBName">The name of the RSE DB.</param>
        /// <param name="rseDBNumber">The number of the RSE DB.</param>
        /// <param name="errorInfo">The to filled error info object.</param>
        /// <returns>True, if the generic, PLC specific or TIA specific rules are violated, otherwise false.</returns>
        private bool IsInsertRSECallInOBRuleViolated(int obNumber, bool newValue
                                                    , List<int> obNumbersToInsertRSECall, List<int> obNumbersToDeleteRSECall
                                                    , IErrorInfo errorInfo, IRSECoreObject cpuCoreObject
                                                    , IList<int> plcSupportedOBs
                                                    , string rseFBName, int rseFBNumber, string rseDBName, int rseDBNumber)
        {
            if (obNumbersToInsertRSECall == null)
            {
                throw new ArgumentNullException("obNumbersToInsertRSECall");
            }
            if (obNumbersToDeleteRSECall == null)
            {
                throw new ArgumentNullException("obNumbersToDeleteRSECall");
            }
            if (errorInfo == null)
            {
                throw new ArgumentNullException("errorInfo");
            }
            if (cpuCoreObject == null)
            {
                throw new ArgumentNullException("cpuCoreObject");
            }

            // Initial value for not violated rules.
            errorInfo.ErrorDescription = string.Empty;
            errorInfo.ErrorState = ErrorState.OK;

            // Copy only used for API argumen passing.
            List<int> tempOBNumbersToDeleteRSECall = new List<int>(obNumbersToDeleteRSECall);
            List<int> tempOBNumbersToInsertRSECall = new List<int>(obNumbersToInsertRSECall);

            // The proposed change is applied to the copies first, so the rules are checked against
            // the state after the change.
            HandleInsertRSECallInformation(obNumber, newValue, tempOBNumbersToDeleteRSECall, tempOBNumbersToInsertRSECall, cpuCoreObject);

            IErrorInfo ruleCheckInformation = CheckOBRules(cpuCoreObject, plcSupportedOBs, rseDBName, rseDBNumber, rseFBName, rseFBNumber, tempOBNumbersToDeleteRSECall, tempOBNumbersToInsertRSECall);

            errorInfo.ErrorDescription = ruleCheckInformation.ErrorDescription;
            errorInfo.ErrorState = ruleCheckInformation.ErrorState;

            return errorInfo.ErrorState != ErrorState.OK;
        }

        /// <summary>
        /// Gets the project compatibility version.
        /// </summary>
        /// <returns>The major version.</returns>
        private int GetProjectCompatibilityVersion()
        {
            // The default of -1 means "no version known", which fails every major-version
            // comparison such as the check for greater than 11.
            int version = -1;
            Version v = m_ServiceProvider.GetService(typeof(Version)) as Version;
            if (v != null)
            {
                version = v.Major;
            }

            return version;
        }

        #region Private

        /// <summary>
        /// Cleans the ob number list by removing ob numbers which are not supported by the plc.
        /// </summary>
        /// <param name="plcSupportedOBs">The plc supported ob's.</param>
        /// <param name="obNumbersToCleanup">The ob numbers to cleanup.</param>
        public static void CleanOBNumberList(IList<int> plcSupportedOBs, IList<int> obNumbersToCleanup)
        {
            if (plcSupportedOBs == null)
            {
                throw new ArgumentNullException("plcSupportedOBs");
            }

            if (obNumbersToCleanup == null)
            {
                throw new ArgumentNullException("obNumbersToCleanup");
            }

            // An empty list is left untouched. Otherwise it is rebuilt in place in its original
            // order, keeping only OBs from the startup, cyclic and error sets that the PLC
            // supports; duplicates are kept.
            if (obNumbersToCleanup.Count > 0)
            {
                IList<int> supportedOBs = GetRseSupportedOBs(plcSupportedOBs, OBConfigurationType.All);
                IList<int> cleanedUpObNumbersToInsertRSECall = new List<int>();

                foreach (int item in obNumbersToCleanup)
                {
                    if (supportedOBs.Contains(item))
                    {
                        cleanedUpObNumbersToInsertRSECall.Add(item);
                    }
                }

                obNumbersToCleanup.Clear();
                foreach (int item in cleanedUpObNumbersToInsertRSECall)
                {
                    obNumbersToCleanup.Add(item);
                }
            }            
        }

        /// <summary>
        /// Gets all supported OBNumbers.
        /// </summary>
        /// <param name="plcSupportedObs">The plc supported obs.</param>
        /// <param name="obconfigurationType">Type of the OB configuration.</param>
        /// <returns></returns>
        public static IList<int> GetRseSupportedOBs(IList<int> plcSupportedObs, OBConfigurationType obconfigurationType)
        {
            // The result is sorted. For example, a PLC supporting {100, 1, 80, 30} with All gives
            // {1, 30, 80, 100}.
            List<int> supportedOBs = new List<int>();
            if (obconfigurationType == OBConfigurationType.Error || obconfigurationType == OBConfigurationType.All)
            {
                supportedOBs.AddRange(GetSupportedErrorOBNumbers(plcSupportedObs));
            }

            if (obconfigurationType == OBConfigurationType.Normal || obconfigurationType == OBConfigurationType.All)
            {
                supportedOBs.AddRange(GetSupportedStartupAndCyclicOBNumbers(plcSupportedObs));
            }

            supportedOBs.Sort();
            return supportedOBs;
        }

        /// <summary>
        /// Gets only supported startup OBs.
        /// </summary>
        /// <param name="supportedOBs">The supportes OBs from the PLC.</param>
        /// <returns>List of supported startup OBs.</returns>
        public static IList<int> GetSupportedStartupOBs(IList<int> supportedOBs)
        {
            if (supportedOBs == null)
            {
                throw new ArgumentNullException("supportedOBs");
            }

            List<int> listOfStartupOBS = new List<int>();
            listOfStartupOBS.Add(100);
            listOfStartupOBS.Add(101);
            listOfStartupOBS.Add(102);

            DeleteNotSupportedOBNumbers(supportedOBs, listOfStartupOBS);
            
            return listOfStartupOBS;
        }

        /// <summary>
        /// Gets the Error OB numbers where RSE Call is not allowed..
        /// </summary>
        /// <param name="supportedOBs">The supported hardware OB numbers.</param>
        public static IList<int> GetErrorOBNumbersWhereAnRSECallIsNotAllowed(IList<int> supportedOBs)
        {
            // This list holds only OBs 80, 84 and 85 that appear in the given list. A null
            // argument throws inside DeleteNotSupportedOBNumbers.
            List<int> usedListOfOBs = new List<int>();
            usedListOfOBs.Add(80);
            usedListOfOBs.Add(84);
            usedListOfOBs.Add(85);

            DeleteNotSupportedOBNumbers(supportedOBs, usedListOfOBs);
            return usedListOfOBs;
        }

        /// <summary>
        /// Gets the Startup and cyclic OB numbers where RSE Call is not allowed..
        /// </summary>
        /// <param name="supportedOBs">The supported hardware OB numbers.</param>
        private static IList<int> GetStartupAndCyclicOBNumbersWhereAnRSECallIsNotAllowed(IList<int> supportedOBs)
        {
            List<int> usedOBsWhereAnRSECallIsNotAllowed = new List<int>();
            usedOBsWhereAnRSECallIsNotAllowed.Add(32);
            usedOBsWhereAnRSECallIsNotAllowed.Add(33);
            usedOBsWhereAnRSECallIsNotAllowed.Add(34);
            usedOBsWhereAnRSECallIsNotAllowed.Add(35);

            usedOBsWhereAnRSECallIsNotAllowed.Add(100);

            DeleteNotSupportedOBNumbers(supportedOBs, usedOBsWhereAnRSECallIsNotAllowed);
            return usedOBsWhereAnRSECallIsNotAllowed;
        }

        /// <summary>
        /// Gets the supported error OB numbers.
        /// </summary>
        /// <param name="plcSupportedOBs">The plc supported obs.</param>
        private static List<int> GetSupportedErrorOBNumbers(IList<int> plcSupportedOBs)
        {
            if (plcSupportedOBs == null)
            {
                throw new ArgumentNullException("plcSupportedOBs");
            }

            List<int> usedOBs = new List<int>();
            usedOBs.Add(70);
            usedOBs.Add(72);
            usedOBs.Add(73);
            usedOBs.Add(80);
            usedOBs.Add(81);
            usedOBs.Add(82);
            usedOBs.Add(83);
            usedOBs.Add(84);
            usedOBs.Add(85);
            usedOBs.Add(86);

            DeleteNotSupportedOBNumbers(plcSupportedOBs, usedOBs);

            return usedOBs;
        }

        /// <summary>
        /// Gets all OB's between Startup OB and the last cyclic OB.
        /// </summary>
        /// <param name="supportedOBs">The supported hardware OB numbers.</param>
        private static List<int> GetSupportedStartupAndCyclicOBNumbers(IList<int> supportedOBs)
        {
            if (supportedOBs == null)
            {
                throw new ArgumentNullException("supportedOBs");
            }

            List<int> usedOBNumbers = new List<int>();

            // The order is OB 1, then wake-up OBs, then startup OBs; OB 1 is removed again if the
            // PLC does not support it.
            usedOBNumbers.Add(1);
            usedOBNumbers.AddRange(GetSupportedWakeUpOBNumbers(supportedOBs));
            usedOBNumbers.AddRange(GetSupportedStartupOBs(supportedOBs));
            
            DeleteNotSupportedOBNumbers(supportedOBs, usedOBNumbers);

            return usedOBNumbers;
        }

        /// <summary>
        /// List of Ob number's which are not supported by the current used target need to be deleted.
        /// Used for cleanup.
        /// </summary>
        /// <param name="listOfSupportedOBs">The list of supported OBs.</param>
        /// <param name="listOfOBsToCleanUp">List of OB's which possibly should be cleaned up.</param>      
        private static void DeleteNotSupportedOBNumbers(IList<int> listOfSupportedOBs, IList<int> listOfOBsToCleanUp)
        {
            if (listOfSupportedOBs == null)
            {
                throw new ArgumentNullException("listOfSupportedOBs");
            }

            if (listOfOBsToCleanUp == null)
            {
                throw new ArgumentNullException("listOfOBsToCleanUp");
            }

            // The loop runs backwards so that RemoveAt does not skip the element that follows a
            // removed one.
            for (int i = listOfOBsToCleanUp.Count - 1; i >= 0; i--)
            {
                if (!listOfSupportedOBs.Contains(listOfOBsToCleanUp[i]))
                {
                    listOfOBsToCleanUp.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Gets the used hardware OB numbers.
        /// </summary>
        /// <param name="supportedOBs">The supported hardware OB numbers.</param>
        private static IList<int> GetSupportedWakeUpOBNumbers(IList<int> supportedOBs)
        {
            if (supportedOBs == null)
            {
                throw new ArgumentNullException("supportedOBs");
            }
            
            List<int> supportedWakeUpOBs = new List<int>();
            supportedWakeUpOBs.Add(30);
            supportedWakeUpOBs.Add(31);
            supportedWakeUpOBs.Add(32);
            supportedWakeUpOBs.Add(33);
            supportedWakeUpOBs.Add(34);
            supportedWakeUpOBs.Add(35);
            supportedWakeUpOBs.Add(36);
            supportedWakeUpOBs.Add(37);
            supportedWakeUpOBs.Add(38);
            
            DeleteNotSupportedOBNumbers(supportedOBs, supportedWakeUpOBs);

            return supportedWakeUpOBs;
        }

        /// <summary>
        /// Handles deletion of OB numbers.
        /// </summary>
        /// <param name="obNumber">The corresponding OB number</param>
        /// <param name="obNumbersToDelete">List of OBs which are to be deleted.</param>
        /// <param name="obNumbersToInsert">List of OBs which are to be inserted.</param>
        /// <param name="rseCallExistsInOB">True, if rse call exists, otherwise false.</param>
        /// <param name="rseCallShouldBeDeleted">True, if rse call shuld be deleted, otherwise false.</param>
        /// <param name="rseCallShouldBeInserted">True, if rse call should be inserted, otherwise false.</param>
        private static void HandleDeleteCalls(int obNumber, List<int> obNumbersToDelete, List<int> obNumbersToInsert,
                                              bool rseCallExistsInOB, bool rseCallShouldBeDeleted, bool rseCallShouldBeInserted)
        {
            // The two handlers are transitions on the pair of request lists, keyed by whether the
            // OB currently holds a call. Deselecting an OB without a call and without requests
            // still adds a delete entry.
            if (!rseCallExistsInOB && !rseCallShouldBeDeleted && !rseCallShouldBeInserted)
            {
                obNumbersToDelete.Add(obNumber);
            }
            else if (!rseCallExistsInOB && !rseCallShouldBeDeleted && rseCallShouldBeInserted)
            {
                obNumbersToInsert.Remove(obNumber);
            }
            else if (!(!rseCallExistsInOB && rseCallShouldBeDeleted && !rseCallShouldBeInserted))
            {
                if (!rseCallExistsInOB && rseCallShouldBeDeleted && rseCallShouldBeInserted)
                {
                    obNumbersToDelete.Remove(obNumber);
                    obNumbersToInsert.Remove(obNumber);
                }
                else if (rseCallExistsInOB && !rseCallShouldBeDeleted && !rseCallShouldBeInserted)
                {
                    obNumbersToDelete.Add(obNumber);
                }
                else if (rseCallExistsInOB && !rseCallShouldBeDeleted && rseCallShouldBeInserted)
                {
                    // The OB holds a call and was pending an insert, so the insert is swapped for
                    // a delete.
                    obNumbersToDelete.Add(obNumber);
                    obNumbersToInsert.Remove(obNumber);
                }
                else if (!(rseCallExistsInOB && rseCallShouldBeDeleted && !rseCallShouldBeInserted))
                {
                    if (rseCallExistsInOB && rseCallShouldBeDeleted && rseCallShouldBeInserted)
                    {
                        obNumbersToInsert.Remove(obNumber);
                    }
                }
            }
        }

        /// <summary>
        /// Handles the add RSE calls.
        /// </summary>
        /// <param name="obNumber">The ob number.</param>
        /// <param name="obNumbersToDelete">List of OBs which are to be deleted.</param>
        /// <param name="obNumbersToInsert">List of OBs which are to be inserted.</param>
        /// <param name="rseCallExistsInOB">True, if rse call exists, otherwise false.</param>
        /// <param name="rseCallShouldBeDeleted">True, if rse call shuld be deleted, otherwise false.</param>
        /// <param name="rseCallShouldBeInserted">True, if rse call should be inserted, otherwise false.</param>
        private static void HandleAddRseCalls(int obNumber, List<int> obNumbersToDelete, List<int> obNumbersToInsert,
                                              bool rseCallExistsInOB, bool rseCallShouldBeDeleted, bool rseCallShouldBeInserted)
        {
            // For an OB without a call, an insert entry is added. A pending delete entry is
            // removed first, so the OB is never left in the delete list alone.
            if (!rseCallExistsInOB && !rseCallShouldBeDeleted && !rseCallShouldBeInserted)
            {
                obNumbersToInsert.Add(obNumber);
            }
            else if (!rseCallExistsInOB && !rseCallShouldBeDeleted && rseCallShouldBeInserted)
            {
            }
            else if (!rseCallExistsInOB && rseCallShouldBeDeleted && !rseCallShouldBeInserted)
            {
                obNumbersToDelete.Remove(obNumber);
                obNumbersToInsert.Add(obNumber);
            }
            else if (!rseCallExistsInOB && rseCallShouldBeDeleted && rseCallShouldBeInserted)
            {
                // An OB that has both requests and no call keeps only the insert.
                obNumbersToDelete.Remove(obNumber);
            }
            else if (!(rseCallExistsInOB && !rseCallShouldBeDeleted && !rseCallShouldBeInserted))
            {
                if (rseCallExistsInOB && !rseCallShouldBeDeleted && rseCallShouldBeInserted)
                {
                }
                else if (rseCallExistsInOB && rseCallShouldBeDeleted && !rseCallShouldBeInserted)
                {
                    // Selecting an OB that holds a call only cancels its delete request; the
                    // existing call is kept without an insert entry.
                    obNumbersToDelete.Remove(obNumber);
                }
                else if (rseCallExistsInOB && rseCallShouldBeDeleted && rseCallShouldBeInserted)
                {
                    obNumbersToDelete.Remove(obNumber);
                }
            }
        }

        private static List<int> GetAllSupportedOBNumbers(IList<int> supportedOBs)
        {
            // The startup, cyclic and error sets do not overlap, so the result has no duplicates.
            // For example, supported {1, 30, 70, 80, 100} gives {1, 30, 100, 70, 80}.
            List<int> allSupportedOBs = new List<int>();
            allSupportedOBs.AddRange(GetSupportedStartupAndCyclicOBNumbers(supportedOBs));
            allSupportedOBs.AddRange(GetSupportedErrorOBNumbers(supportedOBs));
            return allSupportedOBs;
        }

        /// <summary>
        /// Update OB configuration data.
        /// </summary>
        /// <param name="existingOBNumbers"> The existing OB numbers.</param>
        /// <param name="listOfRSECallsInExistingOBs"> The list of rse calls in existing OB (should be deleted).</param>
        /// <param name="oBsToCreate"> The OBs to create.</param>
        /// <param name="obNumbersToDeleteRSECall"> The ob numbers to delete rse call (List that could be changed during method exec).</param>
        /// <param name="obNumbersToInsertRSECall"> The ob numbers to insert rse call (List that could be changed during method exec).</param>
        /// <param name="isRseEnabled">True, if rse is enabled. Is used for cases where in a previously created OB should be inserted an RSE Call which was not handled correctly while calling the Use RSE Command</param>
        /// <returns>True if the ob configuration should become activated false otherwise.</returns>
        private static bool UpdateOBConfigurationData(IList<int> existingOBNumbers, List<int> listOfRSECallsInExistingOBs, List<int> oBsToCreate,
                                                      List<int> obNumbersToDeleteRSECall, List<int> obNumbersToInsertRSECall, bool isRseEnabled)
        {
            if (existingOBNumbers == null)
            {
                throw new ArgumentNullException("existingOBNumbers");
            }

            if (listOfRSECallsInExistingOBs == null)
            {
                throw new ArgumentNullException("listOfRSECallsInExistingOBs");
            }

            if (oBsToCreate == null)
            {
                throw new ArgumentNullException("oBsToCreate");
            }

            if (obNumbersToDeleteRSECall == null)
            {
                throw new ArgumentNullException("obNumbersToDeleteRSECall");
            }

            if (obNumbersToInsertRSECall == null)
            {
                throw new ArgumentNullException("obNumbersToInsertRSECall");
            }

            bool activationOfConfigutationNecessary = false;
            List<int> allUnhandledOBNumbers = new List<int>();
            allUnhandledOBNumbers.AddRange(existingOBNumbers);

            foreach (int item in listOfRSECallsInExistingOBs)
            {
                if (allUnhandledOBNumbers.IndexOf(item) < 0)
                {
                    allUnhandledOBNumbers.Add(item);
                }
            }

            foreach (int item in oBsToCreate)
            {
                if (allUnhandledOBNumbers.IndexOf(item) < 0)
                {
                    allUnhandledOBNumbers.Add(item);
                }
            }

            foreach (int item in obNumbersToDeleteRSECall)
            {
                if (allUnhandledOBNumbers.IndexOf(item) < 0)
                {
                    allUnhandledOBNumbers.Add(item);
                }
            }

            foreach (int item in obNumbersToInsertRSECall)
            {
                if (allUnhandledOBNumbers.IndexOf(item) < 0)
                {
                    allUnhandledOBNumbers.Add(item);
                }
            }

            // The loop runs backwards so that RemoveAt(i) at the end of each pass does not shift
            // entries still to be visited. The list is built as existing OBs first, then OBs with
            // calls, OBs to create, OBs to delete from and OBs to insert into, so existing OBs are
            // handled last.
            for (int i = allUnhandledOBNumbers.Count - 1; i >= 0; i--)
            {
                int obNumberItem = allUnhandledOBNumbers[i];
                // The OB already exists, so a pending create entry for it is dropped. That removal
                // alone counts as a change that needs activation.
                if (existingOBNumbers.IndexOf(obNumberItem) >= 0)
                {
                    int indexToCreate = oBsToCreate.IndexOf(obNumberItem);
                    if (indexToCreate >= 0)
                    {
                        oBsToCreate.RemoveAt(indexToCreate);
                        activationOfConfigutationNecessary = true;
                    }

                    int indexDelete = listOfRSECallsInExistingOBs.IndexOf(obNumberItem);

                    int indexDeleteRseCalls = obNumbersToDeleteRSECall.IndexOf(obNumberItem);
                    // A delete request for an existing OB is kept only while that OB is also
                    // listed as holding a call. indexDelete refers to listOfRSECallsInExistingOBs,
                    // not to obNumbersToDeleteRSECall.
                    if (indexDeleteRseCalls >= 0 && indexDelete < 0)
                    {
                        obNumbersToDeleteRSECall.RemoveAt(indexDeleteRseCalls);
                    }

                    int indexInserRseCalls = obNumbersToInsertRSECall.IndexOf(obNumberItem);

                    // This condition uses indexDeleteRseCalls as read before the removal above.
                    // When that removal ran, indexDelete is negative, so none of these three
                    // branches fire for that OB.
                    if (indexDelete >= 0 && indexDeleteRseCalls >= 0 && indexInserRseCalls >= 0)
                    {
                        obNumbersToDeleteRSECall.RemoveAt(indexDeleteRseCalls);
                        obNumbersToInsertRSECall.RemoveAt(indexInserRseCalls);
                        activationOfConfigutationNecessary = true;
                    }
                    else if (indexDelete >= 0 && indexDeleteRseCalls >= 0)
                    {
                        obNumbersToDeleteRSECall.RemoveAt(indexDeleteRseCalls);
                        activationOfConfigutationNecessary = true;
                    }
                    else if (indexDelete >= 0 && indexInserRseCalls == -1)
                    {
                        obNumbersToInsertRSECall.Add(obNumberItem);
                        activationOfConfigutationNecessary = true;
                    }
                }
                else if (oBsToCreate.IndexOf(obNumberItem) >= 0)
                {
                    int indexDeleteRseCalls = obNumbersToDeleteRSECall.IndexOf(obNumberItem);
                    int indexInserRseCalls = obNumbersToInsertRSECall.IndexOf(obNumberItem);

                    if (indexDeleteRseCalls >= 0 && indexInserRseCalls >= 0)
                    {
                        obNumbersToDeleteRSECall.RemoveAt(indexDeleteRseCalls);
                        activationOfConfigutationNecessary = true;
                    }
                }
                else
                {
                    // The OB neither exists nor is going to be created, so both requests for it
                    // are dropped. Dropping an insert entry forces activation only when RSE is
                    // enabled.
                    int indexDeleteRseCalls = obNumbersToDeleteRSECall.IndexOf(obNumberItem);
                    if (indexDeleteRseCalls >= 0)
                    {
                        obNumbersToDeleteRSECall.RemoveAt(indexDeleteRseCalls);
                        activationOfConfigutationNecessary = true;
                    }

                    int indexInserRseCalls = obNumbersToInsertRSECall.IndexOf(obNumberItem);
                    if (indexInserRseCalls >= 0)
                    {
                        obNumbersToInsertRSECall.RemoveAt(indexInserRseCalls);

                        if (isRseEnabled)
                        {
                            activationOfConfigutationNecessary = true;
                        }
                    }
                }

                // i is still valid here because entries are only removed at or after the current
                // index.
                allUnhandledOBNumbers.RemoveAt(i);
            }

            return activationOfConfigutationNecessary;
        }

        #endregion
    }
}
