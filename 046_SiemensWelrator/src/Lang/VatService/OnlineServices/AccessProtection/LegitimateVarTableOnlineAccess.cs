using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.PlcLanguages.VatService;

namespace Siemens.Welrator.Lang.VatService.OnlineServices.AccessProtection
{
    /// <summary>
    /// Implements <see cref="ILegitimateVarTableOnlineAccess" />. <br />
    /// <br />
    /// This class resides in the Public Logic Project, because it would be too complicated to access the PLC
    /// from the Presentation Layer, according to the layer concept of Vat Service.<br />
    /// </summary>
    internal class LegitimateVarTableOnlineAccess : ILegitimateVarTableOnlineAccess
    {
        /// <summary>
        /// Gets object to create varTable access.
        /// </summary>
        private IVarTable Table { get; }

        /// <summary>
        /// Creates a new instance of <see cref="LegitimateVarTableOnlineAccess" /> class.
        /// </summary>
        /// <param name="table">The varTable whose online access needs to be legitimated.</param>
        public LegitimateVarTableOnlineAccess(IVarTable table)
        {
            // The table is not checked for null. Its Device is read on each legitimation, so a
            // changed device is picked up.
            Table = table;
        }

        /// <inheritdoc />
        public event NotifyOnLegitimationError LegitimationErrorEvent;

        /// <inheritdoc />
        public bool LegitimateFor(VatJob job)
        {
            var vatDeviceAccess = CreateVatDeviceAccess();
            return vatDeviceAccess.LegitimateFor(job, OnLegitimationError);
        }

        /// <inheritdoc />
        public bool LegitimateForEnablePeripheryOutputs()
        {
            var vatDeviceAccess = CreateVatDeviceAccess();
            return vatDeviceAccess.LegitimateForEnablePeripheryOutputs(OnLegitimationError);
        }

        /// <summary>
        /// A new device access is created per call, so no device state is kept between
        /// legitimations.
        /// </summary>
        private IVatDeviceAccess CreateVatDeviceAccess()
        {
            var factory = new VatDeviceAccessFactory();
            var vatDeviceAccess = factory.CreateVatDeviceAccessFor(Table.Device);
            return vatDeviceAccess;
        }

        /// <summary>
        /// Null sender or args are dropped silently. Subscribers receive this object as sender, not
        /// the device access.
        /// </summary>
        private void OnLegitimationError(object sender, LegitimationErrorResultArgs args)
        {
            if (sender == null)
                return;
            if (args == null)
                return;
            
            LegitimationErrorEvent?.Invoke(this, args);
        }
    }
}
