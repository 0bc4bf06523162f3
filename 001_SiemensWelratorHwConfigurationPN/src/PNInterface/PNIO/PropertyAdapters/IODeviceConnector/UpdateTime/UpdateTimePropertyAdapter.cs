/*
 * Exposes a device's update time as a float property whose behaviour follows the PnUpdateTimeMode
 * attribute of the IO device connector. Init reads the mode, makes the property read-only in
 * Automatic, and takes the get and set callbacks from the handler the factory creates for that
 * mode. A change to any of the three observed attributes refreshes the property. A change of the
 * mode first resets or restores the stored update time values and then runs Init again. The
 * three-argument constructor serves business logic; the five-argument one adds validation, the
 * unit text and the selectable values.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Adapters;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.PropertyAdapters.IODeviceConnector.UpdateTime
{
    /// <summary>
    /// A class for providing an adapter for the update time.
    /// It takes care of switching between manual and automatic update time functionality.
    /// </summary>
    internal class UpdateTimePropertyAdapter : EnableSharedThinPropertyAdapter
    {
        private const string m_HeadingMilliSeconds = "Heading_MilliSeconds";
        private readonly IInputData m_InputData;
        private readonly IHandlerFactory m_HandlerFactory;
        private readonly INamedValueService m_NamedValueService;

        /// <summary>
        /// ValidateInputData runs inside the base call, so a null inputData throws before the base
        /// constructor would dereference it.
        /// </summary>
        public UpdateTimePropertyAdapter(object owner, IInputData inputData, IHandlerFactory handlerFactory)
            : base(owner, ValidateInputData(inputData).IODeviceConnector)
        {
            m_InputData = inputData;
            m_HandlerFactory = handlerFactory ?? throw new ArgumentNullException(nameof(handlerFactory));
            PropertyType = typeof(float);

            // Init runs before the change observer is attached, so the initial mode is applied
            // without triggering the observer's reset or restore.
            Init();
            StartObservingAttributeChanges();
        }

        public UpdateTimePropertyAdapter(
            object owner,
            IInputData inputData,
            IHandlerFactory handlerFactory,
            IValidator validator,
            INamedValueService namedValueService)
            : this(owner, inputData, handlerFactory)
        {
            if (validator == null)
            {
                throw new ArgumentNullException(nameof(validator));
            }
            m_NamedValueService = namedValueService ?? throw new ArgumentNullException(nameof(namedValueService));
            // m_NamedValueService is still null while the chained constructor's Init runs, so the
            // named values are first filled here; later Init calls refresh them.
            this.NamedValues = m_NamedValueService.CreateNamedValues(m_InputData);

            // The mode is read on each validation rather than captured once, so validation follows
            // later mode switches.
            PropertyValidationValidateValue = (object inputValue, ITypeDescriptorContext tdc, System.Globalization.CultureInfo ci, IErrorInfo errorInfo) =>
            {
                PnUpdateTimeMode updateTimeMode = GetUpdateTimeMode();
                return validator.ValidateValue(m_InputData, updateTimeMode, inputValue, errorInfo);
            };
            PropertyUnitTextValueProvider = () =>
            {
                return new MultiLanguageString(m_HeadingMilliSeconds, typeof(PNFunctions));
            };
        }

        private static IInputData ValidateInputData(IInputData inputData)
        {
            if (inputData == null)
            {
                throw new ArgumentNullException(nameof(inputData));
            }
            return inputData;
        }

        private void Init()
        {
            // Runs on the sync domain's ACF before the mode is read, and is skipped when the
            // interface has no sync domain or no such ACF.
            m_InputData.GetAcfSyncDomain()?.ExecuteCytatoAndSlcSequence(string.Empty, (byte)31);

            PnUpdateTimeMode updateTimeMode = GetUpdateTimeMode();
            ReadOnly = updateTimeMode == PnUpdateTimeMode.Automatic;
            IHandler handler = m_HandlerFactory.Create(updateTimeMode, m_InputData);

            // Replacing these two callbacks is what switches the property between automatic and
            // manual behaviour; with HandlerFactory, the set callback is null in Automatic.
            GetHandler = handler.GetHandler;
            SetHandler = handler.SetHandler;

            if (m_NamedValueService != null)
            {
                NamedValues = m_NamedValueService.CreateNamedValues(m_InputData);
            }
        }

        private PnUpdateTimeMode GetUpdateTimeMode()
        {
            var updateTimeMode = m_InputData.IODeviceConnectorConfig.AttributeAccess.GetAnyAttribute("PnUpdateTimeMode", new AttributeAccessCode(), (byte)PnUpdateTimeMode.Automatic);

            // A missing attribute counts as Automatic. A stored value that names no
            // PnUpdateTimeMode member throws a ConfigException instead of being mapped to a
            // handler.
            if (!Enum.IsDefined(typeof(PnUpdateTimeMode), (int)updateTimeMode))
            {
                throw new ConfigException("The update time mode set is invalid.");
            }

            return (PnUpdateTimeMode)updateTimeMode;
        }

        #region OBSERVING
        /// <summary>
        /// Only changes to these attributes refresh the property; other attribute changes reported
        /// through ObjectChanged are ignored.
        /// </summary>
        private static readonly HashSet<string> m_AttributesToObserve = new HashSet<string>
                    {
                        "PnIoUserAdjustedUpdTime",
                        "PnIoDeviceLocalReductionRatio",
                        "PnUpdateTimeMode"
                    };

        private void StartObservingAttributeChanges()
        {
            // Ensure that the observer callback is only registered one.
            ObjectChanged -= OnObjectChangedEventHandler;
            ObjectChanged += OnObjectChangedEventHandler;
        }
        private void OnObjectChangedEventHandler(object sender, ObjectChangedEventArgs args)
        {
            // Changes created during undo are skipped entirely: no reset, restore, Init or
            // refresh.
            if (args.CreatedDuringUndo)
            {
                return;
            }

            if (m_AttributesToObserve.Contains(args.Attribute))
            {
                if (args.Attribute == "PnUpdateTimeMode")
                {
                    // Initialize get / setHandlers depending on updateTimeMode
                    // ReadOnly is also set inside Init()
                    var updateTimeMode = GetUpdateTimeMode();
                    // Automatic writes the default pair, and Manual_2ms and Manual_4ms copy the
                    // ratio from the frame data. Manual_20ms and Manual_40ms keep the stored
                    // values as they are. All of this happens before Init swaps the handlers.
                    switch (updateTimeMode)
                    {
                        case PnUpdateTimeMode.Automatic:
                            ResetUserAdjustedValues();
                            break;
                        case PnUpdateTimeMode.Manual_2ms:
                        case PnUpdateTimeMode.Manual_4ms:
                            RestoreUserAdjustedValues();
                            break;
                        case PnUpdateTimeMode.Manual_20ms:
                            break;
                        case PnUpdateTimeMode.Manual_40ms:
                            break;
                    }
                    // init handlers, namedvalues
                    Init();
                }

                // update UI 
                Refresh(PropertyChangedReason.All, false);
            }
        }

        private void ResetUserAdjustedValues()
        {
            // 32 and 1 match a ratio of 1 at send clock factor 32, which the manual getter would
            // show as 32 × 0.03125 = 1 ms.
            m_InputData.IODeviceConnectorConfig.AttributeAccess.SetAnyAttribute("PnIoUserAdjustedUpdTime", 32L);
            m_InputData.IODeviceConnectorConfig.AttributeAccess.SetAnyAttribute("PnIoDeviceLocalReductionRatio", 1L);
        }

        private void RestoreUserAdjustedValues()
        {
            // Get device local reduction ratio from iFrame
            IList<IPnFrameData> ifFrameDataList = NavigationUtilities.GetPnFrameDataListOfIODevice(m_InputData.IODeviceConnectorConfig, true, null);
            // With no frame data, or when every frame has FrameType 1, nothing is written and the
            // previous values stay.
            if (ifFrameDataList != null && ifFrameDataList.Any(fd => fd.FrameType != 1L))
            {
                // set user adjusted value depending on sendclockfactor value.
                // There exists no isolation mode for a device
                var ifframedata = ifFrameDataList.First(fd => fd.FrameType != 1L);
                float sendClockFactor = Convert.ToSingle(ifframedata.SendClockFactor);
                // For example, a ratio of 4 at send clock factor 32 stores 128, the same pair
                // ManualHandler writes for an input of 4 ms.
                long userAdjustedUpdTime = Convert.ToInt64(ifframedata.DeviceLocalReductionRatio * sendClockFactor);
                m_InputData.IODeviceConnectorConfig.AttributeAccess.SetAnyAttribute("PnIoUserAdjustedUpdTime", userAdjustedUpdTime);
                m_InputData.IODeviceConnectorConfig.AttributeAccess.SetAnyAttribute("PnIoDeviceLocalReductionRatio", ifframedata.DeviceLocalReductionRatio);
            }
        }

        #endregion
    }
}
