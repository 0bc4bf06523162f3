using System;

using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.Interface;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.ASOM_SDB
{
    internal class TailorSdbLogicCentral : TailorSdbLogicBase
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="TailorSdbLogicCentral"/> class.
        /// </summary>
        /// <param name="ioControllerInterface">The io controller interface.</param>
        public TailorSdbLogicCentral(IConfigBase ioControllerInterface) : base((IConfigObject)ioControllerInterface)
        {
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Determines if the IO controller or device is IRT top station (communicating in a switch).
        /// </summary>
        public override bool HasPDIRData()
        {
            // The central interface is itself the controller, so only the controller's IRT top
            // role decides.
            return SdbUtility.IsControllerIrtTop(InterfaceSubmodule.ConfigObject);
        }

        /// <summary>
        /// Initializes the tailor properties of the given IO controller .
        /// </summary>
        public override void InitTailorProperties()
        {
            // The base sets the shared flags first; this override then adds the controller-only
            // flags IPv4 suite and IR frame data.
            base.InitTailorProperties();

            Boolean addressTailoringEnabled = this.AddressTailoringEnabled;

            DeviceTailorProperties.SetBlockElement(DeviceTailorPropertiesEnum.IPv4Suite, addressTailoringEnabled);
            // The IR frame data flag needs both IRT top and an optional device in the sync domain.
            this.DeviceTailorProperties.SetBlockElement(DeviceTailorPropertiesEnum.TailorPDIRFrameData, CalculateTailorPDIRData());
        }

        /// <summary>
        /// Gets the PN interface type.
        /// </summary>
        /// <value>The type of the PN interface.</value>
        public override AttributeValues.PnInterfaceType PnInterfaceType
        {
            get { return AttributeValues.PnInterfaceType.PnInterfaceType_IoController; }
        }

        /// <summary>
        /// True if the IO controller is configured fo a SDB header with Motorola format. 
        /// </summary>
        public override bool IsDSHeaderMotorolaFormat
        {
            // The central controller always uses a non-Motorola data set header, which is passed
            // to ParameterDatasetStruct.
            get { return false; }
        }

        /// <summary>
        /// Returns the IO controller PN interface.
        /// </summary>
        protected override IConfigObject IoControllerInterface
        {
            get
            {
                // For the central case the controller interface is the tailored interface itself,
                // so the controller checks and the cache lookups refer to it.
                return InterfaceSubmodule;
            }
        }
        #endregion
    }
}
