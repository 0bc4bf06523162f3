using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice;
using System;
using System.Linq;
using System.Windows.Forms;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.NCM.PROFIsafeModule
{
    /// <summary>
    /// Description of NcmProfiSafeLengthController.
    /// </summary>
    public class NcmProfiSafeLengthController : LengthController
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="NcmProfiSafeLengthController"/> class.
        /// </summary>
        /// <param name="suffix">The handler suffix.</param>
        /// <param name="detailsController">The details controller instance belonging to this instance.</param>
        public NcmProfiSafeLengthController(string suffix, IDetailsControllerBase detailsController) : base(suffix, detailsController) { }

        #endregion

        #region protected properties and methods
        private IPropertyAdapter m_PropertyAdapter;

        /// <summary>
        /// Gets the property adapter internal.
        /// </summary>
        /// <value>The property adapter internal.</value>
        protected override IPropertyAdapter PropertyAdapterInternal
        {
            get
            {
                // The adapter is cached on first use and never looked up again while it stays
                // non-null. A null lookup result is retried on every access.
                if (m_PropertyAdapter == null)
                {
                    // Only the first container matching Name is used. With no match, null is
                    // passed on.
                    IPropertyContainer propertyContainer = DetailsController.GetAddressObjectsByPropertyAdapterNamePC(Name).FirstOrDefault();

                    m_PropertyAdapter = IDeviceUtility.GetXddPropertyAdapter(AddressMappingUtilityAddressAttribute.Length, propertyContainer);
                }
                return m_PropertyAdapter;
            }
        }

        /// <summary>
        /// Gets the handler.
        /// </summary>
        /// <param name="adapter">The adapter.</param>
        /// <returns></returns>
        protected override object GetHandler(PropertyAdapterBase adapter)
        {
            if (adapter == null)
            {
                throw new ArgumentNullException(nameof(adapter));
            }

            // The owner must be an IConfigObject reached through IConfigBase. -1 is the value
            // returned when the attribute cannot be read.
            int value = ((IConfigObject)(adapter.PropertyOwner as IConfigBase)).AttributeAccess.GetAnyAttribute<int>(adapter.PropertyName, new AttributeAccessCode(), -1);

            return value;
        }

        /// <summary>
        /// Sets the handler.
        /// </summary>
        private void SetHandler()
        {
            DetailsController.UpdateRefreshableControls();
        }

        /// <summary>
        /// Descriptions the provider.
        /// </summary>
        /// <param name="propertyAdapter">The property adapter.</param>
        /// <param name="command">The command.</param>
        /// <param name="simpleDescription">The simple description.</param>
        /// <param name="detailedDescription">The detailed description.</param>
        /// <param name="tooltipText">The tooltip text.</param>
        protected override void DescriptionProvider(PropertyAdapterBase propertyAdapter, ICommand command,
            out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            // "Length" and the owner's name fill the resource text. A null adapter gives an empty
            // name instead of failing.
            simpleDescription = new MultiLanguageString("Transfer_Area_Value_Change", typeof(NcmProfiSafeResource), "Length", propertyAdapter != null ? AttributeUtilities.GetName((IConfigObject)(propertyAdapter.PropertyOwner as IConfigBase)) : string.Empty);
            detailedDescription = "ReturnDetailedDescription";
            tooltipText = "ReturnTooltipText";
        }

        /// <summary>
        /// Reads the field rather than PropertyAdapterInternal, so nothing happens until the
        /// adapter has been resolved once, or when it is not a ThinPropertyAdapter. The refresh
        /// covers command, undo and redo reasons and runs before ReValidate, so validation checks
        /// the refreshed value.
        /// </summary>
        public override void Refresh()
        {
            (m_PropertyAdapter as ThinPropertyAdapter)?.Refresh(PropertyChangedReason.CommandExecuted | PropertyChangedReason.UndoStatePush | PropertyChangedReason.UndoStatePop | PropertyChangedReason.RedoStatePush | PropertyChangedReason.RedoStatePop | PropertyChangedReason.RedoStateExecuted, true);
            (m_PropertyAdapter as ThinPropertyAdapter)?.ReValidate();
        }
        #endregion
    }
}
