/*
 * Supplies the isochronous parameter calculation and import handling for a GSD-described decentral
 * PN interface submodule. InitAcf registers the CalculateIsochronParametersForGSDML generic method
 * and, unless deserialization has completed, subscribes FinalizeInit, which passes importing or
 * migrating objects to MigrationUtilities. PrepareRemove undoes both. A calculation walks the
 * logically dependent items of the single head and collects one boundary record for the requested
 * parameter from each module or submodule in clock sync mode. These records are combined with the
 * device base times that GeneralUtilities.GetLCMM returns for the collected base values. During
 * import, four PnIso attributes are redirected to internal attribute names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIsochron
{
    ///<summary>
    /// Acf for gsd ps decentral interface subbmodule.
    ///</summary>
    [Acf("AcfPnIsochronIFDecentralGsd", 14, 0, 0, 0)]
    internal class AcfPnIsochronIFDecentralGsd : AcfBase, IFinalizeImportOrMigration
    {
        ///<summary>
        /// <see cref="Siemens.Welrator.HwConfiguration.Basics.Acf.AcfBase(IAcfInfo)"/>
        ///</summary>
        public AcfPnIsochronIFDecentralGsd(IAcfInfo acfInfo) : base(acfInfo) { }

        /// <summary>
        /// <see cref="IFinalizeImportOrMigration.GetObjectToSetUploadImportAttribute(IConfigBase, string)"/>
        /// </summary>
        public IConfigObject GetObjectToSetUploadImportAttribute(IConfigBase configObject, string attributeName)
        {
            // Always null for this ACF, whatever object or attribute name is passed.
            return null;
        }

        /// <summary>
        /// <see cref="IFinalizeImportOrMigration.CheckAndSetSpecialUploadImportAttribute"/>
        /// </summary>
        public bool CheckAndSetSpecialUploadImportAttribute(IConfigBase configObject, string attributeName, object attributeValue)
        {
            // A null object is rejected with false before any attribute is written.
            if (configObject == null)
            {
                return false;
            }
            // Returns true only for the four handled names. Each value is unboxed to the internal
            // attribute's type, so a boxed value of another type throws InvalidCastException.
            switch (attributeName)
            {
                case "PnIsoTiToCalcMode":
                    configObject.AttributeAccess.SetAnyAttribute("ClockSyncTiToCalcModeInternal", (uint)attributeValue);
                    return true;
                case "PnIsoTi":
                    configObject.AttributeAccess.SetAnyAttribute("PnIsoTiInternal", (long)attributeValue);
                    return true;
                case "PnIsoTo":
                    configObject.AttributeAccess.SetAnyAttribute("PnIsoToInternal", (long)attributeValue);
                    return true;
                case "PnIsochron":
                    // PnIsochron is stored as ClockSyncModeInternal, not under an attribute of the
                    // same name.
                    configObject.AttributeAccess.SetAnyAttribute("ClockSyncModeInternal", (bool)attributeValue);
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// <see cref="IFinalizeImportOrMigration.FurtherNecessaryFinalizations"/>
        /// </summary>
        public void FurtherNecessaryFinalizations(IConfigBase configObject)
        {
        }
        /// <summary>
        /// Generic method is provided via GSDML and will be called to calculate the isochron parameters.
        /// </summary>
        /// <param name="methodData">
        /// The calling data.
        /// The methodData.Arguments dictionary contains the calculation type obtained from the enum IsochronParameter.
        /// </param>
        private static void GenericMethodCalculateIsochronParametersForGsdml(IMethodData methodData)
        {
            if (methodData == null)
            {
                return;
            }

            // ReturnValue is set to 0 before the argument check, so a call without CalculationType
            // still returns 0.
            methodData.ReturnValue = 0;
            if (!methodData.Arguments.Keys.Cast<string>().Contains("CalculationType"))
            {
                return;
            }

            // The argument goes through Convert.ToUInt32 before the enum cast, so it can arrive as
            // any type that method accepts.
            IsochronParameter calculationType = (IsochronParameter)Convert.ToUInt32(methodData.Arguments["CalculationType"]);
            methodData.ReturnValue = CalculateIsochronParameters(methodData.ConfigObject, calculationType);
        }

        /// <summary>
        /// Calculates the isochron parameters
        /// </summary>
        /// <param name="interfaceSubmodule">Interface submodul configuration object</param>
        /// <param name="calcType">The type of calculation (TiMin etc.), calcType contain this more informations</param>
        /// <returns>the adjusted value</returns>
        private static long CalculateIsochronParameters(IConfigBase interfaceSubmodule, IsochronParameter calcType)
        {
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            // Returns 0 unless the submodule exists, its Subtype is GSD and PnIsochron is true.
            if (interfaceSubmodule == null || Subtype.Get(interfaceSubmodule)?.GSD != true || !interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIsochron", attributeAccessCode, false))
            {
                return 0;
            }

            // The TDC of the controller interface sets the upper bound for the per-item Ti and To
            // maxima.
            var TDC = interfaceSubmodule.GetControllerInterfaceOfDeviceInterface().GetTDC();
            var titoValuesList = new List<TiToBoundaries>();


            HashSet<int> tiObaseSets = new HashSet<int>();
            HashSet<int> t_DC_BaseSets = new HashSet<int>();
            using (var heads = interfaceSubmodule.CoreObject.GetLinkedObjects(DeviceItemData.Heads))
            {
                // Exactly one head is required; zero or several heads give 0.
                if (heads.Count != 1)
                {
                    return 0;
                }
                using (var logicallyDependentItems = heads[0].GetLinkedObjects(DeviceItemData.LogicallyDependentItems))
                {
                    foreach (var di in logicallyDependentItems)
                    {
                        var deviceItemType = DeviceItemType.Get(di);

                        // Only modules and submodules are considered, and of these only the ones
                        // with ClockSyncMode set.
                        if (deviceItemType == null || (!deviceItemType.Module && !deviceItemType.Submodule))
                        {
                            continue;
                        }
                        var deviceItemObject = interfaceSubmodule.HwcnBasicsFacade.GetConfigObject(di);

                        if (!deviceItemObject.AttributeAccess.GetAnyAttribute<bool>("ClockSyncMode", attributeAccessCode.GetNew(), false))
                        {
                            continue;
                        }

                        // The base value joins the set only when the read succeeded. The read
                        // value, default 1, is still passed to this item's boundary calculation.
                        int tiobase = (int)deviceItemObject.AttributeAccess.GetAnyAttribute<uint>("PnIsoT_IO_BASE", attributeAccessCode.GetNew(), 1u);
                        if (attributeAccessCode.IsOkay)
                        {
                            tiObaseSets.Add(tiobase);
                        }

                        int t_DC_Base = (int)deviceItemObject.AttributeAccess.GetAnyAttribute<uint>("PnIsoT_DC_BASE", attributeAccessCode.GetNew(), 1u);
                        if (attributeAccessCode.IsOkay)
                        {
                            t_DC_BaseSets.Add(t_DC_Base);
                        }

                        // Only the field that belongs to calcType is filled; the other fields of
                        // the record stay 0.
                        titoValuesList.Add(CalculateTiToValues(calcType, TDC, tiobase, t_DC_Base, deviceItemObject, interfaceSubmodule));
                    }
                }
            }

            // The sets drop duplicate base values before GetLCMM combines them, and Math.Abs drops
            // any sign from the result.
            int tiobaseDevice = Math.Abs(GeneralUtilities.GetLCMM(tiObaseSets.ToList()));
            uint t_DC_BaseDevice = (uint)Math.Abs(GeneralUtilities.GetLCMM(t_DC_BaseSets.ToList()));

            return CalculateReturnValue(calcType, tiobaseDevice, t_DC_BaseDevice, titoValuesList);
        }

        /// <summary>
        /// Calculate TiTo values.
        /// </summary>
        /// <param name="calcType">The type of calculation (TiMin etc.), calcType contain this more informations</param>
        /// <param name="tdc">transfer duration cycle</param>
        /// <param name="tiobase">The Ti Base time</param>
        /// <param name="t_DC_Base">The DC Base time</param>
        /// <param name="deviceItemObject">The device item object</param>
        /// <param name="interfaceSubmodule">The interface submodule object</param>
        /// <returns>The object with TiMin, TiMax, ToMin, ToMax, T_DC_Min, T_DC_Max</returns>
        private static TiToBoundaries CalculateTiToValues(IsochronParameter calcType, long tdc, int tiobase, int t_DC_Base, IConfigObject deviceItemObject, IConfigBase interfaceSubmodule)
        {
            TiToBoundaries tiToBoundaries = new TiToBoundaries();
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();

            // A calcType without a case here, such as PnIsoT_IO_BASE or PnIsoT_DC_BASE, returns a
            // record with every field 0.
            switch (calcType)
            {
                case IsochronParameter.PnIsoTiMinCalculated:
                    {
                        int iOMin = (int)deviceItemObject.AttributeAccess.GetAnyAttribute<uint>("PnIsoT_IO_InputMin", attributeAccessCode.GetNew(), 0u);
                        // The minimum input time is scaled by the item's base: InputMin 3 with
                        // base 125 gives TiMin 375.
                        tiToBoundaries.TiMin = (int)(iOMin * tiobase);
                    }
                    break;
                case IsochronParameter.PnIsoTiMaxCalculated:
                case IsochronParameter.PnIsoToMaxCalculated:
                    {
                        // Rounds TDC down to a multiple of the item's base, so TDC 1000 with base
                        // 300 gives 900. The same value serves as both the Ti and the To maximum.
                        tiToBoundaries.ToMax = tiToBoundaries.TiMax = (int)Math.Floor((decimal)tdc / (decimal)tiobase) * tiobase;
                    }
                    break;
                case IsochronParameter.PnIsoToMinCalculated:
                    {
                        int io_OutputMin = (int)deviceItemObject.AttributeAccess.GetAnyAttribute<uint>("PnIsoT_IO_OutputMin", attributeAccessCode.GetNew(), 0u) * tiobase;
                        // OutputMin, scaled by the base, is added to the larger output valid time
                        // and the sum is rounded up to a multiple of the base. For example, valid
                        // time 200, OutputMin 2 and base 125 give 450, which rounds up to 500.
                        tiToBoundaries.ToMin = (int)Math.Ceiling(((decimal)GetToValid(interfaceSubmodule) + io_OutputMin) / (decimal)tiobase) * tiobase;
                    }
                    break;
                case IsochronParameter.PnIsoT_DC_MIN:
                    {
                        uint dcMin = deviceItemObject.AttributeAccess.GetAnyAttribute<uint>("PnIsoT_DC_MIN", attributeAccessCode.GetNew(), 1u);
                        // The DC minimum and maximum default to 1, giving one base unit when the
                        // attribute is absent.
                        tiToBoundaries.T_DC_Min = (uint)t_DC_Base * dcMin;
                    }
                    break;
                case IsochronParameter.PnIsoT_DC_MAX:
                    {
                        uint dcMax = deviceItemObject.AttributeAccess.GetAnyAttribute<uint>("PnIsoT_DC_MAX", attributeAccessCode.GetNew(), 1u);
                        tiToBoundaries.T_DC_Max = (uint)t_DC_Base * dcMax;
                    }
                    break;
            }

            return tiToBoundaries;
        }

        /// <summary>
        /// Calculate the return value.
        /// </summary>
        /// <param name="calcType">The type of calculation</param>
        /// <param name="tiobaseDevice">The Ti base time</param>
        /// <param name="t_DC_BaseDevice">The DC base time</param>
        /// <param name="titoValuesList">Titovalue list</param>
        /// <returns></returns>
        private static long CalculateReturnValue(IsochronParameter calcType, int tiobaseDevice, uint t_DC_BaseDevice, ICollection<TiToBoundaries> titoValuesList)
        {
            long returnValue = 0;

            // Rounds a value up to a multiple of the device base, so 410 with base 125 gives 500.
            Func<int, long> func = (int val) =>
            {
                return (long)(Math.Ceiling((decimal)val / (decimal)tiobaseDevice) * tiobaseDevice);
            };

            switch (calcType)
            {
                // The base cases return the device base directly and don't use the boundary list.
                case IsochronParameter.PnIsoT_IO_BASE:
                    returnValue = tiobaseDevice;
                    break;
                case IsochronParameter.PnIsoTiMinCalculated:
                    // Minimum results take the largest per-item value and maximum results the
                    // smallest, so the result lies within every item's range. An empty list leaves
                    // 0.
                    if (titoValuesList.Count > 0)
                    {
                        int tiMax = titoValuesList.Max(a => a.TiMin);

                        returnValue = func(tiMax);
                    }
                    break;
                case IsochronParameter.PnIsoTiMaxCalculated:
                    if (titoValuesList.Count > 0)
                    {
                        int tiMin = titoValuesList.Min(a => a.TiMax);

                        returnValue = func(tiMin);
                    }
                    break;
                case IsochronParameter.PnIsoToMinCalculated:
                    if (titoValuesList.Count > 0)
                    {
                        int toMax = titoValuesList.Max(a => a.ToMin);

                        returnValue = func(toMax);
                    }
                    break;
                case IsochronParameter.PnIsoToMaxCalculated:
                    if (titoValuesList.Count > 0)
                    {
                        int toMin = titoValuesList.Min(a => a.ToMax);

                        returnValue = func(toMin);
                    }
                    break;
                case IsochronParameter.PnIsoT_DC_BASE:
                    returnValue = t_DC_BaseDevice;
                    break;
                case IsochronParameter.PnIsoT_DC_MIN:
                    if (titoValuesList.Count > 0)
                    {
                        // Converts the largest DC minimum to base units, rounding up: 10 over base
                        // 4 gives 3, and 8 over base 4 gives 2.
                        uint dcMax = titoValuesList.Max(a => a.T_DC_Min);
                        if ((dcMax % t_DC_BaseDevice) != 0)
                        {
                            dcMax /= t_DC_BaseDevice;
                            dcMax++;
                        }
                        else
                        {
                            dcMax /= t_DC_BaseDevice;
                        }
                        returnValue = dcMax;
                    }
                    break;
                case IsochronParameter.PnIsoT_DC_MAX:
                    if (titoValuesList.Count > 0)
                    {
                        // The smallest per-item DC maximum is turned into base units and rounded
                        // down, e.g. 10 over base 4 gives 2.
                        uint dcMin = titoValuesList.Min(a => a.T_DC_Max);

                        if ((dcMin % t_DC_BaseDevice) != 0)
                        {
                            dcMin /= t_DC_BaseDevice;
                        }
                        else
                        {
                            dcMin /= t_DC_BaseDevice;
                        }
                        returnValue = dcMin;
                    }
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// Get the ToValid value from the interface submodule
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule object</param>
        /// <returns>the maximal value</returns>
        private static int GetToValid(IConfigBase interfaceSubmodule)
        {
            long toSyncDomain = 0;
            // Returns the larger of the local PnIsoT_IO_OutputValid and the sync domain's
            // CalculatedPartIrt, which is 0 when unavailable. Convert.ToInt32 throws
            // OverflowException for values outside the int range.
            long toLocal = interfaceSubmodule.AttributeAccess.GetAnyAttribute<long>("PnIsoT_IO_OutputValid", new AttributeAccessCode(), 0L);
            var syncDomain = interfaceSubmodule.GetSyncDomainOfInterface();
            if (syncDomain != null)
            {
                var acf = syncDomain.AcfManager.GetAcfByName("AcfSyncDomain") as IAcfSyncDomain;
                if (acf != null)
                {
                    toSyncDomain = (long)acf.SlcAndCytatoResults.CalculatedPartIrt;
                }
            }

            return Math.Max(Convert.ToInt32(toSyncDomain), Convert.ToInt32(toLocal));
        }

        /// <summary>
        /// Holds one item's boundaries, of which only the field for the requested calcType is set.
        /// </summary>
        private class TiToBoundaries
        {
            public int TiMin;
            public int ToMin;
            public int TiMax;
            public int ToMax;
            public uint T_DC_Min;
            public uint T_DC_Max;
        }

        private void InitActions()
        {
            // CloseActions removes the same handler, which works because delegates to the same
            // method on the same instance compare equal.
            this.AcfManager.ConfigObject.BaseActions.BaseActions.FinalizeInit += new ActionInitEventHandler(this.FinalizeInit);
        }

        /// <summary>FinalizeInit Method for the ACF</summary>
        /// <param name="sender">Sender of the action</param>
        /// <param name="eventArgs"><see cref="Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ActionInitEventArgs"/></param>
        private void FinalizeInit(object sender, ActionInitEventArgs eventArgs)
        {
            EngineeringSystemStates operationalMode = this.AcfManager.ConfigObject.HwcnBasicsFacade.EngineeringSystemState;
            // Only in importing or migrating states is the action data passed to
            // MigrationUtilities, with this ACF acting as the IFinalizeImportOrMigration handler.
            if ((operationalMode & EngineeringSystemStates.IsImporting) != 0 || (operationalMode & EngineeringSystemStates.IsMigrating) != 0)
            {
                IActionData actionData = eventArgs.ActionData;
                if (actionData == null)
                {
                    return;
                }
                MigrationUtilities.FinalizeImportOrMigration(actionData, this);
            }
        }

        private void CloseActions()
        {
            this.AcfManager.ConfigObject.BaseActions.BaseActions.FinalizeInit -= new ActionInitEventHandler(this.FinalizeInit);
        }

        /// <summary>
        /// <see cref="IAcf.InitAcf(IAcfManager)"/>
        /// </summary>
        public override void InitAcf(IAcfManager acfManager)
        {
            // A null manager throws before anything is registered.
            if (acfManager == null)
            {
                throw new ArgumentNullException("acfManager");
            }

            base.InitAcf(acfManager);

            acfManager.BaseActions.RegisterMethod("CalculateIsochronParametersForGSDML", GenericMethodCalculateIsochronParametersForGsdml);
            // Objects whose deserialization has already completed don't subscribe to FinalizeInit.
            if ((acfManager.ConfigObject.OperationalMode & OperationalModes.DeserializeCompleted) != OperationalModes.DeserializeCompleted)
            {
                InitActions();
            }
        }

        /// <summary>
        /// <see cref="Siemens.Welrator.HwConfiguration.Basics.Acf.AcfBase.PrepareRemove()"/>.
        /// </summary>
        public override void PrepareRemove()
        {
            // Removing the handler when InitActions never ran is harmless, since removing a
            // handler that is not subscribed leaves the event unchanged.
            CloseActions();
            AcfManager.BaseActions.UnregisterMethod("CalculateIsochronParametersForGSDML");


            base.PrepareRemove();
        }
    }
}
