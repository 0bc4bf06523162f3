/*
 * Adds two Openness properties, "SourceCycleTime" and "SendClock", to the isochron property
 * adapters the base factory already provides, and remaps the PROFIBUS TI-to calculation mode.
 * Callers first get the supported names, then request each adapter by name. The base class gets
 * the first chance to build an adapter, and this class builds one only when the base returns null.
 * The send clock handlers convert between a float and the decimal "IsoSendclock" business-logic
 * value and accept only supported factors scaled by 0.03125. The source cycle time handlers expose
 * a list index into the CPU's sync mode position numbers, kept in the "PnIsoSynchronizationMode"
 * attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron;
using Siemens.Welrator.HwConfiguration.Isochron;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;


namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIsochron
{
    /// <summary>
    /// Creates necessary PropertyAdapter for a specific ProfinetStationInterface.
    /// </summary>
    internal class CentralIsochronEomPropertyAdapterFactory : IsochronEomPropertyAdapterFactoryBase
    {
        #region PrioNumbers
        private const Int32 PrioNumberSendClock = 3100;//send clock factor
        private const Int32 PrioNumberSourceCycleTime = 3000; //sync mode
        #endregion

        #region Fields
        /// <summary>
        /// CPU helper built once from the core object in the constructor; it supplies the supported
        /// send clock factors and the sync mode position numbers that the setters check against.
        /// </summary>
        private IIsoCentralCpu m_IsoCentralCpu;
        #endregion Fields

        #region Constructor
        public CentralIsochronEomPropertyAdapterFactory(IConfigBase currentObject)
            : base(currentObject)
        {
            // Stores the business-logic service name in the base-class field.
            this.m_BLServiceName = "PnIsochronCentralBL";

            this.m_IsoCentralCpu = new IsoCentralCpu(currentObject.CoreObject);
        }
        #endregion Constructor

        #region prepare prop provider: Get supported PropertyAdapterNames
        /// <summary>
        /// Extends the base list, so every base adapter name stays first; "SourceCycleTime" is
        /// listed only in isochronous mode, while "SendClock" is always listed.
        /// </summary>
        public override IList<string> GetAllPropertyAdapterNames()
        {
            IList<string> result = base.GetAllPropertyAdapterNames();

            if ( this.m_IsochronousMode == true )
            {
                result.Add("SourceCycleTime");
            }
            result.Add("SendClock");

            return result;
        }

        /// <summary>
        /// Unlike the name list above, the priority list always contains both names, whatever the
        /// isochronous mode.
        /// </summary>
        public override IList<string> GetAllPropertyAdapterNamesForPriority()
        {
            IList<string> result = base.GetAllPropertyAdapterNamesForPriority();

            result.Add("SourceCycleTime");
            result.Add("SendClock");

            return result;
        }
        #endregion prepare prop provider: Get supported PropertyAdapterNames

        #region Get PropertyAdapter
        public override IPropertyAdapter GetPropertyAdapter(string name)
        {
            IPropertyAdapter result = base.GetPropertyAdapter(name);

            // A non-null base adapter wins; names this class does not know fall through the
            // default case and return null.
            if (result == null)
            {
                switch (name)
                {
                    case "SourceCycleTime":
                        result = CreateSourceCycleTimePropertyAdapter(name, PrioNumberSourceCycleTime);
                        break;
                    case "SendClock":
                        result = CreateSendClockPropertyAdapter(name, PrioNumberSendClock);
                        break;
                    default:
                        break;
                }
            }

            return result;
        }

        #endregion Get PropertyAdapter




        #region Handling of PROFIBUS TI to mode assignments
        /// <summary>
        /// Maps the combo box value to the stored calculation mode: 3 becomes 1, 4 becomes 2, and
        /// any other value throws a user exception that carries the rejected number. The value must
        /// be a boxed Int32, or the cast fails.
        /// </summary>
        protected override void SetHandlerTiToModeComboBox(PropertyAdapterBase info, object value)
        {
            uint tiToMode;

            Int32 newModeValue = (Int32)value;
            if (newModeValue == 3)
            {
                tiToMode = 1;
            }
            else if (newModeValue == 4)
            {
                tiToMode = 2;
            }
            else
            {
                throw new ConfigOpennessUserException("PnFunctionsInterfaceSubmodulesFeedback", "OPN_InvalidIsoCalcMode",
                    Convert.ToString(newModeValue));
            }

            this.SetBLPropertyValue<uint>("PnIsoTiToCalcMode", tiToMode);
        }
        #endregion

        #region Send clock
        private IPropertyAdapter CreateSendClockPropertyAdapter(string name, Int32 priority)
        {
            // The read-only flag is computed once, when the adapter is created, so later changes
            // to isochronous mode or sync mode do not update an adapter that already exists.
            return CreatePropertyAdapter(this, this.m_CurrentObject, name, typeof(float),
                GetHandlerSendClock, SetHandlerSendClock, IsSendClockReadOnly(), priority, false, null, null, true);
        }
        /// <summary>
        /// Accepts only exact float matches of a supported factor times 0.03125: factor 32 gives
        /// 1.0F and is accepted, while 1.1F matches no factor and throws a user exception. Only
        /// valid values reach the business logic.
        /// </summary>
        private void SetHandlerSendClock(PropertyAdapterBase adapter, object propertyValue)
        {
            if (this.m_IsoCentralCpu.SupportedSendClockFactors.Select(factor => factor * 0.03125F ).ToList().Contains((float)propertyValue))
            {
                this.SetBLPropertyValue<decimal>("IsoSendclock", Convert.ToDecimal(propertyValue));
            }
            else
            {
                throw new ConfigOpennessUserException("PnFunctionsInterfaceSubmodulesFeedback", "OPN_SendclockCannotBeSet", 
                    propertyValue.ToString());
            }
        }
        private object GetHandlerSendClock(PropertyAdapterBase adapter)
        {
            // Narrows the business-logic decimal to float, the type the adapter declares.
            return (float)this.GetBLPropertyValue<decimal>("IsoSendclock");
        }
        private bool IsSendClockReadOnly()
        {
            // The send clock can be edited only in isochronous mode and only when
            // "PnIsoSynchronizationMode" reads 0; a missing attribute also counts as 0.
            return ( this.m_IsochronousMode == false || this.m_CurrentObject.AttributeAccess.GetAnyAttribute<int>("PnIsoSynchronizationMode", new AttributeAccessCode(), 0 ) != 0);
        }
        #endregion

        #region SourceCycleTime
        /// <summary>
        /// Unlike the send clock, this adapter is never read-only.
        /// </summary>
        private IPropertyAdapter CreateSourceCycleTimePropertyAdapter(string requestedAdapterName, Int32 priority)
        {
            return CreatePropertyAdapter(this, this.m_CurrentObject, requestedAdapterName, typeof(int),
                GetHandlerSourceCycleTime, SetHandlerSourceCycleTime, false, priority, false, null, null, true);
        }

        /// <summary>
        /// The incoming value is an index into the sync mode position number list, not the mode
        /// itself. With the list [5, 7], index 1 stores 7 in "PnIsoSynchronizationMode". A negative
        /// index, or one past the end, throws a user exception.
        /// </summary>
        private void SetHandlerSourceCycleTime(PropertyAdapterBase adapter, object propertyValue)
        {
            IList<Int32> syncModePositionNumbers = this.m_IsoCentralCpu.SyncModePositionNumbers;

            Int32 newSyncModePositionNumberListIndex = (Int32)propertyValue;
            if ( newSyncModePositionNumberListIndex >= 0 && newSyncModePositionNumberListIndex < syncModePositionNumbers.Count )
            {
                this.SetAttrPropertyValue<int>("PnIsoSynchronizationMode", syncModePositionNumbers[newSyncModePositionNumberListIndex]);
            }
            else
            {
                throw new ConfigOpennessUserException("PnFunctionsInterfaceSubmodulesFeedback", "OPN_InvalidSourceOfSendClock", 
                    newSyncModePositionNumberListIndex.ToString());
            }
        }

        private object GetHandlerSourceCycleTime(PropertyAdapterBase adapter)
        {
            IList<Int32> syncModePositionNumbers = this.m_IsoCentralCpu.SyncModePositionNumbers;

            Int32 syncModeNumber = this.m_CurrentObject.AttributeAccess.GetAnyAttribute<int>("PnIsoSynchronizationMode", new AttributeAccessCode(), 0);
            // Reverse lookup of the setter: the stored mode is turned back into its list index,
            // which is -1 when the stored number is not in the list.
            Int32 currentSyncModePositionNumberListIndex = syncModePositionNumbers.IndexOf(syncModeNumber);

            return currentSyncModePositionNumberListIndex;
        }
        #endregion
    }
}
