/*
 * Exposes the update time for the IepbLink case as a float property, driven by the
 * PnUpdateTimeModeIePbLink attribute and its own pair of value attributes. SetMode makes the
 * property read-only in Automatic and keeps the handler's get and set callbacks in private fields,
 * which PropertyValue and SetValueWithoutCommand call. A change of the mode attribute calls
 * SetMode and then resets or restores the stored values. A change to any of the three observed
 * attributes refreshes the property.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.IEPBLink;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.PropertyAdapters.IODeviceConnector.UpdateTime
{
    /// <summary>
    /// A class for providing an adapter for the update time.
    /// It takes care of switching between manual and automatic update time functionality.
    /// </summary>
    internal class UpdateTimePropertyAdapterIepbLink : PropertyAdapterBase
    {

        private readonly IInputData m_InputData;
        private readonly IHandlerFactory m_HandlerFactory;
        private GetPropertyCallback m_GetHandler;
        private SetPropertyCallback m_SetHandler;

        /// <summary>
        /// CheckForNull in the first base argument runs before the second argument dereferences
        /// inputData, so a null input throws ArgumentNullException rather than
        /// NullReferenceException.
        /// </summary>
        public UpdateTimePropertyAdapterIepbLink(IInputData inputData, IHandlerFactory handlerFactory)
            : base(CheckForNull(inputData).IODeviceConnector, inputData.IODeviceConnector)
        {
            m_InputData = inputData;
            m_HandlerFactory = handlerFactory ?? throw new ArgumentNullException(nameof(handlerFactory));
            PropertyType = typeof(float);
            // SetMode must run before any read of PropertyValue, because the getter calls
            // m_GetHandler without a null check.
            StartObservingAttributeChanges();

            SetMode(GetUpdateTimeMode());
        }

        #region CORE
        public override object PropertyValue
        {
            get
            {
                return m_GetHandler(this);
            }

            set
            {
                // Non-float values are dropped without error.
                if (!(value is float))
                {
                    return;
                }
                base.PropertyValue = value;
            }
        }

        public override void SetValueWithoutCommand(object value)
        {
            // When the current handler supplies no set callback, this does nothing.
            m_SetHandler?.Invoke(this, value);
        }

        private void SetMode(PnUpdateTimeMode updateTimeMode)
        {
            m_InputData.GetAcfSyncDomain()?.ExecuteCytatoAndSlcSequence(string.Empty, (byte)31);

            ReadOnly = updateTimeMode == PnUpdateTimeMode.Automatic;
            IHandler handler = m_HandlerFactory.Create(updateTimeMode, m_InputData);
            m_GetHandler = handler.GetHandler;
            m_SetHandler = handler.SetHandler;
        }

        private static IInputData CheckForNull(IInputData inputData)
        {
            if (inputData == null) throw new ArgumentNullException(nameof(inputData));
            return inputData;
        }

        private PnUpdateTimeMode GetUpdateTimeMode()
        {
            // A missing attribute is treated as Automatic, and a value that names no
            // PnUpdateTimeMode member throws ConfigException.
            var updateTimeMode = m_InputData.IODeviceConnectorConfig.AttributeAccess.GetAnyAttribute("PnUpdateTimeModeIePbLink", new AttributeAccessCode(), (byte)(PnUpdateTimeMode.Automatic));

            if (!Enum.IsDefined(typeof(PnUpdateTimeMode), (int)updateTimeMode))
            {
                throw new ConfigException("The update time mode set is invalid.");
            }

            return (PnUpdateTimeMode)updateTimeMode;
        }
        #endregion 

        #region OBSERVING
        private static readonly HashSet<string> m_AttributesToObserve = new HashSet<string>
                    {
                        "PnIoUserAdjustedUpdTimeIePbLink",
                        "PnDeviceLocalReductionRatioIePbLink",
                        "PnUpdateTimeModeIePbLink"
                    };

        private void StartObservingAttributeChanges()
        {
            // The handler is added here without first being removed.
            ObjectChanged += OnObjectChangedEventHandler;
        }

        private void OnObjectChangedEventHandler(object sender, ObjectChangedEventArgs args)
        {
            if (args.CreatedDuringUndo)
            {
                return;
            }

            if (!m_AttributesToObserve.Contains(args.Attribute))
            {
                return;
            }
            // Unlike UpdateTimePropertyAdapter, SetMode runs before the values are reset or
            // restored, and every non-Automatic mode restores from frame data.
            if (args.Attribute == "PnUpdateTimeModeIePbLink")
            {
                var updateTimeMode = GetUpdateTimeMode();

                SetMode(updateTimeMode);

                if (updateTimeMode == PnUpdateTimeMode.Automatic)
                {
                    ResetUserAdjustedValues();
                }
                else
                {
                    RestoreUserAdjustedValues();
                }
            }

            Refresh(PropertyChangedReason.All, false);
        }

        private void ResetUserAdjustedValues()
        {
            // These are the same defaults the other adapter uses for Automatic, written here to
            // the IePbLink attributes with the ratio first.
            m_InputData.IODeviceConnectorConfig.AttributeAccess.SetAnyAttribute("PnDeviceLocalReductionRatioIePbLink", 1L);
            m_InputData.IODeviceConnectorConfig.AttributeAccess.SetAnyAttribute("PnIoUserAdjustedUpdTimeIePbLink", 32L);
        }

        private void RestoreUserAdjustedValues()
        {
            IList<IPnFrameData> ifFrameDataList = null;
            var acfPnIODevice_ProfinetIePbLink = AcfPnIODeviceIePbLink.GetDpSlaveHeadmodules(m_InputData.IODeviceConnector, m_InputData.IODeviceConnector.LoadHwcnBasicsFacadeDlc());

            if (acfPnIODevice_ProfinetIePbLink != null && acfPnIODevice_ProfinetIePbLink.Count > 0 )
            {
                // Only the first head module returned is used; the hash of its id selects which
                // frame data list is read.
                int ioDeviceId = acfPnIODevice_ProfinetIePbLink[0].CoreObject.Id.GetHashCode();
                 ifFrameDataList = NavigationUtilities.GetPnFrameDataListOfIODevice(m_InputData.IODeviceConnectorConfig, ioDeviceId, false, null);
            }

            if (ifFrameDataList != null && ifFrameDataList.Count > 0)
            {
                // Only the reduction ratio of the first frame is copied, and
                // PnIoUserAdjustedUpdTimeIePbLink keeps its previous value. With no head module or
                // no frames, nothing is written.
                m_InputData.IODeviceConnectorConfig.AttributeAccess.SetAnyAttribute("PnDeviceLocalReductionRatioIePbLink", ifFrameDataList[0].DeviceLocalReductionRatio);
            }
        }

        #endregion
    }
}
