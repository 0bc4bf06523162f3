using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities.Model;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.CPU410_5H.HParamPNIO;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.HParameters;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.CPU410_5H
{
    /// <summary>
    /// A Hparameter Calculation
    /// </summary>
    [Acf(typeName: "AcfHParameter", major: 15, minor: 0, revision: 0, build: 0)]
    internal class AcfHParameter : AcfBase
    {
        private IBaseActions m_BaseActions;
        private IConfigObject m_CpuConfigObject;
        private long TP15;
        private long minIoRetention;
        private long maxScanCycleTime;
        private long countofRedDpSystem;
        private long redundantDeviceCount;
        private long pnChangeovertime;
        private long m_TimeToSwitchProzessConnectAndUpdate;
        private long cpuQuitProcessTime;
        private long maxCommunicationDelay;
        private long countofRedundantIoSlaves;
        private long countofRedundantDpSlaves;
        private int updateTime;
        private long watchDogTime;
        private int ProfinetInterfaceNumberOfS1Devices;
        private int ProfinetInterfaceNumberOfRedundantDevices;
        private ErrorDetectionTime errorDetectionTime;
        private long redundantIOSystemCount = 1;
        private List<long> nTP15Profinet = new List<long>();
        private List<long> updatetimeAll = new List<long>();
        private List<long> watchdogTimeAll = new List<long>();
        private List<double> nTtrSubnetMax = new List<double>();
        private List<long> watchdogTimeFinal = new List<long>();
        private List<long> nTP15SYSProfibus = new List<long>();
        private List<long> allChangeOverTime = new List<long>();

        /// <summary>
        /// Constructor for AcfHParameter
        /// </summary>
        /// <param name="acfInfo">acf info</param>
        public AcfHParameter(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        #region methode initialise
        /// <summary>
        /// This method initializes the acf at startup time. 
        /// This is the place to register method extensions.
        /// </summary>
        /// <param name="mgr">The acf manager runs the acf.</param> 
        public override void InitAcf(IAcfManager mgr)
        {
            if (mgr == null)
            {
                throw new ArgumentNullException("mgr");
            }

            base.InitAcf(mgr);
            m_BaseActions = mgr.BaseActions;
            m_BaseActions.RegisterMethod(
                "HParameterCalculations", HParameterCalculations);
            m_BaseActions.RegisterMethod(
                "GetPvcExtension", GenericMethodGetHParametersPVC);

            // Also hooked into the CheckConsistency multicast with 9000, so the same recalculation
            // runs during consistency checks.
            m_BaseActions.RegisterMulticastMethod(
                "CheckConsistency", 9000, HParameterCalculations);

            // Both attributes are computed on every read and ignore the passed default value;
            // there is no setter.
            mgr.AttributeAccess.AddAnyAttribute<long>(
                "PNIOChangeOverTime", GetPNIOChangeOverTime, null);

            mgr.AttributeAccess.AddAnyAttribute<long>(
                "PNIOErrorDetectionTime", GetPNIOErrorDetectionTime, null);
        }

        private long GetPNIOChangeOverTime(IInternalAttributeAccess configAttributes, IAttributeProperties attributeProperties, AttributeAccessCode accessCode, long defaultValue)
        {
            // Must be read before PNIOErrorDetectionTime, since this path fills
            // errorDetectionTime, m_TimeToSwitchProzessConnectAndUpdate and cpuQuitProcessTime,
            // which the error detection time uses.
            return GetPNIOChangeOverTime(m_BaseActions);
        }

        private long GetPNIOErrorDetectionTime(IInternalAttributeAccess configAttributes, IAttributeProperties attributeProperties, AttributeAccessCode accessCode, long defaultValue)
        {
            return GetPnIOErrorDetectionTime(m_BaseActions);
        }

        /// <summary>
        /// This method removes all previously registered evens, methods, ...
        /// </summary>
        public override void PrepareRemove()
        {
            // A null m_BaseActions means InitAcf never ran or removal already happened, so
            // unregistering is skipped.
            if (m_BaseActions == null)
            {
                // Already prepared for removing
                return;
            }

            m_BaseActions.UnregisterMethod("HParameterCalculations");
            m_BaseActions.UnregisterMethod("GetPvcExtension");
            m_BaseActions.UnregisterMulticastMethod("CheckConsistency", 9000, HParameterCalculations);

            base.PrepareRemove();
        }

        #endregion

        /// <summary>
        /// This Method will Calculate HParameters 
        /// It is executed when there is change in any PN, CP PB , Profinet IO configuration.
        /// If Redundancy is checked , then only this method is executed.
        /// </summary>
        /// <param name="methodData">Method Data</param>
        private void HParameterCalculations(IMethodData methodData)
        {
            if (methodData == null)
            {
                return;
            }
            m_CpuConfigObject = methodData.ConfigObject;
            // The calculation runs only for a CPU with Redundancy equal to 1; otherwise the stored
            // values stay untouched.
            if (m_CpuConfigObject.LinkAccess.AttributeAccess.GetAnyAttribute("Redundancy", new AttributeAccessCode(), (uint)0) == 1)
            {
                // The lists and counters are class fields that the visit appends to; without this
                // reset a second run would mix in values from the previous configuration.
                ResetClassVariables();
                if (ReCalculateHParameters(m_CpuConfigObject))
                {
                    // The Tmp attributes are written on every run, while the effective attributes
                    // below are written only when UseOnlyCalculatedValues is 1.
                    m_CpuConfigObject.AttributeAccess.SetAnyAttribute("HMinimumIORetentionTimeTmp", Convert.ToInt64(minIoRetention));
                    m_CpuConfigObject.AttributeAccess.SetAnyAttribute("HMaximumScanCycleTimeExtensionTmp", Convert.ToInt64(maxScanCycleTime));
                    m_CpuConfigObject.AttributeAccess.SetAnyAttribute("HMaximumCommunicationDelayTmp", Convert.ToInt64(maxCommunicationDelay));
                    m_CpuConfigObject.AttributeAccess.SetAnyAttribute("HMaximumDisablingTimeForPriorityClassesTmp", Convert.ToInt64(TP15));

                    if (m_CpuConfigObject.ConfigObject.AttributeAccess.GetAnyAttribute("UseOnlyCalculatedValues", new AttributeAccessCode(), (uint)0) == 1)
                    {
                        // Convert.ToUInt32 throws OverflowException for a negative value or one
                        // above uint.MaxValue, so an out-of-range result stops the write of the
                        // effective attributes.
                        uint maxIORetTime = Convert.ToUInt32(minIoRetention);
                        uint maxScanTime = Convert.ToUInt32(maxScanCycleTime);
                        uint maxComputerTime = Convert.ToUInt32(maxCommunicationDelay);
                        uint maxTP15 = Convert.ToUInt32(TP15);

                        m_CpuConfigObject.AttributeAccess.SetAnyAttribute("HMinimumIORetentionTime", maxIORetTime);
                        m_CpuConfigObject.AttributeAccess.SetAnyAttribute("HMaximumScanCycleTimeExtension", maxScanTime);
                        m_CpuConfigObject.AttributeAccess.SetAnyAttribute("HMaximumCommunicationDelay", maxComputerTime);
                        m_CpuConfigObject.AttributeAccess.SetAnyAttribute("HMaximumDisablingTimeForPriorityClasses", maxTP15);
                    }
                }
            }
        }

        /// <summary>
        /// This method returns a pvc object representing the HParameter of the cpu
        /// </summary>
        /// <param name="methodData">Method Data</param>
        private void GenericMethodGetHParametersPVC(IMethodData methodData)
        {
            // The PVC is built only when the PvcOwner argument is an ICoreObject; any other value
            // yields a null return value.
            var cpuCoreObject = methodData.Arguments["PvcOwner"] as Automation.ObjectFrame.ICoreObject;
            if (cpuCoreObject != null)
            {
                methodData.ReturnValue = HParametersPvc.GetInstance(cpuCoreObject);
            }
            else
            {
                methodData.ReturnValue = null;
            }
        }

        /// <summary>
        /// This method is responsible for calculating HParameters
        /// </summary>
        /// <param name="configObject">IConfigObject</param>
        /// <returns>bool</returns>
        private bool ReCalculateHParameters(IConfigObject configObject)
        {
            // Always returns true, so the caller always writes the results; an exception from any
            // step below aborts the whole write.
            bool ret = true;
            // The OB summation is computed once and passed to every Profibus and Profinet term, so
            // every TP15 candidate carries the same OB share.
            long nSumTimesOBFinal = CalculatenSumTimesOB(configObject);
            IConfigObjectCollection cpListinRack;
            cpListinRack = NavigationUtilities.GetCPsOfRack(NavigationUtilities.GetRack(configObject));
            // The CPU itself and every CP in its rack feed the same class-level lists; the minima
            // and maxima are taken only afterwards, in CalculateHParamFromTP15.
            IdentifyIfCPOrCPU(configObject, nSumTimesOBFinal);
            if (cpListinRack != null && cpListinRack.Count != 0)
            {
                foreach (IConfigObject currentModuleInRack in cpListinRack)
                {
                    IdentifyIfCPOrCPU(currentModuleInRack, nSumTimesOBFinal);
                }
            }
            // Must run after all modules are visited, because it reduces the lists they filled to
            // one TP15 and the derived parameters.
            CalculateHParamFromTP15(configObject);
            return ret;
        }

        /// <summary>
        /// This routine identifies if it a redundant CP or CPU and directs the control flow accordingly
        /// </summary>
        /// <param name="currentModuleInRack">CPU or CP submodule of the cp</param>
        /// <param name="nSumTimesOBFinal">the summation variable from OB30 to 38</param>
        private void IdentifyIfCPOrCPU(IConfigObject currentModuleInRack, long nSumTimesOBFinal)
        {
            CalculateForCPAndCPU(currentModuleInRack, nSumTimesOBFinal);

            // The redundant partner of the module is evaluated with the same OB summation, so both
            // halves of the H system contribute candidates.
            var RedundantPartner = HSystemBasics.GetRedundantPartner(currentModuleInRack.ConfigObject);
            if (RedundantPartner != null)
            {
                CalculateForCPAndCPU(RedundantPartner, nSumTimesOBFinal);
            }
        }

        /// <summary>
        /// This method performs the specific calculation for the given Module and executes that respective method as required. 
        /// </summary>
        /// <param name="currentModuleInRack">Module</param>
        /// <param name="nSumTimesOBFinal">the summation variable from OB30 to 38</param>
        private void CalculateForCPAndCPU(IConfigObject currentModuleInRack, long nSumTimesOBFinal)
        {
            // A Profibus CP is handled as a whole; any other module is split into its device
            // items, where only a Profibus interface submodule takes the Profibus path and every
            // other item takes the Profinet path.
            if (DeviceItemType.IsCp(currentModuleInRack) && CPIsProfibus(currentModuleInRack))
            {
                CalculateForProfibus(currentModuleInRack, nSumTimesOBFinal);
            }
            else
            {

                var cpuDeviceItems = currentModuleInRack.ConfigObject.LinkAccess.GetLinkedObjects(
                    (int)DeviceItemData.DeviceItems, null);
                if (cpuDeviceItems != null)
                {
                    foreach (IConfigObject cpuDeviceItem in cpuDeviceItems)
                    {
                        if (IsProfibus(cpuDeviceItem) && DeviceItemType.IsInterfaceSubmodule(cpuDeviceItem))
                        {
                            CalculateForProfibus(cpuDeviceItem, nSumTimesOBFinal);
                        }
                        else
                        {
                            CalculateForProfinet(cpuDeviceItem, nSumTimesOBFinal);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Calculates the Minimum of TP15 10 sets of values, namely TP15_1, TP15_2, TP15_3, TP15_4, TP15_5, TP15_6, TP15_7, TP15_8, TP15_9, TP15_10
        /// Each set of these values has TP15_SYS , TP15_PN , TP15_SI and
        /// Chooses the Smallest of these values and assigns to a variable TP15_Final ie TP15
        /// calculates rest of hparameters independant from __TP15_Final__
        /// </summary>
        /// <param name="configObject">IConfigObject</param>
        private void CalculateHParamFromTP15(IConfigObject configObject)
        {
            // TP15SYSIm stays 0 when neither Profibus nor Profinet produced a candidate.
            long TP15SYSIm = 0, nWatchDogTimeFinal = 0, TP15Profibus = 0, TP15Profinet = 0;
            double nTtrSubnetFinal = 0;
            // Fixed factors of the formulas: TIMEOFSLAVE multiplies TP15 into delays, TS is added
            // to the I/O retention, MEAN_VALUE and HIGH_ACCESS_COST turn work memory into a time,
            // K scales TP15 into the communication delay, and CYCLIC_INTERRUPT_TIME is the floor
            // of TP15.
            long TIMEOFSLAVE = 10, HIGH_ACCESS_COST = 75, MEAN_VALUE = 700, TS = 50, K = 4, CYCLIC_INTERRUPT_TIME = 100;
            var acessCode = new AttributeAccessCode();

            if (nTP15SYSProfibus.Count != 0)
            {
                TP15Profibus = nTP15SYSProfibus.Min();
            }

            if (nTP15Profinet.Count != 0)
            {
                TP15Profinet = nTP15Profinet.Min();
            }

            // The smaller of the two positive minima wins; a zero minimum counts as absent, so for
            // example Profibus 1040000 and Profinet 0 give 1040000.
            if (TP15Profibus > 0 && TP15Profinet > 0)
            {
                TP15SYSIm = TP15Profibus > TP15Profinet
                                ? TP15Profinet
                                : TP15Profibus;
            }
            else if (TP15Profibus == 0 && TP15Profinet > 0)
            {
                TP15SYSIm = TP15Profinet;
            }
            else if (TP15Profinet == 0 && TP15Profibus > 0)
            {
                TP15SYSIm = TP15Profibus;
            }

            // The largest watchdog time over all Profinet IO systems is a lower bound for the I/O
            // retention.
            if (watchdogTimeFinal.Count != 0)
            {
                nWatchDogTimeFinal = watchdogTimeFinal.Max();
            }

            if (nTtrSubnetMax.Count != 0)
            {
                // The largest token rotation time, in ms, is tripled; for example 12.4 ms becomes
                // 37.2 ms.
                nTtrSubnetFinal = nTtrSubnetMax.Max();
                nTtrSubnetFinal = nTtrSubnetFinal * 3;
                // Because of span initial value should not be less than 30 min span is about 60 m
                if (nTtrSubnetFinal > 30)
                {
                    // Above 30 the value is pushed up one step of 10 and then truncated to a
                    // multiple of 10: 37.2 becomes 3.72, then 4.72, then 47.2, and Round gives 40.
                    nTtrSubnetFinal = nTtrSubnetFinal/10;
                    nTtrSubnetFinal++;
                    nTtrSubnetFinal = nTtrSubnetFinal*10;
                    nTtrSubnetFinal = Round(nTtrSubnetFinal);
                }
                else
                {
                    // Tripled values of 30 or less are raised to 30.
                    nTtrSubnetFinal = 30;
                }
            }


            // The I/O retention is the larger of the rounded token rotation time and the largest
            // watchdog time, and never below 30.
            if (nTtrSubnetFinal > nWatchDogTimeFinal)
            {
                minIoRetention = Convert.ToInt64(nTtrSubnetFinal);
            }
            else
            {
                minIoRetention = nWatchDogTimeFinal;
            }
            if (minIoRetention <= 30)
            {
                minIoRetention = 30;
            }

            long min_ioretention = minIoRetention;

            // The retention plus TS is the floor of the takeover time; a retention of 40 gives 90.
            min_ioretention = min_ioretention + TS;


            // Work memory for data blocks times 700 divided by 1000 plus 75; for example 1000
            // gives 700, then 775. Integer division truncates, so 1001 also gives 775.
            long MIN_TCO_BACK = ((Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigObject)configObject.ConfigObject).AttributeAccess.GetAnyAttribute("HWorkMemoryUsedForDataBlocks", acessCode, 0);
            MIN_TCO_BACK = MIN_TCO_BACK * MEAN_VALUE;
            MIN_TCO_BACK = MIN_TCO_BACK / 1000;
            MIN_TCO_BACK = MIN_TCO_BACK + HIGH_ACCESS_COST;

            if (MIN_TCO_BACK <= min_ioretention)
            {
                MIN_TCO_BACK = min_ioretention;
            }

            // The combined TP15 candidate is compared with the takeover time to choose which one
            // sets the scan cycle extension.
            long MAX_TINT_TF = TP15SYSIm;

            if (MAX_TINT_TF >= MIN_TCO_BACK)
            {
                // Rounds up to the next multiple of 10 even when already on one: 775 gives 780,
                // 780 gives 790; the result is at least 100.
                MIN_TCO_BACK = MIN_TCO_BACK / 10;
                MIN_TCO_BACK++;
                MIN_TCO_BACK = MIN_TCO_BACK * 10;
                if (MIN_TCO_BACK < CYCLIC_INTERRUPT_TIME)
                {
                    MIN_TCO_BACK = CYCLIC_INTERRUPT_TIME;
                }
                TP15 = MIN_TCO_BACK;
                maxCommunicationDelay = (TP15 * TIMEOFSLAVE);
                // The scan cycle extension is TP15 times 10, capped at 60000; a TP15 of 780 gives
                // 7800.
                if (maxCommunicationDelay > 60000)
                {
                    maxScanCycleTime = 60000;
                }
                else
                {
                    maxScanCycleTime = maxCommunicationDelay;
                }
            }
            else
            {
                // In this branch the scan cycle extension comes from the TP15 candidate rounded up
                // the same way, times 10, and TP15 itself is not assigned.
                if (MAX_TINT_TF < 0)
                {
                    MAX_TINT_TF = 0;
                }
                else
                {
                    MAX_TINT_TF = MAX_TINT_TF / 10;
                    MAX_TINT_TF++;
                    MAX_TINT_TF = MAX_TINT_TF * 10;
                }
                MIN_TCO_BACK = MAX_TINT_TF;
                maxScanCycleTime = (MIN_TCO_BACK * TIMEOFSLAVE);
            }
            // TP15 here is the value set above, or 0 from ResetClassVariables when the first
            // branch was not taken.
            MIN_TCO_BACK = TP15;
            // The final communication delay is TP15 times 4 and replaces the value computed in the
            // first branch; 780 gives 3120.
            MIN_TCO_BACK = MIN_TCO_BACK * K;
            maxCommunicationDelay = MIN_TCO_BACK;
        }

        #region CP And CPU Calculatons , PN and PB attributes

        /// <summary>
        /// This method performs the calculations involving PB in the 410_5H CPU.
        /// </summary>
        /// <param name="cpuSubDP">The current DP module</param>
        /// <param name="nSumTimesOBFinal">the summation variable from OB30 to 38</param>
        private void CalculateForProfibus(IConfigObject cpuSubDP, long nSumTimesOBFinal)
        {
            IConfigObject linkedSubnet = null;
            long nSwitchTimeSLV = 0, redundancy = 0;
            List<long> nSwitchTimeSLVList = new List<long>();
            var acessCode = new AttributeAccessCode();
            // Head modules and the subnet are both needed; without either, only the OB summation
            // enters a Profibus candidate.
            var headModules = GetHeadsConnectedtoInterface(cpuSubDP);
            linkedSubnet = (IConfigObject)GetAllSubnetsConnected(cpuSubDP);

            if (headModules != null && linkedSubnet != null)
            {
                foreach (IConfigObject currentHeadModule in headModules)
                {
                    // The device items of each head module serve as its slaves; for each one, the
                    // heads on its own interface are counted for the switch time.
                    IConfigObjectCollection listofSlaves = currentHeadModule.ConfigObject.LinkAccess.GetLinkedObjects((int)DeviceItemData.DeviceItems, null);

                    if (listofSlaves.Count != 0)
                    {
                        //for deviceitems on the left side
                        foreach (IConfigObject LeftModule in listofSlaves)
                        {
                            //calculate TCO_DP for each slave
                            var TNoSLL = GetHeadsConnectedtoInterface(LeftModule);
                            //contains the List of head modules connected to each slave\LHM
                            //calculating TPIT_slv for all TNO_SLL
                            nSwitchTimeSLV = CalculatenSwitchTimeSLV(currentHeadModule, nSwitchTimeSLVList, TNoSLL);
                        }
                    }
                    else
                    {
                        nSwitchTimeSLV = CalculatenSwitchTimeSLV(currentHeadModule, nSwitchTimeSLVList);
                    }

                    redundancy = currentHeadModule.LinkAccess.AttributeAccess.GetAnyAttribute("Redundancy",
                                                                            new AttributeAccessCode(),
                                                                            (uint)0);
                    // acessCode is never passed to an attribute call here, so only the Redundancy
                    // value decides the count.
                    if (acessCode.IsOkay && redundancy == 1)
                    {
                        // The counter is class-level and is not reset per interface, so it sums
                        // over all visited Profibus interfaces of one run.
                        countofRedundantDpSlaves++;
                        // calculate Y = X+1 , where X = No.of Redundant DP slaves.
                        // Y = No. of Redundant DP slaves
                    }
                }
                //calculating the total number of redundant DP systems in a system
                if (countofRedundantDpSlaves >= 1)
                {
                    // Counts one redundant DP system for every interface visited while the running
                    // slave count is at least 1; the change-over time uses half of this count.
                    countofRedDpSystem++;
                }

                CalculateTP15SYS(linkedSubnet, nSwitchTimeSLV, nSumTimesOBFinal);

            }
            else
            {
                CalculateTP15SYSIndependentCPU(nSumTimesOBFinal);
            }
        }

        /// <summary>
        /// This method performs the calculations involving PN in the 410_5H CPU.
        /// </summary>
        /// <param name="cpuProfinetSubModule">the corresponding cpuSubModule</param>
        /// <param name="nSumTimesOBFinal">the summation variable from OB30 to 38</param>
        /// <remarks>Calculations involving PN are summed up when we have redundant stations, 
        /// so getting the head modules connected to the corresponding net and then performing calculations </remarks>
        private void CalculateForProfinet(IConfigObject cpuProfinetSubModule, long nSumTimesOBFinal)
        {
            var masterSystem = NavigationUtilities.GetMasterSystem(cpuProfinetSubModule);

            if (masterSystem != null)
            {
                var lstDevChildSubModule = masterSystem.LinkAccess.GetLinkedObjects((int)MastersystemData.HeadModules, null);
                // With no head modules nothing is added for this IO system, not even the
                // independent-CPU candidate.
                if (lstDevChildSubModule.Count != 0)
                {
                    foreach (IConfigObject headModule in lstDevChildSubModule)
                    {
                        GetParametersFromHeadModules(headModule);
                    }

                    // The maxima are over all IO systems visited so far in this run, because
                    // watchdogTimeAll and updatetimeAll are only cleared on reset.
                    CalculateTP15PN(watchdogTimeAll.Max(), updatetimeAll.Max(), nSumTimesOBFinal);
                    watchdogTimeFinal.Add(watchdogTimeAll.Max());

                }
            }
            else
            {
                CalculateTP15PNIndependentCPU(nSumTimesOBFinal);
            }
        }

        /// <summary>
        /// Gets the Parameters from headModules
        /// </summary>
        /// <param name="headModule">headModule</param>
        private void GetParametersFromHeadModules(IConfigObject headModule)
        {
            float updateTime = 0;
            var nodeParent = NavigationUtilities.GetParent(headModule);
            var parent = NavigationUtilities.GetParent(nodeParent);

            // The list is local and new for every call, so the duplicate check below only rejects
            // an empty station name.
            List<string> unitnames = new List<string>();

            string currentStationName = NavigationUtilities.GetDevice(parent).LinkAccess.AttributeAccess.GetAnyAttribute("Name",
                            new AttributeAccessCode(), "");
           


            if (!string.IsNullOrEmpty(currentStationName) && !unitnames.Contains(currentStationName))
            {
                unitnames.Add(currentStationName);
                var code = new AttributeAccessCode();

                // Each redundant station raises the redundant IO slave count that feeds the
                // change-over time.
                if (parent.LinkAccess.AttributeAccess.GetAnyAttribute(
                    "Redundancy",
                    code,
                    (uint)0) == 1)
                {
                    code.Reset();
                    countofRedundantIoSlaves++;
                }

                var ioSystem = NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule(nodeParent);

                if (ioSystem != null)
                {
                    var ioDevice = NavigationUtilities.GetIODevice(nodeParent, ioSystem.CoreObject);

                    // The watchdog time is truncated to whole units when stored; 12.5 becomes 12.
                    watchdogTimeAll.Add((long)CalculateWatchdogTime(ioDevice, out updateTime));
                    updatetimeAll.Add((long)updateTime);
                }
               
                // The configured maximum switch-over time of each device; CalculateTP15PN uses the
                // largest divided by 1000.
                allChangeOverTime.Add(nodeParent.AttributeAccess.GetAnyAttribute("PnIoMaxSwitchOverTime", (new AttributeAccessCode()), 0L));

                
            }
        }

        /// <summary>
        /// This method calculates the necessary value needed for calculation of TP15 from the given values
        /// </summary>
        /// <param name="WatchdogTimeFinal">max value among WatchdogTime</param>
        /// <param name="updatetimeFinal">max value among updateTime</param>
        /// <param name="nSumTimesOBFinal">the summation variable from OB30 to 38</param>
        private void CalculateTP15PN(long WatchdogTimeFinal, long updatetimeFinal, long nSumTimesOBFinal)
        {
            // Every TP15 candidate is the ceiling 1048575 minus the summed times, so more load
            // gives a smaller candidate.
            long TP15PN = 0, HighestValue = 1048575;
            // Also sets the fields redundantDeviceCount, cpuQuitProcessTime and
            // m_TimeToSwitchProzessConnectAndUpdate as a side effect.
            pnChangeovertime = CalculatePNIOChangeOverTime(updatetimeFinal, WatchdogTimeFinal);
            TP15PN += WatchdogTimeFinal;
            //Ttr2 start /Tri_max/watchdog max + ToffsetChange_max*1000 + n sum time_OB 
            TP15PN += nSumTimesOBFinal;
            TP15PN += pnChangeovertime;
            TP15PN += allChangeOverTime.Max() / 1000; 
            //divides by thousand to get time in ms 
            TP15PN = HighestValue - TP15PN;

            // A candidate of exactly 0 is dropped, since 0 means no candidate when the minima are
            // combined.
            if (TP15PN != 0)
            {
                nTP15Profinet.Add(TP15PN);
            }
        }

        /// <summary>
        /// This method calculates the necessary value needed for calculation of TP15 
        /// </summary>
        /// <param name="nSumTimesOBFinal">the summation variable from OB30 to 38</param>
        private void CalculateTP15PNIndependentCPU(long nSumTimesOBFinal)
        {
            long HighestValue = 1048575;
            long pnChangeovertime = 0;
            long TP15PN = 0, updateTime = 0, watchdogtime = 0;
            // With update and watchdog time 0 the change-over time rests only on the redundancy
            // counters.
            pnChangeovertime = CalculatePNIOChangeOverTime(updateTime, watchdogtime);
            TP15PN += nSumTimesOBFinal;
            TP15PN += pnChangeovertime;
            // Adds a thousandth of the sum to itself; a sum of 20000 becomes 20020.
            TP15PN += TP15PN / 1000;
            //divides by thousand to get time in ms 
            TP15PN = HighestValue - TP15PN;

            if (TP15PN != 0)
            {
                nTP15Profinet.Add(TP15PN);
            }
        }

        /// <summary>
        /// This method calculates the necessary value needed for calculation of TP15 
        /// TP15 = 1048575 - nSumTimesOBFinal - nSwitchTimeSLVFinal - nTtrSubnetFinal - nTDPSubnetFinal;
        /// </summary>
        /// <param name="nSumTimesOBFinal">the summation variable from OB30 to 38</param>
        private void CalculateTP15SYSIndependentCPU(long nSumTimesOBFinal)
        {
            long HighestValue = 1048575;
            List<long> nTP15SYSlist = new List<long>();

            // Without a subnet the candidate is only 1048575 minus the OB summation.
            nTP15SYSlist.Add(HighestValue - nSumTimesOBFinal);

            if (nTP15SYSlist.Count != 0)
            {
                nTP15SYSProfibus.Add(nTP15SYSlist.Min());
            }
        }

        /// <summary>
        /// This method calculates the necessary value needed for calculation of TP15 
        /// TP15 = 1048575 - nSumTimesOBFinal - nSwitchTimeSLVFinal - nTtrSubnetFinal - nTDPSubnetFinal;
        /// </summary>
        /// <param name="currentSubnet">current subnet</param>
        /// <param name="nSwitchTimeSLVFinal">nSwitchTimeSLVFinal</param>
        /// <param name="nSumTimesOBFinal">the summation variable from OB30 to 38</param>
        private void CalculateTP15SYS(IConfigObject currentSubnet, long nSwitchTimeSLVFinal, long nSumTimesOBFinal)
        {
            double nTtrSubnet = 0;
            long nTDPSubnet = 0, HighestValue = 1048575;
            long TP15SYS = 0;

            if (currentSubnet != null)
            {
                // Token rotation time in ms, also kept in nTtrSubnetMax for the I/O retention.
                nTtrSubnet = CalculatenTtrSubnet(currentSubnet);

                nTDPSubnet = CalculatenTDPSubnet(currentSubnet);

                nTtrSubnetMax.Add(nTtrSubnet);

                //this check and calculate so that the program wont crash when there is no subnet connected to CPU.
                if (currentSubnet != null)
                {
                    // The token rotation time enters as a fifth of its rounded value: 37 gives 7,
                    // then isochronous DP cycle, switch time and OB summation are added.
                    TP15SYS += Convert.ToInt64(nTtrSubnet);
                    TP15SYS = TP15SYS / 5;
                    TP15SYS += nTDPSubnet;
                    TP15SYS += nSwitchTimeSLVFinal;
                    TP15SYS += nSumTimesOBFinal;
                    TP15SYS = HighestValue - TP15SYS;
                }
            }

            if (TP15SYS != 0)
            {
                nTP15SYSProfibus.Add(TP15SYS);
            }
        }
        /// <summary>
        /// Calculates the nTtr of the Subnet 
        /// </summary>
        /// <param name="currentSubnet">currentSubnet</param>
        /// <returns>nTtrSubnet</returns>
        private double CalculatenTtrSubnet(IConfigObject currentSubnet)
        {
            var accessCode = new AttributeAccessCode();
            double nTtrSubnet = 0;

            if (currentSubnet != null)
            {

                long nTtrConfiguredOutTbits = currentSubnet.AttributeAccess.GetAnyAttribute(
                        "NetTtr", accessCode, 0L);

                if (accessCode.IsOkay)
                {
                    // The configured Ttr in bit times is read; only a successful read is
                    // converted, otherwise the result stays 0.
                    nTtrSubnet = CalculateMsFromTbit(currentSubnet, nTtrConfiguredOutTbits); 
                }
            }
            return nTtrSubnet;
        }

        /// <summary>
        /// Calculates the nTDP of the Subnet 
        /// </summary>
        /// <param name="currentSubnet">currentSubnet</param>
        /// <returns>nTDPSubnet</returns>
        private long CalculatenTDPSubnet(IConfigObject currentSubnet)
        {
            var accessCode = new AttributeAccessCode();
            long nTDPSubnet = 0;
            if (currentSubnet != null)
            {
                long nTDP = currentSubnet.AttributeAccess.GetAnyAttribute(
                        "NetIsochronDpCycle", accessCode, 0L);

                // A failed read of NetIsochronDpCycle counts as 0.
                if (accessCode.IsOkay)
                {
                    nTDPSubnet = nTDP;
                }
            }
            return nTDPSubnet;
        }


        /// <summary>
        /// This method calculates the TPIO-wo
        /// </summary>
        /// <param name="updatetime_max">updatetime</param>
        /// <param name="WatchdogTime_max">WatchdogTime</param>
        /// <returns>pnChangeovertime_k</returns>
        private long CalculatePNIOChangeOverTime(long updatetime_max, long WatchdogTime_max)
        {
            long pnChangeovertime_k = 0;

            long t_abort_Tce_timeout = 2000, t_cpu_quit = 4000, t_scan_Ttask = 1000;

            // All redundant DP and IO devices counted in this run; each adds 2000 to the quit
            // time.
            redundantDeviceCount = countofRedundantDpSlaves + countofRedundantIoSlaves;
            long tquitElements = t_abort_Tce_timeout * redundantDeviceCount;

            // Half the redundant DP systems, by integer division, plus the fixed
            // redundantIOSystemCount of 1; each unit adds 3 times 1000.
            long morquitElements = (countofRedDpSystem / 2) + redundantIOSystemCount;

            // For example 3 redundant devices and 1 DP system give 6000 plus (0 + 1) * 3000, that
            // is 9000.
            cpuQuitProcessTime = tquitElements + (morquitElements * 3 * t_scan_Ttask);

            // Update time, 4000 for the CPU quit, the watchdog time twice and the quit time; with
            // update 4, watchdog 12 and quit 9000 the sum is 13032.
            m_TimeToSwitchProzessConnectAndUpdate = updatetime_max + t_cpu_quit + WatchdogTime_max + WatchdogTime_max + cpuQuitProcessTime;

            // The sum is rounded up to the next multiple of 10000: 13032 has remainder 3032 and
            // gives 20000.
            long modulovalue = m_TimeToSwitchProzessConnectAndUpdate % 10000;

            if (modulovalue > 0)
            {
                pnChangeovertime_k = m_TimeToSwitchProzessConnectAndUpdate - modulovalue + 10000; //rounding to next 10 ms when remainder is greater than 0
            }
            else
            {
                pnChangeovertime_k = m_TimeToSwitchProzessConnectAndUpdate;
            }

            return pnChangeovertime_k;
        }

        /// <summary>
        /// This method calculates the watchdogTime
        /// </summary>
        /// <param name="ioDeviceProfinet">current IODevice</param>
        /// <param name="updateTime">updatetime</param>
        /// <returns>WatchdogTime max value</returns>
        private float CalculateWatchdogTime(IConfigObject ioDeviceProfinet, out float updateTime)
        {
            float watchdog_time_k = 0;

            updateTime = 0;

            //0.03125ms each sending clock
            float weightedSendClockvalue = 0.03125f;

            var code = new AttributeAccessCode();

            if (ioDeviceProfinet != null)
            {
                // Without a readable watchdog factor both the watchdog and the update time stay 0.
                long watchdogValue = ioDeviceProfinet.AttributeAccess.GetAnyAttribute("PnIoWatchdogFactor", code, 0L);

                if (code.IsOkay)
                {
                    code.Reset();
                    byte updateTimeMode = ioDeviceProfinet.AttributeAccess.GetAnyAttribute("PnUpdateTimeMode", code, (byte)0);

                    // Any mode other than 1 takes the update time from the first frame; mode 1, or
                    // a failed mode read, takes the user-adjusted value.
                    if (code.IsOkay && updateTimeMode != 1)
                    {
                        code.Reset();
                        List<IPnFrameData> frameDataList = NavigationUtilities.GetPnFrameDataListOfIODevice(ioDeviceProfinet, false, null);
                        if (frameDataList != null && frameDataList.Count > 0)
                        {
                            updateTime = Convert.ToSingle(frameDataList[0].SendClockFactor * weightedSendClockvalue * frameDataList[0].DeviceLocalReductionRatio);
                        }
                    }
                    else
                    {
                        long userAdjustedUpdateTime = ioDeviceProfinet.AttributeAccess.GetAnyAttribute("PnIoUserAdjustedUpdTime", code, 0L);
                        if (code.IsOkay)
                        {
                            code.Reset();
                            // Integer arithmetic before the float division: 128 gives 400000 /
                            // 1000 = 400, then 4.0; the fraction of the thousandth is cut off
                            // first.
                            updateTime = userAdjustedUpdateTime * 3125L / 1000L;
                            updateTime = updateTime / 100f;
                        }
                    }

                    // The watchdog time is update time times watchdog factor, for example 4 * 3 =
                    // 12.
                    watchdog_time_k = updateTime * watchdogValue;
                }
            }

            //**finally all the watchdog times are considered for watchdog max value calculation...
            return watchdog_time_k;
        }
        /// <summary>
        /// This method calculates the tco_slv
        /// </summary>
        /// <param name="headModule">current headmodule</param>
        /// <param name="nSwitchTimeSLV">SwitchTimeSLV</param>
        /// <param name="listofSlaves">list of Slaves</param>
        /// <returns>max value of nSwitchTimeSLV</returns>
        private long CalculatenSwitchTimeSLV(IConfigObject headModule, List<long> nSwitchTimeSLV, ICollection listofSlaves = null)
        {
            var code = new AttributeAccessCode();
            string currentHeadModuleName = headModule.AttributeAccess.GetAnyAttribute("Subtype", code.GetNew(), string.Empty);
            uint redundancy = headModule.LinkAccess.AttributeAccess.GetAnyAttribute("Redundancy",
                                                                            new AttributeAccessCode(),
                                                                            (uint)0);


            if (code.IsOkay)
            {
                // A redundant S7300.IM.PB head adds a fixed 30; any other head adds nothing.
                if (currentHeadModuleName == "S7300.IM.PB" && redundancy == 1)
                {

                    nSwitchTimeSLV.Add(30);
                }
                else if (currentHeadModuleName == "Link.DpPa.Module")
                {
                    long NSLV = listofSlaves != null ? listofSlaves.Count : 0;
                    //30 +~ [100...300 μs] + NSLV * [100 ... 160 μs]
                    long TpitSLV = 800 + (NSLV * 130); // Calculating TPIT from Cpu Help *TPIT = 30 + 0.1 ms + (NSLV * 0.13 ms)
                    nSwitchTimeSLV.Add(TpitSLV);
                }
            }
            // Returns the largest entry over all calls sharing this list, or 0 if none was added.
            if (nSwitchTimeSLV.Count == 0)
            {
                return 0;
            }
            return nSwitchTimeSLV.Max();

        }
        /// <summary>
        /// compute summation of OBTIME and CycleTime
        /// </summary>
        /// <param name="HCpu">IConfigObject</param>
        /// <returns>max(OBTime)+CyclicInterruptTime</returns>
        private long CalculatenSumTimesOB(IConfigObject HCpu)
        {
            int minPriorityClass = 0;
            uint maxOBTime = 0, OBTime = 0, cyclicInterruptTime = 0;
            var accessCode = new AttributeAccessCode();

            var OBExecutionTime = HCpu.AttributeAccess.GetArrayAttribute("ExecutionOB3x", accessCode.GetNew(), (IArrayAccess<uint>)null);

            var OBPriorityArray = HCpu.AttributeAccess.GetArrayAttribute("PriorityOB3x", accessCode.GetNew(), (IArrayAccess<uint>)null);

            // The index of the lowest priority value is kept; on equal values the first index
            // wins, and index 0 is used if the array cannot be read.
            if (accessCode.IsOkay && OBPriorityArray != null && OBPriorityArray.Length > 0)
            {
                accessCode.Reset();
                uint min = 0;
                //Will contain the value of minimum priority
                OBPriorityArray.TryGetValue(0, out min);
                //Logic for minimum priority class identification
                for (int count = 0; count < OBPriorityArray.Length; count++)
                {
                    uint currentElement = 0;
                    OBPriorityArray.TryGetValue(count, out currentElement);
                    if (min > currentElement)
                    {
                        min = currentElement;
                        minPriorityClass = count;
                    }
                }
            }

            // OBExecutionTime is not checked for null here.
            OBExecutionTime.TryGetValue(minPriorityClass, out OBTime);
            // The index maps to the OB number by adding 30, so only indexes 0 to 8 count; others
            // leave the sum at 0.
            int result = minPriorityClass + 30;
            if (result >= 30 && result <= 38)
            {
                maxOBTime = OBTime;

                cyclicInterruptTime = HCpu.AttributeAccess.GetAnyAttribute("HRunTimeOfCyclicInterrupt", accessCode, 0u);

                // A cyclic interrupt time of 0, or one not below the OB time, is replaced by half
                // the OB time: OB time 10 and cyclic 0 give 10 + 5 = 15.
                if ((accessCode.IsOkay && cyclicInterruptTime >= maxOBTime) || cyclicInterruptTime == 0)
                {
                    accessCode.Reset();
                    OBTime = (OBTime / 2);
                    cyclicInterruptTime = OBTime;
                }
            }
            return (long)maxOBTime + cyclicInterruptTime;
        }

        /// <summary>
        /// Rounds the given input
        /// </summary>
        /// <param name="n">value to be rounded</param>
        /// <returns>returns the rounded value</returns>
        private static double Round(double n)
        {
            // Truncates to a multiple of 10: 47.2 gives 40, 39.9 gives 30.
            return n - (n % 10);
        }

        /// <summary>
        /// Get the collection of CPU I/F connected to this Interface
        /// </summary>
        /// <param name="Interface">Start IConfigobject</param>
        /// <returns>
        /// IConfigObject collection of CPU I/F
        /// </returns>
        private IConfigObjectCollection GetHeadsConnectedtoInterface(IConfigObject Interface)
        {
            IConfigObject IOsystem = null;
            ICollection subnetNodes = null;
            IConfigObjectCollection MastersystemInterfaceList = Interface.ConfigObject.HwcnBasicsFacade.CreateConfigObjectCollection();
            if (IsProfibus(Interface) || CPIsProfibus(Interface))
            {
                subnetNodes = GetSubnetNodesFromInterface(Interface);
                //for 410-5H CPU
                if (subnetNodes != null && CPIsProfibus(Interface))
                {
                    foreach (var item in subnetNodes)
                    {
                        var itemHeadModule = NavigationUtilities.GetParent((IConfigObject)item);
                        if (itemHeadModule != Interface)
                        {
                            MastersystemInterfaceList.Add(itemHeadModule);
                        }
                    }
                    return MastersystemInterfaceList;
                }
            }
            else
            {
                var ioSystem = NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(Interface);

                if (ioSystem != null)
                {
                    IOsystem = (IConfigObject)GetSubnet(ioSystem);

                    if (IOsystem != null)
                    {
                        subnetNodes = NavigationUtilities.GetSubnetNodes(IOsystem);
                    }
                }
            }

            // For a Profinet controller the nodes come from the IO system's subnet.
            MastersystemInterfaceList = EliminateDuplicateNode(subnetNodes, Interface);
            return MastersystemInterfaceList;
        }

        /// <summary>
        /// Gets Subnode List connected to the interface
        /// </summary>
        /// <param name="Interface">IConfigObject</param>
        /// <returns>Returns subnet Nodes</returns>
        private ICollection GetSubnetNodesFromInterface(IConfigObject Interface)
        {
            var master = NavigationUtilities.GetMasterSystem(Interface);
            ICollection subnetNodes = null;

            if (master != null)
            {
                IConfigObject IOsystem = (IConfigObject)GetSubnet(master);

                if (IOsystem != null)
                {
                    subnetNodes = NavigationUtilities.GetSubnetNodes(IOsystem);
                }
            }
            return subnetNodes;
        }

        /// <summary>
        /// Gets the nodes which are connected to the Modules
        /// </summary>
        /// <param name="subnetNodes">subnet Nodes which are subscribed to the subnet</param>
        /// <param name="Interface">IConfigObject</param>
        /// <returns>Returns Modules</returns>
        private IConfigObjectCollection EliminateDuplicateNode(ICollection subnetNodes, IConfigObject Interface)
        {
            //To eliminate the duplicate nodeNames
            IConfigObjectCollection MastersystemModulesList = Interface.ConfigObject.HwcnBasicsFacade.CreateConfigObjectCollection();

            if (subnetNodes != null && subnetNodes.Count > 0)
            {
                var interfaceNodeName = GetNodeName(Interface);
                foreach (var item in subnetNodes)
                {
                    string currentStationName = ((IConfigObject)item).AttributeAccess.GetAnyAttribute("Name",
                            new AttributeAccessCode(), (string)null);

                    //The below condition check will remove the collection of devices from different strings and will add intelligent NODES
                    //eg:[Station_2.SIMATIC 400(1)]NODE_1,NODE_2,Slave_7 will add NODE_1 and NODE_2 and not the SLAVE_7
                    //When we have few stations before removing the stations, [DeviceName(Number)] we are taking the node name
                    if (!string.IsNullOrEmpty(interfaceNodeName) && !string.IsNullOrEmpty(currentStationName)
                            && string.CompareOrdinal(interfaceNodeName, currentStationName) != 0)
                    {
                        var nodeparent = NavigationUtilities.GetParent((IConfigObject)item);
                        MastersystemModulesList.AddRange(GetHeadModulesFromModules(Interface, nodeparent));
                    }
                }
            }
            return MastersystemModulesList;
        }


        /// <summary>
        /// Produces a list of head modules of a module or an interface
        /// </summary>
        /// <param name="Interface">device item</param>
        /// <param name="nodeparent">The node parent.</param>
        /// <returns>Head modules list</returns>
        private IConfigObjectCollection GetHeadModulesFromModules(IConfigObject Interface, IConfigBase nodeparent)
        {
            IConfigBase HeadModule = null;
            IConfigObjectCollection MastersystemModulesList = Interface.ConfigObject.HwcnBasicsFacade.CreateConfigObjectCollection();
            List<string> unitnames = new List<string>();
            if (IsProfibus(Interface))
            {
                // this is a S7-400 connected to a PROFIBUS subnet,
                // thus nodeparent is a head module. So take its parent as Head module

                if (nodeparent != null && !DeviceItemType.IsHeadmodule(nodeparent))
                {

                    HeadModule = NavigationUtilities.GetParent(nodeparent);
                    if (HeadModule != null)
                    {
                        MastersystemModulesList.Add(HeadModule);
                    }
                }
            }
            else
            {
                HeadModule = nodeparent;
                var DeviceItem = NavigationUtilities.GetParent(HeadModule);
                string currentStationName =
                    NavigationUtilities.GetDevice(DeviceItem).LinkAccess.AttributeAccess.GetAnyAttribute(
                        "Name", new AttributeAccessCode(), "");

                // The list is new for every call, so every non-Profinet node counts towards the
                // redundant IO slaves here.
                if (!unitnames.Contains(currentStationName))
                {
                    unitnames.Add(currentStationName);
                    GetCountofRedunantIOSlaves(DeviceItem);
                    if (HeadModule != null)
                    {
                        MastersystemModulesList.Add(HeadModule);
                    }
                }
            }

            return MastersystemModulesList;

        }



        /// <summary>
        /// Gets the count of redundant slaves in a system
        /// </summary>
        /// <param name="imModule">im Module</param>
        private void GetCountofRedunantIOSlaves(IConfigObject imModule)
        {
            var accessCode = new AttributeAccessCode();

            if (imModule.LinkAccess.AttributeAccess.GetAnyAttribute("Redundancy",
                                                                    accessCode,
                                                                    (uint) 0) == 1)
            {
                accessCode.Reset();
                countofRedundantIoSlaves++;
            }
        }

        /// <summary>
        /// This method will find the subnet connected to the IODevice in Profinet
        /// returns the subnet
        /// </summary>
        /// <param name="node">Module / ModuleSubmodule</param>
        /// <returns>Profinet Subnet</returns>
        private IConfigBase GetSubnet(IConfigObject node)
        {
            if (node != null)
            {
                int linkType = (int)MastersystemData.Subnet;
                return node.LinkAccess.GetLinkedObject(linkType);
            }
            return null;
        }

        /// <summary>
        /// Retrieves the Name of the Node
        /// </summary>
        /// <param name="Interface">Slave Interface or Head Module</param>
        /// <returns><c>nodeName</c></returns>
        private string GetNodeName(IConfigObject Interface)
        {
            if (Interface == null)
            {
                throw new ArgumentNullException("Interface");
            }

            return Interface.AttributeAccess.GetAnyAttribute("NodeNameUI", new AttributeAccessCode(), (string)null);
        }

        /// <summary>
        /// Convert the Value in Tbit to corresponding ms value.
        /// </summary>
        /// <param name="netPB">current Subnet netPB</param>
        /// <param name="valueInTbit">value in Tbit which needs to be converted to ms time factor</param>
        /// <returns>double value in ms</returns>
        private double CalculateMsFromTbit(IConfigObject netPB, double valueInTbit)
        {
            var accessCode = new AttributeAccessCode();

            // The default index 6 is used only as fallback value; the result converts only after a
            // successful read.
            byte bitrate = netPB.AttributeAccess.GetAnyAttribute("NetBaudrate", accessCode, (byte)6);

            if (accessCode.IsOkay)
            {
                accessCode.Reset();

                int bitsPerSeccond = AttributeUtilities.GetBaudrateFromBaudIndex(bitrate);

                if (bitsPerSeccond > 0)
                {
                    // Milliseconds are bit times times 1000 divided by the bit rate; 15000 bit
                    // times at 1500000 bit/s give 10 ms.
                    return (valueInTbit * 1000) / bitsPerSeccond;
                }
            }

            return 0;
        }

        /// <summary>
        /// Determines whether the specified station is PROFIBUS.
        /// </summary>
        /// <param name="Interface">The interface.</param>
        /// <returns>PROFINET Or Profinet IO</returns>
        private bool IsProfibus(IConfigObject Interface)
        {
            bool isPROFIBUS = false;
            var accessCode = new AttributeAccessCode();
            // Only NodeType 1 counts as Profibus; a failed read counts as not Profibus.
            int nodetype = Interface.AttributeAccess.GetAnyAttribute("NodeType", accessCode, 0);

            if (accessCode.IsOkay && nodetype == 1)
            {
                isPROFIBUS = true;
            }

            return isPROFIBUS;
        }


        /// <summary>
        /// Determines CP is PROFIBUS Or not
        /// </summary>
        /// <param name="CP">current CP</param>
        /// <returns>bool</returns>
        private bool CPIsProfibus(IConfigObject CP)
        {
            bool isPROFIBUS = false;

            var accessCode = new AttributeAccessCode();
            // accessCode is never passed to a read here, so the subtype string alone decides.
            string subType = Subtype.Get(CP).ToString();

            if (accessCode.IsOkay && subType == "S7400.CP.PB")
            {
                isPROFIBUS = true;
            }
            else
            {
                isPROFIBUS = false;
            }

            return isPROFIBUS;
        }

        /// <summary>
        /// This method is used to get the required subnet for the specific CPU (It should not be another subnet!)
        /// </summary>
        /// <param name="module">module from which th subnet should be found</param>
        /// <returns>the corresponding subnet</returns>
        private IConfigBase GetAllSubnetsConnected(IConfigObject module)
        {
            var master = NavigationUtilities.GetMasterSystem(module);
            return GetSubnet(master);
        }

        /// <summary>
        /// This method is used to reset all the class variables inside ReCalculteHParameters
        /// so that the values are stored in class variables based on latest configuration
        /// </summary>
        /// <remarks>This method is necessary because if we don't do this then the config items values remain at the same value!.</remarks>
        private void ResetClassVariables()
        {
            // redundantIOSystemCount is not part of the reset and stays 1.
            TP15 = 0;
            watchdogTimeFinal.Clear();
            minIoRetention = 0;
            maxCommunicationDelay = 0;
            maxScanCycleTime = 0;
            nTP15SYSProfibus.Clear();
            nTP15Profinet.Clear();
            nTtrSubnetMax.Clear();
            allChangeOverTime.Clear();
            countofRedundantIoSlaves = 0;
            countofRedDpSystem = 0;
            countofRedundantDpSlaves = 0;
            watchdogTimeAll.Clear();
            updatetimeAll.Clear();
        }
        #endregion

        /// <summary>
        /// gets the RedundancyLevel
        /// </summary>
        /// <param name="pnioInterface">interface</param>
        /// <returns>The RedundancyLevel</returns>
        private RedundancyLevel GetRedundancyLevel(IConfigBase pnioInterface)
        {
            // Counts S1 and redundant devices anew for each call and overwrites
            // countofRedundantIoSlaves with the redundant count.
            ProfinetInterfaceNumberOfS1Devices = 0;
            ProfinetInterfaceNumberOfRedundantDevices = 0;

            RedundancyLevel redundancyLevelMax = 0;

            foreach (IConfigObject configObject in NavigationUtilities
                .GetIoDevicesOfIoController(NavigationUtilities
                .GetIOController(pnioInterface)))
            {
                RedundancyLevel redundancyLevel = GetRedundancyLevelOfDevice(configObject);
                if (redundancyLevel == RedundancyLevel.S1)
                {
                    ProfinetInterfaceNumberOfS1Devices++;
                }
                if (redundancyLevel == RedundancyLevel.S2 || redundancyLevel == RedundancyLevel.S2P2)
                {
                    ProfinetInterfaceNumberOfRedundantDevices++;
                }
                // The highest level by enum order over all devices of the controller is returned.
                if (redundancyLevelMax < redundancyLevel)
                {
                    redundancyLevelMax = redundancyLevel;
                }
            }
            countofRedundantIoSlaves = ProfinetInterfaceNumberOfRedundantDevices;
            return redundancyLevelMax;
        }


        private RedundancyLevel GetRedundancyLevelOfDevice(IConfigObject iodevice)
        {
            // A device without a system redundancy function counts as RedundancyLevel.None.
            IDecentralInterfaceSystemRedundancy IODeviceFunction = NavigationUtilities.GetInterfaceFromSubDeviceItem(iodevice).AcfManager.GetSingleAcfByInterface(typeof(IDecentralInterfaceSystemRedundancy)) as IDecentralInterfaceSystemRedundancy;
            if (IODeviceFunction != null)
            {
                return IODeviceFunction.RedundancyLevel();
            }
            return RedundancyLevel.None;
        }

        /// <summary>
        /// calculate the PN IO Change Over Time of the cpu
        /// </summary>
        /// <param name="configObject"> the cpu whose pn IO Change Over Time should be calculated</param>
        /// <returns>the pn IO Change Over Time of the cpu</returns>
        private long GetPNIOChangeOverTime(IConfigObject configObject)
        {
            pnChangeovertime = 0;
            var redundancylevel = GetRedundancyLevel(NavigationUtilities.GetPnioInterfaceSubmodule((configObject)));
            // Only S2 or S2P2 controllers get a change-over time; otherwise 0 is returned.
            if (redundancylevel == RedundancyLevel.S2 || redundancylevel == RedundancyLevel.S2P2)
            {
                GetPnIoAttributes(configObject);
                pnChangeovertime = CalculatePNIOChangeOverTime(updateTime, watchDogTime);
            }
            // Converted from microseconds to milliseconds; 20000 gives 20.
            return pnChangeovertime / 1000;
        }

        /// <summary>
        /// Sets the pnIo attribute values
        /// </summary>
        /// <param name="configObject">the cpu</param>
        private void GetPnIoAttributes(IConfigObject configObject)
        {
            long maxSwitchOverTime = 0;
            long watchDogFactor = 0;

            updateTime = 0;
            watchDogTime = 0;

            var masterSystem = NavigationUtilities.GetMasterSystem(NavigationUtilities.GetPnioInterfaceSubmodule(configObject).ConfigObject);
            if (masterSystem != null)
            {
                var lstDevChildSubModule = masterSystem.LinkAccess.GetLinkedObjects((int)MastersystemData.HeadModules, null);
                if (lstDevChildSubModule.Count != 0)
                {
                    foreach (IConfigObject headModule in lstDevChildSubModule)
                    {
                        long configuredPnIoMaxSwithOvertime = ((IConfigObject)NavigationUtilities.GetParent(headModule))
                            .AttributeAccess.GetAnyAttribute(
                            "PnIoMaxSwitchOverTime",
                            new AttributeAccessCode(),
                            (long)0);
                        int updateTimePerDevice = headModule.AttributeAccess.GetAnyAttribute(
                            "PnIoUpdateTimeProvider",
                            new AttributeAccessCode(),
                            0);
                        watchDogFactor = headModule.AttributeAccess.GetAnyAttribute(
                            "PnIoWatchdogFactor",
                            new AttributeAccessCode(),
                            (long)0);
                        // Per device watchdog time is factor times update time; the largest update
                        // and watchdog times are kept separately.
                        long watchDogTimePerDevice = watchDogFactor * updateTimePerDevice;
                        if (updateTime < updateTimePerDevice)
                        {
                            updateTime = updateTimePerDevice;
                        }
                        if (watchDogTime < watchDogTimePerDevice)
                        {
                            watchDogTime = watchDogTimePerDevice;
                        }
                        if (maxSwitchOverTime < configuredPnIoMaxSwithOvertime)
                        {
                            maxSwitchOverTime = configuredPnIoMaxSwithOvertime;
                        }
                    }
                    // The largest configured switch-over time is scaled by 1000 before being
                    // stored.
                    maxSwitchOverTime *= 1000;
                }
            }
            // The watchdog factor passed on is that of the last head module, not the largest one.
            errorDetectionTime = new ErrorDetectionTime(updateTime, watchDogFactor, watchDogTime, maxSwitchOverTime, ProfinetInterfaceNumberOfS1Devices, ProfinetInterfaceNumberOfRedundantDevices);
        }

        /// <summary>
        /// calculate the PN IO Error Detection Time of the cpu
        /// </summary>
        /// <param name="configObject">the cpu whose pn IO error detection Time should be calculated</param>
        /// <returns>the pn IO error detection time of the cpu</returns>
        private long GetPnIOErrorDetectionTime(IConfigObject configObject)
        {
            bool hasIos341code = false;
            long pnioErrorDetectionTime = 0;
            string strSubtypeProduktVarianten = string.Empty;
            IConfigBase onlineCpu = NavigationUtilities.GetPnioInterfaceSubmodule(configObject);
            var redundancylevel = GetRedundancyLevel(onlineCpu);
            // Only S2 or S2P2 controllers get an error detection time; otherwise 0 is returned.
            if (redundancylevel == RedundancyLevel.S2 || redundancylevel == RedundancyLevel.S2P2)
            {
                foreach (IConfigObject iodevice in NavigationUtilities.GetDevicesOfController(onlineCpu))
                {
                    string Subtype = iodevice.ConfigObject.AttributeAccess.GetAnyAttribute("Subtype", new AttributeAccessCode(), "");
                    // Any ET200SP or S7-300 interface module device sets the flag passed to the
                    // calculation.
                    if (Subtype == "ET200SP.IM.Interface" || Subtype == "S7300.IM.Interface")
                    {
                        hasIos341code = true;
                    }
                }
                // The last product variant with subtype S7400.CPU.HSync supplies the type name.
                foreach (IConfigObject productVariant in ((IConfigObject)m_BaseActions).LinkAccess.GetLinkCollection(139286))
                {
                    if (productVariant.ConfigObject.AttributeAccess.GetAnyAttribute("Subtype", new AttributeAccessCode(), "") == "S7400.CPU.HSync")
                    {
                        strSubtypeProduktVarianten = productVariant.ConfigObject.AttributeAccess.GetAnyAttribute(
                            "TypeName",
                            new AttributeAccessCode(),
                            "");
                    }
                }
                // Relies on errorDetectionTime and the switch and quit times left by the last
                // change-over calculation.
                pnioErrorDetectionTime = errorDetectionTime.Calculate(m_TimeToSwitchProzessConnectAndUpdate, strSubtypeProduktVarianten, cpuQuitProcessTime, hasIos341code);
            }
            return pnioErrorDetectionTime;
        }
    }
}
