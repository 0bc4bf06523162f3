/*
 * Runs a consistency check on a configuration object whose PnIsochronCentralBL service reports
 * PnIsochron as true. It loads the object's cycle and isochronous OBs by name and, through
 * ObAdapterRepository, finds the OB bound to IO system number 0. It compares that OB's application
 * cycle with the CPU's application cycle and with a maximum derived from the send clock, then
 * checks the copy time via CopyTimeParams. Each failed check sets the return code to Failed and
 * logs one message with a location and its parameters. InitAcf must run first, since it loads the
 * BL service factory and registers the callback that PrepareRemove unregisters.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Spl;
using Siemens.Welrator.HwConfiguration.Isochron;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Constants.BLWrappers;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron
{
    [Acf(@"AcfIsoCentralObChecker", 15, 1, 0, 0)]
    internal class AcfIsoCentralObChecker : AcfBase
    {
        /// <summary>
        /// Set in InitAcf; until then it is null, and the `as` cast there also leaves it null if
        /// the loaded object is not an IBLServiceFactory.
        /// </summary>
        private IBLServiceFactory m_BLFactoryService;

        /// <summary>
        /// The OB application cycle and the TDC values are divided by this factor, while the CPU
        /// application cycle and the maximum are multiplied by it.
        /// </summary>
        private const double m_PnAppCycleMultiplier = 1000;
        private const string s_FeedbackServiceID = @"DomainManagementFeedback";
        private const string s_PnFunctionsInterfaceSubmodulesFeedback = @"PnFunctionsInterfaceSubmodulesFeedback";

        /// <summary>
        /// Error message if TDC is less than TDCmin.
        /// </summary>
        private const string s_DelayTimeErrorMessage = @"CC_PNCONTROLLER_ERROR_CHECK_TDC_AGAINST_TDCMIN";
        /// <summary>
        /// Indexed with the numeric value of the AppCycleErrorTypesOnOB result in
        /// CheckAppCycleOnOB, so the entry order must follow that enum's values.
        /// </summary>
        private readonly string[] AppCycleErrorMessage = new string[]
        {
            @"CC_ERROR_OB_APPCYCLE_TOO_LOW",
            @"CC_ERROR_OB_APPCYCLE_INCORRECT",
            @"CC_ERROR_OB_APPCYCLE_TOO_HIGH"
        };


        /// <summary>
        /// CTor
        /// </summary>
        /// <param name="acfInfo">Acf info</param>
        public AcfIsoCentralObChecker(IAcfInfo acfInfo)
             : base(acfInfo)
        {
        }

        /// <summary>Initializes the acf.</summary>
        /// <param name="acfManager">The ACF manager.</param>
        /// <exception cref="System.ArgumentNullException">acfManager</exception>
        public override void InitAcf(IAcfManager acfManager)
        {
            if(acfManager == null)
            {
                throw new ArgumentNullException(@"acfManager");
            }

            base.InitAcf(acfManager);

            // The service factory is loaded by type name through the DLC manager and is used by
            // every later consistency check.
            m_BLFactoryService = acfManager.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load(@"Siemens.Simatic.HwConfiguration.Basics.Utilities.BLWrapper.BLServiceFactory") as IBLServiceFactory;

            this.InitActions();
        }

        /// <summary>
        /// Registers a callback for the consistency check.
        /// </summary>
        private void InitActions()
        {
            // PrepareRemove passes the same name, number and method so that the unregistration
            // matches this registration.
            this.AcfManager.ConfigObject.BaseActions.BaseActions.RegisterMulticastMethod(@"CheckConsistency", 5000, this.MethodConsistencyCheck);
        }

        /// <summary>
        /// Unregisters the consistency check callback.
        /// </summary>
        public override void PrepareRemove()
        {
            IBaseActions actionsService = this.AcfManager.ConfigObject.BaseActions;
            // If there is no actions service, there is no registration to remove.
            if(actionsService != null)
            {
                actionsService.BaseActions.UnregisterMulticastMethod(@"CheckConsistency", 5000, this.MethodConsistencyCheck);
            }
        }

        /// <summary>
        /// Consistency check of the configuration.
        /// </summary>
        /// <param name="methodData">Method data.</param>
        private void MethodConsistencyCheck(IMethodData methodData)
        {

            // A direct cast, so it throws if the method data is not check-consistency data.
            ICheckConsistencyMethodData cmd = (ICheckConsistencyMethodData)methodData;
            IBLService centralBLService = null;
            // A using statement with a null resource skips Dispose, so a missing BL service does
            // not throw here; a service that is obtained is disposed once the check ends.
            using (centralBLService = m_BLFactoryService.GetBLService<ICompileCacheBehavior>(cmd.ConfigObject, @"PnIsochronCentralBL"))
            {
                // The null-conditional chain turns a missing service or property into false, so
                // the whole check is skipped.
                bool pnIsochron = centralBLService?.GetBLProperty<bool>(@"PnIsochron")?.PropertyValue == true;

                if (pnIsochron)
                {
                    // The `as` cast gives null if the loaded object is not an IOBAccess, and the
                    // `?.` on the next statement then yields a null OB list.
                    var ObCache = cmd.
                                    ConfigObject.
                                    HwcnBasicsFacade.
                                    WorkingContext.
                                    DlcManager.
                                    Load(@"Siemens.Simatic.Lang.BlockHandling.DOL.Services.HwcnSupport.OBManager") as IOBAccess;
                    var currentObs = ObCache?.
                                       GetAllOBsFiltered(cmd.ConfigObject.CoreObject.GetName(),
                                                         new List<OBType>()
                                                         {
                                                             OBType.CycleOb,
                                                             OBType.IsochronousOb
                                                         });
                    // Without an OB list neither the application cycle check nor the copy time
                    // check runs.
                    if(currentObs != null)
                    {
                        using (var repository =
                                new ObAdapterRepository(currentObs))
                        {
                            // The two checks set the return code and log independently, so one run
                            // can report both errors.
                            CheckAppCycleOnOB(cmd, centralBLService, repository);

                            ICopyTimeParams copyTimeParams = new CopyTimeParams(cmd.ConfigObject.CoreObject);
                            CheckCopyTimeOnOB(cmd, copyTimeParams);
                        }
                    }


                }
            }
        }

        private void CheckAppCycleOnOB(ICheckConsistencyMethodData checkData, IBLService centralBLService, ObAdapterRepository repository)
        {
            // The method returns quietly on missing input instead of failing the check.
            if (checkData == null || checkData.ConfigObject == null
                        || centralBLService == null)
            {
                return;
            }
            IOBInfo obInfo;

            // Looks up IO system number 0. If no OB matches, obInfo is null and the cycle is 0,
            // and the block below is skipped.
            double obAppCycle = repository.GetAppCycleOnOb(0, out obInfo) / m_PnAppCycleMultiplier;
            if (obInfo != null)
            {
                IBLProperty<float> isoApplicationCycleProperty = centralBLService.GetBLProperty<float>(@"IsoAppcycleTextBox");
                IBLProperty<decimal> isoSendClockProperty = centralBLService.GetBLProperty<decimal>(@"IsoSendclock");

                double applicationCycle = isoApplicationCycleProperty.PropertyValue * m_PnAppCycleMultiplier;
                // Dividing by 0.03125 here and multiplying by it again below cancels out, so the
                // maximum is 14 × send clock × 1000; a send clock of 1 gives 14000.
                double sendClockInMillisecond = ((double)isoSendClockProperty.PropertyValue / 0.03125);
                double maxApplicationCycle = (14) * (sendClockInMillisecond) * 0.03125 * m_PnAppCycleMultiplier;


                // Only the first failing condition is returned, in the order too low, incorrect,
                // too high.
                var appCycleResult = AppCycleTimeValidator(obAppCycle, applicationCycle, maxApplicationCycle);

                if (FlagsEnumUtility.IsNot(appCycleResult, PnIsochronBaseBLC.AppCycleErrorTypesOnOB.None))
                {
                    // Points the logged message at the isochronous section of the OB that failed.
                    var parentLocationNavigator = PnIsochronUtilities.GetLocationNavigatorToObjectBlock(checkData.ConfigObject.GetWorkingContext(), obInfo, SelectedOBAttribute.Isochronous);

                    checkData.SetReturnCode(checkData.ConfigObject, ActionReturnCode.Failed);
                    
                    // The parameter array is built in the order name, OB cycle, CPU cycle,
                    // maximum, and GetCheckAppCycleOnOBErrorMsgParams picks and reorders three of
                    // these per error.
                    checkData.Log(checkData.ConfigObject,
                                 s_FeedbackServiceID,
                                 AppCycleErrorMessage[(int)appCycleResult],
                                 new MessageCellParameters(parentLocationNavigator,
                                                                GetCheckAppCycleOnOBErrorMsgParams(appCycleResult, new object[] { obInfo.OBName,
                                                                                                                                 obAppCycle,
                                                                                                                                 applicationCycle,
                                                                                                                                 maxApplicationCycle })));


                }
            }
        }

        private void CheckCopyTimeOnOB(ICheckConsistencyMethodData checkData,
                                         ICopyTimeParams copyTimeParams)
        {
            if (checkData == null || checkData.ConfigObject == null
                      || copyTimeParams == null)
            {
                return;
            }

            // Without isochronous PIPs there is no copy time to validate.
            if (copyTimeParams.CountOfIsochronPIPs == 0)
            {
                return;
            }

            // Only a TDC smaller than TDCmin is reported, and any other result passes.
            if (copyTimeParams.IsTDCLessThanTDCMin)
            {
                SetTDCLessThanTDCMinError(checkData, copyTimeParams);
            }
        }

        private static void SetTDCLessThanTDCMinError(ICheckConsistencyMethodData checkData, ICopyTimeParams copyTimeParams)
        {
            // Message parameters are TDCmin first and TDC second, both divided by 1000.
            object[] copyTimeParamsArray = new object[]
            {
                copyTimeParams.TDCMin / m_PnAppCycleMultiplier,
                copyTimeParams.TDC / m_PnAppCycleMultiplier
            };

            // The section name, and so the location the message points at, depends on the firmware
            // version of the configured object.
            string sectionType = PnIsochronUtilities.GetIsochronousSectionNameBasedOnFwVersion(PnIsochronUtilities.GetFwVersion(checkData.ConfigObject));

            ILocationNavigator parentLocationNav =
                checkData.ConfigObject.GetLocationNavigator(@"LogicalNet",
                                                            sectionType,
                                                            string.Empty);
            checkData.SetReturnCode(checkData.ConfigObject, ActionReturnCode.Failed);

            checkData.Log(checkData.ConfigObject,
                          s_PnFunctionsInterfaceSubmodulesFeedback,
                          s_DelayTimeErrorMessage,
                          new MessageCellParameters(parentLocationNav, copyTimeParamsArray));
        }

        /// <summary>
        /// Getting Parameters For Err Msg
        /// </summary>
        /// <param name="errCode">App Cycle Err Type For Ob</param>
        /// <param name="pars">Params pass in check data.</param>
        /// <returns>Return Parameters For Err Msg</returns>
        private object[] GetCheckAppCycleOnOBErrorMsgParams(PnIsochronBaseBLC.AppCycleErrorTypesOnOB errCode, params object[] pars)
        {
            // The array passed in is name, OB cycle, CPU cycle, maximum. TooLow returns name, OB
            // cycle, CPU cycle; Incorrect returns OB cycle, name, CPU cycle; TooHigh returns name,
            // OB cycle, maximum.
            switch (errCode)
            {
                case PnIsochronBaseBLC.AppCycleErrorTypesOnOB.AppCycleTooLow:
                    return new object[]
                    {
                        pars[0],
                        pars[1],
                        pars[2]
                    };
                case PnIsochronBaseBLC.AppCycleErrorTypesOnOB.AppCycleIncorrect:
                    return new object[]
                    {
                        pars[1],
                        pars[0],
                        pars[2]
                    };
                case PnIsochronBaseBLC.AppCycleErrorTypesOnOB.AppCycleTooHigh:
                    return new object[]
                    {
                        pars[0],
                        pars[1],
                        pars[3]
                    };
            }
            // Reached for None or any other value; the caller only invokes this method when the
            // result is not None.
            return null;
        }

        /// <summary>
        /// Checks the OB cycle against the CPU cycle. For example, OB 3 and CPU 2: 3 is not below
        /// 2, but 3 % 2 = 1, so AppCycleIncorrect. OB 4 and CPU 2 with maximum 14000 gives None.
        /// </summary>
        private PnIsochronBaseBLC.AppCycleErrorTypesOnOB AppCycleTimeValidator(double appCycleOnOB,
                                               double appCycleOnCPU,
                                               double maxAppCycle)
        {
            if (appCycleOnOB < appCycleOnCPU)
            {
                return PnIsochronBaseBLC.AppCycleErrorTypesOnOB.AppCycleTooLow;
            }
            // A CPU cycle of 0 makes the double remainder NaN, which is not 0, so a non-negative
            // OB cycle then yields AppCycleIncorrect.
            if (appCycleOnOB % appCycleOnCPU != 0)
            {
                return PnIsochronBaseBLC.AppCycleErrorTypesOnOB.AppCycleIncorrect;
            }
            if (appCycleOnOB > maxAppCycle)
            {
                return PnIsochronBaseBLC.AppCycleErrorTypesOnOB.AppCycleTooHigh;
            }

            return PnIsochronBaseBLC.AppCycleErrorTypesOnOB.None;
        }

        /// <summary>
        /// Looks up OBs by IO system number and caches the results.
        /// </summary>
        internal class ObAdapterRepository : IDisposable
        {
            private IEnumerable<IOBInfo> m_CurrentObs;
            /// <summary>
            /// Maps an IO system number to the first OB found for it; numbers with no matching OB
            /// are not stored, so every such lookup scans the list again.
            /// </summary>
            private IDictionary<int, IOBInfo> m_ObCache;


            /// <summary>
            /// CTOR of the adpter repository class. 
            /// </summary>
            /// <param name="currentObs">OB list in which we have to search for the required ob.</param>
            public ObAdapterRepository(IEnumerable<IOBInfo> currentObs)
            {
                // A null list would fail later during the scan, so it is rejected here.
                if (currentObs == null)
                {
                    throw new ArgumentNullException(nameof(currentObs));
                }

                m_CurrentObs = currentObs;
                m_ObCache = new Dictionary<int, IOBInfo>();
            }

            /// <summary>
            /// Gets app cycle on ob for given IO system number.
            /// </summary>
            /// <param name="requiredIoSystemNumber">IO system number.</param>
            /// <param name="softwareObject">Found OB.</param>
            /// <returns>App Cycle on ob.</returns>
            public double GetAppCycleOnOb(int requiredIoSystemNumber, out IOBInfo softwareObject)
            {
                softwareObject = GetSoftwareObject(requiredIoSystemNumber);
                // Gives 0 when no OB matches or the OB has no isochronous info; the out value is
                // null only in the first case.
                return softwareObject?.HwcnIsoInfo?.ApplicationCycleTime ?? (double)0;
            }

            private IOBInfo GetSoftwareObject(int requiredIoSystemNumber)
            {
                if (m_ObCache.TryGetValue(requiredIoSystemNumber, out IOBInfo ob))
                {
                    return ob;
                }

                // The first OB whose selected bus number equals the requested number wins, and OBs
                // without isochronous info never match.
                foreach (IOBInfo currentOb in m_CurrentObs)
                {
                    if (currentOb.HwcnIsoInfo?.ApplicationSelectedBusNumber == requiredIoSystemNumber)
                    {
                        StoreInCache(requiredIoSystemNumber, currentOb);
                        return currentOb;
                    }
                }
                return null;

            }

            private void StoreInCache(int ioSystemNumber, IOBInfo ob)
            {
                // Keeps the first OB cached for a number, so Add cannot throw on a duplicate key.
                if (!m_ObCache.ContainsKey(ioSystemNumber))
                {
                    m_ObCache.Add(ioSystemNumber, ob);
                }
            }

            /// <summary>Releases the held OB references and the cache.</summary>
            public void Dispose()
            {
                // After Dispose the cache is null, so any further lookup throws
                // NullReferenceException; the owning using block ensures none follows.
                m_CurrentObs = null;
                m_ObCache.Clear();
                m_ObCache = null;
            }
        }
    }
}
