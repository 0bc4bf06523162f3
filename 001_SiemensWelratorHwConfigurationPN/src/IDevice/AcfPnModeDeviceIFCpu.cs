/*
 * Supplies the base device-interface class with a fixed virtual device type name and exposes a
 * "PrepareConfiguration" method on the configuration object's base actions. InitAcf registers the
 * handler after base initialization, and PrepareRemove unregisters it before base cleanup, so the
 * two calls must stay paired. The handler rejects null input and passes everything else to
 * AssignmentPreparator.Prepare.
 */
using System;

using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Acf.Access;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Diagnostics;
using Siemens.Welrator.HwConfiguration.Basics.Framework.Diagnostics;
using Siemens.Welrator.HwConfiguration.Basics.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.ParameterCheck;

using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Diag = Siemens.Welrator.HwConfiguration.Basics.Diagnostics;
using Siemens.Welrator.HwConfiguration.Basics.Acf.Access.Commands;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    [Acf("AcfPnModeDeviceIFCpu", 10, 5, 0, 0)]
    public class AcfPnModeDeviceIFCpu : AcfPnModeDeviceIFBase
    {
        #region field

        /// <summary>
        /// Returned unchanged by the VirtualPnDeviceTypeName override; the verbatim string keeps
        /// the backslash literal.
        /// </summary>
        private const string m_VirtualPnDeviceTypeName = @"IDevice\MDD_Virtual_PnDeviceCPU_1.0";
        protected override string VirtualPnDeviceTypeName
        {
            get
            {
                return m_VirtualPnDeviceTypeName;
            }
        }
        #endregion field

        public AcfPnModeDeviceIFCpu(Siemens.Welrator.HwConfiguration.Basics.Meta.IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        public override void InitAcf(Siemens.Welrator.HwConfiguration.Basics.Acf.IAcfManager mgr)
        {
            // Base initialization runs first; the registration below then reads this.AcfManager.
            base.InitAcf(mgr);
            this.AcfManager.ConfigObject.BaseActions.RegisterMethod("PrepareConfiguration", GenericMethodPrepareConfiguration);
        }

        public override void PrepareRemove()
        {
            // Reverses InitAcf's order: the method registered there is removed before the base
            // class tears down.
            this.AcfManager.ConfigObject.BaseActions.UnregisterMethod("PrepareConfiguration");
            base.PrepareRemove();
        }

        private void GenericMethodPrepareConfiguration(IMethodData methodData)
        {
            // A null argument fails here with its parameter name, before any preparation starts.
            if (methodData == null)
            {
                throw new ArgumentNullException("methodData");
            }

            AssignmentPreparator.Prepare(methodData);
        }
    }
}
