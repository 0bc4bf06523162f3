/*
 * Wraps a controller target's core object behind ITargetDataAccess. Each property reads its value
 * from an attribute set of the wrapped object on every get and keeps no copy, so values track the
 * object's current state.
 */
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.SwTarget.Core.DACPrivate;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;

namespace Siemens.Welrator.Lang.SwTarget.Core.DAC
{
    internal class CoreTargetDao : ITargetDataAccess
    {
        private ICoreObject CoreTarget { get; }

        internal CoreTargetDao(ICoreObject coreTarget)
        {
            // A null target is rejected here, so every property may use CoreTarget without a
            // check.
            if (coreTarget == null)
                throw new ArgumentNullException(nameof(coreTarget));

            CoreTarget = coreTarget;
        }

        public string Name => CoreTarget.GetAttributeSet<ICoreAttributes>().Name;

        public string AddressScope => CoreTarget.GetAttributeSet<IControllerTarget>().AddressScope;

        public string ConfigObjectTypeName => CoreTarget.GetAttributeSet<IConfigBaseData>().ConfigObjectTypeName;

        public string InvariantTypeName => CoreTarget.GetAttributeSet<IDeviceItemData>().InvariantTypeName;

        /// <summary>
        /// The cast to VELVOTROInfo throws if the target info is some other type.
        /// </summary>
        public bool IsVPlc => IecplUtilities.GetTargetInfo(CoreTarget).FeatureSetProvider.GetFeatureSet<IInternalFeatureSet>().IsMarsPlc();
    }
}
